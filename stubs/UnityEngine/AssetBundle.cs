// Stand-in for the Unity engine (UnityEngine): AssetBundle, a folder (or zip entries) of assets under Engine.StreamingAssetsPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        // Relative path of each asset file and how to read its bytes.
        readonly Dictionary<string, Func<byte[]>> mEntries;
        readonly Dictionary<string, List<Object>> mLoaded = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
        bool mUnloaded;

        internal AssetBundle(string name, Dictionary<string, Func<byte[]>> entries)
        {
            this.name = name;
            mEntries = entries;
        }

        internal static AssetBundle FromFolder(string folder)
        {
            return new AssetBundle(Path.GetFileName(folder.TrimEnd('/', '\\')), AssetFiles.Files(folder).ToDictionary(f => Path.GetRelativePath(folder, f).Replace('\\', '/'), f => (Func<byte[]>)(() => File.ReadAllBytes(f))));
        }

        public bool Contains(string name)
        {
            return !mUnloaded && Matches(name).Any();
        }

        // Whether the bundle, while loaded, holds the scene of that level (a .unity entry).
        internal bool HoldsScene(string levelName)
        {
            return !mUnloaded && mEntries.Keys.Any(k => Path.GetExtension(k) == ".unity" && Path.GetFileNameWithoutExtension(k) == levelName);
        }

        IEnumerable<string> Matches(string name)
        {
            return mEntries.Keys.Where(k => string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(AssetFiles.WithoutExtension(k), name, StringComparison.OrdinalIgnoreCase));
        }

        public Object Load(string name, Type type)
        {
            if (mUnloaded)
            {
                Debug.LogError("AssetBundle " + this.name + " was unloaded.");
                return null;
            }
            string entry = AssetFiles.Best(Matches(name).ToList(), type);
            return entry == null ? null : LoadEntry(entry, type);
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            // The asset loads at once in this stub, and the request only waits one frame before it
            // reports done, whereas Unity loads it in the background.
            return new AssetBundleRequest(Load(name, type));
        }

        Object LoadEntry(string entry, Type type)
        {
            if (!mLoaded.TryGetValue(entry, out List<Object> loaded))
            {
                loaded = new List<Object>();
                mLoaded[entry] = loaded;
            }
            Object found = loaded.FirstOrDefault(o => o && type.IsInstanceOfType(o));
            return found ?? AssetFiles.Create(Path.GetFileName(entry), mEntries[entry], type, o => loaded.Add(o));
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            mUnloaded = true;
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in mLoaded.Values.SelectMany(l => l).ToList())
                {
                    o.DestroyNow();
                }
            }
            mLoaded.Clear();
        }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        readonly Object mAsset;
        readonly int mFrame;

        internal AssetBundleRequest(Object asset)
        {
            mAsset = asset;
            mFrame = Time.frameCount;
            mProgress = 0.5f;
        }

        public Object asset
        {
            get { return mAsset; }
        }

        // Done once a frame has passed since the request; half-way until then.
        internal override bool Done
        {
            get { return Time.frameCount > mFrame; }
        }
    }
}
