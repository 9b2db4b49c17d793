/*
 * Declares property wrappers whose Value can be read or written, with flags that report which
 * access is allowed.
 */
namespace BRARIMEX
{
    public interface IProperty
    {
        #region Public Members

        object Value { get; set; }

        bool CanRead { get; }

        bool CanWrite { get; }

        #endregion
    }


    /// <summary>
    /// This generic form does not inherit the untyped IProperty, so one does not convert to the
    /// other.
    /// </summary>
    public interface IProperty<T>
    {
        #region Public Members

        T Value { get; set; }

        bool CanRead { get; }

        bool CanWrite { get; }

        #endregion
    }
}
