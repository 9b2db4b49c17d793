/*
 * Declares get-only property wrappers, in untyped and generic forms, each with a readability flag.
 */
namespace BRARIMEX
{
    public interface IReadOnlyProperty
    {
        object Value { get; }

        bool CanRead { get; }
    }


    public interface IReadOnlyProperty<T>
    {
        T Value { get; }

        bool CanRead { get; }
    }
}
