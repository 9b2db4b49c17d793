/*
 * Drives a booted world through a level's menu actions, tutorial prompts, objective hints and
 * music, on top of the LevelWorld helpers. Each test boots to the menu and builds the HUD,
 * windows, prefabs or hint parts it needs by hand. It then calls StartLevel and acts through
 * static members such as LevelEvents, the scoreboard and the player's account. Engine.Run moves
 * frames where an effect needs them, and each result is read back from the HUD, the windows, the
 * save file or the audio source.
 */
using DraviDex.Host;
using System;
using System.Collections.Generic;
using System.Linq;
using BRARIMEX.Payments;
using DraviDex.Data;
using DraviDex.Player;
using DraviDex.Save;
using DraviDex.UI;
using UnityEngine;
using VALTANIX;
using Xunit;

namespace DraviDex.Tests
{
    /// <summary>
    /// Level jobs around the play: the game menu (restart, back, save, quit), tutorial prompts,
    /// objective hints and the level music.
    /// </summary>
    public class LevelFlowTests : LevelWorld
    {
        /// <summary>
        /// Each call makes a new GameViewModel on its own object, and the tests call its menu
        /// actions directly instead of through a button.
        /// </summary>
        private static GameViewModel GameMenu()
        {
            return new GameObject("Game").AddComponent<GameViewModel>();
        }

        /// <summary>
        /// The level scene's hint events for one target role, with the arrow controller.
        /// </summary>
        private static HintEvents Hints(CreatureRole role, HintTargetType type, BaseHintArrow arrow)
        {
            // The object stays inactive while role, target type, tracer list and arrow are set, so
            // the components come alive with those fields already filled.
            var lObject = new GameObject("Hints");
            lObject.SetActive(false);
            var lEvents = lObject.AddComponent<HintEvents>();
            lEvents.hintTargetRole = role;
            lEvents.hintTargetType = type;
            // The tracer list starts empty, and the tower test expects exactly one tracer in it
            // after a tower spawns.
            lEvents.hintObjectTracers = new List<BaseHintObjectTracer>();
            lObject.AddComponent<ArrowController>().arrowSetup.hintArrow = arrow;
            lObject.SetActive(true);
            return lEvents;
        }

        private static void Deposit(int amount)
        {
            // Deposits go through MenuScene.Pay on the player's account, so a later save writes
            // the new balance as its Coins.
            MenuScene.Pay(Get<IPlayerStuff>().Account, amount, PaymentOperation.Deposit);
        }

        [Fact]
        public void ReplayStopsTheLevelAndPreparesItAgain()
        {
            BootToMenu();
            var lHud = BuildHud();
            StartLevel("Graveyard");
            var lData = Get<HudData>();
            // The chained assignment sets both tower values to 400, so the reset to 0 after Replay
            // shows.
            lData.TowerMaxHealth = lData.TowerHealth = 400;
            Scoreboard.IncrementScore(300);
            lHud.HasSecondChance = false;
            // One frame lets the HUD pick up the 300 points before Replay.
            Engine.Run(1);
            Assert.Equal(300, lHud.LevelScore);

            // After Replay the timer is not running, and nothing restarts it until
            // LevelEvents.StartLevel below.
            GameMenu().Replay();

            Assert.False(GameTimers.GameTimer.IsRunning);
            Assert.Equal(0, lData.TowerHealth);
            Assert.True(lHud.HasSecondChance);

            // The comix window's close starts it again.
            LevelEvents.StartLevel();
            Engine.Run(1);
            Assert.True(GameTimers.GameTimer.IsRunning);
            // The 300 points from before Replay are gone once the restarted level has had a frame.
            Assert.Equal(0, lHud.LevelScore);
        }

