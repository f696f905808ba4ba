/*
 * Checks the tariff-scale and main-menu commands by driving the media-planner window's forms as a
 * user would and then reading back what the database stores. Each test creates a window and
 * registers a `WhenShown` handler for each modal form before the click that opens it. The handler
 * fills the form and presses its buttons, so the click returns only once the whole dialog chain
 * has closed. The tests use two shared helpers. `SeedPlan` writes a plan with two positions
 * straight to the database so that scale changes can be priced against it. `Options` runs the
 * options dialog from either of its menu items.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MediaPlanner;
using MediaPlanner.DataAccess;
using MediaPlanner.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Reports;
using MediaPlanner.StepTariffingGrid;
using Xunit;
using W = Tests.MediaPlanner.MediaPlannerWindow;

namespace Tests.MediaPlanner
{
    // Tariff scales and the main-menu commands, through the window as the host's shell opens it.
    public class WindowTariffsMenuTests
    {
        // Types a value into a cell of a grid as the user does.
        static void Type(DataGridView grid, int column, int row, string text)
        {
            // Making the cell current and ending the edit through the editing control makes the
            // grid commit the value the same way keyboard input does.
            grid.CurrentCell = grid[column, row];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
        }

        // Opens the tariff scales from the main menu, acts in the list and closes it.
        static void InScaleList(W w, Action<TariffScaleSelectForm> act)
        {
            // The handler is registered before the menu click, because the list opens modally and
            // the click does not return until the list closes. Closing it after `act` runs is what
            // lets the click return.
            W.WhenShown<TariffScaleSelectForm>(select => { act(select); select.Close(); });
            w.Click("rateShedulesToolStripMenuItem");
        }

        static TarificationControl Costs(TariffScaleForm form)
        {
            // The costs editor is taken as the only control on the first tab page, so this cast
            // fails if the tab order or that page's contents change.
            return (TarificationControl)W.Field<TabControl>(form, "mainTabControl").TabPages[0].Controls[0];
        }

        static void SelectScale(TariffScaleSelectForm select, string name)
        {
            // `Single` throws when no row, or more than one row, carries the name, so a duplicate
            // or missing scale fails the test here.
            W.Field<DataGridView>(select, "tariffScalesGrid").Rows.Cast<DataGridViewRow>().Single(r => ((TariffScale)r.DataBoundItem).Name == name).Selected = true;
        }

        [Fact]
        public void TariffScaleIsCreatedWithCostsDiscountAndStepsThenMadeDefault()
        {
            using (var w = new W())
            {
                InScaleList(w, select =>
                {
                    W.WhenShown<TariffScaleCreateForm>(create =>
                    {
                        W.Field<TextBox>(create, "nameTextBox").Text = "Прайс 2027";
                        W.Field<TextBox>(create, "rateTextBox").Text = "2";
                        W.Field<Button>(create, "okButton").PerformClick();
                    });
                    W.WhenShown<TariffScaleForm>(form =>
                    {
                        TarificationControl costs = Costs(form);
                        // The scale type's `Value` is used directly as the combo index, so the
                        // list order has to match the type values.
                        W.Field<ComboBox>(costs, "TariffTypesList").SelectedIndex = TariffScaleType.ForStepping.Value;
                        Type(W.Field<DataGridView>(costs, "baseCostsGrid"), 1, 10, "1200");
                        // This handler fills the step editor that the property button opens.
                        // Setting `DialogResult` to OK closes that modal form and accepts the step
                        // that was just added.
                        W.WhenShown<StepTariffScaleForm>(steps =>
                        {
                            W.WhenShown<TariffingItemForm>(item =>
                            {
                                item.PeriodFrom = 0;
                                item.PeriodTo = 30;
                                item.Ratio = 1.5m;
                                W.Field<Button>(item, "okButton").PerformClick();
                            });
                            // The context menu's Add item opens the item form handled above. That
                            // form produces one step from 0 to 30 with ratio 1.5, which the test
                            // later finds by `MinDuration == 0`.
                            W.Field<ContextMenuStrip>(W.Field<StepScale>(steps, "stepScale"), "ScaleContextMenu").Items["Add"].PerformClick();
                            steps.DialogResult = DialogResult.OK;
                        });
                        W.Field<Button>(costs, "setTariffPropertyButton").PerformClick();
                        // This handler answers the discount editor that the add-discount button
                        // opens further down.
                        W.WhenShown<DiscountEditForm>(discount =>
                        {
                            W.Field<TextBox>(discount, "nameTextBox").Text = "Сезонная";
                            W.Field<NumericUpDown>(discount, "maxUpDown").Value = 20;
                            W.Field<NumericUpDown>(discount, "defaultUpDown").Value = 10;
                            W.Field<Button>(discount, "okButton").PerformClick();
                        });
                        // The cap goes into the field a click beside its caption reaches on the discounts page.
                        TabPage discounts = W.Field<TabPage>(form, "discountsTabPage");
                        W.Field<TabControl>(form, "mainTabControl").SelectedTab = discounts;
                        Label caption = W.Field<Label>(form, "maxDiscountRateLabel");
                        ((TextBox)discounts.GetChildAtPoint(new System.Drawing.Point(caption.Right + 20, caption.Top + caption.Height / 2))).Text = "25";
                        W.Field<ToolStripButton>(form, "addDiscountButton").PerformClick();
                        W.Field<Button>(form, "saveButton").PerformClick();
                    });
                    // The create form, the editor and the list's default button run in this order.
                    // Every handler is already registered before the new-scale click starts the
                    // chain.
                    W.Field<ToolStripButton>(select, "newScaleToolStripButton").PerformClick();
                    SelectScale(select, "Прайс 2027");
                    W.Field<ToolStripButton>(select, "defaultScaleToolStripButton").PerformClick();
                });

                Assert.Empty(w.Errors);
                // The name typed at creation must appear on exactly one stored scale.
                TariffScale scale = w.Db.GetTariffScales().Single(s => s.Name == "Прайс 2027");
                Assert.True(scale.DefaultScale);
                Assert.Equal(2m, scale.ExchangeRate);
                Assert.Equal(25m, scale.MaxDiscountPercent);
                BaseCost cost = w.Db.GetBaseCosts(scale).Single();
                // Comparing as arrays checks the cost, the hour and the type in one assertion. The
                // hour is 10 because the cost was typed into row 10.
                Assert.Equal(new object[] { 1200m, 10, TariffScaleType.ForStepping }, new object[] { cost.Cost, cost.Hour, cost.TariffType });
                // This is the step added through the step editor, found by its starting duration
                // of 0.
                Assert.Equal(1.5m, w.Db.GetStepTariffingList(scale.Id).Single(s => s.MinDuration == 0).Ratio);
                Assert.Equal(10.0, w.Db.GetDiscountValues(scale).Single(d => d.Name == "Сезонная").DefaultValue);
            }
        }

        // A plan on the scale with two spots at 10:15 on 14 December, as the plan and spot jobs enter them.
        static MediaPlan SeedPlan(W w, TariffScale scale)
        {
            // The covenantee and the plan are written through the accessor, not the forms, so the
            // window sees them only after a refresh.
            MediaPlanDBAccessor db = w.Db;
            User manager = db.GetUser(1);
            var covenantee = new Covenantee { Name = "Бакалея", Contacts = "тел. 123", ResponsibleManager = manager };
            covenantee.Id = db.AddCovenantee(covenantee);
            var plan = new MediaPlan(db, false)
            {
                Name = "МП-1", BeginDate = new DateTime(2026, 12, 1), EndDate = new DateTime(2026, 12, 31), ModifyDate = DateTime.Now,
                Covenantee = covenantee, Schedule = db.GetSchedules().First(), TariffScale = scale, UserCreator = manager,
                Payment = db.GetPaymentTypes().First(), Network = scale.Network
            };
            plan.Id = db.AddMediaPlan(plan);
            // The spot is saved with one external phonogram. Its number matches the `plan_number`
            // of 1 used in the positions below.
            var spot = new Phonogram(w.Control) { MediaPlan = plan, PlanNumber = 1, CovenanteeID = covenantee.Id, Type = w.Control.SpotShowTypes.First() };
            spot.InnerPhonograms.Add(null, new ExternalPhonogram(1));
            db.UpdatePhonogram(spot);
            // `{0}` is filled with each position's number. Both positions fall in hour 10 of the
            // plan's period, in block 1.
            string position = "<position><mediaplans_id>" + plan.Id + "</mediaplans_id><users_id>1</users_id><date>2026-12-14 10:15:00</date><block_number>1</block_number><plan_number>1</plan_number>" +
                "<first>0</first><version>0</version><type>1</type><position>{0}</position><placementMethod>0</placementMethod><is_bonus>0</is_bonus><grid_block_id>1</grid_block_id></position>";
            // Two positions are inserted in one batch. The plan's cost is therefore twice the
            // hour-10 cost: a scale priced at 1000 gives 2000.
            db.BindArrayUpdate(MediaPlanDBAccessor.GetMpPositionsInsertQuery(), "<positions>" + string.Format(position, 1) + string.Format(position, 2) + "</positions>");
            return plan;
        }

        static string Cost(W w, MediaPlanForm form, string expected)
        {
            TextBox cost = W.Field<TextBox>(form, "costTextBox");
            // The cost box is filled asynchronously, so it is polled up to 50 times at 100 ms
            // intervals, about 5 s. The text is returned even on timeout, so the assertion shows
            // the actual value.
            for (int i = 0; i < 50 && w.Ui(() => cost.Text) != expected; i++) Thread.Sleep(100);
            return w.Ui(() => cost.Text);
        }

        [Fact]
        public void EditingAUsedScaleSavesACopyAndThePlansCostFollowsTheScaleItIsSwitchedTo()
        {
            using (var w = new W())
            {
                // `save` registers a handler that sets the hour-10 cost of a placement scale and
                // saves it. `name` is typed into the copy-name prompt if saving asks for one.
                Action<string, string> save = (name, price) => W.WhenShown<TariffScaleForm>(form =>
                {
                    W.Field<ComboBox>(Costs(form), "TariffTypesList").SelectedIndex = TariffScaleType.ForPlacement.Value;
                    Type(W.Field<DataGridView>(Costs(form), "baseCostsGrid"), 1, 10, price);
                    W.WhenShown<EditStringItemForm>(copy => { copy.StringName = name; W.Field<Button>(copy, "okButton").PerformClick(); });
                    W.Field<Button>(form, "saveButton").PerformClick();
                });
                InScaleList(w, select =>
                {
                    W.WhenShown<TariffScaleCreateForm>(create => { W.Field<TextBox>(create, "nameTextBox").Text = "Базовая"; W.Field<Button>(create, "okButton").PerformClick(); });
                    // A new scale is not yet used by any plan, so the name passed here is null.
                    save(null, "1000");
                    W.Field<ToolStripButton>(select, "newScaleToolStripButton").PerformClick();
                });
                // The list now holds only the scale created above, so the plan is seeded on it.
                MediaPlan plan = SeedPlan(w, w.Db.GetTariffScales().Single());
                w.Click("refreshToolStripMenuItem");
                w.Ui(() => W.Field<DataGridView>(w.Control, "mediaplansGrid").Rows[0].Selected = true);
                // The refresh makes the seeded plan the first row. Answering No to the
                // save-changes dialog lets the plan editor open.
                W.WhenShown<SaveChangesDialog>(d => d.DialogResult = DialogResult.No);
                w.Click("changeMediaplanToolStripButton");
                // The plan editor stays open while the test goes on, so it is found among the
                // visible open forms rather than through a handler.
                MediaPlanForm planForm = w.Ui(() => Application.OpenForms.OfType<MediaPlanForm>().Single(f => f.Visible));
                // Two positions at 1000 each give the expected 2000, formatted the same way as the
                // box.
                Assert.Equal(2000m.ToString("N2"), Cost(w, planForm, 2000m.ToString("N2")));

                bool removable = true;
                InScaleList(w, select =>
                {
                    SelectScale(select, "Базовая");
                    // The remove button is read once the scale is selected. The seeded plan uses
                    // this scale, so the button is expected to be disabled.
                    removable = W.Field<ToolStripButton>(select, "removeScaleToolStripButton").Enabled;
                    // The message box answered here is the one that appears before a used scale is
                    // edited. Saving then asks for a copy name, and `Базовая-2` is given with a
                    // cost of 1500.
                    W.AnswerMessageBox(DialogResult.OK);
                    save("Базовая-2", "1500");
                    W.Field<ToolStripButton>(select, "editScaleToolStripButton").PerformClick();
                });
                Assert.False(removable);
                // The scale the plan uses keeps its 1000, which shows that the edit went into the
                // copy.
                Assert.Equal(1000m, w.Db.GetBaseCosts(plan.TariffScale).Single().Cost);
                // The open plan editor still prices with the original scale.
                Assert.Equal(2000m.ToString("N2"), Cost(w, planForm, 2000m.ToString("N2")));

                W.WhenShown<ChangeTariffScale>(change =>
                {
                    // The copy is chosen by its exact name in the change-scale dialog.
                    W.Field<ComboBox>(change, "tariffScaleComboBox").SelectedIndex = W.Field<ComboBox>(change, "tariffScaleComboBox").FindStringExact("Базовая-2");
                    W.Field<Button>(change, "ApplyBtn").PerformClick();
                });
                w.Ui(() => W.Field<ToolStripMenuItem>(planForm, "changeTariffScaleMenuItem").PerformClick());
                // After the switch, two positions at 1500 give 3000.
                Assert.Equal(3000m.ToString("N2"), Cost(w, planForm, 3000m.ToString("N2")));
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void RemovingADiscountFromAUsedScaleLeavesItOnTheUsedScale()
        {
            using (var w = new W())
            {
                InScaleList(w, select =>
                {
                    // The scale is created with one discount and a maximum of 25 before any plan
                    // uses it.
                    W.WhenShown<TariffScaleCreateForm>(create => { W.Field<TextBox>(create, "nameTextBox").Text = "Базовая"; W.Field<Button>(create, "okButton").PerformClick(); });
                    W.WhenShown<TariffScaleForm>(form =>
                    {
                        W.WhenShown<DiscountEditForm>(discount =>
                        {
                            W.Field<TextBox>(discount, "nameTextBox").Text = "Сезонная";
                            W.Field<NumericUpDown>(discount, "maxUpDown").Value = 20;
                            W.Field<NumericUpDown>(discount, "defaultUpDown").Value = 10;
                            W.Field<Button>(discount, "okButton").PerformClick();
                        });
                        W.Field<TextBox>(form, "maxDiscountRateTextBox").Text = "25";
                        W.Field<ToolStripButton>(form, "addDiscountButton").PerformClick();
                        W.Field<Button>(form, "saveButton").PerformClick();
                    });
                    W.Field<ToolStripButton>(select, "newScaleToolStripButton").PerformClick();
                });
                TariffScale used = w.Db.GetTariffScales().Single();
                // Seeding a plan on the scale makes it a used scale, so the next edit goes through
                // the confirmation and the copy prompt.
                SeedPlan(w, used);

                InScaleList(w, select =>
                {
                    SelectScale(select, "Базовая");
                    W.AnswerMessageBox(DialogResult.OK);
                    W.WhenShown<TariffScaleForm>(form =>
                    {
                        // The discount row is found by any cell holding the discount's name, so
                        // the column order does not matter.
                        W.Field<DataGridView>(form, "discountsGrid").Rows.Cast<DataGridViewRow>().Single(r => r.Cells.Cast<DataGridViewCell>().Any(c => "Сезонная".Equals(c.Value))).Selected = true;
                        W.Field<ToolStripButton>(form, "deleteDiscountBtn").PerformClick();
                        W.WhenShown<EditStringItemForm>(copy => { copy.StringName = "Базовая-2"; W.Field<Button>(copy, "okButton").PerformClick(); });
                        W.Field<Button>(form, "saveButton").PerformClick();
                    });
                    W.Field<ToolStripButton>(select, "editScaleToolStripButton").PerformClick();
                });

                Assert.Empty(w.Errors);
                // The used scale still holds the discount, and only the copy lost it.
                Assert.Contains(w.Db.GetDiscountValues(used), d => d.Name == "Сезонная");
                Assert.DoesNotContain(w.Db.GetDiscountValues(w.Db.GetTariffScales().Single(s => s.Name == "Базовая-2")), d => d.Name == "Сезонная");
            }
        }

        [Fact]
        public void FrequenciesListTheSchedulesOfTheChosenNetwork()
        {
            using (var w = new W())
            {
                Network network = w.Db.GetNetworks().First();
                string[] shown = null;
                W.WhenShown<SchedulesForm>(form =>
                {
                    // The list item is matched by `Id`, because the items are different objects
                    // from the one the accessor returned.
                    W.Field<ListBox>(form, "networksListBox").SelectedItem = W.Field<ListBox>(form, "networksListBox").Items.Cast<Network>().Single(n => n.Id == network.Id);
                    shown = W.Field<DataGridView>(form, "schedulesGrid").Rows.Cast<DataGridViewRow>().Select(r => ((Schedule)r.DataBoundItem).Name).ToArray();
                    form.Close();
                });
                w.Click("frequencesMenuItem");
                Assert.NotEmpty(shown);
                // The grid rows must equal the accessor's schedules for that network, in the same
                // order.
                Assert.Equal(w.Db.GetSchedulesByNetwork(network).Select(x => x.Name), shown);
            }
        }

        [Fact]
        public void ManagersListTheUsersWithTheirGroups()
        {
            using (var w = new W())
            {
                object[] shown = null;
                W.WhenShown<ManagersForm>(form =>
                {
                    DataGridViewRow row = W.Field<DataGridView>(form, "usersGrid").Rows.Cast<DataGridViewRow>().Single(r => ((User)r.DataBoundItem).Id == 1);
                    // The first two cells are skipped. The remaining three are the user's group
                    // flags, and user 1 is expected in the first group only.
                    shown = row.Cells.Cast<DataGridViewCell>().Skip(2).Select(c => c.Value).ToArray();
                    form.Close();
                });
                w.Click("managersToolStripMenuItem");
                Assert.Equal(new object[] { true, false, false }, shown);
            }
        }

        // Opens the options from the main menu, changes them and presses OK.
        static void Options(W w, string item, Action<OptionsForm> change)
        {
            W.WhenShown<OptionsForm>(form =>
            {
                change(form);
                W.Field<Button>(form, "okButton").PerformClick();
                // If OK leaves the form open, for example because validation failed, closing it
                // still ends the modal dialog so the menu click can return.
                if (form.Visible) form.Close();
            });
            w.Click(item);
        }

        static string NewCatalog()
        {
            // This is a unique path under the temp folder, and the directory is not created here.
            // The reports test deletes it after reading the written file.
            return Path.Combine(Path.GetTempPath(), "mp-reports-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void CommonAndLocalOptionsAreSavedOnOkAndShownWhenOpenedAgain()
        {
            using (var w = new W())
            {
                string catalog = NewCatalog();
                Options(w, "optionsToolStripMenuItem", form =>
                {
                    W.Field<TextBox>(form, "currencyNameTextBox").Text = "EUR";
                    W.Field<TextBox>(form, "ReportCatalogTextBox").Text = catalog;
                });
                // The local options open from a different menu item on the same form type.
                Options(w, "localSettingsToolStripMenuItem", form => W.Field<CheckBox>(form, "openReportCheckBox").Checked = false);
                // The settings are reloaded from the database and the control's settings node, not
                // from the form, so the test proves they were actually stored.
                MediaPlannerComponentSettings saved = MediaPlannerComponentSettings.Load(w.Db, w.Control.SettingsNode);
                Assert.Equal(new object[] { "EUR", catalog, false }, new object[] { saved.CurrencyName, saved.ReportCatalog, saved.AutoOpenReport });

                string shown = null;
                W.WhenShown<OptionsForm>(form => { shown = W.Field<TextBox>(form, "currencyNameTextBox").Text; form.Close(); });
                w.Click("optionsToolStripMenuItem");
                Assert.Equal("EUR", shown);
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void RemovedCustomReportsStayOutOfTheListWhenOthersAreRemovedOrAddedAndAreDeletedOnOk()
        {
            using (var w = new W())
            {
                string[] removed = { "Свой 1", "Свой 2" }, mine = { "Свой 1", "Свой 2", "Свой 3" };
                ReportApplication application = Applications.GetApplications()[0];
                // The stored custom reports get empty XML and XSLT templates on the first
                // application before they are added.
                application.XmlTemplate = application.XsltTemplate = "";
                foreach (string name in removed)
                    w.Db.AddReportTemplate(new ReportTemplate(name, ReportTypes.CustomReport), application);
                // Only the test's own report names are kept, so other templates in the grid or in
                // the table do not affect the comparisons.
                Func<DataGridView, string[]> shown = grid => grid.Rows.Cast<DataGridViewRow>().Select(r => ((ReportTemplate)r.DataBoundItem).Name).Intersect(mine).ToArray();
                string[] afterRemoving = null, afterAdding = null;
                Options(w, "optionsToolStripMenuItem", form =>
                {
                    W.Field<TabControl>(form, "optionsTabControl").SelectedTab = W.Field<TabPage>(form, "templatesTabPage");
                    var grid = W.Field<DataGridView>(form, "reportTemplatesGrid");
                    foreach (string name in removed)
                    {
                        grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => ((ReportTemplate)r.DataBoundItem).Name == name).Cells[0];
                        W.Field<Button>(form, "RemoveReport").PerformClick();
                    }
                    // Both removed reports must already be gone from the grid before OK.
                    afterRemoving = shown(grid);
                    W.WhenShown<ReportEditor>(editor => { W.Field<TextBox>(editor, "nameTextBox").Text = "Свой 3"; W.Field<Button>(editor, "okButton").PerformClick(); });
                    // Adding a report must not bring the removed ones back into the list.
                    W.Field<Button>(form, "AddNewReport").PerformClick();
                    afterAdding = shown(grid);
                    // The new report is given templates, as the stored ones are.
                    foreach (ReportApplication app in W.Field<System.ComponentModel.BindingList<ReportTemplate>>(form, "reportTemplates").Last().ReportApplications)
                        app.XmlTemplate = app.XsltTemplate = "";
                });
                Assert.Empty(afterRemoving);
                Assert.Equal(new[] { "Свой 3" }, afterAdding);
                // After OK the table holds only the added report among the test's names, so the
                // removed ones were deleted.
                Assert.Equal(new[] { "Свой 3" }, w.Db.ExecuteQuery("SELECT name FROM mp_reports").Rows.Cast<DataRow>().Select(r => r["name"] as string).Intersect(mine));
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void ReportsMenuOffersTheTemplatesAndWritesTheChosenReportToTheCatalog()
        {
            using (var w = new W())
            {
                Func<ToolStripItem[]> items = () => w.Ui(() => W.Field<ToolStripMenuItem>(w.Control, "reportsToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().ToArray());
                // The reports menu lists every template type except these three, in the accessor's
                // order. Each menu item carries its template in `Tag`.
                Assert.Equal(w.Db.GetReportTemplates().Select(t => t.ReportType).Where(t => t != ReportTypes.RequestOnAccount && t != ReportTypes.AirCertificate && t != ReportTypes.MediaPlan),
                    items().Select(i => ((ReportTemplate)i.Tag).ReportType));
                string catalog = NewCatalog();
                // The report is written to a fresh catalog and auto-open is off, so the written
                // file can be read here.
                Options(w, "optionsToolStripMenuItem", form =>
                {
                    W.Field<TextBox>(form, "ReportCatalogTextBox").Text = catalog;
                    W.Field<CheckBox>(form, "openReportCheckBox").Checked = false;
                });
                var covenantee = new Covenantee { Name = "Бакалея", Contacts = "тел. 123", ResponsibleManager = w.Db.GetUser(1) };
                covenantee.Id = w.Db.AddCovenantee(covenantee);

                W.WhenShown<CovenanteeBalansReportForm>(form =>
                {
                    // The covenantee added below is the only one, so index 0 picks it.
                    W.Field<ComboBox>(form, "covenanteeComboBox").SelectedIndex = 0;
                    W.Field<Button>(form, "acceptButton").PerformClick();
                });
                // The click runs on the UI thread, because the menu belongs to the window's
                // control.
                w.Ui(() => items().Single(i => ((ReportTemplate)i.Tag).ReportType == ReportTypes.CovenanteeBalance).PerformClick());
                // The catalog must hold exactly one file, and it must contain the covenantee's
                // name.
                Assert.Contains("Бакалея", File.ReadAllText(Directory.GetFiles(catalog).Single()));
                Directory.Delete(catalog, true);
            }
        }

        [Fact]
        public void RefreshShowsAContractorEnteredMeanwhile()
        {
            using (var w = new W())
            {
                var covenantee = new Covenantee { Name = "Бакалея", Contacts = "тел. 123", ResponsibleManager = w.Db.GetUser(1) };
                covenantee.Id = w.Db.AddCovenantee(covenantee);
                Func<int> rows = () => w.Ui(() => W.Field<DataGridView>(w.Control, "covenanteesGrid").Rows.Count);
                // The covenantee is added straight to the database, so the grid stays empty until
                // the menu refresh reloads it.
                Assert.Equal(0, rows());
                w.Click("refreshToolStripMenuItem");
                Assert.Equal(1, rows());
            }
        }
    }
}
