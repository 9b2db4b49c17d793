/*
 * Extension form of UnityTools.SetLayer for calling directly on a GameObject.
 */
using UnityEngine;

namespace BRARIMEX.Utils.Extensions
{
    public static class GameObjectExtensions
    {
        public static void SetLayer(this GameObject target, LayerMask layerMask, bool child = false)
        {
            UnityTools.SetLayer(target, layerMask, child);
        }
    }
}
