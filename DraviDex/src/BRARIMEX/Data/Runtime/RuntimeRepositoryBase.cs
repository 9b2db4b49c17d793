/*
 * Provides in-memory repositories whose storage is an ICollection supplied by each subclass. The
 * base class maps Count, GetAll, Save and Delete onto that collection. The plain repository stores
 * entities in a HashSet, so equality decides duplicates. The keyed repository stores them in a
 * KeyedCollection whose keys come from the abstract GetKey, and it also allows lookup by key.
 */
using System.Linq;
using System.Collections.Generic;

namespace BRARIMEX.Data.Runtime
{
    public abstract class RuntimeKeyedRepository<TKey, TEntity> : RuntimeRepositoryBase<TEntity>, IKeyedRepository<TKey, TEntity>
    {
        readonly System.Collections.ObjectModel.KeyedCollection<TKey, TEntity> mKeyedCollection;

        protected RuntimeKeyedRepository()
        {
            mKeyedCollection = new KeyedEntityCollection(this);
        }

        /// <summary>
        /// Sealed so the base class's Count, GetAll and Delete always work on the keyed storage.
        /// </summary>
        protected sealed override ICollection<TEntity> Collection
        {
            get
            {
                return mKeyedCollection;
            }
        }

        public TEntity this[TKey key]
        {
            // A missing key throws KeyNotFoundException; RepositoryExtensions.TryGetValue turns
            // that into false.
            get { return mKeyedCollection[key]; }
        }

        /// <summary>
        /// Saving is an upsert by key: an entity already stored under the same key is removed
        /// first, so the new instance replaces it instead of the add throwing on a duplicate key.
        /// </summary>
        protected override void SaveEntity(TEntity entity)
        {
            var key = GetKey(entity);

            if (mKeyedCollection.Contains(key))
                mKeyedCollection.Remove(key);

            mKeyedCollection.Add(entity);
        }

        public abstract TKey GetKey(TEntity entity);

        private class KeyedEntityCollection : System.Collections.ObjectModel.KeyedCollection<TKey, TEntity>
        {
            readonly RuntimeKeyedRepository<TKey, TEntity> mParent;

            public KeyedEntityCollection(RuntimeKeyedRepository<TKey, TEntity> parent)
            {
                mParent = parent;
            }

            /// <summary>
            /// Calls back into the repository so the subclass's GetKey decides each entity's key.
            /// </summary>
            protected override TKey GetKeyForItem(TEntity item)
            {
                return mParent.GetKey(item);
            }
        }
    }

    public class RuntimeRepository<TEntity> : RuntimeRepositoryBase<TEntity>
    {
        /// <summary>
        /// Equality and hash code decide which entities count as the same one.
        /// </summary>
        readonly HashSet<TEntity> mHashSet = new HashSet<TEntity>();

        public RuntimeRepository()
        {
        }

        protected override ICollection<TEntity> Collection
        {
            get { return mHashSet; }
        }
    }

    public abstract class RuntimeRepositoryBase<TEntity> : RepositoryBase<TEntity>
    {
        public override int Count
        {
            get { return Collection.Count; }
        }

        protected abstract ICollection<TEntity> Collection { get; }

        public override TEntity[] GetAll()
        {
            // ToArray copies, so enumerating the repository is not affected by saves or deletes
            // made during the loop.
            return Collection.ToArray();
        }

        /// <summary>
        /// For a HashSet, Add alone keeps the instance already stored. Removing it first makes the
        /// newly saved instance the one that is kept.
        /// </summary>
        protected override void SaveEntity(TEntity entity)
        {
            if (Collection.Contains(entity))
                Collection.Remove(entity);

            Collection.Add(entity);
        }

        protected override void DeleteEntity(TEntity entity)
        {
            Collection.Remove(entity);
        }
    }
}
