/*
 * Fills the market window's item views from the market repository by ID and forwards their buy
 * requests to Unibiller. A static handler, registered once in the static constructor, credits
 * completed purchases: the Boost Pack sets a flag and gold-coin items deposit their coins. After
 * any completed purchase it shows a notice the first time Adblock is set, unlocks the secret level
 * and saves the player. That handler resolves its services through UKernel.Locator rather than
 * instance fields.
 */
using UnityEngine;
using UniBinding;
using VALTANIX;
using DraviDex.Data;
using System.Linq;
using UNinja;
using BRARIMEX.Payments;
using Ninject;
using Ninject.Parameters;
using DraviDex.Finances;
using DraviDex.Player;
using BRARIMEX;
using BRARIMEX.Data;
using BRARIMEX.Reactive.Extensions;
using System;
using System.Runtime.CompilerServices;

namespace DraviDex.UI 
{
	public class MarketWindowViewModel : ViewModel 
	{
		public GameObject root;
		
		public IHunterDb Database { get; set; }
		
		public IMarketRepository Market { get { return Database.Market; } }
		
		static MarketWindowViewModel()
		{
			Unibiller.onPurchaseComplete += OnPurchaseComplete;
		}
		
		private static void OnPurchaseComplete(PurchasableItem purchasableItem)
		{
			var market = UKernel.Locator.Get<IMarketRepository>();
			if (market == null)
				throw new NullReferenceException("Cant find market.");
				
			var playerStuff = UKernel.Locator.Get<IPlayerStuff>();
				
			var account = playerStuff.Account;
			if (account == null)
				throw new NullReferenceException("Cant find player account.");
			
			// The billing item's name is the market key; items that are neither the Boost Pack nor
			// gold coins change neither the flag nor the gold.
			var marketItem = market[purchasableItem.name];
			
			if (string.Equals(marketItem.Name, "Boost Pack", StringComparison.OrdinalIgnoreCase))
				playerStuff.HasBoostPack = true;
			else if (marketItem is IGoldCoinsData)
			{
				var simpleItem = marketItem as IGoldCoinsData;
				var gold = new Gold(simpleItem.GoldCoins);
				account.ExecutePayment(new Payment(gold, PaymentOperation.Deposit));
			}

			if (!playerStuff.Adblock)
			{
				playerStuff.Adblock = true;
				
				// Duplicate gives a separate window, which destroys itself on any selection.
				var window = UIWindow.GetWindow<DescriptionWindow>().Duplicate();
				window.HeaderText = "AdBlock";
				window.MessageText = "Thanks for our game support. From now pop-up ads will be disabled!";
				window.ConfirmText = "Nice!";
				window.Selected += (UIWindow window1, int action) => { window1.DestroyWindow(); };
				window.OpenWindow();
				
			}
			
			// Every completed purchase, not only the first, marks "Secret Level" unlocked.
			var levels = UKernel.Locator.Get<ILevelRepository>();
			if (levels != null)
				levels["Secret Level"].Unlocked = true;
				
			SaveUtils.Save<Save.PlayerSave>();
		}

		public override void Start()
		{
			base.Start();
			
			PlayerStuffSetup();
		}
		
		protected override void Setup()
		{
			base.Setup();
			
			var views = root.GetComponentsInChildren<MarketItemViewModel>(true);
			foreach (var view in views)
			{
				IMarketData marketData;
				// Views whose ID has no market entry are logged and left unfilled.
				if (!Market.TryGetValue(view.ID, out marketData))
				{
					Debug.Log("Cant find key = " + view.ID);
					continue;
				}
				
				FillView(view, marketData);
			}
		}
		
		private void FillView(MarketItemViewModel view, IMarketData data)
		{
			view.Price = data.Price;
			
			var simpleData = data as IGoldCoinsData;
			if (simpleData != null)
				view.Coins = simpleData.GoldCoins;
			
			// The Boost Pack is buyable only while the player lacks it; the subscription keeps
			// CanBuy in step after a purchase.
			if (string.Equals(data.Name, "Boost Pack", StringComparison.OrdinalIgnoreCase))
			{
				var playerStuff = UKernel.Locator.Get<IPlayerStuff>();
				if (playerStuff != null)
				{
					view.CanBuy = !playerStuff.HasBoostPack;
					playerStuff.OnPropertyChanged(x => x.HasBoostPack, x => view.CanBuy = !x.HasBoostPack);
				}
			}
			else
			{
				view.CanBuy = true;
			}
			view.Buying += OnViewBuying;
		}
		
		private void OnViewBuying(MarketItemViewModel sender)
		{
			// The view's ID must equal a billing item's name; if no item matches, the request only
			// logs.
			var item = Unibiller.AllPurchasableItems.FirstOrDefault(x => x != null && x.name == sender.ID);
			if (item != null)
			{
				Unibiller.initiatePurchase(item);
			}
			else
			{
				Debug.Log(string.Format("Purchase with name {0} was not found in billing products", sender.ID));
			}
		}
		
		private static void PlayerStuffSetup()
		{	
		}
	}
}
