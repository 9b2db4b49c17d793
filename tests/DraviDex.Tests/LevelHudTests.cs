using System;
using System.Linq;
using System.Reflection;
using BRARIMEX.Features.Timer;
using BRARIMEX.Payments;
using DraviDex.Data;
using DraviDex.Finances;
using DraviDex.Host;
using DraviDex.Player;
using DraviDex.UI;
using UNinja;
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
        protected LevelWorld()
        {
            DropDeadHandlers();
        }

        /// <summary>
        /// The game's static events outlive a world: handlers of objects the last world destroyed
        /// are dropped, as that scene would have been gone for good.
        /// </summary>
        private static void DropDeadHandlers()
        {
            const BindingFlags lFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var lType in typeof(LevelEvents).Assembly.GetTypes().Where(x => !x.ContainsGenericParameters))
            {
                foreach (var lField in lType.GetFields(lFlags).Where(x => typeof(Delegate).IsAssignableFrom(x.FieldType) && !x.IsLiteral && !x.IsInitOnly))
                {
                    var lDelegate = (Delegate)lField.GetValue(null);
                    if (lDelegate == null)
                        continue;
                    foreach (var lHandler in lDelegate.GetInvocationList().Where(x => x.Target is Object && !(Object)x.Target))
                        lDelegate = Delegate.Remove(lDelegate, lHandler);
                    lField.SetValue(null, lDelegate);
                }
            }
        }

        /// <summary>
        /// The HUD view model with the injector the scene gave it.
        /// </summary>
        protected static HUDViewModel BuildHud()
        {
            var lObject = new GameObject("HUD");
            lObject.SetActive(false);
            var lInjector = lObject.AddComponent<UInjector>();
            lInjector.unityKernel = Startup.Kernel;
            var lHud = lObject.AddComponent<HUDViewModel>();
            lInjector.target = lHud;
            lInjector.properties.AddRange(new[] { "HUD", "Database", "PlayerStuff" });
            lObject.SetActive(true);
            return lHud;
        }

        /// <summary>
        /// Enters a level as ChangeLevel leaves it (its info current), with the level scene's
        /// LevelEvents, TimerSetup and Scoreboard, then starts it as the comix window's close does.
        /// </summary>
        protected static void StartLevel(string levelName, int minutes = 3)
        {
            LevelOperations.CurrentLevelInfo = new global::Property<PersistentLevelInfo>(
                LevelInfoHolder.Instance.LevelInfos.First(x => x.LevelName == levelName));
            var lObject = new GameObject("Level");
            lObject.SetActive(false);
            lObject.AddComponent<LevelEvents>();
            var lTimer = lObject.AddComponent<TimerSetup>();
            lTimer.gameTimer.initialTime = new TimerSetup.TimeSpanSerialized();
            lTimer.gameTimer.interval = new TimerSetup.TimeSpanSerialized { minutes = minutes };
            lTimer.gameTimer.direction = TimerDirection.Down;
            lObject.AddComponent<Scoreboard>();
            lObject.SetActive(true);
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
            Get<IPlayerStuff>().Account.ExecutePayment(new Payment(new Gold(25), PaymentOperation.Deposit));
            KillingInteractions.Score += 10;
            KillingInteractions.KillStreak++;
            KillingInteractions.Score += 10;
            KillingInteractions.KillStreak++;
            Engine.Run(2);
            GameTimer.Stop();
            Engine.Run(1);

            Assert.Equal(150, lHud.PlayerHealth);
            Assert.Equal(0.75f, lHud.PlayerRelativeHealth);
            Assert.Equal(100, lHud.TowerHealth);
            Assert.Equal(0.25f, lHud.TowerRelativeHealth);
            Assert.True(lHud.DisplayTowerHealth);
            Assert.Equal(30, lHud.LevelScore);
            Assert.Equal(7, lHud.PlayerSkull);
            Assert.Equal(25, lHud.PlayerCredits);
            Assert.Equal(2, lHud.ScoreMultiply);
            Assert.Equal(20, lHud.ScoreStreak);
            Assert.True(lHud.DisplayStreak);
            Assert.Equal(1f, lHud.StreakTime);
            var lRemaining = GameTimers.GameTimer.RemainingTime;
            Assert.InRange(lRemaining, TimeSpan.FromSeconds(1), TimeSpan.FromMinutes(3) - TimeSpan.FromTicks(1));
            Assert.Equal(string.Format("{0:00}:{1:00}", lRemaining.Minutes, lRemaining.Seconds), lHud.Time);
        }
    }
}
