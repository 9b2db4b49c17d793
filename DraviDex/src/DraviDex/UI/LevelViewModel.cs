/*
 * Drives one level tile in the level-select list. It mirrors an ILevelData's lock state, bonuses,
 * highscore and stars into bound properties, raises BuyingUnlock for unlock purchases, and starts
 * the level. Assigning LevelData replaces all change subscriptions and copies current values; lock
 * and star changes mark the view dirty, and OnDirty redraws the star checkboxes. Starting a level
 * chains one-shot handlers: close the level select on change, show the comic at pre-start, then
 * open the HUD at level start. A separate path records lock state across returns to the main menu
 * and re-toggles the locked object when the tile is re-enabled.
 */
using UnityEngine;
using UniBinding;
using VALTANIX;
using DraviDex.Data;
using DraviDex.Save;
using BRARIMEX.Reactive;
using BRARIMEX.Reactive.Extensions;
using System;
using System.Collections;
using System.Reactive.Disposables;

namespace DraviDex.UI 
{
	public class LevelViewModel : ViewModel 
	{
		private readonly PropertyBind<string> mSpriteName;
		
		private readonly PropertyBind<bool> mIsLocked;
		
		private readonly PropertyBind<bool> mHasHealthBonus;
		
		private readonly PropertyBind<bool> mHasPerkBonus;
		
		private readonly PropertyBind<int> mHighscore;
		
		private readonly PropertyBind<int> mUnlockScore;
		
		private readonly PropertyBind<int> mUnlockPrice;
		
		/// <summary>
		/// Null until the LevelData setter runs; StartLevel, UpdateStars on an unlocked tile and
		/// OnLevelLoaded all read it.
		/// </summary>
		private ILevelData _levelData;
		
		/// <summary>
		/// Created in the constructor, so the first LevelData assignment can dispose it without a
		/// null check.
		/// </summary>
		private CompositeDisposable _levelEventHandle;
		
		/// <summary>
		/// Snapshot of IsLocked taken at a non-menu level's pre-start. Together with
		/// _bugFixScheduled, which is set at the menu's pre-start, it gates the re-toggle in
		/// UpdateLocked.
		/// </summary>
		private bool _hasLockedBug;
		
		private bool _bugFixScheduled;
		
		#region Public Props
		
		/// <summary>
		/// Raised by Unlock with this tile as its argument; the owning window performs the payment.
		/// </summary>
		public event Event<LevelViewModel> BuyingUnlock;
		
		/// <summary>
		/// Star objects in display order; star i is checked when i is below the level's star count.
		/// </summary>
		public GameObject[] stars;
		
		public UIEventPublisher eventPublisher;
		
		/// <summary>
		/// Key used to find the level for tiles already placed in the scene; FillView overwrites it
		/// with the level's name.
		/// </summary>
		public string levelName;		
		
		/// <summary>
		/// Toggled on and off by DoUpdateLocked; when it is unset, the coroutine does nothing.
		/// </summary>
		public GameObject locked;
		
		public string SpriteName
		{
			get { return mSpriteName; }
			set { mSpriteName.Set(value); }
		}
		
		public bool IsLocked 
		{
			get { return mIsLocked; }
			set { mIsLocked.Set(value); }
		}
		
		public bool HasHealthBonus 
		{
			get { return mHasHealthBonus; }
			set { mHasHealthBonus.Set(value); }
		}
		
		public bool HasPerkBonus 
		{
			get { return mHasPerkBonus; }
			set { mHasPerkBonus.Set(value); }
		}
		
		public int Highscore 
		{
			get { return mHighscore; }
			set { mHighscore.Set(value); }
		}
		
		public int UnlockScore 
		{
			get { return mUnlockScore; }
			set { mUnlockScore.Set(value); }
		}
		
		public int UnlockPrice 
		{
			get { return mUnlockPrice; }
			set { mUnlockPrice.Set(value); }
		}
		
