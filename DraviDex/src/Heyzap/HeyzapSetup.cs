/*
 * Installs the Android Heyzap bridge as the global SDK when its object wakes, and, when displayGUI
 * is set, draws a small immediate-mode test panel for submitting scores, checking in and showing
 * ads.
 */
using UnityEngine;
using Heyzap;

namespace Heyzap {
    public class HeyzapSetup : MonoBehaviour {
		public bool displayGUI = false;

		string _playerScore = "1000";
		string _levelID = "XXX";

		public void Awake() {
			Heyzap.SDK = new global::Heyzap.Android.HeyzapAndroidSdk();
		}

		public void OnGUI() {
			if (!displayGUI) {
				return;
			}

			GUILayout.BeginHorizontal();
			GUILayout.Label("Score"); _playerScore = GUILayout.TextField(_playerScore, GUILayout.Width(200));
			GUILayout.Label("ID"); _levelID = GUILayout.TextField(_levelID, GUILayout.Width(200));
			if (GUILayout.Button("Submit Score")) {
				// int.Parse throws FormatException on non-numeric text; the raw text doubles as
				// the display score.
				Heyzap.SubmitScore(int.Parse(_playerScore), _playerScore, _levelID);
			}
			GUILayout.EndHorizontal();

			if (GUILayout.Button("Check in!")) {
				Heyzap.Checkin();
			}
			
			if (GUILayout.Button("Show Interim")) {
				Heyzap.Show();
			}
			
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Show Banner")) {
				Heyzap.ShowBanner(HeyzapPosition.Top);
			}
			if (GUILayout.Button("Hide Banner")) {
				Heyzap.HideBanner();
			}
			GUILayout.EndHorizontal();
		}
	}
}
