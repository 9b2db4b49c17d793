/*
 * Backs one row of a skin list. It mirrors an ISkinData into bindable properties and works out the
 * button's text, color and click action from the purchase, equip, lock and balance state. The
 * Skin, PlayerStuff and Equipment setters subscribe to changes in their sources and mark the row
 * dirty. OnDirty then recomputes the button text and tweens its color. A click raises Buy for an
 * unpurchased skin; otherwise it toggles whether the equipment holds this skin. The balance check
 * reads PlayerStuff, so PlayerStuff must be set before an unowned, unequipped skin is redrawn.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using DraviDex.Data;
using DraviDex.Player;
using VALTANIX;
using BRARIMEX;
using BRARIMEX.Payments;
using BRARIMEX.Reactive;
using BRARIMEX.Reactive.Extensions;
using BRARIMEX.Utils.Extensions;
using UniBinding;
using UnityEngine;
	
namespace DraviDex.UI
{
	#pragma warning disable 169, 414
	
public class SkinViewModel : ViewModel
{
	#region Variables

	/// <summary>
	/// Bindable backing fields; the constructor's Bind calls register each one under its property's
	/// name.
	/// </summary>
	private readonly PropertyBind<string> mName;
	private readonly PropertyBind<string> mSpriteName;
	private readonly PropertyBind<string> mButtonText;
	private readonly PropertyBind<string> mDescription;
	private readonly PropertyBind<string> mEffectDescription;
	private readonly PropertyBind<bool> mIsLocked;
	private readonly PropertyBind<int> mUnlockPrice;
	private readonly PropertyBind<int> mUnlockScore;
	/// <summary>
	/// Assigning a new subscription to a SerialDisposable disposes the old one, so each source
	/// keeps only one live subscription after it is reassigned.
	/// </summary>
	private readonly SerialDisposable mEquipmentHandle;
	private readonly SerialDisposable mCreditsHandle;
	/// <summary>
	/// Not readonly, because the Skin setter disposes this set and replaces it.
	/// </summary>
	private CompositeDisposable mSkinHandle;
		
	private ISkinData _skin;
	private IPlayerEquipment _equipment;
	private IPlayerStuff _playerStuff;
	public GameObject button;
	public GameObject background;
	/// <summary>
	/// Tween targets for the equipped and unaffordable states; the constructor gives them green and
	/// red.
	/// </summary>
	public Color equiped;
	public Color expensive;
		
	#endregion
		
	#region Constructor

	public SkinViewModel()
	{
		mEquipmentHandle = new SerialDisposable();
		mCreditsHandle = new SerialDisposable();
		mSkinHandle = new CompositeDisposable();

		equiped = Color.green;
		expensive = Color.red;

		Bind(ref mName, ReactiveTools.PropertyName(() => Name));
		Bind(ref mSpriteName, ReactiveTools.PropertyName(() => SpriteName));
		Bind(ref mButtonText, ReactiveTools.PropertyName(() => ButtonText));
		Bind(ref mDescription, ReactiveTools.PropertyName(() => Description));
		Bind(ref mEffectDescription, ReactiveTools.PropertyName(() => EffectDescription));
		// The value-type bindings start from explicit defaults (false, 0); the string bindings
		// take none.
		Bind(ref mIsLocked, ReactiveTools.PropertyName(() => IsLocked), false);
		Bind(ref mUnlockPrice, ReactiveTools.PropertyName(() => UnlockPrice), 0);
		Bind(ref mUnlockScore, ReactiveTools.PropertyName(() => UnlockScore), 0);
	}

	#endregion
		
	#region Events

	/// <summary>
	/// OnButtonAction raises this without a null check, so a handler must be attached before an
	/// unpurchased row is clicked.
	/// </summary>
	public event EventHandle<SkinViewModel> Buy;

	/// <summary>
	/// Unlock raises this only while IsLocked is true; having no subscriber is allowed.
	/// </summary>
	public event EventHandle<SkinViewModel> Unlocking;
	#endregion

	#region Properties

	public string Name
	{
		get { return mName; }
		set { mName.Set(value); }
	}

	public string Description
	{
		get { return mDescription; }
		set { mDescription.Set(value); }
	}

	public string EffectDescription
	{
		get { return mEffectDescription; }
		set { mEffectDescription.Set(value); }
	}

	public string SpriteName
	{
		get { return mSpriteName; }
		set { mSpriteName.Set(value); }
	}

	public string ButtonText
	{
		get { return mButtonText; }
		set { mButtonText.Set(value); }
	}

	public ISkinData Skin
	{
		get { return _skin; }
		set
		{
			// Null is rejected because the setter reads the skin's fields straight away.
			if (value == null) { throw new NullReferenceException("Skin can't be null!"); }

			_skin = value;
			// The values are copied before subscribing, so the bindings show the new skin even if
			// no change event follows.
			Name = value.Name;
			SpriteName = value.SpriteName;
			Description = value.Description;
			EffectDescription = value.EffectDescription;
			UnlockScore = value.UnlockScore;
			UnlockPrice = value.UnlockPrice;
			IsLocked = value.IsLocked;

			// The old skin's subscriptions are disposed first, so a previously shown skin can't
			// mark this row dirty.
			mSkinHandle.Dispose();
			// A purchase change redraws the button; a lock or unlock change only refreshes
			// IsLocked from the skin.
			mSkinHandle = new CompositeDisposable
			{
				value.OnPropertyChanged(x => x.IsPurchased, SetDirty),
				value.OnPropertyChanged(x => x.IsLocked, x => IsLocked = x.IsLocked),
				value.OnPropertyChanged(x => x.Unlocked, x => IsLocked = x.IsLocked),
			};

			SetDirty();
		}
	}

	public IPlayerStuff PlayerStuff
	{
		get { return _playerStuff; }
		set
		{
			if (value == null) { throw new NullReferenceException("PlayerStuff can't be null."); }

			// Assigning the same instance again does nothing, so the subscriptions are not
			// rebuilt.
			if (ReferenceEquals(value, _playerStuff)) { return; }

			_playerStuff = value;
			// Goes through the Equipment setter, which subscribes to changes of the equipped skin.
			Equipment = value.Equipment;

			// Balance changes trigger a redraw, so the price color follows what the player can
			// afford.
			mCreditsHandle.Disposable = value.Account.OnPropertyChanged(x => x.Balance, SetDirty);

			SetDirty();
		}
	}

	public IPlayerEquipment Equipment
	{
		get { return _equipment; }
		set
		{
			if (value == null) { throw new NullReferenceException("Equipment can't be null."); }

			_equipment = value;

			// A change of the equipped skin redraws this row too, so the old row stops reading
			// "Active" when another skin is equipped.
			mEquipmentHandle.Disposable = value
				.OnPropertyChanged(x => x.Skin, SetDirty);

			SetDirty();
		}
	}

	public bool IsPurchased
	{
		get { return Skin != null && Skin.IsPurchased; }
	}

	public bool IsEquiped
	{
		// A row with no skin yet counts as not equipped.
		get { return Equipment != null && Skin != null && Skin.Equals(Equipment.Skin); }
	}

	public bool IsLocked
	{
		get { return mIsLocked; }
		set { mIsLocked.Set(value); }
	}

	public int UnlockPrice
	{
		get { return mUnlockPrice; }
		set { mUnlockPrice.Set(value); }
	}

	public int UnlockScore
	{
		get { return mUnlockScore; }
		set { mUnlockScore.Set(value); }
	}

	#endregion

	#region Methods

	public override void Start()
	{
		base.Start();

		// Only logs a warning; without a button the row still renders but no click handler is
		// attached.
		ConsistencyCheck();

		if (button != null)
		{
			UIEventTrace.Get(button).EventTraced += OnButtonTraced;
		}

		SetDirty();
	}

	public void Equip()
	{
		if (Equipment != null)
		{
			// Setting Equipment.Skin raises its change event, which redraws each row subscribed
			// through its Equipment setter.
			Equipment.Skin = Skin;
		}
	}

	public void Unequip()
	{
		if (Equipment != null)
		{
			Equipment.Skin = null;
		}
	}

	public void Unlock()
	{
		// Nothing is raised for a skin that is already unlocked.
		if (!IsLocked){ return; }

		if (Unlocking != null){Unlocking(this);}
	}

	public void SetButtonColor(Color color)
	{
		// Play color tween
		if (background != null)
		{
			// Half-second eased tween on the background; without a background the color is not
			// changed.
			var tween = TweenColor.Begin(background, 0.5f, color);

			tween.method = UITweener.Method.EaseInOut;
		}
	}

	protected override void OnDirty()
	{
		base.OnDirty();

		RefreshButtonText();
		RefreshButtonColor();
	}

	#endregion
		
	#region Helper Methods

	private void RefreshButtonText()
	{
		ButtonText = GetButtonText();
	}

	/// <summary>
	/// Example: a skin priced 300 that is neither purchased nor equipped tweens to expensive with a
	/// balance of 250, but stays white with 300, because the test is strictly "less than".
	/// </summary>
	private void RefreshButtonColor()
	{
		// Order matters: equipped wins over purchased, and only unpurchased looks are compared
		// with the balance, once the row has its skin; PlayerStuff must be set by then.
		if (IsEquiped) { SetButtonColor(equiped); }
		else if (IsPurchased) { SetButtonColor(Color.white); }
		else if (Skin != null && PlayerStuff.Account.Balance < Skin.Price){SetButtonColor(expensive); }
		else {SetButtonColor(Color.white); }
	}

	private string GetButtonText()
	{
		// Purchased rows read "Active" or "Equip". Other rows show the price in invariant culture,
		// so 1500 prints as "1500" under any locale, or "N/A" before a skin is set.
		return IsPurchased ? (IsEquiped ? "Active" : "Equip") : (Skin != null ? Skin.Price.ToString(System.Globalization.CultureInfo.InvariantCulture) : "N/A");
	}

	private void ConsistencyCheck()
	{
		if (button == null)
		{
			Debug.LogWarning(string.Format("Button is not set on {0}.", this.GetHierarchy()));
		}
	}

	private void OnButtonAction()
	{
		// Purchase is checked first, so an unpurchased skin can't be equipped from the row.
		if (!IsPurchased)
		{
			Buy(this);
		}
		else if (IsEquiped)
		{
			// Clicking the active skin unequips it, leaving Equipment.Skin null.
			Unequip();
		}
		else
		{
			Equip();
		}
	}

	private void OnButtonTraced(UIEventTrace sender, UIEventType eventType)
	{
		switch (eventType)
		{
			// Only clicks act; other traced event types are ignored.
			case UIEventType.OnClick:
				{
					OnButtonAction();
				}
				break;
		}
	}

	#endregion
}
	
}
