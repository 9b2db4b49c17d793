/*
 * Lifecycle calls and NGUI messages each map to UIEventType values that OnTraced raises one by one
 * through EventTraced, and Get gives each object one shared trace, attached on first request.
 */
using UnityEngine;

namespace VALTANIX {

    /// <summary>
    /// Raises EventTraced for each NGUI message its object receives. A bool message is raised twice:
    /// first as its plain type, then as its True or False type.
    /// </summary>
    public class UIEventTrace : MonoBehaviour {
        public delegate void EventHandler(UIEventTrace sender, UIEventType eventType);

        public event EventHandler EventTraced;

        /// <summary>
        /// The state of the last OnPress.
        /// </summary>
        public bool IsPressed { get; private set; }

        /// <summary>
        /// Reuses an existing component, so repeated calls never stack traces on one object.
        /// </summary>
        public static UIEventTrace Get(GameObject go) {
            UIEventTrace trace = go.GetComponent<UIEventTrace>();
            if (trace == null)
                trace = go.AddComponent<UIEventTrace>();
            return trace;
        }

        /// <summary>
        /// Start runs once, so handlers added after it never see OnStart.
        /// </summary>
        public void Start() { OnTraced(UIEventType.OnStart); }
        public void OnEnable() { OnTraced(UIEventType.OnEnable); }
        public void OnDisable() { OnTraced(UIEventType.OnDisable); }
        public void OnClick() { OnTraced(UIEventType.OnClick); }
        public void OnDoubleClick() { OnTraced(UIEventType.OnDoubleClick); }
        public void OnHover(bool isOver) { OnTraced(UIEventType.OnHover, isOver ? UIEventType.OnHoverTrue : UIEventType.OnHoverFalse); }
        public void OnSelect(bool selected) { OnTraced(UIEventType.OnSelect, selected ? UIEventType.OnSelectTrue : UIEventType.OnSelectFalse); }
        public void OnActivate(bool isActive) { OnTraced(UIEventType.OnActivate, isActive ? UIEventType.OnActivateTrue : UIEventType.OnActivateFalse); }
        /// <summary>
        /// The drag delta is dropped; only OnDrag is raised.
        /// </summary>
        public void OnDrag(Vector2 delta) { OnTraced(UIEventType.OnDrag); }

        public void OnPress(bool isPressed) {
            // Set before raising, so handlers reading IsPressed see the new state.
            IsPressed = isPressed;
            OnTraced(UIEventType.OnPress, isPressed ? UIEventType.OnPressTrue : UIEventType.OnPressFalse);
        }

        private void OnTraced(params UIEventType[] eventTypes) {
            foreach (UIEventType eventType in eventTypes) {
                // Read on each pass, so a handler that unsubscribes on OnPress does not get the
                // OnPressTrue that follows.
                if (EventTraced != null)
                    EventTraced(this, eventType);
            }
        }
    }
}
