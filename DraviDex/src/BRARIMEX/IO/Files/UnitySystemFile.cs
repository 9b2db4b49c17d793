/*
 * Picks a file implementation from the shape of the path and forwards Load, Save and Serializer to
 * it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BRARIMEX.IO.Files {

    public class UnitySystemFile : IFile, ISystemFile {
        private readonly ISystemFile mSystemFile;

        private static readonly string[] TextExtensions = { ".txt", ".html", ".htm", ".xml", ".bytes" };

        public UnitySystemFile(string filePath) {
            // Examples: 'Assets/Resources/a.xml' gives a ResourceTextFile,
            // 'Assets/Resources/a.png' a ResourceFile, 'Assets/Textures/a.png' throws, and any
            // path not starting with 'Assets/' becomes a SystemFile.
            if (filePath.StartsWith("Assets/", StringComparison.InvariantCultureIgnoreCase)) {
                if (Regex.IsMatch(filePath, "Resources/", RegexOptions.IgnoreCase)) {

                    string extension = Path.GetExtension(filePath);

                    // The comparison ignores case, so '.XML' also counts as a text extension.
                    if (TextExtensions.Any(x => string.Equals(extension, x, StringComparison.InvariantCultureIgnoreCase))) {
                        mSystemFile = new ResourceTextFile(filePath);
                    }
                    else {
                        mSystemFile = new ResourceFile(filePath);
                    }
                }
                else {
                    throw new NotSupportedException("Not supported file path = " + filePath);
                }
            }
            else {
                mSystemFile = new SystemFile(filePath);
            }
        }

        public UnitySystemFile(UnityFolder folder, string relativePath) {
            // For UnityFolder.None the folder path is empty, and Path.Combine then returns
            // relativePath unchanged; a rooted relativePath also replaces the folder path.
            string filePath = Path.Combine(UnityPathTool.GetFolderPath(folder), relativePath);
            mSystemFile = new SystemFile(filePath);
        }

        public ISerializer Serializer {
            get { return mSystemFile.Serializer; }
            set { mSystemFile.Serializer = value; }
        }
        public FileMode FileMode { get; set; }
        public FileAccess FileAccess { get; set; }
        public FileShare FileShare { get; set; }

        public object Load(Type dataType) {
            return mSystemFile.Load(dataType);
        }

        public void Save(object data) {
            mSystemFile.Save(data);
        }
    }

}
