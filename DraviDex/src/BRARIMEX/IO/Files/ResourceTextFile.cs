/*
 * A ResourceFile for text assets that stores objects as serialized text, by default with the XML
 * serializer. Loading reads the TextAsset's text and deserializes it into the requested type.
 * Saving writes the serialized text into a file on disk and reloads it as a TextAsset.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace BRARIMEX.IO.Files {

    public class ResourceTextFile : ResourceFile {
        private static readonly string[] FileExtensions = { ".txt", ".html", ".htm", ".xml", ".bytes" };

        public ResourceTextFile(string assetPath) : base(assetPath) {
            Serializer = SerializerFactory.Create(SerializerFactory.Xml);

            string extension = Path.GetExtension(assetPath) ?? string.Empty;

            // Only these extensions are imported by Unity as TextAsset; the check runs after the
            // base constructor has already validated the path.
            if (!FileExtensions.Any(x => string.Equals(extension, x, StringComparison.InvariantCultureIgnoreCase))) {
                throw new ArgumentException(string.Format("'{0}' file format is not recognized as TextAsset by Unity.", string.IsNullOrEmpty(extension) ? "(null)" : extension));
            }
        }

        public ISerializer Serializer { get; set; }

        public override object Load(Type dataType) {
            Assert.NotNull(Serializer, "Serializer");

            TextAsset textAsset = (TextAsset)base.Load(typeof(TextAsset));
            string xmlData = textAsset != null ? textAsset.text : string.Empty;

            // A missing asset or empty text gives null rather than a deserializer error; in the
            // editor, the base Load first creates a missing file empty.
            return !string.IsNullOrEmpty(xmlData) ? Serializer.Deserialize(xmlData, dataType) : null;
        }

        protected override object CreateFile(object data = null) {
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

            using (FileStream fileStream = File.Open(FullName, CanCreate ? FileMode.CreateNew : FileMode.Open)) {
                // With null data the new file stays empty; otherwise the writer flushes the
                // serialized text when it is disposed, before the stream closes.
                if (data != null)
                    using (StreamWriter streamWriter = new StreamWriter(fileStream))
                        streamWriter.Write(Serializer.Serialize(data));
            }

            UpdateAsset(AssetPath);
            return Resources.LoadAssetAtPath(Path.Combine("Assets", AssetPath), typeof(TextAsset));
        }
    }
}
