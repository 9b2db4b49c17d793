/*
 * Fills a message's receiver only when none is set, so a receiver chosen in the inspector is kept;
 * null messages are ignored.
 */
namespace VALTANIX {
    using UnityEngine;

    public static class MessageExtensions {
		public static void SetDefaultReceiver(this Message target, GameObject gameObject) {
			if (target == null) {
				return;
			}
			if (target.receiver == null) {
				target.receiver = gameObject;
			}
		}
	}
}
