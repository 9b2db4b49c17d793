/*
 * Builds the menu's Level Select and Gear windows from plain objects and checks what the player
 * sees and does there: locked and open tiles, stars from the highscore, unlocking a level for
 * gold, starting it through the loading window, and score thresholds that unlock levels, weapons
 * and skins with notices whose button opens the matching Gear tab. Every test boots to the menu
 * first and reads the shared services through Get. Windows are built, wired, activated and given
 * frames to start before the test opens or uses them.
 */
using DraviDex.Host;
using System.Linq;
using BRARIMEX.Payments;
using DraviDex.Data;
using DraviDex.Player;
using DraviDex.UI;
using UnityEngine;
using VALTANIX;
using Xunit;

namespace DraviDex.Tests
{
    public class MenuLevelTests : World
    {
        /// <summary>
        /// The "Level Select" window: its grid and panel centre, the tile prefab (the publisher
        /// that takes the clicks, the view with its stars), its services injected; opened.
        /// </summary>
        private static LevelWindowViewModel LevelSelect()
        {
            // The tile prefab sits under an inactive holder, so only the copies the window makes
            // wake.
            var lPrefab = MenuScene.Prefab<UIEventPublisher>("Level Tile");
            var lView = Startup.Child<LevelViewModel>(lPrefab.gameObject, "View");
            lView.eventPublisher = lPrefab;
            // Stars are named Star 1 to Star 3 and stored in that order, so stars[0] is the first
            // star.
            lView.stars = Enumerable.Range(1, 3).Select(i => Startup.Child<UICheckbox>(lView.gameObject, "Star " + i).gameObject).ToArray();

            var lWindow = Startup.Create<UIWindow>("Level Select");
            var lPanel = Startup.Child<UIPanel>(lWindow.gameObject, "Panel");
            var lLevels = Startup.Child<LevelWindowViewModel>(lPanel.gameObject, "Levels");
            lLevels.table = Startup.Child<UIGrid>(lLevels.gameObject, "Grid");
            // The panel centre records the tile it last centred on, which the click check below
            // reads.
            lLevels.panelCenter = lLevels.table.gameObject.AddComponent<UIPanelCenter>();
            lLevels.prefab = lPrefab.gameObject;
            MenuScene.Inject(lLevels, "Database", "PlayerStuff");
            lWindow.gameObject.SetActive(true);
            // One frame lets the window start before OpenWindow is called; two more let the grid
            // fill with tiles.
            Engine.Run(1);
            UIWindow.OpenWindow("Level Select");
            Engine.Run(2);
            return lLevels;
        }

        private static LevelViewModel Tile(LevelWindowViewModel window, string level)
        {
            // Single throws unless exactly one tile carries the level name.
            return window.table.GetComponentsInChildren<LevelViewModel>().Single(x => x.levelName == level);
        }

        [Fact]
        public void LevelSelectShowsRowsUnlocksForGoldAndStartsALevel()
        {
            BootToMenu();
            var lNoFunds = MenuScene.Window<NoFundsWindow>();
            var lNotify = MenuScene.Window<NotifyWindow>();
            var lLoading = Startup.Create<LoadingWindow>("LoadingWindow");
            // DontDestroyOnLoad keeps the loading window alive across the scene load that
            // StartLevel begins, so the test can watch it close.
            lLoading.gameObject.AddComponent<DontDestroyOnLoad>();
            lLoading.gameObject.SetActive(true);
            lLoading.slider = Startup.Child<UISlider>(lLoading.gameObject, "Slider");
            var lAccount = Get<IPlayerStuff>().Account;
            var lLevels = LevelSelect();

            var lGraveyard = Tile(lLevels, "Haunted Graveyard");
            var lField = Tile(lLevels, "Pumpkin Field");
            // Each tile sits under a parent named with a two-digit index before the level name.
            Assert.Equal("[01] Haunted Graveyard", lGraveyard.transform.parent.name);
            Assert.False(lGraveyard.IsLocked);
            Assert.True(lField.IsLocked);
            // The highscore is set on the level data and a frame run, and it must reach the tile:
            // 700 checks two of the three stars.
            lGraveyard.LevelData.Highscore = 700;
            Engine.Run(1);
            Assert.Equal(700, lGraveyard.Highscore);
            Assert.Equal(new[] { true, true, false }, lGraveyard.stars.Select(x => x.GetComponent<UICheckbox>().isChecked));
            // The locked level's stars are hidden.
            Assert.False(lField.stars[0].activeSelf);

            // A locked level does not start; its unlock is refused until the gold is there.
            lField.gameObject.SendMessage("StartLevel", SendMessageOptions.RequireReceiver);
            // With no gold the unlock opens the no-funds window and the level stays locked.
            lField.gameObject.SendMessage("Unlock", SendMessageOptions.RequireReceiver);
            Assert.True(lNoFunds.IsActive);
            Assert.True(lField.IsLocked);
            // 200 gold is the whole unlock price here: the balance ends at 0.
            MenuScene.Pay(lAccount, 200, PaymentOperation.Deposit);
            lField.gameObject.SendMessage("Unlock", SendMessageOptions.RequireReceiver);
            Assert.Equal(0m, lAccount.Balance);
            Assert.False(lField.IsLocked);
            Assert.Equal("Pumpkin Field", lNotify.Current.MessageText);

            // A click on the tile's publisher centres the grid on that tile's parent.
            MenuScene.Click(lField.eventPublisher.gameObject);
            Assert.Same(lField.transform.parent, lLevels.panelCenter.lastClosest);

            // Starting the open level sets the shared level info, closes Level Select and shows
            // the loading window until the scene is loaded.
            lField.gameObject.SendMessage("StartLevel", SendMessageOptions.RequireReceiver);
            Assert.Equal("Pumpkin Field", LevelOperations.CurrentLevelInfo.Value.LevelName);
            Assert.False(UIWindow.GetWindow("Level Select").IsActive);
            Assert.True(lLoading.IsActive);
            // Up to 300 frames are allowed for the load; the loaded scene's name has no space.
            Assert.True(Engine.RunUntil(() => !lLoading.IsActive, 300));
            Assert.Equal("PumpkinField", Application.loadedLevelName);
        }

