using System.Collections.Generic;

namespace storm.controls.planningGrid {
	/// <summary>
	/// The selected cells of a PlanningGrid, in display coordinates.
	/// </summary>
	public interface IGridSelection {
		IEnumerable<CellLocation> Cells { get; }
		bool HasSelection { get; }
		void Clear();
		/// <summary>Adds the rectangle between two corner cells.</summary>
		void SelectRect(CellLocation from, CellLocation to);
	}
}
