// Stand-in for the Unity engine (UnityEngine): Resources and TextAsset, assets read from the folder Engine.ResourcesPath.
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] mBytes = new byte[0];

        public TextAsset()
        {
        }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            mBytes = bytes;
        }

        public string text
        {
            get { return AssetFiles.Text(mBytes); }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> sCache = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);

        internal static void Reset()
        {
            sCache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = AssetFiles.Find(Engine.ResourcesPath, path, systemTypeInstance);
            return file == null ? null : LoadFile(file, systemTypeInstance);
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(Engine.ResourcesPath, path);
            string directory = AssetFiles.Directories(Engine.ResourcesPath).FirstOrDefault(d => string.Equals(Path.GetFullPath(d).TrimEnd('/'), Path.GetFullPath(folder).TrimEnd('/'), StringComparison.OrdinalIgnoreCase));
            if (directory == null)
            {
                return new Object[0];
            }
            return AssetFiles.Files(directory)
                .Select(f => LoadFile(f, systemTypeInstance))
                .Where(o => o != null)
                .ToArray();
        }

        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            string relative = assetPath.Replace('\\', '/');
            if (relative.StartsWith("Assets/", StringComparison.OrdinalIgnoreCase))
            {
                relative = relative.Substring("Assets/".Length);
            }
            int resources = relative.LastIndexOf("Resources/", StringComparison.OrdinalIgnoreCase);
            string[] candidates =
            {
                Path.Combine(Engine.DataPath, relative),
                resources < 0 ? null : Path.Combine(Engine.ResourcesPath, relative.Substring(resources + "Resources/".Length)),
                Path.Combine(Engine.ResourcesPath, relative)
            };
            foreach (string candidate in candidates.Where(c => c != null))
            {
                string file = AssetFiles.FindExact(candidate);
                if (file != null)
                {
                    return LoadFile(file, type);
                }
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Completes at once and unloads nothing, unlike Unity, which frees assets that nothing
            // references any more.
            return new AsyncOperation { mDone = true };
        }

        // One asset object per file and type, as Unity returns the same asset each time.
        static Object LoadFile(string file, Type type)
        {
            if (!sCache.TryGetValue(file, out List<Object> loaded))
            {
                loaded = new List<Object>();
                sCache[file] = loaded;
            }
            Object found = loaded.FirstOrDefault(o => o && type.IsInstanceOfType(o));
            if (found != null)
            {
                return found;
            }
            return AssetFiles.Create(Path.GetFileName(file), () => File.ReadAllBytes(file), type, o => loaded.Add(o));
        }
    }

    // The file rules shared by Resources and asset bundles.
    internal static class AssetFiles
    {
        static readonly string[] sTextExtensions = { ".txt", ".csv", ".xml", ".bytes", ".html", ".htm", ".yaml" };

        internal static bool IsText(string fileName)
        {
            return sTextExtensions.Contains(Path.GetExtension(fileName).ToLowerInvariant());
        }

        internal static string Text(byte[] bytes)
        {
            return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
        }

        internal static IEnumerable<string> Files(string directory)
        {
            return Directory.Exists(directory)
                ? Directory.EnumerateFiles(directory, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                : Enumerable.Empty<string>();
        }

        internal static IEnumerable<string> Directories(string root)
        {
            return Directory.Exists(root)
                ? new[] { root }.Concat(Directory.EnumerateDirectories(root, "*", SearchOption.AllDirectories))
                : Enumerable.Empty<string>();
        }

        // The file whose path relative to root, without extension, is the given path (ignoring case); the one fitting the type first.
        internal static string Find(string root, string path, Type type)
        {
            string wanted = path.Replace('\\', '/').Trim('/');
            List<string> matches = Files(root)
                .Where(f => string.Equals(WithoutExtension(Path.GetRelativePath(root, f)), wanted, StringComparison.OrdinalIgnoreCase))
                .ToList();
            return Best(matches, type);
        }

        internal static string Best(List<string> matches, Type type)
        {
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                return matches.FirstOrDefault(IsText) ?? matches.FirstOrDefault(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return matches.FirstOrDefault(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) ?? matches.FirstOrDefault();
            }
            return matches.FirstOrDefault(f => !IsText(f) && !f.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) ?? matches.FirstOrDefault();
        }

        internal static string WithoutExtension(string path)
        {
            path = path.Replace('\\', '/');
            string extension = Path.GetExtension(path);
            return extension.Length == 0 ? path : path.Substring(0, path.Length - extension.Length);
        }

        // The existing file of that path, its case ignored.
        internal static string FindExact(string path)
        {
            if (File.Exists(path))
            {
                return path;
            }
            string directory = Path.GetDirectoryName(path);
            string root = directory;
            while (!string.IsNullOrEmpty(root) && !Directory.Exists(root))
            {
                root = Path.GetDirectoryName(root);
            }
            if (string.IsNullOrEmpty(root))
            {
                return null;
            }
            return Files(root).FirstOrDefault(f => string.Equals(Path.GetFullPath(f), Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase));
        }

        // Makes the asset of a file: text as TextAsset, JSON as ScriptableObject, anything else a blank placeholder of the type.
        internal static Object Create(string fileName, Func<byte[]> read, Type type, Action<Object> created)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            Object asset;
            if (IsText(fileName) || (extension == ".json" && typeof(TextAsset).IsAssignableFrom(type)))
            {
                asset = new TextAsset(name, read());
            }
            else if (extension == ".json")
            {
                return ReadScriptableObject(name, Text(read()), type, created);
            }
            else
            {
                // Binary files such as textures, sounds and prefabs give only an empty object of
                // the requested type, named after the file, and their bytes are never read,
                // whereas Unity loads the real content, including a prefab's components and
                // children.
                asset = Placeholder(name, extension, type);
            }
            if (asset == null || !type.IsInstanceOfType(asset))
            {
                return null;
            }
            created(asset);
            return asset;
        }

        static Object Placeholder(string name, string extension, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                if (extension == ".prefab" || type == typeof(GameObject))
                {
                    return GameObject.CreateAsset(name);
                }
                return new Object { name = name };
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : GameObject.CreateAsset(name).AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject instance = ScriptableObject.CreateInstance(type);
                instance.name = name;
                return instance;
            }
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        #region ScriptableObject assets in JSON

        static Object ReadScriptableObject(string name, string json, Type type, Action<Object> created)
        {
            JObject data = JObject.Parse(json);
            Type scriptType = type;
            string script = (string)data["m_Script"];
            if (!string.IsNullOrEmpty(script))
            {
                scriptType = ScriptableObject.FindType(script);
            }
            if (scriptType == null || !typeof(ScriptableObject).IsAssignableFrom(scriptType) || scriptType.IsAbstract || !type.IsAssignableFrom(scriptType))
            {
                return null;
            }
            ScriptableObject asset = ScriptableObject.CreateInstance(scriptType);
            asset.name = name;
            created(asset);
            // Fields are filled after CreateInstance has already sent Awake and OnEnable, so those
            // messages see default values, whereas Unity deserializes a loaded asset before
            // calling them.
            Fill(asset, data);
            return asset;
        }

        // Fills the fields Unity's serializer would: public ones and [SerializeField] non-public ones.
        internal static void Fill(object target, JObject data)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field) || !data.TryGetValue(field.Name, out JToken token))
                    {
                        continue;
                    }
                    field.SetValue(target, Read(token, field.FieldType));
                }
            }
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            // Unity also leaves out fields whose type it cannot serialize, such as dictionaries;
            // this test looks only at readonly, NonSerialized, visibility and SerializeField, so
            // such fields are read here as well.
            return !field.IsInitOnly && !field.IsNotSerialized
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), false));
        }

        static object Read(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            // An object reference is a Resources path string loaded through Resources.Load here,
            // whereas Unity's serialized assets refer to other objects by file ID and GUID.
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Resources.Load((string)token, type);
            }
            if (type.IsEnum)
            {
                return token.Type == JTokenType.String ? Enum.Parse(type, (string)token, true) : Enum.ToObject(type, (long)token);
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                JToken[] items = token.Children().ToArray();
                Array array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(Read(items[i], element), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JToken item in token.Children())
                {
                    list.Add(Read(item, type.GetGenericArguments()[0]));
                }
                return list;
            }
            if (token is JObject && !type.IsPrimitive && type != typeof(string) && type != typeof(decimal))
            {
                object value = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                Fill(value, (JObject)token);
                return value;
            }
            return token.ToObject(type);
        }

        #endregion
    }
}
