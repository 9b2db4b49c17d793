/*
 * Gives the positions of two analog sticks as 2D vectors.
 */
using UnityEngine;


namespace DraviDex.Controls
{
    public interface IJoystickControl
    {
        Vector2 LeftStick { get; }
        Vector2 RightStick { get; }
    }
}
