/*
 * Checks the menu's gold economy and shops: deposits and withdrawals mirrored on the HUD, refusals
 * for short funds or another currency, and the weapon, skin and stat shops that buy, unlock, equip
 * and upgrade through the player's account. One helper builds every shop, setting its table and
 * row prefab by field name through Set, injecting the database and player services and running two
 * frames so rows exist. Rows are found by name, and buttons are pressed by sending OnClick as
 * NGUI's camera would. The NoFunds and Notify windows are created first where a refusal or
 * announcement is checked.
 */
using System.Linq;
using BRARIMEX.Payments;
using DraviDex.Data;
using DraviDex.Host;
using DraviDex.Player;
using DraviDex.UI;
using UnityEngine;
using Xunit;

namespace DraviDex.Tests
{
    public class MenuShopTests : World
    {
        [Fact]
        public void GoldWalletMovesAndTheHudMirrorsTheBalance()
        {
            BootToMenu();
            var lAccount = Get<IPlayerStuff>().Account;
            var lHud = Get<HudData>();

            Assert.Equal(PaymentAccountError.None, MenuScene.Pay(lAccount, 500, PaymentOperation.Deposit));
            Assert.Equal(PaymentAccountError.None, MenuScene.Pay(lAccount, 120, PaymentOperation.Withdraw));

            Assert.Equal(380m, lAccount.Balance);
            // 500 in and 120 out leaves 380, and the HUD's balance follows without a frame being
            // run.
            Assert.Equal(380, lHud.Balance);
        }

        [Fact]
        public void PaymentsShortOfFundsOrInAnotherCurrencyAreRefused()
        {
            BootToMenu();
            var lAccount = Get<IPlayerStuff>().Account;
            MenuScene.Pay(lAccount, 100, PaymentOperation.Deposit);

            // Withdrawing 101 from 100 is refused for short funds.
            Assert.Equal(PaymentAccountError.NotEnoughFunds, MenuScene.Pay(lAccount, 101, PaymentOperation.Withdraw));
            var lDollars = new Payment(new BRARIMEX.Finances.Currency("Dollar", "$", "USD"), 10, PaymentOperation.Deposit);
            // A dollar payment is refused: the account takes gold only.
            Assert.Equal(PaymentAccountError.NotSupportedCurrency, lAccount.ExecutePayment(lDollars));
            var lNoOperation = MenuScene.Pay(lAccount, 10, PaymentOperation.None);
            // The result is masked to these two flags, so only they are checked for a None
            // operation.
            Assert.Equal(PaymentAccountError.None, lNoOperation & (PaymentAccountError.NotSupportedCurrency | PaymentAccountError.MaximumReached));
            // None of the three payments moved the 100 balance.
            Assert.Equal(100m, lAccount.Balance);
        }

        /// <summary>
        /// The weapon shop as the Gear window held it: its table, its row prefab (the view model
        /// with its button and background), its services injected.
        /// </summary>
        private static WeaponShopViewModel WeaponShop()
        {
            var lPrefab = MenuScene.Prefab<PlayerWeaponViewModel>("Weapon Row");
            // Button and background are children of the prefab, so each row copy has its own.
            lPrefab.button = Startup.Child<BoxCollider>(lPrefab.gameObject, "Button").gameObject;
            lPrefab.background = Startup.Child<UISprite>(lPrefab.gameObject, "Background").gameObject;
            return Shop<WeaponShopViewModel>("Weapons", lPrefab);
        }

        /// <summary>
        /// A shop of the menu scene: its row table, its row prefab and its services injected; awake.
        /// </summary>
        private static T Shop<T>(string name, Component prefab) where T : MonoBehaviour
        {
            var lShop = Startup.Create<T>(name);
            // Set assigns the fields by name, so this helper builds weapon, skin and stat shops
            // alike.
            Set(lShop, "table", Startup.Child<UITable>(lShop.gameObject, "Table"));
            Set(lShop, "prefab", prefab.gameObject);
            MenuScene.Inject(lShop, "Database", "PlayerStuff");
            lShop.gameObject.SetActive(true);
            // Two frames let the injector run and the shop fill its table.
            Engine.Run(2);
            return lShop;
        }

        private static PlayerWeaponViewModel Row(WeaponShopViewModel shop, string weapon)
        {
            // Single throws unless exactly one row holds the weapon.
            return shop.table.GetComponentsInChildren<PlayerWeaponViewModel>().Single(x => x.Weapon.Name == weapon);
        }

