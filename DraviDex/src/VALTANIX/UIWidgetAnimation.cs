/*
 * Drives a widget's color from the color field every frame, so animating that field animates the
 * widget, and on disable restores the color the widget had when this component was enabled.
 */
namespace VALTANIX {
    using UnityEngine;

    [ExecuteInEditMode]
	public class UIWidgetAnimation : MonoBehaviour {
		Color _color;
		
		public UIWidget widget;
		public Color color = Color.white;
		public bool revertChanges = true;


		public virtual void Awake() {
			if (widget == null) {
				widget = GetComponent<UIWidget>();
			}

			if (widget == null) {
				return;
			}

			// Starts the field at the widget's current color, so enabling causes no jump.
			color = widget.color;
		}

		public virtual void OnEnable() {
			if (widget == null) {
				enabled = false;
			} else {
				_color = widget.color;
			}
		}

		public virtual void OnDisable() {
			if (revertChanges) {
				Revert();
			}
		}

		public virtual void Update() {
			if (widget == null) {
				return;
			}

			widget.color = color;
		}

		public virtual void Revert() {
			if (widget == null) {
				return;
			}

			widget.color = _color;
		}
	}
}
