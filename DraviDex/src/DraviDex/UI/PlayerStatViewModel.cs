/*
 * Shows one player stat and its next upgrade in a bound UI row. Name and level come from
 * PlayerStat, whose Level changes are followed through a subscription. Price, max state and
 * upgrade text come from the Upgrade stream, where each value is the next upgrade and completion
 * means no upgrades remain. Clicking the buy button raises BuyUpgrade and leaves the purchase
 * itself to the handler.
 */
namespace DraviDex.UI
{
    using System;
    using System.Reactive.Linq;
    using UnityEngine;
    using UniBinding;
    using DraviDex.Data;
    using BRARIMEX;
    using BRARIMEX.Reactive;
    using BRARIMEX.Reactive.Extensions;
    using BRARIMEX.Utils.Extensions;
    using VALTANIX;

    public class PlayerStatViewModel : ViewModel
    {
        private IPlayerStatData _playerStat;
        private IObservable<IStatData> _upgrade;
        /// <summary>
        /// Both handles start as Disposable.Empty, so each setter's first Dispose call needs no
        /// null check; after that each holds the live subscription for the current source.
        /// </summary>
        private IDisposable _statLevelHandle = System.Reactive.Disposables.Disposable.Empty;
        private IDisposable _upgradeHandle = System.Reactive.Disposables.Disposable.Empty;

        private PropertyBind _nameBind;
        private PropertyBind _levelBind;
        private PropertyBind _priceBind;
        private PropertyBind _hasMaxedBind;
        private PropertyBind<string> _description;
        private PropertyBind<string> _upgradeText;
        public GameObject buyButton;

        public PlayerStatViewModel()
        {

        }

        public event EventHandle<PlayerStatViewModel> BuyUpgrade;
       
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description.Set(value);
            }
        } 

        public string UpgradeText
        {
            get
            {
                return _upgradeText;
            }
            set
            {
                _upgradeText.Set(value);
            }
        }     

        public override void Awake()
        {
            // The check runs before base.Awake, so a missing buy button is logged even though
            // Start just skips the click hookup.
            ConsistencyCheck();
            base.Awake();
        }

        public override void Start()
        {
            base.Start();
            if (buyButton != null)
            {
                UIEventTrace.Get(buyButton).EventTraced += OnBuy;
            }
        }

        public IPlayerStatData PlayerStat
        {
            get
            {
                return _playerStat;
            }

            set
            {
                if (value == null)
                {
                    throw new NullReferenceException("Player Stat can't be null.");
                }

                // The field is set before subscribing because OnLevelChanged reads Level back
                // through PlayerStat; disposing the old handle first stops a previous stat from
                // updating this row.
                _playerStat = value;
                _statLevelHandle.Dispose();

                _statLevelHandle = value.OnPropertyChanged(x => x.Level, OnLevelChanged);
               
                _nameBind.Set(value.Name);
                _levelBind.Set(value.Level);
            }
        }

        public IObservable<IStatData> Upgrade
        {
            get
            {
                return _upgrade;
            }

            set
            {
                _upgrade = value;
                _upgradeHandle.Dispose();
                _upgradeHandle = value.Subscribe(OnNextUpgrade, OnCompletedUpgrade);
            }            
        }

        protected override void Setup()
        {
            Bind(ref _nameBind, "Name", null);
            Bind(ref _levelBind, "Level", null);
            Bind(ref _priceBind, "Price", null);
            // HasMaxed starts true, so the row reads as maxed until Upgrade yields its first
            // value.
            Bind(ref _hasMaxedBind, "HasMaxed", true);
            Bind(ref _description, ReactiveTools.PropertyName(() => Description), null);
            Bind(ref _upgradeText, ReactiveTools.PropertyName(() => UpgradeText), null);
        }

        private void ConsistencyCheck()
        {
            if(buyButton == null)
            {
                Debug.LogWarning(string.Format("Buy Button is not set on {0}.", this.GetHierarchy()));
            }        
        }

        private void OnBuy(UIEventTrace sender, UIEventType eventType)
        {
            switch(eventType)
            {
                case UIEventType.OnClick:
                    if(BuyUpgrade != null)
                    {
                        BuyUpgrade(this);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each value from Upgrade is the next purchasable level: it shows that level's price and
        /// description and clears the maxed flag.
        /// </summary>
        private void OnNextUpgrade(IStatData statData)
        { 
            _priceBind.Set(statData.Price);
            _hasMaxedBind.Set(false);
            UpgradeText = statData.Description;
        }

        private void OnCompletedUpgrade()
        {
            // Completion means no further upgrade exists: the row switches to maxed and the
            // upgrade text is cleared, while the last price stays bound.
            _hasMaxedBind.Set(true);
            UpgradeText = null;
        }

        private void OnLevelChanged()
        {
            _levelBind.Set(PlayerStat.Level);
        }      
    }
}
