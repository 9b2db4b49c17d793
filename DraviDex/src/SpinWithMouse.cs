/*
 * Rotates the target, or this transform when none is set, by mouse drags and optionally by a
 * steady spin. Drag deltas turn it in degrees about axisX and axisY. With autospin on, it turns by
 * autoSpinVector degrees per second, but not while the object is pressed.
 */
using UnityEngine;

public class SpinWithMouse : MonoBehaviour
{
    private bool _isDragging;

    public Transform target;

    public bool autospin;
    public Vector3 autoSpinVector = Vector2.zero;
    public Vector3 axisX = new Vector3(1, 0, 0);
    public Vector3 axisY = new Vector3(0, 1, 0);

    public void Awake()
    {
        if (target == null)
        {
            target = transform;
        }

        VALTANIX.UIEventTrace.Get(gameObject).EventTraced += OnTraced;
    }

    public void LateUpdate()
    {
        if (_isDragging || !autospin)
        {
            return;
        }

        Spin(target ?? transform, autoSpinVector*Time.deltaTime);
    }

    public void OnDrag(Vector2 delta)
    {
        var pTarget = target ?? transform;
        Spin(pTarget, delta.x*axisX);
        Spin(pTarget, delta.y*axisY);
    }

    public void Spin(Transform pTarget, Vector3 delta)
    {
        if (pTarget == null)
        {
            return;
        }

        // Multiplying on the right turns about the target's local axes; e.g. a horizontal drag
        // delta of 10 with axisX (1,0,0) turns it 10 degrees about local X.
        pTarget.localRotation *= Quaternion.Euler(delta.x, delta.y, delta.z);
    }

    private void OnTraced(VALTANIX.UIEventTrace sender, VALTANIX.UIEventType eventType)
    {
        switch (eventType)
        {
                case VALTANIX.UIEventType.OnPress:
                _isDragging = sender.IsPressed;
                break;
        }
    }
}
