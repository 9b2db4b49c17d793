// Stand-in for the Camera Path asset's animator (CameraPathBezierAnimator): play, pause and seek along the
// path. No path is drawn or followed here; the animator keeps its play state and position.
using UnityEngine;

public class CameraPathBezierAnimator : MonoBehaviour
{
	private bool mPlaying;
	private float mPercentage;

	public bool isPlaying
	{
		get { return mPlaying; }
	}

	public void Play()
	{
		mPlaying = true;
	}

	public void Pause()
	{
		mPlaying = false;
	}

	/// <summary>
	/// Moves to a point of the path, 0 being its start and 1 its end.
	/// </summary>
	public void Seek(float value)
	{
		mPercentage = Mathf.Clamp01(value);
	}
}
