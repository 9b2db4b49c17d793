/*
 * Static entry point that forwards every call to whichever IHeyzapSdk is installed in SDK;
 * HeyzapSetup installs the Android one in Awake.
 */
namespace Heyzap {
    public static class Heyzap {
		static readonly IHeyzapSdk MockSdk = new HeyzapMockSdk();
		static IHeyzapSdk mSDK;

		public static IHeyzapSdk SDK {
			// If SDK is unset or set to null, calls fall back to the shared mock, which only logs.
			get { return mSDK ?? MockSdk; }
			set { mSDK = value; }
		}

		public static void Checkin() {
			// Uses the parameterless extension, which sends an empty message.
			SDK.Checkin();
		}

		public static void Checkin(string message) {
			SDK.Checkin(message);
		}

		public static void SubmitScore(int playerScore, string displayScore, string level) {
			SDK.SubmitScore(playerScore, displayScore, level);
		}

		public static void ShowLeaderboards(string level = null) {
			SDK.ShowLeaderboards(level);
		}

		public static void ShowBanner(HeyzapPosition position) {
			SDK.ShowBanner(position);
		}

		public static void HideBanner() {
			SDK.HideBanner();
		}

		public static void Show() {
			SDK.Show();
		}

		public static void Hide() {
			SDK.Hide();
		}

		public static void Fetch() {
			SDK.Fetch();
		}

		public static bool IsAvailable {
			get {
				return SDK.IsAvailable;
			}
		}
	}
}
