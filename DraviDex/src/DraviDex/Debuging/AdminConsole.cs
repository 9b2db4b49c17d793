/*
 * Unity component, also run in edit mode, whose SwitchGUI flips the public enableGUI flag.
 */
using UnityEngine;

using DraviDex.Data;

using Ninject;

namespace DraviDex.Debuging
{
    [ExecuteInEditMode]
    public class AdminConsole : MonoBehaviour
    {
        public void SwitchGUI()
        {
            enableGUI = !enableGUI;
        }

        public bool enableGUI = false;
    }
}
