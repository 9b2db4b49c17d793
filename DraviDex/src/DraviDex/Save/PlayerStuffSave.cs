/*
 * Saves and restores the player's coins, score, equipped weapons and skin through IPlayerSaveData.
 * It keeps the boost pack and ad-block flags in PlayerPrefs under keys that include the player's
 * name. Start subscribes to IPlayerStuff so that either flag is written to PlayerPrefs whenever it
 * changes. Pull reads those flags back from PlayerPrefs, not from the record, even though Push
 * writes them into the record too. Setting clearPrefsNow resets both stored flags on the next
 * Update.
 */
using System;
using DraviDex.Data;
using DraviDex.Player;
using DraviDex.Save;
using Ninject;
using PlayerPrefs = UnityEngine.PlayerPrefs;
using BRARIMEX.Data;
using BRARIMEX.Payments;
using BRARIMEX.Reactive.Extensions;
using UNinja;

namespace DraviDex.Save
{
    public class PlayerStuffSave : PlayerSavePart
    {
        #region Methods
        //Properties
        private static string BoostPackKey
        {
            // The key includes PlayerSaveFile.PlayerName, so each named player keeps separate
            // flags.
            get { return string.Format("BRARIMEXStudio.DraviDex.{0}.BoostPack", PlayerSaveFile.PlayerName); }
        }

        private static string AdBlockKey
        {
            get { return string.Format("BRARIMEXStudio.DraviDex.{0}.BlockAds", PlayerSaveFile.PlayerName); }
        }

		public bool clearPrefsNow;

        public static bool BoostPackPrefs
        {
            // Stored as 1 for true and 0 otherwise; a key that has never been set reads as false.
            get { return PlayerPrefs.GetInt(BoostPackKey, 0) == 1; }
            set { PlayerPrefs.SetInt(BoostPackKey, value ? 1 : 0); }
        }

        public static bool AdBlockPrefs
        {
            get { return PlayerPrefs.GetInt(AdBlockKey, 0) == 1; }
            set { PlayerPrefs.SetInt(AdBlockKey, value ? 1 : 0); }
        }

		public void Start()
		{
			var playerStuff = Kernel.Get<IPlayerStuff>();
			if (playerStuff == null)
			{
				return;
			}

			// When the resolved IPlayerStuff is null, no handlers are attached and later changes
			// are not written to PlayerPrefs.
			playerStuff.OnPropertyChanged(x => x.HasBoostPack, x => { BoostPackPrefs = x.HasBoostPack; });
			playerStuff.OnPropertyChanged(x => x.Adblock, x => { AdBlockPrefs = x.Adblock; });
		}

		public void Update()
		{
			// The flag is reset before the prefs are cleared, so each request clears them once.
			if (clearPrefsNow)
			{
				clearPrefsNow = false;
				BoostPackPrefs = false;
				AdBlockPrefs = false;
			}
		}

		protected override void Push(ref IPlayerSaveData data)
        {
            if (data == null)
            {
                return;
            }

            if (Kernel == null)
            {
                return;
            }

			var lStuff = Kernel.Get<IPlayerStuff>();
			if (lStuff == null)
			{
				return;
			}
			IPlayerEquipment lEquipment = lStuff.Equipment;
			// Validation runs before the equipped names are read below, where Name is read with no
			// null check.
			lEquipment.ValidateWeapon();

			data.Coins = Convert.ToInt32(lStuff.Account.Balance);
			data.Scores = lStuff.Scores;
            IEquipmentSaveData lEquipmentData = data.Equipment;
			lEquipmentData.PrimaryWeapon = lEquipment.PrimaryWeapon.Name;
			lEquipmentData.SecondaryWeapon = lEquipment.SecondaryWeapon.Name;
			lEquipmentData.Skin = lEquipment.Skin.Name;

			data.BoostPack = lStuff.HasBoostPack;
			data.AdBlock = lStuff.Adblock;
        }

        protected override void Pull(ref IPlayerSaveData data)
        {
            if (data == null)
            {
                return;
            }

            if (Kernel == null)
            {
                return;
            }

			var lStuff = Kernel.Get<IPlayerStuff>();
			if (lStuff == null)
			{
				return;
			}

			// Both flags come from PlayerPrefs, not from the record.
			lStuff.Scores = data.Scores;
			lStuff.HasBoostPack = BoostPackPrefs;
			lStuff.Adblock = AdBlockPrefs;

			IPaymentAccount lWallet = lStuff.Account;
			if (lWallet != null)
			{
				// The wallet is set to the saved coin count by withdrawing the whole current
				// balance and then depositing data.Coins; a balance of 40 with 120 saved becomes a
				// 40 withdrawal followed by a 120 deposit.
				var lOldBalance = new Payment(lWallet.Currency, lWallet.Balance, PaymentOperation.Withdraw);
				lWallet.ExecutePayment(lOldBalance);

				var lNewBalance = new Payment(lWallet.Currency, data.Coins, PaymentOperation.Deposit);
				lWallet.ExecutePayment(lNewBalance);
			}
            IPlayerEquipment lEquipment = lStuff.Equipment;
			if (lEquipment != null)
			{
				// The current weapons are passed to EquipWeapon with false and the skin is cleared
				// first, so a saved name that the repository does not contain leaves its slot as
				// set here.
				lEquipment.EquipWeapon(lEquipment.SecondaryWeapon, false);
				lEquipment.EquipWeapon(lEquipment.PrimaryWeapon, false);
				lEquipment.Skin = null;
                IHunterDb lPlayerData = Kernel.Get<IHunterDb>();
				if (lPlayerData != null)
				{
					IEquipmentSaveData lEquipmentData = data.Equipment;

					IWeaponRepository lWeaponRepo = lPlayerData.Weapons;
					if (lWeaponRepo != null)
					{
						IWeaponData lWeapon;
						// The same local variable is reused for both lookups; each successful
						// lookup equips its weapon, and equipping pushes the primary down, so the
						// secondary goes first.
						if (lWeaponRepo.TryGetValue(lEquipmentData.SecondaryWeapon, out lWeapon))
						{
							lEquipment.EquipWeapon(lWeapon, true);
						}

						if (lWeaponRepo.TryGetValue(lEquipmentData.PrimaryWeapon, out lWeapon))
						{
							lEquipment.EquipWeapon(lWeapon, true);
						}
					}

					ISkinRepository lSkinRepo = lPlayerData.Skins;
					ISkinData lSkin;
					// The skin stays null when the repository is missing or the saved name is not
					// found.
					if (lSkinRepo != null && lSkinRepo.TryGetValue(lEquipmentData.Skin, out lSkin))
					{
						lEquipment.Skin = lSkin;
					}
				}
			}
        }
        #endregion
    }
}
