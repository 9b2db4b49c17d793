/*
 * Loads and saves data either from a referenced TextAsset (Asset mode) or through a
 * UnitySystemFile built from a folder and path (Path mode). Changing Folder, FilePath or FileMode
 * marks the cached File dirty. RefreshFile rebuilds it lazily before a Path-mode Load or Save and
 * hands it the current serializer. Asset-mode loads call Serializer directly, without going
 * through File.
 */
using System;
using UnityEngine;

namespace BRARIMEX.IO.Files {

    /// <summary>
    /// Component that loads and saves through either a TextAsset reference or a path.
    /// </summary>
    public class UFile : MonoBehaviour, IFile {
        [SerializeField] private string _filePath;
        [SerializeField] private UnityFolder _folder;
        [SerializeField] private ReferenceMode _fileMode;
        /// <summary>
        /// Set at first and by Folder, FilePath and FileMode; tells RefreshFile to rebuild File
        /// before the next use.
        /// </summary>
        private bool _isFileDirty = true;
        private ISerializer _serializer;
        [SerializeField] private TextAsset _textFile;
        private System.IO.FileAccess _fileAccess;
        private bool _canCreate;

        public UnitySystemFile File { get; private set; }

        public TextAsset TextFile {
            get { return _textFile; }
            set { _textFile = value; }
        }

        public UnityFolder Folder {
            get { return _folder; }
            set {
                // Assigning the same value returns early, so the cached File is kept and not
                // rebuilt.
                if (_folder == value)
                    return;
                _folder = value;
                _isFileDirty = true;
            }
        }
        public string FilePath {
            get { return _filePath; }
            set {
                if (_filePath == value)
                    return;
                _filePath = value;
                _isFileDirty = true;
            }
        }

        public ReferenceMode FileMode {
            get { return _fileMode; }
            set {
                if (!UnityEngine.Application.isEditor) {
                    throw new InvalidOperationException("Cant change FileMode while runtime.");
                }

                if (_fileMode == value)
                    return;

                _fileMode = value;
                _isFileDirty = true;

                // Switching to Asset reloads TextFile from FilePath. Switching to Path takes the
                // asset's name as a path under the Data folder, or clears both path and folder
                // when no asset is referenced.
                switch (value) {
                    case ReferenceMode.Asset:
                        // The asset is looked up relative to "Assets/".
                        TextFile = UnityEngine.Resources.LoadAssetAtPath("Assets/" + FilePath, typeof(TextAsset)) as TextAsset;
                        break;
                    case ReferenceMode.Path:
                        if (TextFile == null) {
                            FilePath = String.Empty;
                            Folder = UnityFolder.None;
                        }
                        else {
                            Folder = UnityFolder.Data;
                            FilePath = TextFile.name;
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value");
                }
            }
        }

        public ISerializer Serializer {
            get { return _serializer; }
            set {
                _serializer = value;
                // Pushes the serializer into a File that is already built, so no rebuild is
                // needed. When File is still null, RefreshFile copies the serializer later.
                if (File != null)
                    File.Serializer = value;
            }
        }

        public object Load(Type dataType) {
            switch (FileMode) {
                case ReferenceMode.Asset:
                    // With no TextFile this gives null rather than throwing.
                    return TextFile != null ? Serializer.Deserialize(TextFile.text, dataType) : null;
                case ReferenceMode.Path:
                    RefreshFile();
                    return File.Load(dataType);
            }
            // Reached only for FileMode values outside the enum, such as a cast integer.
            throw new ArgumentOutOfRangeException();
        }
        public void Save(object data) {
            switch (FileMode) {
                case ReferenceMode.Asset:
                    if (!UnityEngine.Application.isEditor) {
                        throw new System.IO.IOException("Cant save asset while runtime.");
                    }
                    break;
                case ReferenceMode.Path:
                    RefreshFile();
                    File.Save(data);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Sets the path and folder and then builds File at once instead of on the next use. Folder
        /// None makes RefreshFile treat FilePath as a full path.
        /// </summary>
        public void ChangeFilePath(string absolutePath) {
            FilePath = absolutePath;
            Folder = UnityFolder.None;
            RefreshFile();
        }
        public void ChangeFilePath(UnityFolder folder, string relativePath) {
            FilePath = relativePath;
            Folder = folder;
            RefreshFile();
        }

        private void RefreshFile() {
            // _isFileDirty starts true, so the first call always builds File even if no property
            // was set.
            if (!_isFileDirty)
                return;

            // Folder None (0) means FilePath is used as a full path.
            File = Folder == UnityFolder.None ? new UnitySystemFile(FilePath) : new UnitySystemFile(Folder, FilePath);
            // Copies the current serializer, which may be null.
            File.Serializer = Serializer;
            _isFileDirty = false;
        }

        /// <summary>
        /// Asset is 0, so a newly added component starts in Asset mode until FileMode is changed.
        /// </summary>
        public enum ReferenceMode {
            Asset = 0,
            Path = 1
        }
    }
}
