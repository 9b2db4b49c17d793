using System;
using BRARIMEX.Features.Timer;
using DraviDex.Data;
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
    public class LevelTests : World
    {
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
            Build<UIWindow>("HUD", lUi.transform);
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

        private static T Build<T>(string name, Transform parent) where T : Component
        {
            var lObject = new GameObject(name);
            lObject.transform.parent = parent;
            return lObject.AddComponent<T>();
        }
    }
}
