/*
 * Drives one weapon entry in a shop list by copying the weapon's display fields into bound
 * properties and showing one button whose text and colour reflect whether the weapon is bought,
 * equipped or unaffordable. Three sources feed it: Weapon, PlayerStuff (balance and scores) and
 * Equipment (primary and secondary slots). Each keeps its subscriptions in its own
 * CompositeDisposable, replaced when that source changes. Subscriptions that affect the button
 * call SetDirty, and OnDirty rebuilds the text and colour. A click buys, equips or unequips, and
 * buying and unlocking are raised as events for outside code.
 */
namespace DraviDex.UI
{
    using System;
    using System.Globalization;
    using System.Reactive.Disposables;
    using UnityEngine;
    using UniBinding;
    using DraviDex.Data;
    using DraviDex.Player;
    using BRARIMEX;
    using BRARIMEX.Payments;
    using BRARIMEX.Reactive;
    using BRARIMEX.Reactive.Extensions;
    using BRARIMEX.Utils;
    using BRARIMEX.Utils.Extensions;
    using VALTANIX;

    public class PlayerWeaponViewModel : ViewModel
    {      
        #region Private Members

        /// <summary>
        /// These fields are readonly, so the constructor is the only place Bind can receive them by
        /// ref.
        /// </summary>
        private readonly PropertyBind<string> mName;
        private readonly PropertyBind<string> mSpriteName;
        private readonly PropertyBind<string> mButtonText;
        private readonly PropertyBind<string> mDescription;
        private readonly PropertyBind<bool> mIsLocked;
        private readonly PropertyBind<int> mUnlockScore;
        private readonly PropertyBind<int> mUnlockPrice;
        private readonly PropertyBind<float> mAttackRate;
        /// <summary>
        /// One handle per source, so replacing PlayerStuff, Equipment or Weapon drops only that
        /// source's subscriptions.
        /// </summary>
        private CompositeDisposable _stuffHandle;
        private CompositeDisposable _weaponHandle;
        private CompositeDisposable _equipmentHandle;
        private IWeaponData _weapon;
        private IPlayerEquipment _equipment;
        private IPlayerStuff _playerStuff;

        #endregion
        #region Public Members

        public GameObject button;
        public GameObject background;

        /// <summary>
        /// Background colours for an equipped weapon and for one the player cannot afford; the
        /// constructor sets them to green and red.
        /// </summary>
        public Color equiped;
        public Color expensive;

        #endregion

        public PlayerWeaponViewModel()
        {
            _stuffHandle = new CompositeDisposable();
            _weaponHandle = new CompositeDisposable();
            _equipmentHandle = new CompositeDisposable();

            equiped = Color.green;
            expensive = Color.red;

            Bind(ref mName, ReactiveTools.PropertyName(() => Name), null);
            Bind(ref mSpriteName, ReactiveTools.PropertyName(() => SpriteName), null);
            Bind(ref mButtonText, ReactiveTools.PropertyName(() => ButtonText), null);
            Bind(ref mDescription, ReactiveTools.PropertyName(() => Description), null);
            Bind(ref mIsLocked, ReactiveTools.PropertyName(() => IsLocked), false);
            Bind(ref mUnlockScore, ReactiveTools.PropertyName(() => UnlockScore), 0);
            Bind(ref mUnlockPrice, ReactiveTools.PropertyName(() => UnlockPrice), 0);
            Bind(ref mAttackRate, ReactiveTools.PropertyName(() => AttackRate), 0.0f);
        }

        public event EventHandle<PlayerWeaponViewModel> Buy;

