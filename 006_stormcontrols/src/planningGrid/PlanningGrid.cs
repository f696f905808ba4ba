/*
 * Draws and drives the media-plan grid. The IMediaPlanSource supplies rows, columns, blocks and
 * summaries; RefreshData turns its visible rows and columns into the display-to-source mappings,
 * and OnPaint draws the part the two scroll bars leave in view. Mouse presses go through the mouse
 * bindings to build the selection and set the active cell, and clicks go through the click
 * bindings to the context menu or AddTrailer. A drag moves one block with the source's CanDrop and
 * DoDragAndDrop, and source events repaint the grid, rebuild the mappings or repaint a single
 * cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace storm.controls.planningGrid {
	/// <summary>
	/// The owner-drawn matrix of a media plan: one column per day, one row per MediaPlanRow, with
	/// the row summaries on the right and the column summaries at the bottom. Rows and columns the
	/// source marks invisible are hidden; RowMapping and ColumnMapping map the shown (display)
	/// indices to the source's. ActiveCell and Selection are in display coordinates.
	/// </summary>
	public class PlanningGrid : Control {
		/// <summary>
		/// Fixed layout in pixels: a header strip at the top, row headers on the left and the Count
		/// and Cost summary columns on the right; day columns start 34 wide and UpdateGridSize
		/// rescales them.
		/// </summary>
		private const int HeaderHeight = 32;
		private const int RowHeaderWidth = 110;
		private const int CountWidth = 44;
		private const int CostWidth = 80;
		private const int BaseColumnWidth = 34;

		private IMediaPlanSource mediaPlan;
		/// <summary>
		/// Display index to source index; filled only by RefreshData and cleared together with the
		/// selection, since display indices shift whenever visibility changes.
		/// </summary>
		private readonly List<int> rowMapping = new List<int>();
		private readonly List<int> columnMapping = new List<int>();
		private readonly GridSelection selection;
		private CellLocation activeCell = CellLocation.Empty;
		/// <summary>
		/// The cell a drag-selection started from; OnMouseMove selects the rectangle from it to the
		/// cell under the mouse.
		/// </summary>
		private CellLocation anchor = CellLocation.Empty;
		/// <summary>
		/// The mouse action that started the current drag; null when no button is held, which ends
		/// drag-selection.
		/// </summary>
		private MouseAction dragAction;
		private readonly Dictionary<int, Color> versionColors = new Dictionary<int, Color>();
		private readonly Dictionary<PlanningGridStyleSettings, PlanningGridTrailerStyle> trailerStyles =
				new Dictionary<PlanningGridStyleSettings, PlanningGridTrailerStyle>();
		/// <summary>
		/// Default bindings: a left press starts a new selection and Ctrl+left adds to it.
		/// OnMouseDown takes the first binding that applies.
		/// </summary>
		private MouseActionBinding[] mouseBindings = {
			new MouseActionBinding(BaseGridMouseActions.NewSelection, MouseButtons.Left, Keys.None, Keys.None),
			new MouseActionBinding(BaseGridMouseActions.AddSelection, MouseButtons.Left, Keys.None, Keys.Control)
		};
		/// <summary>
		/// Default click bindings: a right click opens the context menu and a left double click
		/// adds a spot through AddTrailer.
		/// </summary>
		private ClickActionBinding[] clickBindings = {
			new ClickActionBinding(BaseGridClickActions.ShowContextMenu, new ClickKind(MouseButtons.Right, false), Keys.None, Keys.None),
			new ClickActionBinding(PlanningGridClickActions.AddTrailer, new ClickKind(MouseButtons.Left, true), Keys.None, Keys.None)
		};
		private int columnWidth = BaseColumnWidth;
		private readonly int rowHeight = 34;
		private readonly VScrollBar vScroll = new VScrollBar();
		private readonly HScrollBar hScroll = new HScrollBar();
		private ContextMenuStrip contextMenu = new ContextMenuStrip();
		private ContextMenuStrip spotsContextMenu = new ContextMenuStrip();

		public event EventHandler ActiveCellChanged;
		public event EventHandler ShowingContextMenu;
		public event EventHandler ShowingSpotContextMenu;
		public event EventHandler<MouseActionEventArgs> PerformingMouseAction;
		public event EventHandler<ClickActionEventArgs> PerformingClickAction;

		public PlanningGrid() {
			selection = new GridSelection(this);
			// Double buffering and painting everything in OnPaint avoid flicker; Selectable lets
			// the grid take focus for the arrow keys.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
					ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
			TrailerIndex = -1;
			FullCellColor = Color.LightSalmon;
			FullCellOutlineColor = Color.Firebrick;
			EmptyCellColor = Color.White;
			PartialCellColor = Color.LightGreen;
			DisabledCellColor = Color.Gainsboro;
			ConflictColor = Color.Red;
			CommaColor = Color.Gray;
			WeekendCellColor = Color.MistyRose;
			ClosedDayCellColor = Color.DarkGray;
			FirstOccupiedColor = Color.Gold;
			SecondOccupiedColor = Color.Orange;
			ThirdOccupiedColor = Color.DeepSkyBlue;
			LastOccupiedColor = Color.MediumPurple;
			vScroll.Dock = DockStyle.Right;
			hScroll.Dock = DockStyle.Bottom;
			vScroll.ValueChanged += delegate { Invalidate(); };
			hScroll.ValueChanged += delegate { Invalidate(); };
			Controls.Add(vScroll);
			Controls.Add(hScroll);
		}

		#region Properties

		public IMediaPlanSource MediaPlan {
			get { return mediaPlan; }
			set {
				// Handlers move from the old source to the new one, so an old source no longer
				// repaints or refreshes this grid.
				if (mediaPlan == value) return;
				if (mediaPlan != null) {
					mediaPlan.Changed -= OnSourceChanged;
					mediaPlan.MetadataChanged -= OnSourceMetadataChanged;
					mediaPlan.BlockChanged -= OnSourceBlockChanged;
				}
				mediaPlan = value;
				if (mediaPlan != null) {
					mediaPlan.Changed += OnSourceChanged;
					mediaPlan.MetadataChanged += OnSourceMetadataChanged;
					mediaPlan.BlockChanged += OnSourceBlockChanged;
				}
				// Cleared before RefreshData so it does not look for the old active cell's id in
				// the new source.
				activeCell = CellLocation.Empty;
				RefreshData();
			}
		}

		public CellLocation ActiveCell {
			get { return activeCell; }
			set {
				// Locations outside the shown cells are ignored, except Empty, which clears the
				// active cell.
				if (value != CellLocation.Empty && !IsVisibleExternalLocation(value)) return;
				if (activeCell == value) return;
				activeCell = value;
				// The grid scrolls to bring the new active cell into view before it repaints and
				// raises ActiveCellChanged.
				EnsureVisible(value);
				Invalidate();
				if (ActiveCellChanged != null) ActiveCellChanged(this, EventArgs.Empty);
			}
		}

		public IGridSelection Selection {
			get { return selection; }
		}

		/// <summary>The source row of each shown row.</summary>
		public IList<int> RowMapping {
			get { return rowMapping; }
		}

		/// <summary>The source column of each shown column.</summary>
		public IList<int> ColumnMapping {
			get { return columnMapping; }
		}

		public new ContextMenuStrip ContextMenu {
			get { return contextMenu; }
			set { contextMenu = value; }
		}

		public ContextMenuStrip SpotsContextMenu {
			get { return spotsContextMenu; }
			set { spotsContextMenu = value; }
		}

		public IDictionary<PlanningGridStyleSettings, PlanningGridTrailerStyle> TrailerStyles {
			get { return trailerStyles; }
		}

		/// <summary>The plan number of the spot the AddTrailer click adds; -1: none.</summary>
		public int TrailerIndex { get; set; }

		public bool ReadOnly { get; set; }

		/// <summary>The first shown row.</summary>
		public int VertScrollPos {
			get { return vScroll.Value; }
			// Clamped into 0..MaxVertScroll; for example 30 rows with 10 visible allow positions 0
			// to 20.
			set { vScroll.Value = Math.Max(0, Math.Min(value, MaxVertScroll)); }
		}

		public int MaxVertScroll {
			get { return Math.Max(0, rowMapping.Count - VisibleRowCount()); }
		}

		public Color FullCellColor { get; set; }
		public Color FullCellOutlineColor { get; set; }
		public Color EmptyCellColor { get; set; }
		public Color PartialCellColor { get; set; }
		public Color DisabledCellColor { get; set; }
		public Color ConflictColor { get; set; }
		public Color CommaColor { get; set; }
		public Color WeekendCellColor { get; set; }
		public Color ClosedDayCellColor { get; set; }
		public Color FirstOccupiedColor { get; set; }
		public Color SecondOccupiedColor { get; set; }
		public Color ThirdOccupiedColor { get; set; }
		public Color LastOccupiedColor { get; set; }

		#endregion

		#region Methods

		public void SetVersionColor(int version, Color color) {
			versionColors[version] = color;
			Invalidate();
		}

		public void SetMouseActionBindings(MouseActionBinding[] bindings) {
			// A null array becomes empty so the lookup loops never see null.
			mouseBindings = bindings ?? new MouseActionBinding[0];
		}

		public void SetClickActionBindings(ClickActionBinding[] bindings) {
			clickBindings = bindings ?? new ClickActionBinding[0];
		}

		/// <summary>
		/// Sets the day columns' width from the horizontal scale (1 = the normal width).
		/// </summary>
		public void UpdateGridSize(float horizontalScale) {
			// Example: scale 1.5 gives 51 pixels; scale 0.2 gives 7, which is raised to the
			// minimum of 8.
			columnWidth = Math.Max(8, (int)Math.Round(BaseColumnWidth * horizontalScale));
			UpdateScrollBars();
			Invalidate();
		}

		/// <summary>
		/// Reads the shown rows and columns from the source again and keeps the active cell on
		/// the same content (through the source's cell ids).
		/// </summary>
		public void RefreshData() {
			object activeId = null;
			// The active cell's source id is taken before the mappings are cleared, because
			// GetRealLocation needs the old mappings.
			CellLocation real = GetRealLocation(activeCell);
			if (mediaPlan != null && real != CellLocation.Empty) activeId = mediaPlan.GetIDOfCell(real);
			rowMapping.Clear();
			columnMapping.Clear();
			// The selection holds display indices, which may point at other cells after the
			// rebuild, so it is dropped.
			selection.ClearCells();
			if (mediaPlan != null) {
				for (int r = 0; r < mediaPlan.RowsCount; r++) {
					if (mediaPlan.RowVisible(r)) rowMapping.Add(r);
				}
				for (int c = 0; c < mediaPlan.ColumnsCount; c++) {
					if (mediaPlan.ColumnVisible(c)) columnMapping.Add(c);
				}
			}
			CellLocation newActive = CellLocation.Empty;
			if (activeId != null) {
				CellLocation loc = mediaPlan.GetLocationByID(activeId);
				if (loc != CellLocation.Empty)
					newActive = new CellLocation(rowMapping.IndexOf(loc.Row), columnMapping.IndexOf(loc.Column));
			}
			if (newActive.Row < 0 || newActive.Column < 0) newActive = CellLocation.Empty;
			UpdateScrollBars();
			// ActiveCellChanged fires only when the display location really changed.
			bool changed = newActive != activeCell;
			activeCell = newActive;
			Invalidate();
			if (changed && ActiveCellChanged != null) ActiveCellChanged(this, EventArgs.Empty);
		}

		/// <summary>The source location of a shown cell; Empty when none is shown there.</summary>
		public CellLocation GetRealLocation(CellLocation location) {
			if (!IsVisibleExternalLocation(location)) return CellLocation.Empty;
			// Example: with RowMapping [0, 2, 5] and ColumnMapping [1, 3], shown (2, 1) is source
			// (5, 3).
			return new CellLocation(rowMapping[location.Row], columnMapping[location.Column]);
		}

		public bool IsVisibleExternalLocation(CellLocation location) {
			return location.Row >= 0 && location.Row < rowMapping.Count &&
					location.Column >= 0 && location.Column < columnMapping.Count;
		}

		public void ShowSpotContextMenu() {
			if (ShowingSpotContextMenu != null) ShowingSpotContextMenu(this, EventArgs.Empty);
			// Handlers of ShowingSpotContextMenu can fill the menu first; an empty menu is not
			// shown, and the menu opens at the current mouse position.
			if (spotsContextMenu != null && spotsContextMenu.Items.Count > 0)
				spotsContextMenu.Show(this, PointToClient(MousePosition));
		}

		/// <summary>
		/// The shown cell at a point of the control, with the bands (header, cells, summary) of
		/// its row and column; the location is Empty outside the cells.
		/// </summary>
		public CellLocation HitTest(Point p, out GridBand rowBand, out GridBand columnBand) {
			Rectangle cells = CellsArea();
			// Each coordinate is classed against the cells area: before it Header, inside it
			// Cells, after it Summary.
			rowBand = p.Y < cells.Top ? GridBand.Header : p.Y < cells.Bottom ? GridBand.Cells : GridBand.Summary;
			columnBand = p.X < cells.Left ? GridBand.Header : p.X < cells.Right ? GridBand.Cells : GridBand.Summary;
			if (rowBand != GridBand.Cells || columnBand != GridBand.Cells) return CellLocation.Empty;
			// Example: with both scroll bars at 0 the point (200, 100) is ((100 - 32) / 34, (200 -
			// 110) / 34) = (2, 2); a scrolled grid adds the scroll values.
			CellLocation loc = new CellLocation((p.Y - cells.Top) / rowHeight + vScroll.Value,
					(p.X - cells.Left) / columnWidth + hScroll.Value);
			return IsVisibleExternalLocation(loc) ? loc : CellLocation.Empty;
		}

		/// <summary>The bounds of a shown cell in the control.</summary>
		public Rectangle GetCellBounds(CellLocation location) {
			Rectangle cells = CellsArea();
			// Cells scrolled out of view get bounds outside the cells area, which painting clips
			// away.
			return new Rectangle(cells.Left + (location.Column - hScroll.Value) * columnWidth,
					cells.Top + (location.Row - vScroll.Value) * rowHeight, columnWidth, rowHeight);
		}

		#endregion

		#region Layout

		private Rectangle CellsArea() {
			// The cells area ends where the vertical scroll bar and the Count and Cost columns
			// begin, and one row height above the horizontal scroll bar to leave room for the
			// column summaries; Math.Max keeps it from turning negative on a small control.
			int right = ClientSize.Width - vScroll.Width - CountWidth - CostWidth;
			int bottom = ClientSize.Height - hScroll.Height - rowHeight;
			return Rectangle.FromLTRB(RowHeaderWidth, HeaderHeight, Math.Max(RowHeaderWidth, right), Math.Max(HeaderHeight, bottom));
		}

		private int VisibleRowCount() {
			// At least 1, so the scroll sizes and EnsureVisible still work when the control is too
			// small for one row.
			return Math.Max(1, CellsArea().Height / rowHeight);
		}

		private int VisibleColumnCount() {
			return Math.Max(1, CellsArea().Width / columnWidth);
		}

		private void UpdateScrollBars() {
			vScroll.Minimum = 0;
			vScroll.LargeChange = VisibleRowCount();
			// A user can move a scroll bar at most to Maximum - LargeChange + 1, so Maximum =
			// count - 1 with LargeChange = visible rows gives the same limit as MaxVertScroll.
			vScroll.Maximum = Math.Max(0, rowMapping.Count - 1);
			// The value is pulled back when rows vanish or the control grows.
			vScroll.Value = Math.Min(vScroll.Value, MaxVertScroll);
			hScroll.Minimum = 0;
			hScroll.LargeChange = VisibleColumnCount();
			hScroll.Maximum = Math.Max(0, columnMapping.Count - 1);
			hScroll.Value = Math.Min(hScroll.Value, Math.Max(0, columnMapping.Count - VisibleColumnCount()));
		}

		private void EnsureVisible(CellLocation loc) {
			if (loc == CellLocation.Empty) return;
			if (loc.Row < vScroll.Value) vScroll.Value = loc.Row;
			else if (loc.Row >= vScroll.Value + VisibleRowCount()) VertScrollPos = loc.Row - VisibleRowCount() + 1;
			if (loc.Column < hScroll.Value) hScroll.Value = loc.Column;
			else if (loc.Column >= hScroll.Value + VisibleColumnCount())
				hScroll.Value = Math.Min(hScroll.Maximum, loc.Column - VisibleColumnCount() + 1);
		}

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			UpdateScrollBars();
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Rectangle cells = CellsArea();
			// The header, row-header, summary column and summary row strips are filled first;
			// without a source only they are drawn.
			using (Brush header = new SolidBrush(SystemColors.Control)) {
				g.FillRectangle(header, 0, 0, ClientSize.Width, HeaderHeight);
				g.FillRectangle(header, 0, 0, RowHeaderWidth, ClientSize.Height);
				g.FillRectangle(header, cells.Right, 0, ClientSize.Width - cells.Right, ClientSize.Height);
				g.FillRectangle(header, 0, cells.Bottom, ClientSize.Width, ClientSize.Height - cells.Bottom);
			}
			if (mediaPlan == null) return;
			// A source that rebuilds its rows behind a progress dialog is painted before its
			// MetadataChanged brings new mappings; it is skipped until then.
			if (rowMapping.Count > 0 && rowMapping[rowMapping.Count - 1] >= mediaPlan.RowsCount
				|| columnMapping.Count > 0 && columnMapping[columnMapping.Count - 1] >= mediaPlan.ColumnsCount) return;
			// One more row and column than fit are drawn, so a partly visible last row or column
			// is painted too.
			int lastRow = Math.Min(rowMapping.Count, vScroll.Value + VisibleRowCount() + 1);
			int lastColumn = Math.Min(columnMapping.Count, hScroll.Value + VisibleColumnCount() + 1);
			StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
			StringFormat left = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };

			// Day headers and column summaries are clipped to the cells' width so they never draw
			// over the row headers or the row summaries.
			g.SetClip(Rectangle.FromLTRB(cells.Left, 0, cells.Right, ClientSize.Height));
			for (int c = hScroll.Value; c < lastColumn; c++) {
				Rectangle b = GetCellBounds(new CellLocation(vScroll.Value, c));
				DateTime day = mediaPlan.GetColumnDate(columnMapping[c]);
				// Each day shows as day.month with the abbreviated weekday on a second line, in
				// the current culture.
				g.DrawString(day.ToString("dd.MM") + "\n" + day.ToString("ddd"), Font, SystemBrushes.ControlText,
						new Rectangle(b.Left, 0, b.Width, HeaderHeight), center);
				g.DrawString(mediaPlan.GetColumnSummary(columnMapping[c]), Font, SystemBrushes.ControlText,
						new Rectangle(b.Left, cells.Bottom, b.Width, rowHeight), center);
			}
			g.ResetClip();
			// Row headers and row summaries are likewise clipped vertically to the cells area.
			g.SetClip(Rectangle.FromLTRB(0, cells.Top, ClientSize.Width, cells.Bottom));
			for (int r = vScroll.Value; r < lastRow; r++) {
				Rectangle b = GetCellBounds(new CellLocation(r, hScroll.Value));
				MediaPlanRow row = mediaPlan.Rows[rowMapping[r]];
				// Row header: the row's From and To as hours:minutes, then its Type.
				g.DrawString(string.Format("{0:hh\\:mm}-{1:hh\\:mm} {2}", row.From, row.To, row.Type), Font, SystemBrushes.ControlText,
						new Rectangle(2, b.Top, RowHeaderWidth - 2, rowHeight), left);
				MediaPlanRowSummary summary = mediaPlan.GetRowSummary(rowMapping[r]);
				g.DrawString(summary.Count, Font, SystemBrushes.ControlText, new Rectangle(cells.Right, b.Top, CountWidth, rowHeight), center);
				g.DrawString(summary.Cost, Font, SystemBrushes.ControlText, new Rectangle(cells.Right + CountWidth, b.Top, CostWidth, rowHeight), center);
			}
			g.ResetClip();
			// GetRightBottomText(0) and (1) fill the corner under the Count and Cost columns.
			g.DrawString(mediaPlan.GetRightBottomText(0), Font, SystemBrushes.ControlText, new Rectangle(cells.Right, cells.Bottom, CountWidth, rowHeight), center);
			g.DrawString(mediaPlan.GetRightBottomText(1), Font, SystemBrushes.ControlText, new Rectangle(cells.Right + CountWidth, cells.Bottom, CostWidth, rowHeight), center);

			g.SetClip(cells);
			for (int r = vScroll.Value; r < lastRow; r++) {
				for (int c = hScroll.Value; c < lastColumn; c++) {
					CellLocation loc = new CellLocation(r, c);
					PaintCell(g, GetCellBounds(loc), mediaPlan.GetMediaBlock(rowMapping[r], columnMapping[c]), selection.Contains(loc));
				}
			}
			// The active cell gets a 2-pixel highlight frame inset by one pixel, drawn over the
			// selection tint.
			if (activeCell != CellLocation.Empty) {
				Rectangle a = GetCellBounds(activeCell);
				using (Pen pen = new Pen(SystemColors.Highlight, 2)) {
					g.DrawRectangle(pen, a.X + 1, a.Y + 1, a.Width - 2, a.Height - 2);
				}
			}
			g.ResetClip();
			center.Dispose();
			left.Dispose();
		}

		private void PaintCell(Graphics g, Rectangle b, MediaBlockInfo info, bool selected) {
			MediaBlockFillType fill = info == null ? MediaBlockFillType.EmptyCell : info.FillType;
			// The Weekend flag is split off so the remaining state picks the colour, while the
			// flag only adds weekend colouring.
			MediaBlockFillType state = fill & ~MediaBlockFillType.Weekend;
			bool weekend = (fill & MediaBlockFillType.Weekend) != 0;
			// Colour choice in order: ClosedDay (only when no Weekend flag is set, since the whole
			// fill is compared), Full, Partial; then a weekend cell gets WeekendCellColor and a
			// Loaded one EmptyCellColor; any other state, a missing block included, gets
			// DisabledCellColor.
			Color back = fill == MediaBlockFillType.ClosedDay ? ClosedDayCellColor
					: state == MediaBlockFillType.Full ? FullCellColor
					: state == MediaBlockFillType.Partial ? PartialCellColor
					: state == MediaBlockFillType.Loaded || weekend ? (weekend ? WeekendCellColor : EmptyCellColor)
					: DisabledCellColor;
			using (Brush brush = new SolidBrush(back)) {
				g.FillRectangle(brush, b);
			}
			// A filled weekend cell keeps its fill and gets a weekend band at the top.
			if (weekend && state != MediaBlockFillType.EmptyCell) {
				using (Brush brush = new SolidBrush(WeekendCellColor)) {
					g.FillRectangle(brush, b.X, b.Y, b.Width, 4);
				}
			}
			if (state == MediaBlockFillType.Full) {
				using (Pen pen = new Pen(FullCellOutlineColor)) {
					// The Full outline is inset by 2 pixels inside the cell border.
					g.DrawRectangle(pen, b.X + 2, b.Y + 2, b.Width - 5, b.Height - 5);
				}
			}
			g.DrawRectangle(SystemPens.ControlDark, b.X, b.Y, b.Width, b.Height);
			// A cell without block info stops after its background and border.
			if (info == null) return;

			Color[] highlight = { FirstOccupiedColor, SecondOccupiedColor, ThirdOccupiedColor, LastOccupiedColor };
			// Positions 1 to 4 pick the colour of a 4-pixel bar on the left edge, e.g. 2 gives
			// SecondOccupiedColor; other values draw no bar.
			if (info.HighlightPosition >= 1 && info.HighlightPosition <= 4) {
				using (Brush brush = new SolidBrush(highlight[info.HighlightPosition - 1])) {
					g.FillRectangle(brush, b.X + 1, b.Y + 1, 4, b.Height - 1);
				}
			}
			if (info.Conflict) {
				using (Brush brush = new SolidBrush(ConflictColor)) {
					// A conflict is marked by an 8-pixel triangle in ConflictColor in the top
					// right corner.
					g.FillPolygon(brush, new[] { new Point(b.Right - 8, b.Y + 1), new Point(b.Right, b.Y + 1), new Point(b.Right, b.Y + 9) });
				}
			}
			using (Font small = new Font(Font.FontFamily, Font.Size * 0.8f)) {
				g.DrawString(info.OccupationText, small, SystemBrushes.GrayText, b.X + 5, b.Y + 1);
			}
			PaintTrailers(g, b, info.Trailers);
			// The selection is a translucent tint (alpha 70) drawn last, over everything else in
			// the cell.
			if (selected) {
				using (Brush brush = new SolidBrush(Color.FromArgb(70, SystemColors.Highlight))) {
					g.FillRectangle(brush, b);
				}
			}
		}

		private void PaintTrailers(Graphics g, Rectangle b, IList<TrailerInfo> trailers) {
			float x = b.X + 5;
			// Spots are drawn on one line starting at the cell's vertical middle, 5 pixels in from
			// its left edge.
			float y = b.Y + b.Height / 2;
			Region clip = g.Clip;
			// The previous clip is kept and restored afterwards, so spot text that overflows is
			// cut at the cell's edge.
			g.IntersectClip(b);
			for (int i = 0; i < trailers.Count; i++) {
				TrailerInfo t = trailers[i];
				if (i > 0) x = DrawPart(g, ",", Font, CommaColor, x, y);
				PlanningGridTrailerStyle style = TrailerStyle(t);
				Color color = ForeColor;
				Color version;
				// Colour priority: ForeColor, overridden by the colour set for the spot's version,
				// overridden by a style colour that is neither Transparent nor Empty.
				if (t.Version.HasValue && versionColors.TryGetValue(t.Version.Value, out version)) color = version;
				if (style != null && style.Color != Color.Transparent && style.Color != Color.Empty) color = style.Color;
				FontStyle fs = FontStyle.Regular;
				// Only a true value adds a font style.
				if (style != null && style.Bold == true) fs |= FontStyle.Bold;
				if (style != null && style.Italic == true) fs |= FontStyle.Italic;
				if (style != null && style.Underline == true) fs |= FontStyle.Underline;
				using (Font font = new Font(Font, fs)) {
					x = DrawPart(g, t.Text, font, color, x, y);
				}
			}
			g.Clip = clip;
		}

		private PlanningGridTrailerStyle TrailerStyle(TrailerInfo t) {
			// Bonus wins over the release state; Released false, true and unset pick NotReleased,
			// ReleasedNotOnAir and DefaultStyle, a missing style falls back to DefaultStyle's, and
			// otherwise the result is null.
			PlanningGridStyleSettings key = t.Bonus ? PlanningGridStyleSettings.BonusRelease
					: t.Released == false ? PlanningGridStyleSettings.NotReleased
					: t.Released == true ? PlanningGridStyleSettings.ReleasedNotOnAir
					: PlanningGridStyleSettings.DefaultStyle;
			PlanningGridTrailerStyle style;
			if (trailerStyles.TryGetValue(key, out style) || trailerStyles.TryGetValue(PlanningGridStyleSettings.DefaultStyle, out style))
				return style;
			return null;
		}

		private static float DrawPart(Graphics g, string text, Font font, Color color, float x, float y) {
			using (Brush brush = new SolidBrush(color)) {
				g.DrawString(text, font, brush, x, y);
			}
			// Returns where the next part starts: the text's typographic width plus a 1-pixel gap.
			return x + g.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic).Width + 1;
		}

		#endregion

		#region Mouse and keyboard

		protected override bool IsInputKey(Keys keyData) {
			// Arrow keys are claimed as input keys so they reach the grid instead of moving focus.
			switch (keyData & Keys.KeyCode) {
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			Focus();
			GridBand rowBand, columnBand;
			CellLocation loc = HitTest(e.Location, out rowBand, out columnBand);
			MouseActionBinding binding = null;
			foreach (MouseActionBinding b in mouseBindings) {
				// The first binding for this button whose modifier keys and bands apply wins.
				if (b.Button == e.Button && b.Applies(ModifierKeys, rowBand, columnBand)) {
					binding = b;
					break;
				}
			}
			if (binding == null) {
				// Any other press on a cell outside the selection makes it the active cell, so
				// context actions work on the cell under the mouse.
				if (loc != CellLocation.Empty && !selection.Contains(loc)) ActiveCell = loc;
				return;
			}
			// Handlers hear of every matched action, even one on the headers or summaries, before
			// the cell checks.
			if (PerformingMouseAction != null) PerformingMouseAction(this, new MouseActionEventArgs(binding.Action));
			if (loc == CellLocation.Empty) return;
			if (binding.Action == BaseGridMouseActions.BeginDragDrop) {
				CellLocation real = GetRealLocation(loc);
				// The drag carries the source location under the CellLocation type name, and
				// DropTarget reads it back; a read-only grid or a cell the source refuses starts
				// no drag.
				if (!ReadOnly && mediaPlan.IsDragSource(real.Row, real.Column))
					DoDragDrop(new DataObject(typeof(CellLocation).FullName, real), DragDropEffects.Move);
				return;
			}
			// NewSelection drops the old selection; any other action, such as AddSelection, adds
			// the pressed cell to it.
			if (binding.Action == BaseGridMouseActions.NewSelection) selection.ClearCells();
			anchor = loc;
			dragAction = binding.Action;
			selection.SelectRect(loc, loc);
			ActiveCell = loc;
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			if (dragAction == null || e.Button == MouseButtons.None) return;
			GridBand rowBand, columnBand;
			CellLocation loc = HitTest(e.Location, out rowBand, out columnBand);
			// Nothing changes while the mouse stays over the active cell or is outside the cells.
			if (loc == CellLocation.Empty || loc == activeCell) return;
			// For NewSelection the selection is rebuilt as the rectangle from the anchor; for
			// AddSelection the rectangle is added, so cells passed earlier in the drag stay
			// selected.
			if (dragAction == BaseGridMouseActions.NewSelection) selection.ClearCells();
			selection.SelectRect(anchor, loc);
			ActiveCell = loc;
		}

		protected override void OnMouseWheel(MouseEventArgs e) {
			base.OnMouseWheel(e);
			// One wheel notch (Delta 120) scrolls 3 rows; integer division drops partial notches,
			// so a Delta of 60 scrolls none.
			VertScrollPos -= e.Delta / 120 * 3;
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			dragAction = null;
		}

		protected override void OnMouseClick(MouseEventArgs e) {
			base.OnMouseClick(e);
			PerformClick(e, false);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e) {
			base.OnMouseDoubleClick(e);
			PerformClick(e, true);
		}

		/// <summary>
		/// Finds the click binding for the click and raises PerformingClickAction; unless a
		/// handler did it, the grid performs its own actions (context menu, adding a spot).
		/// </summary>
		protected void PerformClick(MouseEventArgs e, bool isDoubleClick) {
			GridBand rowBand, columnBand;
			CellLocation loc = HitTest(e.Location, out rowBand, out columnBand);
			foreach (ClickActionBinding b in clickBindings) {
				// A binding needs the same button, the same single or double click kind, and
				// matching modifiers and bands; only the first such binding is acted on.
				if (b.ClickKind.Button != e.Button || b.ClickKind.IsDoubleClick != isDoubleClick ||
						!b.Applies(ModifierKeys, rowBand, columnBand)) continue;
				ClickActionEventArgs args = new ClickActionEventArgs(b.Action);
				if (PerformingClickAction != null) PerformingClickAction(this, args);
				// A handler setting Handled replaces the built-in action.
				if (args.Handled) return;
				if (b.Action == BaseGridClickActions.ShowContextMenu) {
					if (ShowingContextMenu != null) ShowingContextMenu(this, EventArgs.Empty);
					if (contextMenu != null && contextMenu.Items.Count > 0) contextMenu.Show(this, e.Location);
				} else if (b.Action == PlanningGridClickActions.AddTrailer) {
					CellLocation real = GetRealLocation(loc);
					// A spot is added only on an editable grid, with a TrailerIndex set, on a
					// shown cell.
					if (!ReadOnly && TrailerIndex >= 0 && real != CellLocation.Empty)
						mediaPlan.AddTrailer(real.Row, real.Column, TrailerIndex);
				}
				return;
			}
		}

		protected override void OnDragOver(DragEventArgs e) {
			base.OnDragOver(e);
			CellLocation from, to;
			// The Move effect is offered only where DropTarget finds a target and the source's
			// CanDrop agrees, so the cursor shows whether a drop will work.
			e.Effect = DropTarget(e, out from, out to) && mediaPlan.CanDrop(from.Row, from.Column, to.Row, to.Column)
					? DragDropEffects.Move : DragDropEffects.None;
		}

		protected override void OnDragDrop(DragEventArgs e) {
			base.OnDragDrop(e);
			CellLocation from, to;
			if (DropTarget(e, out from, out to) && mediaPlan.CanDrop(from.Row, from.Column, to.Row, to.Column)) {
				mediaPlan.DoDragAndDrop(from.Row, from.Column, to.Row, to.Column);
				// The target is in source coordinates, so the new active cell maps it back through
				// the mappings.
				ActiveCell = new CellLocation(rowMapping.IndexOf(to.Row), columnMapping.IndexOf(to.Column));
			}
		}

		/// <summary>
		/// The dragged cell and the cell under the drop point, both as source locations.
		/// </summary>
		private bool DropTarget(DragEventArgs e, out CellLocation from, out CellLocation to) {
			from = to = CellLocation.Empty;
			if (mediaPlan == null || ReadOnly || !e.Data.GetDataPresent(typeof(CellLocation).FullName)) return false;
			from = (CellLocation)e.Data.GetData(typeof(CellLocation).FullName);
			GridBand rowBand, columnBand;
			// The drop point's screen coordinates are turned into client coordinates, then a shown
			// cell, then a source location.
			to = GetRealLocation(HitTest(PointToClient(new Point(e.X, e.Y)), out rowBand, out columnBand));
			// Dropping on the dragged cell itself or outside the cells is refused.
			return to != CellLocation.Empty && to != from;
		}

		#endregion

		#region Source events

		private void OnSourceChanged(object sender, EventArgs e) {
			// A general data change only repaints; the mappings stay as they are.
			Invalidate();
		}

		private void OnSourceMetadataChanged(object sender, EventArgs e) {
			// Rebuilds the mappings, which also rechecks the active cell.
			RefreshData();
		}

		private void OnSourceBlockChanged(object sender, MediaBlockEventArgs e) {
			int r = rowMapping.IndexOf(e.Row), c = columnMapping.IndexOf(e.Column);
			// Only the changed block's cell is repainted, and only when it is shown.
			if (r >= 0 && c >= 0) Invalidate(GetCellBounds(new CellLocation(r, c)));
		}

		#endregion

		/// <summary>
		/// Holds the selected display locations behind IGridSelection. SelectRect and Clear repaint
		/// the owner; ClearCells does not, and is for callers that repaint anyway.
		/// </summary>
		private class GridSelection : IGridSelection {
			private readonly PlanningGrid owner;
			private readonly List<CellLocation> cells = new List<CellLocation>();

			public GridSelection(PlanningGrid owner) {
				this.owner = owner;
			}

			public IEnumerable<CellLocation> Cells {
				// A copy is returned, so callers can iterate while the selection changes.
				get { return cells.ToArray(); }
			}

			public bool HasSelection {
				get { return cells.Count > 0; }
			}

			public void Clear() {
				ClearCells();
				owner.Invalidate();
			}

			internal void ClearCells() {
				cells.Clear();
			}

			public void SelectRect(CellLocation from, CellLocation to) {
				// Selects the inclusive rectangle between the two corners given in any order,
				// skipping hidden locations and cells already held: (1, 2) to (0, 3) adds rows 0-1
				// by columns 2-3, four cells.
				for (int r = Math.Min(from.Row, to.Row); r <= Math.Max(from.Row, to.Row); r++) {
					for (int c = Math.Min(from.Column, to.Column); c <= Math.Max(from.Column, to.Column); c++) {
						CellLocation loc = new CellLocation(r, c);
						if (owner.IsVisibleExternalLocation(loc) && !cells.Contains(loc)) cells.Add(loc);
					}
				}
				owner.Invalidate();
			}

			public bool Contains(CellLocation loc) {
				return cells.Contains(loc);
			}
		}
	}
}
