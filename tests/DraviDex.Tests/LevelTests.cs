using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using BRARIMEX.Features.Timer;
using DraviDex.Data;
using DraviDex.Player;
using DraviDex.UI;
using UnityEngine;
using VALTANIX;
using Xunit;

namespace DraviDex.Tests
{
    /// <summary>
    /// Level jobs: loading a level from the menu and back, its clock, pause, spawns and its end.
    /// Scene content is not written: each test builds the few objects the scene held for the job.
    /// </summary>
    public class LevelTests : World, IDisposable
    {
        public LevelTests()
        {
            ForgetLevelListeners();
        }

        void IDisposable.Dispose()
        {
            ForgetLevelListeners();
            Dispose();
        }

        [Fact]
        public void LevelFromTheMenuStartsAfterTheComixAndOpensTheHud_ThenBackToTheMenu()
        {
            BootToMenu();
            var lUi = MenuUi();
            var lTile = Build<LevelViewModel>("Haunted Graveyard", lUi.transform);
            lTile.LevelData = Get<IHunterDb>().Levels["Haunted Graveyard"];
            lTile.LevelData.Unlocked = true;
            var lStarted = 0;
            EventHandler lOnStarting = (s, e) => lStarted++;
            LevelEvents.LevelStarting += lOnStarting;
            try
            {
                lTile.StartLevel();
                Assert.True(UIWindow.GetWindow<LoadingWindow>().IsActive);
                Assert.False(UIWindow.GetWindow("Level Select").IsActive);

                Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Graveyard", 300));
                LevelScene(TimeSpan.FromMinutes(3), TimerDirection.Down);
                var lComix = UIWindow.GetWindow<ComixWindow>();
                Assert.True(Engine.RunUntil(() => lComix.IsActive, 300));
                Assert.Equal("comix_graveyard", lComix.ComixName);
                Assert.Equal(1f, LevelOperations.LevelLoadingProgress);
                Assert.Equal(0, lStarted);

                lComix.CloseWindow();
                Engine.Run(2);
                Assert.Equal(1, lStarted);
                Assert.True(UIWindow.GetWindow("HUD").IsActive);
                Assert.False(UIWindow.GetWindow<LoadingWindow>().IsActive);
                Assert.True(GameTimers.GameTimer.IsRunning);

                var lGame = Build<GameViewModel>("Game", lUi.transform);
                lGame.BackToMenu();
                Assert.False(GameTimers.GameTimer.IsRunning);
                Assert.False(UIWindow.GetWindow("HUD").IsActive);
                Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Main Menu", 300));
                Assert.True(UIWindow.GetWindow<LoadingWindow>().Progress > 0.33f);
                Build<LevelEvents>("LevelEvents", null);
                Assert.True(Engine.RunUntil(() => UIWindow.GetWindow("Level Select").IsActive, 300));
                Assert.False(UIWindow.GetWindow<LoadingWindow>().IsActive);
                Assert.Equal("Main Menu", LevelOperations.CurrentLevelInfo.Value.LevelName);
                Assert.Equal(1, lStarted);
            }
            finally
            {
                LevelEvents.LevelStarting -= lOnStarting;
            }
        }

        [Fact]
        public void TheLevelClockCountsDownInRealTimeFromTheTickService()
        {
            LoadLevel("Graveyard", TimeSpan.FromSeconds(2), TimerDirection.Down);
            LevelEvents.StartLevel();
            RunFor(300);

            var lTimer = GameTimers.GameTimer;
            Assert.True(lTimer.IsRunning);
            Assert.InRange(lTimer.DuplexTime.TotalSeconds, 1.4, 1.75);
            Assert.Equal(lTimer.RemainingTime, lTimer.DuplexTime);
        }

        [Fact]
        public void LosingFocusInALevelOpensThePauseWindowWhichStopsTheClockUntilItCloses()
        {
            LoadLevel("Graveyard", TimeSpan.FromSeconds(5), TimerDirection.Down);
            MenuUi();
            UIWindow.OpenWindow("HUD");
            LevelEvents.StartLevel();
            Engine.Run(1);

            Engine.Focus(false);
            Engine.Pause(true);
            var lPause = UIWindow.GetWindow<PauseWindow>();
            Assert.True(lPause.IsActive);
            Assert.Equal(1, UIPause.PauseCount);
            Assert.Equal(0f, Time.timeScale);
            Assert.DoesNotContain(UTickService.Services, x => x != null && x.IsRunning);
            var lRemaining = GameTimers.GameTimer.RemainingTime;
            RunFor(150);
            Assert.Equal(lRemaining, GameTimers.GameTimer.RemainingTime);

            lPause.CloseWindow();
            Assert.Equal(0, UIPause.PauseCount);
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains(UTickService.Services, x => x != null && x.IsRunning);
            RunFor(150);
            Assert.True(GameTimers.GameTimer.RemainingTime < lRemaining);
        }

        [Fact]
        public void TheScreenIsKeptAwake()
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            BootToMenu();
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        }

