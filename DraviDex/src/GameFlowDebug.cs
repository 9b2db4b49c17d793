/*
 * Every frame, sets the game flow's pause state to the inspector flag. Setting a state that is
 * already in place does nothing, so a pause made elsewhere is undone while the flag is false.
 */
using BRARIMEX;
using UnityEngine;

public class GameFlowDebug : GameFlow
{
    #region Fields
    public bool pause;
    #endregion


    // -----------------------
    #region Methods
    public override void OnPause(bool isPaused)
    {
        base.OnPause(isPaused);
    }
    #endregion


    // -----------------------
    #region Unity-Callbacks
    public void Update()
    {
        IsPaused = pause;
    }
    #endregion
}
