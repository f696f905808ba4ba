// Stand-in for SourceGrid 4 (the Grid control), which no registry serves; written from MediaPlanner's
// calls: an owner-drawn WinForms control holding a table of cells. Rows and columns have the sizes set
// and can be hidden; the first FixedRows rows and FixedColumns columns stay in place while the rest
// scrolls by whole rows and columns. Cells may span several rows and columns and are drawn through their
// views. The grid keeps a selection of cells with an active cell (mouse, arrow keys, code), raises
// SelectionChanged and VScrollPositionChanged, tracks the cell under the mouse, runs the cells' and its
// own controllers, and has a tooltip. Drag and drop are those of any Control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevAge.Drawing;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;

namespace SourceGrid
{
    public class Grid : Control
    {
        private ICell[,] cells = new ICell[0, 0];
        private Dictionary<Position, Position> covered;
        private int fixedRows, fixedColumns;
        private BorderStyle borderStyle = BorderStyle.None;
        private string toolTipText;
        private readonly GridVScrollBar vScroll = new GridVScrollBar();
        private readonly GridHScrollBar hScroll = new GridHScrollBar();
        private bool vShown, hShown;

        public Grid()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Rows = new RowInfoCollection();
            Columns = new ColumnInfoCollection(this);
            Selection = new Selection.SelectionBase(this);
            Controller = new ControllerContainer();
            Controller.AddController(new MouseSelection());
            ToolTip = new ToolTip();
            vScroll.ValueChanged += delegate
            {
                Invalidate();
                VScrollPositionChanged?.Invoke(this, new ScrollPositionChangedEventArgs(-vScroll.Value));
            };
            hScroll.ValueChanged += delegate { Invalidate(); };
            Controls.Add(vScroll);
            Controls.Add(hScroll);
            TabStop = true;
            Relayout();
        }

        public event ScrollPositionChangedEventHandler VScrollPositionChanged;

        public RowInfoCollection Rows { get; }
        public ColumnInfoCollection Columns { get; }
        public int RowsCount { get { return Rows.Count; } }
        public int ColumnsCount { get { return Columns.Count; } }
        public Selection.SelectionBase Selection { get; }
        public ControllerContainer Controller { get; }
        public ToolTip ToolTip { get; }
        /// <summary>The scroll bars; one that the caller hides stays hidden, and the grid still scrolls by its value.</summary>
        public VScrollBar VScrollBar { get { return vScroll; } }
        public HScrollBar HScrollBar { get { return hScroll; } }
        /// <summary>The cell under the mouse, or Position.Empty.</summary>
        public Position MouseCellPosition { get; private set; } = Position.Empty;
        /// <summary>Kept for the caller; the stand-in grid never sorts.</summary>
        public bool EnableSort { get; set; }
        /// <summary>Kept for the caller; the stand-in grid has no clipboard commands.</summary>
        public bool ClipboardUseOnlyActivePosition { get; set; }
        /// <summary>Kept for the caller; every cell is held as it is set.</summary>
        public CellOptimizeMode OptimizeMode { get; set; }
        public GridSelectionMode SelectionMode { get; set; }

        public int FixedRows
        {
            get { return fixedRows; }
            set { fixedRows = value; OnLayoutChanged(); }
        }

