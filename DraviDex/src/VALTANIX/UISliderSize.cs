/*
 * Sizes a UISlider's full length from a background transform's scale minus an offset, also in the
 * editor. The resize runs on the slider's first value change, on a chosen UIEventTrace event
 * during play, or once when _resizeNow is ticked.
 */
using UnityEngine;

namespace VALTANIX {
    [RequireComponent(typeof(UISlider)), ExecuteInEditMode]
	public class UISliderSize : MonoBehaviour {
		UISlider _slider;
		bool _hasFirstChange;

		[SerializeField]private bool _resizeNow;

		public Transform background;
		public Vector2 offset = new Vector2(2,2);
		public bool updateOnFirstChange = true;
		public UIEventType eventType = UIEventType.OnStart;

		public void Awake() {
			_slider = GetComponent<UISlider>();
			
			// Refresh when changed.
			if (_slider != null) {
				_slider.onValueChange += OnValueChange;
			}

			// Refresh scene changed.
			if (Application.isPlaying) {
				UIEventTrace.Get(gameObject).EventTraced += OnEventTraced;
			}
		}

		public void OnEnable() {
		}

		public void Update() {
			if (_resizeNow) {
				_resizeNow = false;
				UpdateSize();
			}
		}
		
		public void UpdateSize() {
			if (background == null) {
				return;
			}

			var backgroundScale = background.localScale;
			// Example: background scale (200,20) and offset (2,2) give a full size of (198,18).
			var sliderSize = new Vector2(backgroundScale.x - offset.x, backgroundScale.y - offset.y);

			// Update size.
			_slider.fullSize = sliderSize;
		}

		private void OnEventTraced(UIEventTrace sender, UIEventType pEventType) {
			if (pEventType == eventType) {
				UpdateSize();
			}
		}

		void OnValueChange(float val) {
			// Only the first change resizes, and only when updateOnFirstChange is set.
			if (_hasFirstChange || !updateOnFirstChange) {
				return;
			}
			_hasFirstChange = true;
			UpdateSize();
		}
	}
}
