using System;
using System.Collections.Generic;
using System.IO;
using BRARIMEX;
using BRARIMEX.Data;
using DraviDex;
using DraviDex.Controls;
using DraviDex.Data;
using DraviDex.Modules;
using DraviDex.Save;
using DraviDex.UI;
using Heyzap;
using UNinja;
using UnityEngine;

namespace DraviDex.Host
{
    /// <summary>
    /// The startup scene, which the first commit does not hold: creates its objects with the game's
    /// own classes, sets the fields the scene set, and wakes them in the scene's order. Program and
    /// the tests both boot through it.
    /// </summary>
    public static class Startup
    {
        /// <summary>
        /// The loaders of the resource root: the type, what its bundle holds, and the readiness
        /// layer it belongs to.
        /// </summary>
        private static readonly LoaderEntry[] Loaders =
        {
            new LoaderEntry(ResourceType.CharacterModels, "GameObject", ResourceLoadImportance.LoadBeforeMenu),
            new LoaderEntry(ResourceType.WeaponModels, "GameObject", ResourceLoadImportance.LoadBeforeMenu),
            new LoaderEntry(ResourceType.WeaponDamagingElements, "GameObject", ResourceLoadImportance.LoadBeforeLevel),
            new LoaderEntry(ResourceType.CharacterEffects, "GameObject", ResourceLoadImportance.LoadBeforeLevel),
            new LoaderEntry(ResourceType.Perks, "GameObject", ResourceLoadImportance.LoadBeforeLevel),
            new LoaderEntry(ResourceType.ShortAudioClips, "AudioClip", ResourceLoadImportance.LoadBeforeLevel),
            new LoaderEntry(ResourceType.LongAudioClips, "AudioClip", ResourceLoadImportance.LoadBeforeMenu),
        };

        private class LoaderEntry
        {
            public readonly ResourceType Type;
            public readonly string Storage;
            public readonly ResourceLoadImportance Layer;

            public LoaderEntry(ResourceType type, string storage, ResourceLoadImportance layer)
            {
                Type = type;
                Storage = storage;
                Layer = layer;
            }
        }

        private static readonly string[] Tables = { "Weapons", "Stats", "Levels", "Skins", "SkinStats", "Perks", "Market", "Achievements" };

        /// <summary>
        /// The game's folder (DraviDex), which holds Resources and StreamingAssets.
        /// </summary>
        public static string GameFolder
        {
            get
            {
                for (var lDir = new DirectoryInfo(AppContext.BaseDirectory); lDir != null; lDir = lDir.Parent)
                {
                    var lGame = Path.Combine(lDir.FullName, "DraviDex");
                    if (Directory.Exists(Path.Combine(lGame, "Resources")))
                        return lGame;
                }
                throw new DirectoryNotFoundException("DraviDex not found above " + AppContext.BaseDirectory);
            }
        }

        public static UKernel Kernel { get; private set; }

        /// <summary>
        /// Points the engine at the game's data and at the folder for saves and prefs (a setting:
        /// DRAVIDEX_PERSISTENT_DATA, else the argument, else PersistentData in the working folder).
        /// </summary>
        public static void Configure(string persistentDataPath = null)
        {
            Engine.ResourcesPath = Path.Combine(GameFolder, "Resources");
            Engine.StreamingAssetsPath = Path.Combine(GameFolder, "StreamingAssets");
            // The build holds the menu the startup scene loads; the other levels come in their bundles.
            Application.BuildLevels = new[] { "Main Menu" };
            Engine.PersistentDataPath = Environment.GetEnvironmentVariable("DRAVIDEX_PERSISTENT_DATA")
                ?? persistentDataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
            // The editor keeps the save in its data folder: that is the same folder here.
            Engine.DataPath = Engine.PersistentDataPath;
            Directory.CreateDirectory(Engine.PersistentDataPath);
        }

