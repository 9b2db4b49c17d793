/*
 * Declares a read-only lookup that returns the entity stored under a given key.
 */
namespace BRARIMEX.Data
{
    public interface IKeyedRepository<TKey, TEntity>
    {
        TEntity this[TKey key] { get; }
    }
}
