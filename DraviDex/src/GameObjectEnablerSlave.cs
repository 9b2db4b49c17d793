/*
 * Trap slave that shows or hides its game object. At level start the object takes the opposite of
 * its mode: Enable starts hidden and Disable starts shown. When the master fires, ExecutrTrap
 * applies the mode itself. The LevelStarting handler is attached in Awake and removed in
 * OnDestroy, so it stays attached while the object is inactive.
 */
using System;
using UnityEngine;

public class GameObjectEnablerSlave : AbstractTrapSlave
{
    public EnableMode enableMode;

    private void Awake()
    {
        LevelEvents.LevelStarting += LevelEventsOnLevelStarting;
    }

    protected override void Start()
    {
        base.Start();
        // The object hides itself once linked to its master and is then set by mode when the
        // level starts.
        gameObject.SetActive(false);
    }

    private void LevelEventsOnLevelStarting(object sender, EventArgs eventArgs)
    {
        switch (enableMode)
        {
            case EnableMode.Enable:
                gameObject.SetActive(false);
                break;
            case EnableMode.Disable:
                gameObject.SetActive(true);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public override void ExecutrTrap()
    {
        switch (enableMode)
        {
            case EnableMode.Enable:
                gameObject.SetActive(true);
                break;
            case EnableMode.Disable:
                gameObject.SetActive(false);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnDestroy()
    {
        LevelEvents.LevelStarting -= LevelEventsOnLevelStarting;
    }

    public enum EnableMode
    {
        Enable,
        Disable
    }
}
