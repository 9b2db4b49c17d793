/*
 * Builds the stat upgrade list with one row for each distinct stat name. Each row gets the
 * player's record for that stat, the description of its current level, and a one-slot replaying
 * stream of the next upgrade. The stream completes when no further upgrade exists. Each successful
 * purchase raises the level, shows the bought entry's description and then pushes the following
 * upgrade or completes. On a payment error the stat stays unchanged and a no-funds window opens.
 */
using System.Linq;
using DraviDex.Data;
using DraviDex.Finances;
using DraviDex.Player;
using VALTANIX;
using BRARIMEX;
using BRARIMEX.Data;
using BRARIMEX.Payments;
using UnityEngine;
using RepositoryExtensions = BRARIMEX.Data.RepositoryExtensions;
using UniBinding;
using System.Reactive.Subjects;
	
namespace DraviDex.UI
{
	#pragma warning disable 169, 414
	
public class StatShopViewModel : ViewModel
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

	public IStatRepository StatRepository { get { return Database.Stats; } }

	public IPlayerStatRepository PlayerStatRepository { get { return Database.PlayerStats; } }

	public IPaymentAccount PlayerAccount { get { return PlayerStuff.Account; } }
		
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
		// The stat repository holds one entry per name and level, so names repeat; Distinct keeps
		// one row per stat.
		foreach (var name in StatRepository.Select(x => x.Name).Distinct())
		{
			// Initialize
			var obj = (GameObject)Instantiate(prefab);
			obj.transform.parent = table.transform;
			obj.transform.localScale = prefab.transform.localScale;
			obj.transform.localPosition = Vector3.zero;

			// Bootstrap
			var view = obj.GetViewModel<PlayerStatViewModel>();
			FillView(view, name);
		}

		// Reset table so that it organizes.
		table.repositionNow = true;
	}

	private void FillView(PlayerStatViewModel view, string pName)
	{
		// Try to get the stat.
		IPlayerStatData mPlayerStat;
		// A stat with no player record logs an error, and its row is left unfilled.
		if (!Database.PlayerStats.TryGetValue(pName, out mPlayerStat))
		{
			Debug.LogError(string.Format("Player Stat '{0}' was not found.", pName));
			return;
		}

		// Create observable
		var mSubject = new ReplaySubject<IStatData>(1);

		// Check if stat is at max.
		if (Database.Stats.MaxLevel(pName) == mPlayerStat.Level)
		{
			// At the top level the stream completes without a value, so the view gets no upgrade
			// to offer.
			mSubject.OnCompleted();
		}
		else
		{
			// The replay size of 1 hands this value to the view even though the view subscribes
			// later.
			mSubject.OnNext(Database.GetNextUpgrade(pName));
		}

		// Fill view.
		view.PlayerStat = mPlayerStat;
		view.Upgrade = mSubject;
		// The description comes from the entry for the current level, not the next one.
		view.Description = Database.Stats[pName, mPlayerStat.Level].Description;
		// The closure captures pName, mPlayerStat and mSubject, so each row's handler updates only
		// its own stat.
		view.BuyUpgrade += (sender) =>
		{
			// Don't buy if stat is maxed.
			if (Database.Stats.MaxLevel(pName) == mPlayerStat.Level){return;}

			// Get next upgrade.
			var skin = Database.GetNextUpgrade(pName);

			// Fill payment
			var payment = new Payment(new Gold(skin.Price), PaymentOperation.Withdraw);

			// Execute payment and check if it was successful
			var error = PlayerAccount.ExecutePayment(payment);
			// On failure the level, description and stream all stay as they were.
			if (error != PaymentAccountError.None)
			{
				Debug.Log("Error = " + error);
				UIWindow.OpenWindow<NoFundsWindow>();
				return;
			}

			// Set level 
			mPlayerStat.Level = skin.Level;
			// The description moves to the entry that was just bought.
			view.Description = skin.Description;

			// Get upgrade and check if null
			var upgrade = Database.GetNextUpgrade(pName);
			// Unlike setup, which compares against MaxLevel, this path ends the stream when
			// GetNextUpgrade returns null.
			if (upgrade == null)
			{
				mSubject.OnCompleted();
			}
			else
			{
				mSubject.OnNext(upgrade);
			}
		};
	}

	#endregion
}
	
}
