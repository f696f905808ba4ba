/*
 * Tests the planner's object model and its main dialogs, either on the fixture database of
 * MediaPlanDBAccessorTests or with no database at all. Spot and Placed build spots and add them to
 * a ReferenceSet with a position attribute keyed by the spot's current schedule id; conflict
 * checking and sorting both read that attribute. Wired plugs the fixture's database into the
 * control's private dataAccessor and gives it default settings. Tests that need the grid build an
 * AdvertisingGridView over the fixture's first network. Dialog tests pass UiSteps.Run an action
 * that opens a modal form, then steps that return false while the screen they expect is not there
 * yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MediaPlanner;
using MediaPlanner.Forms;
using MediaPlanner.ObjectModel;
using Tests.Host;
using Tests.Plugins;
using Xunit;

namespace Tests.MediaPlanner
{
    public class ModelAndDialogTests
    {
        static Phonogram Spot(MediaPlan plan)
        {
            return new Phonogram(null) { MediaPlan = plan };
        }

        /// <summary>
        /// Puts the spot into the set under the given id and number, with a placement for its
        /// current schedule only. The id is what the sorting test reads back.
        /// </summary>
        static ReferenceSet<Phonogram>.ReferenceItem Placed(ReferenceSet<Phonogram> set, Phonogram spot, int id, int number, TrailerPlacementMethod placement)
        {
            var item = new ReferenceSet<Phonogram>.ReferenceItem(spot, id, null, number);
            item.AddParam(spot.CurrentSchedule.Id, new PositionAttribute { Placement = placement });
            set.Add(item);
            return item;
        }

        // The fixture's control on its database, with default settings.
        static MediaPlannerControl Wired(MediaPlanDBAccessorTests fixture)
        {
            // The private field is set by reflection because the control offers no other way here.
            // The control then reads the same database the fixture fills.
            typeof(MediaPlannerControl).GetField("dataAccessor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fixture.control, fixture.db);
            fixture.control.Settings = new MediaPlannerComponentSettings();
            return fixture.control;
        }

        [Fact]
        public void BlockConflictsFlagMoreThanOneSpotInTheSamePlace()
        {
            using (var fixture = new MediaPlanDBAccessorTests())
            {
                MediaPlannerControl control = Wired(fixture);
                DateTime day = new DateTime(2026, 12, 14);
                var schedule = new Schedule(77);
                var editor = new MediaPlanDBAccessorTests.Editor { Control = control, Schedule = schedule };
                editor.View = new AdvertisingGridView(editor, new MediaGrid(control, fixture.db.GetNetworks().First()), day, day, 1);
                // The block at 10:15 of that day is taken from the grid built on the fixture's
                // first network, so its clock comes from the fixture data.
                GridBlock block = editor.View.MediaGrid[day][new TimeSpan(10, 15, 0)];
                var plan = new MediaPlan(fixture.db, false) { PlanType = MediaPlanType.Local, Schedule = schedule };
                var conflicts = new GridBlockConflicts(block);
                var spotType = new SpotShowType(1, 0, "Реклама");
                // Each call makes a fresh advertising spot of the plan, holding one inner
                // ExternalPhonogram.
                Func<Phonogram> spot = () =>
                {
                    var ph = new Phonogram(control) { MediaPlan = plan, Type = spotType };
                    ph.InnerPhonograms.Add(null, new ExternalPhonogram(1));
                    return ph;
                };

                Placed(block.Phonograms, spot(), 1, 1, TrailerPlacementMethod.FirstInBlock);
                Placed(block.Phonograms, spot(), 2, 2, TrailerPlacementMethod.SecondInBlock);
                // One FirstInBlock spot and one SecondInBlock spot hold different places, so no
                // First conflict is reported.
                conflicts.CheckConflicts(editor, false);
                Assert.False(conflicts.ConflictExists(Conflicts.First));

                Placed(block.Phonograms, spot(), 3, 3, TrailerPlacementMethod.FirstInBlock);
                // The check runs again after the third spot, which is a second FirstInBlock spot.
                // First now has two spots and is flagged, while Second still has one and is not.
                conflicts.CheckConflicts(editor, false);
                Assert.True(conflicts.ConflictExists(Conflicts.First));
                Assert.False(conflicts.ConflictExists(Conflicts.Second));
            }
        }

        [Fact]
        public void BlocksStartingAtTheSameTimeEachLandInTheirRow()
        {
            using (var fixture = new MediaPlanDBAccessorTests())
            {
                MediaPlannerControl control = Wired(fixture);
                // At :15 of the day clock a news block comes first, then a commercial one.
                fixture.db.ExecuteQuery("UPDATE play_blocks SET type = 2, name = 'News :15' WHERE id = 1");
                // The new play block starts at 900000 ms (15 minutes into the hour) and lasts
                // 120000 ms, so it shares a start time with block 1. The grid_blocks row refers to
                // play block 4, the id this insert is expected to get in the fixture, and puts it
                // on clock 1.
                fixture.db.ExecuteQuery("INSERT INTO play_blocks (dur, b_time, type, name, runtime_ms) VALUES (120000, 900000, 1, 'Commercial :15', NULL)");
                fixture.db.ExecuteQuery("INSERT INTO grid_blocks (play_block_id, clock_id) VALUES (4, 1)");
                DateTime day = new DateTime(2026, 12, 14);
                var editor = new MediaPlanDBAccessorTests.Editor { Control = control, Schedule = new Schedule(77) };
                editor.View = new AdvertisingGridView(editor, new MediaGrid(control, fixture.db.GetNetworks().First()), day, day, 1);

                // Scans every row of the single day column (x = 0) and keeps the blocks that start
                // at 10:15.
                var at1015 = Enumerable.Range(0, editor.View.RowsCount).Select(y => editor.View.GetBlock(0, y))
                    .Where(block => block != null && block.DayOffset == new TimeSpan(10, 15, 0)).Select(block => block.Type);
                // Sorting by the enum makes the check independent of which row each block lands
                // in. The expected array is in enum order.
                Assert.Equal(new[] { GridBlockType.Advertisement, GridBlockType.News }, at1015.OrderBy(type => type).ToArray());
            }
        }

        [Fact]
        public void SpotsArePlacedFirstSecondThenFreeThenLast()
        {
            // A plan with no database is enough, since sorting reads only the schedule and the
            // spots' attributes.
            var plan = new MediaPlan(null, false) { PlanType = MediaPlanType.Local, Schedule = new Schedule(5) };
            Func<ReferenceSet<Phonogram>, int[]> ids = set => set.Select(item => item.Id).ToArray();

            // Stored spots: by place, then by number, then the newer id first.
            var stored = new ReferenceSet<Phonogram>();
            Placed(stored, Spot(plan), 1, 1, TrailerPlacementMethod.LastInBlock);
            Placed(stored, Spot(plan), 2, 2, TrailerPlacementMethod.DependOnFrequency);
            Placed(stored, Spot(plan), 3, 2, TrailerPlacementMethod.ClockBound);
            Placed(stored, Spot(plan), 4, 4, TrailerPlacementMethod.SecondInBlock);
            Placed(stored, Spot(plan), 5, 5, TrailerPlacementMethod.FirstInBlock);
            Assert.True(SpotsSorter.SortSpots(plan.Schedule, stored));
            // The input order is 1..5, and sorting gives: FirstInBlock (5), SecondInBlock (4),
            // then the two free spots that share number 2 with the newer id 3 before 2, and
            // finally LastInBlock (1). SortSpots returns true for both sets.
            Assert.Equal(new[] { 5, 4, 3, 2, 1 }, ids(stored));

            // With an unsaved spot, the placed ones move to the ends and the rest keep their order.
            var changed = new ReferenceSet<Phonogram>();
            Placed(changed, Spot(plan), 11, 1, TrailerPlacementMethod.LastInBlock);
            // The negative id is the unsaved spot in this set.
            Placed(changed, Spot(plan), -12, 2, TrailerPlacementMethod.DependOnFrequency);
            Placed(changed, Spot(plan), 13, 3, TrailerPlacementMethod.ThirdInBlock);
            Placed(changed, Spot(plan), 14, 4, TrailerPlacementMethod.DependOnFrequency);
            Placed(changed, Spot(plan), 15, 5, TrailerPlacementMethod.FirstInBlock);
            Assert.True(SpotsSorter.SortSpots(plan.Schedule, changed));
            // FirstInBlock 15 goes to the front, followed by ThirdInBlock 13, and LastInBlock 11
            // goes to the end. The free spots -12 and 14 stay in their input order between them.
            Assert.Equal(new[] { 15, 13, -12, 14, 11 }, ids(changed));
        }

        [Fact]
        public void MainDialogsReturnWhatTheUserSet()
        {
            // The period: a reversed range is refused with a message, the mended one comes back.
            DateRangeSelectForm range = null;
            DialogResult rangeResult = DialogResult.None;
            // Step one sets the begin date after the end date and clicks OK. Step two closes the
            // message box that refuses the range. Step three waits until the box is gone and the
            // form is still open, then moves the end date later and clicks OK again.
            UiSteps.Run(() => { range = new DateRangeSelectForm(); rangeResult = range.ShowDialog(); },
                () =>
                {
                    if (UiSteps.Visible<DateRangeSelectForm>() == null) return false;
                    UiSteps.Field<DateTimePicker>(range, "beginPicker").Value = new DateTime(2026, 12, 20);
                    UiSteps.Field<DateTimePicker>(range, "endPicker").Value = new DateTime(2026, 12, 1);
                    return UiSteps.Click(range, "okButton");
                },
                () =>
                {
                    Form box = UiSteps.VisibleMessageBox();
                    if (box == null) return false;
                    box.Close();
                    return true;
                },
                () =>
                {
                    if (UiSteps.VisibleMessageBox() != null || UiSteps.Visible<DateRangeSelectForm>() == null) return false;
                    UiSteps.Field<DateTimePicker>(range, "endPicker").Value = new DateTime(2026, 12, 31);
                    return UiSteps.Click(range, "okButton");
                });
            Assert.Equal(DialogResult.OK, rangeResult);
            Assert.Equal(new DateTime(2026, 12, 20), range.Begin);
            Assert.Equal(new DateTime(2026, 12, 31), range.End);

            // A plan's name, as the control asks it: a name the check refuses keeps the dialog open.
            EditStringItemForm name = null;
            DialogResult nameResult = DialogResult.None;
            var checkedNames = new List<string>();
            UiSteps.Run(() =>
                {
                    name = new EditStringItemForm("МП-1");
                    // The check refuses "МП-1" by returning false, so the first OK keeps the
                    // dialog open. Every value checked is recorded in order.
                    name.OnCheckString += (parent, value) => { checkedNames.Add(value); return value != "МП-1"; };
                    nameResult = name.ShowDialog();
                },
                () => UiSteps.Visible<EditStringItemForm>() != null && UiSteps.Click(name, "okButton"),
                () =>
                {
                    // This step waits until the first check has run, then asserts that the refusal
                    // left the form visible.
                    if (checkedNames.Count == 0) return false;
                    Assert.True(name.Visible);
                    UiSteps.Field<TextBox>(name, "valueTextBox").Text = "МП-2";
                    return UiSteps.Click(name, "okButton");
                });
            Assert.Equal(DialogResult.OK, nameResult);
            Assert.Equal(new[] { "МП-1", "МП-2" }, checkedNames);
            // StringName holds the value that passed the check.
            Assert.Equal("МП-2", name.StringName);

            // The type of a new plan.
            MediaPlanTypeForm type = null;
            DialogResult typeResult = DialogResult.None;
            UiSteps.Run(() => { type = new MediaPlanTypeForm(); typeResult = type.ShowDialog(); },
                () =>
                {
                    if (UiSteps.Visible<MediaPlanTypeForm>() == null) return false;
                    // Only the multi-local button is checked, so the form must report MultiLocal.
                    UiSteps.Field<RadioButton>(type, "multiLocalRadioButton").Checked = true;
                    return UiSteps.Click(type, "okButton");
                });
            Assert.Equal(DialogResult.OK, typeResult);
            Assert.Equal(MediaPlanType.MultiLocal, type.SelectedMediaPlanType);
        }

        [Fact]
        public void PaymentDialogOpensWithTheContractorsBillsAndStoresWhatTheUserSet()
        {
            using (var fixture = new MediaPlanDBAccessorTests())
            {
                MediaPlannerControl control = Wired(fixture);
                var covenantee = new Covenantee { Name = "Бакалея", Contacts = "", ResponsibleManager = fixture.db.GetUser(1) };
                covenantee.Id = fixture.db.AddCovenantee(covenantee);
                var bill = new Account { Covenantee = covenantee, Number = "С-7", Date = new DateTime(2026, 12, 2), Price = 1500m };
                // The contractor gets one bill, so PaymentForm has an account to offer when it
                // opens.
                fixture.db.AddAccount(bill);

                PaymentForm form = null;
                DialogResult result = DialogResult.None;
                UiSteps.Run(() => { form = new PaymentForm(control, covenantee); result = form.ShowDialog(); },
                    () =>
                    {
                        if (UiSteps.Visible<PaymentForm>() == null) return false;
                        // The account combo must open with the contractor's only bill already
                        // selected.
                        Assert.Equal("С-7", ((Account)UiSteps.Field<ComboBox>(form, "accountComboBox").SelectedItem).Number);
                        UiSteps.Field<DateTimePicker>(form, "datePicker").Value = new DateTime(2026, 12, 10);
                        UiSteps.Field<TextBox>(form, "priceTextBox").Text = "1000";
                        UiSteps.Field<TextBox>(form, "orderTextBox").Text = "П-3";
                        UiSteps.Field<CheckBox>(form, "barterCheckBox").Checked = true;
                        return UiSteps.Click(form, "okButton");
                    });
                Assert.Equal(DialogResult.OK, result);
                // Single() requires exactly one account and exactly one payment on it, which means
                // OK stored exactly one payment.
                Payment stored = fixture.db.GetPayments(fixture.db.GetAccounts(covenantee).Single()).Single();
                Assert.Equal(form.Payment.Id, stored.Id);
                Assert.Equal(new DateTime(2026, 12, 10), stored.PaymentDate);
                Assert.Equal(1000m, stored.Price);
                Assert.Equal("П-3", stored.OrderNumber);
                Assert.True(stored.Barter);
            }
        }
    }
}
