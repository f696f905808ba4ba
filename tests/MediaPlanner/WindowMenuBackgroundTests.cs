/*
 * Drives the planner's main control through the W window harness. Each test seeds schedules, plans
 * and spot placements by writing rows directly or through the accessor, then clicks menu items or
 * fires timers on the UI thread and reads the database back. Dialogs are answered by handlers
 * registered with WhenShown before the click that opens them, so each handler is in place when its
 * form appears. Rows written past the accessor are followed by a refresh click or
 * ClearMediaPlanCache so the control and the accessor see them. Most tests end by asserting that
 * the window collected no errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MediaPlanner;
using MediaPlanner.DataAccess;
using MediaPlanner.Forms;
using MediaPlanner.ObjectModel;
using Xunit;
using Timer = System.Windows.Forms.Timer;
using W = Tests.MediaPlanner.MediaPlannerWindow;

namespace Tests.MediaPlanner
{
    // The main menu's schedule, transform, day and check commands, and the control's timers,
    // through the window as the host's shell opens it.
    public class WindowMenuBackgroundTests
    {
        // A second schedule of the network, as the host enters it, and a plan on the first, as
        // MediaPlanForm enters it; the window reloads and selects the plan.
        static MediaPlan AddPlan(W w, MediaPlanType type)
        {
            // Network 1 gets a second schedule so a multi-local plan has one to gain, extract or
            // swap; the refresh click makes the window reload and, per the comment above, select
            // the plan.
            w.Db.ExecuteInsertQuery("schedules", new Dictionary<string, object> { { "name", "Radio One city" }, { "path", "{ROOT}\\Schedules\\City" }, { "disabled", 0 }, { "network_id", 1 } });
            MediaPlan plan = MediaPlanDBAccessorTests.AddPlan(w.Db, type);
            w.Click("refreshToolStripMenuItem");
            return plan;
        }

        // The plan's spot (the host's first sound) placed as MediaGrid saves it: the hour, the
        // advertising block's index in that hour, the layer; the schedule's release mark beside it.
        static int Place(W w, MediaPlan plan, DateTime hour, int block, int version = 0, bool? released = null)
        {
            // The spot row is inserted only for a plan's first placement, so later Place calls
            // reuse plan_number 1 and the plan never gets a second phonogram.
            if (w.Db.GetPhonograms(plan).Count == 0)
                w.Db.ExecuteInsertQuery("mp_phonograms", new Dictionary<string, object> { { "ph_id", 1 }, { "mediaplan_id", plan.Id },
                    { "covenantee_id", plan.Covenantee.Id }, { "plan_number", 1 }, { "text", "Хлеб" }, { "duration", 30000 } });
            // block_number is always 0 and the block index goes into position. version is the
            // layer: the reservation test places a version 1 row and expects it to be dropped.
            int id = w.Db.ExecuteInsertQuery("mp_positions", new Dictionary<string, object> { { "mediaplans_id", plan.Id }, { "users_id", 1 },
                { "date", hour }, { "block_number", 0 }, { "plan_number", 1 }, { "version", version }, { "type", 1 }, { "position", block } });
            // With released null, both release_date and released stay null, which is the "no mark"
            // case. True or false also stamps release_date with the placement hour.
            w.Db.ExecuteInsertQuery("mp_position_replacement", new Dictionary<string, object> { { "position_id", id },
                { "schedules_id", plan.Schedule.Id }, { "release_date", released.HasValue ? (object)hour : null }, { "released", released } });
            // The rows bypass the accessor, so its cached plans are cleared to make the next read
            // see the new placement.
            w.Db.ClearMediaPlanCache();
            return id;
        }

        // Clicks a menu item as the user can: only while it is enabled.
        static void ClickEnabled(W w, string item)
        {
            // The item name is the assertion message, so a disabled command fails the test by name
            // instead of being clicked anyway.
            Assert.True(w.Ui(() => W.Field<ToolStripItem>(w.Control, item).Enabled), item);
            w.Click(item);
        }

        static List<string> PlanSchedules(W w, int planId)
        {
            // Names are sorted so the expected arrays do not depend on the order the database
            // returns.
            return w.Db.GetMediaplanSchedules(planId).Select(s => s.Name).OrderBy(n => n).ToList();
        }

        // Checks only the schedules of those names in ExtractSchedule and presses its button.
        static void CheckSchedules(ExtractSchedule form, params string[] names)
        {
            // Every item is set, not just the named ones, so a schedule that was checked by
            // default is unchecked unless it is named.
            var list = W.Field<CheckedListBox>(form, "schedulesListBox");
            for (int i = 0; i < list.Items.Count; i++)
                list.SetItemChecked(i, names.Contains(((Schedule)list.Items[i]).Name));
            W.Field<Button>(form, "okButton").PerformClick();
        }

        [Fact]
        public void ScheduleIsAddedToAMultiLocalPlanThenExtractedAndChanged()
        {
            using (var w = new W())
            {
                MediaPlan plan = AddPlan(w, MediaPlanType.MultiLocal);
                // The dialog's OK is pressed with its default choice, which adds the network's
                // other schedule and gives the plan two names.
                W.WhenShown<SelectScheduleForm>(f => W.Field<Button>(f, "okButton").PerformClick());
                ClickEnabled(w, "addScheduleMenuItem");
                Assert.Equal(new[] { "Radio One air", "Radio One city" }, PlanSchedules(w, plan.Id));

                // Extracting the second schedule moves it into a new plan, which keeps the
                // MultiLocal type, while the original keeps only the first.
                W.WhenShown<ExtractSchedule>(f => CheckSchedules(f, "Radio One city"));
                ClickEnabled(w, "extractScheduleMenuItem");
                Assert.Equal(new[] { "Radio One air" }, PlanSchedules(w, plan.Id));
                // Single with Id != plan.Id holds only because extraction leaves exactly two
                // plans.
                MediaPlan extracted = w.Db.GetMediaPlans().Single(p => p.Id != plan.Id);
                Assert.Equal(MediaPlanType.MultiLocal, extracted.PlanType);
                Assert.Equal(new[] { "Radio One city" }, PlanSchedules(w, extracted.Id));

                // The change command first raises a message box, answered OK here. The checked set
                // then replaces the plan's schedules: one name in, the other out.
                W.WhenShown<ExtractSchedule>(f => { W.AnswerMessageBox(DialogResult.OK); CheckSchedules(f, "Radio One city"); });
                ClickEnabled(w, "ChangeSchedulesMenuItem");
                Assert.Equal(new[] { "Radio One city" }, PlanSchedules(w, plan.Id));
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void TransformTurnsAMultiLocalPlanLocalAndBack()
        {
            using (var w = new W())
            {
                MediaPlan plan = AddPlan(w, MediaPlanType.MultiLocal);
                // Turning MultiLocal into Local: the one schedule checked becomes the plan's
                // Schedule and its schedule list is emptied.
                W.WhenShown<ExtractSchedule>(f => { W.AnswerMessageBox(DialogResult.OK); CheckSchedules(f, "Radio One air"); });
                ClickEnabled(w, "mpTransformMenuItem");
                MediaPlan local = w.Db.GetMediaPlan(plan.Id);
                Assert.Equal(MediaPlanType.Local, local.PlanType);
                Assert.Equal("Radio One air", local.Schedule.Name);
                Assert.Empty(PlanSchedules(w, plan.Id));

                // The way back shows no ExtractSchedule, only a message box. The Local plan's
                // single schedule becomes its one-entry list again.
                W.AnswerMessageBox(DialogResult.OK);
                ClickEnabled(w, "mpTransformMenuItem");
                Assert.Equal(MediaPlanType.MultiLocal, w.Db.GetMediaPlan(plan.Id).PlanType);
                Assert.Equal(new[] { "Radio One air" }, PlanSchedules(w, plan.Id));
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void DayIsClosedAndReopened()
        {
            using (var w = new W())
            {
                // Closing and reopening both run inside the handler, so the closed-days list is
                // checked while the modal form is still open; Close then lets the click return.
                W.WhenShown<CloseDayForm>(f =>
                {
                    W.Field<DateTimePicker>(f, "dayPicker").Value = new DateTime(2026, 12, 10);
                    W.Field<Button>(f, "closeDayButton").PerformClick();
                    Assert.Equal(new DateTime(2026, 12, 10), w.Db.GetClosedDays(1).Single().Day);
                    var days = W.Field<ListBox>(f, "closedDaysListBox");
                    // The day just closed is the only entry, so index 0 selects it for reopening.
                    days.SelectedIndex = 0;
                    W.Field<Button>(f, "openDayButton").PerformClick();
                    Assert.Equal(0, days.Items.Count);
                    f.Close();
                });
                w.Click("closeDayToolStripMenuItem");
                Assert.Empty(w.Db.GetClosedDays(1));
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void ReleaseAndFilesControlShowTheSpotsOfTheDay()
        {
            using (var w = new W())
            {
                MediaPlan plan = AddPlan(w, MediaPlanType.Local);
                // Three placements today carry the three release states, plus two tomorrow. The
                // expected counts of one each match only today's three.
                Place(w, plan, DateTime.Today.AddHours(10), 0, released: true);
                Place(w, plan, DateTime.Today.AddHours(11), 0, released: false);
                Place(w, plan, DateTime.Today.AddHours(12), 0);
                Place(w, plan, DateTime.Today.AddDays(1).AddHours(10), 0, released: true);
                Place(w, plan, DateTime.Today.AddDays(1).AddHours(12), 0);
                string summary = null;
                W.WhenShown<ReleasedForm>(f =>
                {
                    W.Field<Button>(f, "showButton").PerformClick();
                    summary = W.Field<Label>(f, "summaryLabel").Text;
                    f.Close();
                });
                w.Click("releaseControlMenuItem");
                // The summary label is compared as whole text, so any change to its wording or
                // spacing breaks the test.
                Assert.Equal("Вышло: 1   Не вышло: 1   Без отметки: 1", summary);

                DataTable missing = null;
                W.WhenShown<SetPeriodFilesControl>(f =>
                {
                    // Only the begin date is set before checking. The grid's DataSource is taken
                    // as a DataTable to read the spots whose files are missing.
                    W.Field<DateTimePicker>(f, "beginPicker").Value = new DateTime(2026, 12, 1);
                    W.Field<Button>(f, "checkButton").PerformClick();
                    missing = (DataTable)W.Field<DataGridView>(f, "filesGrid").DataSource;
                    f.Close();
                });
                w.Click("FilesControlMenuItem");
                Assert.Equal("Bakery spot", missing.Rows.Cast<DataRow>().Single()["ph_name"]);
                Assert.Empty(w.Errors);
            }
        }

        /// <summary>
        /// Rows come back in insert order, so the first Place call maps to row 0.
        /// </summary>
        static DataTable Positions(W w) { return w.Db.Select("SELECT date, position, grid_block_id FROM mp_positions ORDER BY id"); }

        // The night clock has one advertising block an hour (:30), the day clock two (:15, :45);
        // a spot in the second block at 23:00 has lost its block, and the nearest is 22:45.
        [Fact]
        public void RelocatingMovesSpotsOffAVanishedBlockToTheNearest()
        {
            using (var w = new W())
            {
                MediaPlan plan = AddPlan(w, MediaPlanType.Local);
                // Block index 1 at 23:00 is the second block, which the night clock does not have.
                Place(w, plan, new DateTime(2026, 12, 10, 23, 0, 0), 1);
                Place(w, plan, new DateTime(2026, 12, 11, 23, 0, 0), 1);
                W.WhenShown<ArrangeLostPhonogramsForm>(f =>
                {
                    // Picks the third entry of the action list and confirms.
                    W.Field<ComboBox>(f, "actionComboBox").SelectedIndex = 2;
                    W.Field<Button>(f, "okButton").PerformClick();
                });
                w.Click("relocatingSpotsMenuItem");
                // Both spots move to the 22:00 hour at position 1, the second day-clock block (the
                // :45 one), with grid_block_id 2. Formatting uses the invariant culture so the
                // expected strings do not depend on the machine's locale.
                Assert.Equal(new[] { "12/10/2026 22:00:00 1 2", "12/11/2026 22:00:00 1 2" },
                    Positions(w).Rows.Cast<DataRow>().Select(r => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:MM/dd/yyyy HH:mm:ss} {1} {2}", r[0], r[1], r[2])));
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void CheckPlansAndReferentialIntegrityRepairTheLinks()
        {
            using (var w = new W())
            {
                MediaPlan plan = AddPlan(w, MediaPlanType.Local);
                Place(w, plan, new DateTime(2026, 12, 10, 10, 0, 0), 1);
                // The check command fills the Local plan's schedule list with its own schedule, so
                // the list shows the first schedule's name.
                w.Click("checkMediaplansMenuItem");
                Assert.Equal(new[] { "Radio One air" }, PlanSchedules(w, plan.Id));

                // The range starts at the plan's begin date so the placement falls inside it. The
                // integrity repair then sets the row's grid block.
                W.WhenShown<DateRangeSelectForm>(f => { f.Begin = plan.BeginDate; W.Field<Button>(f, "okButton").PerformClick(); });
                w.Click("ReferentialIntegrityToolStripMenuItem");
                // Position stays 1 and grid_block_id becomes 2, the block the placement's index
                // refers to.
                Assert.Equal(new object[] { 1, 2 }, new[] { Positions(w).Rows[0]["position"], Positions(w).Rows[0]["grid_block_id"] });
                Assert.Empty(w.Errors);
            }
        }

        // Fires a WinForms timer of the control as its interval would.
        static void Tick(W w, string timer)
        {
            // Timer.OnTick is non-public, so it is invoked through reflection on the UI thread;
            // this raises Tick at once instead of waiting for the interval.
            w.Ui(() => typeof(Timer).GetMethod("OnTick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(W.Field<Timer>(w.Control, timer), new object[] { EventArgs.Empty }));
        }

        [Fact]
        public void PresenceIsKeptAndAnotherPlannersContractorReachesTheGrid()
        {
            using (var w = new W())
            {
                // On opening, the window registers itself in mp_running_app under an owner name
                // that contains "operator".
                Assert.Contains("operator", (string)w.Db.Select("SELECT owner_name FROM mp_running_app").Rows.Cast<DataRow>().Single()[0]);
                // A second SyncContext on the same control acts as another running instance. Its
                // registration makes the two rows counted further down.
                var other = w.Ui(() => new SyncContext(w.Control));
                var covenantee = new Covenantee { Name = "Автосалон", Contacts = "тел. 5", ResponsibleManager = w.Db.GetUser(1) };
                covenantee.Id = w.Db.AddCovenantee(covenantee);
                // The other instance posts a contractor sync event. The window's own context only
                // picks it up when its TimeTick handler runs, called here through reflection.
                other.AddSyncEvent(new SyncEvent(SyncEventType.ContractorSync));
                object sync = W.Field<SyncContext>(w.Control, "syncContext");
                w.Ui(() => sync.GetType().GetMethod("TimeTick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sync, new object[] { null, EventArgs.Empty }));
                var grid = W.Field<DataGridView>(w.Control, "covenanteesGrid");
                // The covenant-holder added after the window opened is in the grid only if the
                // sync event made it reload.
                Assert.Equal(1, w.Ui(() => grid.Rows.Count));
                Assert.Equal(2, w.Db.Select("SELECT owner_name FROM mp_running_app").Rows.Count);
                // Disposed on the UI thread, which created it.
                w.Ui(() => other.Dispose());
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void ExpiredReservationFallsBackAndItsTrafficLayerIsDropped()
        {
            using (var w = new W())
            {
                MediaPlan plan = AddPlan(w, MediaPlanType.Local);
                // Reserved, with Agreed as the status to fall back to, and a reservation that
                // began two hours ago with a term of 1.
                plan.Status = MediaPlanStatus.Reserved;
                plan.PrevStatus = MediaPlanStatus.Agreed;
                plan.ReservTerm = 1;
                plan.ReservDateFrom = DateTime.Now.AddHours(-2);
                w.Db.UpdateMediaPlan(plan);
                Place(w, plan, new DateTime(2026, 12, 10, 10, 0, 0), 0);
                // Two placements, one on layer 0 and one on layer 1. Only the layer 0 row should
                // survive the expiry.
                Place(w, plan, new DateTime(2026, 12, 10, 11, 0, 0), 0, version: 1);
                // One state-timer tick restores PrevStatus, clears ReservTerm and PrevStatus, and
                // deletes the version 1 placements.
                Tick(w, "mpStateTimer");
                // The accessor would otherwise return the plan cached before the timer changed it.
                w.Db.ClearMediaPlanCache();
                MediaPlan read = w.Db.GetMediaPlan(plan.Id);
                Assert.Equal(new object[] { MediaPlanStatus.Agreed, null, null }, new object[] { read.Status, read.ReservTerm, read.PrevStatus });
                Assert.Equal(new[] { 0 }, w.Db.Select("SELECT version FROM mp_positions").Rows.Cast<DataRow>().Select(r => (int)r[0]));
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void DateLabelTurnsAtMidnight()
        {
            using (var w = new W())
            {
                var label = W.Field<Label>(w.Control, "dateTimeLabel");
                // The label is blanked so the assertion sees only text written by the tick.
                w.Ui(() => label.Text = "");
                Tick(w, "dateChangeTimer");
                Assert.EndsWith(DateTime.Today.ToLongDateString(), w.Ui(() => label.Text));
                // The interval is expected to reach the next midnight: now plus the interval must
                // land between 5 seconds before it and 1 second after.
                int interval = w.Ui(() => W.Field<Timer>(w.Control, "dateChangeTimer").Interval);
                Assert.InRange(DateTime.Now.AddMilliseconds(interval), DateTime.Today.AddDays(1).AddSeconds(-5), DateTime.Today.AddDays(1).AddSeconds(1));
            }
        }

        // The licence check stays: the host stand-in refuses MP_COMMERCIAL_SCHED, so the menu
        // hides the item; behind it the view opens as its handler opens it.
        [Fact]
        public void AdvertisingScheduleStaysBehindTheLicenceAndShowsItsGrid()
        {
            using (var w = new W())
            {
                // Available is false when the menu hides the item, not just disables it.
                Assert.False(w.Ui(() => W.Field<ToolStripItem>(w.Control, "viewingGridsToolStripMenuItem").Available));
                MediaPlan plan = AddPlan(w, MediaPlanType.Local);
                plan.Status = MediaPlanStatus.Reserved;
                w.Db.UpdateMediaPlan(plan);
                Place(w, plan, new DateTime(2026, 12, 10, 10, 0, 0), 0, version: 1);
                var texts = new List<string>();
                string spot = null;
                // Both dialogs are created and shown inside one UI-thread call. Each handler is
                // registered before its ShowDialog.
                w.Ui(() =>
                {
                    // Null network and schedule leave the choice to the form's defaults. Its
                    // Network, Schedule and DateTime then open the view.
                    var select = new AdvertisingScheduleChangeForm(w.Control, null, null, new DateTime(2026, 12, 10));
                    W.WhenShown<AdvertisingScheduleChangeForm>(f => W.Field<Button>(f, "okButton").PerformClick());
                    Assert.Equal(DialogResult.OK, select.ShowDialog());
                    var form = new AdvertisingScheduleForm(w.Control, select.Network, select.Schedule, select.DateTime);
                    W.WhenShown<AdvertisingScheduleForm>(f =>
                    {
                        // Every non-null cell value of both grids is gathered for the subset check
                        // below.
                        foreach (string name in new[] { "HorizontalGrid", "VerticalGrid" })
                        {
                            var grid = W.Field<SourceGrid.Grid>(f, name);
                            for (int r = 0; r < grid.RowsCount; r++)
                                for (int c = 0; c < grid.ColumnsCount; c++)
                                    if (grid[r, c] != null && grid[r, c].Value != null) texts.Add(grid[r, c].Value.ToString());
                        }
                        // The day's blocks are disposed by the using. Exactly one block holds a
                        // phonogram, which gives the time and text.
                        using (var day = W.Field<AdvertisingGridView>(f, "advertisingGridView").MediaGrid[new DateTime(2026, 12, 10)])
                            spot = day.Single(b => b.Phonograms.Count > 0).DateTime.ToString("HH:mm ") + day.Single(b => b.Phonograms.Count > 0).Phonograms.Single().Value.Text;
                        f.Close();
                    });
                    form.ShowDialog();
                });
                // Subset, not equality: the headers and slot labels must appear among the cells,
                // and any other text is allowed.
                Assert.Subset(new HashSet<string>(texts), new HashSet<string> { "Декабрь", "10", "10:15:00", "10:45:00", "Ролики", "Свободно" });
                // A placement at hour 10 with block index 0 shows at 10:15, that hour's first
                // block.
                Assert.Equal("10:15 Bakery spot", spot);
                Assert.Empty(w.Errors);
            }
        }

        // Another planner holds the plan's lock: the schedule commands are disabled, and the
        // handler itself refuses with a message and leaves the plan as it was.
        [Fact]
        public void ScheduleCommandsRefuseAPlanAnotherEditorHolds()
        {
            using (var w = new W())
            {
                MediaPlan plan = AddPlan(w, MediaPlanType.MultiLocal);
                // The lock row's name is the plan name, an underscore and the plan id, owned by
                // another user. The refresh makes the window read it.
                w.Db.SelectScalar("INSERT INTO locked_objects (obj_name, last_update, owner_name) VALUES (@obj, GETDATE(), @owner)",
                    new Dictionary<string, object> { { "@obj", plan.Name + "_" + plan.Id }, { "@owner", "manager@other" } });
                w.Click("refreshToolStripMenuItem");
                foreach (string item in new[] { "addScheduleMenuItem", "extractScheduleMenuItem", "ChangeSchedulesMenuItem", "mpTransformMenuItem" })
                    Assert.False(w.Ui(() => W.Field<ToolStripItem>(w.Control, item).Enabled), item);
                string message = null;
                // The message box form is matched by type name. Its title is recorded and the form
                // closed so the handler call returns.
                W.WhenShown(f => f.GetType().Name == "MessageBoxForm", f => { message = f.Text; f.Close(); });
                // Disabled items cannot be clicked, so the handler is invoked directly through
                // reflection to check that it refuses too.
                w.Ui(() => w.Control.GetType().GetMethod("AddScheduleMenuItem_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(w.Control, new object[] { null, EventArgs.Empty }));
                Assert.Equal("Внимание", message);
                Assert.Equal(new[] { "Radio One air" }, PlanSchedules(w, plan.Id));
            }
        }
    }
}
