/*
 * Draws an image before a text cell's text, chosen per row. The cell reads the owning column's
 * ImageIdDataSource property from the row's bound item and looks that id up in the column's
 * ImagePairs through ImageViewPair.Find. Without a column setting, bound item, property or match,
 * the cell paints as a plain text box cell.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace storm.controls {
	/// <summary>
	/// A text column that shows, left of the text, the image whose id the row's bound item holds
	/// in the property named by ImageIdDataSource.
	/// </summary>
	public class DataGridViewImagedColumn : DataGridViewTextBoxColumn {
		private string imageIdDataSource;
		private List<ImageViewPair> imagePairs;

		public DataGridViewImagedColumn() {
			CellTemplate = new DataGridViewImagedCell();
		}

		public string ImageIdDataSource {
			get { return imageIdDataSource; }
			set { imageIdDataSource = value; }
		}

		public List<ImageViewPair> ImagePairs {
			get { return imagePairs; }
			set { imagePairs = value; }
		}

		public override object Clone() {
			// base.Clone knows nothing of the two fields, so they are copied here; the ImagePairs
			// list is shared by reference between the clones.
			DataGridViewImagedColumn c = (DataGridViewImagedColumn)base.Clone();
			c.imageIdDataSource = imageIdDataSource;
			c.imagePairs = imagePairs;
			return c;
		}
	}

	public class DataGridViewImagedCell : DataGridViewTextBoxCell {
		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
				int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue,
				string errorText, DataGridViewCellStyle cellStyle,
				DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {
			Image image = null;
			DataGridViewImagedColumn column = OwningColumn as DataGridViewImagedColumn;
			if (column != null && !string.IsNullOrEmpty(column.ImageIdDataSource) && rowIndex >= 0) {
				// SharedRow reads the row without unsharing it, DataBoundItem is null for unbound
				// rows, and the property name is matched ignoring case.
				object item = DataGridView.Rows.SharedRow(rowIndex).DataBoundItem;
				PropertyDescriptor pd = item == null ? null
						: TypeDescriptor.GetProperties(item).Find(column.ImageIdDataSource, true);
				if (pd != null) image = ImageViewPair.Find(column.ImagePairs, pd.GetValue(item));
			}
			if (image == null) {
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue,
						errorText, cellStyle, advancedBorderStyle, paintParts);
				return;
			}
			// The background and border first, then the image, then the text beside it.
			base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, "",
					errorText, cellStyle, advancedBorderStyle, paintParts);
			// w is the width ImageViewPair.Paint returns; the text rectangle starts that far
			// right, so a 16-pixel result in a 100-pixel cell leaves the text 84 pixels, cut with
			// an ellipsis.
			int w = ImageViewPair.Paint(graphics, cellBounds, image);
			bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
			Rectangle text = new Rectangle(cellBounds.X + w, cellBounds.Y, cellBounds.Width - w, cellBounds.Height);
			TextRenderer.DrawText(graphics, System.Convert.ToString(formattedValue), cellStyle.Font, text,
					selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
					TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
		}
	}
}
