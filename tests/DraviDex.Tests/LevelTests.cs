/*
 * Integration tests that drive the engine frame by frame through Engine.Run and Engine.RunUntil,
 * checking how a level loads, counts down, pauses, spawns creatures and ends. Each test first
 * builds by hand the scene objects its job needs, using MenuUi, LevelScene, Prefab and Spawner,
 * and then asserts on static shared state such as LevelEvents' events,
 * LevelOperations.CurrentLevelInfo, Time.timeScale and UIPause.PauseCount. LoadLevel keeps a fixed
 * order: boot to the menu, change level, wait for the new scene, build its objects, then wait for
 * full loading progress. Endings collects the ending events in the order they are raised, and the
 * ending tests compare against that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Diagnostics;
using System.Threading;
using BRARIMEX.Features.Timer;
using DraviDex.Data;
using DraviDex.Host;
using DraviDex.Player;
using DraviDex.Spawners;
using DraviDex.UI;
using UnityEngine;
using VALTANIX;
using Xunit;
using Object = UnityEngine.Object;

namespace DraviDex.Tests
{
    /// <summary>
    /// Level jobs: loading a level from the menu and back, its clock, pause, spawns and its end.
    /// Scene content is not written: each test builds the few objects the scene held for the job.
    /// </summary>
    public class LevelTests : World
    {
        [Fact]
        public void LevelFromTheMenuStartsAfterTheComixAndOpensTheHud_ThenBackToTheMenu()
        {
            BootToMenu();
            var lUi = MenuUi();
            var lTile = Startup.Child<LevelViewModel>(lUi, "Haunted Graveyard");
            // The tile gets the level's record from the database and is unlocked, because a locked
            // tile's StartLevel loads nothing, as ALockedOrUnknownLevelIsNotLoaded shows.
            lTile.LevelData = Get<IHunterDb>().Levels["Haunted Graveyard"];
            lTile.LevelData.Unlocked = true;
            var lStarted = 0;
            // LevelStarting is a static event, so the handler is removed in the finally block to
            // keep later tests from counting into this test's local.
            EventHandler lOnStarting = (s, e) => lStarted++;
            LevelEvents.LevelStarting += lOnStarting;
            // Taken before StartLevel so the test can expect exactly one more while the load runs
            // and the same count again once the comix is showing.
            var lRunners = Runners();
            try
            {
                lTile.StartLevel();
                Assert.Equal(lRunners + 1, Runners());
                // Starting a level is expected to have written the player data file into Folder
                // before any frame runs.
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Folder, "PlayerData.brarimex")));
                Assert.True(UIWindow.GetWindow<LoadingWindow>().IsActive);
                Assert.False(UIWindow.GetWindow("Level Select").IsActive);

                // Waits up to 300 frames for the level scene to become the loaded scene.
                Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Graveyard", 300));
                // Built only after the scene switch, so that the load does not destroy these
                // objects; the three-minute countdown is never reached in this test.
                LevelScene(TimeSpan.FromMinutes(3), TimerDirection.Down);
                var lComix = UIWindow.GetWindow<ComixWindow>();
                Assert.True(Engine.RunUntil(() => lComix.IsActive, 300));
                Assert.Equal("comix_graveyard", lComix.ComixName);
                // Loading is complete while the comix shows, yet LevelStarting has not been
                // raised: the level waits for the comix to close.
                Assert.Equal(1f, LevelOperations.LevelLoadingProgress);
                Engine.Run(2);
                Assert.Equal(lRunners, Runners());
                Assert.Equal(0, lStarted);

                // Closing the comix is what starts the level: within two frames the start count
                // goes from 0 to 1, the HUD opens and the game timer runs.
                lComix.CloseWindow();
                Engine.Run(2);
                Assert.Equal(1, lStarted);
                Assert.True(UIWindow.GetWindow("HUD").IsActive);
                Assert.False(UIWindow.GetWindow<LoadingWindow>().IsActive);
                Assert.True(GameTimers.GameTimer.IsRunning);

                var lGame = Startup.Child<GameViewModel>(lUi, "Game");
                lGame.BackToMenu();
                // BackToMenu stops the clock and hides the HUD at once, before any frame runs.
                Assert.False(GameTimers.GameTimer.IsRunning);
                Assert.False(UIWindow.GetWindow("HUD").IsActive);
                Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Main Menu", 300));
                // On the way back the loading window is expected to show more than a third of its
                // progress once the menu scene is in.
                Assert.True(UIWindow.GetWindow<LoadingWindow>().Progress > 0.33f);
                // The menu scene's LevelEvents, built by hand after the switch like the rest of
                // the scene content; the level select opens only once it exists.
                new GameObject("LevelEvents").AddComponent<LevelEvents>();
                Assert.True(Engine.RunUntil(() => UIWindow.GetWindow("Level Select").IsActive, 300));
                Assert.False(UIWindow.GetWindow<LoadingWindow>().IsActive);
                Assert.Equal("Main Menu", LevelOperations.CurrentLevelInfo.Value.LevelName);
                // Returning to the menu must not raise LevelStarting a second time.
                Assert.Equal(1, lStarted);
            }
            finally
            {
                LevelEvents.LevelStarting -= lOnStarting;
            }
        }

        [Fact]
        public void ALevelLoadWaitsForTheLevelsReadinessLayerAndReportsItsProgress()
        {
            // The boot without its driver, which would load the menu.
            Startup.Boot();
            // Single throws unless exactly one MainSetup exists, so the test also checks that Boot
            // built one before removing it.
            Object.DestroyImmediate(Object.FindObjectsOfType<MainSetup>().Single().gameObject);
            var lReadiness = Get<IResourcesReadiness>();
            // Loads the level directly, with no menu and no comix in the way.
            LevelOperations.ChangeLevel("Graveyard");
            var lWaiting = new List<float>();
            Assert.True(Engine.RunUntil(() =>
            {
                // Progress is recorded only for frames where Ready(2) is still false, so the lists
                // below describe the load while it is held back.
                if (!lReadiness.Ready(2))
                    lWaiting.Add(LevelOperations.LevelLoadingProgress);
                return LevelOperations.LevelLoadingProgress >= 1f;
            }, 300));

            Assert.True(lReadiness.Ready(2));
            Assert.Equal("Graveyard", Application.loadedLevelName);
            // While it waits for readiness the load has gone past two thirds but not reached the
            // end; for example 0.9 would pass this check and 1.0 would fail the next one.
            Assert.Contains(lWaiting, x => x > 0.67f && x < 1f);
            Assert.DoesNotContain(lWaiting, x => x >= 1f);
        }

        [Fact]
        public void TheLevelClockCountsDownInRealTimeFromTheTickService()
        {
            // A two-second countdown, so after about 0.3 s of real time roughly 1.7 s should
            // remain.
            LoadLevel("Graveyard", TimeSpan.FromSeconds(2), TimerDirection.Down);
            MenuUi();
            var lHud = UIWindow.OpenWindow("HUD").GetComponent<HUDViewModel>();
            LevelEvents.StartLevel();
            // RunFor sleeps real time, because the tick service reads real time rather than the
            // frame count.
            RunFor(300);

            var lTimer = GameTimers.GameTimer;
            Assert.True(lTimer.IsRunning);
            // The range leaves room for frame slack around the expected 1.7 s; a down-counting
            // timer's DuplexTime equals its RemainingTime.
            Assert.InRange(lTimer.DuplexTime.TotalSeconds, 1.0, 1.8);
            Assert.Equal(lTimer.RemainingTime, lTimer.DuplexTime);
            // The HUD drops the fraction: anything from 1.0 s to 1.8 s reads 00:01.
            Assert.Equal("00:01", lHud.Time);
            Assert.True(lHud.IsLittleTimeLeft);
        }

        [Fact]
        public void LosingFocusInALevelOpensThePauseWindowWhichStopsTheClockUntilItCloses()
        {
            LoadLevel("Graveyard", TimeSpan.FromSeconds(5), TimerDirection.Down);
            MenuUi();
            UIWindow.OpenWindow("HUD");
            LevelEvents.StartLevel();
            Engine.Run(1);

            // Losing focus and then pausing opens the pause window; its UIPause, added in MenuUi,
            // makes the single counted pause.
            Engine.Focus(false);
            Engine.Pause(true);
            var lPause = UIWindow.GetWindow<PauseWindow>();
            Assert.True(lPause.IsActive);
            Assert.Equal(1, UIPause.PauseCount);
            Assert.Equal(0f, Time.timeScale);
            // While paused no tick service may run, which is why the remaining time is expected to
            // stay the same over 150 ms.
            Assert.DoesNotContain(UTickService.Services, x => x != null && x.IsRunning);
            var lRemaining = GameTimers.GameTimer.RemainingTime;
            RunFor(150);
            Assert.Equal(lRemaining, GameTimers.GameTimer.RemainingTime);

            // Closing the window removes its pause, restoring the time scale and a running tick
            // service, so the clock moves again.
            lPause.CloseWindow();
            Assert.Equal(0, UIPause.PauseCount);
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains(UTickService.Services, x => x != null && x.IsRunning);
            RunFor(150);
            Assert.True(GameTimers.GameTimer.RemainingTime < lRemaining);
        }

        [Fact]
        public void ATimerRegisteredFromAnotherTimersTickIsTickedAndTheFirstTicksOn()
        {
            BootToMenu();
            var lService = TickServiceFactory.GetService(TickServiceType.Unity3D);
            var lFirst = new ExternalDuplexTimer(new TimerSettings { Interval = TimeSpan.FromMinutes(1) });
            var lSecond = new ExternalDuplexTimer(new TimerSettings { Interval = TimeSpan.FromMinutes(1) });
            var lFirstTicks = 0;
            var lSecondTicks = 0;
            // The first timer registers the second from inside its first Ticked handler, that is,
            // while the service is ticking its timers.
            lFirst.Ticked += (sender, time) =>
            {
                if (lFirstTicks++ == 0)
                    lService.Register(lSecond);
            };
            lSecond.Ticked += (sender, time) => lSecondTicks++;
            lFirst.Start();
            lSecond.Start();
            // Both timers are started before registration; the first is registered directly and
            // the second only from the first tick.
            lService.Register(lFirst);

            // Traced over five frames: the first timer ticks in all 5; the second, registered
            // during frame 1's pass, is first ticked in frame 2, giving 4, so adding a timer
            // mid-pass neither breaks the pass nor ticks the newcomer in that frame.
            Engine.Run(5);
            Assert.Equal(5, lFirstTicks);
            Assert.Equal(4, lSecondTicks);
        }

        [Fact]
        public void APauseOrADisableUndoneWithinAFrameLeavesTheTimerTickingOncePerFrame()
        {
            BootToMenu();
            var lService = UTickService.Get();
            var lTimer = new ExternalDuplexTimer(new TimerSettings { Interval = TimeSpan.FromMinutes(1) });
            var lTicks = 0;
            lTimer.Ticked += (sender, time) => lTicks++;
            lTimer.Start();
            lService.Register(lTimer);
            // One frame so that registration has settled before the counted runs.
            Engine.Run(1);

            // A pause undone in the same frame must leave exactly one tick per frame: 5 frames
            // give 5 ticks, with none lost and none doubled.
            BRARIMEX.GameFlow.Pause();
            BRARIMEX.GameFlow.Resume();
            lTicks = 0;
            Engine.Run(5);
            Assert.Equal(5, lTicks);

            // The same rule for turning the service off and on again within the frame.
            lService.enabled = false;
            lService.enabled = true;
            lTicks = 0;
            Engine.Run(5);
            Assert.Equal(5, lTicks);
        }

        [Fact]
        public void TheScreenIsKeptAwake()
        {
            // Set to the system value first, so the assertion shows that the boot itself sets
            // NeverSleep.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            BootToMenu();
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        }

        [Fact]
        public void TheTimerCountsInItsDirectionAndWrapsAsItsModeSays()
        {
            // Stopwatch.Frequency is the count of Stopwatch ticks in one second, so lSecond and
            // its fractions are times in the units Tick takes.
            var lSecond = Stopwatch.Frequency;
            Func<TimerDirection, TimerWrapMode, ExternalDuplexTimer> lStarted = (direction, wrapMode) =>
            {
                var lTimer = new ExternalDuplexTimer(new TimerSettings { Interval = TimeSpan.FromSeconds(1), Direction = direction, WrapMode = wrapMode });
                lTimer.Start();
                // Sets the reference point at one second, so a Tick at lSecond + lSecond / 4 means
                // 0.25 s have passed.
                lTimer.LastTick = lSecond;
                return lTimer;
            };
            var lElapsed = 0;

            var lOnce = lStarted(TimerDirection.Down, TimerWrapMode.Once);
            lOnce.Elapsed += (sender, time) => lElapsed++;
            // Counting down from 1 s, 0.25 s later 0.75 s remain.
            lOnce.Tick(lSecond + lSecond / 4);
            Assert.Equal(TimeSpan.FromSeconds(0.75), lOnce.DuplexTime);
            // At 2.25 s the countdown has passed zero: Elapsed fires once, and the Tick at 3 s
            // does not fire it again, because a Once timer stops at zero.
            lOnce.Tick(lSecond * 2 + lSecond / 4);
            lOnce.Tick(lSecond * 3);
            Assert.Equal(1, lElapsed);
            Assert.False(lOnce.IsRunning);
            Assert.Equal(TimeSpan.Zero, lOnce.DuplexTime);

            var lLoop = lStarted(TimerDirection.Up, TimerWrapMode.Loop);
            // Counting up, 0.25 s after the reference point.
            lLoop.Tick(lSecond + lSecond / 4);
            Assert.Equal(TimeSpan.FromSeconds(0.25), lLoop.DuplexTime);
            // 1.25 s later the total would be 1.5 s; the loop wraps to zero instead of carrying
            // the extra 0.5 s, and the timer keeps running.
            lLoop.Tick(lSecond * 2 + lSecond / 2);
            Assert.True(lLoop.IsRunning);
            Assert.Equal(TimeSpan.Zero, lLoop.DuplexTime);
            // 0.25 s after the wrap; the Tick while stopped and the restart show that the stopped
            // gap from 2.75 s to 5 s is not counted: 0.25 + 0.25 = 0.5 s.
            lLoop.Tick(lSecond * 2 + lSecond * 3 / 4);
            lLoop.Stop();
            lLoop.Tick(lSecond * 5);
            lLoop.Start();
            lLoop.Tick(lSecond * 5 + lSecond / 4);
            Assert.Equal(TimeSpan.FromSeconds(0.5), lLoop.DuplexTime);

            var lPingPong = lStarted(TimerDirection.Down, TimerWrapMode.PingPong);
            Assert.Equal(TimerDirection.Down, lPingPong.Direction);
            // A down-counting ping-pong timer starts full, at its 1 s interval.
            Assert.Equal(TimeSpan.FromSeconds(1), lPingPong.DuplexTime);
            // One second later it reaches zero and turns round to count up; 0.25 s after that it
            // reads 0.25 s and is still running.
            lPingPong.Tick(lSecond * 2);
            Assert.Equal(TimerDirection.Up, lPingPong.Direction);
            lPingPong.Tick(lSecond * 2 + lSecond / 4);
            Assert.Equal(TimeSpan.FromSeconds(0.25), lPingPong.DuplexTime);
            Assert.True(lPingPong.IsRunning);
        }

        [Fact]
        public void MobWavesSpawnUpToTheLevelsCapAndRefillWhenOneDies()
        {
            LoadLevel("Graveyard", TimeSpan.FromMinutes(3), TimerDirection.Down);
            var lGhoul = Prefab("Ghoul", CreatureRole.Mob, ModelType.Mob);
            var lSpawner = Spawner<NPCSpawner>(lGhoul);
            // Short delays, so spawns come within the test's frames once the level starts.
            lSpawner.spawnTimerSetup = new SpawnTimerSetup { InitDelay = 0.1f, SpawnDelay = 0.1f };
            lSpawner.LowestAmountOfMobsPossible = -1;
            lSpawner.spawnPlacementSetup.RandomRotation = true;
            lSpawner.transform.position = new Vector3(5f, 0f, 3f);
            lSpawner.gameObject.SetActive(true);
            // The spawner's prefab is expected to be what the resource manager returns as the
            // Ghoul's character model.
            Assert.Same(lGhoul, StaticResourceManager.ResourceManager.GetCharacterModel("Ghoul"));

            // Five frames before the level starts: nothing may spawn until StartLevel.
            Engine.Run(5);
            Assert.Empty(CreatureRegistry.FindByRole(CreatureRole.Mob));
            LevelEvents.StartLevel();
            Engine.Run(60);
            var lMobs = CreatureRegistry.FindByRole(CreatureRole.Mob);
            // The test expects the wave to stop at ten mobs, all clones of the prefab.
            Assert.Equal(10, lMobs.Count);
            Assert.All(lMobs, x => Assert.Equal("Ghoul(Clone)", x.GameObject.name));
            // Every mob sits exactly at the spawner's position, and despite RandomRotation it
            // stays upright: transform.up.y is 1 to three decimals.
            Assert.All(lMobs, x => Assert.Equal(new Vector3(5f, 0f, 3f), x.GameObject.transform.position));
            Assert.All(lMobs, x => Assert.Equal(1f, x.GameObject.transform.up.y, 3));

            // Killing one mob drops the count to nine at once, and the spawner refills to ten
            // within ten frames.
            Kill(lMobs.First().Stats);
            Assert.Equal(9, CreatureRegistry.FindByRole(CreatureRole.Mob).Count);
            Engine.Run(10);
            Assert.Equal(10, CreatureRegistry.FindByRole(CreatureRole.Mob).Count);
        }

        [Fact]
        public void ExtraMobsComeWhenTheMobCountFallsToTheLowestAndSubSpawnersTurnAMobIntoAnother()
        {
            LoadLevel("Graveyard", TimeSpan.FromMinutes(3), TimerDirection.Down);
            var lSpawner = Spawner<NPCSpawner>(Prefab("Ghoul", CreatureRole.Mob, ModelType.Mob));
            // The long first delay keeps the timed spawns out of the test, so only the manual and
            // the low-count spawns appear.
            lSpawner.spawnTimerSetup = new SpawnTimerSetup { InitDelay = 1000f };
            lSpawner.LowestAmountOfMobsPossible = 0;
            lSpawner.Subspawner = true;
            lSpawner.subSpawnerEntry = new SubSpawnerEntry { SpawnElements = new List<GameObject> { Prefab("Imp", CreatureRole.Mob, ModelType.Mob) }, Delay = 0.5f };
            lSpawner.gameObject.SetActive(true);
            LevelEvents.StartLevel();

            // A manual spawn; one frame lets it register before it is killed.
            var lMob = lSpawner.Spawn(lSpawner.SpawnObject).GetComponent<CharacterStatInteraction>();
            Engine.Run(1);
            Kill(lMob);
            Assert.Empty(CreatureRegistry.FindByRole(CreatureRole.Mob));
            // With LowestAmountOfMobsPossible at 0, the empty level draws one extra mob within 70
            // frames.
            Assert.True(Engine.RunUntil(() => CreatureRegistry.FindByRole(CreatureRole.Mob).Count == 1, 70));

            var lGhoul = CreatureRegistry.FindByRole(CreatureRole.Mob).Single();
            // Marks the live ghoul for the sub-spawner; within 20 frames it is dead and a single
            // Imp clone has taken its place.
            lSpawner.AddSubSpawner(lGhoul.GameObject);
            Engine.Run(20);
            Assert.True(lGhoul.Stats.mLifeStats.IsDead);
            Assert.Equal("Imp(Clone)", CreatureRegistry.FindByRole(CreatureRole.Mob).Single().GameObject.name);
        }

        [Fact]
        public void TowersComeInTheirOrderTheBossAfterItsDelayAndCratesUpToTheirCap()
        {
            LoadLevel("Secret Level", TimeSpan.FromMinutes(3), TimerDirection.Down);
            var lAppeared = new List<string>();
            // The subscription is disposed at the end of the block, so the feed stops adding to
            // this test's list.
            using (CreatureRegistry.CreatureAppearenceFeed.Subscribe(x => lAppeared.Add(x.Stats.characterInfo.CharacterName)))
            {
                var lSpawners = new List<FixedObjectSpawner>();
                var lTowers = new[] { "Tower C", "Tower B", "Tower A" };
                for (var i = 0; i < lTowers.Length; i++)
                {
                    var lSpawner = Spawner<TowerSpawner>(Prefab(lTowers[i], CreatureRole.Tower, ModelType.Tower));
                    // Created in the order C, B, A with SpawnOrder 2, 1, 0, so the expected
                    // appearance order A, B, C follows SpawnOrder, not creation order.
                    lSpawner.SpawnOrder = lTowers.Length - 1 - i;
                    lSpawners.Add(lSpawner);
                }
                var lBoss = Spawner<BossSpawner>(Prefab("Reaper King", CreatureRole.Boss, ModelType.Mob));
                // With a one-second delay, the boss is absent after 24 frames and present after
                // 34.
                lBoss.SpawnDelay = 1f;
                lSpawners.Add(lBoss);
                var lCrates = Spawner<BonusBoxSpawner>(Prefab("Crate", CreatureRole.Crate, ModelType.Crate));
                lCrates.spawnTimerSetup = new SpawnTimerSetup { InitDelay = 0.1f, SpawnDelay = 0.1f };
                // Crates stop at two and refill to two after one is destroyed.
                lCrates.MaxBonusBoxesOnLevel = 2;
                lSpawners.Add(lCrates);
                lSpawners.ForEach(x => x.gameObject.SetActive(true));

                LevelEvents.StartLevel();
                Engine.Run(4);
                Assert.Equal(new[] { "Tower A", "Tower B", "Tower C" }, lAppeared.Where(x => x.StartsWith("Tower")));
                Engine.Run(20);
                Assert.DoesNotContain("Reaper King", lAppeared);
                Engine.Run(10);
                Assert.Contains("Reaper King", lAppeared);
                Assert.Equal(2, CreatureRegistry.FindByRole(CreatureRole.Crate).Count);

                Kill(CreatureRegistry.FindByRole(CreatureRole.Crate).First().Stats);
                Engine.Run(5);
                Assert.Equal(2, CreatureRegistry.FindByRole(CreatureRole.Crate).Count);
            }
        }

        [Fact]
        public void ALoadedLevelEndsOnTimeoutWithTheEndingItsDataNames()
        {
            // A half-second countdown; 100 ms in, no ending has come yet.
            LoadLevel("Graveyard", TimeSpan.FromMilliseconds(500), TimerDirection.Down);
            var lEndings = Endings();
            var lAborted = 0;
            LevelEvents.OnLevelAborted += (s, e) => lAborted++;
            LevelEvents.StartLevel();
            RunFor(100);
            Assert.Empty(lEndings);

            // Runs up to about three seconds, stopping early once an ending arrives.
            RunFor(3000, () => lEndings.Count > 0);
            // Graveyard's timeout ending is a win, as in
            // EachConclusionEventGivesTheEndingTheLevelDataNames, and the end also raises
            // OnLevelAborted once and stops the clock.
            Assert.Equal(new[] { "Won" }, lEndings);
            Assert.Equal(1, lAborted);
            Assert.False(GameTimers.GameTimer.IsRunning);
        }

        [Fact]
        public void LosingAllTowersShowsTheTowerCameraInSlowMotionThenLoses()
        {
            LoadLevel("Graveyard", TimeSpan.FromMinutes(3), TimerDirection.Down);
            var lCamera = new GameObject("Tower Camera").AddComponent<TowerDeathCamera>();
            var lTowers = new[] { "Tower A", "Tower B" }.Select(x => Spawner<TowerSpawner>(Prefab(x, CreatureRole.Tower, ModelType.Tower))).ToList();
            // Each tower gets a vitality of 300 through its private field, so the HUD totals show
            // 2 × 300 = 600.
            lTowers.ForEach(x => Set(x.SpawnObject.GetComponent<BaseStats>(), "mParsedVitality", 300f));
            lTowers.ForEach(x => x.gameObject.SetActive(true));
            LevelEvents.StartLevel();
            Engine.Run(3);
            var lEndings = Endings();
            var lHud = Get<HudData>();
            Assert.Equal(600, lHud.TowerMaxHealth);
            Assert.Equal(600, lHud.TowerHealth);

            // Losing one of two towers ends nothing; losing the last one gives PreLost straight
            // away.
            Kill(CreatureRegistry.FindByRole(CreatureRole.Tower).First().Stats);
            Assert.Empty(lEndings);
            Kill(CreatureRegistry.FindByRole(CreatureRole.Tower).Single().Stats);
            Assert.Equal(new[] { "PreLost" }, lEndings);
            // The pre-loss shows the tower camera at half speed and blocks level events until Lost
            // follows.
            Assert.Equal(0.5f, Time.timeScale);
            Assert.True(lCamera.camera.enabled);
            Assert.True(LevelEvents.LevelEventsBlocked);

            // Within 200 frames Lost arrives, and the time scale, the camera and the block are
            // restored.
            Assert.True(Engine.RunUntil(() => lEndings.Count == 2, 200));
            Assert.Equal(new[] { "PreLost", "Lost" }, lEndings);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(lCamera.camera.enabled);
            Assert.False(LevelEvents.LevelEventsBlocked);
        }

        [Fact]
        public void KillingTheBossShowsTheBossCameraInSlowMotionThenWins()
        {
            LoadLevel("Secret Level", TimeSpan.FromMinutes(3), TimerDirection.Down);
            var lCamera = new GameObject("Boss Camera").AddComponent<BossDeathCamera>();
            var lHero = Spawner<FixedObjectSpawner>(Prefab("Hero", CreatureRole.Player, ModelType.Other));
            var lBoss = Spawner<BossSpawner>(Prefab("Reaper King", CreatureRole.Boss, ModelType.Mob));
            lHero.gameObject.SetActive(true);
            lBoss.gameObject.SetActive(true);
            LevelEvents.StartLevel();
            // The hero is spawned by hand so a player is in the level when the boss dies.
            lHero.Spawn(lHero.SpawnObject);
            Engine.Run(3);
            var lEndings = Endings();
            // No frame rate target, the engine's default.
            Application.targetFrameRate = -1;

            // Killing the only boss gives PreWon at once, slows time to 0.3 and turns on the boss
            // camera; Won follows within 200 frames and restores both.
            Kill(CreatureRegistry.FindByRole(CreatureRole.Boss).Single().Stats);
            Assert.Equal(new[] { "PreWon" }, lEndings);
            Assert.Equal(0.3f, Time.timeScale);
            Assert.True(lCamera.camera.enabled);

            Assert.True(Engine.RunUntil(() => lEndings.Count == 2, 200));
            Assert.Equal(new[] { "PreWon", "Won" }, lEndings);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(lCamera.camera.enabled);
        }

        [Fact]
        public void EachConclusionEventGivesTheEndingTheLevelDataNames()
        {
            var lEndings = Endings();
            Func<string, LevelConclusionEventType, string> lEnding = (level, conclusion) =>
            {
                // Sets the current level's record straight from LevelInfoHolder, with no load, so
                // only the ending table is under test.
                LevelOperations.CurrentLevelInfo = new Property<PersistentLevelInfo>(LevelInfoHolder.Instance.LevelInfos.Find(x => x.LevelName == level));
                // The Endings handlers stay subscribed across cases, so the list is cleared before
                // each conclusion.
                lEndings.Clear();
                LevelOperations.TryConcludeLevel(conclusion);
                return string.Join(",", lEndings);
            };

            Assert.Equal("Won", lEnding("Graveyard", LevelConclusionEventType.Timeout));
            Assert.Equal("PreLost", lEnding("Graveyard", LevelConclusionEventType.AllTowersKilled));
            // A conclusion the level's data does not name gives no ending at all.
            Assert.Equal("", lEnding("Graveyard", LevelConclusionEventType.AllEnemyMobsKilled));
            Assert.Equal("PreWon", lEnding("Secret Level", LevelConclusionEventType.AllEnemyBossesKilled));
            Assert.Equal("Lost", lEnding("Secret Level", LevelConclusionEventType.Timeout));

            // With level events blocked, even a named conclusion gives nothing.
            LevelEvents.LevelEventsBlocked = true;
            Assert.Equal("", lEnding("Graveyard", LevelConclusionEventType.Timeout));
        }

        [Fact]
        public void ReachingTheFinishPointEndsALevelWhoseDataNamesIt()
        {
            LoadLevel("Pumpkin Field", TimeSpan.FromMinutes(3), TimerDirection.Down);
            var lHero = Spawner<FixedObjectSpawner>(Prefab("Hero", CreatureRole.Player, ModelType.Player));
            var lGhoul = Spawner<FixedObjectSpawner>(Prefab("Ghoul", CreatureRole.Mob, ModelType.Mob));
            lHero.gameObject.SetActive(true);
            lGhoul.gameObject.SetActive(true);
            var lFinish = new GameObject("Finish").AddComponent<LevelFinishPoint>();
            LevelEvents.StartLevel();
            var lHeroCollider = lHero.Spawn(lHero.SpawnObject).GetComponent<Collider>();
            var lGhoulCollider = lGhoul.Spawn(lGhoul.SpawnObject).GetComponent<Collider>();
            // The record is set after the spawns and names only FinishPointReached as a win, so
            // that conclusion alone decides the result.
            LevelOperations.CurrentLevelInfo = new Property<PersistentLevelInfo>(new PersistentLevelInfo
            {
                LevelName = "Crypt",
                LevelEndings = new List<LevelEnding> { new LevelEnding { LevelConclusionEventType = LevelConclusionEventType.FinishPointReached, LevelResultType = LevelResultType.Win } }
            });
            var lEndings = Endings();

            // RequireReceiver makes Unity log an error if no OnTriggerEnter receives the message;
            // the ghoul entering ends nothing, and only the player's collider wins.
            lFinish.SendMessage("OnTriggerEnter", lGhoulCollider, SendMessageOptions.RequireReceiver);
            Assert.Empty(lEndings);
            lFinish.SendMessage("OnTriggerEnter", lHeroCollider, SendMessageOptions.RequireReceiver);
            Assert.Equal(new[] { "Won" }, lEndings);
        }

        [Fact]
        public void PausesCountUpAndTheLastResumeRestoresTheTimeScaleBeforeThem()
        {
            BootToMenu();
            // The scale that is expected to come back once every pause is gone.
            Time.timeScale = 0.5f;
            var lFirst = new GameObject("Pause A").AddComponent<UIPause>();
            var lSecond = new GameObject("Pause B").AddComponent<UIPause>();
            // Adding each UIPause counts one pause.
            Assert.Equal(2, UIPause.PauseCount);
            Assert.True(BRARIMEX.GameFlow.IsPaused);

            lFirst.gameObject.SetActive(false);
            // With one pause still counted, time stays stopped; the last disable restores 0.5, not
            // 1.
            Assert.Equal(0f, Time.timeScale);
            lSecond.gameObject.SetActive(false);
            Assert.Equal(0, UIPause.PauseCount);
            Assert.Equal(0.5f, Time.timeScale);
        }

        [Fact]
        public void ALockedOrUnknownLevelIsNotLoaded()
        {
            BootToMenu();
            MenuUi();
            var lTile = new GameObject("Secret Level").AddComponent<LevelViewModel>();
            lTile.LevelData = Get<IHunterDb>().Levels["Secret Level"];
            // This tile keeps its locked state from the data, so StartLevel must open no loading
            // window and leave the current level record untouched.
            Assert.True(lTile.IsLocked);
            var lCurrent = LevelOperations.CurrentLevelInfo;
            lTile.StartLevel();
            Assert.False(UIWindow.GetWindow<LoadingWindow>().IsActive);
            Assert.Same(lCurrent, LevelOperations.CurrentLevelInfo);

            // An unknown name clears the current level record and loads nothing: after 20 frames
            // the menu is still the loaded scene.
            LevelOperations.ChangeLevel("Nowhere");
            Assert.Null(LevelOperations.CurrentLevelInfo.Value);
            Engine.Run(20);
            Assert.Equal("Main Menu", Application.loadedLevelName);
        }

        /// <summary>
        /// Boots to the menu, loads the level through LevelOperations and builds its scene
        /// objects once it is in, then runs until the level is ready to start.
        /// </summary>
        private TimerSetup LoadLevel(string name, TimeSpan interval, TimerDirection direction, TimerWrapMode wrapMode = TimerWrapMode.Once)
        {
            BootToMenu();
            // Find gives null for an unknown name, and reading LevelSceneName then throws, so only
            // level names in LevelInfoHolder work.
            var lScene = LevelInfoHolder.Instance.LevelInfos.Find(x => x.LevelName == name).LevelSceneName;
            LevelOperations.ChangeLevel(name);
            // The scene objects are built only after the switch, because the load would otherwise
            // destroy objects made in the menu scene.
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == lScene, 300));
            var lSetup = LevelScene(interval, direction, wrapMode);
            // The level is in but is not ready until progress reaches 1; two more frames let the
            // scene objects settle.
            Assert.True(Engine.RunUntil(() => LevelOperations.LevelLoadingProgress >= 1f, 300));
            Engine.Run(2);
            return lSetup;
        }

        /// <summary>
        /// The menu's window root, kept across loads: loading, comix, HUD and level select.
        /// </summary>
        private static GameObject MenuUi()
        {
            var lUi = new GameObject("UI Root");
            // Kept inactive while children are added, so fields such as the slider and sprite are
            // set before the components wake on activation.
            lUi.SetActive(false);
            lUi.AddComponent<DontDestroyOnLoad>();
            var lLoading = Startup.Child<LoadingWindow>(lUi, "Loading");
            lLoading.slider = Startup.Child<UISlider>(lLoading.gameObject, "Slider");
            var lComix = Startup.Child<ComixWindow>(lUi, "Comix");
            lComix.sprite = Startup.Child<UISprite>(lComix.gameObject, "Sprite");
            var lHud = Startup.Child<UIWindow>(lUi, "HUD");
            // The HUD is turned off while its view model is added, so the view model's
            // dependencies are assigned before it wakes.
            lHud.gameObject.SetActive(false);
            var lHudModel = lHud.gameObject.AddComponent<HUDViewModel>();
            lHudModel.PlayerStuff = Get<IPlayerStuff>();
            lHudModel.Database = Get<IHunterDb>();
            lHudModel.HUD = Get<HudData>();
            lHud.gameObject.SetActive(true);
            Startup.Child<PauseWindow>(lUi, "Pause").gameObject.AddComponent<UIPause>();
            Startup.Child<ResurrectWindow>(lUi, "Resurrect");
            // Level Select stays open when it starts, which is what the menu assertions wait for.
            Startup.Child<UIWindow>(lUi, "Level Select").DisableOnStart = false;
            lUi.SetActive(true);
            // One frame so the activated windows run their first updates.
            Engine.Run(1);
            return lUi;
        }

        /// <summary>
        /// The level scene's LevelEvents, DynamicObject and TimerSetup.
        /// </summary>
        private static TimerSetup LevelScene(TimeSpan interval, TimerDirection direction, TimerWrapMode wrapMode = TimerWrapMode.Once)
        {
            var lLevel = new GameObject("Level");
            // Inactive while components are added, so the timer settings are in place before
            // TimerSetup wakes.
            lLevel.SetActive(false);
            lLevel.AddComponent<LevelEvents>();
            lLevel.AddComponent<DynamicObject>();
            var lSetup = lLevel.AddComponent<TimerSetup>();
            lSetup.gameTimer = new TimerSetup.TimerSettingsSerialized
            {
                initialTime = new TimerSetup.TimeSpanSerialized(),
                interval = new TimerSetup.TimeSpanSerialized { minutes = interval.Minutes, seconds = interval.Seconds, milliseconds = interval.Milliseconds },
                direction = direction,
                wrapMode = wrapMode
            };
            lLevel.SetActive(true);
            return lSetup;
        }

        /// <summary>
        /// The endings the level events give, in order.
        /// </summary>
        private static List<string> Endings()
        {
            var lEndings = new List<string>();
            // One handler per ending type adds its label to this call's list; the handlers stay
            // subscribed to the static events.
            LevelEvents.OnLevelWon += (s, e) => lEndings.Add("Won");
            LevelEvents.OnLevelLost += (s, e) => lEndings.Add("Lost");
            LevelEvents.OnLevelPreWon += (s, e) => lEndings.Add("PreWon");
            LevelEvents.OnLevelPreLost += (s, e) => lEndings.Add("PreLost");
            return lEndings;
        }

        /// <summary>
        /// A prefab as the level scene references it: awake in itself but not in the scene (under
        /// an asleep holder), with the stats and collider a creature's prefab holds.
        /// </summary>
        private static GameObject Prefab(string name, CreatureRole role, ModelType modelType)
        {
            var lHolder = new GameObject(name + " Prefab");
            // The holder is inactive, so the prefab is active in itself but not in the hierarchy
            // and none of its components run.
            lHolder.SetActive(false);
            var lPrefab = new GameObject(name);
            lPrefab.transform.parent = lHolder.transform;
            lPrefab.AddComponent<CharacterStatInteraction>().characterInfo = new CharacterInfo(name, modelType, 10, 0, 0, role, "Undead", 0, 0);
            lPrefab.AddComponent<BaseStats>();
            lPrefab.AddComponent<BoxCollider>();
            return lPrefab;
        }

        /// <summary>
        /// A level scene's spawner of the prefab, asleep until the test wakes it.
        /// </summary>
        private static T Spawner<T>(GameObject prefab) where T : FixedObjectSpawner
        {
            var lObject = new GameObject(typeof(T).Name);
            // Left inactive until the test activates it, so its settings can be changed first.
            lObject.SetActive(false);
            var lSpawner = lObject.AddComponent<T>();
            lSpawner.SpawnObject = prefab;
            var lCyclical = lSpawner as CyclicalSpawner;
            // Only cyclical spawners get a fresh placement setup, which the mob tests then adjust.
            if (lCyclical != null)
                lCyclical.spawnPlacementSetup = new SpawnPlacementSetup();
            return lSpawner;
        }

        private static void Kill(CharacterStatInteraction stats)
        {
            // Damage one above the current health, sent as instant death.
            stats.ReceiveDamageFromScene(SceneDamagerType.InstaDeath, stats.mLifeStats.Health + 1f);
        }

        /// <summary>
        /// Runs frames for about the given real time (the tick service reads real time), or until
        /// the condition holds.
        /// </summary>
        private static void RunFor(int milliseconds, Func<bool> until = null)
        {
            var lClock = Stopwatch.StartNew();
            // Each frame sleeps 10 ms, so 300 ms takes about 30 frames; the 1000-frame cap bounds
            // a run to roughly ten seconds, and the result of RunUntil is not checked.
            Engine.RunUntil(() => { Thread.Sleep(10); return lClock.ElapsedMilliseconds >= milliseconds || (until != null && until()); }, 1000);
        }
    }
}
