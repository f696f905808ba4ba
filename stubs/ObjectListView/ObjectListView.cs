// Stand-in for JesseJohnston's ObjectListView, which no registry serves; written from MediaPlanner's calls:
// a bindable view over a list of objects that filters by a Filter expression (for example
// Network.Name == "First") and sorts by a Sort string (for example "BeginDate DESC"), both over the
// items' (dotted) property paths. The source list is not changed by filtering or sorting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace JesseJohnston
{
    /// <summary>
    /// Keeps a filtered, sorted list of the source list's items. Setting Filter turns the
    /// expression into a predicate through FilterParser, setting Sort stores the string, and each
    /// then calls Refresh. Refresh rebuilds the view from the source with LINQ, ordering by each
    /// sort key in turn through ValueComparer, and raises a Reset ListChanged. Add, Remove and
    /// Clear change the source list and then rebuild the view, so the index that Add returns is the
    /// item's place in the new view.
    /// </summary>
    public class ObjectListView : IBindingListView, ITypedList
    {
        private readonly IList source;
        private readonly Type itemType;
        private List<object> view = new List<object>();
        private string filter;
        private Func<object, bool> filterPredicate;
        private string sort;
        private ListSortDescriptionCollection sortDescriptions;

        public event ListChangedEventHandler ListChanged;

        public ObjectListView(IList list)
        {
            source = list;
            itemType = GetItemType(list);
            Refresh();
        }

        private static Type GetItemType(IList list)
        {
            foreach (Type i in list.GetType().GetInterfaces())
                if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))
                    return i.GetGenericArguments()[0];
            return list.Count > 0 && list[0] != null ? list[0].GetType() : typeof(object);
        }

        /// <summary>
        /// The filter expression: comparisons (==, =, !=, &lt;&gt;, &lt;, &lt;=, &gt;, &gt;=) of property
        /// paths and literals ("text", 'text', numbers, true, false, null), LIKE with % or * as wildcards,
        /// joined by AND/&amp;&amp;, OR/||, NOT/! and brackets. Null or empty shows every item.
        /// </summary>
        public string Filter
        {
            get { return filter; }
            set
            {
                filterPredicate = string.IsNullOrEmpty(value) ? null : new FilterParser(value).Parse();
                filter = value;
                Refresh();
            }
        }

        /// <summary>Comma-separated property paths, each optionally followed by ASC or DESC.</summary>
        public string Sort
        {
            get { return sort; }
            set
            {
                sort = string.IsNullOrEmpty(value) ? null : value;
                sortDescriptions = null;
                Refresh();
            }
        }

        public object this[int index]
        {
            get { return view[index]; }
            set { throw new NotSupportedException(); }
        }

        public int Count { get { return view.Count; } }

        /// <summary>Builds the view again from the source list, the filter and the sort.</summary>
        public void Refresh()
        {
            IEnumerable<object> items = source.Cast<object>();
            if (filterPredicate != null)
                items = items.Where(filterPredicate);
            IOrderedEnumerable<object> ordered = null;
            foreach (var key in ParseSort(sort))
            {
                string path = key.Key;
                Func<object, object> value = item => PropertyPath.GetValue(item, path);
                if (ordered == null)
                    ordered = key.Value ? items.OrderByDescending(value, ValueComparer.Instance) : items.OrderBy(value, ValueComparer.Instance);
                else
                    ordered = key.Value ? ordered.ThenByDescending(value, ValueComparer.Instance) : ordered.ThenBy(value, ValueComparer.Instance);
            }
            view = (ordered ?? items).ToList();
            ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        private static IEnumerable<KeyValuePair<string, bool>> ParseSort(string sort)
        {
            if (sort == null)
                yield break;
            foreach (string part in sort.Split(','))
            {
                string[] words = part.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                bool descending = words.Length > 1 && words[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
                yield return new KeyValuePair<string, bool>(words[0].Trim('[', ']'), descending);
            }
        }

        #region IBindingList / IBindingListView

        public bool AllowNew { get { return false; } }
        public bool AllowEdit { get { return true; } }
        public bool AllowRemove { get { return true; } }
        public bool SupportsChangeNotification { get { return true; } }
        public bool SupportsSearching { get { return true; } }
        public bool SupportsSorting { get { return true; } }
        public bool SupportsAdvancedSorting { get { return true; } }
        public bool SupportsFiltering { get { return true; } }
        public bool IsSorted { get { return sort != null; } }

        public PropertyDescriptor SortProperty
        {
            get
            {
                var first = ParseSort(sort).FirstOrDefault();
                return first.Key == null ? null : GetItemProperties(null).Find(first.Key, true);
            }
        }

        public ListSortDirection SortDirection
        {
            get { return ParseSort(sort).FirstOrDefault().Value ? ListSortDirection.Descending : ListSortDirection.Ascending; }
        }

        public ListSortDescriptionCollection SortDescriptions
        {
            get { return sortDescriptions ?? new ListSortDescriptionCollection(); }
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            Sort = property.Name + (direction == ListSortDirection.Descending ? " DESC" : " ASC");
        }

        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            Sort = string.Join(", ", sorts.Cast<ListSortDescription>().Select(d =>
                d.PropertyDescriptor.Name + (d.SortDirection == ListSortDirection.Descending ? " DESC" : " ASC")));
            sortDescriptions = sorts;
        }

        public void RemoveSort()
        {
            Sort = null;
        }

        public void RemoveFilter()
        {
            Filter = null;
        }

        public int Find(PropertyDescriptor property, object key)
        {
            return view.FindIndex(item => Equals(property.GetValue(item), key));
        }

        public void AddIndex(PropertyDescriptor property) { }
        public void RemoveIndex(PropertyDescriptor property) { }

        public object AddNew()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ITypedList

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return TypeDescriptor.GetProperties(itemType);
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return itemType.Name;
        }

        #endregion

        #region IList: changes go to the source list, then the view is built again

        public bool IsReadOnly { get { return false; } }
        public bool IsFixedSize { get { return false; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return this; } }

        public int Add(object value)
        {
            source.Add(value);
            Refresh();
            return view.IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            Add(value);
        }

        public void Remove(object value)
        {
            source.Remove(value);
            Refresh();
        }

        public void RemoveAt(int index)
        {
            Remove(view[index]);
        }

        public void Clear()
        {
            source.Clear();
            Refresh();
        }

        public bool Contains(object value) { return view.Contains(value); }
        public int IndexOf(object value) { return view.IndexOf(value); }
        public void CopyTo(Array array, int index) { ((ICollection)view).CopyTo(array, index); }
        public IEnumerator GetEnumerator() { return view.GetEnumerator(); }

        #endregion

        /// <summary>Orders values of a property: nulls first, then by IComparable, else by text.</summary>
        internal class ValueComparer : IComparer<object>
        {
            public static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object a, object b)
            {
                if (a == null || b == null)
                    return a == null ? (b == null ? 0 : -1) : 1;
                if (a is IComparable && a.GetType() == b.GetType())
                    return ((IComparable)a).CompareTo(b);
                if (IsNumber(a) && IsNumber(b))
                    return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
                return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
            }

            private static bool IsNumber(object x)
            {
                return x is int || x is long || x is short || x is byte || x is decimal || x is double || x is float;
            }
        }
    }

    /// <summary>The generic view: typed indexer and search by predicate.</summary>
    public class ObjectListView<T> : ObjectListView
    {
        public ObjectListView(IList<T> list) : base((IList)list) { }

        public new T this[int index]
        {
            get { return (T)base[index]; }
        }

        /// <summary>The index in the view of the first item that matches, or -1.</summary>
        public int Find(Predicate<T> match)
        {
            for (int i = 0; i < Count; i++)
                if (match((T)base[i]))
                    return i;
            return -1;
        }
    }
}
