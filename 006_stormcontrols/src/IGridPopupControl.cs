using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace storm.controls {
	/// <summary>
	/// The content of a column-filter pop-up of a DataGridViewEx. Update lists a column's values,
	/// Fill writes the chosen value back to the grid as the column's filter.
	/// </summary>
	public interface IGridPopupControl {
		event EventHandler Hidden;
		event EventHandler Applied;

		Size GetPreferredSize(Size proposedSize);
		void Clear();
		void Update(DataGridViewEx grid,
					string prop,
					IList<object> values,
					Dictionary<object, string> valueMap,
					bool hasBlanks,
					bool all);
		void Fill(DataGridViewEx grid, DataGridViewHeaderCellEx cell);
		Control Control { get; }
	}
}
