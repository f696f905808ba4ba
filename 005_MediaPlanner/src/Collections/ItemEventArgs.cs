using System;

namespace MediaPlanner.Collections
{
	/// <summary>
	/// Event data carrying one item.
	/// </summary>
	public class ItemEventArgs<T> : EventArgs
	{
		private readonly T item;

		public ItemEventArgs(T item)
		{
			this.item = item;
		}

		public T Item
		{
			get { return item; }
		}
	}
}
