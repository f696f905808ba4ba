// Stand-in for Wintellect.PowerCollections (Set<T>), which no registry serves; written from MediaPlanner's
// calls: an unordered collection that holds each item once (equality as the item type defines it).
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
    public class Set<T> : CollectionBase<T>
    {
        private readonly HashSet<T> items = new HashSet<T>();

        public override int Count { get { return items.Count; } }

        /// <summary>Adds the item unless an equal one is already held.</summary>
        public override void Add(T item)
        {
            items.Add(item);
        }

        public override void Clear()
        {
            items.Clear();
        }

        public override bool Contains(T item)
        {
            return items.Contains(item);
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
