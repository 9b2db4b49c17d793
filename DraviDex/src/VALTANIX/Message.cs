/*
 * Serializable description of a Unity message: which object receives it, the method name, whether
 * it also reaches children, and whether the receiver is activated first.
 */
using System;
using UnityEngine;

namespace VALTANIX {
    [Serializable]
	public class Message {
		public bool enabled;
		public GameObject receiver;
		public bool enableReceiver;
		
		public string function;
		public bool children;
        public SendMessageOptions options = SendMessageOptions.DontRequireReceiver;

		public void Send() {
			Send(receiver);
		}

		public void Send(GameObject pReceiver) {
			if (pReceiver == null || !enabled) {
				return;
			}

			// Activation happens even when no function is set, so a message can serve purely to
			// show an object.
			if (enableReceiver && !NGUITools.GetActive(pReceiver)) {
				NGUITools.SetActive(pReceiver, true);
			}

			if (string.IsNullOrEmpty(function)) {
				return;
			}

			if (children) {
				// The options field says whether a missing handler is an error.
				pReceiver.BroadcastMessage(function, options);
			} else {
				pReceiver.SendMessage(function, options);
			}
		}
	}
}
