/*
 * Property setter contract; taking the backing field by ref lets implementations assign it
 * directly.
 */
namespace BRARIMEX.Reactive
{
    public interface IReactiveProxy
    {
        void SetProperty<T>(ref T backingField, T value, string propertyName);
    }
}
