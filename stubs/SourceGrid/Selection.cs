// Stand-in for SourceGrid 4 (SourceGrid.Selection), which no registry serves; written from MediaPlanner's
// calls: the selected cells of a grid, the active (focused) cell, and the event raised when they change.
using System.Collections.Generic;

namespace SourceGrid.Selection
{
    public class SelectionBase
    {
        private readonly Grid grid;
        private readonly List<Position> selected = new List<Position>();

        internal SelectionBase(Grid grid)
        {
            this.grid = grid;
        }

        /// <summary>Raised after the selected cells or the active cell changed.</summary>
        public event RangeRegionChangedEventHandler SelectionChanged;

        /// <summary>The focused cell, or Position.Empty.</summary>
        public Position ActivePosition { get; private set; } = Position.Empty;

        /// <summary>Whether the user may select several cells with Ctrl and Shift.</summary>
        public bool EnableMultiSelection { get; set; } = true;

        public bool IsSelectedCell(Position position)
        {
            return selected.Contains(position);
        }

        /// <summary>Clears the selection; the active cell stays when maintainFocus is true.</summary>
        public void ResetSelection(bool maintainFocus)
        {
            bool changed = selected.Count > 0 || (!maintainFocus && ActivePosition != Position.Empty);
            selected.Clear();
            if (!maintainFocus)
                ActivePosition = Position.Empty;
            if (changed)
                OnChanged();
        }

        /// <summary>Adds the cell to the selection or takes it out; the active cell does not move.</summary>
        public void SelectCell(Position position, bool select)
        {
            if (select == selected.Contains(position) || (select && !grid.IsValid(position)))
                return;
            if (select)
                selected.Add(position);
            else
                selected.Remove(position);
            OnChanged();
        }

        /// <summary>Makes the cell the active one and selected (alone when resetSelection), and scrolls it into view.</summary>
        public void Focus(Position position, bool resetSelection)
        {
            if (!grid.IsValid(position))
                position = Position.Empty;
            var before = new List<Position>(selected);
            Position activeBefore = ActivePosition;
            if (resetSelection)
                selected.Clear();
            ActivePosition = position;
            if (position != Position.Empty)
            {
                if (!selected.Contains(position))
                    selected.Add(position);
                grid.ShowCell(position);
            }
            if (activeBefore != position || before.Count != selected.Count || !before.TrueForAll(selected.Contains))
                OnChanged();
        }

        public RangeRegion GetSelectionRegion()
        {
            return new RangeRegion(selected);
        }

        /// <summary>Selects every cell of the block between two corners.</summary>
        internal void SelectRange(Position from, Position to)
        {
            for (int row = System.Math.Min(from.Row, to.Row); row <= System.Math.Max(from.Row, to.Row); row++)
                for (int column = System.Math.Min(from.Column, to.Column); column <= System.Math.Max(from.Column, to.Column); column++)
                    if (!selected.Contains(new Position(row, column)))
                        selected.Add(new Position(row, column));
            OnChanged();
        }

        /// <summary>Drops cells that no longer exist after the grid was resized.</summary>
        internal void Trim()
        {
            int before = selected.Count;
            selected.RemoveAll(p => !grid.IsValid(p));
            bool changed = before != selected.Count;
            if (ActivePosition != Position.Empty && !grid.IsValid(ActivePosition))
            {
                ActivePosition = Position.Empty;
                changed = true;
            }
            if (changed)
                OnChanged();
        }

        private void OnChanged()
        {
            grid.Invalidate();
            SelectionChanged?.Invoke(grid, new RangeRegionChangedEventArgs());
        }
    }
}
