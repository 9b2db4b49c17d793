namespace BRARIMEX.IO {

    /// <summary>
    /// Provide tools to simplify usage of UnityFolder.
    /// </summary>
    public static class UnityFolderExtensions {

        /// <summary>
        /// Returns the path for the Folder.
        /// </summary>
        public static string Path(this UnityFolder folder) { return UnityPathTool.GetFolderPath(folder); }

    }

}
