using System;
using System.Collections.Generic;

namespace storm.controls.planningGrid {
	/// <summary>
	/// What a PlanningGrid shows: one row per MediaPlanRow, one column per day from Begin, each
	/// cell a MediaBlockInfo. Rows and columns are source indices.
	/// </summary>
	public interface IMediaPlanSource {
		int RowsCount { get; }
		int ColumnsCount { get; }
		IList<MediaPlanRow> Rows { get; }
		DateTime Begin { get; }
		DateTime GetColumnDate(int column);
		bool ReadOnly { get; }

		MediaBlockInfo GetMediaBlock(int row, int column);
		string GetColumnSummary(int column);
		MediaPlanRowSummary GetRowSummary(int row);
		/// <summary>0: the total count, 1: the total cost.</summary>
		string GetRightBottomText(int column);
		bool ColumnVisible(int column);
		bool RowVisible(int row);

		bool IsDragSource(int row, int column);
		bool CanDrop(int fromRow, int fromColumn, int toRow, int toColumn);
		void DoDragAndDrop(int fromRow, int fromColumn, int toRow, int toColumn);
		void AddTrailer(int row, int column, int index);

		/// <summary>An id that stays with the cell's content when rows or columns change.</summary>
		object GetIDOfCell(CellLocation location);
		CellLocation GetLocationByID(object id);

		event EventHandler Changed;
		event EventHandler MetadataChanged;
		event MediaBlockEventHandler BlockChanged;
	}

	public class MediaPlanRow {
		private readonly TimeSpan from;
		private readonly TimeSpan to;
		private readonly string type;

		public MediaPlanRow(TimeSpan from, TimeSpan to, string typeName) {
			this.from = from;
			this.to = to;
			this.type = typeName;
		}

		public TimeSpan From {
			get { return from; }
		}

		public TimeSpan To {
			get { return to; }
		}

		public string Type {
			get { return type; }
		}
	}

	public class MediaPlanRowSummary {
		private readonly string count;
		private readonly string cost;

		public MediaPlanRowSummary(string count, string cost) {
			this.count = count;
			this.cost = cost;
		}

		public string Count {
			get { return count; }
		}

		public string Cost {
			get { return cost; }
		}
	}

	[Flags]
	public enum MediaBlockFillType {
		EmptyCell = 0,
		Loaded = 1,
		Weekend = 2,
		Partial = 4,
		Full = 8,
		ClosedDay = 16
	}

	/// <summary>
	/// What a cell's figure shows. The second group names the same views in the advertising
	/// schedule, the third its text cells.
	/// </summary>
	public enum BlockOccupationType {
		Current,
		CheckedOnly,
		OccupiedTime,
		FreeTime,
		OccupiedPercentTime,
		WorkingSeconds,
		FreeSeconds,
		FillSeconds,
		Identifiers,
		OccupationDuration,
		FreeDuration
	}

	public class MediaBlockEventArgs : EventArgs {
		private readonly int row;
		private readonly int column;

		public MediaBlockEventArgs(int row, int column) {
			this.row = row;
			this.column = column;
		}

		public int Row {
			get { return row; }
		}

		public int Column {
			get { return column; }
		}
	}

	public delegate void MediaBlockEventHandler(object sender, MediaBlockEventArgs e);
}