        /// <summary>
        /// Builds the startup scene. With <paramref name="additive"/> the scene holds LoadAdditive
        /// instead of MainSetup, as a level scene does.
        /// </summary>
        public static void Boot(bool additive = false)
        {
            var lObjects = new List<GameObject>();

            lObjects.Add(Create<EntryPointRunner>("EntryPoint").gameObject);

            // Tables: each UTable is filled from its CSV through the game's own text source.
            var lTables = new Dictionary<string, UTable>();
            var lTablesRoot = new GameObject("Tables");
            foreach (var lName in Tables)
                lTables[lName] = LoadTable(lName, lTablesRoot.transform);

            // The resource root is built first, asleep: the readiness module binds its instance.
            var lResources = Create<NewResourceManager>("Resources");
            var lReadiness = lResources.gameObject.AddComponent<ResourcesReadiness>();
            lResources.gameObject.AddComponent<PreInstantiator>();
            lResources.gameObject.AddComponent<DontDestroyOnLoad>();

            var lKernelObject = new GameObject("Kernel");
            lKernelObject.SetActive(false);
            Kernel = lKernelObject.AddComponent<UKernel>();
            Kernel.locator = true;
            lKernelObject.AddComponent<SettingsModule>();
            lKernelObject.AddComponent<WeaponRepositoryModule>().table = lTables["Weapons"];
            lKernelObject.AddComponent<StatRepositoryModule>().table = lTables["Stats"];
            lKernelObject.AddComponent<PlayerStatRepositoryModule>();
            lKernelObject.AddComponent<LevelRepositoryModule>().table = lTables["Levels"];
            lKernelObject.AddComponent<SkinRepositoryModule>().table = lTables["Skins"];
            lKernelObject.AddComponent<SkinStatRepositoryModule>().table = lTables["SkinStats"];
            lKernelObject.AddComponent<PerkRepositoryModule>().table = lTables["Perks"];
            lKernelObject.AddComponent<MarketRepositoryModule>().table = lTables["Market"];
            lKernelObject.AddComponent<AchievementRepositoryModule>().table = lTables["Achievements"];
            lKernelObject.AddComponent<HunterDbModule>();
            lKernelObject.AddComponent<PlayerStuffModule>();
            lKernelObject.AddComponent<HudDataModule>();
            var lJoystick = lKernelObject.AddComponent<JoystickModule>();
            lJoystick.Left = new GameObject("Left Stick").AddComponent<UIJoystick>();
            lJoystick.Right = new GameObject("Right Stick").AddComponent<UIJoystick>();
            lJoystick.Left.transform.parent = lJoystick.Right.transform.parent = lKernelObject.transform;
            lJoystick.Control = new JoystickControl();
            lKernelObject.AddComponent<EquipmentProxyModule>();
            lKernelObject.AddComponent<PerkOperationsModule>();
            lKernelObject.AddComponent<ResourcesReadinessModule>().resourcesReadiness = lReadiness;
            lKernelObject.AddComponent<BundleResourceSourceModule>();
            lKernelObject.AddComponent<DontDestroyOnLoad>();
            lObjects.Add(lKernelObject);

            // The save root and its parts.
            var lSave = Create<PlayerSave>("Save");
            lSave.autoLoadOnStart = true;
            lSave.encryption = true;
            lSave.gameObject.AddComponent<PlayerDataSave>().kernelObject = Kernel;
            lSave.gameObject.AddComponent<PlayerStuffSave>().kernelObject = Kernel;
            lSave.gameObject.AddComponent<DontDestroyOnLoad>();
            lObjects.Add(lSave.gameObject);

            // A loader per resource type; the scene's UInjector hands each its Queue.
            foreach (var lEntry in Loaders)
            {
                var lLoaderObject = new GameObject(lEntry.Type.ToString());
                lLoaderObject.transform.parent = lResources.transform;
                var lLoader = lEntry.Type == ResourceType.CharacterModels
                    ? lLoaderObject.AddComponent<ModelManager>()
                    : (ResourceLoaderBase)lLoaderObject.AddComponent<PrefabManager>();
                lLoader.Config = new ResourceLoaderConfig { ResourceType = lEntry.Type, StorageTypeString = lEntry.Storage };
                lLoader.Init = new InitialLoadConfig { LoadWholeBunbleAtStart = true, resourceLoadImportance = lEntry.Layer };
                var lInjector = lLoaderObject.AddComponent<UInjector>();
                lInjector.unityKernel = Kernel;
                lInjector.target = lLoader;
                lInjector.properties.Add("Queue");
            }
            lObjects.Add(lResources.gameObject);

            // Services.
            var lServices = new GameObject("Services");
            lServices.SetActive(false);
            lServices.AddComponent<UTickService>();
            lServices.AddComponent<UTickServiceFlow>();
            lServices.AddComponent<MainAudioSource>();
            foreach (var lType in new[] { GlobalSoundType.BackgroundMusic, GlobalSoundType.GameLevelSounds })
            {
                var lSourceObject = new GameObject(lType.ToString());
                lSourceObject.transform.parent = lServices.transform;
                var lSource = lSourceObject.AddComponent<SpecialAudioSource>();
                lSource.globalSoundType = lType;
                lSource.audioSource = lSourceObject.AddComponent<AudioSource>();
            }
            lServices.AddComponent<AudioListener>();
            lServices.AddComponent<AudioListenerNode>();
            lServices.AddComponent<AwardInfoGatherer>();
            lServices.AddComponent<HeyzapSetup>();
            var lLeaderboards = lServices.AddComponent<HzLeaderboardsSetup>();
            lLeaderboards.leaderboards.Add(new HzLeaderboardsSetup.Pair { key = "Haunted Graveyard", id = "1" });
            lLeaderboards.leaderboards.Add(new HzLeaderboardsSetup.Pair { key = "Pumpkin Field", id = "2" });
            lLeaderboards.leaderboards.Add(new HzLeaderboardsSetup.Pair { key = "Secret Level", id = "3" });
            lServices.AddComponent<ScreenSleep>().neverSleep = true;
            lServices.AddComponent<DontDestroyOnLoad>();
            lObjects.Add(lServices);

            // The loading window MainSetup opens, with the slider it reports progress on.
            var lLoading = Create<LoadingWindow>("LoadingWindow");
            lLoading.slider = Child<UISlider>(lLoading.gameObject, "Slider");
            lLoading.background = Child<UISprite>(lLoading.gameObject, "Background");
            lLoading.gameObject.AddComponent<DontDestroyOnLoad>();
            lObjects.Add(lLoading.gameObject);

            // The boot driver: the content is already local, so no download.
            if (additive)
            {
                lObjects.Add(Create<LoadAdditive>("LoadAdditive").gameObject);
            }
            else
            {
                var lSetup = Create<MainSetup>("MainSetup");
                lSetup.autoLoad = true;
                lSetup.skipDownload = true;
                lSetup.nextLevel = "Main Menu";
                lSetup.gameObject.AddComponent<DontDestroyOnLoad>();
                lObjects.Add(lSetup.gameObject);
            }

            foreach (var lObject in lObjects)
                lObject.SetActive(true);
        }

