/*
 * Implements every SDK call by writing it and its arguments to the Unity log; Heyzap and HeyzapSdk
 * fall back to it wherever no real implementation is supplied.
 */
using UnityEngine;

namespace Heyzap {
	internal class HeyzapMockSdk : IHeyzap, IHeyzapAds, IHeyzapSdk {
        public void Checkin(string message) {
			Debug.Log("Heyzap: Checkin -> Message = " + message);
		}

        public void SubmitScore(int playerScore, string displayScore, string level) {
			Debug.Log("Heyzap: Submit Score -> PlayerScore = " + playerScore + " DispalyScore = " + displayScore + " Level = " + level);
		}

        public void ShowLeaderboards(string level) {
			Debug.Log("Heyzap: Show Leaderboards -> Level = " + level);
		}

        public void ShowBanner(HeyzapPosition position) {
			Debug.Log("Heyzap: Show Banner -> Position = " + position);
		}

        public void HideBanner() {
			Debug.Log("Heyzap: Hide Banner");
		}

        public void Show() {
			Debug.Log("Heyzap: Show Interstitial");
		}

        public void Hide() {
			Debug.Log("Heyzap: Hide Interstitial");
		}

        public void Fetch() {
			Debug.Log("Heyzap: Fetch Interstitial");
		}

        public bool IsAvailable {
			// Always false, so code that checks availability first treats no interstitial as
			// ready.
			get { return false; }
		}
	}
}
