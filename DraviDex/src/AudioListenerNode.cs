/*
 * Keeps one AudioListener in static state that scene objects can carry. Move reparents it under a
 * target, and creates a listener object first when none is registered. A node with overtake set
 * pulls the listener onto itself when enabled.
 */
using UnityEngine;

public class AudioListenerNode : MonoBehaviour
{
    private static AudioListener mListener;

    public static Transform Transform { get; private set; }

    public static AudioListener Listener
    {
        get
        {
            return mListener;
        }
        private set
        {
            mListener = value;
            Transform = mListener != null ? mListener.transform : null;
        }
    }

    public static void Move(Transform to)
    {
        if (Listener == null)
        {
            GameObject go = new GameObject("[Audio Listener]");
            Listener = go.AddComponent<AudioListener>();
            Transform = go.transform;
        }

        Transform.parent = to;
        Transform.localScale = Vector3.zero;
        Transform.localPosition = Vector3.zero;
        Transform.localRotation = Quaternion.identity;
    }

    public static void Move(GameObject to)
    {
        Move(to.transform);
    }

    public bool overtake;

    public void Awake()
    {
        // Only the first Awake that finds a listener on its object registers it; later nodes leave
        // the shared one in place.
        if (Listener == null)
            Listener = GetComponent<AudioListener>();
    }

    public void OnEnable()
    {
        if (overtake)
            Move(transform);
    }
}
