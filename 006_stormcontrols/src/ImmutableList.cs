using System.Collections;
using System.Collections.Generic;

namespace storm.controls {
	/// <summary>
	/// A read-only copy of a sequence; settings hold lists of this kind and are replaced whole.
	/// </summary>
	public class ImmutableList<T> : IEnumerable<T> {
		private readonly List<T> items;

		public ImmutableList(IEnumerable<T> items) {
			this.items = new List<T>(items);
		}

		public ImmutableList(List<T> items) : this((IEnumerable<T>)items) {
		}

		public int Count {
			get { return items.Count; }
		}

		public T this[int index] {
			get { return items[index]; }
		}

		public bool Contains(T item) {
			return items.Contains(item);
		}

		public T[] ToArray() {
			return items.ToArray();
		}

		public IEnumerator<T> GetEnumerator() {
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
