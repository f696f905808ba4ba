/*
 * Drives MediaPlannerControl inside a MediaPlannerWindow as a user would: it clicks its buttons,
 * answers the dialogs they open, and then reads the result back through w.Db. Seed writes a
 * contractor and a tariff scale straight to the database and refreshes the control. CreatePlan
 * then builds a plan through the windows on top of that data. Dialog answers (WhenShown,
 * AnswerMessageBox) are registered before the Click that opens the dialog. The row a button acts
 * on is picked with Select beforehand. Each test ends by requiring that the window logged no
 * errors.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MediaPlanner.Forms;
using MediaPlanner.ObjectModel;
using Xunit;

namespace Tests.MediaPlanner
{
    // Contractors and media plans through MediaPlannerControl's buttons and forms, on the SQL stand-in.
    public class WindowContractorsPlansTests
    {
        // Waits (pumping the UI thread) until the condition holds.
        static void Until(MediaPlannerWindow w, Func<bool> done)
        {
            // Polls at most 100 times with 100 ms sleeps, about ten seconds in all, running the
            // condition on the UI thread. The last assert checks the condition once more, so a
            // timeout fails the test instead of returning quietly.
            for (int i = 0; i < 100 && !w.Ui(done); i++) Thread.Sleep(100);
            Assert.True(w.Ui(done));
        }

        // Types a value into a grid cell as a user does: enter the cell, edit, leave it.
        static void Type(DataGridView grid, int column, int row, string text)
        {
            grid.Focus();
            // The cell must be current before BeginEdit, so that the grid has an editing control
            // to type into.
            grid.CurrentCell = grid[column, row];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            // Marking the cell dirty before EndEdit makes the typed text count as a change, so
            // EndEdit commits it to the row.
            grid.NotifyCurrentCellDirty(true);
            grid.EndEdit();
        }

        /// <summary>
        /// Runs from a WhenShown callback while the form is open. It fills the name, adds one
        /// organization and confirms.
        /// </summary>
        static void EnterContractor(CovenanteeForm f, string name, string organization)
        {
            MediaPlannerWindow.Field<TextBox>(f, "nameTextBox").Text = name;
            var grid = MediaPlannerWindow.Field<DataGridView>(f, "organizationsGrid");
            // The organization is typed into the grid's last row.
            Type(grid, MediaPlannerWindow.Field<DataGridViewColumn>(f, "organizationNameColumn").Index, grid.Rows.Count - 1, organization);
            MediaPlannerWindow.Field<Button>(f, "okButton").PerformClick();
        }

        // What other jobs enter: a contractor and a tariff scale of the first network; the window reloads.
        static Covenantee Seed(MediaPlannerWindow w, string name)
        {
            // Default payments are set before the contractor is added. The first user becomes the
            // responsible manager.
            w.Db.SetDefaultPayments();
            var covenantee = new Covenantee { Name = name, Contacts = "", ResponsibleManager = w.Db.GetUser(1) };
            covenantee.Id = w.Db.AddCovenantee(covenantee);
            // A test may seed two contractors, so the scale is added only when none exists. Every
            // plan then shares the single "Base" scale on the first network whose Id is not -1.
            if (w.Db.TatiffScaleCount() == 0)
                w.Db.AddTariffScale(new TariffScale { Name = "Base", Network = w.Db.GetNetworks().First(n => n.Id != -1), BeginDate = new DateTime(2026, 1, 1) });
            // The refresh reloads the control's grids, so Select can find the new contractor's
            // row.
            w.Click("refreshToolStripMenuItem");
            return covenantee;
        }

        // A local plan through the window: type, schedule, tariff scale, then OK in MediaPlanForm.
        static MediaPlan CreatePlan(MediaPlannerWindow w, Covenantee covenantee, string name)
        {
            // The plan is later looked up under this contractor, so its row is selected before the
            // add button is pressed.
            Select(w, "covenanteesGrid", "covenanteeIdColumn", covenantee.Id);
            // Handlers are queued before the click, one per dialog the add button opens. The type
            // dialog is accepted as is, and the test later expects a Local plan.
            MediaPlannerWindow.WhenShown<MediaPlanTypeForm>(f => f.DialogResult = DialogResult.OK);
            MediaPlannerWindow.WhenShown<AdvancedScheduleSelector>(f =>
            {
                var tree = MediaPlannerWindow.Field<TreeView>(f, "schedulesTreeView");
                // Takes the first child of the first top node, so the tree must have at least two
                // levels.
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                MediaPlannerWindow.Field<Button>(f, "okButton").PerformClick();
            });
            MediaPlannerWindow.WhenShown<ChangeTariffScale>(f => MediaPlannerWindow.Field<Button>(f, "ApplyBtn").PerformClick());
            w.Click("addMediaplanToolStripButton");
            w.Ui(() =>
            {
                // Single fails if no MediaPlanForm or more than one is open after the click.
                MediaPlanForm form = Application.OpenForms.OfType<MediaPlanForm>().Single();
                MediaPlannerWindow.Field<TextBox>(form, "mediaplanNameTextBox").Text = name;
                MediaPlannerWindow.Field<Button>(form, "okButton").PerformClick();
            });
            // Waits for the saved plan to appear in the database. Only then is it fetched, and
            // Single fails if two plans share the name.
            Until(w, () => w.Db.GetMediaPlans(covenantee).Any(p => p.Name == name));
            return w.Db.GetMediaPlans(covenantee).Single(p => p.Name == name);
        }

        // Selects the row of that id in one of the control's grids, as a click on it does.
        static void Select(MediaPlannerWindow w, string grid, string idColumn, int id)
        {
            w.Ui(() =>
            {
                // Runs on the UI thread because it reads and changes the control's grid.
                var view = MediaPlannerWindow.Field<storm.controls.DataGridViewEx>(w.Control, grid);
                string column = MediaPlannerWindow.Field<DataGridViewColumn>(w.Control, idColumn).Name;
                // Finds the one row whose id cell holds the id; the cast requires the cell to hold
                // a boxed int. Single throws when no row matches, for example when the list was
                // not refreshed after an insert.
                view.SelectRow(view.Rows.Cast<DataGridViewRow>().Single(r => (int)r.Cells[column].Value == id).Index);
            });
        }

        static void SelectPlan(MediaPlannerWindow w, int id) { Select(w, "mediaplansGrid", "mediaPlanIdColumn", id); }

        static MediaPlanForm OpenForm(MediaPlannerWindow w)
        {
            // Returns null when no MediaPlanForm is open, so tests can check that OK closed the
            // form.
            return w.Ui(() => Application.OpenForms.OfType<MediaPlanForm>().SingleOrDefault());
        }

        [Fact]
        public void PlanCreatedThroughTheWindowIsStoredWithItsTypeScaleAndContractorAndReopens()
        {
            using (var w = new MediaPlannerWindow())
            {
                Covenantee covenantee = Seed(w, "Beta");
                MediaPlan plan = CreatePlan(w, covenantee, "Spring");
                Assert.Equal(MediaPlanType.Local, plan.PlanType);
                Assert.Equal("Base", plan.TariffScale.Name);
                // The OK pressed in CreatePlan must have closed the form.
                Assert.Null(OpenForm(w));

                SelectPlan(w, plan.Id);
                // The change button opens MediaPlanForm on the plan selected just before.
                w.Click("changeMediaplanToolStripButton");
                MediaPlanForm form = OpenForm(w);
                Assert.Equal(plan.Id, form.MediaPlan.Id);
                Assert.Equal("Spring", w.Ui(() => MediaPlannerWindow.Field<TextBox>(form, "mediaplanNameTextBox").Text));
                // Pressing OK on an unchanged, reopened plan must not raise errors.
                w.Ui(() => MediaPlannerWindow.Field<Button>(form, "okButton").PerformClick());
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void PlanSelectedInTheListSortedByNameStaysSelectedWhenTheListIsReloaded()
        {
            using (var w = new MediaPlannerWindow())
            {
                // The id is kept before the loop, because the same object is then stored twice
                // more under other names.
                MediaPlan plan = MediaPlanDBAccessorTests.AddPlan(w.Db);
                int first = plan.Id;
                foreach (string name in new[] { "МП-2", "МП-3" }) { plan.Name = name; w.Db.AddMediaPlan(plan); }
                w.Click("refreshToolStripMenuItem");
                var grid = MediaPlannerWindow.Field<DataGridView>(w.Control, "mediaplansGrid");
                var nameColumn = MediaPlannerWindow.Field<DataGridViewColumn>(w.Control, "mediaplanNameColumn");
                string idColumn = MediaPlannerWindow.Field<DataGridViewColumn>(w.Control, "mediaPlanIdColumn").Name;
                // Sorting by name descending puts "МП-3" first. The test then checks that both the
                // sort and the selection survive a reload.
                w.Ui(() => grid.Sort(nameColumn, ListSortDirection.Descending));
                SelectPlan(w, first);
                w.Click("refreshToolStripMenuItem");
                // Both values are read in one UI call, so no reload can run between them.
                Assert.Equal(new object[] { "МП-3", first }, w.Ui(() => new[] { grid.Rows[0].Cells[nameColumn.Index].Value, grid.SelectedRows.Cast<DataGridViewRow>().Single().Cells[idColumn].Value }));
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void PlanCopiedMovedToAnotherContractorGivenOwnersAndDeletedThroughTheWindow()
        {
            using (var w = new MediaPlannerWindow())
            {
                // "Other" is seeded first so that it exists as the target of the move.
                Covenantee other = Seed(w, "Other");
                Covenantee covenantee = Seed(w, "Beta");
                MediaPlan plan = CreatePlan(w, covenantee, "Spring");

                // Confirms the copy's message box before the click that shows it.
                MediaPlannerWindow.AnswerMessageBox(DialogResult.Yes);
                SelectPlan(w, plan.Id);
                w.Click("copyMediaplanButton");
                // The copy lands under the same contractor, giving it two plans.
                Until(w, () => w.Db.GetMediaPlans(covenantee).Count == 2);

                MediaPlannerWindow.WhenShown<MoveMediaPlanForm>(f =>
                {
                    var contractors = MediaPlannerWindow.Field<ComboBox>(f, "covenanteeComboBox");
                    contractors.SelectedItem = contractors.Items.Cast<Covenantee>().Single(c => c.Id == other.Id);
                    MediaPlannerWindow.Field<Button>(f, "okButton").PerformClick();
                });
                SelectPlan(w, plan.Id);
                w.Click("moveMediaPlanButton");
                // The cache is cleared so that GetMediaPlan reads the moved plan from the
                // database, not an earlier copy.
                w.Db.ClearMediaPlanCache();
                Assert.Equal(other.Id, w.Db.GetMediaPlan(plan.Id).Covenantee.Id);

                MediaPlannerWindow.WhenShown<ManagersEditor>(f =>
                {
                    // Checks every user in the editor's list. The assertion below then expects the
                    // owner count to equal the number of users.
                    for (int i = 0; i < f.LBox.Items.Count; i++) f.LBox.SetItemChecked(i, true);
                    f.DialogResult = DialogResult.OK;
                });
                // After the move only the copy is left under the first contractor, so Single finds
                // it.
                MediaPlan copy = w.Db.GetMediaPlans(covenantee).Single();
                SelectPlan(w, copy.Id);
                w.Click("editMpOwnersButton");
                w.Db.ClearMediaPlanCache();
                Assert.Equal(w.Db.GetUsers().Count, w.Db.GetMediaPlan(copy.Id).GetOwners().Count());

                MediaPlannerWindow.AnswerMessageBox(DialogResult.Yes);
                SelectPlan(w, copy.Id);
                // Deleting the only remaining plan must leave the contractor with none.
                w.Click("removeMediaplanToolStripButton");
                Assert.Empty(w.Db.GetMediaPlans(covenantee));
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void ContractorAddedThroughTheWindowIsStoredWithItsOrganization()
        {
            using (var w = new MediaPlannerWindow())
            {
                MediaPlannerWindow.WhenShown<CovenanteeForm>(f => EnterContractor(f, "Alpha", "Alpha Ltd"));
                w.Click("addCovenanteeToolStripButton");
                Until(w, () => w.Db.GetCovenantees().Any(c => c.Name == "Alpha"));
                Covenantee alpha = w.Db.GetCovenantees().Single(c => c.Name == "Alpha");
                Assert.Equal(new[] { "Alpha Ltd" }, w.Db.GetOrganizations(alpha).Select(o => o.Name));
                Assert.Empty(w.Errors);
            }
        }
        [Fact]
        public void ContractorChangedAndRemovedThroughTheWindow()
        {
            using (var w = new MediaPlannerWindow())
            {
                Covenantee covenantee = Seed(w, "Gamma");
                // An organization is attached so that the contractor being changed and removed has
                // a dependent row.
                w.Db.AddOrganization(new Organization { Name = "Gamma Ltd", Covenantee = covenantee });
                Select(w, "covenanteesGrid", "covenanteeIdColumn", covenantee.Id);
                MediaPlannerWindow.WhenShown<CovenanteeForm>(f =>
                {
                    MediaPlannerWindow.Field<TextBox>(f, "nameTextBox").Text = "Gamma Group";
                    MediaPlannerWindow.Field<Button>(f, "okButton").PerformClick();
                });
                w.Click("changeCovenanteesToolStripButton");
                // The rename is saved once the new name shows up in the database.
                Until(w, () => w.Db.GetCovenantees().Any(c => c.Name == "Gamma Group"));

                MediaPlannerWindow.AnswerMessageBox(DialogResult.Yes);
                Select(w, "covenanteesGrid", "covenanteeIdColumn", covenantee.Id);
                w.Click("removeCovenanteeToolStripButton");
                Assert.DoesNotContain(w.Db.GetCovenantees(), c => c.Id == covenantee.Id);
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void ContractorColumnFilterIsClearedAndTheActivityFilterShowsOnlyContractorsWithPlansInThePeriod()
        {
            using (var w = new MediaPlannerWindow())
            {
                Seed(w, "Idle");
                Covenantee active = Seed(w, "Active");
                CreatePlan(w, active, "Now");
                var grid = MediaPlannerWindow.Field<storm.controls.DataGridViewEx>(w.Control, "covenanteesGrid");
                // Names are sorted before comparison, so the grid's own row order does not matter.
                Func<string[]> shown = () => w.Ui(() => grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["covenanteeNameColumn"].Value).OrderBy(n => n).ToArray());
                Assert.Equal(new[] { "Active", "Idle" }, shown());

                // Filters the name column for "Idle"; the clear button must restore both rows.
                w.Ui(() => grid.SetFilter("name", "Idle"));
                Assert.Equal(new[] { "Idle" }, shown());
                w.Click("clearContractorFiltersBtn");
                Assert.Equal(new[] { "Active", "Idle" }, shown());

                MediaPlannerWindow.WhenShown<storm.controls.PopupForm>(f =>
                {
                    var period = f.Controls.OfType<storm.controls.CovenanteeActivityFilterControl>().Single();
                    // A period from yesterday to tomorrow takes in today, so only the contractor
                    // that has a plan passes.
                    period.StartDatePicker.Value = DateTime.Today.AddDays(-1);
                    period.EndDatePicker.Value = DateTime.Today.AddDays(1);
                    period.AcceptButton.PerformClick();
                });
                w.Click("lastActivityFilterButton");
                Assert.Equal(new[] { "Active" }, shown());
                // A second click on the same button removes the activity filter.
                w.Click("lastActivityFilterButton");
                Assert.Equal(new[] { "Active", "Idle" }, shown());
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void UserWithoutTheContractorRightIsRefusedTheContractorForm()
        {
            using (var w = new MediaPlannerWindow())
            {
                // The current administration is saved here and restored in finally, so later tests
                // run with the original rights.
                Solrovan.Sys.IAdministration host = Solrovan.Sys.Administration.Implementation;
                var user = new SolrovanHost.HostUser { Login = host.CurrentUser.Login, DbId = host.CurrentUser.DbId };
                // The replacement user keeps the login and database id but holds only these two
                // rights. The rights list has no right to edit contractors.
                Solrovan.Sys.Administration.Implementation = new SolrovanHost.HostAdministration(user, "", "ACC_MP_LOOK_OTHER_COVENANTEE,ACC_MP_EDIT_OWN_MP");
                try
                {
                    bool refused = false;
                    // The message box is matched by type name. Answering it records the refusal
                    // and closes it.
                    MediaPlannerWindow.WhenShown(f => f.GetType().Name == "MessageBoxForm", f => { refused = true; f.DialogResult = DialogResult.OK; });
                    w.Click("addCovenanteeToolStripButton");
                    Assert.True(refused);
                    // The refusal must stop the contractor form from opening at all.
                    Assert.Empty(w.Ui(() => Application.OpenForms.OfType<CovenanteeForm>().ToList()));
                }
                finally
                {
                    Solrovan.Sys.Administration.Implementation = host;
                }
            }
        }

        [Fact]
        public void PlanLockedByAnotherEditorOpensReadOnlyAndAPlanWithBillsIsNotDeleted()
        {
            using (var w = new MediaPlannerWindow())
            {
                Covenantee covenantee = Seed(w, "Delta");
                MediaPlan plan = CreatePlan(w, covenantee, "Locked");
                // Writes a lock row named after the plan's id, owned by another name, so the plan
                // looks locked by another editor.
                w.Db.SelectScalar("INSERT INTO locked_objects (obj_name, last_update, owner_name) VALUES (@obj, GETDATE(), @owner)",
                    new System.Collections.Generic.Dictionary<string, object> { { "@obj", "Locked_" + plan.Id }, { "@owner", "other@desk" } });
                MediaPlannerWindow.AnswerMessageBox(DialogResult.OK);
                SelectPlan(w, plan.Id);
                w.Click("changeMediaplanToolStripButton");
                MediaPlanForm form = OpenForm(w);
                // The form's private flag shows that it opened the locked plan as view-only.
                Assert.True(MediaPlannerWindow.Field<bool>(form, "viewonlyFlag"));
                w.Ui(() => MediaPlannerWindow.Field<Button>(form, "cancelButton").PerformClick());

                var bill = new Account { Covenantee = covenantee, Number = "B-1", Date = DateTime.Today, Price = 100m };
                bill.AccountMediaplans.Add(new AccountMediaPlan(bill, plan));
                // A bill that refers to the plan, added before the delete is attempted.
                w.Db.AddAccount(bill);
                MediaPlannerWindow.AnswerMessageBox(DialogResult.OK);
                SelectPlan(w, plan.Id);
                w.Click("removeMediaplanToolStripButton");
                // The plan survives the delete because a bill refers to it.
                Assert.Single(w.Db.GetMediaPlans(covenantee));
                Assert.Empty(w.Errors);
            }
        }
        [Fact]
        public void AirCertificateAndMediaPlanReportsOfAPlanAreWrittenToTheReportFolder()
        {
            using (var w = new MediaPlannerWindow())
            {
                Covenantee covenantee = Seed(w, "Epsilon");
                MediaPlan plan = CreatePlan(w, covenantee, "Reported");
                // A fresh folder under the temp path, so the file count only sees these reports.
                string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                w.Control.Settings.ReportCatalog = folder;
                w.Control.Settings.AutoOpenReport = false;
                bool done = false;
                Action<global::MediaPlanner.Reports.InputValueForm> answer = null;
                // Handlers answer a single showing, so this one re-registers itself to answer
                // every InputValueForm that follows. The done flag stops it after the test.
                answer = f =>
                {
                    if (done) return;
                    MediaPlannerWindow.Field<TextBox>(f, "valueTextBox").Text = "Epsilon Ltd";
                    f.DialogResult = DialogResult.OK;
                    MediaPlannerWindow.WhenShown(answer);
                };
                MediaPlannerWindow.WhenShown(answer);
                try
                {
                    foreach (string button in new[] { "mediaPlanAirCertificateReportBtn", "mediaPlanReportToolStripBtn" })
                    {
                        // Registered again for each button, since each report opens its own
                        // MediaPlanReportForm.
                        MediaPlannerWindow.WhenShown<global::MediaPlanner.Reports.MediaPlanReportForm>(f => MediaPlannerWindow.Field<Button>(f, "acceptButton").PerformClick());
                        SelectPlan(w, plan.Id);
                        w.Click(button);
                    }
                    string[] reports = System.IO.Directory.GetFiles(folder);
                    // One file per button: the air certificate and the media plan report.
                    Assert.Equal(2, reports.Length);
                    Assert.All(reports, r => Assert.Contains("Reported", System.IO.File.ReadAllText(r)));
                    // The grid's rows (year, month, row) print as rows: a time slot stands alone in the first cell of its row.
                    Assert.All(reports, r => Assert.Matches(@"<tr>\s*<td>\s*\d\d:\d\d:\d\d - \d\d:\d\d:\d\d\s*</td>", System.IO.File.ReadAllText(r)));
                }
                finally
                {
                    // Setting done first keeps a still-registered handler from answering a later
                    // dialog.
                    done = true;
                    if (System.IO.Directory.Exists(folder)) System.IO.Directory.Delete(folder, true);
                }
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void AMediaPlanReportEndingInTheMonthItBeganAYearBeforeHasAllThirteenMonths()
        {
            using (var w = new MediaPlannerWindow())
            {
                MediaPlan plan = CreatePlan(w, Seed(w, "Zeta"), "Yearly");
                int months = w.Ui(() =>
                {
                    // The report form is built directly on the stored plan, not opened by a
                    // button.
                    using (var form = new global::MediaPlanner.Reports.MediaPlanReportForm(w.Control, w.Db.GetMediaPlan(plan.Id), false))
                    {
                        // The period runs from the last day of a month to the first day of the
                        // same month a year later. It touches that month in both years, so
                        // thirteen months in all.
                        form.SetPeriod(new DateTime(2026, 3, 31), new DateTime(2027, 3, 1));
                        // Counts the month elements in the table stored under the empty key.
                        return form.GetTable()[string.Empty].GetElementsByTagName("month").Count;
                    }
                });
                Assert.Equal(13, months);
                Assert.Empty(w.Errors);
            }
        }
    }
}
