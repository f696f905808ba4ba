using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace D3API.Common.Generic
{
    /// <summary>
    /// An ObservableCollection that may be changed from any thread: changes are made under a lock,
    /// and the change events are posted to the thread (synchronization context) that created it,
    /// so a window bound to it is only touched from its own thread.
    /// </summary>
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private readonly object _sync = new object();
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        protected override void InsertItem(int index, T item)
        {
            lock (_sync) base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            lock (_sync) base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            lock (_sync) base.SetItem(index, item);
        }

        protected override void MoveItem(int old_index, int new_index)
        {
            lock (_sync) base.MoveItem(old_index, new_index);
        }

        protected override void ClearItems()
        {
            lock (_sync) base.ClearItems();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_context == null || _context == SynchronizationContext.Current)
                base.OnCollectionChanged(e);
            else
                _context.Post(_ => base.OnCollectionChanged(e), null);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_context == null || _context == SynchronizationContext.Current)
                base.OnPropertyChanged(e);
            else
                _context.Post(_ => base.OnPropertyChanged(e), null);
        }
    }
}
