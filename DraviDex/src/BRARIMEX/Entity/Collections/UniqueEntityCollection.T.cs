/*
 * Stores IUnique items of type T keyed by UniqueID; because GetKeyForItem is sealed, overriding
 * GetKey is the only way to change keys.
 */
using System.Collections.ObjectModel;

namespace BRARIMEX.Entity.Collections
{
    public class UniqueEntityCollection<T> : KeyedCollection<object, T>
        where T : IUnique
    {
        #region Methods

        public virtual object GetKey(T unique)
        {
            return unique.UniqueID;
        }

        protected override sealed object GetKeyForItem(T item)
        {
            return GetKey(item);
        }

        #endregion
    }
}
