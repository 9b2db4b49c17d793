/*
 * Exercises the resource loaders and the readiness layers. Assets of each ResourceType load from
 * their bundles, readiness is reported per ResourceLoadImportance layer, and failed or absent
 * bundles end as failed requests while the menu layer still reports ready. Most tests boot the
 * game, find a loader by its type and call GetResource or LoadResource on it, or call the shared
 * IResourceSource. The failure and per-resource tests first copy StreamingAssets into the test's
 * Folder and point Engine.StreamingAssetsPath at the copy, so they can change bundles without
 * touching the originals. The last test drives WWW and LoadAllAsync directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using DraviDex.Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace DraviDex.Tests
{
    /// <summary>
    /// Assets loaded by type from their bundles, with the readiness layers.
    /// </summary>
    public class ServicesBundleTests : World
    {
        private static ResourceLoaderBase Loader(ResourceType type)
        {
            // Single throws unless exactly one loader in the scene has the type, so each caller
            // relies on one loader per type.
            return Object.FindObjectsOfType<ResourceLoaderBase>().Single(x => x.Config.ResourceType == type);
        }

        [Fact]
        public void BootLoadsEachTypeFromItsBundleLayerByLayer()
        {
            Startup.Boot();
            var lProgress = new List<ResourceLayerProgressTuple>();
            // The subscription is made before the menu starts, so the reports from the whole boot
            // are recorded.
            Object.FindObjectsOfType<ResourcesReadiness>().Single().LoadingProgress.Subscribe(x => lProgress.Add(x));

            // The menu waits for its own layer only; the level's layer goes on loading.
            Assert.True(Startup.RunUntilMenu());
            var lReadiness = Get<IResourcesReadiness>();
            Assert.True(lReadiness.Ready((int)ResourceLoadImportance.LoadBeforeMenu));
            Assert.True(Engine.RunUntil(() => lReadiness.Ready((int)ResourceLoadImportance.LoadBeforeLevel), 100));

            Assert.NotNull(Loader(ResourceType.WeaponModels).GetResource("Katana"));
            Assert.NotNull(Loader(ResourceType.Perks).ObjectStorage.FirstOrDefault());
            // The last report for each layer shows progress 1.
            Assert.Equal(1f, lProgress.Last(x => x.Layer == (int)ResourceLoadImportance.LoadBeforeMenu).Progress);
            Assert.Equal(1f, lProgress.Last(x => x.Layer == (int)ResourceLoadImportance.LoadBeforeLevel).Progress);
        }

        [Fact]
        public void KeysAtStartLoadOneByOneAndAMissingKeyStillEndsItsLayer()
        {
            BootToMenu();
            var lLoader = Startup.Create<PrefabManager>("Weapons By Key");
            // Config and Init are set before the object is activated, so the keys are already
            // queued when the loader starts.
            lLoader.Config = new ResourceLoaderConfig { ResourceType = ResourceType.WeaponModels, StorageTypeString = "GameObject" };
            lLoader.Init = new InitialLoadConfig();
            lLoader.Init.LoadKeysAtStart.Add(new InitialLoadConfig.InitialLoadEntry { ResourceName = "Shotgun", resourceLoadImportance = ResourceLoadImportance.LoadBeforeLevel });
            lLoader.Init.LoadKeysAtStart.Add(new InitialLoadConfig.InitialLoadEntry { ResourceName = "Bazooka", resourceLoadImportance = ResourceLoadImportance.LoadBeforeLevel });
            // Queue is the shared resource source of the booted game.
            lLoader.Queue = Get<IResourceSource>();
            var lReady = new List<int>();
            lLoader.OnResourceLayerReady += lReady.Add;
            lLoader.gameObject.SetActive(true);

            Engine.Run(10);

            Assert.NotNull(lLoader.GetResource("Shotgun"));
            // Bazooka is not in the bundle: it stays null and is logged, yet it is marked
            // Proceeded like Shotgun.
            Assert.Null(lLoader.GetResource("Bazooka"));
            Assert.Contains("Bundle contains no needed asset Bazooka", Log);
            Assert.True(lLoader.Init.LoadKeysAtStart.All(x => x.Proceeded));
            // Distinct folds repeated reports together: only the LoadBeforeLevel layer is reported
            // ready, even with one key missing.
            Assert.Equal(new[] { (int)ResourceLoadImportance.LoadBeforeLevel }, lReady.Distinct());
        }

        [Fact]
        public void ABundleThatCannotBeReadStaysFailedAndNothingLoadsFromIt()
        {
            // The bundles are copied beside the test's saves: one unreadable, two missing, three
            // links to nothing (found, but their downloads fail), two of them scenes the build holds.
            var lStreaming = Path.Combine(Folder, "StreamingAssets");
            Directory.CreateDirectory(lStreaming);
            foreach (var lFile in Directory.GetFiles(Engine.StreamingAssetsPath))
                File.Copy(lFile, Path.Combine(lStreaming, Path.GetFileName(lFile)));
            Engine.StreamingAssetsPath = lStreaming;
            // The weapon models bundle is replaced with text that is not a bundle.
            File.WriteAllText(Path.Combine(lStreaming, "weaponmodels.unity3d"), "PK not a bundle");
            File.Delete(Path.Combine(lStreaming, "longaudioclips.unity3d"));
            File.Delete(Path.Combine(lStreaming, "Graveyard.unity3d"));
            File.Delete(Path.Combine(lStreaming, "perks.unity3d"));
            // perks.unity3d becomes a symbolic link to a path that does not exist, so the file is
            // found but reading it fails.
            File.CreateSymbolicLink(Path.Combine(lStreaming, "perks.unity3d"), Path.Combine(Folder, "gone"));
            foreach (var lScene in new[] { "AdditiveScene", "Main Menu" })
            {
                File.Delete(Path.Combine(lStreaming, lScene + ".unity3d"));
                File.CreateSymbolicLink(Path.Combine(lStreaming, lScene + ".unity3d"), Path.Combine(Folder, "gone"));
            }
            // Only the menu and the additive scene are in the build, so Graveyard has neither a
            // bundle nor a build entry.
            Application.BuildLevels = new[] { "Main Menu", "AdditiveScene" };

            // The additive boot loads its scene and then the menu, both from the build.
            Startup.Boot(additive: true);
            Engine.Run(30);
            Assert.Equal("Main Menu", Application.loadedLevelName);
            var lDone = new List<bool>();
            // Both requests go to loaders whose bundles failed, and each OnDone is expected to
            // receive false.
            Loader(ResourceType.WeaponModels).LoadResource(new ResourceLoadRequest { Key = "Katana", OnDone = (k, b) => lDone.Add(b), resourceType = ResourceType.WeaponModels });
            Loader(ResourceType.Perks).LoadResource(new ResourceLoadRequest { Key = "health", OnDone = (k, b) => lDone.Add(b), resourceType = ResourceType.Perks });
            Engine.Run(2);

            // The failed bundles stay failed; their loaders say they are done rather than hold the
            // game, load nothing from the bundles they do not have, and answer a later request as
            // failed.
            Assert.Contains("Unable to load return asset bundle from request", Log);
            Assert.Contains("No bundle for health", Log);
            Assert.Equal(new[] { false, false }, lDone);
            // A type with no bundle entry is answered as failed too.
            var lResponses = new List<ResourceLoadResponse>();
            // PerkModels has no bundle entry, so the request is answered with a single
            // unsuccessful response.
            Get<IResourceSource>().Load(new ResourceLoaderConfig { ResourceType = ResourceType.PerkModels, StorageTypeString = "GameObject" }, new RequestParam { ResourceName = "health", Response = lResponses.Add });
            Engine.Run(2);
            Assert.False(lResponses.Single().Successful);
            // The failures must be reported as failed answers, with neither of these exceptions in
            // the log.
            Assert.DoesNotContain("ArgumentNullException", Log);
            Assert.DoesNotContain("NullReferenceException", Log);
            Assert.Empty(Loader(ResourceType.WeaponModels).ObjectStorage);
            Assert.Empty(Loader(ResourceType.LongAudioClips).ObjectStorage);
            // The CharacterModels bundle was copied unchanged, so its loader still fills its
            // storage, and the menu layer reports ready despite the failed bundles.
            Assert.NotEmpty(Loader(ResourceType.CharacterModels).ObjectStorage);
            Assert.True(Get<IResourcesReadiness>().Ready((int)ResourceLoadImportance.LoadBeforeMenu));

            // A level whose bundle is gone, and which the build does not hold, is refused.
            lDone.Clear();
            // ChangeLevel reports false through its callback, and the loaded level stays the menu.
            LevelOperations.ChangeLevel("Graveyard", lDone.Add);
            Engine.Run(10);
            Assert.Equal(new[] { false }, lDone);
            Assert.Contains("without bundle, but you don't even want to add it to build settings", Log);
            Assert.Equal("Main Menu", Application.loadedLevelName);
        }

        [Fact]
        public void WithABundlePerResourceEachQueuedKeyLoadsFromItsOwnBundleWhoseRunnerThenGoes()
        {
            // The bundles are copied beside the test's saves, with each weapon in a bundle of its own.
            var lStreaming = Path.Combine(Folder, "StreamingAssets");
            // Single-resource bundles are looked up in a folder named after the type.
            Directory.CreateDirectory(Path.Combine(lStreaming, "WeaponModels"));
            foreach (var lFile in Directory.GetFiles(Engine.StreamingAssetsPath))
                File.Copy(lFile, Path.Combine(lStreaming, Path.GetFileName(lFile)));
            Engine.StreamingAssetsPath = lStreaming;
            // Each weapon gets its own zip file holding only its prefab.
            foreach (var lName in new[] { "Katana", "Shotgun" })
                using (var lZip = ZipFile.Open(Path.Combine(lStreaming, "WeaponModels", lName + ".unity3d"), ZipArchiveMode.Create))
                    lZip.CreateEntryFromFile(Path.Combine(Startup.GameFolder, "Bundles", "weaponmodels", lName + ".prefab"), lName + ".prefab");
            BootToMenu();
            // The runners are captured after boot, so the comparison at the end shows that the
            // per-bundle loads left none behind.
            var lRunners = Runners();

            var lResponses = new List<ResourceLoadResponse>();
            Get<IResourceSource>().Load(new ResourceLoaderConfig { ResourceType = ResourceType.WeaponModels, StorageTypeString = "GameObject", SingleResourceBundles = true },
                new[] { new RequestParam { ResourceName = "Katana", Response = lResponses.Add }, new RequestParam { ResourceName = "Shotgun", Response = lResponses.Add } });
            Engine.Run(5);

            // Both keys succeed, in the order they were requested.
            Assert.Equal(new[] { "Katana", "Shotgun" }, lResponses.Where(x => x.Successful).Select(x => x.Key));
            // Each of those executors lets its runner go once it is done.
            Assert.Equal(lRunners, Runners());
        }

        [Fact]
        public void LoadingAWholeBundleReportsProgressWithinOneWhileItsAssetsLoad()
        {
            // The bundle is opened through a file URL, and up to 5 steps are given for the
            // download to finish.
            var lWww = new WWW("file://" + Path.Combine(Engine.StreamingAssetsPath, "perks.unity3d"));
            Assert.True(Engine.RunUntil(() => lWww.isDone, 5));
            var lRequest = lWww.assetBundle.LoadAllAsync(typeof(GameObject));
            var lProgress = new List<float>();
            // Progress is sampled once per step until the request is done, within 100 steps.
            Assert.True(Engine.RunUntil(() => { lProgress.Add(lRequest.Progress); return lRequest.IsDone; }, 100));

            // At least one sample must lie strictly between 0 and 1, and none outside that range.
            Assert.Contains(lProgress, x => x > 0f && x < 1f);
            Assert.All(lProgress, x => Assert.InRange(x, 0f, 1f));
            // The perks bundle holds ten GameObjects.
            Assert.Equal(10, lRequest.Assets.Count);

            // A table saved with Windows line endings names the same assets.
            var lFolder = Path.Combine(Folder, "perks");
            Directory.CreateDirectory(lFolder);
            foreach (var lFile in Directory.GetFiles(Path.Combine(Startup.GameFolder, "Bundles", "perks")))
                File.Copy(lFile, Path.Combine(lFolder, Path.GetFileName(lFile)));
            var lTable = Path.Combine(lFolder, "AssetLoadTable.txt");
            // Every newline in the table is turned into CRLF, and the same ten assets must still
            // load.
            File.WriteAllText(lTable, File.ReadAllText(lTable).Replace("\n", "\r\n"));
            // This time the URL names a folder rather than a .unity3d file, and it is still
            // expected to give an assetBundle.
            lWww = new WWW("file://" + lFolder);
            Assert.True(Engine.RunUntil(() => lWww.isDone, 5));
            lRequest = lWww.assetBundle.LoadAllAsync(typeof(GameObject));
            Assert.True(Engine.RunUntil(() => lRequest.IsDone, 100));
            Assert.Equal(10, lRequest.Assets.Count);
        }
    }
}