		public ILevelData LevelData
		{
			get { return _levelData; }
			set 
			{
				// Rejects null before the old subscriptions are disposed, so a failed assignment
				// leaves the previous level bound.
				if (value == null)
					throw new NullReferenceException("Level Data can't be null.");
				
				_levelData = value;
				// Disposing first means a reassigned tile no longer reacts to the previous level's
				// changes.
				_levelEventHandle.Dispose();
				
				_levelEventHandle = new CompositeDisposable();
				_levelEventHandle.Add(_levelData.OnPropertyChanged(x => x.IsLocked, () =>
				{
					IsLocked = _levelData.IsLocked;
					SetDirty();
				}));	
				// A change to Unlocked also rereads IsLocked from the data and marks the view
				// dirty, so stars are hidden or shown again.
				_levelEventHandle.Add(_levelData.OnPropertyChanged(x => x.Unlocked, () =>
				{
					IsLocked = _levelData.IsLocked;
					SetDirty();
				}));	
				_levelEventHandle.Add(_levelData.OnPropertyChanged(x => x.Stars, SetDirty));
				_levelEventHandle.Add(_levelData.OnPropertyChanged(x => x.HealthAwarded, x => HasHealthBonus = x.HealthAwarded));
				_levelEventHandle.Add(_levelData.OnPropertyChanged(x => x.PerkAwarded, x => HasPerkBonus = x.PerkAwarded));
				_levelEventHandle.Add(_levelData.OnPropertyChanged(x => x.Highscore, x => Highscore = x.Highscore));
				
				// Current values are copied here; the subscriptions above refresh them on change.
				// UnlockPrice and UnlockScore are set separately by the owner.
				SpriteName = _levelData.SpriteName;
				IsLocked = _levelData.IsLocked;
				HasHealthBonus = _levelData.HealthAwarded;
				HasPerkBonus = _levelData.PerkAwarded;
				Highscore = _levelData.Highscore;
				
				// Forces a star redraw for the new data even if no property event fires.
				SetDirty();
			}
		}
		#endregion // Public Props
		
		public LevelViewModel() 
		{	
			_levelEventHandle = new CompositeDisposable();
			
			// The defaults "N/A" and locked true mean a tile without data shows as locked, and
			// UpdateStars returns before it reads LevelData.
			Bind(ref mSpriteName, ReactiveTools.PropertyName( () => SpriteName), "N/A");
			Bind(ref mIsLocked, ReactiveTools.PropertyName( () => IsLocked), true);
			Bind(ref mHasHealthBonus, ReactiveTools.PropertyName( () => HasHealthBonus));
			Bind(ref mHasPerkBonus, ReactiveTools.PropertyName( () => HasPerkBonus));
			Bind(ref mHighscore, ReactiveTools.PropertyName( () => Highscore));
			Bind(ref mUnlockScore, ReactiveTools.PropertyName( () => UnlockScore));
			Bind(ref mUnlockPrice, ReactiveTools.PropertyName( () => UnlockPrice));
		}
		
		public override void Awake()
		{
			base.Awake();
			
			// Listens to every level's pre-start, not only this tile's level, to record lock
			// state.
			LevelEvents.OnLevelPreStart += OnAnyLevelPreStart;
		}

		public override void OnEnable()
		{
			base.OnEnable();
		
			// Each re-enable checks whether the locked-object re-toggle is due.
			UpdateLocked();
		}
		
		protected override void OnDirty()
		{
			base.OnDirty();
			
			UpdateStars();
		}
		
		public void UpdateStars()
		{
			if (stars == null || stars.Length == 0)
				return;

			foreach (var star in stars)
			{
				NGUITools.SetActive(star, !IsLocked);
			}

			if (IsLocked)
				return;

			var visibleStars = LevelData.Stars;
			for (int i = 0; i < stars.Length; i++)
			{
				var starCheckbox = stars[i].GetComponent<UICheckbox>();
				if (starCheckbox == null)
					continue;
				
				// With 3 star objects and Stars = 2, stars 0 and 1 are checked and star 2
				// unchecked. Objects without a UICheckbox are skipped.
				starCheckbox.isChecked = i < visibleStars;
			}
		}
		
		public void Unlock()
		{
			OnBuyingUnlock();
		}
		
