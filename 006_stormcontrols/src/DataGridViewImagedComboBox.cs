/*
 * Shows an image beside a combo-box cell's text, looked up in the owning column's ImagePairs by
 * the cell value itself; a cell with no match paints as usual.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace storm.controls {
	/// <summary>
	/// A combo-box column that shows, left of the text, the image whose id is the cell's value.
	/// </summary>
	public class DataGridViewImagedComboBox : DataGridViewComboBoxColumn {
		private List<ImageViewPair> imagePairs;

		public DataGridViewImagedComboBox() {
			CellTemplate = new DataGridViewImagedComboBoxCell();
		}

		public List<ImageViewPair> ImagePairs {
			get { return imagePairs; }
			set { imagePairs = value; }
		}

		public override object Clone() {
			DataGridViewImagedComboBox c = (DataGridViewImagedComboBox)base.Clone();
			// Copies the field base.Clone does not know; the list is shared between the clones.
			c.imagePairs = imagePairs;
			return c;
		}
	}

	public class DataGridViewImagedComboBoxCell : DataGridViewComboBoxCell {
		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
				int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue,
				string errorText, DataGridViewCellStyle cellStyle,
				DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {
			DataGridViewImagedComboBox column = OwningColumn as DataGridViewImagedComboBox;
			Image image = column == null ? null : ImageViewPair.Find(column.ImagePairs, value);
			if (image == null) {
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue,
						errorText, cellStyle, advancedBorderStyle, paintParts);
				return;
			}
			using (Brush back = new SolidBrush((cellState & DataGridViewElementStates.Selected) != 0 ? cellStyle.SelectionBackColor : cellStyle.BackColor)) {
				// The background is filled by hand, one pixel short at the bottom so the grid line
				// under the cell stays visible.
				graphics.FillRectangle(back, cellBounds.X, cellBounds.Y, cellBounds.Width, cellBounds.Height - 1);
			}
			int w = ImageViewPair.Paint(graphics, cellBounds, image);
			// The base then paints the whole combo cell, text and drop-down button included, into
			// what is left right of the image.
			Rectangle rest = new Rectangle(cellBounds.X + w, cellBounds.Y, cellBounds.Width - w, cellBounds.Height);
			base.Paint(graphics, clipBounds, rest, rowIndex, cellState, value, formattedValue,
					errorText, cellStyle, advancedBorderStyle, paintParts);
		}
	}
}
