using System.Windows.Forms;

namespace storm.controls {
	/// <summary>
	/// The column header cell of a DataGridViewEx; a pop-up fills its column's filter through it.
	/// </summary>
	public class DataGridViewHeaderCellEx : DataGridViewColumnHeaderCell {
	}
}
