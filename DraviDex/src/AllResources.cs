/*
 * Builds editor asset bundles from folders. List reads the ResourcePaths scriptable holder and,
 * for each path entry, loads the main asset of every file in that folder and writes them into one
 * bundle in streaming assets named after the entry with a ".unity3d" suffix.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;

[ExecuteInEditMode]
public class AllResources : MonoBehaviour
{
    private ResourcePaths mResourcePaths;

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
        // Directory.GetFiles is not recursive, so only files directly inside the folder are
        // bundled; assets in subfolders are skipped.
        Object[] mAssets = Directory.GetFiles(mPath).Select(item => AssetDatabase.LoadMainAssetAtPath(item)).ToArray();
        BuildPipeline.BuildAssetBundle(null, mAssets, Path.Combine(Application.streamingAssetsPath, mName + ".unity3d"));
    }

    public static WWW GetBundleByName(string pName)
    {
        return new WWW(string.Empty);
    }
}
