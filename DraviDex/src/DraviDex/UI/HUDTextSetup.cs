/*
 * Copies the prefabs and font set in the inspector into static properties, where UICreatureText
 * reads the prefabs in its own Awake. A null field leaves the earlier static value in place
 * instead of clearing it.
 */
using UnityEngine;

namespace DraviDex.UI
{
    public class HUDTextSetup : MonoBehaviour
    {
        public UIFont defaultFont;
        public GameObject playerText;
        public GameObject zombieText;

        public static UIFont DefaultFont { get; set; }
        public static GameObject PlayerTextPrefab { get; set; }
        public static GameObject ZombieTextPrefab { get; set; }

        public void Awake()
        {
            if (playerText != null)
            {
                PlayerTextPrefab = playerText;
            }

            if (zombieText != null)
            {
                ZombieTextPrefab = zombieText;
            }

            if (defaultFont != null)
            {
                DefaultFont = defaultFont;
            }
        }
    }
}
