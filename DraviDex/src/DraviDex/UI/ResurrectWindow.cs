/*
 * Connects a UIResurrect to this dialog: its Win event selects the confirm entry and its Fail
 * event selects the reject entry.
 */
using VALTANIX;
using BRARIMEX.Utils.Extensions;
using UnityEngine;

namespace DraviDex.UI
{
    public class ResurrectWindow : UIDialogWindow
    {
        public UIResurrect resurrect;

        public override void Awake()
        {
            base.Awake();

            if (resurrect != null)
            {
                resurrect.Win += OnWin;
                resurrect.Fail += Fail;
            }
            else
            {
                // Without a UIResurrect nothing is subscribed, so the window selects no entry on
                // its own; only a log line reports it.
                Debug.Log("UIResurrect is not set on " + this.GetHierarchy());
            }
        }

        private void Fail(UIResurrect sender)
        {
            SelectEntry((int)UIDialogOption.Reject);
        }

        private void OnWin(UIResurrect sender)
        {
            SelectEntry((int)UIDialogOption.Confirm);
        }
    }
}
