/*
 * Stores IUnique items keyed by UniqueID; the sealed GetKeyForItem forwards to GetKey, which
 * subclasses may override.
 */
using System.Collections.ObjectModel;

namespace BRARIMEX.Entity.Collections
{
    public class UniqueEntityCollection : KeyedCollection<object, IUnique>
    {
        public virtual object GetKey(IUnique unique)
        {
            return unique.UniqueID;
        }

        protected override sealed object GetKeyForItem(IUnique item)
        {
            return GetKey(item);
        }
    }
}
