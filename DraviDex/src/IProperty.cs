/// <summary>
/// Defines an interface of a bindable property.
/// </summary>
public interface IProperty
{
    #region Public Properties
    /// <summary>
    /// Gets or sets the property value.
    /// </summary>
    object Value { get; set; }

    /// <summary>
    /// Check CanRead and CanWrite before using Value.
    /// </summary>
    bool CanRead { get; }
    bool CanWrite { get; }
    #endregion
}

/// <summary>
/// Defines an interface of a bindable property.
/// </summary>
public interface IProperty<T>
{
    #region Public Properties
    /// <summary>
    /// Gets or sets the property value.
    /// </summary>
    T Value { get; set; }

    /// <summary>
    /// The generic form does not extend IProperty. A type needs both to be used either way.
    /// </summary>
    bool CanRead { get; }
    bool CanWrite { get; }
    #endregion
}
