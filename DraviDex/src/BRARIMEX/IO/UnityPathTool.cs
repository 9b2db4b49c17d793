/*
 * Helpers for Unity resource paths, and a mapping from UnityFolder values to Application folder
 * paths.
 */
using System;
using UnityEngine;

namespace BRARIMEX.IO {

    public class UnityPathTool {

        /// <summary>
        /// Resources.Load actually loads the asset to answer, and expects a path inside a Resources
        /// folder with no extension.
        /// </summary>
        public static bool ResourceExists(string path) { return Resources.Load(path) != null; }

        public static bool IsValidResourcePath(string path) {
            // Resource paths omit extensions, so 'Items/sword' passes and 'Items/sword.txt' does
            // not.
            return !System.IO.Path.HasExtension(path);
        }

        public static string GetFolderPath(UnityFolder folder) {
            switch (folder) {
                case UnityFolder.None:
                    return string.Empty;
                case UnityFolder.Data:
                    return Application.dataPath;
                case UnityFolder.StreamingAssets:
                    return Application.streamingAssetsPath;
                case UnityFolder.PersistentData:
                    return Application.persistentDataPath;
                case UnityFolder.TemporaryCache:
                    return Application.temporaryCachePath;
                default:
                    throw new ArgumentOutOfRangeException("folder");
            }
        }
    }
}
