using System;
using System.Linq;
using System.Reflection;
using DraviDex.Data;
using DraviDex.Host;
using DraviDex.Player;
using DraviDex.Save;
using DraviDex.UI;
using UnityEngine;
using VALTANIX;
using Xunit;

namespace DraviDex.Tests
{
    /// <summary>
    /// The outside services: expansion download, purchases, rewarded video, ads, leaderboards.
    /// </summary>
    public class ServicesTests : World
    {

        [Fact]
        public void BootWithDownloadIsRefusedAndLoadsNoLevel()
        {
            Startup.Boot();
            var lSetup = UnityEngine.Object.FindObjectsOfType<MainSetup>().Single();
            // Turning the skip off makes the boot attempt the expansion download.
            lSetup.skipDownload = false;

            // Sixty frames give the refusal time to happen; afterwards no level is loaded and the
            // loading window is closed.
            Engine.Run(60);

            Assert.Equal(string.Empty, Application.loadedLevelName);
            Assert.Contains("expansion download refused by the licence server", Log);
            Assert.False(UIWindow.GetWindow<LoadingWindow>().IsActive);
        }

        [Fact]
        public void CompletedGoldPackPurchaseDepositsUnlocksThanksAndSaves()
        {
            BootToMenu();
            var lMarket = MarketWindow("Gold Pack", "Boost Pack");
            var lGold = lMarket.root.GetComponentsInChildren<MarketItemViewModel>(true).First(x => x.ID == "Gold Pack");
            var lStuff = Get<IPlayerStuff>();

            // The billing service answers unpaid: nothing is paid for.
            lGold.Buy();
            // Buy alone ends unpaid: it logs this and adds no coins.
            Assert.Contains("purchase of 'Gold Pack' was not paid", Log);
            Assert.Equal(0m, lStuff.Account.Balance);

            // Completing the purchase is what grants Gold Pack: 500 coins, Adblock and the Secret
            // Level, but not the boost pack.
            Unibiller.CompletePurchase(Unibiller.AllPurchasableItems.First(x => x.name == "Gold Pack"));

            Assert.Equal(500m, lStuff.Account.Balance);
            Assert.True(lStuff.Adblock);
            Assert.False(lStuff.HasBoostPack);
            Assert.True(Get<ILevelRepository>()["Secret Level"].Unlocked);
            var lThanks = UnityEngine.Object.FindObjectsOfType<DescriptionWindow>().Where(x => x.IsActive).Single();
            // The thanks dialog opened by the purchase is titled after the Adblock it granted.
            Assert.Equal("AdBlock", lThanks.HeaderText);
            // Both the coins in the save file and the Adblock pref are written at once.
            Assert.Equal(500, PlayerSaveFile.LoadFile().Coins);
            Assert.True(PlayerStuffSave.AdBlockPrefs);
        }

        [Fact]
        public void BoostPackSetsTheFlagOnceAndOnlyTheFirstPurchaseThanks()
        {
            BootToMenu();
            var lMarket = MarketWindow("Boost Pack");
            var lBoost = lMarket.root.GetComponentsInChildren<MarketItemViewModel>(true).Single();
            var lStuff = Get<IPlayerStuff>();
            // Even with Adblock already owned, the boost pack is still offered.
            lStuff.Adblock = true;
            Assert.True(lBoost.CanBuy);

            Unibiller.CompletePurchase(Unibiller.AllPurchasableItems.First(x => x.name == "Boost Pack"));

            Assert.True(lStuff.HasBoostPack);
            Assert.Equal(0m, lStuff.Account.Balance);
            // Once owned, the item can no longer be bought, and this purchase opens no thanks
            // dialog.
            Assert.False(lBoost.CanBuy);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<DescriptionWindow>(), x => x.IsActive);
            // A bought boost pack cannot be bought again: no purchase starts.
            lBoost.Buy();
            // No purchase line in the log shows that Buy did not even start one.
            Assert.DoesNotContain("purchase of 'Boost Pack'", Log);
        }

        [Fact]
        public void RewardedVideoPaysOnlyWhenOffered()
        {
            BootToMenu();
            var lAds = Startup.Create<AdColonyViewModel>("AdColony");
            lAds.gameObject.SetActive(true);
            Engine.Run(2);
            var lAccount = Get<IPlayerStuff>().Account;

            // With no video offered, Offer logs that none is available and pays nothing.
            lAds.Offer();
            Engine.Run(1);
            Assert.Contains("Video Not Available", Log);
            Assert.Equal(0m, lAccount.Balance);
            Assert.False(lAds.IsAvailable);

            AdColony.OfferV4VC("YOUR_ADCOLONY_ZONE_ID", "Gold", 50);
            // SetDirty makes the view read availability again on the next frame.
            lAds.SetDirty();
            Engine.Run(1);
            Assert.True(lAds.IsAvailable);
            lAds.Offer();
            Engine.Run(1);

            // The watched video pays its 50 coins and uses up the offer.
            Assert.Equal(50m, lAccount.Balance);
            Assert.False(lAds.IsAvailable);
        }

