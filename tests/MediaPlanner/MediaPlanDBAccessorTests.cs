using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using MediaPlanner;
using MediaPlanner.DataAccess;
using MediaPlanner.ObjectModel;
using SqlServerStandIn;
using Tests.Host;
using Xunit;

namespace Tests.MediaPlanner
{
    // MediaPlanDBAccessor against the SQL Server stand-in on a free port, with the shipped scripts.
    public class MediaPlanDBAccessorTests : IDisposable
    {
        static readonly string Root = Path.GetFullPath(Path.Combine(Folder(), "..", ".."));
        readonly string dbFile = Path.Combine(Path.GetTempPath(), "mp-" + Guid.NewGuid().ToString("N") + ".db");
        readonly Server server;
        internal readonly MediaPlannerControl control = TestHost.OnUiThread(() => new MediaPlannerControl());
        internal readonly MediaPlanDBAccessor db;

        public MediaPlanDBAccessorTests()
        {
            server = new Server(0, dbFile, Path.Combine(Root, "stubs", "SqlServer", "host-schema.sql"), Path.Combine(Root, "005_MediaPlanner", "sql", "mediaplanner.sql"));
            db = new MediaPlanDBAccessor(control, "Data Source=127.0.0.1," + server.Port + ";Initial Catalog=mdb;User ID=sa;Password=sa");
        }

        public void Dispose()
        {
            server.Dispose();
            SqlConnection.ClearAllPools();
            foreach (var f in new[] { dbFile, dbFile + "-journal" })
                if (File.Exists(f)) File.Delete(f);
        }

        static string Folder([CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }

        [Fact]
        public void ContractorMediaPlanAndBillAreWrittenAndReadBack()
        {
            db.SetDefaultPayments();
            User manager = db.GetUser(1);
            var covenantee = new Covenantee { Name = "Бакалея", Contacts = "тел. 123", ResponsibleManager = manager };
            covenantee.Id = db.AddCovenantee(covenantee);
            db.ClearCovenanteeCache();
            Assert.Equal("Бакалея", db.GetCovenantee(covenantee.Id).Name);

            Network network = db.GetNetworks().First();
            var scale = new TariffScale { Name = "Базовая", Network = network, BeginDate = new DateTime(2026, 1, 1) };
            scale.Id = db.AddTariffScale(scale);
            var plan = new MediaPlan(db, false)
            {
                Name = "МП-1", BeginDate = new DateTime(2026, 12, 1), EndDate = new DateTime(2026, 12, 31), ModifyDate = DateTime.Now,
                Covenantee = covenantee, Schedule = db.GetSchedules().First(), TariffScale = scale, UserCreator = manager,
                Payment = db.GetPaymentTypes().First(), Network = network, Cost = 1500m
            };
            plan.Id = db.AddMediaPlan(plan);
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
        public void ActualDbVersionIsTheComponentsNewest()
        {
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
            settings.Save(db, node);

            var loaded = MediaPlannerComponentSettings.Load(db, node);
            Assert.Equal("/tmp/reports", loaded.ReportCatalog);
            Assert.Equal(ShortCutType.MPSave, loaded.ShortCuts.ToArray().Single().ShortCutType);
            Assert.Equal(0x20053, loaded.ShortCuts.ToArray().Single().ShortCutCode);
            Assert.Equal(15, loaded.LengthOverflowCheck.Value);
        }

        // The schedule editor around a block, as AdvertisingScheduleForm is.
        internal class Editor : IAdvertisingScheduleEditor
        {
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
            typeof(MediaPlannerControl).GetField("dataAccessor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, db);
            control.Settings = new MediaPlannerComponentSettings();
            DateTime day = new DateTime(2026, 12, 14);
            var editor = new Editor { Control = control };
            editor.View = new AdvertisingGridView(editor, new MediaGrid(control, db.GetNetworks().First()), day, day, 1);
            editor.View.UpdateStatusFilter(MediaPlanStatus.None, true);
            GridBlock block = editor.View.MediaGrid[day][new TimeSpan(10, 15, 0)];   // 120 s
            var plan = new MediaPlan(db, false) { PlanType = MediaPlanType.Local };
            var spotType = new SpotShowType(1, 0, "Реклама");
            var conflicts = new GridBlockConflicts(block);
            Action<short> addSpot = planNumber =>   // a spot of the default 30 s
            {
                var spot = new Phonogram(control) { MediaPlan = plan, PlanNumber = planNumber, Type = spotType };
                spot.InnerPhonograms.Add(null, new ExternalPhonogram(1));
                block.Phonograms.Add(block.Id, spot);
            };

            addSpot(1);
            addSpot(2);
            conflicts.CheckConflicts(editor, false);
            Assert.False(conflicts.ConflictExists(Conflicts.TwoSpots));
            Assert.False(conflicts.ConflictExists(Conflicts.BlockNotMatchBegin));

            addSpot(1);
            addSpot(3);
            addSpot(4);
            conflicts.CheckConflicts(editor, false);
            Assert.True(conflicts.ConflictExists(Conflicts.TwoSpots));
            Assert.True(conflicts.ConflictExists(Conflicts.BlockNotMatchBegin));
        }
    }
}
