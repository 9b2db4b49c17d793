using System;
using System.Collections;
using System.Collections.Generic;

namespace BRARIMEX.Extensions
{
    public static class ListExtensions
    {
        public static void Populate<TList, TValue>(this TList list, TValue defaultValue)
            where TList : IList<TValue>
        {
            // Overwrites existing entries only; the count does not change.
            for (int i = 0; i < list.Count; i++)
                list[i] = defaultValue;
        }

        public static void Swap<T>(this T list, int left, int right)
            where T : IList
        {
            var oldLeft = list[left];
            
            list[left] = list[right];
            list[right] = oldLeft;
        }

        /// <summary>
        /// This method returns the element of the collection at the specified index, interpreting the specified index to the limits of the collection.
        /// (if the index is larger than the size of the collection, then it returns the last available element, and if the index is negative, it returns the first element).
        /// </summary>
        public static T GetClamped<T>(this IList<T> list, int index)
        {
            // An empty list still throws, because index becomes -1.
            if (index >= list.Count)
                index = list.Count - 1;
            else if (index < 0)
                index = 0;

            return list[index];
        }

        public static T GetWrapped<T>(this IList<T> list, int index)
        {
            return list[WrapIndex(list, index)];
        }

        public static T GetWrapped<T>(this IList<T> list, ref int index)
        {
            index = WrapIndex(list, index);
            return list[index];
        }

        public static int WrapIndex<T>(this IList<T> list, int index)
        {
            // Maps negative indexes into range; for a count of 5, -1 becomes 4 and 7 becomes 2. An
            // empty list throws from division by zero.
            return (index % list.Count + list.Count) % list.Count;
        }

        /// <summary>
        /// Removes and returns the last element; an empty list throws.
        /// </summary>
        public static T Pop<T>(this IList<T> list)
        {
            var index = list.Count - 1;
            var val = list[index];

            list.RemoveAt(index);

            return val;
        }

        /// <summary>
        /// Replaces the first match only.
        /// </summary>
        public static bool Replace<T>(this IList<T> list, Predicate<T> match, T replacement)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (!match(list[i])) continue;

                list[i] = replacement;
                return true;
            }

            return false;
        }

        public static T GetRandom<T>(this IList<T> list)
        {
            // A new Random is created on each call, so calls in quick succession can repeat the
            // same seed.
            return list == null || list.Count <= 0 ? default(T) : list[new Random().Next(0, list.Count)];
        }

        public static void Expand<T>(this IList<T> list, int count, T element = default(T))
        {
            // Grows the list only and never shrinks it; every added slot holds the same element.
            while (list.Count < count)
                list.Add(element);
        }
    }
}
