/*
 * Binds an NGUI UISlider to a property in both directions. Incoming values are converted to float
 * and set as sliderValue, and slider movements go out through WidgetChanged.
 */
using System;
using UnityEngine;

namespace UniBinding.NGUI
{
    public class UISliderView : DuplexView
    {
        #region Public fields

        [SerializeField]
        private UISlider _slider;

        #endregion

        #region Events

        public sealed override event Action<object> WidgetChanged;

        #endregion

        #region Overrided properties

        public UISlider Slider
        {
            get
            {
                return _slider;
            }
            set
            {
                _slider = value;
            }
        }

        #endregion

        #region Overrided methods

        public override void Awake()
        {
            base.Awake();
            if (Slider == null)
            {
                Slider = GetComponent<UISlider>();
            }
            // Without a slider no handler is attached, and OnViewChanged returns early.
            if (Slider != null)
            {
                Slider.onValueChange += OnWidgetChanged;
            }
        }

        protected override void OnViewChanged(object value)
        {
            if (Slider == null)
            {
                return;
            }
            float number;
            try
            {
                // Convert.ToSingle accepts numbers, numeric strings and null, which gives 0. If it
                // throws, the text is parsed again, and a failed parse leaves number at 0.
                number = Convert.ToSingle(value);
            }
            catch 
            {
                float.TryParse(value.ToString(), out number);
            }
            // Only NaN is skipped. A value that fails both conversions still moves the slider to
            // 0.
            if (float.IsNaN(number))
            {
                return;
            }
            Slider.sliderValue = number;
        }

        #endregion

        #region Events callbacks

        private void OnWidgetChanged(float value)
        {
            if (WidgetChanged != null)
            {
                WidgetChanged(value);
            }
        }

        #endregion
    }
}
