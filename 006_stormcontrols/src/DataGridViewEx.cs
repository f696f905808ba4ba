/*
 * Filters a grid by two sets of conditions: one value per bound property, set through SetFilter,
 * RemoveFilters or SetFilterFromBinary, and named external filters of allowed short values. Every
 * change goes through ApplyFilters. It either writes an expression built by BuildFilter into the
 * bound IBindingListView, or, for other sources, hides each row that Matches rejects. The grid
 * also remembers the user's last sort so RestoreSortOrder can repeat it, and each completed
 * rebinding applies the filters again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace storm.controls {
	/// <summary>
	/// A DataGridView with one filter value per column, keyed by the column's DataPropertyName
	/// (a null value stands for blanks), plus named external filters (allowed values per column).
	/// Rows that don't match are hidden: through the Filter of the bound view where the source
	/// supports filtering, else by hiding the grid rows. A click on a header's filter button opens
	/// the column's value list (ComboPopupControl) in a PopupForm.
	/// </summary>
	public class DataGridViewEx : DataGridView {
		/// <summary>
		/// Keyed by DataPropertyName; null, DBNull or an empty string as the value means only blank
		/// cells pass.
		/// </summary>
		private Dictionary<string, object> filters = new Dictionary<string, object>();
		private readonly Dictionary<string, ExternalStatusFilter> externalFilters = new Dictionary<string, ExternalStatusFilter>();
		// The view's own filter before this grid added its conditions.
		private string baseFilter;
		/// <summary>
		/// The view whose Filter was last captured into baseFilter; a different view makes
		/// ApplyFilters capture its filter anew.
		/// </summary>
		private IBindingListView filteredView;
		/// <summary>
		/// Guards ApplyFilters against running again while it changes the view's Filter or row
		/// visibility, which can raise binding events that lead back to it.
		/// </summary>
		private bool applying;
		private string sortColumn;
		private ListSortDirection sortDirection;

		public bool HasFilter(string prop, object value) {
			object current;
			if (!filters.TryGetValue(prop, out current)) return false;
			// Blank matches blank only; otherwise SameValue compares, so a filter of 5 and a value
			// of "5" count as the same.
			return IsBlank(value) ? IsBlank(current) : !IsBlank(current) && SameValue(current, value);
		}

		public bool HasFilter(string prop) {
			return filters.ContainsKey(prop);
		}

		public void SetFilter(string prop, object value) {
			filters[prop] = value;
			ApplyFilters();
			OnFilterUsed(prop);
		}

		public void RemoveFilters(string prop) {
			if (!filters.Remove(prop)) return;
			ApplyFilters();
			OnFilterUsed(prop);
		}

		public void UpdateExternalFilters(string name, ExternalStatusFilter filter) {
			externalFilters[name] = filter;
			ApplyFilters();
		}

		/// <summary>
		/// The column filters as bytes (null when there is none), for SetFilterFromBinary.
		/// </summary>
		public byte[] GetBinaryFromFilter() {
			if (filters.Count == 0) return null;
			using (MemoryStream ms = new MemoryStream()) {
				new BinaryFormatter().Serialize(ms, filters);
				return ms.ToArray();
			}
		}

		public void SetFilterFromBinary(byte[] data) {
			// Old keys are collected before the swap and new ones after, so columns whose filter
			// disappeared are notified too; a key in both sets is notified twice.
			List<string> changed = new List<string>(filters.Keys);
			using (MemoryStream ms = new MemoryStream(data)) {
				filters = (Dictionary<string, object>)new BinaryFormatter().Deserialize(ms);
			}
			changed.AddRange(filters.Keys);
			ApplyFilters();
			foreach (string prop in changed) OnFilterUsed(prop);
		}

		/// <summary>
		/// Selects the row and makes it current; -1 clears the selection and the current cell.
		/// </summary>
		public void SelectRow(int index) {
			if (index < 0) {
				CurrentCell = null;
				ClearSelection();
				return;
			}
			if (index >= Rows.Count || !Rows[index].Visible) return;
			// The current cell is put on the row's first visible cell, because DataGridView does
			// not accept an invisible cell as current.
			foreach (DataGridViewCell cell in Rows[index].Cells) {
				if (cell.Visible) {
					CurrentCell = cell;
					break;
				}
			}
			ClearSelection();
			Rows[index].Selected = true;
		}

		public int GetFirstSelectedRowIndex() {
			int first = -1;
			foreach (DataGridViewCell cell in SelectedCells) {
				if (first < 0 || cell.RowIndex < first) first = cell.RowIndex;
			}
			return first;
		}

		/// <summary>
		/// Sorts again by the column and direction the user chose last, e.g. after the data source
		/// was replaced.
		/// </summary>
		public void RestoreSortOrder() {
			if (sortColumn == null || !Columns.Contains(sortColumn)) return;
			IBindingList list = DataSource == null ? null : ListBindingHelper.GetList(DataSource, DataMember) as IBindingList;
			// A bound grid can only sort through an IBindingList that supports sorting; an unbound
			// grid (no DataSource) sorts its own rows.
			if (DataSource != null && (list == null || !list.SupportsSorting)) return;
			Sort(Columns[sortColumn], sortDirection);
		}

		protected override void OnSorted(EventArgs e) {
			if (SortedColumn != null) {
				sortColumn = SortedColumn.Name;
				sortDirection = SortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
			}
			base.OnSorted(e);
		}

		protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e) {
			base.OnDataBindingComplete(e);
			if (filters.Count > 0 || externalFilters.Count > 0) ApplyFilters();
		}

		protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e) {
			DataGridViewHeaderCellEx cell = e.ColumnIndex < 0 ? null : Columns[e.ColumnIndex].HeaderCell as DataGridViewHeaderCellEx;
			// Only a left click on the header's filter button opens the popup; other header clicks
			// keep the base behaviour such as sorting.
			if (cell != null && e.Button == MouseButtons.Left && cell.IsOnButton(e.X))
				ShowFilterPopup(cell);
			else
				base.OnColumnHeaderMouseClick(e);
		}

		/// <summary>
		/// Opens the column's value list under its header. Choosing a value filters the column by
		/// it, "All" removes the column's filter.
		/// </summary>
		public IGridPopupControl ShowFilterPopup(DataGridViewHeaderCellEx cell) {
			DataGridViewColumn column = cell.OwningColumn;
			string prop = column.DataPropertyName;
			List<object> values = new List<object>();
			Dictionary<object, string> valueMap = new Dictionary<object, string>();
			object current;
			// current is set only when the column has a filter; a blank filter turns the blanks
			// choice on even if no shown row is blank.
			bool hasBlanks = filters.TryGetValue(prop, out current) && IsBlank(current);
			// The filter value itself is listed first, so it remains a choice even when no shown
			// row holds it.
			if (current != null && !hasBlanks) {
				values.Add(current);
				valueMap[current] = Convert.ToString(current);
			}
			foreach (DataGridViewRow row in Rows) {
				if (row.IsNewRow || !row.Visible) continue;
				object v = row.Cells[column.Index].Value;
				if (IsBlank(v)) {
					hasBlanks = true;
				} else if (!valueMap.ContainsKey(v)) {
					values.Add(v);
					// valueMap maps each raw value to its display text; it removes duplicates and
					// gives the text the list is sorted by.
					valueMap[v] = Convert.ToString(row.Cells[column.Index].FormattedValue);
				}
			}
			values.Sort(delegate(object a, object b) { return string.Compare(valueMap[a], valueMap[b], StringComparison.CurrentCulture); });

			ComboPopupControl popup = new ComboPopupControl();
			popup.Clear();
			popup.Update(this, prop, values, valueMap, hasBlanks, !HasFilter(prop));
			// Row index -1 gives the header cell's rectangle; the popup opens under its bottom
			// edge.
			Rectangle r = GetCellDisplayRectangle(column.Index, -1, false);
			PopupForm form = new PopupForm();
			form.Size = popup.GetPreferredSize(Size.Empty);
			form.Location = PointToScreen(new Point(r.Left, r.Bottom));
			popup.Control.Dock = DockStyle.Fill;
			form.Controls.Add(popup.Control);
			popup.Applied += delegate {
				popup.Fill(this, cell);
				form.Close();
			};
			form.FormClosed += delegate { popup.Dispose(); };
			form.Show(FindForm());
			return popup;
		}

		private void OnFilterUsed(string prop) {
			foreach (DataGridViewColumn c in Columns) {
				DataGridViewTextBoxColumnEx ex = c as DataGridViewTextBoxColumnEx;
				if (ex != null && ex.DataPropertyName == prop) ex.OnFilterUsed(EventArgs.Empty);
			}
			Invalidate();
		}

		protected virtual void ApplyFilters() {
			if (applying) return;
			applying = true;
			try {
				IBindingListView view = DataSource == null ? null
						: ListBindingHelper.GetList(DataSource, DataMember) as IBindingListView;
				// First path: a filtering view gets the expression, and its Filter is only
				// reassigned when it differs, sparing the source a needless refresh.
				if (view != null && view.SupportsFiltering) {
					if (filteredView != view) {
						filteredView = view;
						baseFilter = view.Filter;
					}
					string filter = BuildFilter();
					if ((view.Filter ?? "") != filter) view.Filter = filter;
					return;
				}
				// Second path: rows are hidden one by one. Binding is suspended meanwhile because
				// a bound grid refuses to hide the row at the currency manager's position; the new
				// row is never hidden.
				CurrencyManager cm = DataSource == null ? null : (CurrencyManager)BindingContext[DataSource, DataMember];
				if (cm != null) cm.SuspendBinding();
				foreach (DataGridViewRow row in Rows) {
					if (!row.IsNewRow) row.Visible = Matches(row);
				}
				if (cm != null) cm.ResumeBinding();
			} finally {
				applying = false;
			}
		}

		/// <summary>
		/// The view's filter expression: the base filter and one condition per filtered column.
		/// </summary>
		protected virtual string BuildFilter() {
			List<string> parts = new List<string>();
			// Example: base filter "Active = 1", a filter Name = "A'B", a blank filter on Note and
			// an external Status list {1, 2} give "(Active = 1) AND [Name] = 'A''B' AND ([Note] IS
			// NULL OR Convert([Note], 'System.String') = '') AND [Status] IN (1, 2)", the column
			// conditions in dictionary order.
			if (!string.IsNullOrEmpty(baseFilter)) parts.Add("(" + baseFilter + ")");
			foreach (KeyValuePair<string, object> f in filters) {
				string col = ColumnName(f.Key);
				if (IsBlank(f.Value))
					parts.Add("(" + col + " IS NULL OR Convert(" + col + ", 'System.String') = '')");
				else
					parts.Add(col + " = " + Literal(f.Value));
			}
			foreach (ExternalStatusFilter ext in externalFilters.Values) {
				foreach (KeyValuePair<string, List<short>> f in ext.Values) {
					// An empty list of allowed values sets no condition rather than rejecting
					// every row.
					if (f.Value.Count == 0) continue;
					List<string> list = new List<string>();
					foreach (short v in f.Value) list.Add(v.ToString(CultureInfo.InvariantCulture));
					parts.Add(ColumnName(f.Key) + " IN (" + string.Join(", ", list.ToArray()) + ")");
				}
			}
			return string.Join(" AND ", parts.ToArray());
		}

		protected bool Matches(DataGridViewRow row) {
			foreach (KeyValuePair<string, object> f in filters) {
				DataGridViewCell cell = FindCell(row, f.Key);
				if (cell == null) continue;
				object v = cell.Value;
				// Same rule as HasFilter: a blank filter wants a blank cell, any other wants a
				// non-blank equal value; properties with no column in this grid are not checked.
				if (IsBlank(f.Value) ? !IsBlank(v) : IsBlank(v) || !SameValue(f.Value, v)) return false;
			}
			foreach (ExternalStatusFilter ext in externalFilters.Values) {
				foreach (KeyValuePair<string, List<short>> f in ext.Values) {
					DataGridViewCell cell = FindCell(row, f.Key);
					if (cell == null || f.Value.Count == 0) continue;
					if (IsBlank(cell.Value) || !f.Value.Contains(Convert.ToInt16(cell.Value))) return false;
				}
			}
			return true;
		}

		private DataGridViewCell FindCell(DataGridViewRow row, string prop) {
			foreach (DataGridViewColumn c in Columns) {
				if (c.DataPropertyName == prop || (string.IsNullOrEmpty(c.DataPropertyName) && c.Name == prop))
					return row.Cells[c.Index];
			}
			return null;
		}

		private static string ColumnName(string prop) {
			// Brackets the name for the filter expression, escaping ] with a backslash: "a]b"
			// becomes "[a\]b]".
			return "[" + prop.Replace("]", "\\]") + "]";
		}

		protected static bool IsBlank(object v) {
			return v == null || v == DBNull.Value || (v is string && ((string)v).Length == 0);
		}

		protected static bool SameValue(object a, object b) {
			// Callers pass a non-blank first argument. Example: 5 and 5L are not Equal, but both
			// print as "5" and count as the same.
			return a.Equals(b) || string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture),
					Convert.ToString(b, CultureInfo.InvariantCulture));
		}

		private static string Literal(object v) {
			// DateTime and enums are checked before IFormattable, which they also implement; dates
			// become #MM/dd/yyyy HH:mm:ss#, enums their integer value, numbers use invariant
			// culture so 1.5 never becomes 1,5, and other values are quoted with ' doubled.
			if (v is DateTime)
				return "#" + ((DateTime)v).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
			if (v is bool) return v.ToString();
			if (v is Enum) return Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture);
			if (v is IFormattable)
				return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
			return "'" + Convert.ToString(v, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
		}
	}
}
