// Stand-in for the Unity editor (UnityEditor): the asset database and the bundle build. An asset is a file of
// the project (paths relative to the working folder, as in the editor); a built bundle is a zip archive of its
// assets' files, which the engine stand-in's AssetBundle reads.
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        // The file each loaded asset was read from.
        static readonly ConditionalWeakTable<Object, string> sFiles = new ConditionalWeakTable<Object, string>();

        public static Object LoadMainAssetAtPath(string assetPath)
        {
            string file = Path.GetFullPath(assetPath);
            if (!File.Exists(file))
            {
                return null;
            }
            return AssetFiles.Create(Path.GetFileName(file), () => File.ReadAllBytes(file), typeof(Object), asset => sFiles.AddOrUpdate(asset, file));
        }

        internal static string FileOf(Object asset)
        {
            string file;
            return asset != null && sFiles.TryGetValue(asset, out file) ? file : null;
        }
    }

    public static class BuildPipeline
    {
        /// <summary>
        /// Writes the assets (and the main asset) into the bundle at pathName; false when an asset has no file.
        /// </summary>
        public static bool BuildAssetBundle(Object mainAsset, Object[] assets, string pathName)
        {
            Object[] all = mainAsset != null ? new[] { mainAsset }.Concat(assets).ToArray() : assets;
            int stray = System.Array.FindIndex(all, asset => AssetDatabase.FileOf(asset) == null);
            if (stray >= 0)
            {
                Debug.LogError("BuildAssetBundle: " + (all[stray] != null ? all[stray].name : "null") + " is not an asset of the project.");
                return false;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(pathName)));
            string temporary = pathName + ".building";
            using (ZipArchive zip = ZipFile.Open(temporary, ZipArchiveMode.Create))
            {
                foreach (string file in all.Select(AssetDatabase.FileOf).Distinct())
                {
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
                }
            }
            File.Move(temporary, pathName, true);
            return true;
        }
    }
}
