/*
 * Extension forms of UnityTools helpers that operate on a component's transform and hierarchy.
 */
using BRARIMEX.Utils;
using UnityEngine;

namespace BRARIMEX.Utils.Extensions
{
    public static class ComponentExtensions
    {
        public static string GetHierarchy(this Component component)
        {
            // Returns the quoted root-to-object path of the component's GameObject.
            return UnityTools.GetHierarchy(component.transform);
        }

        public static T GetComponentUpwards<T>(this Component component) where T : Component
        {
            return UnityTools.GetComponentUpwards<T>(component);
        }
    }
}
