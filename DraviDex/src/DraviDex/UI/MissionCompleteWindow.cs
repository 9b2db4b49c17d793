/*
 * A mission-complete dialog that shows a star rating as a row of checkboxes and opens the shared
 * DescriptionWindow with fixed text explaining each bonus.
 */
using System.Collections.Generic;
using VALTANIX;
 

namespace DraviDex.UI
{
    public class MissionCompleteWindow : UIDialogWindow
    {
        /// <summary>
        /// Serialized, so a star count set in the inspector is kept; it starts at 1.
        /// </summary>
        [UnityEngine.SerializeField]
        private int _stars = 1;
        public List<UICheckbox> checkboxes = new List<UICheckbox>();

        public int Stars
        {
            get
            {
                return _stars;
            }
            set
            {
                // An unchanged value skips SetDirty, so the checkboxes are refreshed only on a
                // real change.
                if (value == _stars)
                    return;

                _stars = value;
                SetDirty();
            }
        }

        protected override void OnDirty()
        {
            base.OnDirty();

            // Checks the first Stars boxes: with Stars 2 and three boxes, boxes 0 and 1 are
            // checked and box 2 is cleared.
            for (int i = 0; i < checkboxes.Count;i++ )
                checkboxes[i].isChecked = Stars > i;
        }

        public void DisplayHealthWindow()
        {
            DescriptionWindow wnd = GetWindow<DescriptionWindow>();

            // If no DescriptionWindow is found, nothing is shown.
            if (wnd == null)
                return;

            // An open window is closed first so that it reopens with the new header and message.
            if (wnd.IsActive)
                wnd.CloseWindow();

            wnd.HeaderText = "Health Bonus";
            wnd.MessageText = "You will get bonus coins for completing level without getting hit!";
            wnd.OpenWindow();
        }

        public void DisplayPerksWindow()
        {
            DescriptionWindow wnd = GetWindow<DescriptionWindow>();

            if (wnd == null)
                return;

            if (wnd.IsActive)
                wnd.CloseWindow();

            wnd.HeaderText = "Perks Bonus";
            wnd.MessageText = "You will get bonus coins for collecting all perks on the level!";
            wnd.OpenWindow();
        }

        public void DisplayBoostPackWindow()
        {
            DescriptionWindow wnd = GetWindow<DescriptionWindow>();

            if (wnd == null)
                return;

            if (wnd.IsActive)
                wnd.CloseWindow();

            wnd.HeaderText = "Boost Pack";
            wnd.MessageText = "Boost Pack will boost your score and coin income twice.";
            wnd.OpenWindow();
        }
    }
}
