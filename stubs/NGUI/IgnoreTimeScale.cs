// Stand-in for NGUI 2.x (IgnoreTimeScale): base of components that run on unscaled real time, so they keep
// moving while the game is paused through Time.timeScale.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	private float mRealTime;
	private float mRealTimeDelta;

	/// <summary>
	/// Real time (Time.realtimeSinceStartup) at the last UpdateRealTimeDelta or OnEnable.
	/// </summary>
	public float realTime
	{
		get { return mRealTime; }
	}

	/// <summary>
	/// Real seconds between the last two UpdateRealTimeDelta calls; 0 right after OnEnable.
	/// </summary>
	public float realTimeDelta
	{
		get { return mRealTimeDelta; }
	}

	protected virtual void OnEnable()
	{
		mRealTime = Time.realtimeSinceStartup;
		mRealTimeDelta = 0f;
	}

	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		mRealTimeDelta = Mathf.Max(0f, now - mRealTime);
		mRealTime = now;
		return mRealTimeDelta;
	}
}
