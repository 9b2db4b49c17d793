/*
 * Destroys its own GameObject Time seconds after Start, using Unity's delayed Destroy.
 */
using UnityEngine;

public class DestroyTimed : MonoBehaviour
{
    public float Time;

    void Start()
    {
        Destroy(gameObject, Time);
    }

    void Update()
    {
    }
}
