/*
 * Tests that write media planner data through MediaPlanDBAccessor into a database of their own and
 * read it back, and that check the accessor's batch, versioning and settings paths and the grid's
 * block conflict check. xUnit builds a new instance of the class for each test, so the field
 * initializers give every test a fresh database and a control created on the UI thread; Dispose
 * releases the database afterwards. AddPlan builds the contractor, tariff scale and plan that most
 * tests start from. Positions and Spot compose the XML that BindArrayUpdate takes for the position
 * insert, update and delete queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using MediaPlanner;
using MediaPlanner.DataAccess;
using MediaPlanner.ObjectModel;
using Solrovan.Sys;
using SqlServerStandIn;
using Tests.Host;
using Tests.SqlServer;
using Xunit;

namespace Tests.MediaPlanner
{
    // MediaPlanDBAccessor against the SQL Server stand-in on a free port, with the shipped scripts.
    public class MediaPlanDBAccessorTests : IDisposable
    {
        /// <summary>
        /// Created anew for each test; Dispose disposes it, so no rows carry over from one test to
        /// the next.
        /// </summary>
        readonly StandInDatabase database = new StandInDatabase();
        /// <summary>
        /// The control is a WinForms control, so it is built on the test UI thread. Field
        /// initializers run before the constructor body, so it already exists when the accessor is
        /// made.
        /// </summary>
        internal readonly MediaPlannerControl control = TestHost.OnUiThread(() => new MediaPlannerControl());
        internal readonly MediaPlanDBAccessor db;
        string connection { get { return database.ConnectionString; } }

        public MediaPlanDBAccessorTests()
        {
            // The accessor is tied to this test's control and to this test's database connection
            // string.
            db = new MediaPlanDBAccessor(control, connection);
        }

        public void Dispose()
        {
            database.Dispose();
        }

        /// <summary>
        /// Builds a Local plan with this test's accessor.
        /// </summary>
        internal MediaPlan AddPlan() { return AddPlan(db); }

        // A contractor with a plan, as the window's contractor and plan jobs enter them.
        internal static MediaPlan AddPlan(MediaPlanDBAccessor db, MediaPlanType type = MediaPlanType.Local)
        {
            // Called before GetPaymentTypes().First() below, which throws
            // InvalidOperationException on an empty sequence.
            db.SetDefaultPayments();
            User manager = db.GetUser(1);
            var covenantee = new Covenantee { Name = "Бакалея", Contacts = "тел. 123", ResponsibleManager = manager };
            // The new id is written back because the plan, the bill and the later reads refer to
            // the contractor by covenantee.Id.
            covenantee.Id = db.AddCovenantee(covenantee);
            Network network = db.GetNetworks().First();
            var scale = new TariffScale { Name = "Базовая", Network = network, BeginDate = new DateTime(2026, 1, 1) };
            scale.Id = db.AddTariffScale(scale);
            Schedule air = db.GetSchedules().First();
            // A multi-local plan gets a Schedule with id -1 in place of the air schedule; its
            // schedules are kept through ScheduleItems and AddMediaPlanSchedule instead.
            var plan = new MediaPlan(db, false)
            {
                Name = "МП-1", BeginDate = new DateTime(2026, 12, 1), EndDate = new DateTime(2026, 12, 31), ModifyDate = DateTime.Now,
                Covenantee = covenantee, Schedule = type == MediaPlanType.MultiLocal ? new Schedule(-1) : air, TariffScale = scale,
                UserCreator = manager, Payment = db.GetPaymentTypes().First(), Network = network, Cost = 1500m, PlanType = type
            };
            // ScheduleItems is keyed by network id, so this plan airs on the first schedule of its
            // one network.
            plan.ScheduleItems[network.Id] = new List<Schedule> { air };
            plan.Id = db.AddMediaPlan(plan);
            // a multi-local plan keeps its schedules in mp_mediaplan_scheds
            if (type == MediaPlanType.MultiLocal) db.AddMediaPlanSchedule(plan);
            return plan;
        }

        [Fact]
        public void ContractorMediaPlanAndBillAreWrittenAndReadBack()
        {
            MediaPlan plan = AddPlan();
            Covenantee covenantee = plan.Covenantee;
            // The cache is cleared first, so this read must come back from the database.
            db.ClearCovenanteeCache();
            Assert.Equal("Бакалея", db.GetCovenantee(covenantee.Id).Name);
            db.ClearMediaPlanCache();
            MediaPlan read = db.GetMediaPlan(plan.Id);
            Assert.Equal("МП-1", read.Name);
            Assert.Equal(covenantee.Id, read.Covenantee.Id);
            Assert.Equal(1500m, read.Cost);

            var bill = new Account { Covenantee = covenantee, Number = "С-7", Date = new DateTime(2026, 12, 2), Price = 1500m };
            bill.AccountMediaplans.Add(new AccountMediaPlan(bill, read));
            db.AddAccount(bill);
            Account readBill = db.GetAccounts(covenantee).Single();
            Assert.Equal("С-7", readBill.Number);
            Assert.Equal(1500m, readBill.Price);
            Assert.Equal(plan.Id, db.GetAccounts(read).Single().Id);
        }

        [Fact]
        public void OwnersSavedAsAnEmptyListLeaveThePlanWithoutOwners()
        {
            MediaPlan plan = AddPlan();
            // One owner is written first, so the empty save below has a row to remove.
            db.OwnersSave(plan.Id, new[] { db.GetUser(1) });
            Assert.Single(db.OwnersGet(plan.Id));
            db.OwnersSave(plan.Id, new User[0]);
            Assert.Empty(db.OwnersGet(plan.Id));
        }

        [Fact]
        public void APlanRowOfTheContractorsPlanTableIsRefreshed()
        {
            MediaPlan plan = AddPlan();
            // Rows.Find below needs the table to have a primary key on the plan id column.
            DataTable plans = db.CreateMediaPlanTableView(plan.Covenantee.Id, null);
            // The name is changed with plain SQL past the accessor, so only RefreshMediaPlanRow
            // can bring 'МП-2' into the table.
            db.ExecuteQuery("UPDATE mp_mediaplans SET name = 'МП-2' WHERE id = " + plan.Id);
            db.RefreshMediaPlanRow(plans, plan.Id);
            Assert.Equal("МП-2", plans.Rows.Find(plan.Id)["name"]);
        }

        // Position elements as MediaGrid's BindList writes them: one element per column.
        static string Positions(params string[] positions)
        {
            // For example, Positions("a", "b") gives
            // "<positions><position>a</position><position>b</position></positions>".
            return "<positions>" + string.Concat(positions.Select(p => "<position>" + p + "</position>")) + "</positions>";
        }

        static string Spot(int planId, int position)
        {
            // Argument {1} fills both plan_number and position, so a spot's position doubles as
            // its plan number. Every spot has version 0, the version that CopyMediaPlan and
            // GetSpotsCount use below.
            return string.Format("<mediaplans_id>{0}</mediaplans_id><users_id>1</users_id><date>2026-12-14 10:15:00</date><block_number>1</block_number><plan_number>{1}</plan_number>" +
                "<first>0</first><version>0</version><type>1</type><position>{1}</position><placementMethod>0</placementMethod><is_bonus>0</is_bonus><grid_block_id>1</grid_block_id>", planId, position);
        }

        int[] InsertSpots(MediaPlan plan)
        {
            DataTable inserted = db.BindArrayUpdate(MediaPlanDBAccessor.GetMpPositionsInsertQuery(), Positions(Spot(plan.Id, 1), Spot(plan.Id, 2)));
            // Rows are ordered by position, so ids[0] is the spot at position 1 and ids[1] the one
            // at position 2.
            return inserted.Rows.Cast<DataRow>().OrderBy(r => (int)r["position"]).Select(r => (int)r["id"]).ToArray();
        }

        [Fact]
        public void PositionsAreInsertedWithTheirNewIdsThenUpdatedAndDeletedInBulk()
        {
            MediaPlan plan = AddPlan();
            int[] ids = InsertSpots(plan);
            Assert.Equal(2, ids.Length);
            // Lists the table as "id:position" pairs; with new ids 7 and 8 it reads "7:1,8:2".
            Func<string> positions = () => string.Join(",", db.ExecuteQuery("SELECT id, position FROM mp_positions ORDER BY id").Rows.Cast<DataRow>().Select(r => r["id"] + ":" + r["position"]));
            Assert.Equal(ids[0] + ":1," + ids[1] + ":2", positions());

            DataTable updated = db.BindArrayUpdate(MediaPlanDBAccessor.GetMpPositionsUpdateQuery(), Positions("<id>" + ids[0] + "</id>" + Spot(plan.Id, 5)));
            // The update query returns no rows, unlike the insert query, which returns the new
            // ids.
            Assert.Equal(0, updated.Rows.Count);
            db.BindArrayUpdate(MediaPlanDBAccessor.GetMpPositionsDeleteQuery(), Positions("<id>" + ids[1] + "</id>"));
            // The first spot moved to position 5 and the second was deleted, so a single pair is
            // left, for example "7:5".
            Assert.Equal(ids[0] + ":5", positions());
        }

        [Fact]
        public void CopyMediaPlanCopiesThePositionsOfTheVersion()
        {
            MediaPlan plan = AddPlan();
            InsertSpots(plan);
            // The copy is made with version 0, which matches the version of the two spots inserted
            // above.
            Assert.True(db.CopyMediaPlan(plan, "МП-1 копия", plan.Schedule.Id.ToString(), 0));
            // The copy is the most recently inserted plan, so it has the largest id in this
            // database.
            int copyId = Convert.ToInt32(db.ExecuteQuery("SELECT MAX(id) AS id FROM mp_mediaplans").Rows[0]["id"]);
            Assert.NotEqual(plan.Id, copyId);
            Assert.Equal(2, db.GetSpotsCount(new List<int> { copyId }, 0)[copyId]);
        }

        [Fact]
        public void AFailingBatchIsReportedAndRolledBack()
        {
            MediaPlan plan = AddPlan();
            // The log's length is recorded first, so only text appended by the failing call is
            // searched below.
            long logged = new FileInfo(DebugLog.LogFile).Length;
            // The trailing "<positions>" makes the XML malformed, so the whole batch fails. No row
            // comes back and the one well-formed spot is not kept either.
            DataTable inserted = db.BindArrayUpdate(MediaPlanDBAccessor.GetMpPositionsInsertQuery(), Positions(Spot(plan.Id, 1)) + "<positions>");
            Assert.Equal(0, inserted.Rows.Count);
            Assert.Equal(0, db.ExecuteQuery("SELECT id FROM mp_positions").Rows.Count);
            // FileShare.ReadWrite lets the file be opened even while another handle still has it
            // open for writing.
            using (var stream = new FileStream(DebugLog.LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Position = logged;
                Assert.Contains("MEDIA_PLANNER: MSG: Database error.", new StreamReader(stream).ReadToEnd());
            }
        }

        [Fact]
        public void InitializePassesTheVersionCheckAndSeedsSpotAndPaymentTypes()
        {
            Assert.True(TestHost.OnUiThread(() =>
            {
                // The site is set before Initialize, and both run on the UI thread, which owns the
                // control.
                control.SetSite(new SolrovanHost.PluginSite(TestHost.Environment, typeof(MediaPlannerControl)));
                return control.Initialize(new System.Windows.Forms.Panel(), connection, 1, 1049);
            }));
            Assert.NotEmpty(control.SpotShowTypes);
            Assert.NotEmpty(db.GetPaymentTypes());
        }

        [Fact]
        public void ActualDbVersionIsTheComponentsNewest()
        {
            // 220 is the newest version the shipped scripts leave in components. After a row with
            // 221 is added, the result becomes 221, so the highest veri wins.
            Assert.Equal(220, db.GetActualDbVersion());
            db.ExecuteQuery("INSERT INTO components (name, veri) VALUES ('MediaPlannerComponent', 221)");
            Assert.Equal(221, db.GetActualDbVersion());
        }

        [Fact]
        public void SettingsSurviveSaveAndLoad()
        {
            var node = new ExternalSettings();
            node.SetIValueContainer(new SolrovanHost.PluginSite(TestHost.Environment, typeof(MediaPlannerControl)));
            var settings = MediaPlannerComponentSettings.Load(db, node);
            settings.ReportCatalog = "/tmp/reports";
            settings.ShortCuts = new D3API.Common.Generic.ImmutableList<MpShortcut>(new[] { new MpShortcut(ShortCutType.MPSave) { ShortCutCode = 0x20053 } });
            settings.LengthOverflowCheck = new Setting<int>(true, 15);
            settings.RegionItems = new D3API.Common.Generic.ImmutableList<RegionItem>(new[] { new RegionItem(2, "Юг") { ScheduleItems = new List<Schedule> { new Schedule(7) } } });
            settings.MediaPlanStatuses[MediaPlanStatus.Agreed] = false;
            settings.LastClosedDay = new DateTime(2026, 5, 4);
            // Save and the Load below both go through this accessor and the same settings node, so
            // the values round-trip through storage.
            settings.Save(db, node);

            var loaded = MediaPlannerComponentSettings.Load(db, node);
            Assert.Equal("/tmp/reports", loaded.ReportCatalog);
            Assert.Equal(ShortCutType.MPSave, loaded.ShortCuts.ToArray().Single().ShortCutType);
            Assert.Equal(0x20053, loaded.ShortCuts.ToArray().Single().ShortCutCode);
            Assert.Equal(15, loaded.LengthOverflowCheck.Value);
            Assert.Equal(7, loaded.RegionItems.Single().ScheduleItems.Single().Id);
            Assert.False(loaded.MediaPlanStatuses[MediaPlanStatus.Agreed]);
            Assert.Equal(new DateTime(2026, 5, 4), loaded.LastClosedDay);
        }

        [Fact]
        public void ASettingOfATypeTheSettingsNeverStoreIsNotRead()
        {
            // A Version value is not one of the types the settings store, so the read returns a
            // setting whose Value is null.
            db.UpdateSetting(new Setting<object>(-1, "Foreign") { Enabled = true, Value = new Version(1, 2) });
            Assert.Null(db.GetSetting<object>("Foreign").Value);
        }

        [Fact]
        public void ACustomReportAddedWithoutTemplatesIsReadBack()
        {
            // The template is built with no XML templates, so the one report application that is
            // read back has a null XmlTemplate.
            db.AddReportTemplate(new ReportTemplate("Без шаблонов", ReportTypes.CustomReport), Applications.GetApplications()[0]);
            Assert.Null(db.GetReportTemplates().Single(t => t.Name == "Без шаблонов").ReportApplications.Single().XmlTemplate);
        }

        // The schedule editor around a block, as AdvertisingScheduleForm is.
        internal class Editor : IAdvertisingScheduleEditor
        {
            /// <summary>
            /// The test fills only the control, the view and the schedule. The other members return
            /// null or false, and GetCurrentNetwork needs View to be set first.
            /// </summary>
            public MediaPlannerControl Control;
            public AdvertisingGridView View;
            public Schedule Schedule;
            public MediaPlannerControl GetMediaPlannerControl() { return Control; }
            public AdvertisingGridView GetAdvertisingGridView() { return View; }
            public MediaPlan GetSelectedMediaPlan() { return null; }
            public Network GetCurrentNetwork() { return View.MediaGrid.Network; }
            public Schedule GetCurrentSchedule() { return Schedule; }
            public global::SourceGrid.Cells.ICell GetHorizontalCell(int row) { return null; }
            public global::MediaPlanner.ObjectModel.GridCells.AdvertisingGridContentChecker GetContentChecker() { return null; }
            public bool IsObjectLocked(int mediaplanId) { return false; }
        }

        [Fact]
        public void BlockConflictsFlagTheSameSpotTwiceAndAnOverfullBlock()
        {
            // The private dataAccessor field is set by reflection, so the grid works against this
            // test's database without calling Initialize.
            typeof(MediaPlannerControl).GetField("dataAccessor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, db);
            control.Settings = new MediaPlannerComponentSettings();
            DateTime day = new DateTime(2026, 12, 14);
            var editor = new Editor { Control = control };
            editor.View = new AdvertisingGridView(editor, new MediaGrid(control, db.GetNetworks().First()), day, day, 1);
            editor.View.UpdateStatusFilter(MediaPlanStatus.None, true);
            // The block starts at 10:15 on the test day and lasts 120 s.
            GridBlock block = editor.View.MediaGrid[day][new TimeSpan(10, 15, 0)];   // 120 s
            var plan = new MediaPlan(db, false) { PlanType = MediaPlanType.Local };
            var spotType = new SpotShowType(1, 0, "Реклама");
            var conflicts = new GridBlockConflicts(block);
            Action<short> addSpot = planNumber =>   // a spot of the default 30 s
            {
                // Each spot uses the default length of 30 s and the shared plan. Only its plan
                // number differs.
                var spot = new Phonogram(control) { MediaPlan = plan, PlanNumber = planNumber, Type = spotType };
                spot.InnerPhonograms.Add(null, new ExternalPhonogram(1));
                block.Phonograms.Add(block.Id, spot);
            };

            addSpot(1);
            addSpot(2);
            // Two spots with distinct plan numbers take 2 × 30 = 60 s of the 120 s block, so
            // neither conflict is raised.
            conflicts.CheckConflicts(editor, false);
            Assert.False(conflicts.ConflictExists(Conflicts.TwoSpots));
            Assert.False(conflicts.ConflictExists(Conflicts.BlockNotMatchBegin));

            // Plan number 1 is now used twice, which raises TwoSpots. Five spots take 5 × 30 = 150
            // s, more than the block's 120 s, which raises BlockNotMatchBegin.
            addSpot(1);
            addSpot(3);
            addSpot(4);
            conflicts.CheckConflicts(editor, false);
            Assert.True(conflicts.ConflictExists(Conflicts.TwoSpots));
            Assert.True(conflicts.ConflictExists(Conflicts.BlockNotMatchBegin));
        }
    }
}
