/// <summary>
/// Defines an interface of a readonly property.
/// </summary>
public interface IReadOnlyProperty
{
    #region Public Properties
    /// <summary>
    /// Gets the property value.
    /// </summary>
    object Value { get; }

    /// <summary>
    /// Value has no setter here, yet CanRead can still be false, so check it before reading.
    /// </summary>
    bool CanRead { get; }
    #endregion
}

/// <summary>
/// Defines an interface of a readonly property.
/// </summary>
public interface IReadOnlyProperty<T>
{
    #region Public Properties
    /// <summary>
    /// Gets the property value.
    /// </summary>
    T Value { get; }

    bool CanRead { get; }
    #endregion
}
