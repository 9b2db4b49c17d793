/*
 * Rotates a label through the strings in buffer, one per delay, for as long as the component stays
 * enabled.
 */
namespace VALTANIX {
    using System;
    using System.Collections.Generic;
    using System.Collections;

    using UnityEngine;

    using Object = UnityEngine.Object;

    public class UICycleText : MonoBehaviour {
		public UILabel label;
		public List<string> buffer = new List<string>();

		public float secondsDelay = .5f;

		public void Awake() {
			if (label == null) {
				label = GetComponent<UILabel>();
			}
		}

		public void OnEnable() {
			StartCoroutine(CycleTextCoroutine());
		}
		
		IEnumerator CycleTextCoroutine() {
			var i = 0;
			while (enabled) {
				YieldInstruction mYield;
				// A zero or negative delay advances once per frame.
				if (secondsDelay <= 0) {
					mYield = new WaitForEndOfFrame();
				} else {
					mYield = new WaitForSeconds(secondsDelay);
				}

				if (label != null && buffer.Count > 0) {
					// Wraps the index and keeps it valid if buffer shrank: with three entries, i
					// runs 0, 1, 2, then 3 % 3 gives 0.
					i %= buffer.Count;

					// set new text
					label.text = buffer[i++];
				}

				yield return mYield;
			}
		}
	}
}