        [Fact]
        public void TheTimerCountsInItsDirectionAndWrapsAsItsModeSays()
        {
            var lSecond = Stopwatch.Frequency;
            Func<TimerDirection, TimerWrapMode, ExternalDuplexTimer> lStarted = (direction, wrapMode) =>
            {
                var lTimer = new ExternalDuplexTimer(new TimerSettings { Interval = TimeSpan.FromSeconds(1), Direction = direction, WrapMode = wrapMode });
                lTimer.Start();
                lTimer.LastTick = lSecond;
                return lTimer;
            };
            var lElapsed = 0;

            var lOnce = lStarted(TimerDirection.Down, TimerWrapMode.Once);
            lOnce.Elapsed += (sender, time) => lElapsed++;
            lOnce.Tick(lSecond + lSecond / 4);
            Assert.Equal(TimeSpan.FromSeconds(0.75), lOnce.DuplexTime);
            lOnce.Tick(lSecond * 2 + lSecond / 4);
            lOnce.Tick(lSecond * 3);
            Assert.Equal(1, lElapsed);
            Assert.False(lOnce.IsRunning);
            Assert.Equal(TimeSpan.Zero, lOnce.DuplexTime);

            var lLoop = lStarted(TimerDirection.Up, TimerWrapMode.Loop);
            lLoop.Tick(lSecond + lSecond / 4);
            Assert.Equal(TimeSpan.FromSeconds(0.25), lLoop.DuplexTime);
            lLoop.Tick(lSecond * 2 + lSecond / 2);
            Assert.True(lLoop.IsRunning);
            Assert.Equal(TimeSpan.Zero, lLoop.DuplexTime);

            var lPingPong = lStarted(TimerDirection.Down, TimerWrapMode.PingPong);
            Assert.Equal(TimerDirection.Down, lPingPong.Direction);
            Assert.Equal(TimeSpan.FromSeconds(1), lPingPong.DuplexTime);
            lPingPong.Tick(lSecond * 2);
            Assert.Equal(TimerDirection.Up, lPingPong.Direction);
            lPingPong.Tick(lSecond * 2 + lSecond / 4);
            Assert.Equal(TimeSpan.FromSeconds(0.25), lPingPong.DuplexTime);
            Assert.True(lPingPong.IsRunning);
        }

        /// <summary>
        /// Boots to the menu, loads the level through LevelOperations and builds its scene
        /// objects once it is in, then runs until the level is ready to start.
        /// </summary>
        private TimerSetup LoadLevel(string name, TimeSpan interval, TimerDirection direction, TimerWrapMode wrapMode = TimerWrapMode.Once)
        {
            BootToMenu();
            var lScene = LevelInfoHolder.Instance.LevelInfos.Find(x => x.LevelName == name).LevelSceneName;
            LevelOperations.ChangeLevel(name);
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == lScene, 300));
            var lSetup = LevelScene(interval, direction, wrapMode);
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
            lUi.SetActive(false);
            lUi.AddComponent<DontDestroyOnLoad>();
            var lLoading = Build<LoadingWindow>("Loading", lUi.transform);
            lLoading.slider = new GameObject("Slider").AddComponent<UISlider>();
            lLoading.slider.transform.parent = lLoading.transform;
            var lComix = Build<ComixWindow>("Comix", lUi.transform);
            lComix.sprite = new GameObject("Sprite").AddComponent<UISprite>();
            lComix.sprite.transform.parent = lComix.transform;
            var lHud = Build<UIWindow>("HUD", lUi.transform);
            lHud.gameObject.SetActive(false);
            var lHudModel = lHud.gameObject.AddComponent<HUDViewModel>();
            lHudModel.PlayerStuff = Get<IPlayerStuff>();
            lHudModel.Database = Get<IHunterDb>();
            lHudModel.HUD = Get<HudData>();
            lHud.gameObject.SetActive(true);
            Build<PauseWindow>("Pause", lUi.transform).gameObject.AddComponent<UIPause>();
            Build<ResurrectWindow>("Resurrect", lUi.transform);
            Build<UIWindow>("Level Select", lUi.transform).DisableOnStart = false;
            lUi.SetActive(true);
            Engine.Run(1);
            return lUi;
        }

        /// <summary>The level scene's LevelEvents and TimerSetup.</summary>
        private static TimerSetup LevelScene(TimeSpan interval, TimerDirection direction, TimerWrapMode wrapMode = TimerWrapMode.Once)
        {
            var lLevel = new GameObject("Level");
            lLevel.SetActive(false);
            lLevel.AddComponent<LevelEvents>();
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
        /// The level events are static and their listeners never leave (a scene object dies
        /// without unsubscribing): drops those of earlier worlds so each test hears only its own.
        /// </summary>
        private static void ForgetLevelListeners()
        {
            foreach (var lType in new[] { typeof(LevelEvents), typeof(LevelOperations), typeof(GameTimerEvents) })
            {
                foreach (var lField in lType.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                {
                    if (typeof(Delegate).IsAssignableFrom(lField.FieldType))
                        lField.SetValue(null, null);
                }
            }
            LevelEvents.LevelEventsBlocked = false;
        }

        /// <summary>Runs frames for about the given real time (the tick service reads real time).</summary>
        private static void RunFor(int milliseconds)
        {
            var lClock = Stopwatch.StartNew();
            Engine.RunUntil(() => { Thread.Sleep(10); return lClock.ElapsedMilliseconds >= milliseconds; }, 1000);
        }

        private static T Build<T>(string name, Transform parent) where T : Component
        {
            var lObject = new GameObject(name);
            lObject.transform.parent = parent;
            return lObject.AddComponent<T>();
        }
    }
}
