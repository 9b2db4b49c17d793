/*
 * Read-only named item contract; bills expose their products through it.
 */
namespace BRARIMEX.Entity
{
    public interface IProduct
    {
        string Name { get; }
    }
}
