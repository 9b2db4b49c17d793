/*
 * Shows or hides a target object through OnActivate, Activate, Deactivate or Reverse, with
 * OnActivate optionally inverted, and refreshes the enclosing UIPanel after each change. With echo
 * set it mirrors its own enable state onto the target; otherwise, on enable, it copies the state
 * of a UICheckbox on the same object.
 */
using UnityEngine;

namespace VALTANIX {
    [AddComponentMenu("VALTANIX/Control/Controlled Object")]
	public class UIControlledObject : MonoBehaviour {
		protected UICheckbox mCheckbox;

		public GameObject target;
		public bool inverse = false;
		public bool echo = false;
		public bool initialState = true;

		public void Awake() {
			if (target == null) {
				target = gameObject;
			}
			mCheckbox = GetComponent<UICheckbox>();
			NGUITools.SetActive(target, initialState);
		}

		public void Start() {
		}
		
		public void OnEnable() {
			if (echo) {
				OnActivate(true);
			} else if (mCheckbox != null) {
				OnActivate(mCheckbox.isChecked);
			}
		}
		
		public void OnDisable() {
			if (echo) {
				OnActivate(false);
			}
		}

		public void Activate() {
			SetState(true);
		}

		public void Deactivate() {
			SetState(false);
		}

		public void Reverse() {
			// Toggles the target's current state directly, ignoring inverse.
			SetState(!NGUITools.GetActive(target));
		}

		public void OnActivate(bool isActive) {
			SetState(inverse ? !isActive : isActive);
		}

		public void SetState(bool state) {
			if (target == null) { 
				return;
			}
			NGUITools.SetActive(target, state);
			
			// force refresh for add objects
			var panel = NGUITools.FindInParents<UIPanel>(target);
			if (panel != null) {
				panel.Refresh();
			}
		}
	}
}
