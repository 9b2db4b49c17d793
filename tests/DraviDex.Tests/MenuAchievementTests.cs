/*
 * Drives a pooled player through a tower-defence level of kills and perk pickups, then checks the
 * achievement counters in the hunter database, the notices queued in the notification window, and
 * the achievement window's rows whose reward is claimed. Each helper builds its object inactive,
 * wires it, then activates it, so its wake-up code sees the wiring. The current level info is
 * static and shared, so it is swapped for the level under test and put back in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DraviDex.Data;
using DraviDex.Host;
using DraviDex.Player;
using DraviDex.UI;
using UnityEngine;
using Xunit;

namespace DraviDex.Tests
{
    /// <summary>
    /// Job 12: achievements counted in a level, announced, and their reward claimed in the menu.
    /// </summary>
    public class MenuAchievementTests : World
    {
        /// <summary>
        /// Returns a new inactive object carrying a CharacterStatInteraction with the given name,
        /// model type, role and family, so none of its components wake before the caller is ready.
        /// </summary>
        private static CharacterStatInteraction Creature(string name, ModelType type, CreatureRole role, string family)
        {
            var lObject = new GameObject(name);
            lObject.SetActive(false);
            lObject.AddComponent<CharacterStatInteraction>().characterInfo = new DraviDex.CharacterInfo(name, type, 10, 0, 0, role, family, 1, 1);
            return lObject.GetComponent<CharacterStatInteraction>();
        }

        /// <summary>
        /// The player as the pool hands it to a level: woken once (FirstRun), then reused (SecondRun).
        /// </summary>
        private static CharacterStatInteraction Player()
        {
            var lPlayer = Creature("DraviDex", ModelType.Player, CreatureRole.Player, "Hunter");
            var lObject = lPlayer.gameObject;
            var lResource = lObject.AddComponent<DynamicResource>();
            lObject.AddComponent<NewPerkExecutor>();
            lObject.AddComponent<CharacterPerkManager>();
            lObject.AddComponent<AchievementCollector>();
            lObject.SetActive(true);
            lObject.SetActive(false);
            // Reused is set between the two activations, so the first wake sees it unset and the
            // second sees it set.
            lResource.Reused = true;
            lObject.SetActive(true);
            return lPlayer;
        }

        /// <summary>
        /// The achievements window, injected as the scene's UInjector did, with its row table.
        /// </summary>
        private static AchieveWindowViewModel Window()
        {
            var lObject = new GameObject("Achievements");
            // Kept inactive while the table, prefab and injector are added, so the view model
            // wakes only once its fields and services are in place.
            lObject.SetActive(false);
            var lModel = lObject.AddComponent<AchieveWindowViewModel>();
            lModel.table = Startup.Child<UITable>(lObject, "Table");
            lModel.prefab = new GameObject("Achievement");
            MenuScene.Inject(lModel, "Database", "PlayerStuff");
            lObject.SetActive(true);
            // Two frames let the injector hand over the services and the window fill its table
            // with rows.
            Engine.Run(2);
            return lModel;
        }

        private static AchieveViewModel Row(AchieveWindowViewModel window, string name)
        {
            // Single throws unless exactly one row has the name, so a missing or duplicated row
            // fails the test here.
            return window.table.GetComponentsInChildren<AchieveViewModel>().Single(x => x.Name == name);
        }

        [Fact]
        public void KillsAndPickupsCompleteAchievementsWhoseRewardIsClaimedOnce()
        {
            BootToMenu();
            var lNotify = MenuScene.Notify();
            var lWindow = Window();
            var lAccount = Get<IPlayerStuff>().Account;
            // Kept so the finally block can put the shared level info back for later tests.
            var lLevel = LevelOperations.CurrentLevelInfo;
            LevelOperations.CurrentLevelInfo = new Property<PersistentLevelInfo>(new PersistentLevelInfo { LevelName = "Haunted Graveyard", LevelMissionType = LevelMissionType.TowerDefence });
            try
            {
                var lPlayer = Player();
                var lPumpkin = Creature("Pumpkin", ModelType.Mob, CreatureRole.Mob, "Pumpkin");
                // Ten pumpkin kills: both the general kill counter and the pumpkin counter are
                // expected to reach 10.
                for (var i = 0; i < 10; i++)
                    lPlayer.CommitKill(lPumpkin);
                var lPerks = lPlayer.GetComponent<CharacterPerkManager>();
                // Five Support Fire perks, expected as a Perk Collector progress of 5.
                for (var i = 0; i < 5; i++)
                    lPerks.Add(new PerkInfo("Support Fire", PerkEffectType.SupportFire, 0f, 1f, 10));
                // Skulls add their worth: 15, then past the 20 needed, then on.
                foreach (var lWorth in new[] { 15f, 10f, 5f })
                    lPerks.Add(new PerkInfo("Skull", PerkEffectType.Skull, 0f, lWorth, 10));
                // Nothing counts in the tutorial.
                LevelOperations.CurrentLevelInfo = new Property<PersistentLevelInfo>(new PersistentLevelInfo { LevelName = "Tutorial" });
                // An eleventh kill, made while the tutorial is current, must leave both kill
                // counts at 10.
                lPlayer.CommitKill(lPumpkin);
            }
            finally
            {
                LevelOperations.CurrentLevelInfo = lLevel;
            }

            var lDb = Get<IHunterDb>();
            Assert.Equal(10, lDb.Achievements["Monster Hunter"].Progress);
            Assert.Equal(10, lDb.Achievements["Pumpkin Smasher"].Progress);
            Assert.Equal(5, lDb.Achievements["Perk Collector"].Progress);
            // Skull Keeper sums the worths, 15 + 10 + 5 = 30, and keeps counting past its goal.
            Assert.Equal(30, lDb.Achievements["Skull Keeper"].Progress);
            // The first completed achievement is the one on screen.
            Assert.Equal("Achievement Complete!", lNotify.HeaderText);
            Assert.Equal("Pumpkin Smasher", lNotify.MessageText);
            var lAnnounced = new List<string>();
            // CloseWindow moves to the next queued notice; the loop stops when none is current,
            // collecting every announced message.
            for (; lNotify.Current != null; lNotify.CloseWindow())
                lAnnounced.Add(lNotify.MessageText);
            // Skull Keeper crosses its goal at 25 and then grows to 30, yet must be announced only
            // once.
            Assert.Equal(1, lAnnounced.Count(x => x == "Skull Keeper"));

            Engine.Run(1);
            var lRow = Row(lWindow, "Pumpkin Smasher");
            // A progress of 10 meets this goal, so the row shows 100 percent and animates to
            // invite the claim.
            Assert.Equal(100, lRow.Percents);
            Assert.True(lRow.Animate);
            // Monster Hunter has the same progress of 10 but shows 40 percent, so each row scales
            // by its own goal.
            Assert.Equal(40, Row(lWindow, "Monster Hunter").Percents);

            // The claim is sent as the row's button would send it and then called again directly;
            // only one reward may be paid.
            lRow.gameObject.SendMessage("GetReward", SendMessageOptions.RequireReceiver);
            lRow.GetReward();
            // Zombie Slayer has no progress here, so claiming it must pay nothing.
            Row(lWindow, "Zombie Slayer").GetReward();
            Engine.Run(1);
            // A balance of 50 is the single Pumpkin Smasher reward.
            Assert.Equal(50m, lAccount.Balance);
            Assert.True(lDb.Achievements["Pumpkin Smasher"].HasReceived);
            Assert.True(lRow.Minimize);
            // Claiming writes the progress to the player data file.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PlayerData.brarimex")));
        }
    }
}
