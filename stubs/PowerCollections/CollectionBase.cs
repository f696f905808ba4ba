// Stand-in for Wintellect.PowerCollections (CollectionBase<T>), which no registry serves; written from
// MediaPlanner's calls: the base of Set<T> and OrderedBag<T>, with the members MediaPlanner uses through it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public abstract class CollectionBase<T> : ICollection<T>
    {
        public abstract int Count { get; }

        public abstract void Add(T item);

        public abstract void Clear();

        public abstract bool Remove(T item);

        public abstract IEnumerator<T> GetEnumerator();

        public virtual bool Contains(T item)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            foreach (T x in this)
                if (comparer.Equals(x, item))
                    return true;
            return false;
        }

        /// <summary>The items that match, in the collection's order, read lazily.</summary>
        public virtual IEnumerable<T> FindAll(Predicate<T> predicate)
        {
            foreach (T x in this)
                if (predicate(x))
                    yield return x;
        }

        public virtual void ForEach(Action<T> action)
        {
            foreach (T x in this)
                action(x);
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            foreach (T x in this)
                array[arrayIndex++] = x;
        }

        bool ICollection<T>.IsReadOnly { get { return false; } }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
