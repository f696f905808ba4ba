// Stand-in for Wintellect.PowerCollections (OrderedBag<T>), which no registry serves; written from
// MediaPlanner's calls: a collection kept sorted by a comparison, equal items allowed and kept in the
// order they were added.
using System;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public class OrderedBag<T> : CollectionBase<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly Comparison<T> comparison;

        public OrderedBag(Comparison<T> comparison)
        {
            this.comparison = comparison;
        }

        public override int Count { get { return items.Count; } }

        /// <summary>Inserts the item after every item that compares less than or equal to it.</summary>
        public override void Add(T item)
        {
            int low = 0, high = items.Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (comparison(items[middle], item) <= 0)
                    low = middle + 1;
                else
                    high = middle;
            }
            items.Insert(low, item);
        }

        public override void Clear()
        {
            items.Clear();
        }

        public override bool Remove(T item)
        {
            return items.Remove(item);
        }

        public override IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
