/*
 * A separate dialog window type that adds nothing to UIDialogWindow.
 */
using VALTANIX;

namespace DraviDex.UI
{
    public class MissionFailedWindow : UIDialogWindow
    {
    
    }
}
