/*
 * Defines the arrow contract: ActivateArrow makes an arrow follow one transform and point toward a
 * target, DeactivateArrow turns it off; ArrowSetup stores an arrow's serialized state and last
 * target.
 */
using UnityEngine;

[System.Serializable]
public class ArrowSetup
{
    [SerializeField] public BaseHintArrow hintArrow;
    [SerializeField] public HintArrowState hintArrowState;
    [SerializeField] public Transform lastTarget;
    [SerializeField] public float lastTimerTimeToLive;

    public enum HintArrowState
    {
        Off, Activated, WaitingForTarget
    }
}

public abstract class BaseHintArrow : MonoBehaviour
{
    public abstract void ActivateArrow(Transform pFollowTransform, Transform pTarget);
    public abstract void DeactivateArrow();
}
