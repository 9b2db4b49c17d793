using UnityEngine;

/// <summary>
/// Lets outside code steer an NPC through a target and pause it for a time given in seconds.
/// </summary>
public interface INpcMovable
{
    #region Public Methods
    /// <summary>
    /// Just sets target on default position for this movable object.
    /// Movable object itself can decide how to interprete this information
    /// </summary>
    /// <param name="pTarget">Target on default position</param>
    void SetTarget(Transform pTarget);

    /// <summary>
    /// Stops movement for specified amount of time
    /// </summary>
    /// <param name="pSeconds">How long to stop</param>
    void SetMovementPause(float pSeconds);
    #endregion
}
