/*
 * Shows or hides a target game object from a bound value, turning the value into a bool and
 * optionally inverting it. Awake falls back to this object as the target, runs base setup, then
 * passes initialState to SetPropertyValue. Activation walks down the hierarchy to switch on
 * inactive children, while deactivation turns off only the target itself.
 */
using UnityEngine;

namespace UniBinding
{
    public class ControlledView : View
    {
        #region Public Fields
        /// <summary>
        /// Object to show or hide; if left null, Awake sets it to this game object.
        /// </summary>
        public GameObject target;
        /// <summary>
        /// When true, a true value hides the target and false shows it.
        /// </summary>
        public bool invert = false;
        public bool initialState = true;
        #endregion

        #region Public Methods
        /// <summary>
        /// The target fallback comes first, so the initial value is applied to a real object.
        /// </summary>
        public override void Awake()
        {
            if (target == null)
            {
                target = gameObject;
            }
            base.Awake();

            SetPropertyValue(initialState, true);
        }

        protected override void OnViewChanged(object value)
        {
            // This can happen if the object is disabled on the stage.
            if (target == null)
            {
                return;
            }

            bool active = false;

            // Convert.ToBoolean accepts bools, numbers with non-zero as true, and the strings true
            // or false in any case; null gives false. Other values throw and fall back to an
            // equality check with true, so "yes" ends as false.
            try
            {
                active = System.Convert.ToBoolean(value);
            }
            catch
            {
                active = object.Equals(value, true);
            }
            finally
            {
                // Being in finally, the target is updated even after a failed conversion;
                // inversion is applied last.
                SetActive(target, invert ? !active : active);
            }
        }

        /// <summary>
        /// Only activation recurses into children; deactivation touches the target alone.
        /// </summary>
        private static void SetActive( GameObject go, bool state)
        {
            if (state)
            {
                Activate(go.transform);
            }
            else
            {
                Deactivate(go.transform);
            }
        }

        private static void SetActiveSelf( GameObject go, bool state )
        {
            go.SetActive(state);
        }

        private static void Activate( Transform t )
        {
            SetActiveSelf(t.gameObject, true);

            // Stop processing if any children are active,
            // because it will have already processed the subtree.
            for (int i = 0, imax = t.GetChildCount(); i < imax; ++i)
            {
                Transform child = t.GetChild(i);
                // One active child is enough to stop: with children A inactive and B active, A
                // stays off.
                if (child.gameObject.activeSelf) return;
            }

            // Reached only when every child is inactive; each child is activated and repeats the
            // same check one level down.
            for (int i = 0, imax = t.GetChildCount(); i < imax; ++i)
            {
                Transform child = t.GetChild(i);
                Activate(child);
            }
        }

        /// <summary>
        /// Turning off the object hides its whole subtree while the children keep their own
        /// activeSelf flags, which is what the child check in Activate reads later.
        /// </summary>
        private static void Deactivate( Transform t )
        {
            SetActiveSelf(t.gameObject, false);
        }
        #endregion
    }
}
