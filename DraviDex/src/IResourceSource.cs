using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents loading resources from different kinds of sources.
/// </summary>
public interface IResourceSource
{
    /// <summary>
    /// Loads one parameter.
    /// </summary>
    void Load(ResourceLoaderConfig pConfig, RequestParam pRequestParam);

    /// <summary>
    /// Loads collection of parameters.
    /// </summary>
    void Load(ResourceLoaderConfig pConfig, ICollection<RequestParam> pRequestParam);

    /// <summary>
    /// Unlike Load, LoadAll hands back results through callbacks instead of request parameters.
    /// </summary>
    void LoadAll(ResourceLoaderConfig pConfig, Action<UnityEngine.Object> pLoadedResourceAction, Action pLoadedAll);
}