        [Fact]
        public void AdsGoThroughTheDeviceSdkAndTheMockWhereTheCodeFallsBack()
        {
            BootToMenu();

            // HeyzapSetup put the device SDK in place; with no device nothing is ever available.
            Assert.IsType<Heyzap.Android.HeyzapAndroidSdk>(Heyzap.Heyzap.SDK);
            Heyzap.Heyzap.Fetch();
            Heyzap.Heyzap.ShowBanner(Heyzap.HeyzapPosition.Bottom);
            Assert.False(Heyzap.Heyzap.IsAvailable);
            // The device SDK calls write nothing to the log.
            Assert.DoesNotContain("Heyzap:", Log);

            // The mock's show and banner are the debug GUI's test.
            Heyzap.Heyzap.SDK = null;
            Heyzap.Heyzap.Fetch();
            Heyzap.Heyzap.Hide();
            Assert.False(Heyzap.Heyzap.IsAvailable);
            Assert.Contains("Heyzap: Fetch Interstitial", Log);
            Assert.Contains("Heyzap: Hide Interstitial", Log);
        }

        [Fact]
        public void LevelStartAndMissionCompleteFetchAnAdUnlessAdsAreRemovedAndShowNoneWhenNoneIsLoaded()
        {
            BootToMenu();
            // The windows and HUD that the level flow reaches are built by hand, and the HUD is
            // given its dependencies directly.
            Startup.Create<NotifyWindow>("Notify").gameObject.SetActive(true);
            Startup.Create<UIDialogWindow>("Dialog").gameObject.SetActive(true);
            var lComplete = Startup.Create<MissionCompleteWindow>("Mission Complete");
            lComplete.gameObject.SetActive(true);
            var lHud = Startup.Create<HUDViewModel>("HUD");
            lHud.PlayerStuff = Get<IPlayerStuff>();
            lHud.Database = Get<IHunterDb>();
            lHud.HUD = Get<HudData>();
            lHud.gameObject.AddComponent<Scoreboard>();
            lHud.gameObject.SetActive(true);
            // The level's timer and events.
            var lLevel = Startup.Create<TimerSetup>("Level");
            // A three-minute level timer that ticks every second.
            lLevel.gameTimer.initialTime = new TimerSetup.TimeSpanSerialized { minutes = 3 };
            lLevel.gameTimer.interval = new TimerSetup.TimeSpanSerialized { seconds = 1 };
            lLevel.gameObject.AddComponent<LevelEvents>();
            lLevel.gameObject.SetActive(true);
            // The level events need a current level: the first one that is not the main menu.
            LevelOperations.CurrentLevelInfo = new Property<PersistentLevelInfo>(LevelInfoHolder.Instance.LevelInfos.First(x => x.LevelMissionType != LevelMissionType.MainMenu));
            Engine.Run(2);
            // The mock records every fetch and show as a log line.
            Heyzap.Heyzap.SDK = null;

            // The level starts: an interstitial is fetched for its end.
            LevelEvents.StartLevel();
            Assert.Contains("Heyzap: Fetch Interstitial", Log);

            LevelEvents.WinCurrentLevel();
            Assert.True(lComplete.IsActive);
            lComplete.CloseWindow();

            // Closing the window shows no interstitial, since the mock has none loaded.
            Assert.DoesNotContain("Heyzap: Show Interstitial", Log);
            // Each fetch logs one line: one came from the start and one from the win, so the count
            // is 2.
            Assert.Equal(2, Log.Split('\n').Count(x => x.Contains("Heyzap: Fetch Interstitial")));

            // Bought ad removal: no ad is asked for.
            lHud.PlayerStuff.Adblock = true;
            LevelEvents.WinCurrentLevel();
            lComplete.CloseWindow();
            LevelEvents.StartLevel();
            Assert.Contains("ADBLOCK = TRUE", Log);
            Assert.Equal(2, Log.Split('\n').Count(x => x.Contains("Heyzap: Fetch Interstitial")));
        }

