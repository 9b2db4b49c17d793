// Stand-in for the HUD Text add-on of NGUI (UIFollowTarget): keeps the transform a HUD element follows and
// the cameras that see it (the game camera that draws the target's layer, the UI camera that draws the
// element's layer). Nothing is drawn, so the element is not moved on screen.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;

	public Camera gameCamera;

	public Camera uiCamera;

	public void UpdateCameras()
	{
		gameCamera = target != null ? FindCameraForLayer(target.gameObject.layer) : Camera.main;
		uiCamera = FindCameraForLayer(gameObject.layer);
	}

	private static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
		{
			if ((cam.cullingMask & mask) != 0)
			{
				return cam;
			}
		}
		return null;
	}
}
