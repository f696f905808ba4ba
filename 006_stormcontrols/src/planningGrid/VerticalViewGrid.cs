using System;
using System.Windows.Forms;
using MediaPlanner;
using MediaPlanner.Forms;
using MediaPlanner.ObjectModel;

namespace storm.controls.planningGrid {
	/// <summary>
	/// MediaPlanForm's second grid: the plan's blocks as a list, one line per visible day and
	/// visible row of the MediaGridView, with the block's occupation and spots. It uses 005's
	/// MediaGridView, Phonogram, ExternalSettings and CursorPositionChangedEvent, so it is compiled
	/// with 005, not in 006's ItemGroup.
	/// </summary>
	public class VerticalViewGrid : UserControl {
		private const string LayoutPath = "VerticalViewGrid\\ColumnWidth\\";

		private readonly DataGridView grid = new DataGridView();
		private bool filling;
		private bool cursorPositionChanged;

		public VerticalViewGrid() {
			grid.Dock = DockStyle.Fill;
			grid.ReadOnly = true;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.MultiSelect = false;
			grid.RowHeadersVisible = false;
			grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			grid.Columns.Add("Date", "Дата");
			grid.Columns.Add("Time", "Время");
			grid.Columns.Add("Type", "Тип");
			grid.Columns.Add("Occupation", "Занятость");
			grid.Columns.Add("Spots", "Ролики");
			grid.Columns["Spots"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			grid.SelectionChanged += OnGridSelectionChanged;
			grid.CellDoubleClick += OnGridCellDoubleClick;
			Controls.Add(grid);
		}

		/// <summary>Row and column of the media grid view; raised when the user moves the cursor.</summary>
		public event CursorPositionChangedEvent OnCursorPositionChangedEvent;

		/// <summary>Raised by a double click on a block when the grid is not read-only.</summary>
		public event EventHandler AddTrailer;

		public bool ReadOnlyState { get; set; }

		/// <summary>True while a cursor move made by the user is being passed on.</summary>
		public bool IsCursorPositionChanged() {
			return cursorPositionChanged;
		}

		public void UpdateGrid(MediaGridView view) {
			CellLocation selected = SelectedLocation();
			filling = true;
			try {
				grid.Rows.Clear();
				for (int column = 0; view != null && column < view.ColumnsCount; column++) {
					if (!view.ColumnVisible(column)) continue;
					for (int row = 0; row < view.RowsCount; row++) {
						if (!view.RowVisible(row) || view.GetBlock(column, row) == null) continue;
						MediaPlanRow planRow = view.Rows[row];
						MediaBlockInfo block = view.GetMediaBlock(row, column);
						string[] spots = new string[block.Trailers.Count];
						for (int i = 0; i < spots.Length; i++) spots[i] = block.Trailers[i].Text;
						int index = grid.Rows.Add(view.GetColumnDate(column).ToShortDateString(),
								planRow.From.ToString(@"hh\:mm") + "-" + planRow.To.ToString(@"hh\:mm"),
								planRow.Type, block.OccupationText, string.Join(", ", spots));
						grid.Rows[index].Tag = new CellLocation(row, column);
					}
				}
				grid.ClearSelection();
				if (selected != CellLocation.Empty) Select(selected.Row, selected.Column);
			} finally {
				filling = false;
			}
		}

		public void ClearMediaGrid() {
			filling = true;
			try {
				grid.Rows.Clear();
			} finally {
				filling = false;
			}
		}

		/// <summary>
		/// Moves the cursor to the block at the media grid view's row and column; no event is raised.
		/// The spot is that of the plan in the block, null for none.
		/// </summary>
		public void SetCursorPosition(int row, int column, Phonogram spot) {
			filling = true;
			try {
				grid.ClearSelection();
				Select(row, column);
			} finally {
				filling = false;
			}
		}

		public void LoadLayout(ExternalSettings settings) {
			if (settings == null) return;
			foreach (DataGridViewColumn column in grid.Columns) {
				object width = settings.GetValue(LayoutPath + column.Name);
				if (width != null && column.AutoSizeMode != DataGridViewAutoSizeColumnMode.Fill)
					column.Width = Convert.ToInt32(width);
			}
		}

		public void SaveLayout(ExternalSettings settings) {
			if (settings == null) return;
			foreach (DataGridViewColumn column in grid.Columns)
				settings.SetValue(LayoutPath + column.Name, column.Width);
		}

		private void Select(int row, int column) {
			foreach (DataGridViewRow gridRow in grid.Rows) {
				CellLocation location = (CellLocation)gridRow.Tag;
				if (location.Row == row && location.Column == column) {
					gridRow.Selected = true;
					grid.CurrentCell = gridRow.Cells[0];
					return;
				}
			}
		}

		private CellLocation SelectedLocation() {
			return grid.SelectedRows.Count == 0 || grid.SelectedRows[0].Tag == null ? CellLocation.Empty : (CellLocation)grid.SelectedRows[0].Tag;
		}

		private void OnGridSelectionChanged(object sender, EventArgs e) {
			CellLocation location = SelectedLocation();
			if (filling || location == CellLocation.Empty || OnCursorPositionChangedEvent == null) return;
			cursorPositionChanged = true;
			try {
				OnCursorPositionChangedEvent(location.Row, location.Column);
			} finally {
				cursorPositionChanged = false;
			}
		}

		private void OnGridCellDoubleClick(object sender, DataGridViewCellEventArgs e) {
			if (e.RowIndex >= 0 && !ReadOnlyState && AddTrailer != null) AddTrailer(this, EventArgs.Empty);
		}
	}
}
