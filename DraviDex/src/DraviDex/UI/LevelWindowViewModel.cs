/*
 * Builds the level-select grid. Tiles already under the grid are filled by their levelName, and
 * the prefab is instantiated for each repository level that has no tile; then the grid and
 * centering panel are repositioned. Each tile gets its level data, unlock price and score, and
 * this view model's unlock-purchase handler. Clicks on a tile's event publisher recenter the panel
 * on that tile. Database must be set before Start, because Levels reads it.
 */
using UnityEngine;
using UniBinding;
using VALTANIX;
using DraviDex.Data;
using System.Linq;
using BRARIMEX.Data;
using BRARIMEX.Payments;
using DraviDex.Finances;
using BRARIMEX;
using DraviDex.Player;

namespace DraviDex.UI 
{
	public class LevelWindowViewModel : ViewModel 
	{
		public UIGrid table;
		
		public GameObject prefab;
		
		public UIPanelCenter panelCenter;
		
		public IHunterDb Database { get; set; }
		
		public IPlayerStuff PlayerStuff { get; set; }
		/// <summary>
		/// Null while PlayerStuff is unset; OnBuyingUnlock checks this before charging.
		/// </summary>
		public IPaymentAccount PlayerAccount { get { return PlayerStuff == null ? null : PlayerStuff.Account; } }
		
		public ILevelRepository Levels { get { return Database.Levels; } }
	
		public override void Start()
		{
			base.Start();
			
			CreatePrefabs();
		}
		
		private void CreatePrefabs()
		{
			// Includes inactive children, so hidden tiles are filled too.
			var views = table.GetComponentsInChildren<LevelViewModel>(true);
			foreach (var view in views)
			{
				FillView(view, view.levelName);
				if (view.eventPublisher != null)
				{
					view.eventPublisher.receivers.Add(panelCenter.gameObject);
					UIEventTrace.Get(view.eventPublisher.gameObject)
						.EventTraced += OnEventTraced(view.transform.parent.gameObject);
				}
			}

			// Tiles are matched by name. With repository levels A, B and C and existing tiles for
			// A and C, only B gets a new prefab.
			var existingNames = views.Select(x => x.levelName);
			var restLevels = Levels.Select(x => x.Name).Except(existingNames);
			foreach (var name in restLevels)
			{
				var go = (GameObject)Instantiate(prefab);
				go.transform.parent = table.transform;
				go.transform.localScale = prefab.transform.localScale;
				go.transform.localPosition = Vector3.zero;
				
				var view = ViewModel.GetViewModel<LevelViewModel>(go);
				FillView(view, name);
				if (view.eventPublisher != null)
				{
					view.eventPublisher.receivers.Add(panelCenter.gameObject);
					UIEventTrace.Get(view.eventPublisher.gameObject)
						.EventTraced += OnEventTraced(go);
				}
			}
			
			table.Reposition();
			
			if (panelCenter != null)
				panelCenter.repositionNow = true;
		}
		
		private void FillView(LevelViewModel view, string levelName)
		{
			ILevelData levelInfo;
			// An unknown name only logs; the tile keeps its defaults (locked, "N/A" sprite) and
			// gets no unlock handler.
			if (!Levels.TryGetValue(levelName, out levelInfo))
			{
				Debug.LogError("Cant find level with name: " + levelName);
				return;
			}
			
			// Renames the tile's parent object; for example, index 3 and name Forest give "[03]
			// Forest".
			view.transform.parent.name = string.Format(
				"[{0:00}] {1}",
				levelInfo.Index,
				levelInfo.Name);
			
			view.LevelData = levelInfo;
			view.levelName = levelInfo.Name;

			view.UnlockPrice = levelInfo.UnlockPrice;
			view.UnlockScore = levelInfo.UnlockScore;

			view.BuyingUnlock += OnBuyingUnlock;
		}
		
		private void OnBuyingUnlock(LevelViewModel sender)
		{
			var levelInfo = sender.LevelData;

			// An already unlocked level or a missing account only logs, and nothing is charged.
			if (levelInfo.Unlocked)
			{
				Debug.Log("Level " + levelInfo.Name + " is already unlocked!");
				return;
			}
			
			if (PlayerAccount == null)
			{
				Debug.Log("Player Account is not set!");
				return;
			}

			// Withdraws the unlock price in gold; any status other than None opens the no-funds
			// window and leaves the level locked.
			var payment = new Payment(new Gold(levelInfo.UnlockPrice), PaymentOperation.Withdraw);
			var status = PlayerAccount.ExecutePayment(payment);
			
			if (status == PaymentAccountError.None)
			{
				// Setting Unlocked fires the tile's subscription, which rereads IsLocked and
				// redraws the stars.
				levelInfo.Unlocked = true;
				
				var context = new NotifyWindow.NotifyContext
				{
					MessageText = levelInfo.Name,
					SpriteName = "Level",
					HeaderText = "New Level Unlocked!"
				};
				UIWindow.GetWindow<NotifyWindow>()
					.Display(context);
			}
			else
			{
				UIWindow.OpenWindow<NoFundsWindow>();
			}
		}
		
		/// <summary>
		/// Returns a closure bound to one tile's root, so each tile recenters the panel on itself;
		/// only clicks are handled.
		/// </summary>
		private UIEventTrace.EventHandler OnEventTraced(GameObject root)
		{
			return (sender, eventType) =>
			{
				switch (eventType)
				{
				case UIEventType.OnClick:
					if (panelCenter != null)
					{
						panelCenter.lastClosest = root.transform;
						panelCenter.Reposition(root.transform.position);
					}
					break;
				}
			};
		}
	}
}