        public event EventHandle<PlayerWeaponViewModel> Unlocking;

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName.Set(value);
            }
        }

        public string SpriteName
        {
            get
            {
                return mSpriteName;
            }
            set
            {
                mSpriteName.Set(value);
            }
        }

        public string ButtonText
        {
            get
            {
                return mButtonText;
            }
            set
            {
                mButtonText.Set(value);
            }
        }

        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                mDescription.Set(value);
            }
        }

        public bool IsLocked
        {
            get
            {
                return mIsLocked;
            }
            set
            {
                mIsLocked.Set(value);
            }
        }

        public int UnlockScore
        {
            get
            {
                return mUnlockScore;
            }
            set
            {
                mUnlockScore.Set(value);
            }
        }

        public int UnlockPrice
        {
            get
            {
                return mUnlockPrice;
            }
            set
            {
                mUnlockPrice.Set(value);
            }
        }

        public float AttackRate
        {
            get
            {
                return mAttackRate;
            }
            set
            {
                mAttackRate.Set(value);
            }
        }
        #region Player Stuff

        public IPlayerStuff PlayerStuff
        {
            get
            {
                return _playerStuff;
            }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("PlayerStuff can't be null.");
                }

                // Do not reassign.
                if (value == _playerStuff)
                {
                    return;
                }

                _playerStuff = value;

                // Assigning Equipment runs its own setter, which subscribes to the slots. The
                // scores are then checked at once, so IsLocked is right before any change arrives.
                Equipment = value.Equipment;
                OnScoreChanged(value);

                // Balance changes only affect the button colour, so they just mark the view dirty,
                // while score changes recompute IsLocked.
                _stuffHandle.Dispose();
                _stuffHandle = new CompositeDisposable(
                    value.Account.OnPropertyChanged(x => x.Balance, SetDirty),
                    value.OnPropertyChanged(x => x.Scores, OnScoreChanged));

                SetDirty();
            }
        }

        #endregion
        #region Player Equipment


        public IPlayerEquipment Equipment
        {
            get
            {
                return _equipment;
            }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("Equipment can't be null.");
                }

                // Do not reassign.
                if (value == _equipment)
                {
                    return;
                }

                _equipment = value;

                _equipmentHandle.Dispose();
                _equipmentHandle = new CompositeDisposable(
                    value.OnPropertyChanged(x => x.PrimaryWeapon, SetDirty),
                    value.OnPropertyChanged(x => x.SecondaryWeapon, SetDirty));

                SetDirty();
            }
        }

        #endregion
        #region Weapon

        public IWeaponData Weapon
        {
            get
            {
                return _weapon;
            }
            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("Weapon can't be null.");
                }

                // Do not reassign the same thing.
                if (value == _weapon)
                {
                    return;
                }

                _weapon = value;

                // UnlockScore must be set before OnScoreChanged runs, because that method compares
                // scores against the bound UnlockScore. Its result overrides the IsLocked copied
                // just above.
                Name = Weapon.Name;
                SpriteName = Weapon.SpriteName;
                Description = Weapon.Description;
                IsLocked = Weapon.IsLocked;
                UnlockScore = Weapon.UnlockScore;
                UnlockPrice = Weapon.UnlockPrice;
                AttackRate = Weapon.AttackRate;
                OnScoreChanged(PlayerStuff);

                _weaponHandle.Dispose();
                // After the first load, the IsLocked and Unlocked subscriptions copy the weapon's
                // IsLocked straight into the view without the score check from OnScoreChanged;
                // purchase changes only mark the view dirty.
                _weaponHandle = new CompositeDisposable(
                    value.OnPropertyChanged(x => x.IsPurchased, SetDirty),
                    value.OnPropertyChanged(x => x.IsLocked, x => IsLocked = x.IsLocked),
                    value.OnPropertyChanged(x => x.Unlocked, x => IsLocked = x.IsLocked));

                SetDirty();
            }
        }

        public bool IsPurchased
        {
            get
            {
                // False while no weapon is assigned, so GetButtonText and OnButtonAction treat an
                // empty entry as not purchased.
                return Weapon != null && Weapon.IsPurchased;
            }
        }

        #endregion
        #region Read-Only Properties

        public bool IsEquiped
        {
            get
            {
                return IsPrimary || IsSecondary;
            }
        }

        public bool IsPrimary
        {
            get
            {
                // Compares references. With Weapon still null and an empty primary slot, both
                // sides are null and this returns true; IsSecondary behaves the same way.
                return Equipment != null && Equipment.PrimaryWeapon == Weapon;
            }
        }

        public bool IsSecondary
        {
            get
            {
                return Equipment != null && Equipment.SecondaryWeapon == Weapon;
            }
        }

        /// <summary>
        /// HasPrimary and HasSecondary report whether a slot is filled, whichever weapon is in it.
        /// </summary>
        public bool HasPrimary
        {
            get
            {
                return Equipment != null && Equipment.PrimaryWeapon != null;
            }
        }

        public bool HasSecondary
        {
            get
            {
                return Equipment != null && Equipment.SecondaryWeapon != null;
            }
        }

        #endregion

        public override void Start()
        {
            base.Start();
            // The closing SetDirty paints the initial text and colour even if no source has been
            // assigned yet.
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
                // The second argument selects equip (true) or unequip (false); Equip and Unequip
                // do nothing until Equipment is set.
                Equipment.EquipWeapon(Weapon, true);
            }
        }

        public void Unequip()
        {
            if (Equipment != null)
            {
                Equipment.EquipWeapon(Weapon, false);
            }
        }

        public void Unlock()
        {
            // Unlocking is raised only for a locked weapon. This method does not clear IsLocked;
            // that happens only through the weapon's IsLocked or Unlocked notifications or a score
            // change.
            if (!IsLocked)
            {
                return;
            }

            if (Unlocking != null)
            {
                Unlocking(this);
            }
        }

        public void SetButtonColor(Color color)
        {
            if(background != null)
            {
                // Fades the background to the colour over half a second with ease-in-out; with no
                // background set, the call does nothing.
                var tweener = TweenColor.Begin(background, 0.5f, color);
                tweener.method = UITweener.Method.EaseInOut;
            }
        }
        #region Protected Methods

        protected override void OnDirty()
        {
            base.OnDirty();
            // Every dirty mark from the three sources ends here, so text and colour are recomputed
            // from current state rather than from the change that triggered them.
            RefreshButtonText();
            RefreshButtonColor();
        }

        #endregion
        #region Refresh

        private void RefreshButtonText()
        {
            ButtonText = GetButtonText();
        }

        /// <summary>
        /// The order of checks matters: an equipped weapon is green even when purchased, and only
        /// an unpurchased weapon is checked against the balance. That check waits for PlayerStuff,
        /// and reads Weapon without a null check.
        /// </summary>
        private void RefreshButtonColor()
        {
            if(IsEquiped)
            {
                SetButtonColor(equiped);
            }
            else if(IsPurchased)
            {
                SetButtonColor(Color.white);
            }
            else if(PlayerStuff != null && PlayerStuff.Account.Balance < Weapon.Price)
            {
                SetButtonColor(expensive);
            }
            else
            {
                SetButtonColor(Color.white);
            }
        }

        private string GetButtonText()
        {
            // For example, an unbought weapon priced 1500 shows "1500", formatted with the
            // invariant culture so the label does not depend on the device locale; with no weapon
            // it shows "N/A".
            if (!IsPurchased)
            {
                return Weapon != null ? Weapon.Price.ToString(CultureInfo.InvariantCulture) : "N/A";
            }

            // A bought weapon reads "Equip" when it is in neither slot, otherwise "First" or
            // "Second"; "Error" cannot be reached because IsEquiped is exactly IsPrimary or
            // IsSecondary.
            return !IsEquiped ? "Equip" : IsPrimary ? "First" : IsSecondary ? "Second" : "Error";
        }

        #endregion
        #region Consistency Check

        private void ConsistencyCheck()
        {
            if (button == null)
            {
                Debug.LogWarning(string.Format("Button is not set on {0}.", this.GetHierarchy()));
            }
        }

        #endregion

        #region Event Handles

        private void OnButtonAction()
        {
            // The branches mirror GetButtonText: a price label buys, a slot label unequips and
            // "Equip" equips.
            if (!IsPurchased)
            {
                Buy(this);
            }
            else if (IsEquiped)
            {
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
                // Only clicks act; other traced event types fall through the switch.
                case UIEventType.OnClick:
                    OnButtonAction();
                    break;
            }
        }

        #endregion
        #region Private Methods

        private void OnScoreChanged(IPlayerStuff playerStuff)
        {
            // The early returns let the PlayerStuff and Weapon setters call this in either order,
            // and whichever is assigned second does the real work.
            if (playerStuff == null)
            {
                return;
            }

            if (Weapon == null)
            {
                return;
            }

            // Locked only while the weapon's own flag is set and the score is below the threshold.
            // For example, UnlockScore 500 with Scores 320 stays locked, and Scores 500 unlocks
            // the view; the weapon's flag itself is unchanged.
            IsLocked = Weapon.IsLocked && playerStuff.Scores < UnlockScore;
        }

        #endregion
    }
}
