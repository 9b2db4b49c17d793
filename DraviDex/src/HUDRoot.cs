/*
 * Publishes the last awakened HUDRoot and its GameObject statically, where pooled HUD texts are
 * parented and run their coroutines.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/HUD Root")]
public class HUDRoot : MonoBehaviour
{
    public static GameObject GameObject { get; set; }
    public static HUDRoot Behaviour { get; set; }

    public void Awake()
    {
        GameObject = gameObject;
        Behaviour = this;
    }
}
