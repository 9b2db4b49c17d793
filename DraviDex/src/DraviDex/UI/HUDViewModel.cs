/*
 * Keeps a heads-up display's bound values in step with gameplay, and runs the end-of-level and
 * player-death flows. Each property setter pushes into a PropertyBind field registered in the
 * constructor. HUD data changes mark the model dirty, and OnDirty then copies health, score,
 * balance and skull counts from it. Awake subscribes to level, defeat and kill-streak events and
 * reads PlayerStuff, so PlayerStuff must be assigned before Awake runs. On a win it computes bonus
 * gold, updates level records, shows the mission-complete window, deposits gold and saves; on
 * defeat it offers a resurrection through the resurrect window while HasSecondChance is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Heyzap;
using DraviDex.Data;
using DraviDex.Finances;
using DraviDex.Player;
using DraviDex.Save;
using DraviDex.UI;
using VALTANIX;
using BRARIMEX;
using BRARIMEX.Finances;
using BRARIMEX.Payments;
using BRARIMEX.Reactive;
using BRARIMEX.Reactive.Extensions;
using UniBinding;
using UnityEngine;

namespace DraviDex.UI
{
	public class HUDViewModel : ViewModel
	{
		/// <summary>
		/// Set by OnPlayerDefeat and read later by OnResurrectWindowSelected when the player picks
		/// an option. It is static, so every instance shares it.
		/// </summary>
		public static CharacterStatInteraction LastCharacter { get; private set; }
		
		private readonly PropertyBind<int> mPlayerHealth;

		private readonly PropertyBind<float> mPlayerRelatvieHealth;

		private readonly PropertyBind<int> mPlayerCredits;

		private readonly PropertyBind<int> mPlayerScore;

		private readonly PropertyBind<int> mPlayerSkull;

		private readonly PropertyBind<int> mTowerHealth;

		private readonly PropertyBind<float> mTowerRelativeHealth;

		private readonly PropertyBind<int> mRevivePrice;

		private readonly PropertyBind<int> mTotalGold;

		private readonly PropertyBind<int> mLevelScore;

		private readonly PropertyBind<int> mTotalScore;

		private readonly PropertyBind<int> mBonusGold;

		/// <summary>
		/// Null until the first multiplier change arrives; from then on UpdateScoreMultiply keeps
		/// it at 1 or above.
		/// </summary>
		private readonly PropertyBind<int?> mScoreMultiply;

		/// <summary>
		/// Null whenever the streak score is zero or below; see UpdateScoreStreak.
		/// </summary>
		private readonly PropertyBind<int?> mScoreStreak;

		private readonly PropertyBind<float> mStreakTime;

		private readonly PropertyBind<bool> mIsLittleTimeLeft;
		
		private readonly PropertyBind<bool> mDisplayStreak;

		private readonly PropertyBind<string> mTime;

		private readonly PropertyBind<bool> mHasPerkBonus;

		private readonly PropertyBind<bool> mHasHealthBonus;

		private readonly PropertyBind<bool> mHasBoostPack;

		private readonly PropertyBind<bool> mHasLevelBonus;

		private readonly PropertyBind<bool> mDisplayTowerHealth;

		/// <summary>
		/// Set true at every level pre-start and cleared by a confirmed resurrection. When it is
		/// false, the next defeat fails straight away and sets it back to true.
		/// </summary>
		public bool HasSecondChance { get; set; }

		public int PlayerHealth
		{
			// The getters return the PropertyBind itself, which converts implicitly to its value;
			// the setters go through Set.
			get { return mPlayerHealth; }
			set { mPlayerHealth.Set(value); }
		}
		
		public float PlayerRelativeHealth
		{
			get { return mPlayerRelatvieHealth; }
			set { mPlayerRelatvieHealth.Set(value); }
		}

		public int PlayerScore
		{
			get { return mPlayerScore; }
			set { mPlayerScore.Set(value); }
		}

		public int PlayerCredits
		{
			get { return mPlayerCredits; }
			set { mPlayerCredits.Set(value); }
		}

		public int PlayerSkull
		{
			get { return mPlayerSkull; }
			set { mPlayerSkull.Set(value); }
		}

		public int TowerHealth
		{
			get { return mTowerHealth; }
			set { mTowerHealth.Set(value); }
		}

		public float TowerRelativeHealth
		{
			get { return mTowerRelativeHealth; }
			set { mTowerRelativeHealth.Set(value); }
		}

		public string Time
		{
			get { return mTime; }
			set { mTime.Set(value); }
		}
		
		public bool IsLittleTimeLeft
		{
			get { return mIsLittleTimeLeft; }
			set { mIsLittleTimeLeft.Set(value); }
		}

		public int RevivePrice
		{
			get { return mRevivePrice; }
			set { mRevivePrice.Set(value); }
		}

		public int TotalGold
		{
			get { return mTotalGold; }
			set { mTotalGold.Set(value); }
		}

		public int LevelScore
		{
			get { return mLevelScore; }
			set { mLevelScore.Set(value); }
		}

		public int TotalScore
		{
			get { return mTotalScore; }
			set { mTotalScore.Set(value); }
		}

		public int BonusGold
		{
			get { return mBonusGold; }
			set { mBonusGold.Set(value); }
		}
		
		public int? ScoreMultiply
		{
			get { return mScoreMultiply; }
			set { mScoreMultiply.Set(value); }
		}
		
		public int? ScoreStreak
		{
			get { return mScoreStreak; }
			set { mScoreStreak.Set(value); }
		}
		
		public bool DisplayStreak
		{
			get { return mDisplayStreak; }
			set { mDisplayStreak.Set(value); }
		}

		public float StreakTime
		{
			get { return mStreakTime; }
			set { mStreakTime.Set(value); }
		}
		
		public bool HasPerkBonus
		{
			get { return mHasPerkBonus; }
			set { mHasPerkBonus.Set(value); }
		}

		public bool HasHealthBonus
		{
			get { return mHasHealthBonus; }
			set { mHasHealthBonus.Set(value); }
		}

		public bool HasLevelBonus
		{
			get { return mHasLevelBonus; }
			set { mHasLevelBonus.Set(value); }
		}

		public bool HasBoostPack
		{
			get { return mHasBoostPack; }
			set { mHasBoostPack.Set(value); }
		}

		public bool DisplayTowerHealth
		{
			get { return mDisplayTowerHealth; }
			set { mDisplayTowerHealth.Set(value); }
		}

		private readonly PropertyBind<string> mGuideMessage;
		public string GuideMessage
		{
			get { return mGuideMessage; }
			set { mGuideMessage.Set(value); }
		}

		/// <summary>
		/// Holds the subscription to the current HudData. Assigning a new Disposable to a
		/// SerialDisposable disposes the previous one, so replacing HUD leaves only one change
		/// listener.
		/// </summary>
		private readonly SerialDisposable mHUDEventHandler;

		private HudData _hud;
		public HudData HUD
		{
			get { return _hud; }
			set
			{	
				// OnDirty reads HUD members without checks, so null is refused here.
				if(value == null)
					throw new NullReferenceException("HUD Data can't be null.");
				
				_hud = value;
				// Subscribe first, then mark dirty at once, so the view reflects the new data
				// without waiting for its first change.
				mHUDEventHandler.Disposable = value.OnPropertyChanged(SetDirty);
				SetDirty();
			}
		}
		
		private ILevelData _level;
		public ILevelData Level
		{
			get
			{
				return _level;
			}

			set
			{
				_level = value;
				// Without level data the revive price falls back to int.MaxValue rather than a
				// level's price.
				RevivePrice = value != null ? value.RevivePrice : int.MaxValue;
			}
		}

		public IHunterDb Database { get; set; }

		public IPlayerStuff PlayerStuff { get; set; }

		public IPlayerEquipment Equipment
		{
			get { return PlayerStuff == null ? null : PlayerStuff.Equipment; }
		}

		public IPaymentAccount Account
		{
			get { return PlayerStuff == null ? null : PlayerStuff.Account; }
		}

		public ILevelRepository Levels
		{
			get { return Database == null ? null : Database.Levels; }
		}

		/// <summary>
		/// Remaining seconds at or below which IsLittleTimeLeft turns on. It is a public field, so
		/// Unity serializes it and it can be set per instance.
		/// </summary>
		public float timeThreshold = 30f;

		public HUDViewModel ()
		{
			mHUDEventHandler = new SerialDisposable();

			#region Bindings
			Bind(ref mPlayerHealth, ReactiveTools.PropertyName(() => PlayerHealth), 0);
			Bind(ref mPlayerRelatvieHealth, ReactiveTools.PropertyName(() => PlayerRelativeHealth), 0);
			Bind(ref mTowerHealth, ReactiveTools.PropertyName(() => TowerHealth), 0);
			Bind(ref mTowerRelativeHealth, ReactiveTools.PropertyName(() => TowerRelativeHealth), 0);
			Bind(ref mPlayerCredits, ReactiveTools.PropertyName(() => PlayerCredits), 0);
			Bind(ref mPlayerScore, ReactiveTools.PropertyName(() => PlayerScore), 0);
			Bind(ref mPlayerSkull, ReactiveTools.PropertyName(() => PlayerSkull), 0);
			Bind(ref mRevivePrice, ReactiveTools.PropertyName(() => RevivePrice), 0);
			Bind(ref mTotalGold, ReactiveTools.PropertyName(() => TotalGold), 0);
			Bind(ref mTotalScore, ReactiveTools.PropertyName(() => TotalScore), 0);
			Bind(ref mBonusGold, ReactiveTools.PropertyName(() => BonusGold), 0);
			// Shows "N/A" until UpdateTime finds a game timer.
			Bind(ref mTime, ReactiveTools.PropertyName(() => Time), "N/A");
			Bind(ref mIsLittleTimeLeft, ReactiveTools.PropertyName(() => IsLittleTimeLeft), false);
			Bind(ref mScoreMultiply, ReactiveTools.PropertyName(() => ScoreMultiply), default(int?));
			Bind(ref mScoreStreak, ReactiveTools.PropertyName(() => ScoreStreak), default(int?));
			Bind(ref mDisplayStreak, ReactiveTools.PropertyName(() => DisplayStreak), false);
			Bind(ref mStreakTime, ReactiveTools.PropertyName(() => StreakTime), 0f);
			Bind(ref mHasHealthBonus, ReactiveTools.PropertyName(() => HasHealthBonus), false);
			Bind(ref mHasPerkBonus, ReactiveTools.PropertyName(() => HasPerkBonus), false);
			Bind(ref mHasBoostPack, ReactiveTools.PropertyName(() => HasBoostPack), false);
			Bind(ref mHasLevelBonus, ReactiveTools.PropertyName(() => HasLevelBonus), false);
			Bind(ref mLevelScore, ReactiveTools.PropertyName(() => LevelScore), 0);
			// The tower health display starts visible; OnLevelStarting hides it for main-menu and
			// survival levels.
			Bind(ref mDisplayTowerHealth, ReactiveTools.PropertyName(() => DisplayTowerHealth), true);
			Bind(ref mGuideMessage, ReactiveTools.PropertyName(() => GuideMessage), string.Empty);
			#endregion
			
			// Any BonusGold change, including one to zero, recomputes HasLevelBonus, so the flag
			// follows the bonus set in OnLevelWon.
			this.OnPropertyChanged(() => BonusGold, () => {
				
				HasLevelBonus = BonusGold != 0;
			});
		}

		public override void Awake()
		{
			base.Awake();
			LevelEvents.OnLevelLost += OnLevelLost;
			LevelEvents.OnLevelWon += OnLevelWon;
			LevelEvents.LevelStarting += OnLevelStarting;
			// Resets the flag before each level so every level starts with one resurrection offer.
			LevelEvents.OnLevelPreStart += (sender, args) =>
			{
				HasSecondChance = true;
			};
			
			LevelOperations.LevelChanging += LevelEventsOnOnLevelChanging;
			GameEvents.OnPlayerDefeat += OnPlayerDefeat;

			var notifier = KillingInteractions.Notifier;

			// The kill notifier drives the multiplier, streak score and streak visibility; the
			// streak is shown only while KillStreak is above zero.
			notifier.OnPropertyChanged(() => KillingInteractions.ScoreMultiply, UpdateScoreMultiply);
			notifier.OnPropertyChanged(() => KillingInteractions.Score, UpdateScoreStreak);
			notifier.OnPropertyChanged(() => KillingInteractions.KillStreak, () =>
			{
				DisplayStreak = KillingInteractions.KillStreak > 0;
			});

			// Subscribe, then read once, so PlayerScore is correct before the first change
			// notification arrives.
			PlayerStuff.OnPropertyChanged(x => x.Scores, x => PlayerScore = x.Scores);
			PlayerScore = PlayerStuff.Scores;
		}

		public override void Start()
		{
			base.Start();
			// Same subscribe-then-read pattern for the boost pack. HasBoostPack later doubles the
			// rewards in OnLevelWon.
			PlayerStuff.OnPropertyChanged(x => x.HasBoostPack, x => HasBoostPack = x.HasBoostPack);
			HasBoostPack = PlayerStuff.HasBoostPack;
		}

		public override void LateUpdate()
		{
			base.LateUpdate();
			// The clock text is refreshed every frame after other updates.
			UpdateTime();
		}

		public void OnApplicationFocus(bool isFocused)
		{
			// Losing focus and pausing both go through OpenPauseWindow, which decides whether a
			// pause window may open.
			if (!isFocused) OpenPauseWindow();
		}

		public void OnApplicationPause(bool isPaused)
		{
			if (isPaused) OpenPauseWindow();
		}

		public void WeaponSwap()
		{
			if (Equipment != null)
				Equipment.SwapWeapon();
		}

		public void Revive()
		{
			if (Account == null) return;
			
			// Withdraws RevivePrice gold. On any payment error it shows NoFundsWindow, logs the
			// error and returns without resurrecting.
			var payment = new Payment(new Gold(RevivePrice), PaymentOperation.Withdraw);

			var error = Account.ExecutePayment(payment);
			if (error != PaymentAccountError.None)
			{
				UIWindow.OpenWindow<NoFundsWindow>();
				Debug.Log("Payment Error = " + error);
				return;
			}

			// Reached only after the withdrawal succeeded.
			LevelEvents.Ressurect(false);
		}

		public void ShowLeaderboards()
		{
			// Uses the level's Name as the leaderboard key; OnLevelWon submits scores under the
			// same key.
			HzLeaderboards<string>.ShowLeaderboards(Level.Name);
		}

		public void Update()
		{
			// Copies the multiplier timer's relative value each frame so the streak bar tracks it.
			StreakTime = KillingInteractions.MultiplyTimeRelative;
		}

		protected override void OnDirty()
		{
			base.OnDirty();

			PlayerHealth = HUD.PlayerHealth;
			// Health as a fraction of maximum, for example 75 of 100 gives 0.75. The cast to float
			// avoids integer division, which would give 0.
			PlayerRelativeHealth = HUD.PlayerHealth/(float)HUD.PlayerMaxHealth;
			LevelScore = HUD.Score;
			PlayerCredits = HUD.Balance;
			PlayerSkull = HUD.Skull;
			TowerHealth = HUD.TowerHealth;
			TowerRelativeHealth = HUD.TowerHealth/(float)HUD.TowerMaxHealth;
		}

		private void UpdateTime()
		{
			var timer = GameTimers.GameTimer;
			if (timer == null) return;

			var t = timer.RemainingTime;

			// With the default threshold of 30, lowPeriod is 31 s, so 30.9 s remaining, shown as
			// "00:30", already counts as little time left.
			var lowPeriod = TimeSpan.FromSeconds(timeThreshold + 1); // Adding 1 sec to round 29,99 to 30

			// Only the Minutes and Seconds components are formatted, for example 75 s remaining
			// shows "01:15".
			Time = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
			IsLittleTimeLeft = t <= lowPeriod;
		}

		private void UpdateScoreMultiply(int value)
		{
			// Values of 1 or less, including zero and negatives, display as 1.
			ScoreMultiply = value > 1 ? value : 1;
		}
		
		private void UpdateScoreStreak(int value)
		{
			// Zero or negative streak scores clear the value to null so nothing is shown.
			ScoreStreak = value > 0 ? value : default(int?);
		}

		private void OnLevelStarting(object sender, EventArgs eventArgs)
		{
			// Ads are fetched unless PlayerStuff exists and has Adblock set.
			if (PlayerStuff == null || !PlayerStuff.Adblock)
			{
				Heyzap.Heyzap.Fetch();
			}
			else
			{
				Debug.Log("ADBLOCK = TRUE");
			}

			GuideMessage = string.Empty;

			//Start listening to the hint events
			if (HintEvents.Instance != null)
			{
				// Removing before adding keeps exactly one handler attached, even though this runs
				// at every level start.
				HintEvents.Instance.HintEvent -= OnHintEvent;
				HintEvents.Instance.HintEvent += OnHintEvent;
			}

			var levelInfo = LevelOperations.CurrentLevelInfo;

			// With no current level info, the tower health display is left as it is.
			switch (levelInfo != null ? levelInfo.Value.LevelMissionType : LevelMissionType.None)
			{
				case LevelMissionType.MainMenu:
				case LevelMissionType.Survival:
					DisplayTowerHealth = false;
					break;
				case LevelMissionType.TowerDefence:
						DisplayTowerHealth = true;
					break;
				case LevelMissionType.DefeatBoss:
						DisplayTowerHealth = true;
					break;
				default:
					break;
			}

			var levelName = levelInfo != null ? levelInfo.Value.LevelName : null;
			// GetLevelData returns null when there is no level name or no repository; the Level
			// setter then sets RevivePrice to int.MaxValue.
			Level = GetLevelData(levelName);

			SetDirty();
		}

		private ILevelData GetLevelData(string sceneName)
		{
			if (string.IsNullOrEmpty(sceneName) || Levels == null)
				return null;

			// First level whose SceneName matches, or null if none does.
			return Levels.FirstOrDefault(x => x.SceneName == sceneName);
		}

		private int GetBonusGold()
		{
			var count = 0;

			if (HasHealthBonus)
			{
				// Each bonus adds half the skull count rounded up, for example 7 skulls give 4 per
				// bonus and 8 with both.
				count += Mathf.CeilToInt(PlayerSkull * .5f);
			}

			if (HasPerkBonus)
			{
				count += Mathf.CeilToInt(PlayerSkull * .5f);
			}

			return count;
		}

		private void OpenPauseWindow()
		{
			// Does nothing while already paused, when the HUD window is missing or inactive, or
			// when the resurrect window is missing or open.
			if (UIPause.PauseCount > 0) return;

			//First check to see if window actually exists
			var window = UIWindow.GetWindow("HUD");
			if (window == null || !window.IsActive) return;

			var resurrectWindow = UIWindow.GetWindow<ResurrectWindow>();
			if (resurrectWindow == null || resurrectWindow.IsActive) return;

			UIWindow.OpenWindow<PauseWindow>();
		}

		private void OnLevelLost(object sender, EventArgs eventArgs)
		{
			// Any pending streak score is claimed before the result is shown.
			KillingInteractions.ClaimStreakScore();

			var message = string.Empty;
			var levelInfo = LevelOperations.CurrentLevelInfo.Value;
			
			// Other mission types, such as MainMenu, leave the message empty.
			switch (levelInfo.LevelMissionType)
			{
				case LevelMissionType.TowerDefence:
					message = "Mission objective has been destroyed!\n Protect it better next time!";
					break;
				case LevelMissionType.Survival:
				case LevelMissionType.DefeatBoss:
					message = "You have run out of time!\n Hurry up next time!";
					break;
			}
			
			UIWindow.OpenWindow<MissionFailedWindow>().MessageText = message;
		}

		private void OnLevelWon(object sender, EventArgs eventArgs)
		{
			var contexts = new List<NotifyWindow.NotifyContext>();

			KillingInteractions.ClaimStreakScore();

			//check for bonus gold
			var awardInfo = AwardInfoGatherer.Instance;
			// These flags feed GetBonusGold, so they must be set before BonusGold is computed.
			HasHealthBonus = awardInfo.PlayerLostNoHp;
			HasPerkBonus = awardInfo.AllPerksAreCollected;

			var window = UIWindow.GetWindow<MissionCompleteWindow>();

			// Setting BonusGold also updates HasLevelBonus through the constructor's subscription.
			BonusGold = GetBonusGold();
			// TotalGold is the skulls plus the bonus gold. It is paid into the account after
			// the window is shown, and the game is saved after it.
			TotalGold = BonusGold + PlayerSkull;
			TotalScore = HUD.Score;
			LevelScore = HUD.Score;

			// Example: 10 skulls with both bonuses give a bonus of 10 and a total of 20, doubled
			// to 40 with a boost pack. TotalScore doubles too, but LevelScore keeps the unboosted
			// HUD score.
			if (HasBoostPack)
			{
				TotalGold *= 2;
				TotalScore*= 2;
			}
			
			if (Level != null)
			{
				// A one-time level award, guarded by HealthAwarded. It is deposited at once, on
				// top of the TotalGold deposit further down.
				if (Level.HealthCoins > 0 && HasHealthBonus && !Level.HealthAwarded)
				{
					var payment = new Payment(new Gold(Level.HealthCoins), PaymentOperation.Deposit);
					Account.ExecutePayment(payment);
					Level.HealthAwarded = true;

					var dialog = UIWindow.GetWindow<UIDialogWindow>("Dialog").Duplicate();
					dialog.HeaderText = "Level Bonus";
					dialog.MessageText = string.Format("You get [5CFF00]{0}[-] coins for level completion without HP loss!", Level.HealthCoins);
					dialog.DialogSelected += (dialogWindow, entry) => dialogWindow.DestroyWindow();
					dialog.OpenWindow();
				}
				
				// Same one-time award pattern for collecting all perks, guarded by PerkAwarded.
				if (Level.PerkCoins > 0 && HasPerkBonus && !Level.PerkAwarded)
				{
					var payment = new Payment(new Gold(Level.PerkCoins), PaymentOperation.Deposit);
					Account.ExecutePayment(payment);
					Level.PerkAwarded = true;

					var dialog = UIWindow.GetWindow<UIDialogWindow>("Dialog").Duplicate();
					dialog.HeaderText = "Level Bonus";
					dialog.MessageText = string.Format("You get [5CFF00]{0}[-] coins for collecting all perks!", Level.PerkCoins);
					dialog.DialogSelected += (dialogWindow, entry) => dialogWindow.DestroyWindow();
					// Offsets this dialog on z from the health-bonus dialog, which may be open at
					// the same time.
					dialog.transform.localPosition += new Vector3(0f, 0f, -5f);
					dialog.OpenWindow();
				}

				if (Level.Highscore < TotalScore)
				{
					Level.Highscore = TotalScore;
				}

				// The next level is the one whose Index is one higher. It is always unlocked, but
				// the notification is queued only if it was still locked.
				var nextLevel = Levels.FirstOrDefault(x => x.Index == Level.Index + 1);
				if (nextLevel != null)
				{
					if (nextLevel.IsLocked)
					{
						var context = new NotifyWindow.NotifyContext
						{
							Priority = 0,
							MessageText = nextLevel.Name,
							HeaderText = "New Level Unlocked!",
							SpriteName = "Level"
						};

						contexts.Add(context);
					}

					nextLevel.IsLocked = false;
				}

				// Level.Stars is read while Highscore holds this run's unboosted LevelScore, then
				// the stored highscore is put back.
				var highscore = Level.Highscore;
				Level.Highscore = LevelScore;
				window.Stars = Level.Stars;
				Level.Highscore = highscore;

				if (!HzLeaderboards<string>.TrySubmitScore(Level.Name, TotalScore, null))
				{
					Debug.Log("Failed to submit score for level: " + Level.Name);
				}
			}
			else
			{
				window.Stars = 0;
			}

			// The handler is attached before the window opens; it removes itself when the window
			// closes.
			window.Executed += MissionCompleteOnExecuted;
			window.OpenWindow();
			window.SetDirty();

			// Queues unlock notices; the array is empty when nothing was unlocked.
			UIWindow.GetWindow<NotifyWindow>().Enqueue(contexts.ToArray());

			// Gold is deposited and score added after the window opens. Saving comes last so these
			// changes are included.
			if(Account != null)
				Account.ExecutePayment(new Payment(new Gold(TotalGold), PaymentOperation.Deposit));

			if(PlayerStuff != null)
				PlayerStuff.Scores += TotalScore;

			SaveUtils.Save<PlayerSave>();
		}

		private void MissionCompleteOnExecuted(UIWindow window, WindowAction action)
		{
			if (action != WindowAction.CloseWindow)
				return;

			window.Executed -= MissionCompleteOnExecuted;

			// With Adblock on, no ad is shown or fetched. Otherwise an available ad is shown and
			// the next one is fetched.
			if (PlayerStuff != null && PlayerStuff.Adblock)
				return;

			if (Heyzap.Heyzap.IsAvailable)
				Heyzap.Heyzap.Show();

			if (PlayerStuff == null || !PlayerStuff.Adblock)
			{
				Heyzap.Heyzap.Fetch();
			}
			else
			{
				Debug.Log("ADBLOCK = TRUE");
			}
		}

		private void OnPlayerDefeat( CharacterStatInteraction pCharacterStatInteraction )
		{
			KillingInteractions.ClaimStreakScore();

			LastCharacter = pCharacterStatInteraction;

			// Without a second chance the character fails at once, and the flag is restored for
			// the next defeat.
			if (!HasSecondChance)
			{
				LastCharacter.FailResurrection();
				HasSecondChance = true;
				return;
			}
			
			var window = UIWindow.GetWindow<ResurrectWindow>();
			// The window handler resolves the choice later using LastCharacter.
			window.DialogSelected += OnResurrectWindowSelected;
			window.OpenWindow();
		}

		private void OnResurrectWindowSelected(UIDialogWindow window, UIDialogOption entry)
		{
			// The handler detaches itself first so reopening the window does not stack handlers.
			window.DialogSelected -= OnResurrectWindowSelected;
						
			switch (entry)
			{
				case UIDialogOption.Reject:
					LastCharacter.FailResurrection();
					break;
				case UIDialogOption.Confirm:
					LastCharacter.Resurrect();
					// A confirmed resurrection uses up the second chance, so the next defeat in
					// this level fails directly.
					HasSecondChance = false;
					break;
			}
		}

		private void LevelEventsOnOnLevelChanging(object sender, EventArgs eventArgs)
		{
			// Closes these windows by name whenever the level changes.
			UIWindow.CloseWindow("Comix");
			UIWindow.CloseWindow("Gear");
			UIWindow.CloseWindow("Mission Complete");
			UIWindow.CloseWindow("Mission Failed");
		}

		private void OnHintEvent(HintTargetType pHintTargetType, CharacterStatInteraction pTargetStats, bool pOnOff)
		{
			// A hint turning off clears the message.
			GuideMessage = pOnOff ? GetGuideMessage(pHintTargetType, pTargetStats) : string.Empty;
		}

		string GetGuideMessage(HintTargetType hintTargetType, CharacterStatInteraction target)
		{
			switch (hintTargetType)
			{
				case HintTargetType.DefendTower:
					// The tower and boss cases read the target's character name; the gate case
					// does not use the target.
					return string.Format("Defend the {0}!",target.characterInfo.CharacterName);
				case HintTargetType.AttackBoss:
					return string.Format("Defeat the {0}!", target.characterInfo.CharacterName);
				case HintTargetType.DestroyDoor:
					return "Destroy the Gate!";
				default:
					return string.Empty;
			}

		}
	}
}
