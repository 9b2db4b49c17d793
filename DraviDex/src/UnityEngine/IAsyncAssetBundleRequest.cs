/*
 * Async request contract reporting progress, an IsDone flag and a Completed event.
 */
using System;


namespace UnityEngine
{
    public interface IAsyncAssetBundleRequest
    {
        event Action Completed;

        bool IsDone { get; }
        float Progress { get; }
    }
}
