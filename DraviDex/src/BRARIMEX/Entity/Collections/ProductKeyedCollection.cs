/*
 * Keeps products in a keyed collection indexed by Name; subclasses may override GetKey to choose
 * another key.
 */
using System.Collections.ObjectModel;

namespace BRARIMEX.Entity.Collections
{
    public class ProductKeyedCollection : KeyedCollection<string, IProduct>
    {
        public virtual string GetKey(IProduct product)
        {
            return product.Name;
        }

        protected override sealed string GetKeyForItem(IProduct item)
        {
            return GetKey(item);
        }
    }
}
