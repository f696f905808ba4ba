using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace storm.controls {
	/// <summary>
	/// A DataGridView with one filter value per column, keyed by the column's DataPropertyName
	/// (a null value stands for blanks). Rows that don't match are hidden: through the Filter of
	/// the bound view where the source supports filtering, else by hiding the grid rows.
	/// </summary>
	public class DataGridViewEx : DataGridView {
		private readonly Dictionary<string, object> filters = new Dictionary<string, object>();
		// The view's own filter before this grid added its conditions.
		private string baseFilter;
		private IBindingListView filteredView;

		public bool HasFilter(string prop, object value) {
			object current;
			if (!filters.TryGetValue(prop, out current)) return false;
			return IsBlank(value) ? IsBlank(current) : !IsBlank(current) && SameValue(current, value);
		}

		public void SetFilter(string prop, object value) {
			filters[prop] = value;
			ApplyFilters();
		}

		public void RemoveFilters(string prop) {
			if (filters.Remove(prop))
				ApplyFilters();
		}

		protected virtual void ApplyFilters() {
			IBindingListView view = DataSource == null ? null
					: ListBindingHelper.GetList(DataSource, DataMember) as IBindingListView;
			if (view != null && view.SupportsFiltering) {
				if (filteredView != view) {
					filteredView = view;
					baseFilter = view.Filter;
				}
				view.Filter = BuildFilter();
				return;
			}
			CurrencyManager cm = DataSource == null ? null : (CurrencyManager)BindingContext[DataSource, DataMember];
			if (cm != null) cm.SuspendBinding();
			foreach (DataGridViewRow row in Rows) {
				if (!row.IsNewRow) row.Visible = Matches(row);
			}
			if (cm != null) cm.ResumeBinding();
		}

		/// <summary>
		/// The view's filter expression: the base filter and one condition per filtered column.
		/// </summary>
		protected virtual string BuildFilter() {
			List<string> parts = new List<string>();
			if (!string.IsNullOrEmpty(baseFilter)) parts.Add("(" + baseFilter + ")");
			foreach (KeyValuePair<string, object> f in filters) {
				string col = "[" + f.Key.Replace("]", "\\]") + "]";
				if (IsBlank(f.Value))
					parts.Add("(" + col + " IS NULL OR Convert(" + col + ", 'System.String') = '')");
				else
					parts.Add(col + " = " + Literal(f.Value));
			}
			return string.Join(" AND ", parts.ToArray());
		}

		protected bool Matches(DataGridViewRow row) {
			foreach (KeyValuePair<string, object> f in filters) {
				DataGridViewCell cell = FindCell(row, f.Key);
				if (cell == null) continue;
				object v = cell.Value;
				if (IsBlank(f.Value) ? !IsBlank(v) : IsBlank(v) || !SameValue(f.Value, v)) return false;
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

		protected static bool IsBlank(object v) {
			return v == null || v == DBNull.Value || (v is string && ((string)v).Length == 0);
		}

		protected static bool SameValue(object a, object b) {
			return a.Equals(b) || string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture),
					Convert.ToString(b, CultureInfo.InvariantCulture));
		}

		private static string Literal(object v) {
			if (v is DateTime)
				return "#" + ((DateTime)v).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
			if (v is bool) return v.ToString();
			if (v is IFormattable && !(v is Enum))
				return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
			if (v is Enum) return Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture);
			return "'" + Convert.ToString(v, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
		}
	}
}
