/*
 * Shows a UISlider's value in a label, reformatting once in LateUpdate whenever the value has
 * changed.
 */
using UnityEngine;

namespace VALTANIX {
    [ExecuteInEditMode, RequireComponent(typeof(UISlider))]
	public class UISliderText : MonoBehaviour {
		UISlider _slider;

		public UILabel label;
		public string format = "{0:0} %";
		public bool percents = true;

		public bool isDirty = true;

		public void Awake() {
			if (_slider == null) {
				_slider = GetComponent<UISlider>();
			}

			if (_slider != null) {
				_slider.onValueChange += delegate(float x) { isDirty = true; };
			}
		}

		public void Start() {
			isDirty = true;
		}

		public void LateUpdate() {
			if (isDirty) {
				if (label != null) {
					var value = _slider.sliderValue;
					// With percents on, 0.256 becomes 25.6 and the default format prints "26 %".
					label.text = string.Format(format, percents ? value * 100 : value);
				}
				isDirty = false;
			}
		}
	}
}
