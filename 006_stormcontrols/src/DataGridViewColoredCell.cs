/*
 * Paints a grid text cell as a colour swatch followed by the cell's text. The swatch colour does
 * not come from this cell's value. It is read from another cell in the same row, named by the
 * owning DataGridViewColoredColumn's ColorColumnName, and that cell may hold an ARGB int or a
 * Color. The base painter draws background and borders with empty text, then the swatch, the text
 * and the swatch outline are drawn on top.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace storm.controls {
	public class DataGridViewColoredCell: DataGridViewTextBoxCell {
		/// <summary>
		/// Paint overwrites this with the colour looked up from the row, so a value set here lasts
		/// only until the next paint.
		/// </summary>
		public Color Color {
			get { return color; }
			set { color = value; } 
		}
		Color color = Color.White;
		public DataGridViewColoredCell() : base() {
		}
		protected override void Paint(Graphics graphics, 
				Rectangle clipBounds, 
				Rectangle cellBounds, 
				int rowIndex, 
				DataGridViewElementStates cellState, 
				object value, 
				object formattedValue, 
				string errorText, 
				DataGridViewCellStyle cellStyle, 
				DataGridViewAdvancedBorderStyle advancedBorderStyle, 
				DataGridViewPaintParts paintParts) {
			// Empty formatted text lets the base draw background, borders and selection without
			// its own text, which would otherwise overlap the swatch.
			base.Paint(graphics, 
					clipBounds, 
					cellBounds, 
					rowIndex, 
					cellState, 
					value, 
					/* formattedValue */ "", 
					errorText, 
					cellStyle, 
					advancedBorderStyle, 
					paintParts);
			// Example: for a cell at (100, 50) with height 22, the swatch sits at (104, 54) and is
			// 15 wide and 14 high.
			RectangleF rect = new RectangleF(cellBounds.X+4, cellBounds.Y + 4, 15, cellBounds.Height - 8);
			DataGridViewColoredColumn scolumn = 
					(DataGridViewColoredColumn)this.OwningColumn;
			// If the column name is unknown, the lookup throws and the error is swallowed. The
			// colour is then White, as for an empty or non-colour value.
			color = Color.White;
			try {
				DataGridViewCell cell = this.DataGridView.Rows[rowIndex].Cells[scolumn.ColorColumnName];
				if(cell != null) {
					// An int is read as packed ARGB, so -65536 (0xFFFF0000) gives opaque red.
					if(cell.Value != null && cell.Value is int) {
						color = Color.FromArgb((int)cell.Value);
					}
					if(cell.Value != null && cell.Value is Color) {
						color = (Color)cell.Value;
					}
				}
			} catch (Exception) {
			}

			using (SolidBrush brush = new SolidBrush(color)) {
				graphics.FillRectangle(brush, rect);
			}

			// Mono's column InheritedStyle leaves out the grid's DefaultCellStyle (no font, empty
			// colours), so the two are merged here as .NET merges them.
			DataGridViewCellStyle columnStyle = new DataGridViewCellStyle(this.DataGridView.DefaultCellStyle);
			// ApplyStyle copies only the values the column actually sets over the grid defaults.
			columnStyle.ApplyStyle(scolumn.InheritedStyle);
			Font font = columnStyle.Font;
			string s = formattedValue.ToString();

			SizeF sizef = graphics.MeasureString(s, font);
			// Text starts 23 pixels in, just right of the swatch, which ends at 19. It is centred
			// vertically.
			PointF ptf = new PointF(Convert.ToSingle(23), (cellBounds.Height - sizef.Height) / 2);
			Color forecolor = columnStyle.ForeColor;
			// Selected cells switch to the selection fore colour. The highlight behind them came
			// from the base paint.
			if ((cellState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected) {
				forecolor = columnStyle.SelectionForeColor;
			}
			using (SolidBrush brText = new SolidBrush(forecolor)) {
				graphics.DrawString(s, font, brText, cellBounds.X + ptf.X, cellBounds.Y + ptf.Y);
			}

			// The swatch outline is drawn last, so the fill does not cover it.
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(rect);
			Pen pen = new Pen(Color.LightGray);
			graphics.DrawPath(pen, path);
			pen.Dispose();
			path.Dispose();
		}
	}

}
