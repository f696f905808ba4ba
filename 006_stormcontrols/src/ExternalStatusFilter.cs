using System.Collections.Generic;

namespace storm.controls {
	/// <summary>
	/// Filters set from outside the grid (status buttons): per column, the values its rows may
	/// have. A column with no value left puts no condition on the rows.
	/// </summary>
	public class ExternalStatusFilter {
		private readonly Dictionary<string, List<short>> values = new Dictionary<string, List<short>>();

		public void AddExternalFilter(string column, short value) {
			List<short> list;
			if (!values.TryGetValue(column, out list))
				values[column] = list = new List<short>();
			if (!list.Contains(value)) list.Add(value);
		}

		public void RemoveExternalFilter(string column, short value) {
			List<short> list;
			if (values.TryGetValue(column, out list)) list.Remove(value);
		}

		public IDictionary<string, List<short>> Values {
			get { return values; }
		}
	}
}
