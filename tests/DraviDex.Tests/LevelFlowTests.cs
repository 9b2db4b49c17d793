using BRARIMEX.Payments;
using DraviDex.Data;
using DraviDex.Finances;
using DraviDex.Player;
using DraviDex.Save;
using DraviDex.UI;
using UnityEngine;
using Xunit;

namespace DraviDex.Tests
{
    /// <summary>
    /// Level jobs around the play: the game menu (restart, back, save, quit), tutorial prompts,
    /// objective hints and the level music.
    /// </summary>
    public class LevelFlowTests : LevelWorld
    {
        private static GameViewModel GameMenu()
        {
            return new GameObject("Game").AddComponent<GameViewModel>();
        }

        private static void Deposit(int amount)
        {
            Get<IPlayerStuff>().Account.ExecutePayment(new Payment(new Gold(amount), PaymentOperation.Deposit));
        }

        [Fact]
        public void ReplayStopsTheLevelAndPreparesItAgain()
        {
            BootToMenu();
            var lHud = BuildHud();
            StartLevel("Graveyard");
            var lData = Get<HudData>();
            lData.TowerMaxHealth = lData.TowerHealth = 400;
            Scoreboard.IncrementScore(300);
            lHud.HasSecondChance = false;
            Engine.Run(1);
            Assert.Equal(300, lHud.LevelScore);

            GameMenu().Replay();

            Assert.False(GameTimers.GameTimer.IsRunning);
            Assert.Equal(0, lData.TowerHealth);
            Assert.True(lHud.HasSecondChance);

            // The comix window's close starts it again.
            LevelEvents.StartLevel();
            Engine.Run(1);
            Assert.True(GameTimers.GameTimer.IsRunning);
            Assert.Equal(0, lHud.LevelScore);
        }

        [Fact]
        public void SaveSaveAndQuitAndLeavingTheLevelWriteTheProgress()
        {
            BootToMenu();
            var lGame = GameMenu();
            Window<LoadingWindow>("Loading");
            StartLevel("Graveyard");

            Deposit(40);
            lGame.Save();
            Assert.Equal(40, PlayerSaveFile.LoadFile().Coins);

            Deposit(10);
            lGame.BackToMenu();
            Assert.Equal(50, PlayerSaveFile.LoadFile().Coins);

            Deposit(5);
            lGame.SaveAndQuit();
            Assert.Equal(55, PlayerSaveFile.LoadFile().Coins);
            Assert.True(Engine.QuitRequested);
        }
    }
}
