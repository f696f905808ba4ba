// Stand-in for SourceGrid 4 (positions, regions, event arguments and option enums), which no registry
// serves; written from MediaPlanner's calls.
using System;
using System.Collections.Generic;

namespace SourceGrid
{
    /// <summary>A cell's place in a grid: row and column, or Empty (-1, -1) for none.</summary>
    public struct Position : IEquatable<Position>
    {
        public static readonly Position Empty = new Position(-1, -1);

        public Position(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }
        public int Column { get; }

        public bool Equals(Position other) { return Row == other.Row && Column == other.Column; }
        public override bool Equals(object obj) { return obj is Position && Equals((Position)obj); }
        public override int GetHashCode() { return unchecked(Row * 7919 + Column); }
        public static bool operator ==(Position a, Position b) { return a.Equals(b); }
        public static bool operator !=(Position a, Position b) { return !a.Equals(b); }
        public override string ToString() { return Row + ";" + Column; }
    }

    public class PositionCollection : List<Position>
    {
        public PositionCollection() { }
        public PositionCollection(IEnumerable<Position> positions) : base(positions) { }
    }

    /// <summary>A set of cells, such as a grid's selection.</summary>
    public class RangeRegion
    {
        private readonly List<Position> positions;

        internal RangeRegion(IEnumerable<Position> positions)
        {
            this.positions = new List<Position>(positions);
        }

        public PositionCollection GetCellsPositions()
        {
            return new PositionCollection(positions);
        }
    }

    public class RangeRegionChangedEventArgs : EventArgs { }

    public delegate void RangeRegionChangedEventHandler(object sender, RangeRegionChangedEventArgs e);

    /// <summary>NewValue is the scroll position as an offset: minus the scroll bar's value.</summary>
    public class ScrollPositionChangedEventArgs : EventArgs
    {
        public ScrollPositionChangedEventArgs(int newValue)
        {
            NewValue = newValue;
        }

        public int NewValue { get; }
    }

    public delegate void ScrollPositionChangedEventHandler(object sender, ScrollPositionChangedEventArgs e);

    public enum GridSelectionMode { Cell }

    public enum CellOptimizeMode { None, ForRows }

    [Flags]
    public enum AutoSizeMode { None = 0, EnableAutoSizeView = 4 }
}
