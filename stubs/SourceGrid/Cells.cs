// Stand-in for SourceGrid 4 (cells, column headers, and the rows and columns of a grid), which no registry
// serves; written from MediaPlanner's calls.
using System.Collections.Generic;
using System.Drawing;
using DevAge.Drawing;
using SourceGrid.Cells.Controllers;

namespace SourceGrid.Cells
{
    public interface ICell
    {
        object Value { get; set; }
        object Tag { get; set; }
        int ColumnSpan { get; set; }
        int RowSpan { get; set; }
        /// <summary>The column the cell stands in; null while it is in no grid.</summary>
        ColumnInfo Column { get; }
    }

    /// <summary>A grid cell: a value drawn through its view, with a tag, a tooltip and controllers.</summary>
    public class Cell : ICell
    {
        private int columnSpan = 1, rowSpan = 1;
        internal readonly List<ControllerBase> Controllers = new List<ControllerBase>();
        internal Grid Grid;
        internal int ColumnIndex;

        public Cell() { }

        public Cell(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
        public object Tag { get; set; }
        public Views.View View { get; set; } = new Views.Cell();
        public string ToolTipText { get; set; }

        public int ColumnSpan
        {
            get { return columnSpan; }
            set { columnSpan = value; Grid?.OnCellsChanged(); }
        }

        public int RowSpan
        {
            get { return rowSpan; }
            set { rowSpan = value; Grid?.OnCellsChanged(); }
        }

        public ColumnInfo Column
        {
            get { return Grid == null ? null : Grid.Columns[ColumnIndex]; }
        }

        public void AddController(ControllerBase controller)
        {
            Controllers.Add(controller);
        }
    }

    /// <summary>A header cell: drawn like a button face, text centred.</summary>
    public class ColumnHeader : Cell
    {
        public ColumnHeader() : this(null) { }

        public ColumnHeader(object value) : base(value)
        {
            View = new Views.Cell
            {
                BackColor = SystemColors.Control,
                TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter,
                Border = new RectangleBorder(null, new BorderLine(SystemColors.ControlDark, 1f), new BorderLine(SystemColors.ControlDark, 1f), null)
            };
        }

        /// <summary>Kept for the caller; the stand-in grid never sorts.</summary>
        public bool AutomaticSortEnabled { get; set; } = true;
        /// <summary>Kept for the caller; the stand-in grid's columns are sized by code only.</summary>
        public bool ResizeEnabled { get; set; } = true;
    }
}

namespace SourceGrid
{
    public class ColumnInfo
    {
        private readonly Grid grid;
        private int width = 50;
        private bool visible = true;

        internal ColumnInfo(Grid grid)
        {
            this.grid = grid;
        }

        public int Width
        {
            get { return width; }
            set { width = value; grid.OnLayoutChanged(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; grid.OnLayoutChanged(); }
        }

        /// <summary>Kept for the caller; the stand-in grid does not size columns to their content.</summary>
        public AutoSizeMode AutoSizeMode { get; set; }
    }

    public class RowInfo
    {
        private readonly Grid grid;
        private int height = 20;
        private bool visible = true;

        internal RowInfo(Grid grid)
        {
            this.grid = grid;
        }

        public int Height
        {
            get { return height; }
            set { height = value; grid.OnLayoutChanged(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; grid.OnLayoutChanged(); }
        }
    }

    public class ColumnInfoCollection
    {
        private readonly Grid grid;
        internal readonly List<ColumnInfo> Items = new List<ColumnInfo>();

        internal ColumnInfoCollection(Grid grid)
        {
            this.grid = grid;
        }

        public int Count { get { return Items.Count; } }
        public ColumnInfo this[int index] { get { return Items[index]; } }

        /// <summary>Removes every column and the cells in them.</summary>
        public void Clear()
        {
            grid.Redim(grid.RowsCount, 0);
        }
    }

    public class RowInfoCollection
    {
        internal readonly List<RowInfo> Items = new List<RowInfo>();

        public int Count { get { return Items.Count; } }
        public RowInfo this[int index] { get { return Items[index]; } }

        public void ShowRow(int row, bool show)
        {
            Items[row].Visible = show;
        }
    }
}
