/*
 * Provides property objects that expose a value through shared read-only and read-write
 * interfaces. Property keeps its own stored value and is always readable and writable.
 * RemoteProperty forwards reads and writes to delegates and reports access from which delegates
 * are set. The object-typed classes fit the generic versions to the untyped interfaces, and
 * GetValue reads a possibly null property with a fallback.
 */
using System;
using System.Runtime.InteropServices;

namespace BRARIMEX
{
    /// <summary>
    /// Represents an editable query reference in a compound (object hierarchy).
    /// </summary>
    public class Property : Property<object>, IProperty, IReadOnlyProperty
    {
        public Property()
            : base(null)
        {
        }

        public Property(object value)
            : base(value)
        {
        }
    }

    public class Property<T> : IReadOnlyProperty, IProperty<T>, IReadOnlyProperty<T>
    {
        T mValue;

        public Property()
            : this(default(T))
        {
        }

        public Property(T value)
        {
            mValue = value;
        }

        /// <summary>
        /// Explicit implementation that hands the value to untyped callers, boxed when T is a value
        /// type.
        /// </summary>
        object IReadOnlyProperty.Value
        {
            get { return mValue; }
        }

        public T Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public bool CanRead
        {
            get { return true; }
        }

        public bool CanWrite
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Extensions that contains a safety way to read property value.
    /// </summary>
    public static class PropertyExtensions
    {
        /// <summary>
        /// A null property yields defaultValue. With [Optional], an omitted default becomes
        /// default(T).
        /// </summary>
        public static T GetValue<T>(this IReadOnlyProperty<T> property, [Optional] T defaultValue)
        {
            return property != null ? property.Value : defaultValue;
        }
    }

    public class RemoteProperty : RemoteProperty<object>, IProperty, IReadOnlyProperty
    {
        public RemoteProperty(Func<object> readDelegate = null, Action<object> writeDelegate = null) : base(readDelegate, writeDelegate)
        {
        }
    }

    public class RemoteProperty<T> : IReadOnlyProperty, IProperty<T>, IReadOnlyProperty<T>
    {
        public RemoteProperty(Func<T> readDelegate = null, Action<T> writeDelegate = null)
        {
            ReadDelegate = readDelegate;
            WriteDelegate = writeDelegate;
        }

        object IReadOnlyProperty.Value
        {
            get { return Value; }
        }

        /// <summary>
        /// Both delegates can be swapped after construction, which changes CanRead and CanWrite at
        /// once.
        /// </summary>
        public Func<T> ReadDelegate { get; set; }

        public Action<T> WriteDelegate { get; set; }

        public bool CanRead
        {
            get { return ReadDelegate != null; }
        }

        public bool CanWrite
        {
            get { return WriteDelegate != null; }
        }

        public T Value
        {
            get
            {
                // A missing delegate raises NullReferenceException with a message rather than a
                // failed call on null.
                if (CanRead) return ReadDelegate();
                throw new NullReferenceException("Read Delegate is not specified.");
            }

            set
            {
                if (CanWrite) WriteDelegate(value);
                else throw new NullReferenceException("Write Delegate is not specified.");
            }
        }
    }
}
