using System;

namespace VALTANIX {

    /// <summary>
    /// Message box with a header, a message and a confirm label. An entry's ID is read as a
    /// UIDialogOption (1 confirms, -2 rejects) and raised as DialogSelected.
    /// </summary>
    public class UIDialogWindow : UIWindow {
        public Layout layout = new Layout();

        public event WindowOptionEventHandler<UIDialogWindow, UIDialogOption> DialogSelected;

        public string HeaderText {
            get { return layout != null && layout.header != null ? layout.header.text : null; }
            set { if (layout != null && layout.header != null) layout.header.text = value; }
        }

        public string MessageText {
            get { return layout != null && layout.message != null ? layout.message.text : null; }
            set { if (layout != null && layout.message != null) layout.message.text = value; }
        }

        public string ConfirmText {
            get { return layout != null && layout.confirmText != null ? layout.confirmText.text : null; }
            set { if (layout != null && layout.confirmText != null) layout.confirmText.text = value; }
        }

        public override void Awake() {
            base.Awake();
            Selected += OnEntrySelected;
        }

        protected virtual void OnConfirm() {
        }

        /// <summary>
        /// OnConfirm runs before the DialogSelected handlers.
        /// </summary>
        private void OnEntrySelected(UIWindow window, int entryID) {
            UIDialogOption option = (UIDialogOption)entryID;
            if (option == UIDialogOption.Confirm)
                OnConfirm();
            if (DialogSelected != null)
                DialogSelected(this, option);
        }

        [Serializable]
        public class Layout {
            public UILabel header;
            public UILabel message;
            public UILabel confirmText;
        }
    }
}