		/// <summary>
		/// Handlers are subscribed before ChangeLevel so the changing and starting events of this
		/// load are not missed; each one unsubscribes itself after firing, the pre-start one only
		/// at the menu's pre-start, so a restart of the level shows the comic again.
		/// </summary>
		public void StartLevel()
		{
			// A locked level only logs and returns before any handler is subscribed, so nothing
			// stays attached.
			if (LevelData.IsLocked)
			{
				Debug.Log("Level "+LevelData.Name+" is locked!");
				return;
			}
			
			LevelOperations.LevelChanging += OnLevelChanging;
			LevelEvents.LevelStarting += OnLevelStarting;
			LevelEvents.OnLevelPreStart += OnLevelPreStart;
			
			LevelOperations.ChangeLevel(LevelData.SceneName);
			
			// Without a loading window the level change still runs, but the save below is skipped.
			var loadingWindow = UIWindow.GetWindow<LoadingWindow>();
			if (loadingWindow == null)
				return;
			
			loadingWindow.SpriteName = LevelData.SpriteName;
			loadingWindow.Progress = 0;
			loadingWindow.OpenWindow();
			// The window closes itself on Complete; StartTrace gets a delegate that reads
			// LevelLoadingProgress.
			loadingWindow.Complete += (LoadingWindow window) => { window.CloseWindow(); };
			loadingWindow.StartTrace(() => LevelOperations.LevelLoadingProgress);
			
			SaveUtils.Save<PlayerSave>();
		}
		
		// Change level
		private void OnLevelChanging(object sender, EventArgs eventArgs)
		{
			// Detaches itself first, so it reacts to this one change only.
			LevelOperations.LevelChanging -= OnLevelChanging;
			
			UIWindow.CloseWindow("Level Select");
		}
		
		// Level is loaded
		private void OnLevelPreStart(object sender, EventArgs eventArgs)
		{
			// Fix bug with game loading when level changing happen
			if (LevelOperations.CurrentLevelInfo.Value.LevelName == "Main Menu")
			{
				// Sets the same flag that OnAnyLevelPreStart sets, so returning to the menu arms
				// UpdateLocked.
				LevelEvents.OnLevelPreStart -= OnLevelPreStart;
				_bugFixScheduled = true;
				return;
			}
			
			OnLevelLoaded();
		}
		
		private void OnLevelLoaded()
		{	
			var comixWindow = UIWindow.GetWindow<ComixWindow>();
			comixWindow.ComixName = LevelData.ComixName;
			// The handler stays attached until a CloseWindow action arrives.
			comixWindow.Executed += OnComixWindowExecuted;
			comixWindow.OpenWindow();
		}
		
		void OnComixWindowExecuted (UIWindow window, WindowAction action)
		{
			// Other actions are ignored and keep the handler attached.
			if (action != WindowAction.CloseWindow)
				return;
			
			window.Executed -= OnComixWindowExecuted;
			
			window.CloseWindow();
			
			// Closing the comic hides Heyzap and then calls LevelEvents.StartLevel.
			Heyzap.Heyzap.Hide();
			
			LevelEvents.StartLevel();
		}
				
		// Start Level
		private void OnLevelStarting(object sender, EventArgs eventArgs)
		{
			// One-shot: detaches before opening the HUD.
			LevelEvents.LevelStarting -= OnLevelStarting;
			
			UIWindow.OpenWindow("HUD");
		}

		// UI Callbacks
		private void OnBuyingUnlock()
		{
			if (BuyingUnlock != null)
				BuyingUnlock(this);
		}
		
		/// <summary>
		/// At the menu's pre-start this arms the fix; at any other level's pre-start it records
		/// whether this tile is locked at that moment.
		/// </summary>
		private void OnAnyLevelPreStart(object sender, EventArgs eventArgs)
		{
			if (LevelOperations.CurrentLevelInfo.Value.LevelName == "Main Menu")
			{
				_bugFixScheduled = true;
				return;
			}

			_hasLockedBug = IsLocked;
		}

		#region Bugfix for IsLocked Object

		private void UpdateLocked()
		{
			// Runs only when both flags are set, and clears both, so it fires once per cycle.
			// Example: a locked tile, a level is played (records true), the game returns to the
			// menu (schedules), the tile is re-enabled, and the coroutine starts.
			if (!_bugFixScheduled || !_hasLockedBug)
				return;
			
			_bugFixScheduled = false;

			StartCoroutine(DoUpdateLocked());
			_hasLockedBug = false;
		}

		private IEnumerator DoUpdateLocked()
		{
			if (locked == null)
				yield break;

			// After three end-of-frame waits, an already active locked object is left alone.
			// Otherwise it is switched on for one frame and then off again.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			if (NGUITools.GetActive(locked))
				yield break;

			Debug.Log("UPDATE LOCKED BUG ON: " + NGUITools.GetHierarchy(gameObject));

			NGUITools.SetActive(locked, true);

			yield return new WaitForEndOfFrame();

			NGUITools.SetActive(locked, false);
		}
		#endregion

	}
}
