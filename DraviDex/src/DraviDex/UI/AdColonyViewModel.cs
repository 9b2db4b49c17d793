/*
 * Offers rewarded video ads and pays their reward into the player's account. Start registers the
 * result callback and configures the ad service with the version code, app ID and one zone. Offer
 * shows a video when that zone has one ready. OnDirty reads IsAvailable from the zone, and both
 * Offer and every result call SetDirty. A successful result deposits the reported amount as gold.
 */
using UniBinding;
using UnityEngine;
using DraviDex.Finances;
using Ninject;
using UNinja;
using DraviDex.Player;
using BRARIMEX.Payments;
using BRARIMEX.Reactive;
using System;

namespace DraviDex.UI
{
    /// <summary>
    /// With this attribute, Unity also runs the component's callbacks, including Start and with it
    /// Configure, in the editor outside play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class AdColonyViewModel : ViewModel
    {
        private const string AppID = "YOUR_ADCOLONY_APP_ID";

        private const string V4VCKey = "YOUR_ADCOLONY_V4VC_KEY";

        private const string Zone = "YOUR_ADCOLONY_ZONE_ID";

        private readonly PropertyBind<bool> mIsAvailable;

        public string versionCode;

        public bool updateVersionCode;

        public AdColonyViewModel()
        {
            this.versionCode = "1.0";

            this.Bind(ref this.mIsAvailable, ReactiveTools.PropertyName(() => this.IsAvailable), true);
        }

        public bool IsAvailable
        {
            get { return (bool)this.mIsAvailable; }
            set { this.mIsAvailable.Set(value); }
        }

        public override void Start()
        {
            base.Start();

            AdColony.OnV4VCResult = OnV4VCResult;
            AdColony.Configure(this.versionCode, AppID, new string[] { Zone });
        }

        public void Offer()
        {
            if (!AdColony.IsV4VCAvailable(Zone))
            {
                Debug.Log("Video Not Available");
            }
            else
            {
                AdColony.ShowV4VC(false, Zone);
            }

            // Marked dirty whether or not a video was shown, so availability is read again either
            // way.
            this.SetDirty();
        }

        protected override void OnDirty()
        {
            base.OnDirty();

            this.IsAvailable = AdColony.IsV4VCAvailable(Zone);
        }

        private void OnV4VCResult(bool success, string pName, int amount)
        {
            // Runs before the failure check, so availability is refreshed even after a failed
            // video.
            this.SetDirty();

            if (!success)
            {
                Debug.Log("Failed V4VC");
                return;
            }

            // The account is resolved from the service locator when the reward arrives. A missing
            // player or account throws, and nothing is deposited.
            IPlayerStuff stuff = UKernel.Locator.Get<IPlayerStuff>();

            if (stuff == null)
            {
                throw new NullReferenceException("Cant find player stuff.");
            }

            IPaymentAccount account = stuff.Account;

            if (account == null)
            {
                throw new NullReferenceException("Cant find player account.");
            }

            account.ExecutePayment(new Payment(new Gold(amount), PaymentOperation.Deposit));
        }

        public void Update()
        {
        }

        public override void OnEnable()
        {
            
        }
    }
}
