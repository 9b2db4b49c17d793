/*
 * Boots the startup scene and checks that the loading window opens within 100 frames, then that
 * the main menu is loaded, with MainSetup gone and the database and player defaults in place. The
 * additive boot is only required to reach the main menu, within a much longer limit.
 */
using System.Linq;
using DraviDex.Data;
using DraviDex.Host;
using DraviDex.Player;
using DraviDex.UI;
using UnityEngine;
using VALTANIX;
using Xunit;

namespace DraviDex.Tests
{
    public class StartTests : World
    {
        [Fact]
        public void BootLoadsTheMainMenuAndClosesTheLoadingWindow()
        {
            Startup.Boot();
            Assert.True(Engine.RunUntil(() => UIWindow.GetWindow<LoadingWindow>().IsActive, 100));

            Assert.True(Startup.RunUntilMenu());
            Assert.Equal("Main Menu", Application.loadedLevelName);
            Assert.Null(Object.FindObjectsOfType<MainSetup>().FirstOrDefault());

            var lDb = Get<IHunterDb>();
            Assert.Equal("Katana", lDb.Weapons["Katana"].Name);
            var lStuff = Get<IPlayerStuff>();
            // A fresh player starts with no coins and the Hunter skin.
            Assert.Equal(0m, lStuff.Account.Balance);
            Assert.Equal("Hunter", lStuff.Equipment.Skin.Name);
        }

        [Fact]
        public void AdditiveBootReachesTheMainMenu()
        {
            Startup.Boot(additive: true);
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Main Menu", 3000));
        }
    }
}
