// Stand-in for NGUI 2.x (UISlider): keeps its value, 0 to 1, and raises onValueChange when it changes.
using System;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField]
	private float rawValue;

	/// <summary>
	/// Full size of the slider's foreground, in pixels.
	/// </summary>
	public Vector2 fullSize = Vector2.zero;

	public Action<float> onValueChange;

	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (val == rawValue)
			{
				return;
			}
			rawValue = val;
			if (onValueChange != null)
			{
				onValueChange(val);
			}
		}
	}
}
