/*
 * Builds the weapon shop list from the database's weapons. Each cloned row gets its
 * PlayerWeaponViewModel filled with the player data and its weapon, and is wired to this window's
 * buy and unlock handlers. Buying charges Price and marks the weapon purchased. Unlocking charges
 * UnlockPrice, marks the weapon unlocked and shows a notification. Either action throws if the
 * weapon is already in the target state; on a payment error it opens the no-funds window and
 * leaves the weapon unchanged. Database and PlayerStuff must be set before Start.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using DraviDex.Data;
using DraviDex.Finances;
using DraviDex.Player;
using VALTANIX;
using BRARIMEX;
using BRARIMEX.Data;
using BRARIMEX.Payments;
using UniBinding;
using UnityEngine;
using Component = UnityEngine.Component;
	
namespace DraviDex.UI
{
	#pragma warning disable 169, 414
	
public class WeaponShopViewModel : ViewModel
{
	#region Variables

	public UITable table;
	public GameObject prefab;
		
	#endregion
		
	#region Constructor
		
	#endregion
		
	#region Properties

	public IHunterDb Database { get; set; }

	public IPlayerStuff PlayerStuff { get; set; }

	public IWeaponRepository Weapons { get { return Database.Weapons; } }

	public IPaymentAccount PlayerAccount { get { return PlayerStuff.Account; } }

	public IPlayerEquipment Equipment { get { return PlayerStuff.Equipment; } }
		
	#endregion

	#region Unity Methods

	public override void Start()
	{
		base.Start();

		CreatePrefabs();
	}

	#endregion

	#region Methods

	private void CreatePrefabs()
	{
		int counter = 0;
		foreach (var weapon in Weapons)
		{
			// Initialize
			var obj = (GameObject)Instantiate(prefab);
			// The index only names the clones, for example "Weapon[0] - <name>".
			obj.name = string.Format("Weapon[{0}] - {1}", counter++, weapon.Name);
			obj.transform.parent = table.transform;
			// Setting the parent altered localScale to keep the world scale, so the prefab's scale
			// is restored.
			obj.transform.localScale = prefab.transform.localScale;
			obj.transform.localPosition = Vector3.zero;

			// Bootstrap
			var view = obj.GetViewModel<PlayerWeaponViewModel>();
			FillView(view, weapon);
		}
		// Unlike the skin and stat lists, the table is repositioned at once rather than flagged
		// for its next update.
		table.Reposition();
	}

	private void FillView(PlayerWeaponViewModel view, IWeaponData weapon)
	{
		view.PlayerStuff = PlayerStuff;
		view.Weapon = weapon;
		view.Buy += ViewOnBuy;
		view.Unlocking += OnUnlocking;
	}

	private void ViewOnBuy(PlayerWeaponViewModel sender)
	{
		var weapon = sender.Weapon;

		// Check if weapon is already purchased.
		if (weapon.IsPurchased)
		{
			// Throws before any charge, so a second purchase is never paid for.
			throw new InvalidOperationException(string.Format("Weapon '{0}' is already purchased.", weapon.Name));
		}

		// Fill payment
		var payment = new Payment(new Gold(weapon.Price), PaymentOperation.Withdraw);

		// Execute payment and check if it was successful
		var error = PlayerAccount.ExecutePayment(payment);
		// The weapon is marked purchased only after a successful withdrawal.
		if (error == PaymentAccountError.None)
		{
			weapon.IsPurchased = true;
		}
		else // Otherwise, notify the player that they don't have enough money.
		{
			Debug.Log("Error = " + error);
			UIWindow.OpenWindow<NoFundsWindow>();
		}
	}

	private void OnUnlocking(PlayerWeaponViewModel sender)
	{
		var weapon = sender.Weapon;

		// Check if weapon is already unlocked.
		if (weapon.Unlocked)
		{
			throw new InvalidOperationException(string.Format("Weapon '{0}' is already unlocked.", weapon.Name));
		}

		// Fill payment
		var payment = new Payment(new Gold(weapon.UnlockPrice), PaymentOperation.Withdraw);

		// Execute payment and check if it was successful
		var error = PlayerAccount.ExecutePayment(payment);
		if (error == PaymentAccountError.None)
		{
			// Set only after the unlock price has been withdrawn.
			weapon.Unlocked = true;

			var newWeaponNotify = new NotifyWindow.NotifyContext
			{
				MessageText = weapon.Name,
				SpriteName = weapon.SpriteName,
				HeaderText = "New Weapon Unlocked!"
			};
			UIWindow.GetWindow<NotifyWindow>().Display(newWeaponNotify);
		}
		else // Otherwise, notify the player that they don't have enough money.
		{
			// Unlike the buy path, the error is not logged before the window opens.
			UIWindow.OpenWindow<NoFundsWindow>();
		}
	}
	#endregion
}
	
}
