// Stand-in for the Unity engine (UnityEngine): Application, the platform, the folders and level loading (no scene content is written).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WiiPlayer = 6,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        PS3 = 9,
        XBOX360 = 10,
        Android = 11,
        NaCl = 12,
        LinuxPlayer = 13,
        FlashPlayer = 15
    }

    public static class Application
    {
        sealed class LevelLoad : AsyncOperation
        {
            public string Name;
            public bool Additive;
        }

        static readonly List<string> sLevels = new List<string>();
        static readonly List<LevelLoad> sLoads = new List<LevelLoad>();
        static string[] sBuildLevels = new string[0];
        static string sLoadedLevelName = string.Empty;
        static int sTargetFrameRate = -1;

        public static RuntimePlatform platform
        {
            // The platform is always OSXEditor in this stub, unlike Unity, which reports the
            // platform the player actually runs on.
            get { return RuntimePlatform.OSXEditor; }
        }

        public static bool isEditor
        {
            // Always true in this stub, where Unity gives false in a built player.
            get { return true; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string dataPath { get { return Engine.DataPath; } }
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return Engine.StreamingAssetsPath; } }
        public static string temporaryCachePath { get { return Path.Combine(Path.GetTempPath(), "DraviDex"); } }

        public static int targetFrameRate
        {
            get { return sTargetFrameRate; }
            set { sTargetFrameRate = value; }
        }

        public static int loadedLevel { get; private set; }

        public static string loadedLevelName
        {
            get { return sLoadedLevelName; }
            private set { sLoadedLevelName = value; }
        }

        // The levels the build holds (Unity's build settings), which the host names.
        public static string[] BuildLevels
        {
            get { return sBuildLevels; }
            set { sBuildLevels = value; }
        }

        internal static void Reset()
        {
            sLevels.Clear();
            sLoads.Clear();
            loadedLevel = 0;
            loadedLevelName = string.Empty;
            targetFrameRate = -1;
        }

        /// <summary>
        /// Level indices here follow the order in which levels are first activated, unlike Unity,
        /// where loadedLevel is the level's index in the build settings.
        /// </summary>
        static int IndexOf(string name)
        {
            int index = sLevels.IndexOf(name);
            if (index < 0)
            {
                sLevels.Add(name);
                index = sLevels.Count - 1;
            }
            return index;
        }

        static string NameOf(int index)
        {
            if (index < 0 || index >= sLevels.Count)
            {
                Debug.LogError("Level index " + index + " is out of range: no level of that index was loaded.");
                return null;
            }
            return sLevels[index];
        }

        // A level the build holds, or one a loaded bundle holds.
        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return sBuildLevels.Contains(levelName) || Object.sLive.OfType<AssetBundle>().Any(b => b.HoldsScene(levelName));
        }

        public static void LoadLevel(string name)
        {
            Queue(name, false, true);
        }

        /// <summary>
        /// An index resolves only to a level activated before, and any other index logs an error
        /// and loads nothing, unlike Unity, which loads the level at that build-settings index.
        /// </summary>
        public static void LoadLevel(int index)
        {
            string name = NameOf(index);
            if (name != null)
            {
                LoadLevel(name);
            }
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Queue(levelName, false, false);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return Queue(levelName, true, false);
        }

        // A plain load completes at the end of the frame; an async one gains progress over a few frames first.
        // A level neither the build nor a loaded bundle holds is refused: nothing loads and the async call returns null.
        static AsyncOperation Queue(string name, bool additive, bool immediate)
        {
            if (!CanStreamedLevelBeLoaded(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded: neither the build settings nor a loaded asset bundle hold it.");
                return null;
            }
            LevelLoad load = new LevelLoad { Name = name, Additive = additive, mProgress = immediate ? 0.9f : 0f };
            sLoads.Add(load);
            return load;
        }

        // Called by the frame loop at the end of every frame.
        internal static void AdvanceLoads()
        {
            foreach (LevelLoad load in sLoads.ToList())
            {
                if (load.mProgress < 0.9f)
                {
                    load.mProgress = System.Math.Min(0.9f, load.mProgress + 0.3f);
                    continue;
                }
                if (!load.allowSceneActivation || sLoads[0] != load)
                {
                    continue;
                }
                sLoads.Remove(load);
                Activate(load);
            }
        }

        static void Activate(LevelLoad load)
        {
            int index = IndexOf(load.Name);
            if (!load.Additive)
            {
                foreach (GameObject go in Object.sLive.OfType<GameObject>().Where(g => (object)g.transform.parent == null && !g.mKeepOnLoad && !g.mIsAsset && !g.mDestroyed).ToList())
                {
                    go.DestroyNow();
                }
                loadedLevel = index;
                loadedLevelName = load.Name;
            }
            load.mProgress = 1f;
            load.mDone = true;
            Engine.Broadcast("OnLevelWasLoaded", index);
        }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }
}
