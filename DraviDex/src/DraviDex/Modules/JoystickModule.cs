/*
 * Bridges two UI joysticks to a JoystickControl and exposes that control through the kernel.
 * Update copies each assigned stick's offset into the control every frame. It skips a side left
 * null and does nothing when there is no control.
 */
using UnityEngine;
using DraviDex.Controls;
using VALTANIX;
using UNinja;

namespace DraviDex.Modules {
    public class JoystickModule: UNinjaModule {
        [SerializeField]
        private UIJoystick _left;
        [SerializeField]
        private UIJoystick _right;
        [SerializeField]
        private JoystickControl _control;

        public UIJoystick Left {
            get { return _left; }
            set { _left = value; }
        }

        public UIJoystick Right {
            get { return _right; }
            set { _right = value; }
        }

        public JoystickControl Control {
            get { return _control; }
            set { _control = value; }
        }

        public void Update() {
            if(Control == null) {
                return;
            }

            if(Left != null) {
                Control.LeftStick = Left.offset;
            }

            if(Right != null) {
                Control.RightStick = Right.offset;
            }
		}

        public override void Load() {
            // Binds the object Control holds at load time. Assigning Control later changes what
            // Update writes to, but not what the kernel returns.
            Bind<IJoystickControl>().ToConstant(Control);
		}

    }

}
