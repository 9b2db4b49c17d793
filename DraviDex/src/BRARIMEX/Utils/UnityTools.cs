using UnityEngine;

namespace BRARIMEX.Utils
{
    #region Summary
    /// <summary>
    /// A part of Utility route library for Unity framework.
    /// </summary>
    #endregion
    public static class UnityTools
    {
        /// <summary>
        /// Builds the path by prepending each parent's name while climbing to the root. Example:
        /// Leaf under Child under Root gives "\"Root/Child/Leaf\"", with the quotes included.
        /// </summary>
        public static string GetHierarchy(Transform transform)
        {
            string hierarchy = transform.name;

            while(transform.parent != null)
            {
                transform = transform.parent.transform;
                hierarchy = string.Format("{0}/{1}", transform.name, hierarchy); 
            }

            return string.Format("\"{0}\"", hierarchy);
        }

        /// <summary>
        /// Change instance layer.
        /// </summary>
        public static void SetLayer(GameObject target, LayerMask layer, bool child = false)
        {
            // LayerMask converts implicitly to its int value, and that value is assigned as the
            // layer.
            target.layer = layer;

            if (!child)
                return;

            Transform parent = target.transform;

            // Recurses with child set to true, so the whole subtree below target is changed, not
            // only direct children.
            foreach (Transform element in parent)
                SetLayer(element.gameObject, layer, true);
        }

        public static T GetComponentUpwards<T>(Component component) where T : Component
        {
            // A null component returns null instead of throwing.
            if (component == null) return null;

            T target = component.GetComponent<T>();

            if (target == null)
            {
                // Climbs parent by parent and stops at the first match or at the root, so the
                // nearest ancestor's component wins.
                for (var transform = component.transform.parent; transform != null && target == null; transform = transform.parent)
                {
                    target = transform.gameObject.GetComponent<T>();
                }
            }

            return target;
        }
    }
}
