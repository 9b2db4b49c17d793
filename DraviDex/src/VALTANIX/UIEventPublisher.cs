/*
 * Each handler tags its message with a UIEventType, and Publish turns that type back into a method
 * name with GetFunctionName, then sends it to the receivers in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VALTANIX {

    /// <summary>
    /// Passes the NGUI messages its object receives on to every receiver, with the same argument.
    /// </summary>
    public class UIEventPublisher : MonoBehaviour {
        /// <summary>
        /// Null or destroyed entries are skipped, not removed.
        /// </summary>
        public List<GameObject> receivers = new List<GameObject>();

        /// <summary>
        /// Click messages carry no argument, so null is sent on.
        /// </summary>
        public void OnClick() { Publish(UIEventType.OnClick, null); }
        public void OnDoubleClick() { Publish(UIEventType.OnDoubleClick, null); }
        public void OnHover(bool isOver) { Publish(UIEventType.OnHover, isOver); }
        public void OnPress(bool isPressed) { Publish(UIEventType.OnPress, isPressed); }
        public void OnSelect(bool selected) { Publish(UIEventType.OnSelect, selected); }
        public void OnActivate(bool isActive) { Publish(UIEventType.OnActivate, isActive); }
        public void OnDrag(Vector2 delta) { Publish(UIEventType.OnDrag, delta); }

        private void Publish(UIEventType eventType, object value) {
            string function = eventType.GetFunctionName();
            foreach (GameObject receiver in receivers) {
                // DontRequireReceiver lets a receiver without a matching method ignore the message
                // instead of logging an error.
                if (receiver != null)
                    receiver.SendMessage(function, value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
