/*
 * Runs a window action when UIEventTrace reports the configured event on this object, using the
 * assigned window or else the one found by windowName.
 */
using UnityEngine;

namespace VALTANIX {
    public class UIWindowControl : MonoBehaviour {
		public UIEventType eventType;
		public WindowAction action;
		public string windowName;
		public UIWindow window;

		public virtual void Awake() {
			UIEventTrace.Get(gameObject).EventTraced += new UIEventTrace.EventHandler(OnEventTraced);
		}
		
		private void OnEventTraced(UIEventTrace sender, UIEventType pEventType) {
			if (pEventType == UIEventType.None) {
				return;
			}

			if (eventType != pEventType) {
				return;
			}

			ExecuteAction(window ?? UIWindow.GetWindow(windowName), action);
		}

		private static void ExecuteAction(UIWindow pWindow, WindowAction pAction) {
			// With no matching window the action is skipped.
			if (pWindow != null) {
				pWindow.ExecuteAction(pAction);
			}
		}
	}
}
