// Stand-in for NGUI 2.x tweens (UITweener, TweenColor): a tween runs on real time over its duration,
// eased by its method, then disables itself. TweenColor moves its widget's color to the target color.
using UnityEngine;

public abstract class UITweener : IgnoreTimeScale
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut
	}

	public Method method = Method.Linear;

	public float duration = 1f;

	private float mFactor;

	protected void Restart()
	{
		mFactor = 0f;
	}

	public void Update()
	{
		float delta = UpdateRealTimeDelta();
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + delta / duration) : 1f;
		OnUpdate(Sample(mFactor));
		if (mFactor >= 1f)
		{
			enabled = false;
		}
	}

	private float Sample(float factor)
	{
		switch (method)
		{
			case Method.EaseIn:
				return 1f - Mathf.Cos(factor * Mathf.PI * 0.5f);
			case Method.EaseOut:
				return Mathf.Sin(factor * Mathf.PI * 0.5f);
			case Method.EaseInOut:
				return factor - Mathf.Sin(factor * Mathf.PI * 2f) / (Mathf.PI * 2f);
			default:
				return factor;
		}
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	private UIWidget mWidget;

	private UIWidget Widget
	{
		get
		{
			if (mWidget == null)
			{
				mWidget = GetComponent<UIWidget>();
			}
			return mWidget;
		}
	}

	/// <summary>
	/// Color of the widget on this object (white when there is none).
	/// </summary>
	public Color color
	{
		get { return Widget != null ? Widget.color : Color.white; }
		set
		{
			if (Widget != null)
			{
				Widget.color = value;
			}
		}
	}

	protected override void OnUpdate(float factor)
	{
		color = Color.Lerp(from, to, factor);
	}

	/// <summary>
	/// Tweens the widget on go from its current color to color over duration seconds.
	/// </summary>
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = go.GetComponent<TweenColor>();
		if (comp == null)
		{
			comp = go.AddComponent<TweenColor>();
		}
		comp.from = comp.color;
		comp.to = color;
		comp.duration = duration;
		comp.Restart();
		comp.enabled = true;

		if (duration <= 0f)
		{
			comp.color = color;
			comp.enabled = false;
		}
		return comp;
	}
}
