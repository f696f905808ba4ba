/*
 * An immutable row and column pair compared by value, so it can serve as a dictionary key or be
 * found with List.Contains; Empty, (-1, -1), stands for no cell.
 */
namespace storm.controls.planningGrid {
	/// <summary>
	/// A cell of the planning grid by row and column; Empty is (-1, -1).
	/// </summary>
	public struct CellLocation {
		public static readonly CellLocation Empty = new CellLocation(-1, -1);

		private readonly int row;
		private readonly int column;

		public CellLocation(int row, int column) {
			this.row = row;
			this.column = column;
		}

		public int Row {
			get { return row; }
		}

		public int Column {
			get { return column; }
		}

		public static bool operator ==(CellLocation a, CellLocation b) {
			return a.row == b.row && a.column == b.column;
		}

		public static bool operator !=(CellLocation a, CellLocation b) {
			return !(a == b);
		}

		public override bool Equals(object obj) {
			return obj is CellLocation && (CellLocation)obj == this;
		}

		public override int GetHashCode() {
			// Example: (2, 3) hashes to 2 * 397 ^ 3 = 794 ^ 3 = 793.
			return row * 397 ^ column;
		}

		public override string ToString() {
			return "(" + row + ", " + column + ")";
		}
	}
}
