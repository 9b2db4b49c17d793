/*
 * Supplies LevelWorld, a test base whose static helpers rebuild by hand the objects a level scene
 * and the UI scene hold. LevelHudTests uses them to check the HUD readings, the streak bank, win
 * and loss results, and the defeat, resurrect and revive flow. A test boots to the menu, adds the
 * HUD, prefabs and windows, then calls StartLevel, which sets the current level info, builds the
 * level objects, runs two frames, banks any leftover streak and fires the level start. The tests
 * then change static game state or fire level events, run frames, and read the HUD, windows,
 * account and save file. Object-building helpers keep an object inactive while its parts and
 * fields are set and activate it last.
 */
using System;
using System.Linq;
using BRARIMEX.Features.Timer;
using BRARIMEX.Payments;
using DraviDex.Data;
using DraviDex.Host;
using DraviDex.Player;
using DraviDex.Save;
using DraviDex.Spawners;
using DraviDex.UI;
using VALTANIX;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace DraviDex.Tests
{
    /// <summary>
    /// A world booted to the menu, with the few objects a level scene held for the HUD jobs.
    /// </summary>
    public abstract class LevelWorld : World
    {
        /// <summary>
        /// The HUD view model with the injector the scene gave it.
        /// </summary>
        protected static HUDViewModel BuildHud()
        {
            // The HUD stays inactive until MenuScene.Inject has given it the HUD, Database and
            // PlayerStuff injections, so it comes alive with them already set.
            var lObject = new GameObject("HUD");
            lObject.SetActive(false);
            var lHud = MenuScene.Inject(lObject.AddComponent<HUDViewModel>(), "HUD", "Database", "PlayerStuff");
            lObject.SetActive(true);
            return lHud;
        }

        /// <summary>
        /// A window as the UI scene held it, awake and started (so closed), with the labels its
        /// layout names.
        /// </summary>
        protected static T Window<T>(string name) where T : UIWindow
        {
            var lObject = new GameObject(name);
            lObject.SetActive(false);
            var lWindow = lObject.AddComponent<T>();
            // Only dialog windows get the Header and Message labels; other window types are built
            // without them.
            var lDialog = lWindow as UIDialogWindow;
            if (lDialog != null)
            {
                lDialog.layout.header = Startup.Child<UILabel>(lObject, "Header");
                lDialog.layout.message = Startup.Child<UILabel>(lObject, "Message");
            }
            lObject.SetActive(true);
            return lWindow;
        }

        /// <summary>
        /// A character prefab of the models bundle filled with the parts these jobs need: its
        /// info, its collider, its stats and the given parts.
        /// </summary>
        protected static void CharacterPrefab(string model, ModelType type, CreatureRole role, float vitality, params Type[] parts)
        {
            // The prefab comes from the models bundle and is changed in place, so every later
            // spawn of this model carries the parts added here.
            var lPrefab = StaticResourceManager.ResourceManager.GetCharacterModel(model);
            foreach (var lPart in parts)
                lPrefab.AddComponent(lPart);
            lPrefab.AddComponent<CharacterStatInteraction>().characterInfo =
                new DraviDex.CharacterInfo(model, type, 0, 0, 0, role, model, 0, 0);
            lPrefab.AddComponent<CapsuleCollider>();
            var lStats = lPrefab.AddComponent<BaseStats>();
            // The vitality reaches BaseStats through the field named mParsedVitality rather than
            // through a setter.
            Set(lStats, "mParsedVitality", vitality);
        }

        /// <summary>
        /// The level scene's parts that spawn the player and show its death.
        /// </summary>
        protected static readonly Type[] PlayerScene = { typeof(DynamicObject), typeof(PlayerSpawner), typeof(PlayerDeathCamera) };

        protected static CharacterStatInteraction Player()
        {
            // Of the registered Player-role creatures, the one with stats is returned; Single
            // throws when there is none or more than one.
            return CreatureRegistry.FindByRole(CreatureRole.Player).Single(x => x.Stats != null).Stats;
        }

        /// <summary>
        /// The windows a win or a loss opens, as the UI scene held them.
        /// </summary>
        protected static MissionCompleteWindow ResultWindows()
        {
            var lComplete = Window<MissionCompleteWindow>("Mission Complete");
            // The complete window gets three star checkboxes, named Star 0 to Star 2.
            for (var i = 0; i < 3; i++)
                lComplete.checkboxes.Add(Startup.Child<UICheckbox>(lComplete.gameObject, "Star " + i));
            Window<MissionFailedWindow>("Mission Failed");
            Window<UIDialogWindow>("Dialog");
            Window<NotifyWindow>("Notify");
            return lComplete;
        }

        /// <summary>
        /// Enters a level as ChangeLevel leaves it (its info current), with the level scene's
        /// LevelEvents, TimerSetup and Scoreboard (and the given parts, each on its object), then starts
        /// it as the comix window's close does.
        /// </summary>
        protected static void StartLevel(string levelName, int minutes = 3, params Type[] sceneParts)
        {
            // The level info is looked up by name and wrapped as the current level; an unknown
            // name makes First throw.
            LevelOperations.CurrentLevelInfo = new global::Property<PersistentLevelInfo>(
                LevelInfoHolder.Instance.LevelInfos.First(x => x.LevelName == levelName));
            var lObject = new GameObject("Level");
            lObject.SetActive(false);
            lObject.AddComponent<LevelEvents>();
            var lTimer = lObject.AddComponent<TimerSetup>();
            // The timer counts down from an empty initial time over the given minutes, which
            // defaults to 3.
            lTimer.gameTimer.initialTime = new TimerSetup.TimeSpanSerialized();
            lTimer.gameTimer.interval = new TimerSetup.TimeSpanSerialized { minutes = minutes };
            lTimer.gameTimer.direction = TimerDirection.Down;
            lObject.AddComponent<Scoreboard>();
            // Each scene part gets its own inactive object named after its type. The level object
            // is activated before the parts, and two frames pass before the start.
            var lParts = sceneParts.Select(x => new GameObject(x.Name)).ToList();
            for (var i = 0; i < lParts.Count; i++)
            {
                lParts[i].SetActive(false);
                lParts[i].AddComponent(sceneParts[i]);
            }
            lObject.SetActive(true);
            lParts.ForEach(x => x.SetActive(true));
            Engine.Run(2);
            // A streak left by an earlier world is banked before this level's score is zeroed.
            KillingInteractions.ClaimStreakScore();
            LevelEvents.StartLevel();
            Engine.Run(1);
        }
    }

    public class LevelHudTests : LevelWorld
    {
        [Fact]
        public void HudShowsHealthTowerScoreSkullsGoldTimerAndStreak()
        {
            BootToMenu();
            var lHud = BuildHud();
            StartLevel("Graveyard");

            var lData = Get<HudData>();
            lData.PlayerMaxHealth = 200;
            lData.PlayerHealth = 150;
            lData.TowerMaxHealth = 400;
            lData.TowerHealth = 100;
            lData.Skull = 7;
            Scoreboard.IncrementScore(30);
            MenuScene.Pay(Get<IPlayerStuff>().Account, 25, PaymentOperation.Deposit);
            KillingInteractions.Score += 10;
            KillingInteractions.KillStreak++;
            KillingInteractions.Score += 10;
            KillingInteractions.KillStreak++;
            Engine.Run(2);
            // Two frames let the HUD read the changes, and the timer is then stopped so the
            // remaining time cannot move between the read and the format.
            GameTimer.Stop();
            Engine.Run(1);

            // Relative health is health over maximum: 150 / 200 = 0.75 for the player and 100 /
            // 400 = 0.25 for the tower.
            Assert.Equal(150, lHud.PlayerHealth);
            Assert.Equal(0.75f, lHud.PlayerRelativeHealth);
            Assert.Equal(100, lHud.TowerHealth);
            Assert.Equal(0.25f, lHud.TowerRelativeHealth);
            Assert.True(lHud.DisplayTowerHealth);
            Assert.Equal(30, lHud.LevelScore);
            Assert.Equal(7, lHud.PlayerSkull);
            Assert.Equal(25, lHud.PlayerCredits);
            // Two kills of 10 each give a multiplier of 2 and an unbanked streak of 20, so the
            // level score stays at the scoreboard's 30.
            Assert.Equal(2, lHud.ScoreMultiply);
            Assert.Equal(20, lHud.ScoreStreak);
            Assert.True(lHud.DisplayStreak);
            Assert.Equal(1f, lHud.StreakTime);
            var lRemaining = GameTimers.GameTimer.RemainingTime;
            // Some time has run off the 3-minute countdown with at least a second left, and the
            // HUD shows the rest as two-digit minutes and seconds.
            Assert.InRange(lRemaining, TimeSpan.FromSeconds(1), TimeSpan.FromMinutes(3) - TimeSpan.FromTicks(1));
            Assert.Equal(string.Format("{0:00}:{1:00}", lRemaining.Minutes, lRemaining.Seconds), lHud.Time);
            Assert.False(lHud.IsLittleTimeLeft);
        }

        [Fact]
        public void AClaimedStreakIsBankedTimesItsMultiplierAndLeavesTheHud()
        {
            BootToMenu();
            var lHud = BuildHud();
            StartLevel("Graveyard");
            KillingInteractions.Score += 10;
            KillingInteractions.KillStreak++;
            KillingInteractions.Score += 10;
            KillingInteractions.KillStreak++;

            // Banking the streak of 20 at multiplier 2 adds 20 × 2 = 40 to the level score, resets
            // the multiplier to 1 and clears the streak.
            KillingInteractions.ClaimStreakScore();
            Engine.Run(1);

            Assert.Equal(40, lHud.LevelScore);
            Assert.Equal(1, lHud.ScoreMultiply);
            Assert.Null(lHud.ScoreStreak);
            Assert.False(lHud.DisplayStreak);
        }

        [Fact]
        public void WonLevelPaysBonusesRaisesHighscoreUnlocksNextLevelAndSaves()
        {
            BootToMenu();
            var lStuff = Get<IPlayerStuff>();
            lStuff.HasBoostPack = true;
            var lHud = BuildHud();
            var lComplete = ResultWindows();
            StartLevel("Graveyard");
            Get<HudData>().Skull = 7;
            // The scoreboard's 450 plus the streak's 25 × 2 make the 500 level score asserted
            // below.
            Scoreboard.IncrementScore(450);
            KillingInteractions.Score += 25;
            KillingInteractions.KillStreak++;
            KillingInteractions.KillStreak++;
            Engine.Run(1);

            LevelEvents.WinCurrentLevel();

            // Skulls 7 with the health and perk bonus (4 + 4), doubled by the Boost Pack.
            Assert.Equal(8, lHud.BonusGold);
            Assert.Equal(30, lHud.TotalGold);
            Assert.Equal(500, lHud.LevelScore);
            // The total of 1000 also becomes the level's highscore, the player's scores and the
            // saved values checked below.
            Assert.Equal(1000, lHud.TotalScore);
            Assert.True(lComplete.IsActive);
            Assert.Equal(1, lComplete.Stars);
            var lLevels = Get<IHunterDb>().Levels;
            var lLevel = lLevels.First(x => x.Name == "Haunted Graveyard");
            Assert.Equal(1000, lLevel.Highscore);
            Assert.Equal(3, lLevel.Stars);
            Assert.True(lLevel.HealthAwarded && lLevel.PerkAwarded);
            Assert.False(lLevels.First(x => x.Name == "Pumpkin Field").IsLocked);
            Assert.Equal(2, Object.FindObjectsOfType<UIDialogWindow>().Count(x => x.IsActive && x.HeaderText == "Level Bonus"));
            Assert.DoesNotContain("Failed to submit score", Log);
            // Level coins 20 + 20, then the win's 30.
            Assert.Equal(70m, lStuff.Account.Balance);
            Assert.Equal(1000, lStuff.Scores);
            // The file read back matches the balance, scores and highscore, so the win saved after
            // paying.
            var lSaved = PlayerSaveFile.LoadFile();
            Assert.Equal(70, lSaved.Coins);
            Assert.Equal(1000, lSaved.Scores);
            Assert.Equal(1000, lSaved.Levels.First(x => x.Name == "Haunted Graveyard").Highscore);
        }

        [Fact]
        public void LostLevelOpensTheFailedWindowWithItsMissionMessage()
        {
            BootToMenu();
            BuildHud();
            ResultWindows();
            StartLevel("Graveyard");

            LevelEvents.LoseCurrentLevel();

            var lFailed = UIWindow.GetWindow<MissionFailedWindow>();
            Assert.True(lFailed.IsActive);
            Assert.StartsWith("Mission objective has been destroyed!", lFailed.MessageText);
            Assert.False(UIWindow.GetWindow<MissionCompleteWindow>().IsActive);
        }

        [Fact]
        public void LevelCoinsArePaidOnceAndTheHealthCoinsOnlyWithoutHpLoss()
        {
            BootToMenu();
            var lAccount = Get<IPlayerStuff>().Account;
            var lHud = BuildHud();
            ResultWindows();
            StartLevel("Graveyard");
            // A recorded HP loss before the first win withholds the health bonus, and that win
            // pays 20.
            AwardInfoGatherer.Instance.PlayerLostHp();
            LevelEvents.WinCurrentLevel();
            Assert.False(lHud.HasHealthBonus);
            Assert.Equal(20m, lAccount.Balance);

            // The second run of the same level has no HP loss recorded, so both bonuses are set
            // and the balance goes from 20 to 40.
            StartLevel("Graveyard");
            LevelEvents.WinCurrentLevel();
            Assert.True(lHud.HasHealthBonus && lHud.HasPerkBonus);
            Assert.Equal(40m, lAccount.Balance);
        }

        /// <summary>
        /// The resurrect window with its tap area (UIResurrect, whose messages close the window),
        /// the revive window whose button sends "Revive" to the HUD, and the no-funds window.
        /// </summary>
        private static UIResurrect DefeatWindows(HUDViewModel hud, float seconds = 5f)
        {
            // The resurrect object holds the UIResurrect tap area as a child. Its success and fail
            // messages both send CloseWindow to the resurrect object, so either outcome of the
            // race closes the window.
            var lObject = new GameObject("Resurrect");
            lObject.SetActive(false);
            var lTap = Startup.Child<UIResurrect>(lObject, "Tap");
            lTap.seconds = seconds;
            lTap.slider = Startup.Child<UISlider>(lObject, "Slider");
            lTap.background = Startup.Child<UISprite>(lObject, "Background");
            lTap.onSuccess = new Message { enabled = true, receiver = lObject, function = "CloseWindow" };
            lTap.onFail = new Message { enabled = true, receiver = lObject, function = "CloseWindow" };
            lObject.AddComponent<ResurrectWindow>().resurrect = lTap;
            lObject.SetActive(true);

            // The revive window is switched off while its button child is added and wired to send
            // Revive to the HUD object, then switched back on.
            var lRevive = Window<ReviveWindow>("Revive");
            lRevive.gameObject.SetActive(false);
            Startup.Child<UIWindowEntry>(lRevive.gameObject, "Revive Button").onSelected =
                new Message { enabled = true, receiver = hud.gameObject, function = "Revive" };
            lRevive.gameObject.SetActive(true);
            Window<NoFundsWindow>("No Funds");
            return lTap;
        }

        private static void Defeat(CharacterStatInteraction player)
        {
            var lZombie = new GameObject("Zombie");
            lZombie.SetActive(false);
            // The blow comes from a zombie object that is never activated and only lends its stats
            // as the attacker.
            player.ReceiveDamage(1000f, lZombie.AddComponent<CharacterStatInteraction>(), null, false);
        }

        [Fact]
        public void DefeatGivesATapRaceThenAPaidRevive()
        {
            BootToMenu();
            CharacterPrefab("DraviDex", ModelType.Player, CreatureRole.Player, 100f, typeof(NewPerkExecutor), typeof(CharacterPerkManager));
            var lAccount = Get<IPlayerStuff>().Account;
            // 150 coins are deposited, and the revive later takes 100 of them, leaving the 50
            // asserted at the end.
            MenuScene.Pay(lAccount, 150, PaymentOperation.Deposit);
            var lHud = BuildHud();
            var lTap = DefeatWindows(lHud);
            StartLevel("Graveyard", 3, PlayerScene);
            var lPlayer = Player();
            // The spawn's respawn invulnerability (3 s) wears off.
            Engine.Run(130);

            // First defeat: the resurrect window's race; the first tap starts it, taps fill it.
            Defeat(lPlayer);
            var lResurrect = UIWindow.GetWindow<ResurrectWindow>();
            Assert.True(lResurrect.IsActive);
            Assert.True(lPlayer.mLifeStats.IsDead);
            // Up to 20 taps are sent, stopping as soon as the window closes, so the race must be
            // won within them.
            for (var i = 0; i < 20 && lResurrect.IsActive; i++)
                lTap.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
            Assert.False(lResurrect.IsActive);
            Assert.False(lPlayer.mLifeStats.IsDead);
            Assert.Equal(100f, lPlayer.mLifeStats.Health);
            // The won race used up the second chance, and the player is back at 100 health.
            Assert.False(lHud.HasSecondChance);
            // Resurrected with respawn invulnerability: a blow right away does nothing.
            Defeat(lPlayer);
            Assert.False(lPlayer.mLifeStats.IsDead);
            // Another 130 frames let the new invulnerability wear off before the second defeat.
            Engine.Run(130);

            // Second defeat in the level: no race; the death camera's end opens the revive window.
            Defeat(lPlayer);
            Assert.False(lResurrect.IsActive);
            var lRevive = UIWindow.GetWindow<ReviveWindow>();
            // RunUntil allows up to 100 frames for the death camera to finish and open the revive
            // window.
            Assert.True(Engine.RunUntil(() => lRevive.IsActive, 100));
            // The button sends Revive to the HUD, which takes the coins and brings the player
            // back.
            lRevive.GetComponentInChildren<UIWindowEntry>().SendMessage("OnClick", SendMessageOptions.RequireReceiver);
            Engine.Run(1);

            Assert.Equal(50m, lAccount.Balance);
            // The pool hands the same player back, respawned.
            Assert.False(lRevive.IsActive);
            Assert.False(Player().mLifeStats.IsDead);
        }

        [Fact]
        public void ALostTapRaceEndsInDeathAndTheReviveIsRefusedWhenShortOfGold()
        {
            BootToMenu();
            CharacterPrefab("DraviDex", ModelType.Player, CreatureRole.Player, 100f);
            var lHud = BuildHud();
            // The race lasts 0.2 s of real time here, so the waits below sleep 5 ms a frame to let
            // it run out.
            var lTap = DefeatWindows(lHud, 0.2f);
            StartLevel("Graveyard", 3, PlayerScene);
            var lPlayer = Player();

            Defeat(lPlayer);
            var lResurrect = UIWindow.GetWindow<ResurrectWindow>();
            lTap.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
            // The panel hidden and shown again mid-race: the race waits for a first tap again.
            lTap.gameObject.SetActive(false);
            lTap.gameObject.SetActive(true);
            // 100 frames of at least 5 ms each come to at least 0.5 s, past the 0.2 s race, yet
            // the window stays open because no tap has followed the reshow.
            Assert.False(Engine.RunUntil(() => { System.Threading.Thread.Sleep(5); return !lResurrect.IsActive; }, 100));
            lTap.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
            // The race runs on real time.
            Assert.True(Engine.RunUntil(() => { System.Threading.Thread.Sleep(5); return !lResurrect.IsActive; }, 400));
            // A lost race leaves the second chance unused.
            Assert.True(lHud.HasSecondChance);
            var lRevive = UIWindow.GetWindow<ReviveWindow>();
            Assert.True(Engine.RunUntil(() => lRevive.IsActive, 100));

            lRevive.GetComponentInChildren<UIWindowEntry>().SendMessage("OnClick", SendMessageOptions.RequireReceiver);
            Engine.Run(1);

            // With a balance of 0, the revive click opens the no-funds window, leaves the revive
            // window open and the player dead, and takes nothing.
            Assert.True(UIWindow.GetWindow<NoFundsWindow>().IsActive);
            Assert.True(lRevive.IsActive);
            Assert.True(lPlayer.mLifeStats.IsDead);
            Assert.Equal(0m, Get<IPlayerStuff>().Account.Balance);
        }
    }
}
