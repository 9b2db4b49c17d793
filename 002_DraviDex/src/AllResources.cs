using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class AllResources : MonoBehaviour
{
    private ResourcePaths mResourcePaths;

    /// <summary>
    /// Runs one bundle build for each configured path entry, in list order.
    /// </summary>
    public void List()
    {
        mResourcePaths = ScriptableHolderRootInitializer.ScriptableHolderRoot.GetScriptableHolder<ResourcePaths>() as ResourcePaths;
        foreach (ResourcePathData resourcePathData in mResourcePaths.resourcePathDatas)
        {
            BuildBundleFromFolder(resourcePathData.Path, resourcePathData.ResourceBundleName);
        }
    }

    public static void BuildBundleFromFolder(string mPath, string mName)
    {
    }

    /// <summary>
    /// Always returns a request for an empty URL, whatever name is passed.
    /// </summary>
    public static WWW GetBundleByName(string pName)
    {
        return new WWW(string.Empty);
    }
}
