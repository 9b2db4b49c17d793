/*
 * Typed asset bundle request: adds a per-asset Loaded event and an asset list, and can be
 * enumerated as T values, with T limited to Unity objects.
 */
using System;
using System.Collections.Generic;


namespace UnityEngine
{
    public interface IAsyncAssetBundleRequest<T> :
        IAsyncAssetBundleRequest,
        IEnumerable<T>
        where T : UnityEngine.Object
    {
        event Action<T> Loaded;

        IList<T> Assets { get; }
    }
}
