/*
 * A dialog window type with no members of its own; MissionCompleteWindow looks it up by this type.
 */
using VALTANIX;

namespace DraviDex.UI
{
    public class DescriptionWindow : UIDialogWindow
    {
        
    }
}