        [Fact]
        public void StartingALevelHidesTheInterstitialOnceTheComicCloses()
        {
            BootToMenu();
            var lComix = Startup.Create<ComixWindow>("Comix");
            lComix.sprite = Startup.Child<UISprite>(lComix.gameObject, "Sprite");
            // The comic window and the tile survive the level load below.
            lComix.gameObject.AddComponent<DontDestroyOnLoad>();
            lComix.gameObject.SetActive(true);
            var lTile = Startup.Create<LevelViewModel>("Level Tile");
            lTile.gameObject.AddComponent<DontDestroyOnLoad>();
            lTile.gameObject.SetActive(true);
            // Any unlocked level other than the main menu will do.
            var lLevel = Get<ILevelRepository>().First(x => !x.IsLocked && x.SceneName != "Main Menu");
            lTile.LevelData = lLevel;
            Engine.Run(2);
            Heyzap.Heyzap.SDK = null;

            lTile.StartLevel();
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == lLevel.SceneName, 300));
            // The level scene's events.
            Startup.Create<LevelEvents>("Level Events").gameObject.SetActive(true);
            Assert.True(Engine.RunUntil(() => lComix.IsActive, 30));
            // While the comic is open the interstitial stays up; it is hidden only when the comic
            // closes.
            Assert.DoesNotContain("Heyzap: Hide Interstitial", Log);

            lComix.CloseWindow();
            Assert.Contains("Heyzap: Hide Interstitial", Log);
        }

        [Fact]
        public void BackToMenuAsksForAnInterstitial()
        {
            BootToMenu();
            // The loading window's slider and background are wired up so that it can open.
            var lLoading = Startup.Create<LoadingWindow>("LoadingWindow");
            lLoading.slider = Startup.Child<UISlider>(lLoading.gameObject, "Slider");
            lLoading.background = Startup.Child<UISprite>(lLoading.gameObject, "Background");
            lLoading.gameObject.AddComponent<DontDestroyOnLoad>();
            lLoading.gameObject.SetActive(true);
            var lGame = Startup.Create<GameViewModel>("Game");
            lGame.gameObject.SetActive(true);
            Engine.Run(2);
            Heyzap.Heyzap.SDK = null;

            lGame.BackToMenu();

            // Going back to the menu shows an interstitial and opens the loading window.
            Assert.Contains("Heyzap: Show Interstitial", Log);
            Assert.True(lLoading.IsActive);
        }

        [Fact]
        public void LeaderboardsSubmitByKeyAndCheckinGoesThroughTheViewModel()
        {
            BootToMenu();
            Heyzap.Heyzap.SDK = null;

            Assert.True(Heyzap.HzLeaderboards<string>.TrySubmitScore("Pumpkin Field", 1500));
            // The key is mapped to its level number in the log: "Pumpkin Field" becomes Level = 2.
            Assert.Contains("Submit Score -> PlayerScore = 1500 DispalyScore = 1500 Level = 2", Log);
            Assert.False(Heyzap.HzLeaderboards<string>.TrySubmitScore("No Such Level", 10));
            // The trailing space keeps "PlayerScore = 1000" and "PlayerScore = 1500" from
            // matching, so only a submission of 10 would show up.
            Assert.DoesNotContain("PlayerScore = 10 ", Log);
            Heyzap.HzLeaderboards<string>.ShowLeaderboards("Secret Level");
            Assert.Contains("Show Leaderboards -> Level = 3", Log);

            var lView = Startup.Create<HeyzapViewModel>("Heyzap");
            lView.gameObject.SetActive(true);
            lView.Checkin();
            lView.ShowLeaderboards();
            // Called through the view model, the check-in message and the leaderboard level are
            // empty: each log line ends right after "= ".
            Assert.Contains("Heyzap: Checkin -> Message = " + Environment.NewLine, Log);
            Assert.Contains("Show Leaderboards -> Level = " + Environment.NewLine, Log);
        }

        /// <summary>
        /// The store window with an item view per ID, and the dialog the thanks copy.
        /// </summary>
        private static MarketWindowViewModel MarketWindow(params string[] ids)
        {
            // The description dialog gets its header, message and confirm labels, so that the
            // thanks it shows can be read.
            var lDialog = Startup.Create<DescriptionWindow>("Description");
            lDialog.layout.header = Startup.Child<UILabel>(lDialog.gameObject, "Header");
            lDialog.layout.message = Startup.Child<UILabel>(lDialog.gameObject, "Message");
            lDialog.layout.confirmText = Startup.Child<UILabel>(lDialog.gameObject, "Confirm");
            lDialog.gameObject.SetActive(true);

            var lMarket = Startup.Create<MarketWindowViewModel>("Market");
            lMarket.root = lMarket.gameObject;
            lMarket.Database = Get<IHunterDb>();
            foreach (var lId in ids)
                Startup.Child<MarketItemViewModel>(lMarket.gameObject, lId).ID = lId;
            lMarket.gameObject.SetActive(true);
            // Two frames let the items bind to the database before they are used.
            Engine.Run(2);
            return lMarket;
        }
    }
}
