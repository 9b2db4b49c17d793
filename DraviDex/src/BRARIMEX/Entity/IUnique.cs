/*
 * Contract for objects exposing a read-only identifier typed as plain object.
 */
namespace BRARIMEX.Entity
{
    public interface IUnique
    {
        object UniqueID { get; }
    }
}
