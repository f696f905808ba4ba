using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using MediaPlanner;
using MediaPlanner.DataAccess;
using MediaPlanner.Forms;
using MediaPlanner.ObjectModel;
using storm.controls;
using storm.controls.planningGrid;
using Xunit;

namespace Tests.MediaPlanner
{
    // Spots placed in MediaPlanForm's planning grid, the form opened on a plan through the
    // control's "change media plan" button, as a user would.
    public class WindowPlanningTests
    {
        // A contractor, tariff scale and plan for December 2026 with one spot, as the contractor,
        // plan and spot jobs would enter them.
        static MediaPlan Seed(MediaPlannerWindow w)
        {
            MediaPlanDBAccessor db = w.Db;
            MediaPlan plan = MediaPlanDBAccessorTests.AddPlan(db);
            var spot = new Phonogram(w.Control) { MediaPlan = plan, PlanNumber = 1, CovenanteeID = plan.Covenantee.Id, Type = w.Control.SpotShowTypes.First() };
            spot.InnerPhonograms.Add(null, new ExternalPhonogram(1));
            db.UpdatePhonogram(spot);
            return plan;
        }

        // Opens the seeded plan through the control's toolbar and selects its spot.
        static MediaPlanForm Open(MediaPlannerWindow w)
        {
            w.Click("refreshToolStripMenuItem");
            w.Ui(() => MediaPlannerWindow.Field<DataGridView>(w.Control, "mediaplansGrid").Rows[0].Selected = true);
            w.Click("changeMediaplanToolStripButton");
            MediaPlanForm form = w.Ui(() => Application.OpenForms.OfType<MediaPlanForm>().Single());
            w.Ui(() => MediaPlannerWindow.Field<DataGridView>(form, "trailersGrid").Rows[0].Selected = true);
            return form;
        }

        // The shown cell of the 10:15 block (120 s) on that day of December.
        static CellLocation Cell(MediaPlannerWindow w, PlanningGrid grid, int day, int hour = 10)
        {
            return w.Ui(() => new CellLocation(grid.RowMapping.IndexOf(grid.MediaPlan.Rows.ToList().FindIndex(r => r.From == new TimeSpan(hour, 15, 0))), grid.ColumnMapping.IndexOf(day - 1)));
        }

        // Makes the cell active, as a click on it does, and runs the grid's context menu command.
        static void Command(MediaPlannerWindow w, PlanningGrid grid, CellLocation cell, string command)
        {
            Run(w, grid, () =>
            {
                grid.Selection.Clear();
                grid.ActiveCell = cell;
                Find(grid.ContextMenu.Items, command).PerformClick();
            });
        }

        // Mono's Items.Find does not look into sub-menus such as "Позиция в блоке".
        static ToolStripItem Find(ToolStripItemCollection items, string name)
        {
            return items.Cast<ToolStripItem>().Select(i => i.Name == name ? i : i is ToolStripDropDownItem d ? Find(d.DropDownItems, name) : null).FirstOrDefault(i => i != null);
        }

        static string Spots(MediaPlannerWindow w, PlanningGrid grid, CellLocation cell)
        {
            return w.Ui(() =>
            {
                CellLocation real = grid.GetRealLocation(cell);
                return string.Join(",", grid.MediaPlan.GetMediaBlock(real.Row, real.Column).Trailers.Select(t => t.Text + (t.Bonus ? "b" : "") + (t.Released == true ? "r" : "")));
            });
        }

        static string Positions(MediaPlannerWindow w)
        {
            return string.Join(";", w.Db.ExecuteQuery("SELECT p.date, p.plan_number, p.is_bonus, p.placementMethod, p.released, r.schedules_id, r.released, r.is_bonus, r.placementMethod FROM mp_positions p LEFT JOIN mp_position_replacement r ON r.position_id = p.id ORDER BY p.date").Rows.Cast<DataRow>()
                .Select(r => string.Join(",", r.ItemArray.Select(v => v is DateTime ? ((DateTime)v).ToString("dd HH:mm") : v.ToString()))));
        }

