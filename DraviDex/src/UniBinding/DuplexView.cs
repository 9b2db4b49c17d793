/*
 * Two-way view that follows its context and also reacts to edits on its widget, with viewMode
 * deciding whether the widget or the context wins. Subclasses supply the WidgetChanged event, and
 * Awake hooks it before the base Awake looks up the context.
 */
using System;
using System.ComponentModel;

namespace UniBinding
{
    public abstract class DuplexView : View
    {
        public ViewMode viewMode;

        public abstract event Action<object> WidgetChanged;

        public override void Awake()
        {
            WidgetChanged += OnWidgetChanged;
            base.Awake();
        }

        private void OnWidgetChanged(object value)
        {
            switch (viewMode)
            {
                // A slave discards the widget's value and restores it from the context; the
                // widget's value is noted first, so the context's value counts as a change.
                case ViewMode.Slave:
                    this.SetPropertyValue(value, false);
                    Refresh();
                    break;
                // Operator and Master accept the widget's value and write it into the context
                // under PropertyName, which raises PropertyChanged when the value differs.
                case ViewMode.Operator:
                case ViewMode.Master:
                    this.SetPropertyValue(value);
                    this.DataContext[PropertyName] = LastPropertyValue;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (viewMode)
            {
                case ViewMode.Slave:
                case ViewMode.Operator:
                    base.OnPropertyChanged(sender, e);
                    break;
                // Master ignores changes coming from the context and writes its last value back,
                // so the context stays on what the widget shows.
                case ViewMode.Master:
                    ((IDataContext)sender)[e.PropertyName] = LastPropertyValue;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
