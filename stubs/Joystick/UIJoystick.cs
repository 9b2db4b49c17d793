// Stand-in for the NGUI on-screen joystick add-on (UIJoystick): the stick's offset from its centre, set by
// whoever drives the stick (the host, a test).
using UnityEngine;

public class UIJoystick : MonoBehaviour
{
	public Vector2 offset;
}