        // Runs the user's action on the UI thread and declines any message box (the list of spots
        // to question) until it is done.
        static void Run(MediaPlannerWindow w, Control owner, Action act)
        {
            bool done = false;
            w.Ui(() => owner.BeginInvoke(new Action(() => { act(); done = true; })));
            for (int i = 0; i < 300 && !done; i++)
            {
                Thread.Sleep(100);
                w.Ui(() =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        box.DialogResult = DialogResult.Cancel;
                    }
                });
            }
            Assert.True(done);
        }

        static void Press(MediaPlannerWindow w, Form form, string button)
        {
            Run(w, form, () => MediaPlannerWindow.Field<Button>(form, button).PerformClick());
        }

        static void Apply(MediaPlannerWindow w, MediaPlanForm form) { Press(w, form, "applyButton"); }

        // Drops the spots of one shown cell on another, as the grid's drag-and-drop (Shift+drag) does.
        static void Drop(MediaPlannerWindow w, PlanningGrid grid, CellLocation from, CellLocation to)
        {
            w.Ui(() =>
            {
                Rectangle b = grid.GetCellBounds(to);
                Point p = grid.PointToScreen(new Point(b.X + b.Width / 2, b.Y + b.Height / 2));
                var data = new DataObject(typeof(CellLocation).FullName, grid.GetRealLocation(from));
                typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(grid, new object[] { new DragEventArgs(data, 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move) });
            });
        }

        // The window, the plan opened in MediaPlanForm through the control's toolbar, its
        // planning grid and the 10:15 cell of 14 December; the form is closed unsaved at the end.
        static void WithPlan(Action<MediaPlannerWindow, MediaPlanForm, PlanningGrid, CellLocation> job)
        {
            using (var w = new MediaPlannerWindow())
            {
                Seed(w);
                MediaPlanForm form = Open(w);
                try
                {
                    var grid = MediaPlannerWindow.Field<PlanningGrid>(form, "planningGrid");
                    job(w, form, grid, Cell(w, grid, 14));
                }
                finally { w.Ui(() => { foreach (IEditForm f in Application.OpenForms.OfType<MediaPlanForm>().ToList()) f.Close(false); }); }
                Assert.Empty(w.Errors);
            }
        }

        // A spot placed with the context menu's Add is drawn in its cell only (the grid asks
        // GetMediaBlock and the block reports the spot) and saved as a position of that block.
        [Fact]
        public void SpotAddedToABlockIsDrawnThereAndSaved()
        {
            WithPlan((w, form, grid, cell) =>
            {
                Command(w, grid, cell, "MP_ADD");
                Assert.Equal("1", Spots(w, grid, cell));
                Apply(w, form);
                Assert.Equal("14 10:00,1,False,0,,1,,False,0", Positions(w));
                Assert.Equal("", Spots(w, grid, Cell(w, grid, 15)));
                w.Ui(() => form.Close());
                PlanningGrid reopened = MediaPlannerWindow.Field<PlanningGrid>(Open(w), "planningGrid");
                // Saving fits the plan's period to its placements (RefreshMediaPlanDates), so it reopens on 14.12.
                Assert.Equal(new DateTime(2026, 12, 14), w.Ui(() => reopened.MediaPlan.GetColumnDate(0).Date));
                Assert.Equal("1", Spots(w, reopened, new CellLocation(cell.Row, 0)));
            });
        }

        [Fact]
        public void SpotIsGivenThePlacementInItsBlock()
        {
            WithPlan((w, form, grid, cell) =>
            {
                Command(w, grid, cell, "MP_ADD");
                Command(w, grid, cell, "MP_SECOND_POS");
                Apply(w, form);
                // TrailerPlacementMethod.SecondInBlock (3), kept for the plan's schedule.
                Assert.Equal("14 10:00,1,False,0,,1,,False,3", Positions(w));
            });
        }

        [Fact]
        public void SpotIsMovedByDragAndDropToAnotherBlockOfTheDay()
        {
            WithPlan((w, form, grid, cell) =>
            {
                Command(w, grid, cell, "MP_ADD");
                Apply(w, form);
                var to = new CellLocation(cell.Row + 1, cell.Column);
                Drop(w, grid, cell, to);
                Assert.Equal("", Spots(w, grid, cell));
                Assert.Equal("1", Spots(w, grid, to));
                Apply(w, form);
                Assert.Equal("14 10:00,1,False,0,,1,,False,0", Positions(w));
            });
        }

        [Fact]
        public void SpotIsRemovedFromTheBlock()
        {
            WithPlan((w, form, grid, cell) =>
            {
                Command(w, grid, cell, "MP_ADD");
                Apply(w, form);
                Command(w, grid, cell, "MP_REMOVE");
                Assert.Equal("", Spots(w, grid, cell));
                Apply(w, form);
                Assert.Equal("", Positions(w));
            });
        }

        [Fact]
        public void SpotIsMarkedReleased()
        {
            WithPlan((w, form, grid, cell) =>
            {
                Command(w, grid, cell, "MP_ADD");
                Apply(w, form);
                Command(w, grid, cell, "MP_RELEASE");
                w.Ui(() => MediaPlannerWindow.Field<ToolStripButton>(form, "showAirButton").Checked = true);
                Assert.Equal("1r", Spots(w, grid, cell));
                Apply(w, form);
                Assert.Equal("14 10:00,1,False,0,,1,True,False,0", Positions(w));
            });
        }

        [Fact]
        public void SpotIsMadeBonusWithTheRightToAddBonusSpots()
        {
            WithPlan((w, form, grid, cell) =>
            {
                Command(w, grid, cell, "MP_ADD");
                Apply(w, form);
                Command(w, grid, cell, "MP_ADD_BONUS");
                Assert.Equal("1b", Spots(w, grid, cell));
                Apply(w, form);
                Assert.Equal("14 10:00,1,False,0,,1,,True,0", Positions(w));
            });
        }

        // Under a percentage bonus limit, the plan's only spot, a bonus one, is removed and saved.
        [Fact]
        public void BonusSpotIsRemovedUnderAPercentageBonusLimit()
        {
            using (var w = new MediaPlannerWindow())
            {
                MediaPlan plan = Seed(w);
                plan.TariffScale.MaxBonusSpots = "100%";
                w.Db.UpdateTariffScale(plan.TariffScale);
                MediaPlanForm form = Open(w);
                try
                {
                    var grid = MediaPlannerWindow.Field<PlanningGrid>(form, "planningGrid");
                    CellLocation cell = Cell(w, grid, 14);
                    Command(w, grid, cell, "MP_ADD");
                    Command(w, grid, cell, "MP_ADD_BONUS");
                    Apply(w, form);
                    w.Ui(() => form.Close());
                    form = Open(w);
                    grid = MediaPlannerWindow.Field<PlanningGrid>(form, "planningGrid");
                    Command(w, grid, new CellLocation(cell.Row, 0), "MP_REMOVE");
                    Apply(w, form);
                    Assert.Equal("", Positions(w));
                }
                finally { w.Ui(() => { foreach (IEditForm f in Application.OpenForms.OfType<MediaPlanForm>().ToList()) f.Close(false); }); }
                Assert.Empty(w.Errors);
            }
        }

        // The status strip's buttons take a plan with a placed spot through reservation to "Закрыт",
        // another from "В эфире" to "Заблокирован"; each step is confirmed, saved by OK and reopened
        // (an on-air plan opens read-only until "Редактировать").
        [Fact]
        public void PlanIsTakenThroughItsStatusesByTheStrip()
        {
            foreach (MediaPlanStatus last in new[] { MediaPlanStatus.Closed, MediaPlanStatus.Blocked })
                WithPlan((w, form, grid, cell) =>
                {
                    Command(w, grid, cell, "MP_ADD");
                    Apply(w, form);
                    foreach (MediaPlanStatus status in new[] { MediaPlanStatus.Agreed, MediaPlanStatus.Reserved, MediaPlanStatus.Approved, MediaPlanStatus.ToAir, last })
                    {
                        var button = (Button)MediaPlannerWindow.Field<Dictionary<MediaPlanStatus, IProgressButton>>(form, "statusButtons")[status];
                        MediaPlannerWindow.AnswerMessageBox(DialogResult.Yes);
                        if (status == MediaPlanStatus.Reserved) MediaPlannerWindow.WhenShown<Reservation>(r => r.DialogResult = DialogResult.OK);
                        w.Ui(() => button.PerformClick());
                        Press(w, form, "okButton");
                        Assert.Equal((short)status, Convert.ToInt16(w.Db.ExecuteQuery("SELECT status FROM mp_mediaplans").Rows[0][0]));
                        form = Open(w);
                        if (status == MediaPlanStatus.ToAir) Press(w, form, "SetEditModeButton");
                    }
                });
        }
    }
}
