/*
 * Gives cached access to the ResourcePaths holder registered with ScriptableHolderRoot, and looks
 * up path strings per ResourceType in its resourcePathDatas list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireEditor(typeof(ResourcePaths))]
public class ResourcePaths : BaseScriptableHolder
{
    public List<ResourcePathData> resourcePathDatas = new List<ResourcePathData>();

    private static ResourcePaths mResourcePaths;

    public static ResourcePaths Instance()
    {
        // Unity's object test also treats a destroyed holder as missing, so it is fetched again.
        // If it is still missing, an error is logged and null is returned.
        if (!mResourcePaths)
        {
            mResourcePaths = ScriptableHolderRootInitializer.ScriptableHolderRoot.GetScriptableHolder<ResourcePaths>() as ResourcePaths;
            if (!mResourcePaths)
            {
                Debug.LogError("Resource paths not available");
            }
        }
        return mResourcePaths;
    }

    public string GetRelativePathToResourceType(ResourceType pResourceType)
    {
        // Uses the first entry for the type, and such an entry must exist; GetPathToResourceType
        // works the same way.
        return resourcePathDatas.FirstOrDefault(item => item.ResourceTypePath == pResourceType).PathRelativeToResources;
    }

    public string GetPathToResourceType(ResourceType pResourceType)
    {
        return resourcePathDatas.FirstOrDefault(item => item.ResourceTypePath == pResourceType).Path;
    }

}
