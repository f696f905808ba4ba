using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace D3API.Common.Generic
{
	/// <summary>
	/// List whose items are fixed when it is built; a changed list is a new instance.
	/// </summary>
	[Serializable]
	public class ImmutableList<T> : ReadOnlyCollection<T>
	{
		public ImmutableList() : base(new List<T>())
		{
		}

		public ImmutableList(IEnumerable<T> items) : base(new List<T>(items))
		{
		}

		public T[] ToArray()
		{
			T[] array = new T[Count];
			CopyTo(array, 0);
			return array;
		}
	}
}