        [Fact]
        public void SaveSaveAndQuitAndLeavingTheLevelWriteTheProgress()
        {
            BootToMenu();
            var lGame = GameMenu();
            Window<LoadingWindow>("Loading");
            StartLevel("Graveyard");

            // Coins add up across the three exits: 40, then 40 + 10 = 50, then 50 + 5 = 55.
            // LoadFile can read each running total only if that exit wrote the file.
            Deposit(40);
            lGame.Save();
            Assert.Equal(40, PlayerSaveFile.LoadFile().Coins);

            Deposit(10);
            lGame.BackToMenu();
            Assert.Equal(50, PlayerSaveFile.LoadFile().Coins);

            Deposit(5);
            lGame.SaveAndQuit();
            Assert.Equal(55, PlayerSaveFile.LoadFile().Coins);
            // SaveAndQuit also asks the engine to quit after writing.
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void TheBossHintShowsItsMessageAndPointsTheArrowUntilTheBossIsHit()
        {
            BootToMenu();
            // The player prefab gives Player() a Player-role creature to find, and the Reaper
            // prefab carries the Boss role the hint events target.
            CharacterPrefab("DraviDex", ModelType.Player, CreatureRole.Player, 100f);
            CharacterPrefab("Reaper", ModelType.Mob, CreatureRole.Boss, 500f);
            var lHud = BuildHud();
            var lArrow = new GameObject("Arrow").AddComponent<DirectHintArrow>();
            Hints(CreatureRole.Boss, HintTargetType.AttackBoss, lArrow).DelayBeforeEnabling = 0.5f;
            // The Secret Level starts on a 3-minute countdown with the player scene parts, so the
            // player spawns.
            StartLevel("Secret Level", 3, PlayerScene);
            var lPlayer = Player();

            var lBoss = StaticResourceManager.ResourceManager.SpawnCharacter("reaper", new Vector3(0, 0, 30), Quaternion.identity);
            Engine.Run(1);

            Assert.Equal("Defeat the Reaper!", lHud.GuideMessage);
            Assert.True(lArrow.gameObject.activeSelf);
            Assert.Same(lPlayer.transform, lArrow.transform.parent);

            // The zombie object is never activated and only lends its stats as the attacker for
            // ReceiveDamage.
            var lZombie = new GameObject("Zombie");
            lZombie.SetActive(false);
            var lZombieStats = lZombie.AddComponent<CharacterStatInteraction>();
            // The boss tracer's delay is set to 1 s before the first hit; Single fails if the
            // spawn made no tracer or more than one.
            UnityEngine.Object.FindObjectsOfType<BossHintObjectTracer>().Single().DelayBeforeHint = 1f;
            lBoss.GetComponent<CharacterStatInteraction>().ReceiveDamage(10f, lZombieStats, null, false);
            Engine.Run(1);

            // The first hit clears the message and hides the arrow at once, without waiting out
            // the delay.
            Assert.Equal(string.Empty, lHud.GuideMessage);
            Assert.False(lArrow.gameObject.activeSelf);

            // The player's model is rebuilt meanwhile: the arrow stays off with its hint.
            DraviDex.Spawners.PlayerSpawner.ChangeModel();
            Engine.Run(1);
            Assert.False(lArrow.gameObject.activeSelf);

            // Each hit puts the hint off for its whole delay again.
            Engine.Run(20);
            lBoss.GetComponent<CharacterStatInteraction>().ReceiveDamage(10f, lZombieStats, null, false);
            Engine.Run(20);
            // The second hit comes 22 frames after the first (1 + 1 + 20). At this point, 42
            // frames after the first hit, the arrow is still off, so the delay counts from the
            // latest hit.
            Assert.False(lArrow.gameObject.activeSelf);
            Engine.Run(20);
            Assert.True(lArrow.gameObject.activeSelf);
        }

        [Fact]
        public void TheTowerHintShowsWhenTheFarTowerIsHitAndHidesWhenThePlayerComesNear()
        {
            BootToMenu();
            CharacterPrefab("DraviDex", ModelType.Player, CreatureRole.Player, 100f);
            var lHud = BuildHud();
            // The arrow object is built inactive with a Mesh child holding a MeshRenderer, and it
            // is activated only once the NavMeshHintArrow is on it.
            var lArrowObject = new GameObject("Arrow");
            lArrowObject.SetActive(false);
            Startup.Child<MeshRenderer>(lArrowObject, "Mesh");
            var lArrow = lArrowObject.AddComponent<NavMeshHintArrow>();
            lArrowObject.SetActive(true);
            var lEvents = Hints(CreatureRole.Tower, HintTargetType.DefendTower, lArrow);
            // The tower prefab is made here rather than taken from the models bundle, with the
            // Tower role and type that the DefendTower hints react to, plus the collider and stats
            // a spawned character carries.
            var lTowerPrefab = new GameObject("Crypt");
            lTowerPrefab.SetActive(false);
            lTowerPrefab.AddComponent<CharacterStatInteraction>().characterInfo =
                new DraviDex.CharacterInfo("Crypt", ModelType.Tower, 0, 0, 0, CreatureRole.Tower, "Crypt", 0, 0);
            lTowerPrefab.AddComponent<CapsuleCollider>();
            lTowerPrefab.AddComponent<BaseStats>();
            StartLevel("Graveyard", 3, PlayerScene);
            var lPlayer = Player();
            // The tower spawns at z 40, and its spawn adds the one tracer the next assert counts.
            var lTower = StaticResourceManager.ResourceManager.SpawnCharacter(lTowerPrefab, new Vector3(0, 0, 40), Quaternion.identity);
            Engine.Run(1);
            Assert.Single(lEvents.hintObjectTracers);

            // With no walkable layer the path is incomplete; the arrow shows once there is one.
            lArrow.PassableMask = 0;
            lArrow.ArrowRenderer.enabled = false;
            // The hit goes straight into the global damage feed with only a target set, so no
            // attacker is needed to wake the tower hint.
            StaticLifeInteraction.GlobalDamageFeed.OnNext(new DamageDealPortion { TargetStats = lTower.GetComponent<CharacterStatInteraction>() });
            Engine.Run(2);
            Assert.Equal("Defend the Crypt!", lHud.GuideMessage);
            Assert.True(lArrowObject.activeSelf);
            Assert.Same(lPlayer.transform, lArrowObject.transform.parent);
            // The hint and the arrow object are active, yet the renderer stays off while
            // PassableMask 0 leaves no walkable layer.
            Assert.False(lArrow.ArrowRenderer.enabled);
            lArrow.PassableMask = 1;
            Engine.Run(2);
            Assert.True(lArrow.ArrowRenderer.enabled);

            // With the tower at z 40, the player at z 30 is 10 units away, close enough for the
            // hint to clear within 20 frames.
            lPlayer.transform.position = new Vector3(0, 0, 30);
            Engine.Run(20);
            Assert.Equal(string.Empty, lHud.GuideMessage);
            Assert.False(lArrowObject.activeSelf);
        }

        [Fact]
        public void TutorialPromptsFollowTheComixKillsOfPumpkinsAndPerks()
        {
            BootToMenu();
            // The player prefab gets the perk executor and perk manager, so the perks added below
            // have a CharacterPerkManager on the spawned player.
            CharacterPrefab("DraviDex", ModelType.Player, CreatureRole.Player, 100f, typeof(NewPerkExecutor), typeof(CharacterPerkManager));
            CharacterPrefab("Pumpkin", ModelType.Mob, CreatureRole.Mob, 10f);
            var lComix = Window<UIWindow>("Comix");
            var lTutorial = new GameObject("Tutorial");
            lTutorial.SetActive(false);
            // The prompts start (and close) before the tutorial window closes them all away.
            foreach (var lName in new[] { "Controls", "Scores", "Destroy Other", "Skulls", "Perks" })
                Startup.Child<UIWindow>(lTutorial, lName);
            // The root window is added after its five prompt children exist, and the object is
            // activated only after both are in place.
            lTutorial.AddComponent<UIWindow>();
            lTutorial.SetActive(true);
            // The tutorial's Start, which listens to the comix window, runs before the level's pre-start.
            new GameObject("Tutorial Setup").AddComponent<TutorialSetup>();
            Engine.Run(1);
            StartLevel("Graveyard", 3, PlayerScene);
            // Windows are found by their object names, so each prompt is read under the name it
            // was created with.
            Func<string, bool> lOpen = x => UIWindow.GetWindow(x).IsActive;
            Assert.False(lOpen("Tutorial"));

            lComix.OpenWindow();
            lComix.CloseWindow();
            // Closing the comix opens the tutorial at once, but the Controls prompt opens only
            // after some frames.
            Assert.True(lOpen("Tutorial"));
            Assert.False(lOpen("Controls"));
            Engine.Run(20);
            Assert.True(lOpen("Controls"));

            var lPlayer = Player();
            for (var i = 0; i < 2; i++)
            {
                var lPumpkin = StaticResourceManager.ResourceManager.SpawnCharacter("pumpkin", new Vector3(i, 0, 5), Quaternion.identity);
                lPumpkin.GetComponent<CharacterStatInteraction>().ReceiveDamage(100f, lPlayer, null, false);
                Assert.True(lOpen("Scores"));
                // Scores opens on the first kill, and Destroy Other opens only on the second, when
                // i is 1.
                Assert.Equal(i == 1, lOpen("Destroy Other"));
            }

            var lPerks = lPlayer.GetComponent<CharacterPerkManager>();
            // A skull perk opens the Skulls prompt on its first add.
            lPerks.Add(new PerkInfo("Skull", PerkEffectType.Skull, 0, 3, 0));
            Assert.True(lOpen("Skulls"));
            var lHealth = PerkInfoHolder.Instance.perkInfos.First(x => x.PerkName == "Health");
            lPerks.Add(lHealth);
            // One Health perk is not enough for the Perks prompt; the second add of the same info
            // opens it.
            Assert.False(lOpen("Perks"));
            lPerks.Add(lHealth);
            Assert.True(lOpen("Perks"));

            // The next level's pre-start puts the prompts away.
            LevelEvents.PreStartCurrentLevel();
            Assert.False(lOpen("Tutorial") || lOpen("Controls") || lOpen("Perks"));
        }

        [Fact]
        public void LevelMusicPlaysAtTheSettingsVolumeAndChangesOnTheWin()
        {
            BootToMenu();
            // The volume is set before the HUD and the level exist, and the level's music must
            // still come out at this 0.4.
            Get<IAudioSettings>().MusicVolume = 0.4f;
            BuildHud();
            // The result windows are in place for the win at the end.
            ResultWindows();
            // Single fails unless exactly one special audio source is marked as background music.
            var lMusic = UnityEngine.Object.FindObjectsOfType<SpecialAudioSource>()
                .Single(x => x.globalSoundType == GlobalSoundType.BackgroundMusic).audioSource;

            Assert.Null(lMusic.clip);

            // The clips are blanks: one sounds for no time, so what was played is its clip.
            StartLevel("Graveyard");
            Assert.Equal("Graveyard Theme", lMusic.clip.name);
            Assert.Equal(0.4f, lMusic.volume);

            LevelEvents.WinCurrentLevel();
            Assert.True(lMusic.isPlaying);
            // The win replaces the level theme with the end-level clip and leaves it playing.
            Assert.Equal("Endgame_Endlevel_One_more_Resident", lMusic.clip.name);
        }
    }
}
