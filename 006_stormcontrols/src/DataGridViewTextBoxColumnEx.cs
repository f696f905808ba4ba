using System;
using System.Windows.Forms;

namespace storm.controls {
	/// <summary>
	/// A text column of a DataGridViewEx whose header opens a filter pop-up. FilterUsed is raised
	/// whenever the grid sets or removes this column's filter.
	/// </summary>
	public class DataGridViewTextBoxColumnEx : DataGridViewTextBoxColumn {
		private FilterType filterType = FilterType.TextBoxFilter;

		public event EventHandler FilterUsed;

		public DataGridViewTextBoxColumnEx() {
			HeaderCell = new DataGridViewHeaderCellEx();
		}

		public FilterType FilterType {
			get { return filterType; }
			set { filterType = value; }
		}

		public bool IsFilter {
			get {
				DataGridViewEx grid = DataGridView as DataGridViewEx;
				return grid != null && grid.HasFilter(DataPropertyName);
			}
		}

		public void ClearFilter() {
			DataGridViewEx grid = DataGridView as DataGridViewEx;
			if (grid != null) grid.RemoveFilters(DataPropertyName);
		}

		internal void OnFilterUsed(EventArgs e) {
			if (FilterUsed != null) FilterUsed(this, e);
		}

		public override object Clone() {
			DataGridViewTextBoxColumnEx c = (DataGridViewTextBoxColumnEx)base.Clone();
			c.filterType = filterType;
			return c;
		}
	}
}
