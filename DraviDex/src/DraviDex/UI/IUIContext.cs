/*
 * Gives read-only values for the interface: player and tower health, score, and both joystick
 * positions.
 */
using UnityEngine;


namespace DraviDex.UI
{
    public interface IUIContext
    {
        float PlayerHP { get; }

        float TowerHP { get; }

        int PlayerScore { get; }

        Vector2 LeftJoystickPosition { get; }

        Vector2 RightJoystickPosition { get; }
    }
}
