/*
 * Switches between menu screens by deactivating the current object and activating another, running
 * each screen's enter or exit hooks and relation messages on the way. One static history stack is
 * shared by every navigator: GoNext pushes the configured back target before moving, and GoBack
 * pops the newest entry and moves there without pushing. UI events reported by UIEventTrace
 * trigger GoNext or GoBack when they match the configured types.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace VALTANIX {
    public class UINavigator : MonoBehaviour {
		[Serializable]
		public class Relation {
			public NavigationEvent eventType;
			public Message message;
		}

		public enum NavigationEvent {
			None, OnEnter, OnExit
		}

		static readonly Stack<GameObject> History = new Stack<GameObject>();

		public static GameObject GetLastPoint() {
			// remove empty references.
			while (History.Count > 0 && History.Peek() == null) {
				History.Pop();
			}

			if (History.Count <= 0) {
				return null;
			}

			return History.Pop();
		}

		static void Move(GameObject from, GameObject to) {
			Move(from, to, null);
		}

		static void Move(GameObject from, GameObject to, GameObject path) {
			if (from == null || to == null) {
				return;
			}

			if (path != null) {
				History.Push(path);
			}

			// The source is deactivated, with its exit hooks, before the destination enters.
			SetActivate(from, false);
			SetActivate(to, true);
		}

		static void SetActivate(GameObject target, bool state) {
			var navigator = target.GetComponent<UINavigator>();
			if (navigator != null) {
				if (state) {
					navigator.ExecuteEnter();
				} else {
					navigator.ExecuteExit();
				}
				// The navigator's root, which defaults to its own object, follows the same state.
				NGUITools.SetActive(navigator.root, state);
			}

			if (NGUITools.GetActive(target) != state) {
				NGUITools.SetActive(target, state);
			}
		}

		public GameObject root;
		public GameObject next;
		public GameObject back;

		public UIEventType nextMenuEvent;
		public UIEventType backMenuEvent;

		public List<Relation> relations = new List<Relation>();

		public void Awake() {
			if (root == null) {
				root = gameObject;
			}
			UIEventTrace.Get(gameObject).EventTraced += new UIEventTrace.EventHandler(OnEventTraced);
		}

		public void GoNext() {
			Move(gameObject, next, back);
		}

		public void GoBack() {
			Move(gameObject, GetLastPoint());
		}

		protected virtual void OnExit() {
		}

		protected virtual void OnEnter() {
		}
		
		void ExecuteEnter() {
			OnEnter();
			foreach (var relation in relations) {
				if (relation.eventType == NavigationEvent.OnEnter) {
					relation.message.Send();
				}
			}
		}

		void ExecuteExit() {
			OnExit();
			foreach (var relation in relations) {
				if (relation.eventType == NavigationEvent.OnExit) {
					relation.message.Send();
				}
			}
		}

		private void OnEventTraced(UIEventTrace sender, UIEventType eventType) {
			if (eventType == UIEventType.None) {
				return;
			}

			if (eventType == nextMenuEvent) {
				GoNext();
			}
			// Not else-if: if both event types match, GoNext runs and then GoBack.
			if (eventType == backMenuEvent) {
				GoBack();
			}
		}
	}
}
