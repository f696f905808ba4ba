// Stand-in for SourceGrid 4 (SourceGrid.Cells.Controllers), which no registry serves; written from
// MediaPlanner's calls: behaviour attached to cells (a cell's tooltip) and to the grid (selection by the
// mouse, with scrolling while the button is held near an edge).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid.Cells.Controllers
{
    public abstract class ControllerBase
    {
        protected internal virtual void OnMouseEnter(Grid grid, Cell cell) { }
        protected internal virtual void OnMouseLeave(Grid grid, Cell cell) { }
        protected internal virtual void OnMouseDown(Grid grid, MouseEventArgs e) { }
        protected internal virtual void OnMouseUp(Grid grid, MouseEventArgs e) { }
    }

    /// <summary>Shows the cell's ToolTipText in the grid's tooltip while the mouse is over the cell.</summary>
    public class ToolTipText : ControllerBase
    {
        public bool IsBalloon { get; set; }

        protected internal override void OnMouseEnter(Grid grid, Cell cell)
        {
            grid.ToolTip.IsBalloon = IsBalloon;
            grid.ToolTip.SetToolTip(grid, cell.ToolTipText);
        }

        protected internal override void OnMouseLeave(Grid grid, Cell cell)
        {
            grid.ToolTip.SetToolTip(grid, grid.ToolTipText);
        }
    }

    /// <summary>
    /// Selects cells with the left button (Ctrl adds or removes a cell and Shift a block of cells when
    /// the selection allows several), and while the button is held scrolls the grid when the mouse is
    /// past the scrolling area's top, bottom, left or right edge.
    /// </summary>
    public class MouseSelection : ControllerBase
    {
        private Timer timer;
        private Grid scrolled;

        protected internal override void OnMouseDown(Grid grid, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            Position position = grid.PositionAtPoint(e.Location);
            if (position == Position.Empty || position.Row < grid.FixedRows || position.Column < grid.FixedColumns)
                return;
            Selection.SelectionBase selection = grid.Selection;
            Keys modifiers = Control.ModifierKeys;
            if (selection.EnableMultiSelection && (modifiers & Keys.Control) != 0)
            {
                if (selection.IsSelectedCell(position))
                    selection.SelectCell(position, false);
                else
                    selection.Focus(position, false);
            }
            else if (selection.EnableMultiSelection && (modifiers & Keys.Shift) != 0 && selection.ActivePosition != Position.Empty)
                selection.SelectRange(selection.ActivePosition, position);
            else
                selection.Focus(position, true);
            StartAutoScroll(grid);
        }

        protected internal override void OnMouseUp(Grid grid, MouseEventArgs e)
        {
            StopAutoScroll();
        }

        public void StartAutoScroll(Grid grid)
        {
            scrolled = grid;
            if (timer == null)
            {
                timer = new Timer { Interval = 100 };
                timer.Tick += OnTick;
            }
            timer.Start();
        }

        public void StopAutoScroll()
        {
            if (timer != null)
                timer.Stop();
            scrolled = null;
        }

        private void OnTick(object sender, EventArgs e)
        {
            if (scrolled == null || scrolled.IsDisposed || Control.MouseButtons == MouseButtons.None)
            {
                StopAutoScroll();
                return;
            }
            Point point = scrolled.PointToClient(Control.MousePosition);
            Rectangle area = scrolled.ScrollingArea;
            if (point.Y < area.Top)
                scrolled.ScrollBy(scrolled.VScrollBar, -1);
            else if (point.Y >= area.Bottom)
                scrolled.ScrollBy(scrolled.VScrollBar, 1);
            if (point.X < area.Left)
                scrolled.ScrollBy(scrolled.HScrollBar, -1);
            else if (point.X >= area.Right)
                scrolled.ScrollBy(scrolled.HScrollBar, 1);
        }
    }

    /// <summary>The controllers of a grid.</summary>
    public class ControllerContainer
    {
        internal readonly List<ControllerBase> Items = new List<ControllerBase>();

        public void AddController(ControllerBase controller)
        {
            Items.Add(controller);
        }

        /// <summary>The first controller of the type, or null.</summary>
        public ControllerBase FindController(Type type)
        {
            return Items.Find(type.IsInstanceOfType);
        }
    }
}
