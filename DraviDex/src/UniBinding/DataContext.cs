/*
 * Base for plain C# data contexts that give string-keyed access to values and report changes
 * through INotifyPropertyChanged. Subclasses supply GetValue and SetValue, the indexer routes to
 * them, and OnPropertyChanged raises the event for a given name.
 */
using System.ComponentModel;

namespace UniBinding
{
    public abstract class DataContext : INotifyPropertyChanged, IDataContext
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructors + Destructor

        static DataContext()
        {
            // Single starts as a SimpleContext created when the type is first used; the internal
            // setter lets code in this assembly replace it.
            Single = new SimpleContext();
        }

        protected DataContext() { }

        #endregion

        #region Properties

        public static IDataContext Single { get; internal set; }

        public object this[string propertyName]
        {
            get { return GetValue(propertyName); }
            set { SetValue(propertyName, value); }
        }

        #endregion

        #region Overrided methods

        protected abstract object GetValue(string propertyName);

        protected abstract void SetValue(string propertyName, object value);
        #endregion

        #region Protected methods

        protected void OnPropertyChanged(string propertyName)
        {
            // Raising is skipped when nobody is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