        [Fact]
        public void WeaponShopBuysAWeaponAndSendsTheShortToNoFunds()
        {
            BootToMenu();
            var lNoFunds = MenuScene.Window<NoFundsWindow>();
            var lStuff = Get<IPlayerStuff>();
            MenuScene.Pay(lStuff.Account, 350, PaymentOperation.Deposit);
            var lShop = WeaponShop();

            var lShotgun = Row(lShop, "Shotgun");
            // The unbought Shotgun's button shows its price of 300.
            Assert.Equal("300", lShotgun.ButtonText);
            MenuScene.Click(lShotgun.button);
            Engine.Run(1);

            Assert.True(lShotgun.Weapon.IsPurchased);
            // The click bought it: 350 - 300 leaves 50, and the button now offers Equip.
            Assert.Equal(50m, lStuff.Account.Balance);
            Assert.Equal("Equip", lShotgun.ButtonText);
            Assert.False(lNoFunds.IsActive);

            var lCrossbow = Row(lShop, "Crossbow");
            MenuScene.Click(lCrossbow.button);
            Assert.False(lCrossbow.Weapon.IsPurchased);
            Assert.Equal(50m, lStuff.Account.Balance);
            // With 50 gold the Crossbow click is refused to the no-funds window and nothing
            // changes.
            Assert.True(lNoFunds.IsActive);
        }

        [Fact]
        public void WeaponShopUnlocksAWeaponForGoldAndAnnouncesIt()
        {
            BootToMenu();
            var lNoFunds = MenuScene.Window<NoFundsWindow>();
            var lNotify = MenuScene.Window<NotifyWindow>();
            var lStuff = Get<IPlayerStuff>();
            var lShop = WeaponShop();
            var lCrossbow = Row(lShop, "Crossbow");
            Assert.True(lCrossbow.IsLocked);

            // The unlock button's UIButtonMessage calls "Unlock" on the row.
            lCrossbow.gameObject.SendMessage("Unlock", SendMessageOptions.RequireReceiver);
            Assert.True(lNoFunds.IsActive);
            Assert.True(lCrossbow.IsLocked);

            MenuScene.Pay(lStuff.Account, 250, PaymentOperation.Deposit);
            lCrossbow.gameObject.SendMessage("Unlock", SendMessageOptions.RequireReceiver);

            // Unlocking took 200 of the 250 deposited, leaving 50, and the unlock is announced.
            Assert.Equal(50m, lStuff.Account.Balance);
            Assert.True(lCrossbow.Weapon.Unlocked);
            Assert.False(lCrossbow.IsLocked);
            Assert.True(lNotify.IsActive);
            Assert.Equal("Crossbow", lNotify.Current.MessageText);
        }

        [Fact]
        public void WeaponRowsEquipUnequipAndTheEquipmentSwaps()
        {
            BootToMenu();
            var lStuff = Get<IPlayerStuff>();
            var lEquipment = lStuff.Equipment;
            var lProxy = Get<IEquipmentProxy>();
            MenuScene.Pay(lStuff.Account, 300, PaymentOperation.Deposit);
            var lShop = WeaponShop();
            var lShotgun = Row(lShop, "Shotgun");
            var lFirst = lEquipment.PrimaryWeapon.Name;

            // The first click buys for 300, the second equips.
            MenuScene.Click(lShotgun.button);
            MenuScene.Click(lShotgun.button);
            Engine.Run(3);
            Assert.Equal("Shotgun", lEquipment.PrimaryWeapon.Name);
            // The Shotgun becomes primary and the weapon that was primary moves to secondary.
            Assert.Equal(lFirst, lEquipment.SecondaryWeapon.Name);
            Assert.Equal("First", lShotgun.ButtonText);
            Assert.Equal("Shotgun", lProxy.PrimaryWeapon);

            // A swap made outside the shop must reach both the row and the proxy once frames run.
            lEquipment.SwapWeapon();
            Engine.Run(3);
            Assert.Equal(lFirst, lEquipment.PrimaryWeapon.Name);
            Assert.Equal("Second", lShotgun.ButtonText);
            Assert.Equal(lFirst, lProxy.PrimaryWeapon);

            // Clicking an equipped weapon unequips it; the Shotgun was secondary, so that slot
            // empties.
            MenuScene.Click(lShotgun.button);
            Engine.Run(1);
            Assert.Null(lEquipment.SecondaryWeapon);
            Assert.Equal("Equip", lShotgun.ButtonText);
        }

        [Fact]
        public void OwnedOrUnlockedWeaponsAreNotSoldAgain()
        {
            BootToMenu();
            var lStuff = Get<IPlayerStuff>();
            MenuScene.Pay(lStuff.Account, 1000, PaymentOperation.Deposit);
            var lShop = WeaponShop();
            var lKatana = Row(lShop, "Katana");
            var lShotgun = Row(lShop, "Shotgun");

            // An owned weapon's button equips or unequips it; an unlocked one has nothing to unlock.
            MenuScene.Click(lKatana.button);
            // Two clicks on the owned Katana toggle it off and back on, leaving it equipped.
            MenuScene.Click(lKatana.button);
            // Unlock on a weapon that is not locked takes no gold and leaves its Unlocked flag
            // unset.
            lShotgun.gameObject.SendMessage("Unlock", SendMessageOptions.RequireReceiver);

            // The full 1000 shows nothing was charged.
            Assert.Equal(1000m, lStuff.Account.Balance);
            Assert.True(lKatana.IsEquiped);
            Assert.False(lShotgun.Weapon.Unlocked);
        }

