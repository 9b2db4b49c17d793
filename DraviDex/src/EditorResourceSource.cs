/*
 * An IResourceSource whose three load methods have empty bodies, so none of their callbacks,
 * including pLoadedAll, are invoked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class EditorResourceSource : IResourceSource
{
    public void Load(ResourceLoaderConfig pConfig, RequestParam pRequestParam)
    {
    }

    public void Load(ResourceLoaderConfig pConfig, ICollection<RequestParam> pRequestParam)
    {
    }

    public void LoadAll(ResourceLoaderConfig pConfig, Action<Object> pLoadedResourceAction, Action pLoadedAll)
    {
    }

    /// <summary>
    /// Returns null when the scriptable holder is not ResourcePaths, otherwise the first entry
    /// whose ResourceTypePath equals pResourceType, or null if none does.
    /// </summary>
    private ResourcePathData GetPathdata(ResourceType pResourceType)
    {
        ResourcePaths xResourcePaths = ScriptableHolderRootInitializer.ScriptableHolderRoot.GetScriptableHolder<ResourcePaths>() as ResourcePaths;
        if (xResourcePaths == null)
        {
            return null;
        }
        return xResourcePaths.resourcePathDatas.FirstOrDefault(item => item.ResourceTypePath == pResourceType);
    }
}
