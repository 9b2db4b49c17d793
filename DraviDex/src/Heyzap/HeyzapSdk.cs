/*
 * Combines separate social and ads implementations behind one IHeyzapSdk: social calls go to
 * Social, banner and interstitial calls go to Ads, and any part not supplied becomes its own
 * logging mock.
 */
namespace Heyzap {
	public class HeyzapSdk : IHeyzap, IHeyzapAds, IHeyzapSdk {
		/// <summary>
		/// The cast selects the IHeyzapSdk overload; a bare null would be ambiguous among the
		/// single-argument constructors.
		/// </summary>
		public HeyzapSdk() : this((IHeyzapSdk)null) {
		}

		public HeyzapSdk(IHeyzapSdk sdk) {
			// One object serves both roles here; with null, each role gets a separate mock.
			Social = sdk ?? new HeyzapMockSdk();
			Ads = sdk ?? new HeyzapMockSdk();
		}

		public HeyzapSdk(IHeyzap social) {
			Social = social ?? new HeyzapMockSdk();
			Ads = new HeyzapMockSdk();
		}

		public HeyzapSdk(IHeyzapAds ads) {
			Social = new HeyzapMockSdk();
			Ads = ads ?? new HeyzapMockSdk();
		}

		public HeyzapSdk(IHeyzap social, IHeyzapAds ads) {
			Social = social ?? new HeyzapMockSdk();
			Ads = ads ?? new HeyzapMockSdk();
		}

		public IHeyzap Social { get; private set; }
		public IHeyzapAds Ads { get; private set; }


        public void Checkin(string message) {
			Social.Checkin(message);
		}

        public void SubmitScore(int playerScore, string displayScore, string level) {
			Social.SubmitScore(playerScore, displayScore, level);
		}

        public void ShowLeaderboards(string level) {
			Social.ShowLeaderboards(level);
		}

        public void ShowBanner(HeyzapPosition position) {
			Ads.ShowBanner(position);
		}

        public void HideBanner() {
			Ads.HideBanner();
		}

        public void Show() {
			Ads.Show();
		}

        public void Hide() {
			Ads.Hide();
		}

        public void Fetch() {
			Ads.Fetch();
		}

        public bool IsAvailable {
			get { return Ads.IsAvailable; }
		}
	}
}
