/*
 * Base MonoBehaviour with a helper that builds the object's quoted path through the scene
 * hierarchy.
 */
using BRARIMEX;
using UnityEngine;

namespace UNinja
{
    public class UNinjaBehaviour : MonoBehaviour
    {
        #region Methods

        protected string GetHierarchy()
        {
            Transform parent = transform;
            string hierarchy = parent.name;

            while (parent.parent != null)
            {
                // next
                parent = parent.parent;
                // Each ancestor is prepended, so an object Hand under Arm under Root yields
                // "Root/Arm/Hand", quotes included.
                hierarchy = parent.name + "/" + hierarchy;
            }

            return "\"" + hierarchy + "\"";
        }
        #endregion
    }
}