        /// <summary>
        /// The "Gear" window with its three tab checkboxes and its view model.
        /// </summary>
        private static MultiWindowViewModel Gear()
        {
            var lWindow = Startup.Create<UIWindow>("Gear");
            var lGear = lWindow.gameObject.AddComponent<MultiWindowViewModel>();
            lGear.marketTab = Startup.Child<UICheckbox>(lWindow.gameObject, "Market Tab");
            lGear.weaponsTab = Startup.Child<UICheckbox>(lWindow.gameObject, "Weapons Tab");
            lGear.skinsTab = Startup.Child<UICheckbox>(lWindow.gameObject, "Skins Tab");
            lWindow.gameObject.SetActive(true);
            // One frame lets the window start; the tests below expect it closed until something
            // opens it.
            Engine.Run(1);
            return lGear;
        }

        [Fact]
        public void GearWindowOpensOnTheAskedTab()
        {
            BootToMenu();
            var lGear = Gear();
            var lWindow = UIWindow.GetWindow("Gear");
            Assert.False(lWindow.IsActive);

            // The market button's UIButtonMessage calls "OpenMarket".
            lGear.gameObject.SendMessage("OpenMarket", SendMessageOptions.RequireReceiver);
            // OpenMarket opens Gear and checks its market tab.
            Assert.True(lWindow.IsActive);
            Assert.True(lGear.marketTab.isChecked);
        }

        [Fact]
        public void ScoreUnlocksLevelsWeaponsAndSkinsWithNoticesThatOpenTheirTab()
        {
            BootToMenu();
            var lNotify = MenuScene.Window<NotifyWindow>();
            var lGear = Gear();
            var lDb = Get<IHunterDb>();
            var lStuff = Get<IPlayerStuff>();

            // Setting Scores is enough to re-check the unlocks: at 999 Pumpkin Field is open but
            // Crossbow is still locked.
            lStuff.Scores = 999;
            Assert.False(lDb.Levels["Pumpkin Field"].IsLocked);
            Assert.True(lDb.Weapons["Crossbow"].IsLocked);
            // At 1500 Crossbow and Vampire unlock while Secret Level still needs more.
            lStuff.Scores = 1500;
            Assert.False(lDb.Weapons["Crossbow"].IsLocked);
            Assert.False(lDb.Skins["Vampire"].IsLocked);
            Assert.True(lDb.Levels["Secret Level"].IsLocked);

            // The menu's message plays the queued notices; each "Open" button sends "React" to the window.
            lNotify.gameObject.SendMessage("Play", SendMessageOptions.RequireReceiver);
            // Notices play in the order the unlocks happened: level, then weapon, then skin.
            Assert.Equal("Pumpkin Field", lNotify.Current.MessageText);
            // React on the level notice only moves on to the next notice.
            lNotify.gameObject.SendMessage("React", SendMessageOptions.RequireReceiver);
            Assert.Equal("Crossbow", lNotify.Current.MessageText);
            lNotify.gameObject.SendMessage("React", SendMessageOptions.RequireReceiver);
            // React on the weapon notice checks Gear's weapons tab before the skin notice shows.
            Assert.True(lGear.weaponsTab.isChecked);
            Assert.Equal("Vampire", lNotify.Current.MessageText);
            lNotify.gameObject.SendMessage("React", SendMessageOptions.RequireReceiver);
            Assert.True(lGear.skinsTab.isChecked);
            Assert.True(UIWindow.GetWindow("Gear").IsActive);
            // The last React opens Gear on the skins tab and leaves the notification window
            // closed.
            Assert.False(lNotify.IsActive);
        }
    }
}
