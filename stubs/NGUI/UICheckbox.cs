// Stand-in for NGUI 2.x (UICheckbox): keeps its state; a change raises onStateChange and sends
// "OnActivate" (bool) to the components on its object, as NGUI's checkbox does.
using System;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	/// <summary>
	/// State the checkbox wakes with.
	/// </summary>
	public bool startsChecked;

	public Action<bool> onStateChange;

	private bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value)
			{
				return;
			}
			mChecked = value;
			if (onStateChange != null)
			{
				onStateChange(value);
			}
			gameObject.SendMessage("OnActivate", value, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Awake()
	{
		mChecked = startsChecked;
	}
}
