// Stand-in for NGUI 2.x panels (UIPanel, UIDraggablePanel, SpringPanel): a panel keeps its clip range;
// a draggable panel and a spring move the panel's transform and shift the clip range the opposite way,
// so the content moves inside a clip window that stays in place.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// Clip area in the panel's local space: centre (x, y) and size (z, w).
	/// </summary>
	public Vector4 clipRange;

	/// <summary>
	/// World position of the centre of the clip area.
	/// </summary>
	public Vector3 GetCenterPoint()
	{
		return transform.TransformPoint(new Vector3(clipRange.x, clipRange.y, 0f));
	}

	/// <summary>
	/// Rebuilds the panel's draw buffers. Nothing is drawn here, so there is nothing to rebuild.
	/// </summary>
	public void Refresh()
	{
	}

	internal void Shift(Vector3 delta)
	{
		transform.localPosition += delta;
		Vector4 cr = clipRange;
		cr.x -= delta.x;
		cr.y -= delta.y;
		clipRange = cr;
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>
	/// Axes the panel can be dragged along: a component of 0 locks that axis.
	/// </summary>
	public Vector3 scale = new Vector3(1f, 1f, 0f);

	public void MoveRelative(Vector3 relative)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.Shift(relative);
		}
		else
		{
			transform.localPosition += relative;
		}
	}
}

/// <summary>
/// Springs a panel to a local position on real time: each frame it covers a share of the remaining way
/// that grows with strength, snaps when closer than a hundredth of a unit, then stops and raises onFinished.
/// </summary>
public class SpringPanel : IgnoreTimeScale
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;

	public float strength = 10f;

	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	public void Update()
	{
		float delta = UpdateRealTimeDelta();
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * delta));
		bool done = (after - target).sqrMagnitude < 0.0001f;
		if (done)
		{
			after = target;
		}

		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.Shift(after - before);
		}
		else
		{
			transform.localPosition = after;
		}

		if (done)
		{
			enabled = false;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}
