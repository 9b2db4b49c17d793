/*
 * Sends every read and write through caller-supplied delegates and stores no value itself. Either
 * delegate may be null: CanRead and CanWrite report which ones exist, and using a missing one
 * throws NullReferenceException.
 */
using System;

/// <summary>
/// Represents a remote property.
/// </summary>
public class RemoteProperty : RemoteProperty<object>, IProperty
{
    #region Ctors & Dtor
    public RemoteProperty(Func<object> readDelegate = null, Action<object> writeDelegate = null) : base(readDelegate, writeDelegate)
    {
    }
    #endregion
}

/// <summary>
/// Represents a remote property.
/// </summary>
public class RemoteProperty<T> : IReadOnlyProperty, IReadOnlyProperty<T>, IProperty<T>
{
    #region Ctors & Dtor
    public RemoteProperty(Func<T> readDelegate = null, Action<T> writeDelegate = null)
    {
        ReadDelegate = readDelegate;
        WriteDelegate = writeDelegate;
    }
    #endregion


    // -----------------------
    #region IReadOnlyProperty

    object IReadOnlyProperty.Value
    {
        // Goes through Value, so it throws as well when there is no read delegate.
        get { return Value; }
    }
    #endregion


    // -----------------------
    #region IProperty<T>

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
            // Built with neither delegate, both directions throw until a delegate is assigned.
            if (CanRead)
            {
                return ReadDelegate();
            }
            throw new NullReferenceException("Read Delegate is not specified.");
        }
        set
        {
            if (CanWrite)
            {
                WriteDelegate(value);
            }
            else
            {
                throw new NullReferenceException("Write Delegate is not specified.");
            }
        }
    }
    #endregion


    // -----------------------
    #region Properties
    public Func<T> ReadDelegate { get; set; }

    /// <summary>
    /// Both delegates can be replaced at any time, so CanRead and CanWrite can change during the
    /// object's life.
    /// </summary>
    public Action<T> WriteDelegate { get; set; }
    #endregion
}
