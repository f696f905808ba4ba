/*
 * Checks how a planning grid uses a stub media plan. The stub records which cells the grid paints
 * and which edit calls it makes. A grid subclass exposes the protected mouse and drag handlers, so
 * the tests can drive input without a real mouse. The tests check that a hidden source row is
 * never painted and that positions on screen map back to source rows. They also check that a drop
 * calls CanDrop before it moves anything. The stub's public fields are shared with the assertions,
 * so each test builds a new Plan.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using storm.controls.planningGrid;
using Xunit;

namespace Tests.Storm
{
    /// <summary>
    /// Tests in the "WinForms" xUnit collection do not run in parallel with each other, so forms
    /// and painting from different tests never overlap.
    /// </summary>
    [Collection("WinForms")]
    public class PlanningGridTests
    {
        /// <summary>A plan of 4 rows (row 1 hidden) by 7 days that records what the grid asks.</summary>
        class Plan : IMediaPlanSource
        {
            /// <summary>
            /// A set, so a cell painted more than once counts once: with one row hidden, the first
            /// test expects 3 shown rows × 7 columns = 21 entries.
            /// </summary>
            public readonly HashSet<CellLocation> Asked = new HashSet<CellLocation>();
            /// <summary>
            /// Keeps each CanDrop, Move and Add call in arrival order, as formatted text that the
            /// tests compare exactly.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// While true, RowVisible reports source row 1 as hidden; set it to false and raise
            /// MetadataChanged to show the row again.
            /// </summary>
            public bool HideRow1 = true;
            public bool AllowDrop = true;

            public int RowsCount => 4;
            public int ColumnsCount => 7;
            /// <summary>
            /// Builds a new array on every read: four rows an hour apart, each 0.1 hour long.
            /// </summary>
            public IList<MediaPlanRow> Rows => new[] {
                new MediaPlanRow(TimeSpan.FromHours(8), TimeSpan.FromHours(8.1), "A"),
                new MediaPlanRow(TimeSpan.FromHours(9), TimeSpan.FromHours(9.1), "B"),
                new MediaPlanRow(TimeSpan.FromHours(10), TimeSpan.FromHours(10.1), "C"),
                new MediaPlanRow(TimeSpan.FromHours(11), TimeSpan.FromHours(11.1), "D") };
            public DateTime Begin => new DateTime(2026, 3, 2);
            public DateTime GetColumnDate(int column) => Begin.AddDays(column);
            public bool ReadOnly => false;
            /// <summary>
            /// Records the requested cell, then returns a block that is Full in even columns and
            /// Loaded in odd ones, with the second argument true only in column 3.
            /// </summary>
            public MediaBlockInfo GetMediaBlock(int row, int column)
            {
                Asked.Add(new CellLocation(row, column));
                var trailers = new[] { new TrailerInfo(0, 1, null, false, 0, 0, false), new TrailerInfo(2, 1, null, true, 0, 0, false) };
                return new MediaBlockInfo(column % 2 == 0 ? MediaBlockFillType.Full : MediaBlockFillType.Loaded, column == 3, 1,
                    30, 0, 30, 0, BlockOccupationType.OccupiedTime, trailers, 1, true, 1f);
            }
            public string GetColumnSummary(int column) => "2";
            public MediaPlanRowSummary GetRowSummary(int row) => new MediaPlanRowSummary("14", "1 400,00");
            public string GetRightBottomText(int column) => column == 0 ? "42" : "4 200,00";
            public bool ColumnVisible(int column) => true;
            /// <summary>
            /// Only row 1 can be hidden, and only while HideRow1 is set.
            /// </summary>
            public bool RowVisible(int row) => !(HideRow1 && row == 1);
            public bool IsDragSource(int row, int column) => true;
            public bool CanDrop(int fromRow, int fromColumn, int toRow, int toColumn)
            {
                Calls.Add($"CanDrop {fromRow},{fromColumn}->{toRow},{toColumn}");
                return AllowDrop;
            }
            public void DoDragAndDrop(int fromRow, int fromColumn, int toRow, int toColumn) => Calls.Add($"Move {fromRow},{fromColumn}->{toRow},{toColumn}");
            public void AddTrailer(int row, int column, int index) => Calls.Add($"Add {row},{column},{index}");
            /// <summary>
            /// A cell's ID is its CellLocation. GetLocationByID returns Empty for a hidden row, so
            /// the grid can find the same content again after rows change.
            /// </summary>
            public object GetIDOfCell(CellLocation location) => location;
            public CellLocation GetLocationByID(object id) => RowVisible(((CellLocation)id).Row) ? (CellLocation)id : CellLocation.Empty;
            public event EventHandler Changed;
            public event EventHandler MetadataChanged;
            public event MediaBlockEventHandler BlockChanged;
            /// <summary>
            /// Lets a test make the grid reload its rows and visibility.
            /// </summary>
            public void RaiseMetadataChanged() => MetadataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Exposes protected input handlers and cell geometry, so tests can click and drop at exact
        /// cells.
        /// </summary>
        class Grid : PlanningGrid
        {
            public void Down(Point p) => OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            public void DoubleClickAt(Point p) => OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
            /// <summary>
            /// DragEventArgs takes screen coordinates, so the client point is converted first. The
            /// source cell travels under CellLocation's full type name. OnDragDrop runs only when
            /// OnDragOver set the effect to Move, as in a real drag.
            /// </summary>
            public DragDropEffects Drop(CellLocation from, Point to)
            {
                Point s = PointToScreen(to);
                var args = new DragEventArgs(new DataObject(typeof(CellLocation).FullName, from), 0, s.X, s.Y, DragDropEffects.Move, DragDropEffects.None);
                OnDragOver(args);
                if (args.Effect == DragDropEffects.Move) OnDragDrop(args);
                return args.Effect;
            }
            /// <summary>
            /// GetCellBounds takes a shown location, so the centre is in the grid's client
            /// coordinates.
            /// </summary>
            public Point Center(CellLocation l) { var b = GetCellBounds(l); return new Point(b.X + b.Width / 2, b.Y + b.Height / 2); }
        }

        /// <summary>
        /// The form is shown so the grid has a handle and a size before the test paints it or
        /// converts points.
        /// </summary>
        static Grid Open(Form form, Plan plan)
        {
            var grid = new Grid { Dock = DockStyle.Fill, MediaPlan = plan };
            form.Controls.Add(grid);
            form.Show();
            return grid;
        }

        [Fact]
        public void AsksSourceForEachVisibleCellAndMapsClickToLocation()
        {
            var plan = new Plan();
            using (var form = new Form { Width = 700, Height = 300 })
            {
                var grid = Open(form, plan);
                // Painting to a bitmap forces the grid to request every shown cell from the plan.
                grid.DrawToBitmap(new Bitmap(grid.Width, grid.Height), new Rectangle(Point.Empty, grid.Size));
                // RowMapping gives the source row for each shown row; hiding source row 1 leaves
                // 0, 2, 3.
                Assert.Equal(new[] { 0, 2, 3 }, grid.RowMapping);
                Assert.Equal(21, plan.Asked.Count);
                Assert.DoesNotContain(plan.Asked, l => l.Row == 1);

                // Shown row 1 is source row 2.
                grid.Down(grid.Center(new CellLocation(1, 4)));
                // ActiveCell is in shown coordinates; GetRealLocation turns shown row 1 into
                // source row 2.
                Assert.Equal(new CellLocation(1, 4), grid.ActiveCell);
                Assert.Equal(new CellLocation(2, 4), grid.GetRealLocation(grid.ActiveCell));
                Assert.Equal(new[] { new CellLocation(1, 4) }, grid.Selection.Cells);

                // The double-click adds a trailer at the current TrailerIndex, using the source
                // row: "Add 2,4,5".
                grid.TrailerIndex = 5;
                grid.DoubleClickAt(grid.Center(new CellLocation(1, 4)));
                Assert.Equal(new[] { "Add 2,4,5" }, plan.Calls);

                // When the hidden row comes back, the active cell stays on the same content.
                plan.HideRow1 = false;
                plan.RaiseMetadataChanged();
                // After row 1 reappears, the content that was at source row 2 is now on shown row
                // 2, so the ID lookup moves ActiveCell from (1,4) to (2,4).
                Assert.Equal(new CellLocation(2, 4), grid.ActiveCell);
            }
        }

        [Fact]
        public void SpotLettersRunPastZ()
        {
            // After Z the letters wrap into two places: 26 gives AA, 27 gives AB and 52 gives BA.
            Assert.Equal(new[] { "A", "Z", "AA", "AB", "BA" }, new[] { 0, 25, 26, 27, 52 }.Select(Alphabet.GetAlpha));
            // With the last flag set, Text shows the first argument as a letter (2 gives C);
            // without it, as a number one higher (2 gives 3).
            Assert.Equal("C", new TrailerInfo(2, null, null, false, 0, 0, true).Text);
            Assert.Equal("3", new TrailerInfo(2, null, null, false, 0, 0, false).Text);
        }

        [Fact]
        public void DragAsksCanDropThenMoves()
        {
            var plan = new Plan();
            using (var form = new Form { Width = 700, Height = 300 })
            {
                var grid = Open(form, plan);
                // Shown cell (1,2) is source cell (2,2); the test expects CanDrop twice before the
                // Move.
                Assert.Equal(DragDropEffects.Move, grid.Drop(new CellLocation(0, 1), grid.Center(new CellLocation(1, 2))));
                Assert.Equal(new[] { "CanDrop 0,1->2,2", "CanDrop 0,1->2,2", "Move 0,1->2,2" }, plan.Calls);

                plan.Calls.Clear();
                plan.AllowDrop = false;
                // With the drop refused the effect stays None, so the helper never calls
                // OnDragDrop and only one CanDrop is logged; shown row 2 is source row 3.
                Assert.Equal(DragDropEffects.None, grid.Drop(new CellLocation(0, 1), grid.Center(new CellLocation(2, 2))));
                Assert.Equal(new[] { "CanDrop 0,1->3,2" }, plan.Calls);
            }
        }
    }
}
