/*
 * Bridges the social and ads calls to two Java helper classes through Unity's AndroidJavaClass,
 * forwarding each C# call as a static Java call with matching arguments. Both class handles are
 * created lazily on first use and kept in static fields, so every instance shares them;
 * constructing an instance starts both helpers with the given flags.
 */
namespace Heyzap.Android {
    using System.Globalization;
	using UnityEngine;

	public class HeyzapAndroidSdk : IHeyzap, IHeyzapAds, IHeyzapSdk {
		static AndroidJavaClass mSocial;
		static AndroidJavaClass mAds;
		
		public HeyzapAndroidSdk() : this(HeyzapFlags.None, HeyzapAdsFlags.None) { }
		public HeyzapAndroidSdk(HeyzapAdsFlags adsFlags) : this(HeyzapFlags.None, adsFlags) { }
		public HeyzapAndroidSdk(HeyzapFlags socialFlags) : this(socialFlags, HeyzapAdsFlags.None) { }

		public HeyzapAndroidSdk(HeyzapFlags socialFlags, HeyzapAdsFlags adsFlags) {

			// Flags go across as their integer values, and the social helper starts before the ads
			// helper.
			Social.CallStatic("start", (int)socialFlags);
			Ads.CallStatic("start", (int)adsFlags);
		}

		protected static AndroidJavaClass Social {
			get {
				if (mSocial == null) {
					mSocial = new AndroidJavaClass("com.heyzap.sdk.UnityHelper");
				}
				return mSocial;
			}
		}

		protected static AndroidJavaClass Ads {
			get {
				if (mAds == null) {
					mAds = new AndroidJavaClass("com.heyzap.sdk.ads.UnityHelper");
				}
				return mAds;
			}
		}

        public void Checkin(string message) {
			Social.CallStatic("checkin", message);
		}

        public void SubmitScore(int playerScore, string displayScore, string level) {
			// The score is sent as invariant-culture text, so the digits don't depend on the
			// device locale.
			Social.CallStatic("submitScore", playerScore.ToString(CultureInfo.InvariantCulture), displayScore, level);
		}

        public void ShowLeaderboards(string level) {
			// Null or empty picks the parameterless Java overload.
			if (string.IsNullOrEmpty(level)) {
				Social.CallStatic("showLeaderboards");
			} else {
				Social.CallStatic("showLeaderboards", level);
			}
		}

        public void ShowBanner(HeyzapPosition position) {
			// TextPosition throws for anything but Top or Bottom, before the Java call is made.
			Ads.CallStatic("showBanner", position.TextPosition(), "default");
		}

        public void HideBanner() {
			Ads.CallStatic("hideBanner");
		}

        public void Show() {
			Ads.CallStatic("showInterstitial", "default");
		}

        public void Hide() {
			Ads.CallStatic("hideInterstitial");
		}

        public void Fetch() {
			Ads.CallStatic("fetchInterstitial");
		}

        public bool IsAvailable {
			get { return Ads.CallStatic<bool>("isInterstitialAvailable"); }
		}
	}
}
