using UnityEngine;

using DraviDex.Data;
using DraviDex.DataSources;

using Behave.Runtime;
using Ninject;
using Behave.Infrastructure;

namespace DraviDex.Debuging
{
    [ExecuteInEditMode]
    public class AdminConsole : MonoBehaviour
    {
        /// <summary>
        /// Each call flips enableGUI, turning the debug GUI on or off.
        /// </summary>
        public void SwitchGUI()
        {
            enableGUI = !enableGUI;
        }

        public bool enableGUI = false;
    }
}
