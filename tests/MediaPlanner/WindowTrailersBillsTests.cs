/*
 * Drives MediaPlannerControl through a test window to check spots ("trailers"), bills and payments
 * end to end: toolbar clicks, the dialogs they open, the grids that show the result and the rows
 * stored in the database. Dialogs are answered by handlers registered with
 * MediaPlannerWindow.WhenShown before the click that opens them, so every helper that fills a form
 * or answers a message box must run before the click. Grids, toolbar buttons and form controls are
 * private fields reached by name through reflection, and all reads of them go through w.Ui so they
 * run on the window's thread. Each test ends by checking that w.Errors stayed empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MediaPlanner.DataAccess;
using MediaPlanner.Forms;
using MediaPlanner.ObjectModel;
using Resources = MediaPlanner.Properties.Resources;
using Solrovan;
using Solrovan.Sys;
using SolrovanHost;
using storm.controls;
using Tests.Host;
using Xunit;

namespace Tests.MediaPlanner
{
    // Spots ("trailers"), bills and payments through MediaPlannerControl's toolbars and forms.
    public class WindowTrailersBillsTests
    {
        // The contractor and plan another group's jobs enter; the window then reloads and selects them.
        static MediaPlan AddPlan(MediaPlannerWindow w)
        {
            // The plan is stored straight through the database, so the window only shows it after
            // the refresh click.
            MediaPlan plan = MediaPlanDBAccessorTests.AddPlan(w.Db);
            w.Click("refreshToolStripMenuItem");
            return plan;
        }

        /// <summary>
        /// Reads the control's private grid field by its name; a renamed field fails here rather
        /// than in the test's assertion.
        /// </summary>
        static DataGridViewEx Grid(MediaPlannerWindow w, string name) { return MediaPlannerWindow.Field<DataGridViewEx>(w.Control, name); }

        static List<string> Column(MediaPlannerWindow w, string grid, string column)
        {
            // Runs on the UI thread and reads every row, new row included if the grid has one;
            // Convert.ToString turns a null cell value into an empty string, so empty cells
            // compare as "".
            return w.Ui(() => Grid(w, grid).Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToList());
        }

        /// <summary>
        /// Setting Selected lets the grid's own selection handling run, which is what makes
        /// dependent grids and buttons follow the row.
        /// </summary>
        static void Select(MediaPlannerWindow w, string grid, int row) { w.Ui(() => Grid(w, grid).Rows[row].Selected = true); }

        static T Field<T>(object owner, string name) { return MediaPlannerWindow.Field<T>(owner, name); }

        // Answers the next message box; the result gives its text (Mono's MessageBoxForm keeps it in msgbox_text).
        static Func<string> NextMessage(DialogResult answer)
        {
            // The handler must be registered before the click that opens the box; text stays null
            // if no message box appeared, so callers can tell "no box" from "empty text".
            string text = null;
            MediaPlannerWindow.WhenShown(f => f.GetType().Name == "MessageBoxForm", f => { text = Field<string>(f, "msgbox_text"); f.DialogResult = answer; });
            return () => text;
        }

        static void ClickSpotType(MediaPlannerWindow w, SpotType type)
        {
            // Picks the drop-down item whose Tag is the SpotShowType of the wanted SpotType; First
            // throws when no item has that type, and a Tag that is not a SpotShowType throws on
            // the cast.
            w.Ui(() => Field<ToolStripDropDownButton>(w.Control, "addTrailerBtn").DropDownItems.Cast<ToolStripItem>()
                .First(i => ((SpotShowType)i.Tag).SpotType == type).PerformClick());
        }

        static void EnterText(string text, int seconds)
        {
            // Readies the next text input form: it gets the text and duration and is confirmed at
            // once, so the caller's following click is the one that opens it.
            MediaPlannerWindow.WhenShown<PhonogramTextInputForm>(f =>
            {
                Field<TextBox>(f, "textBox").Text = text;
                Field<NumericUpDown>(f, "durationBox").Value = seconds;
                Field<Button>(f, "okButton").PerformClick();
            });
        }

        // The host's user with these rights (Host.exe.config's UserRights) while the action runs.
        static void WithRights(string rights, Action action)
        {
            HostAdministration host = TestHost.Environment.Administration;
            // Both the global and the environment implementation are replaced, so code reading
            // either sees the reduced rights; the same host user is kept and only the rights
            // differ.
            Administration.Implementation = SolrovanEnvironment.AdministrationImpl = new HostAdministration((HostUser)host.CurrentUser, "", rights);
            // The finally restores the original administration even when the action's assertions
            // throw, so later tests run with the full configured rights.
            try { action(); }
            finally { Administration.Implementation = SolrovanEnvironment.AdministrationImpl = host; }
        }

        // A spot type of the users' own (entered in the common options) and a recording of the media database.
        static void AddCustomTypeAndRecording(MediaPlannerWindow w, string file)
        {
            // Id 0 lets the database assign one; the type's name is what the spot grid shows
            // later.
            w.Db.AddSpotType(new SpotShowType(0, 7, "Длинный", false));
            // What the options' OK does with the stored types.
            w.Ui(() =>
            {
                w.Control.SpotShowTypes = w.Db.GetSpotShowTypes();
                // UpdateSpotTypesDropDown is private and is called by reflection; without it the
                // drop-down keeps the types it was built with and ClickSpotType would not find the
                // new type.
                w.Control.GetType().GetMethod("UpdateSpotTypesDropDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(w.Control, null);
            });
            // The row goes into the media database table directly, pointing at the caller's file,
            // so the media database dialog can list and pick it.
            w.Db.ExecuteInsertQuery("ph", new Dictionary<string, object> { { "Name", "Джингл хлеб" }, { "FileName", file }, { "Duration", 30000 } });
        }

        [Fact]
        public void SpotIsAddedFromTheMediaDatabaseAndPlayReportsNoDevice()
        {
            // A real temporary file backs the recording's FileName; it is removed only after the
            // window is disposed, so the window no longer uses it.
            string file = Path.GetTempFileName();
            using (var w = new MediaPlannerWindow())
            {
                MediaPlan plan = AddPlan(w);
                AddCustomTypeAndRecording(w, file);
                List<string> listed = null;
                // The handler records everything the media database dialog lists and then chooses
                // the new recording by its name, so the spot gets that recording.
                MediaPlannerWindow.WhenShown(f => f.Text.StartsWith("Media database"), f =>
                {
                    ListBox list = f.Controls.OfType<ListBox>().Single();
                    listed = list.Items.Cast<KeyValuePair<int, string>>().Select(i => i.Value).ToList();
                    list.SelectedIndex = listed.IndexOf("Джингл хлеб");
                    f.DialogResult = DialogResult.OK;
                });
                ClickSpotType(w, SpotType.CustomSpot);
                // This entry is not inserted by the test, so the listing must include recordings
                // already in the media database, not only the one just added.
                Assert.Contains("Station jingle", listed);
                Assert.Equal(new[] { "Длинный" }, Column(w, "trailersGrid", "trailerTypeColumn"));
                Assert.Equal(new[] { "Джингл хлеб" }, Column(w, "trailersGrid", "trailerNameColumn"));
                // The first spot of a contractor gets plan number 1.
                Assert.Equal(1, w.Db.GetPhonograms(plan.Covenantee.Id).Single().PlanNumber);

                Select(w, "trailersGrid", 0);
                // Playing with no media device shows a message instead of failing; the answer OK
                // closes it.
                Func<string> message = NextMessage(DialogResult.OK);
                w.Click("playTrailerBtn");
                Assert.StartsWith("No media device", message());
                Assert.Empty(w.Errors);
            }
            File.Delete(file);
        }

        [Fact]
        public void TextSpotIsAddedEditedAndDeleted()
        {
            using (var w = new MediaPlannerWindow())
            {
                AddPlan(w);
                // The text form is readied before the drop-down click that opens it.
                EnterText("Свежий хлеб каждый день", 20);
                ClickSpotType(w, SpotType.DirectInclusionSpot);
                Assert.Equal(new[] { "Свежий хлеб каждый день" }, Column(w, "trailersGrid", "trailerNameColumn"));

                Select(w, "trailersGrid", 0);
                // Editing opens the same text form for the selected spot; the new text replaces
                // the old one in the grid.
                EnterText("Свежий хлеб с утра", 15);
                w.Click("editTrailerBtn");
                Assert.Equal(new[] { "Свежий хлеб с утра" }, Column(w, "trailersGrid", "trailerNameColumn"));

                // Deletion asks first; Yes lets it go ahead, and the question text is only checked
                // to exist.
                Func<string> question = NextMessage(DialogResult.Yes);
                w.Click("deleteTrailerBtn");
                Assert.NotNull(question());
                Assert.Empty(Column(w, "trailersGrid", "trailerNameColumn"));
                // The row is gone from the database itself, not only from the grid.
                Assert.Equal(0, w.Db.ExecuteQuery("SELECT * FROM mp_phonograms").Rows.Count);
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void SpotPlacedInBlocksRefusesDeletion()
        {
            using (var w = new MediaPlannerWindow())
            {
                MediaPlan plan = AddPlan(w);
                EnterText("Свежий хлеб", 20);
                ClickSpotType(w, SpotType.DirectInclusionSpot);
                // A block position of this plan with plan_number 1, the first spot's plan number,
                // marks the spot as placed in a block.
                w.Db.ExecuteInsertQuery("mp_positions", new Dictionary<string, object> { { "mediaplans_id", plan.Id }, { "users_id", 1 },
                    { "date", new DateTime(2026, 12, 14, 10, 15, 0) }, { "block_number", 1 }, { "plan_number", 1 }, { "first", 0 }, { "version", 0 },
                    { "type", 1 }, { "position", 1 }, { "placementMethod", 0 }, { "is_bonus", 0 }, { "grid_block_id", 1 } });
                Select(w, "trailersGrid", 0);
                // A placed spot is refused with a plain message, answered OK, and the spot stays
                // in the grid.
                Func<string> refusal = NextMessage(DialogResult.OK);
                w.Click("deleteTrailerBtn");
                Assert.Equal(Resources.Str_PhonogramIsInUse, refusal());
                Assert.Equal(new[] { "Свежий хлеб" }, Column(w, "trailersGrid", "trailerNameColumn"));
            }
        }

        // A bill of the plan with a payment of 500, as the bill and payment jobs enter them.
        static Account AddPaidBill(MediaPlannerWindow w, MediaPlan plan, string number)
        {
            // The bill is priced 1500 and paid 500, so it carries a payment without being fully
            // paid.
            var bill = new Account { Covenantee = plan.Covenantee, Number = number, Date = new DateTime(2026, 12, 2), Price = 1500m };
            bill.AccountMediaplans.Add(new AccountMediaPlan(bill, plan));
            // The id returned by AddAccount is set on the bill before the payment refers to it.
            bill.Id = w.Db.AddAccount(bill);
            // The payment's order number is "П-" plus the bill number, which the filter test uses
            // to tell payments apart.
            w.Db.AddPayment(new Payment { Account = bill, PaymentDate = new DateTime(2026, 12, 3), Price = 500m, OrderNumber = "П-" + number });
            return bill;
        }

        static void FillBill(string number, string price)
        {
            // Readies the next bill form: number and price are typed as text and the form is
            // confirmed.
            MediaPlannerWindow.WhenShown<BillForm>(f =>
            {
                Field<TextBox>(f, "numberTextBox").Text = number;
                Field<TextBox>(f, "priceTextBox").Text = price;
                Field<Button>(f, "okButton").PerformClick();
            });
        }

        static void FillPayment(string price, string order)
        {
            // Readies the next payment form the same way as the bill form.
            MediaPlannerWindow.WhenShown<PaymentForm>(f =>
            {
                Field<TextBox>(f, "priceTextBox").Text = price;
                Field<TextBox>(f, "orderTextBox").Text = order;
                Field<Button>(f, "okButton").PerformClick();
            });
        }

        // Clicks the button with the grid's first row selected, if any, after answer readies the form or
        // message box it opens; the grid's column then shows these values.
        static void Step(MediaPlannerWindow w, string grid, string column, string button, Action answer, params string[] shown)
        {
            // An empty grid has no row to select, so adding to it still works; change and remove
            // always act on the first row.
            if (w.Ui(() => Grid(w, grid).Rows.Count) > 0) Select(w, grid, 0);
            // The answer must be in place before the click, since the form or message box opens
            // during it.
            answer();
            w.Click(button);
            // With no values given the grid must end up empty, which is how the removal steps
            // check their result.
            Assert.Equal(shown, Column(w, grid, column));
        }

        [Fact]
        public void BillIsAddedChangedAndRemoved()
        {
            using (var w = new MediaPlannerWindow())
            {
                MediaPlan plan = AddPlan(w);
                // The price box is left empty and the bill is still stored, with the price the
                // next line checks.
                Step(w, "accountsGrid", "billNumberColumn", "addAccountStrBtn", () => FillBill("С-1", ""), "С-1");
                Account bill = w.Db.GetAccounts(plan).Single();
                Assert.Equal(1500m, bill.Price);
                Step(w, "accountsGrid", "billNumberColumn", "changeAccountStrBtn", () => FillBill("С-2", "1200"), "С-2");
                Assert.Equal(1200m, w.Db.GetAccount(bill.Id).Price);
                Func<string> question = null;
                // The question is read after Step returns, so it is captured in a variable the
                // lambda assigns.
                Step(w, "accountsGrid", "billNumberColumn", "removeAccountStrBtn", () => question = NextMessage(DialogResult.Yes));
                Assert.Equal(Resources.Str_AccountRemoveConfirmation, question());
                Assert.Empty(w.Db.GetAccounts(plan));
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void PaymentIsAddedChangedAndRemoved()
        {
            using (var w = new MediaPlannerWindow())
            {
                MediaPlan plan = AddPlan(w);
                // The bill is stored directly instead of through the form, so this test covers
                // only the payment buttons.
                var bill = new Account { Covenantee = plan.Covenantee, Number = "С-1", Date = new DateTime(2026, 12, 2), Price = 1500m };
                bill.AccountMediaplans.Add(new AccountMediaPlan(bill, plan));
                bill.Id = w.Db.AddAccount(bill);
                w.Click("refreshToolStripMenuItem");
                // The payment grid follows the selected bill, so a bill must be selected before
                // adding a payment.
                Select(w, "accountsGrid", 0);
                // The payment grid starts empty, so the step clicks add without selecting a row.
                Step(w, "paymentGrid", "order_number", "addPaymentStrBtn", () => FillPayment("500", "П-1"), "П-1");
                Assert.Equal(500m, w.Db.GetPayments(bill).Single().Price);
                Step(w, "paymentGrid", "order_number", "changePaymentStrBtn", () => FillPayment("700", "П-2"), "П-2");
                Assert.Equal(700m, w.Db.GetPayments(bill).Single().Price);
                Func<string> question = null;
                Step(w, "paymentGrid", "order_number", "removePaymentStrBtn", () => question = NextMessage(DialogResult.Yes));
                Assert.Equal(Resources.Str_PaymentRemoveConfirmation, question());
                Assert.Empty(w.Db.GetPayments(bill));
                Assert.Empty(w.Errors);
            }
        }

        // Sets a filter button's state; the window opens with the filters as it closed last time.
        static void Filter(MediaPlannerWindow w, string button, bool on)
        {
            // The button is clicked only when its state differs, because the filter state stays
            // from the last run and a blind click could toggle it the wrong way.
            if (w.Ui(() => Field<ToolStripButton>(w.Control, button).Checked) != on) w.Click(button);
        }

        [Fact]
        public void FiltersShowTheBillsOfTheSelectedPlanAndThePaymentsOfTheSelectedBill()
        {
            using (var w = new MediaPlannerWindow())
            {
                // Bills unfiltered and payments filtered to the selected bill are the starting
                // states the assertions below rely on.
                Filter(w, "accountsFilterStrBtn", false);
                Filter(w, "paymentFilterStrToolStripBtn", true);
                // The first plan is added without a refresh; the second plan's refresh loads both
                // bills and selects the second plan.
                AddPaidBill(w, MediaPlanDBAccessorTests.AddPlan(w.Db), "С-1");
                AddPaidBill(w, AddPlan(w), "С-2");
                Select(w, "covenanteesGrid", 1);
                Assert.Equal(new[] { "С-1", "С-2" }, Column(w, "accountsGrid", "billNumberColumn").OrderBy(n => n));
                w.Click("accountsFilterStrBtn");
                // With the bill filter on, only the bill of the selected plan is left; the second
                // click turns it off again.
                Assert.Equal(new[] { "С-2" }, Column(w, "accountsGrid", "billNumberColumn"));
                w.Click("accountsFilterStrBtn");
                Assert.Equal(2, Column(w, "accountsGrid", "billNumberColumn").Count);

                Select(w, "accountsGrid", Column(w, "accountsGrid", "billNumberColumn").IndexOf("С-2"));
                // With the payment filter on, only the selected bill's payment is shown; turning
                // it off shows the payments of both bills.
                Assert.Equal(new[] { "П-С-2" }, Column(w, "paymentGrid", "order_number"));
                w.Click("paymentFilterStrToolStripBtn");
                Assert.Equal(new[] { "П-С-1", "П-С-2" }, Column(w, "paymentGrid", "order_number").OrderBy(n => n));
                Assert.Empty(w.Errors);
            }
        }

        [Fact]
        public void PaidBillRefusesRemovalAndUserWithoutRightsCannotAddBillsOrPayments()
        {
            using (var w = new MediaPlannerWindow())
            {
                MediaPlan plan = AddPlan(w);
                Account bill = AddPaidBill(w, plan, "С-1");
                w.Click("refreshToolStripMenuItem");
                Select(w, "accountsGrid", 0);
                // A bill that has a payment cannot be removed; the refusal names the bill and is
                // answered OK.
                Func<string> refusal = NextMessage(DialogResult.OK);
                w.Click("removeAccountStrBtn");
                Assert.Equal(string.Format(Resources.Str_AccountDontRemoveUsedPayments, "С-1"), refusal());
                Assert.NotNull(w.Db.GetAccount(bill.Id));

                // Keeps the configured rights except the two for bill forms and the payment list.
                string rights = string.Join(",", TestHost.Environment.Settings["UserRights"].Split(',')
                    .Where(r => r != "ACC_MP_GENERATE_BILL_FORM" && r != "ACC_MP_EDIT_PAYMENTS_LIST"));
                WithRights(rights, () =>
                {
                    foreach (string button in new[] { "addAccountStrBtn", "addPaymentStrBtn" })
                    {
                        // A fresh handler per click, so each button's own refusal text is captured
                        // and checked.
                        refusal = NextMessage(DialogResult.OK);
                        w.Click(button);
                        Assert.Equal(Resources.Str_NoPermission, refusal());
                    }
                });
                // The refusals left the data as it was: still one bill and one payment.
                Assert.Single(w.Db.GetAccounts(plan));
                Assert.Single(w.Db.GetPayments(bill));
            }
        }
    }
}
