/*
 * Declares a generic entity store that can be enumerated, counted, and have entities saved or
 * deleted.
 */
using System.Collections;
using System.Collections.Generic;


namespace BRARIMEX.Data
{
    /// <summary>
    /// Both the non-generic and generic enumerable interfaces are inherited, so implementers supply
    /// both GetEnumerator overloads.
    /// </summary>
    public interface IRepository<TEntity> : IEnumerable, IEnumerable<TEntity>
    {
        int Count { get; }

        void Save(TEntity entity);

        void Delete(TEntity entity);
    }
}
