/*
 * Represents a Unity asset under a Resources folder, given by its 'Assets/...' path and read with
 * Resources.Load. The constructor derives three paths: AssetPath relative to Assets, ResourcePath
 * for Resources.Load, and FullName on disk. Writing and creating are allowed only in the editor;
 * in a player, FileAccess reads as Read and CanCreate as false, whatever was set. In the editor,
 * loading a missing resource creates an empty file when CanCreate allows it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace BRARIMEX.IO.Files {

    public class ResourceFile : IFile, ISystemFile {
        private bool _canCreate;
        private FileAccess _fileAccess;

        protected ResourceFile() {
            CanCreate = Application.isEditor;
            FileAccess = Application.isEditor ? FileAccess.ReadWrite : FileAccess.Read;
        }

        public ResourceFile(string assetPath) : this() {
            if (!assetPath.StartsWith("Assets/", StringComparison.InvariantCultureIgnoreCase)) {
                throw new ArgumentException("Asset path must starts with 'Assets/'");
            }

            if (!Regex.IsMatch(assetPath, "Resources/", RegexOptions.IgnoreCase)) {
                throw new ArgumentException("Asset path must contain 'Resources/' folder.");
            }

            AssetPath = assetPath.Substring("Assets/".Length);
            // Rewrites any casing of 'resources/' as 'Resources/', e.g.
            // 'Game/resources/Items/sword.txt' becomes 'Game/Resources/Items/sword.txt'.
            AssetPath = Regex.Replace(AssetPath, "Resources/", "Resources/", RegexOptions.IgnoreCase);
            // Keeps the text after the last Resources/ and cuts it at the first dot, so the path
            // above gives 'Items/sword'.
            ResourcePath = Regex.Split(AssetPath, "Resources/", RegexOptions.IgnoreCase).Last().Split('.').First();
            FullName = Application.dataPath + "/" + AssetPath;

            // An extensionless path gets '.asset', so 'Assets/Resources/config' is looked up on
            // disk as '.../Resources/config.asset' and loaded as 'config'.
            if (!Path.HasExtension(FullName))
                FullName = Path.ChangeExtension(FullName, ".asset");

            // A path such as 'Assets/Resources/' leaves nothing after the folder and is rejected
            // here, after the other properties are already set.
            if (string.IsNullOrEmpty(ResourcePath)) {
                throw new ArgumentException("Resource path is empty.");
            }
        }

        /// <summary>
        /// These are reachable only through an ISystemFile reference; nothing in this class reads
        /// them.
        /// </summary>
        [Obsolete]
        ISerializer ISystemFile.Serializer { get; set; }
        [Obsolete]
        FileShare ISystemFile.FileShare { get; set; }
        [Obsolete]
        FileMode ISystemFile.FileMode { get; set; }


        public string FullName { get; protected set; }

        public string AssetPath { get; protected set; }
        public string ResourcePath { get; protected set; }

        public FileAccess FileAccess {
            // Outside the editor this always reports Read, so IsReadOnly is true and Save throws.
            get { return Application.isEditor ? _fileAccess : FileAccess.Read; }
            set { _fileAccess = value; }
        }

        public bool CanCreate {
            get { return _canCreate && Application.isEditor; }
            set { _canCreate = value; }
        }

        public bool IsReadOnly { get { return FileAccess == FileAccess.Read; } }

        public bool Exists {
            get {
                bool exists = false;

                if (Application.isEditor) {
                    string path = !Path.HasExtension(FullName) ? Path.ChangeExtension(FullName, "asset") : FullName;
                    exists = File.Exists(path);
                }
                // In a player only Resources.Load is consulted, and it loads the asset in order to
                // test for it.
                return exists || Resources.Load(ResourcePath) != null;
            }
        }


        /// <summary>
        /// dataType is ignored; the result is the raw object from Resources.Load, or a newly
        /// created empty asset in the editor.
        /// </summary>
        public virtual object Load(Type dataType) {
            if (FileAccess == FileAccess.Write)
                throw new IOException(string.Format("Write only access for resource by path {0}.", FullName));

            return OpenOrCreateFile();
        }

        public virtual void Save(object data) {
            if (IsReadOnly)
                throw new IOException(string.Format("Read only access for resource by path {0}.", FullName));

            CreateFile(data);
        }


        /// <summary>
        /// In a player, OpenFile throws when the resource is missing, so CreateFile is reached only
        /// in the editor, where it throws if CanCreate is false.
        /// </summary>
        protected object OpenOrCreateFile() { return OpenFile(!Application.isEditor) ?? CreateFile(); }

        protected object OpenFile(bool @throw = false) {
            UnityEngine.Object resource = Resources.Load(ResourcePath);

            if (@throw && resource == null)
                throw new FileNotFoundException(string.Format("Resource not found by path {0}.", FullName));

            return resource;
        }
        protected virtual object CreateFile(object data = null) {
            if (!Application.isEditor) {
                throw new IOException("Resource can be created only while in editor.");
            }

            if (!CanCreate) {
                throw new IOException("Resource can't be created: CanCreate = " + CanCreate);
            }

            string directory = Path.GetDirectoryName(FullName) ?? string.Empty;

            if (!Directory.Exists(directory)) {
                Directory.CreateDirectory(directory);
                Debug.Log(string.Format("Dirrectory created: {0}", directory));
            }

            // An asset is not written to disk here; CreateAsset only loads what is at the path. Only
            // null data makes an empty file; other data that is not a Unity object fails the cast.
            return data != null ? CreateAsset(AssetPath, (UnityEngine.Object)data) : CreateEmptyFile(AssetPath);
        }

        protected void UpdateAsset(string assetPath) {
        }

        /// <summary>
        /// File.Create truncates an existing file to zero bytes; disposing the stream releases the
        /// handle before the asset is loaded by its 'Assets/' path.
        /// </summary>
        protected virtual object CreateEmptyFile(string assetPath) {
            string fileName = Path.Combine(Application.dataPath, assetPath);
            File.Create(fileName).Dispose();

            UpdateAsset(assetPath);
            return Resources.LoadAssetAtPath(Path.Combine("Assets", assetPath), typeof(UnityEngine.Object));
        }
        protected virtual object CreateAsset(string assetPath, UnityEngine.Object asset) {

            string fullAssetPath = Path.Combine("Assets", assetPath);
            UpdateAsset(assetPath);
            return Resources.LoadAssetAtPath(fullAssetPath, typeof(UnityEngine.Object));
        }

    }
}
