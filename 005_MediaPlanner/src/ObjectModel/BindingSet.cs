using System.Collections.Generic;
using System.ComponentModel;

namespace MediaPlanner.ObjectModel
{
    /// <summary>
    /// A bindable list (the spot grids bind to it) kept in step with a ReferenceSet, which numbers
    /// the items and remembers the removed ones until ClearRemovedItems, so that saving can delete them.
    /// </summary>
    public class BindingSet<T> : BindingList<T>
    {
        private readonly ReferenceSet<T> referenceSet = new ReferenceSet<T>();

        public BindingSet(IEnumerable<T> items)
        {
            foreach (T item in items) Add(item);
            referenceSet.ClearRemovedItems();
        }

        public ReferenceSet<T> ReferenceSet
        {
            get { return referenceSet; }
        }

        protected override void InsertItem(int index, T item)
        {
            referenceSet.Insert(index, null, item);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            referenceSet.RemoveAt(index);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            referenceSet.RemoveAt(index);
            referenceSet.Insert(index, null, item);
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            referenceSet.Clear();
            base.ClearItems();
        }
    }
}
