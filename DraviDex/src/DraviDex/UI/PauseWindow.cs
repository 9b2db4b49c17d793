/*
 * A separate window type that adds nothing to UIWindow.
 */
using VALTANIX;
using UnityEngine;

namespace DraviDex.UI
{
    public class PauseWindow : UIWindow
    {
    
    }
}
