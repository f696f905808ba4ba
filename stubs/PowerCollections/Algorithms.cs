// Stand-in for Wintellect.PowerCollections (Algorithms), which no registry serves; written from
// MediaPlanner's calls: converting, searching, sorting and copying sequences and lists.
using System;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public static class Algorithms
    {
        /// <summary>Each item converted, read lazily from the source.</summary>
        public static IEnumerable<TDest> Convert<TSource, TDest>(IEnumerable<TSource> source, Converter<TSource, TDest> converter)
        {
            foreach (TSource item in source)
                yield return converter(item);
        }

        /// <summary>The first item that matches, or the type's default when none does.</summary>
        public static T FindFirstWhere<T>(IEnumerable<T> collection, Predicate<T> predicate)
        {
            foreach (T item in collection)
                if (predicate(item))
                    return item;
            return default(T);
        }

        public static T[] ToArray<T>(IEnumerable<T> collection)
        {
            return new List<T>(collection).ToArray();
        }

        /// <summary>Sorts the list in place; items that compare equal keep their order.</summary>
        public static void SortInPlace<T>(IList<T> list, Comparison<T> comparison)
        {
            var indexed = new List<KeyValuePair<int, T>>(list.Count);
            for (int i = 0; i < list.Count; i++)
                indexed.Add(new KeyValuePair<int, T>(i, list[i]));
            indexed.Sort((a, b) =>
            {
                int c = comparison(a.Value, b.Value);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            for (int i = 0; i < indexed.Count; i++)
                list[i] = indexed[i].Value;
        }

        /// <summary>
        /// Searches a list sorted by the comparison. Returns how many items equal the item; index is
        /// the first of them, or, when there is none, the place where the item would be inserted.
        /// </summary>
        public static int BinarySearch<T>(IList<T> list, T item, Comparison<T> comparison, out int index)
        {
            int low = 0, high = list.Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (comparison(list[middle], item) < 0)
                    low = middle + 1;
                else
                    high = middle;
            }
            index = low;
            int end = low;
            while (end < list.Count && comparison(list[end], item) == 0)
                end++;
            return end - low;
        }
    }
}
