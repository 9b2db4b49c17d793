/*
 * Binds an NGUI UICheckbox to a property in both directions. Awake finds the checkbox if none is
 * set, subscribes to its state changes and, after Refresh, copies the last property value into it.
 * OnViewChanged sets isChecked from incoming values, and user toggles go out through
 * WidgetChanged. Values that do not convert to bool are ignored.
 */
using System;
using UnityEngine;

namespace UniBinding.NGUI
{
    public class UICheckboxView : DuplexView
    {
        #region Public fields

        [SerializeField]
        private UICheckbox _checkbox;

        #endregion

        #region Events

        public sealed override event Action<object> WidgetChanged;

        #endregion

        #region Overrided properties

        public UICheckbox Checkbox
        {
            get
            {
                return _checkbox;
            }
            set
            {
                _checkbox = value;
            }
        }
        #endregion

        #region Overrided methods

        public override void Awake()
        {
            base.Awake();
            if (Checkbox == null)
            {
                Checkbox = GetComponent<UICheckbox>();
            }
            if (Checkbox == null)
            {
                // Without a checkbox the view neither subscribes nor refreshes, so it neither
                // shows nor sends values.
                return;
            }
            Checkbox.onStateChange += OnStateChange;
            Refresh();
            bool status;
            // LastPropertyValue is read after Refresh. When it converts, startsChecked is set as
            // well, so the checkbox's initial state matches the bound value.
            if (TryGetBoolean(LastPropertyValue, out status))
            {
                Checkbox.startsChecked = Checkbox.isChecked = status;
            }
        }

        protected override void OnViewChanged(object value)
        {
            if (Checkbox == null)
            {
                return;
            }
            bool status;
            if (TryGetBoolean(value, out status))
            {
                Checkbox.isChecked = status;
            }
        }

        #endregion

        #region Events callbacks

        private void OnStateChange(bool state)
        {
            if (WidgetChanged != null)
            {
                WidgetChanged(state);
            }
        }
        #endregion

        #region Private methods

        private static bool TryGetBoolean(object value, out bool result)
        {
            try
            {
                // Convert.ToBoolean accepts bools, numbers (non-zero is true), 'True'/'False' text
                // and null, which gives false. If it throws, the text is parsed again. Example:
                // the string '1' fails both, so false is returned and the value is ignored.
                result = Convert.ToBoolean(value);
                return true;
            }
            catch
            {
                return bool.TryParse(value.ToString(), out result);
            }
        }

        #endregion
    }
}
