/*
 * Shows a bound value as text in an NGUI UILabel, formatted with a composite format string, and
 * shows defaultValue when the value is null.
 */
using UnityEngine;

namespace UniBinding.NGUI
{
    public class UILabelView : View
    {
        #region Public fields

        public UILabel label;
        public string defaultValue = "N/A";
        public string format = "{0}";

        #endregion

        #region Events

        public override void Awake()
        {
            if (label == null)
            {
                label = GetComponent<UILabel>();
            }
            base.Awake();
        }

        #endregion

        #region Overrided methods

        protected override void OnViewChanged(object value)
        {
            if (label != null)
            {
                label.text = GetText(value);
            }
        }

        #endregion

        #region Private methods

        private string GetText(object value)
        {
            if (value == null)
            {
                return defaultValue;
            }
            // The value is turned into text first, so numeric specifiers such as {0:F2} have no
            // effect on numbers. Example: format 'Score: {0}' with value 5 gives 'Score: 5'.
            string text = value.ToString();
            if (!string.IsNullOrEmpty(format))
            {
                try
                {
                    return string.Format(format, text);
                }
                catch
                {
                    // A malformed format, such as '{1}' with a single argument, throws
                    // FormatException, and the plain text is shown instead.
                    return text;
                }
            }
            return text;
        }

        #endregion
    }
}