        [Fact]
        public void SkinWindowBuysUnlocksAndEquipsASkin()
        {
            BootToMenu();
            var lNoFunds = MenuScene.Window<NoFundsWindow>();
            MenuScene.Window<NotifyWindow>();
            var lStuff = Get<IPlayerStuff>();
            var lProxy = Get<IEquipmentProxy>();
            MenuScene.Pay(lStuff.Account, 800, PaymentOperation.Deposit);

            var lPrefab = MenuScene.Prefab<SkinViewModel>("Skin Row");
            lPrefab.button = Startup.Child<BoxCollider>(lPrefab.gameObject, "Button").gameObject;
            var lWindow = Shop<SkinWindowViewModel>("Skins", lPrefab);
            var lRows = lWindow.table.GetComponentsInChildren<SkinViewModel>();
            var lNinja = lRows.Single(x => x.Name == "Ninja");
            var lVampire = lRows.Single(x => x.Name == "Vampire");

            MenuScene.Click(lNinja.button);
            MenuScene.Click(lNinja.button);
            Engine.Run(3);
            // Buying and equipping Ninja: 800 - 400 leaves 400, and the proxy receives the skin's
            // model name.
            Assert.Equal(400m, lStuff.Account.Balance);
            Assert.Equal("Ninja", lStuff.Equipment.Skin.Name);
            Assert.Equal("Active", lNinja.ButtonText);
            Assert.Equal("DraviDexNinja", lProxy.Skin);
            // Clicking the active skin puts the Hunter skin back on.
            MenuScene.Click(lNinja.button);
            Assert.Equal("Hunter", lStuff.Equipment.Skin.Name);

            lVampire.gameObject.SendMessage("Unlock", SendMessageOptions.RequireReceiver);
            // Unlocking Vampire took 300, leaving 100, too little to then buy it.
            Assert.Equal(100m, lStuff.Account.Balance);
            Assert.False(lVampire.IsLocked);
            MenuScene.Click(lVampire.button);
            Assert.False(lVampire.Skin.IsPurchased);
            Assert.True(lNoFunds.IsActive);

            // A row that refreshes with the player's stuff before its skin reaches it.
            var lRow = new GameObject("Skin Row").AddComponent<SkinViewModel>();
            // PlayerStuff is set with no skin yet, and a frame is run to see the refresh logs no
            // null reference.
            lRow.PlayerStuff = lStuff;
            Engine.Run(1);
            Assert.DoesNotContain("NullReferenceException", Log);
        }

        [Fact]
        public void StatShopUpgradesAStatForGoldUntilItIsMaxed()
        {
            BootToMenu();
            var lNoFunds = MenuScene.Window<NoFundsWindow>();
            var lStuff = Get<IPlayerStuff>();
            var lDb = Get<IHunterDb>();
            MenuScene.Pay(lStuff.Account, 300, PaymentOperation.Deposit);

            var lPrefab = MenuScene.Prefab<PlayerStatViewModel>("Stat Row");
            lPrefab.buyButton = Startup.Child<BoxCollider>(lPrefab.gameObject, "Buy").gameObject;
            var lShop = Shop<StatShopViewModel>("Stats", lPrefab);
            // Stat rows expose their values through a string indexer.
            var lVitality = lShop.table.GetComponentsInChildren<PlayerStatViewModel>().Single(x => (string)x["Name"] == "Vitality");
            Assert.Equal(100, lVitality["Price"]);

            MenuScene.Click(lVitality.buyButton);
            Assert.Equal(1, lDb.PlayerStats["Vitality"].Level);
            // The first level costs 100, leaving 200, and the next level's price is 250.
            Assert.Equal(200m, lStuff.Account.Balance);
            Assert.Equal(1, lVitality["Level"]);
            Assert.Equal(250, lVitality["Price"]);
            Assert.Equal("+20 health.", lVitality.Description);

            MenuScene.Click(lVitality.buyButton);
            // 200 is short of 250, so the level stays at 1.
            Assert.Equal(1, lDb.PlayerStats["Vitality"].Level);
            Assert.True(lNoFunds.IsActive);

            MenuScene.Pay(lStuff.Account, 50, PaymentOperation.Deposit);
            MenuScene.Click(lVitality.buyButton);
            // With 250 the upgrade to level 2 spends everything, and the stat is then maxed.
            Assert.Equal(2, lDb.PlayerStats["Vitality"].Level);
            Assert.Equal(true, lVitality["HasMaxed"]);
            MenuScene.Click(lVitality.buyButton);
            // A click on a maxed stat spends nothing more.
            Assert.Equal(0m, lStuff.Account.Balance);
        }
    }
}
