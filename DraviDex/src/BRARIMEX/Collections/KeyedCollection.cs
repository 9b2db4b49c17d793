/*
 * Wraps the framework keyed collection so that keys come from a selector delegate or from an
 * override of GetKey, rather than requiring a subclass for each key type. Every Add goes through
 * GetKeyForItem, which calls GetKey, so the selector must be set before items are added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BRARIMEX.Collections
{
    /// <summary>
    /// Represents a collection of keyed items.
    /// </summary>
    /// <typeparam name="TKey">The type of keys in the collection.</typeparam>
    /// <typeparam name="TValue">The type of items in the collection.</typeparam>
    public class KeyedCollection<TKey,TValue> : System.Collections.ObjectModel.KeyedCollection<TKey,TValue>
    {
        readonly Func<TValue, TKey> mKeySelector;

        /// <summary>
        /// Looks up by the key of the given element, so it returns the stored item that shares that
        /// key, which need not be the same instance.
        /// </summary>
        public new TValue this[TValue element]
        {
            get { return base[GetKey(element)]; }
        }

        public KeyedCollection()
        {

        }

        public KeyedCollection(IEnumerable<TValue> items)
        {
            foreach (var element in items)
                Add(element);
        }

        public KeyedCollection(Func<TValue,TKey> keySelector)
        {
            mKeySelector = keySelector;
        }

        public KeyedCollection(Func<TValue,TKey> keySelector, IEnumerable<TValue> items)
        {
            mKeySelector = keySelector;

            foreach (var element in items)
                Add(element);
        }

        public void Add(IEnumerable<TValue> items)
        {
            foreach (var element in items)
                Add(element);
        }

        /// <summary>
        /// Virtual, so a derived class can supply keys without passing a selector.
        /// </summary>
        public virtual TKey GetKey(TValue element)
        {
            return mKeySelector.Invoke(element);
        }

        protected sealed override TKey GetKeyForItem(TValue item)
        {
            return GetKey(item);
        }
    }
}
