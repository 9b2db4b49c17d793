/*
 * Scrolls a clipped NGUI panel so one child of root sits at the panel's center. The move is
 * instant or sprung by SpringPanel depending on springStrength, and when it finishes the
 * onRepositioned message goes to its receiver or, with lastReceiver set, to the chosen child.
 */
using UnityEngine;

namespace VALTANIX {
    [AddComponentMenu("VALTANIX/Control/Panel Centering")]
	public class UIPanelCenter : MonoBehaviour {
		UIPanel mPanel;
		UIDraggablePanel mDraggablePanel;
		
		public Transform root;

		public bool repositionNow;
		public Transform lastClosest;
		public bool lastReceiver;

		public float springStrength = 8.0f;

		public Message onRepositioned = new Message { function = "OnRepositioned" };
		
		
		public void Awake() {
			onRepositioned.SetDefaultReceiver(gameObject);

			mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			if (mPanel != null) {
				mDraggablePanel = mPanel.GetComponent<UIDraggablePanel>();
			}

			if (root == null) {
				root = transform;
			}

			if (mPanel == null) {
				Debug.LogWarning("UIPanel is not found on: " + NGUITools.GetHierarchy(gameObject));
			}
		}

		public void Update() {
			if (!repositionNow) {
				return;
			}

			// The flag is cleared first, so one request repositions once.
			repositionNow = false;
			Reposition();
		}

		public void Reposition() {
			Reposition(GetClosest());
		}

		public void Reposition(Transform target) {
			if (target == null) {
				return;
			}

			lastClosest = target;
			Reposition(target.position);
		}

		public void Reposition(Vector3 point) {
			if (mPanel == null) {
				return;
			}
			
			var panel = mPanel.transform;

			var center = panel.InverseTransformPoint(mPanel.GetCenterPoint());
			var closest = panel.InverseTransformPoint(point);
			// Both points are in panel-local space; e.g. center (0,0,0) and child at (120,-40,0)
			// give delta (-120,40,0).
			var delta = center - closest;

			// Handle scrollview axis sets.
			if (mDraggablePanel != null) {
				var scale = mDraggablePanel.scale;

				// A non-positive scale marks an axis the draggable panel cannot scroll, so that
				// component is dropped: with scale (1,0,0) the delta above becomes (-120,0,0).
				if (scale.x <= 0) {
					delta.x = 0;
				}
				if (scale.y <= 0) {
					delta.y = 0;
				}
				if (scale.z <= 0) {
					delta.z = 0;
				}
			}
			
			MovePanel(delta);
		}

		public Transform GetClosest() {
			Transform closest = null;
			var sqrDistance = float.MaxValue;

			if (root == null) {
				root = transform;
			}

			var center = mPanel.GetCenterPoint();

			foreach (Transform item in root) {
				// get square magnitude
				var value = Vector3.SqrMagnitude(center - item.position);

				// Compares squared distances, enough for ordering; ties keep the first child, and
				// with no children the result is null, which Reposition ignores.
				if (value >= sqrDistance) {
					continue;
				}

				sqrDistance = value;
				closest = item;
			}
			
			return closest;
		}

		private void MovePanel(Vector3 delta) {
			if (springStrength <= 0) {
				if (mDraggablePanel != null) {
					mDraggablePanel.MoveRelative(delta);
				} else {
					MoveRelative(delta);
				}
				OnRepositioned();
			} else {
				var pos = mPanel.transform.localPosition + delta;
				SpringPanel.Begin(mPanel.gameObject, pos, springStrength).onFinished += OnRepositioned;
			}
		}

		public void MoveRelative (Vector3 delta) {
			Transform t = mPanel.transform;
			t.localPosition += delta;

			Vector4 cr = mPanel.clipRange;
			// The clip range moves opposite to the content, so the visible window stays fixed
			// while the children shift.
			cr.x -= delta.x;
			cr.y -= delta.y;
			mPanel.clipRange = cr;
		}

		void OnRepositioned() {
			if (onRepositioned == null) {
				return;
			}
			
			if (lastReceiver) {
				onRepositioned.Send(lastClosest.gameObject);
			} else {
				onRepositioned.Send();
			}
		}
	}
}
