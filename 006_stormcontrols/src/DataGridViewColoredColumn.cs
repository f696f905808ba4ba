/*
 * A read-only grid column whose cells are DataGridViewColoredCell. ColorColumnName names the
 * column in the same row that supplies each swatch colour.
 */
using System.Windows.Forms;

namespace storm.controls {
	public class DataGridViewColoredColumn: DataGridViewColumn {
		public string ColorColumnName {
			get { return colorColumnName; }
			set { colorColumnName = value; } 
		}
		string colorColumnName = "";
		public DataGridViewColoredColumn()
			: base(new DataGridViewColoredCell()) {
				this.ReadOnly = true;
		}
	}

}
