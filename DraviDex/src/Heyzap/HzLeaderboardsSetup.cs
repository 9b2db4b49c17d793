/*
 * Registers inspector-edited key and ID pairs into HzLeaderboards<string> on Awake; since that map
 * is static, a key already added earlier makes Dictionary.Add throw.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Heyzap {
    public class HzLeaderboardsSetup : MonoBehaviour {
		[Serializable]
		public class Pair {
			public string key;
			public string id;
		}

		public List<Pair> leaderboards = new List<Pair>();

		public void Awake() {
			foreach (var item in leaderboards) {
				HzLeaderboards<string>.Add(item.key, item.id);
			}
		}

	}
}
