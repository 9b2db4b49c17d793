/*
 * Defines the base for entity stores, where public Save and Delete forward to protected hooks that
 * subclasses implement. Enumeration walks the array returned by GetAll. The extension gives keyed
 * repositories a lookup that reports success instead of throwing.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace BRARIMEX.Data
{
    public abstract class RepositoryBase<TEntity> : IEnumerable<TEntity>, IRepository<TEntity>
    {
        public abstract int Count { get; }
        public abstract TEntity[] GetAll();

        protected RepositoryBase()
        {
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Save(TEntity entity)
        {
            SaveEntity(entity);
        }

        public void Delete(TEntity entity)
        {
            DeleteEntity(entity);
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return GetAll().AsEnumerable().GetEnumerator();
        }

        protected abstract void SaveEntity(TEntity entity);
        protected abstract void DeleteEntity(TEntity entity);
    }

    public static class RepositoryExtensions
    {
        public static bool TryGetValue<TKey, TEntity>(this IKeyedRepository<TKey, TEntity> repository, TKey key, out TEntity value)
        {
            // A null key throws instead of returning false. For a value-type key this check never
            // fires.
            if (key == null) throw new ArgumentNullException("key");

            // Any exception from the indexer, such as a missing key, turns into false with a
            // default value.
            try
            {
                value = repository[key];
                return true;
            }
            catch
            {
                value = default(TEntity);
                return false;
            }
        }
    }
}
