/*
 * Maps game-side keys to leaderboard IDs and submits or shows scores through the Heyzap facade.
 * The map and format are static per TKey, so HzLeaderboards<string>, which HzLeaderboardsSetup
 * fills, shares nothing with other key types.
 */
using System.Collections.Generic;

using Heyzap;

namespace Heyzap {
    public static class HzLeaderboards<TKey> {
		static readonly Dictionary<TKey, string> mDictionary = new Dictionary<TKey, string>();

		static string mDefaultScoreFormat;
		public static string DefaultScoreFormat {
			get { return mDefaultScoreFormat ?? "{0}"; } 
			set { mDefaultScoreFormat = value; }
		}

		public static void SubmitScore(TKey level, int playerScore, string format = null) {
			var levelID = GetLevelID(level);
			if (string.IsNullOrEmpty(levelID)) {
				// Unregistered keys and keys mapped to an empty ID both land here.
				throw new KeyNotFoundException(string.Format("The leaderbord with key '{0}' not exist.", level));
			}

			if (string.IsNullOrEmpty(format)) {
				format = DefaultScoreFormat;
			}
			
			// Example: format "{0} pts" with 1500 sends display text "1500 pts".
			Heyzap.SubmitScore(playerScore, string.Format(format, playerScore), levelID);
		}

		public static bool TrySubmitScore(TKey level, int playerScore, string format = null) {
			try {
				SubmitScore(level, playerScore, format);
				return true;
			} catch {
				// Every exception lands here, including a FormatException from a bad format
				// string.
				return false;
			}
		}

		public static void ShowLeaderboards(TKey level) {
			// An unknown key passes null here rather than throwing.
			Heyzap.ShowLeaderboards(GetLevelID(level));
		}

		public static void Add(TKey key, string levelID) {
			mDictionary.Add(key, levelID);
		}

		public static string GetLevelID(TKey level) {
			string levelID;
			mDictionary.TryGetValue(level, out levelID);

			return levelID;
		}
	}
}
