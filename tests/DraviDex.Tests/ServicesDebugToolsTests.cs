/*
 * Drives the game's debug GUIs and editor helpers as a user would: button labels are queued into
 * the GUI hook, or fields and mouse input are set, and then the engine runs a frame. Each test
 * then checks the log, the time scale, the loaded level, the purchase flags or the bundles built
 * on disk. Through World, every test starts from a cleared scene with its own folder and log. Most
 * of the tests boot to the main menu before building the objects they test.
 */
using System.IO;
using System.Linq;
using GameFlow = BRARIMEX.GameFlow;
using DraviDex.Host;
using DraviDex.Modules;
using DraviDex.Player;
using DraviDex.Save;
using Heyzap;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace DraviDex.Tests
{
    /// <summary>
    /// The debug and editor tools the code offers.
    /// </summary>
    public class ServicesDebugToolsTests : World
    {
        /// <summary>
        /// The labels join a set, so a repeated label counts once, and any number of labels can be
        /// pressed in the same single frame.
        /// </summary>
        private static void Press(params string[] buttons)
        {
            GUI.PressedButtons.UnionWith(buttons);
            Engine.Run(1);
        }

        [Fact]
        public void MainSetupGuiDownloadsAndLoadsTheNextLevel()
        {
            Startup.Boot();
            var lSetup = Object.FindObjectsOfType<MainSetup>().Single();
            // With autoLoad off, MainSetup does not go on by itself, so only the pressed buttons
            // move it; enableGUI makes those buttons drawn.
            lSetup.autoLoad = false;
            lSetup.enableGUI = true;
            // Two frames let the setup start before any button is pressed.
            Engine.Run(2);

            Press("Download");
            Assert.Contains("expansion download refused by the licence server", Log);
            // An empty level name shows that the refused download loaded nothing.
            Assert.Equal(string.Empty, Application.loadedLevelName);

            Press("Load Level");
            Assert.True(Startup.RunUntilMenu());
        }

        [Fact]
        public void HeyzapSetupGuiCallsTheSdk()
        {
            BootToMenu();
            Object.FindObjectsOfType<HeyzapSetup>().Single().displayGUI = true;
            // A null SDK sends the calls to the mock, which writes each call to the log as the
            // asserts below expect.
            Heyzap.Heyzap.SDK = null;

            Press("Submit Score", "Check in!", "Show Interim", "Show Banner", "Hide Banner");

            Assert.Contains("Submit Score -> PlayerScore = 1000 DispalyScore = 1000 Level = XXX", Log);
            Assert.Contains("Heyzap: Checkin", Log);
            Assert.Contains("Heyzap: Show Interstitial", Log);
            Assert.Contains("Heyzap: Show Banner -> Position = Top", Log);
            Assert.Contains("Heyzap: Hide Banner", Log);
        }

        [Fact]
        public void ReloaderAndGameFlowDebugDriveTimeAndLevel()
        {
            BootToMenu();
            var lTools = new GameObject("Debug");
            // The object stays inactive while its components are added, so both wake up together
            // when it is activated.
            lTools.SetActive(false);
            var lReloader = lTools.AddComponent<Reloader>();
            var lFlow = lTools.AddComponent<GameFlowDebug>();
            // Keeps the tools alive through the level loads further down.
            lTools.AddComponent<DontDestroyOnLoad>();
            lTools.SetActive(true);
            Engine.Run(1);

            // Pause toggles: the first press sets the time scale to 0 and the second sets it back
            // to 1.
            Press("Pause");
            Assert.True(lReloader.Paused);
            Assert.Equal(0f, Time.timeScale);
            Press("Pause");
            Assert.Equal(1f, Time.timeScale);

            // The field is only read on the next frame, hence a run after each change.
            lFlow.pause = true;
            Engine.Run(1);
            Assert.True(GameFlow.IsPaused);
            lFlow.pause = false;
            Engine.Run(1);
            Assert.Equal(1f, Time.timeScale);

            // Restart loads the running level again: the scene's own objects go with the old one.
            LevelOperations.ChangeLevel("Graveyard");
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Graveyard", 300));
            // An object made after the load belongs to that scene, so seeing it destroyed proves
            // the level was loaded again, not merely kept.
            var lSceneObject = new GameObject("Scene Object");
            Press("Restart");
            // A destroyed Unity object compares as false, which is what the negation waits for.
            Assert.True(Engine.RunUntil(() => !lSceneObject, 300));
            Assert.Equal("Graveyard", Application.loadedLevelName);
        }

        [Fact]
        public void PlayerStuffTogglesFlipThePurchaseFlagsOnce()
        {
            BootToMenu();
            var lModule = Startup.Kernel.GetComponent<PlayerStuffModule>();
            var lStuff = Get<IPlayerStuff>();

            lModule.toggleBoostPack = true;
            lModule.toggleAdblock = true;
            Engine.Run(2);

            Assert.True(lStuff.HasBoostPack);
            Assert.True(lStuff.Adblock);
            // The toggle resets itself once handled, so the flag is flipped once and not on every
            // frame.
            Assert.False(lModule.toggleBoostPack);
            Assert.True(PlayerStuffSave.BoostPackPrefs);

            // A second toggle flips Adblock back off and leaves the boost pack as it was.
            lModule.toggleAdblock = true;
            Engine.Run(1);
            Assert.False(lStuff.Adblock);
            Assert.True(lStuff.HasBoostPack);
        }

        [Fact]
        public void AllResourcesBuildsEachConfiguredFolderIntoTheBundleTheGameReads()
        {
            var lShipped = Engine.StreamingAssetsPath;
            // Bundles are built into the test's own folder, while the shipped path is kept for
            // comparison.
            var lBuilt = Path.Combine(Folder, "StreamingAssets");
            Engine.StreamingAssetsPath = lBuilt;
            var lWorking = Directory.GetCurrentDirectory();
            // The editor works in the project's folder: the paths are relative to it.
            Directory.SetCurrentDirectory(Startup.GameFolder);
            try
            {
                new GameObject("All Resources").AddComponent<AllResources>().List();
            }
            finally
            {
                // Restored in finally so that a failed build does not leave later tests in the
                // project folder.
                Directory.SetCurrentDirectory(lWorking);
            }

            var lPaths = ScriptableHolderRootInitializer.ScriptableHolderRoot.GetScriptableHolder<ResourcePaths>() as ResourcePaths;
            Assert.Equal(7, lPaths.resourcePathDatas.Count);
            foreach (var lData in lPaths.resourcePathDatas)
            {
                var lName = lData.ResourceBundleName + ".unity3d";
                var lBundle = new WWW("file://" + Path.Combine(lBuilt, lName)).assetBundle;
                // The built bundle must list the same contents as the shipped one, and each listed
                // name, once trimmed, must be found in it.
                Assert.Equal(new WWW("file://" + Path.Combine(lShipped, lName)).assetBundle.GetContents(), lBundle.GetContents());
                Assert.All(lBundle.GetContents(), x => Assert.True(lBundle.Contains(x.Trim())));
            }
        }

        [Fact]
        public void SimplePathControlPlaysPausesAndRewindsTheCameraPath()
        {
            var lCamera = new GameObject("Camera");
            lCamera.SetActive(false);
            var lAnimator = lCamera.AddComponent<CameraPathBezierAnimator>();
            lCamera.AddComponent<SimplePathControl>();
            lCamera.SetActive(true);
            Engine.Run(1);

            // A release of button 0 starts the path and the next one stops it; a release of button
            // 1 sets it playing again.
            Input.MouseButtonsUp.Add(0);
            Engine.Run(1);
            Assert.True(lAnimator.isPlaying);
            Input.MouseButtonsUp.Add(0);
            Engine.Run(1);
            Assert.False(lAnimator.isPlaying);
            Input.MouseButtonsUp.Add(1);
            Engine.Run(1);
            Assert.True(lAnimator.isPlaying);
        }
    }
}
