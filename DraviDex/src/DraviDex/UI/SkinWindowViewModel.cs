/*
 * Builds the skin shop list. On Start it clones the row prefab once for each skin in the database,
 * parents each clone under the table, and wires its SkinViewModel to the shared player data and to
 * this window's buy and unlock handlers. Both handlers withdraw gold from the player's account and
 * change the skin only when the payment reports no error; otherwise a no-funds window opens.
 * Database and PlayerStuff have no defaults and must be set before Start, because setting up the
 * rows reads both.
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
	
public class SkinWindowViewModel : ViewModel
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

	public ISkinRepository Skins { get { return Database.Skins; } }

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
		// The counter only names the clones, for example "Skin[0] - <name>", so rows can be told
		// apart in the hierarchy.
		int counter = 0;
		foreach (var skin in Skins)
		{
			// Initialize
			var obj = (GameObject)Instantiate(prefab);
			obj.name = string.Format("Skin[{0}] - {1}", counter++, skin.Name);
			obj.transform.parent = table.transform;
			// Setting the parent keeps the world scale by altering localScale, so the prefab's
			// scale is restored afterwards.
			obj.transform.localScale = prefab.transform.localScale;
			obj.transform.localPosition = Vector3.zero;

			// Bootstrap
			var view = obj.GetViewModel<SkinViewModel>();
			FillView(view, skin);
		}

		// Reset table so that it organizes.
		table.repositionNow = true;
	}

	private void FillView(SkinViewModel view, ISkinData skin)
	{
		// PlayerStuff is assigned first because the Skin setter marks the row dirty, and a redraw
		// can read the balance through PlayerStuff.
		view.PlayerStuff = PlayerStuff;
		view.Skin = skin;
		view.Buy += ViewOnBuy;
		view.Unlocking += ViewOnUnlocking;
	}

	private void ViewOnUnlocking(SkinViewModel sender)
	{
		// An already unlocked skin throws before any payment is made, so it is never charged
		// twice.
		var skin = sender.Skin;

		// Check if skin is already unlocked.
		if (skin.Unlocked){throw new InvalidOperationException(string.Format("Skin '{0}' is already unlocked.", skin.Name));}

		// Fill payment
		var payment = new Payment(new Gold(skin.UnlockPrice), PaymentOperation.Withdraw);

		// Execute payment and check if it was successful
		var error = PlayerAccount.ExecutePayment(payment);
		// The charge is UnlockPrice, which is separate from the purchase Price; the skin is marked
		// unlocked only on success.
		if (error == PaymentAccountError.None)
		{
			// The row's Unlocked subscription picks this up and refreshes IsLocked.
			skin.Unlocked = true;
			var newSkinNotify = new NotifyWindow.NotifyContext
			{
				MessageText = skin.Name,
				SpriteName = skin.SpriteName,
				HeaderText = "New Skin Unlocked!"
			};
			UIWindow.GetWindow<NotifyWindow>().Display(newSkinNotify);
		}
		else // Otherwise, notify the player that they don't have enough money.
		{
			// Any payment error, not only low funds, opens the no-funds window.
			Debug.Log("Error = " + error);
			UIWindow.OpenWindow<NoFundsWindow>();
		}
	}

	private void ViewOnBuy(SkinViewModel sender)
	{
		var skin = sender.Skin;

		// Check if skin is already purchased.
		if (skin.IsPurchased){throw new InvalidOperationException(string.Format("Skin '{0}' is already purchased.", skin.Name));}

		// Fill payment
		var payment = new Payment(new Gold(skin.Price), PaymentOperation.Withdraw);

		// Execute payment and check if it was successful
		var error = PlayerAccount.ExecutePayment(payment);
		// On success, IsPurchased is set; the row observes it and redraws as "Equip".
		if (error == PaymentAccountError.None)
		{
			skin.IsPurchased = true;
		}
		else // Otherwise, notify the player that they don't have enough money.
		{
			Debug.Log("Error = " + error);
			UIWindow.OpenWindow<NoFundsWindow>();
		}
	}

	private void OpenTab(MultiWindowViewModel.WindowTab tab)
	{
		DataContext.Single.Invoke("OpenTab", tab);
	}

	#endregion
}
	
}