        /// <summary>
        /// Runs frames until "Main Menu" is loaded and the loading window is gone, then N more.
        /// </summary>
        public static bool RunUntilMenu(int framesAfter = 0, int maxFrames = 3000)
        {
            var lLoaded = Engine.RunUntil(() => Application.loadedLevelName == "Main Menu" && UIWindowGone<LoadingWindow>(), maxFrames);
            Engine.Run(framesAfter);
            return lLoaded;
        }

        private static bool UIWindowGone<T>() where T : VALTANIX.UIWindow
        {
            return VALTANIX.UIWindow.GetWindow<T>() == null;
        }

        /// <summary>
        /// A table filled from its CSV through the game's own text source.
        /// </summary>
        public static UTable LoadTable(string name, Transform parent)
        {
            var lObject = new GameObject(name);
            lObject.transform.parent = parent;
            var lTable = lObject.AddComponent<UTable>();
            var lCodec = lObject.AddComponent<UTableCodecCSV>();
            lCodec.Settings.headers = true;
            var lSource = lObject.AddComponent<UTableTextSource>();
            lSource.Codec = lCodec;
            lSource.Asset = Resources.Load("Tables/" + name);
            var lMediator = lObject.AddComponent<UTableMediator>();
            lMediator.Target = lTable;
            lMediator.DataSource = lSource;
            lMediator.Load();
            return lTable;
        }

        /// <summary>
        /// A new object, asleep until the scene wakes it, with one component.
        /// </summary>
        public static T Create<T>(string name) where T : Component
        {
            var lObject = new GameObject(name);
            lObject.SetActive(false);
            return lObject.AddComponent<T>();
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var lObject = new GameObject(name);
            lObject.transform.parent = parent.transform;
            return lObject.AddComponent<T>();
        }
    }
}
