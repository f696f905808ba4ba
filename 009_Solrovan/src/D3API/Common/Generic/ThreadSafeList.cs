using System;
using System.Collections;
using System.Collections.Generic;

namespace D3API.Common.Generic
{
	/// <summary>
	/// List that several threads may use at once: every call takes the list's lock, and
	/// enumeration runs over a copy made under it.
	/// </summary>
	public class ThreadSafeList<T> : IEnumerable<T>
	{
		private readonly List<T> items = new List<T>();

		public int Count
		{
			get { lock (items) return items.Count; }
		}

		public void Add(T item)
		{
			lock (items) items.Add(item);
		}

		public void Clear()
		{
			lock (items) items.Clear();
		}

		public bool Contains(T item)
		{
			lock (items) return items.Contains(item);
		}

		public bool Exists(Predicate<T> match)
		{
			lock (items) return items.Exists(match);
		}

		public List<T> FindAll(Predicate<T> match)
		{
			lock (items) return items.FindAll(match);
		}

		public IEnumerator<T> GetEnumerator()
		{
			lock (items) return new List<T>(items).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
