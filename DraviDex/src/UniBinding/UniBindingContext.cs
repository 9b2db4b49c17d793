/*
 * Key-value data contexts and typed handles onto their properties. MonoContext is a component that
 * exposes named properties through an indexer backed by the subclass's GetValue and SetValue,
 * raises PropertyChanged, and can register itself by name in a static registry. PropertyBindBase
 * and its subclasses hold a property name and a DataContext and read and write through its
 * indexer. MonoContext.Bind wires such a handle to itself and seeds a starting value, and
 * SimpleContext keeps its values in a plain dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

namespace UniBinding
{
    public abstract class MonoContext : MonoBehaviour, INotifyPropertyChanged, IDataContext
    {
        /// <summary>
        /// Shared by every MonoContext in the process: Attach under a name that is already used
        /// replaces the earlier entry, and Find returns null for an unknown name.
        /// </summary>
        private static readonly Dictionary<string, MonoContext> Registry = new Dictionary<string, MonoContext>();

        public static MonoContext Find(string name)
        {
            MonoContext context;
            Registry.TryGetValue(name, out context);
            return context;
        }

        protected static void Attach(string name, MonoContext context)
        {
            Registry[name] = context;
        }

        public object this[string propertyName]
        {
            get { return this.GetValue(propertyName); }
            set { this.SetValue(propertyName, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// target is passed by ref so that a missing or unnamed handle can be replaced with one
        /// named defaultName. The starting value is written only when the property does not exist
        /// yet, so a value already in the context is kept.
        /// </summary>
        public void Bind(ref PropertyBind target, string defaultName = "", object value = null)
        {
            if (target == null || string.IsNullOrEmpty(target.PropertyName))
            {
                target = new PropertyBind(defaultName);
            }
            target.DataContext = this;

            if (!this.Exist(target.PropertyName))
            {
                this[target.PropertyName] = value;
            }
        }

        /// <summary>
        /// Works like the untyped Bind, but with a typed handle and a typed starting value.
        /// </summary>
        public void Bind<T>(ref PropertyBind<T> target, string defaultName="", T value=default(T))
        {
            if (target == null || String.IsNullOrEmpty(target.PropertyName))
            {
                target = new PropertyBind<T>(defaultName);
            }
            target.DataContext = this;

            if (!this.Exist(target.PropertyName))
            {
                this[target.PropertyName] = value;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public abstract bool Exist(string propertyName);
        public abstract object GetValue(string propertyName);
        public abstract void SetValue(string propertyName, object value);
    }

    [System.Serializable]
    public class PropertyBind : PropertyBindBase
    {
        protected PropertyBind()
        {
            // For serialization only
        }

        public PropertyBind(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        public object Value
        {
            get { return this.Get(); }
            set { this.Set(value); }
        }
    }

    [System.Serializable]
    public class PropertyBind<T> : PropertyBindBase
    {
        protected PropertyBind()
        {
            // For serialization only
        }

        public PropertyBind(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        public T Value
        {
            get { return this.Get<T>(); }
            set { this.Set(value); }
        }

        public static implicit operator T(PropertyBind<T> property)
        {
            return property.Value;
        }
    }

    [System.Serializable]
    public class PropertyBindBase
    {
        [UnityEngine.SerializeField]
        private string _propertyName;

        /// <summary>
        /// This is not serialized, so it must be set before Get or Set are used, as
        /// MonoContext.Bind does.
        /// </summary>
        public IDataContext DataContext { get; set; }

        public string PropertyName
        {
            get { return this._propertyName; }
            protected set { this._propertyName = value; }
        }

        public void Set(object value)
        {
            this.DataContext[this.PropertyName] = value;
        }

        public object Get()
        {
            return this.DataContext[this.PropertyName];
        }

        /// <summary>
        /// A null value returns default(T), not defaultValue. A value of another type goes through
        /// Convert.ChangeType, so a stored int 3 read as float gives 3f, while a stored string abc
        /// read as int fails and yields defaultValue.
        /// </summary>
        public T Get<T>(T defaultValue = default(T))
        {
            var value = this.Get();
            if (value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            try
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch
            {
                return defaultValue;
            }
        }
    }

    public class SimpleContext : DataContext
    {
        private readonly Dictionary<string, object> mContext = new Dictionary<string, object>();

        public bool Exist(string propertyName)
        {
            return mContext.ContainsKey(propertyName);
        }

        protected override object GetValue(string propertyName)
        {
            if (!Exist(propertyName))
            {
                throw new System.Exception(string.Format("Property with name '{0}' not exist.", propertyName));
            }
            return mContext[propertyName];
        }

        protected override void SetValue(string propertyName, object value)
        {
            object lastValue;
            // TryGetValue leaves lastValue null for a new name, so first storing null under a new
            // name raises no event.
            mContext.TryGetValue(propertyName, out lastValue);
            mContext[propertyName] = value;
            if (!object.Equals(lastValue, value))
            {
                OnPropertyChanged(propertyName);
            }
        }
    }
}
