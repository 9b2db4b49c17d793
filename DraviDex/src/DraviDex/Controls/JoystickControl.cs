/*
 * Serializable holder for the two analog stick values. Its private backing fields are marked
 * SerializeField so Unity stores them, while the properties give plain read and write access.
 */
using System;
using UnityEngine;

namespace DraviDex.Controls
{
    [Serializable]
    public class JoystickControl : IJoystickControl 
    {
        [SerializeField] private Vector2 _leftStick;
        [SerializeField] private Vector2 _rightStick;

        public Vector2 LeftStick
        {
            get { return _leftStick; }
            set { _leftStick = value; }
        }

        public Vector2 RightStick
        {
            get { return _rightStick; }
            set { _rightStick = value; }
        }
    }
}
