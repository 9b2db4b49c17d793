/*
 * Checks that the player's progress survives a save and a fresh boot on the same folder, that the
 * PlayerSave flags set as from the inspector run save, load, reset and prefs clearing on the next
 * frame, and that an unreadable file raises the Failed event for a load. Save finds the single
 * PlayerSave in the world and fails if there are none or several. A restart clears the world, so
 * services are fetched again after it.
 */
using System.IO;
using System.Linq;
using BRARIMEX.Payments;
using DraviDex.Data;
using DraviDex.Host;
using DraviDex.Player;
using DraviDex.Save;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace DraviDex.Tests
{
    /// <summary>
    /// Job 15: the player's progress saved to the encrypted file and read back on the next start.
    /// </summary>
    public class MenuSaveTests : World
    {
        private static string SaveFile
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerData.brarimex"); }
        }

        private static PlayerSave Save
        {
            get { return Object.FindObjectsOfType<PlayerSave>().Single(); }
        }

        [Fact]
        public void ProgressSavedInTheMenuComesBackOnTheNextStart()
        {
            BootToMenu();
            MenuScene.Notify();
            var lStuff = Get<IPlayerStuff>();
            var lDb = Get<IHunterDb>();
            MenuScene.Pay(lStuff.Account, 750, PaymentOperation.Deposit);
            lStuff.Scores = 1200;
            lDb.Weapons["Shotgun"].IsPurchased = true;
            // Equipping the bought Shotgun is expected to move the starting Katana to the
            // secondary slot.
            lStuff.Equipment.EquipWeapon(lDb.Weapons["Shotgun"]);
            lStuff.Equipment.Skin = lDb.Skins["Ninja"];
            lDb.Skins["Ninja"].IsPurchased = true;
            lDb.PlayerStats["Vitality"].Level = 2;
            lDb.Levels["Haunted Graveyard"].Highscore = 900;
            lDb.Achievements["Victor"].Progress = 1;
            lDb.Achievements["Victor"].HasReceived = true;
            lStuff.HasBoostPack = true;

            SaveUtils.Save<PlayerSave>();

            // The file must not hold weapon names as plain text.
            Assert.DoesNotContain("Shotgun", File.ReadAllText(SaveFile));
            MenuScene.Restart(Folder);
            lStuff = Get<IPlayerStuff>();
            lDb = Get<IHunterDb>();
            Assert.Equal(750m, lStuff.Account.Balance);
            Assert.Equal(1200, lStuff.Scores);
            Assert.Equal("Shotgun", lStuff.Equipment.PrimaryWeapon.Name);
            Assert.Equal("Katana", lStuff.Equipment.SecondaryWeapon.Name);
            Assert.Equal("Ninja", lStuff.Equipment.Skin.Name);
            Assert.True(lDb.Weapons["Shotgun"].IsPurchased);
            // Unlock state comes back as well as purchases: Crossbow is unlocked though not
            // bought.
            Assert.False(lDb.Weapons["Crossbow"].IsPurchased);
            Assert.False(lDb.Weapons["Crossbow"].IsLocked);
            Assert.True(lDb.Skins["Ninja"].IsPurchased);
            Assert.Equal(2, lDb.PlayerStats["Vitality"].Level);
            Assert.Equal(900, lDb.Levels["Haunted Graveyard"].Highscore);
            Assert.False(lDb.Levels["Pumpkin Field"].IsLocked);
            Assert.Equal(1, lDb.Achievements["Victor"].Progress);
            Assert.True(lDb.Achievements["Victor"].HasReceived);
            // Only the achievement marked received is restored as received.
            Assert.False(lDb.Achievements["Monster Hunter"].HasReceived);
            Assert.True(lStuff.HasBoostPack);
            // Adblock was never set and stays off.
            Assert.False(lStuff.Adblock);
        }

        [Fact]
        public void TheInspectorTriggersSaveLoadResetAndClearThePrefs()
        {
            BootToMenu();
            MenuScene.Notify();
            var lStuff = Get<IPlayerStuff>();
            lStuff.Scores = 300;
            lStuff.Adblock = true;

            // Each flag is handled and cleared within one frame, so one frame is run between
            // steps.
            Save.saveNow = true;
            Engine.Run(1);
            Assert.False(Save.saveNow);
            Assert.True(File.Exists(SaveFile));

            // The load puts back the saved 300 over the unsaved 5.
            lStuff.Scores = 5;
            Save.loadNow = true;
            Engine.Run(1);
            Assert.Equal(300, lStuff.Scores);
            Assert.True(lStuff.Adblock);

            // Prefs are cleared and the save reset; scores and adblock return to defaults, and a
            // restart still reads 0.
            Save.GetComponent<PlayerStuffSave>().clearPrefsNow = true;
            Engine.Run(1);
            Save.resetNow = true;
            Engine.Run(1);
            Assert.Equal(0, lStuff.Scores);
            Assert.False(lStuff.Adblock);
            MenuScene.Restart(Folder);
            Assert.Equal(0, Get<IPlayerStuff>().Scores);
        }

        [Fact]
        public void AnUnreadableSaveIsReportedAsAFailedLoad()
        {
            BootToMenu();
            // Text the save reader cannot read as a save.
            File.WriteAllText(SaveFile, "not a save");
            PlayerSaveFile.Action? lFailed = null;
            PlayerSaveFile.PlayerSaveCallback lHandler = (action, message) => lFailed = action;
            // Failed is static, so the handler is detached in finally and cannot fire in other
            // tests.
            PlayerSaveFile.Failed += lHandler;
            try
            {
                Save.Load();
            }
            finally
            {
                PlayerSaveFile.Failed -= lHandler;
            }

            Assert.Equal(PlayerSaveFile.Action.Load, lFailed);
            // A failed load leaves the balance at 0.
            Assert.Equal(0m, Get<IPlayerStuff>().Account.Balance);
        }
    }
}
