using System.Drawing;
using System.Windows.Forms;

namespace storm.controls {
	/// <summary>
	/// The column header cell of a DataGridViewEx: it draws a filter button at its right edge,
	/// blue while the column is filtered, and a click on it opens the column's filter pop-up.
	/// </summary>
	public class DataGridViewHeaderCellEx : DataGridViewColumnHeaderCell {
		internal const int ButtonWidth = 14;

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
				int rowIndex, DataGridViewElementStates dataGridViewElementState, object value,
				object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
				DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {
			base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value,
					formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
			DataGridViewEx grid = DataGridView as DataGridViewEx;
			if (grid == null || OwningColumn == null) return;
			int x = cellBounds.Right - ButtonWidth + 3, y = cellBounds.Top + cellBounds.Height / 2 - 2;
			Point[] arrow = { new Point(x, y), new Point(x + 8, y), new Point(x + 4, y + 5) };
			graphics.FillPolygon(grid.HasFilter(OwningColumn.DataPropertyName) ? Brushes.RoyalBlue : Brushes.DimGray, arrow);
		}

		/// <summary>
		/// True when x (from the left of the cell) falls on the filter button.
		/// </summary>
		internal bool IsOnButton(int x) {
			return OwningColumn != null && x >= OwningColumn.Width - ButtonWidth;
		}
	}
}