        public int FixedColumns
        {
            get { return fixedColumns; }
            set { fixedColumns = value; OnLayoutChanged(); }
        }

        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; OnLayoutChanged(); }
        }

        /// <summary>The tooltip of the grid as a whole, shown where no cell sets its own.</summary>
        public string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; ToolTip.SetToolTip(this, value); }
        }

        /// <summary>Sets the number of rows and columns; the cells that still fit stay.</summary>
        public void Redim(int rows, int columns)
        {
            var resized = new ICell[rows, columns];
            for (int r = 0; r < cells.GetLength(0); r++)
                for (int c = 0; c < cells.GetLength(1); c++)
                {
                    if (r < rows && c < columns)
                        resized[r, c] = cells[r, c];
                    else if (cells[r, c] is Cell)
                        ((Cell)cells[r, c]).Grid = null;
                }
            cells = resized;
            ResizeList(Rows.Items, rows, () => new RowInfo(this));
            ResizeList(Columns.Items, columns, () => new ColumnInfo(this));
            Selection.Trim();
            OnCellsChanged();
            OnLayoutChanged();
        }

        private static void ResizeList<T>(List<T> items, int count, Func<T> create)
        {
            if (items.Count > count)
                items.RemoveRange(count, items.Count - count);
            while (items.Count < count)
                items.Add(create());
        }

        /// <summary>
        /// The cell at the place; for a place inside a spanning cell, that cell. Null outside the grid.
        /// </summary>
        public ICell this[int row, int column]
        {
            get
            {
                Position start = StartOf(new Position(row, column));
                return IsValid(start) ? cells[start.Row, start.Column] : null;
            }
            set
            {
                ICell old = cells[row, column];
                if (old is Cell && ((Cell)old).Grid == this)
                    ((Cell)old).Grid = null;
                cells[row, column] = value;
                Cell cell = value as Cell;
                if (cell != null)
                {
                    cell.Grid = this;
                    cell.ColumnIndex = column;
                }
                if (IsSpanning(old) || IsSpanning(value))
                    covered = null;
            }
        }

        public ICell this[Position position]
        {
            get { return this[position.Row, position.Column]; }
        }

        /// <summary>The place of the cell drawn at the point (client coordinates), or Position.Empty.</summary>
        public Position PositionAtPoint(Point point)
        {
            Rectangle view = ViewArea;
            if (!view.Contains(point))
                return Position.Empty;
            int row = Axis.Rows(this).Hit(point.Y - view.Y), column = Axis.Columns(this).Hit(point.X - view.X);
            return row < 0 || column < 0 ? Position.Empty : StartOf(new Position(row, column));
        }

        /// <summary>Redraws the one cell at the place.</summary>
        public void InvalidateCell(Position position)
        {
            if (!IsValid(position))
                return;
            Rectangle rect = CellRectangle(StartOf(position), Axis.Rows(this), Axis.Columns(this), ViewArea.Location);
            rect.Intersect(ViewArea);
            if (!rect.IsEmpty)
                Invalidate(rect);
        }

        internal bool IsValid(Position position)
        {
            return position.Row >= 0 && position.Column >= 0 && position.Row < RowsCount && position.Column < ColumnsCount;
        }

        internal void OnCellsChanged()
        {
            covered = null;
            Invalidate();
        }

        internal void OnLayoutChanged()
        {
            Relayout();
        }

        private static bool IsSpanning(ICell cell)
        {
            return cell != null && (cell.ColumnSpan > 1 || cell.RowSpan > 1);
        }

        /// <summary>The place of the cell that covers the given place: itself, or the spanning cell over it.</summary>
        private Position StartOf(Position position)
        {
            if (!IsValid(position) || cells[position.Row, position.Column] != null)
                return position;
            if (covered == null)
            {
                covered = new Dictionary<Position, Position>();
                for (int r = 0; r < RowsCount; r++)
                    for (int c = 0; c < ColumnsCount; c++)
                        if (IsSpanning(cells[r, c]))
                            for (int rr = r; rr < Math.Min(RowsCount, r + cells[r, c].RowSpan); rr++)
                                for (int cc = c; cc < Math.Min(ColumnsCount, c + cells[r, c].ColumnSpan); cc++)
                                    if (rr != r || cc != c)
                                        covered[new Position(rr, cc)] = new Position(r, c);
            }
            Position start;
            return covered.TryGetValue(position, out start) ? start : position;
        }

        #region Layout and scrolling

        private int BorderWidth
        {
            get { return borderStyle == BorderStyle.Fixed3D ? 2 : borderStyle == BorderStyle.FixedSingle ? 1 : 0; }
        }

        /// <summary>Where the cells are drawn: the client area less the border and the shown scroll bars.</summary>
        private Rectangle ViewArea
        {
            get
            {
                int b = BorderWidth;
                return new Rectangle(b, b, Math.Max(0, ClientSize.Width - 2 * b - (vShown ? vScroll.Width : 0)),
                    Math.Max(0, ClientSize.Height - 2 * b - (hShown ? hScroll.Height : 0)));
            }
        }

        /// <summary>The part of the view where the cells scroll (below the fixed rows, right of the fixed columns).</summary>
        internal Rectangle ScrollingArea
        {
            get
            {
                Rectangle view = ViewArea;
                int top = Math.Min(Axis.Rows(this).FixedExtent, view.Height), left = Math.Min(Axis.Columns(this).FixedExtent, view.Width);
                return new Rectangle(view.X + left, view.Y + top, view.Width - left, view.Height - top);
            }
        }

        /// <summary>Places the scroll bars and sets their ranges from the sizes of the rows and columns.</summary>
        private void Relayout()
        {
            int b = BorderWidth;
            int width = Math.Max(0, ClientSize.Width - 2 * b), height = Math.Max(0, ClientSize.Height - 2 * b);
            Axis rows = Axis.Rows(this), columns = Axis.Columns(this);
            bool needV = rows.Extent > height;
            vShown = needV && !vScroll.HiddenByCaller;
            if (vShown)
                width -= SystemInformation.VerticalScrollBarWidth;
            bool needH = columns.Extent > width;
            hShown = needH && !hScroll.HiddenByCaller;
            if (hShown)
                height -= SystemInformation.HorizontalScrollBarHeight;
            if (!needV && rows.Extent > height)
            {
                needV = true;
                vShown = !vScroll.HiddenByCaller;
                if (vShown)
                    width -= SystemInformation.VerticalScrollBarWidth;
            }
            SetRange(vScroll, rows, needV, height - rows.FixedExtent);
            SetRange(hScroll, columns, needH, width - columns.FixedExtent);
            if (vShown)
                vScroll.SetBounds(b + Math.Max(0, width), b, SystemInformation.VerticalScrollBarWidth, Math.Max(0, height));
            else
                vScroll.SetBounds(0, 0, 0, 0);
            if (hShown)
                hScroll.SetBounds(b, b + Math.Max(0, height), Math.Max(0, width), SystemInformation.HorizontalScrollBarHeight);
            else
                hScroll.SetBounds(0, 0, 0, 0);
            Invalidate();
        }

        /// <summary>The bar's value counts the shown scrolling rows (or columns) scrolled past.</summary>
        private static void SetRange(ScrollBar bar, Axis axis, bool needed, int available)
        {
            List<int> sizes = axis.ScrollingSizes();
            int maximum = 0, page = 1;
            if (needed && sizes.Count > 0)
            {
                maximum = sizes.Count - 1;
                int sum = 0;
                page = 0;
                for (int i = sizes.Count - 1; i >= 0 && sum + sizes[i] <= available; i--, page++)
                    sum += sizes[i];
                page = Math.Max(page, 1);
            }
            if (bar.Value > maximum || !needed)
                bar.Value = needed ? maximum : 0;
            bar.Maximum = maximum;
            bar.SmallChange = 1;
            bar.LargeChange = page;
        }

        /// <summary>Moves the bar by a number of rows (or columns), within the range a user can reach.</summary>
        internal void ScrollBy(ScrollBar bar, int delta)
        {
            int value = Math.Max(0, Math.Min(bar.Value + delta, bar.Maximum - bar.LargeChange + 1));
            if (value != bar.Value)
                bar.Value = value;
        }

        /// <summary>Scrolls so that the cell at the place is in view.</summary>
        internal void ShowCell(Position position)
        {
            Rectangle area = ScrollingArea;
            ScrollInto(vScroll, Axis.Rows(this), position.Row, area.Height);
            ScrollInto(hScroll, Axis.Columns(this), position.Column, area.Width);
        }

        private static void ScrollInto(ScrollBar bar, Axis axis, int index, int available)
        {
            if (index < axis.Fixed || axis.Size[index] == 0)
                return;
            List<int> sizes = axis.ScrollingSizes();
            int ordinal = axis.Ordinal(index);
            if (ordinal < bar.Value)
            {
                bar.Value = ordinal;
                return;
            }
            int sum = 0;
            for (int i = bar.Value; i <= ordinal; i++)
                sum += sizes[i];
            if (sum <= available)
                return;
            int first = ordinal;
            sum = sizes[ordinal];
            while (first > 0 && sum + sizes[first - 1] <= available)
                sum += sizes[--first];
            bar.Value = Math.Min(first, bar.Maximum);
        }

        /// <summary>Offsets of the rows (or columns) from the view's origin, with the scroll applied.</summary>
        private class Axis
        {
            public int[] Size, Start;
            public int Fixed, FixedExtent, Extent;

            public static Axis Rows(Grid grid)
            {
                return new Axis(grid.Rows.Items.ConvertAll(r => r.Visible ? r.Height : 0), grid.fixedRows, grid.vScroll.Value);
            }

            public static Axis Columns(Grid grid)
            {
                return new Axis(grid.Columns.Items.ConvertAll(c => c.Visible ? c.Width : 0), grid.fixedColumns, grid.hScroll.Value);
            }

            private Axis(List<int> sizes, int fixedCount, int scroll)
            {
                Size = sizes.ToArray();
                Start = new int[Size.Length];
                Fixed = Math.Min(fixedCount, Size.Length);
                int position = 0;
                for (int i = 0; i < Fixed; i++)
                {
                    Start[i] = position;
                    position += Size[i];
                }
                FixedExtent = position;
                int offset = 0, skipped = 0;
                for (int i = Fixed; i < Size.Length && skipped < scroll; i++)
                    if (Size[i] > 0)
                    {
                        offset += Size[i];
                        skipped++;
                    }
                position = FixedExtent - offset;
                for (int i = Fixed; i < Size.Length; i++)
                {
                    Start[i] = position;
                    position += Size[i];
                }
                Extent = position + offset;
            }

            public List<int> ScrollingSizes()
            {
                var sizes = new List<int>();
                for (int i = Fixed; i < Size.Length; i++)
                    if (Size[i] > 0)
                        sizes.Add(Size[i]);
                return sizes;
            }

            public int Ordinal(int index)
            {
                int ordinal = 0;
                for (int i = Fixed; i < index; i++)
                    if (Size[i] > 0)
                        ordinal++;
                return ordinal;
            }

            /// <summary>The row (or column) at an offset from the view's origin, or -1.</summary>
            public int Hit(int offset)
            {
                bool inFixed = offset < FixedExtent;
                for (int i = inFixed ? 0 : Fixed; i < (inFixed ? Fixed : Size.Length); i++)
                    if (Size[i] > 0 && offset >= Start[i] && offset < Start[i] + Size[i])
                        return i;
                return -1;
            }

            public int Span(int index, int count)
            {
                int sum = 0;
                for (int i = index; i < Math.Min(Size.Length, index + count); i++)
                    sum += Size[i];
                return sum;
            }
        }

        /// <summary>
        /// The grid never hides its scroll bars itself (one that is not needed gets no room), so a
        /// caller's Hide() always reaches SetVisibleCore and is kept.
        /// </summary>
        private class GridVScrollBar : VScrollBar
        {
            internal bool HiddenByCaller;

            protected override void SetVisibleCore(bool value)
            {
                HiddenByCaller = !value;
                base.SetVisibleCore(value);
            }
        }

        private class GridHScrollBar : HScrollBar
        {
            internal bool HiddenByCaller;

            protected override void SetVisibleCore(bool value)
            {
                HiddenByCaller = !value;
                base.SetVisibleCore(value);
            }
        }

        #endregion

        #region Drawing

        private Rectangle CellRectangle(Position start, Axis rows, Axis columns, Point origin)
        {
            ICell cell = cells[start.Row, start.Column];
            int rowSpan = cell == null ? 1 : Math.Max(1, cell.RowSpan), columnSpan = cell == null ? 1 : Math.Max(1, cell.ColumnSpan);
            return new Rectangle(origin.X + columns.Start[start.Column], origin.Y + rows.Start[start.Row],
                columns.Span(start.Column, columnSpan), rows.Span(start.Row, rowSpan));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (var back = new SolidBrush(BackColor))
                g.FillRectangle(back, ClientRectangle);
            Rectangle view = ViewArea;
            Axis rows = Axis.Rows(this), columns = Axis.Columns(this);
            int x = view.X + Math.Min(columns.FixedExtent, view.Width), y = view.Y + Math.Min(rows.FixedExtent, view.Height);
            PaintRegion(g, rows, columns, view.Location, Rectangle.FromLTRB(x, y, view.Right, view.Bottom), false, false);
            PaintRegion(g, rows, columns, view.Location, Rectangle.FromLTRB(x, view.Y, view.Right, y), true, false);
            PaintRegion(g, rows, columns, view.Location, Rectangle.FromLTRB(view.X, y, x, view.Bottom), false, true);
            PaintRegion(g, rows, columns, view.Location, Rectangle.FromLTRB(view.X, view.Y, x, y), true, true);
            if (vShown && hShown)
                g.FillRectangle(SystemBrushes.Control, vScroll.Left, hScroll.Top, vScroll.Width, hScroll.Height);
            if (borderStyle == BorderStyle.Fixed3D)
                ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.Sunken);
            else if (borderStyle == BorderStyle.FixedSingle)
                ControlPaint.DrawBorder(g, ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
            base.OnPaint(e);
        }

        private void PaintRegion(Graphics g, Axis rows, Axis columns, Point origin, Rectangle region, bool fixedRowsPart, bool fixedColumnsPart)
        {
            if (region.Width <= 0 || region.Height <= 0)
                return;
            GraphicsState state = g.Save();
            g.SetClip(region, CombineMode.Intersect);
            var drawn = new HashSet<Position>();
            for (int r = fixedRowsPart ? 0 : rows.Fixed; r < (fixedRowsPart ? rows.Fixed : RowsCount); r++)
            {
                int top = origin.Y + rows.Start[r];
                if (rows.Size[r] == 0 || top + rows.Size[r] <= region.Top || top >= region.Bottom)
                    continue;
                for (int c = fixedColumnsPart ? 0 : columns.Fixed; c < (fixedColumnsPart ? columns.Fixed : ColumnsCount); c++)
                {
                    int left = origin.X + columns.Start[c];
                    if (columns.Size[c] == 0 || left + columns.Size[c] <= region.Left || left >= region.Right)
                        continue;
                    Position start = StartOf(new Position(r, c));
                    if (drawn.Add(start) && cells[start.Row, start.Column] != null)
                        PaintCell(g, start, CellRectangle(start, rows, columns, origin));
                }
            }
            g.Restore(state);
        }

        private void PaintCell(Graphics g, Position position, Rectangle rect)
        {
            ICell cell = cells[position.Row, position.Column];
            Cells.Views.View view = (cell as Cell)?.View ?? new Cells.Views.Cell();
            GraphicsState state = g.Save();
            g.SetClip(rect, CombineMode.Intersect);
            view.Draw(new GraphicsCache(g), rect, cell.Value == null ? string.Empty : cell.Value.ToString(), Font);
            if (Selection.IsSelectedCell(position))
                using (var highlight = new SolidBrush(Color.FromArgb(70, SystemColors.Highlight)))
                    g.FillRectangle(highlight, rect);
            if (position == Selection.ActivePosition)
                using (var pen = new Pen(SystemColors.Highlight, 2f))
                    g.DrawRectangle(pen, rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
            g.Restore(state);
        }

        #endregion

        #region Input

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Relayout();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (CanFocus && !Focused)
                Focus();
            foreach (ControllerBase controller in Controller.Items)
                controller.OnMouseDown(this, e);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            foreach (ControllerBase controller in Controller.Items)
                controller.OnMouseUp(this, e);
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            SetMouseCell(PositionAtPoint(e.Location));
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            SetMouseCell(Position.Empty);
            base.OnMouseLeave(e);
        }

        private void SetMouseCell(Position position)
        {
            if (position == MouseCellPosition)
                return;
            Cell left = this[MouseCellPosition] as Cell;
            if (left != null)
                foreach (ControllerBase controller in left.Controllers)
                    controller.OnMouseLeave(this, left);
            MouseCellPosition = position;
            Cell entered = this[position] as Cell;
            if (entered != null)
                foreach (ControllerBase controller in entered.Controllers)
                    controller.OnMouseEnter(this, entered);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            ScrollBy(vScroll, -e.Delta / 120 * SystemInformation.MouseWheelScrollLines);
            base.OnMouseWheel(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>The arrow keys move the active cell over the shown, scrolling cells.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            Position from = Selection.ActivePosition;
            if (e.Handled || from == Position.Empty)
                return;
            // Only the four arrow keys move the active cell here. SourceGrid's grid also moves it
            // with Tab, Page Up/Down and Home/End, as its SpecialKeys setting allows.
            int dr = e.KeyCode == Keys.Up ? -1 : e.KeyCode == Keys.Down ? 1 : 0;
            int dc = e.KeyCode == Keys.Left ? -1 : e.KeyCode == Keys.Right ? 1 : 0;
            if (dr == 0 && dc == 0)
                return;
            int row = from.Row + dr, column = from.Column + dc;
            while (row >= fixedRows && column >= fixedColumns && row < RowsCount && column < ColumnsCount)
            {
                if (Rows[row].Visible && Columns[column].Visible)
                {
                    Selection.Focus(StartOf(new Position(row, column)), true);
                    break;
                }
                row += dr;
                column += dc;
            }
            e.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ToolTip.Dispose();
                foreach (ControllerBase controller in Controller.Items)
                    (controller as MouseSelection)?.StopAutoScroll();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
