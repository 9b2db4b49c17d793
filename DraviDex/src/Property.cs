/*
 * Stores a value in a field that can always be read and written. The untyped variant starts at
 * null. GetValue returns a fallback when the property itself is null.
 */
using System;
using UnityEngine;

/// <summary>
/// Represents a property.
/// </summary>
public class Property : Property<object>, IProperty
{
    #region Ctors & Dtor
    public Property() : base(null)
    {
    }

    public Property(object value) : base(value)
    {
    }
    #endregion
}

/// <summary>
/// Represents a property.
/// </summary>
[Serializable]
public class Property<T> : IReadOnlyProperty, IReadOnlyProperty<T>, IProperty<T>
{
    #region Fields
    /// <summary>
    /// Marked so Unity serializes the value with the owning object.
    /// </summary>
    [SerializeField] private T mValue;
    #endregion


    // -----------------------
    #region Ctors & Dtor
    public Property() : this(default(T))
    {
    }

    public Property(T value)
    {
        mValue = value;
    }
    #endregion


    // -----------------------
    #region IReadOnlyProperty

    object IReadOnlyProperty.Value
    {
        // For a value type this returns a boxed copy, so changing it leaves the stored value
        // untouched.
        get { return mValue; }
    }
    #endregion


    // -----------------------
    #region IProperty<T>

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
    #endregion
}

public static class PropertyExtensions
{
    /// <summary>
    /// Gets a value.
    /// </summary>
    /// <typeparam name="T">A type of value.</typeparam>
    /// <param name="property">An instance.</param>
    /// <param name="defaultValue">A default value (optionaly).</param>
    public static T GetValue<T>(this IReadOnlyProperty<T> property, T defaultValue = default(T))
    {
        // With a null property the fallback is returned, for example GetValue(null, 5) gives 5; a
        // property holding null still returns null.
        return property != null ? property.Value : defaultValue;
    }
}
