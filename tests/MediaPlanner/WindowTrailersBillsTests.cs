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
            MediaPlan plan = MediaPlanDBAccessorTests.AddPlan(w.Db);
            w.Click("refreshToolStripMenuItem");
            return plan;
        }

        static DataGridViewEx Grid(MediaPlannerWindow w, string name) { return MediaPlannerWindow.Field<DataGridViewEx>(w.Control, name); }

        static List<string> Column(MediaPlannerWindow w, string grid, string column)
        {
            return w.Ui(() => Grid(w, grid).Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToList());
        }

        static void Select(MediaPlannerWindow w, string grid, int row) { w.Ui(() => Grid(w, grid).Rows[row].Selected = true); }

        static T Field<T>(object owner, string name) { return MediaPlannerWindow.Field<T>(owner, name); }

        // Answers the next message box; the result gives its text (Mono's MessageBoxForm keeps it in msgbox_text).
        static Func<string> NextMessage(DialogResult answer)
        {
            string text = null;
            MediaPlannerWindow.WhenShown(f => f.GetType().Name == "MessageBoxForm", f => { text = Field<string>(f, "msgbox_text"); f.DialogResult = answer; });
            return () => text;
        }

        static void ClickSpotType(MediaPlannerWindow w, SpotType type)
        {
            w.Ui(() => Field<ToolStripDropDownButton>(w.Control, "addTrailerBtn").DropDownItems.Cast<ToolStripItem>()
                .First(i => ((SpotShowType)i.Tag).SpotType == type).PerformClick());
        }

        static void EnterText(string text, int seconds)
        {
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
            Administration.Implementation = SolrovanEnvironment.AdministrationImpl = new HostAdministration((HostUser)host.CurrentUser, "", rights);
            try { action(); }
            finally { Administration.Implementation = SolrovanEnvironment.AdministrationImpl = host; }
        }

        // A spot type of the users' own (entered in the common options) and a recording of the media database.
        static void AddCustomTypeAndRecording(MediaPlannerWindow w, string file)
        {
            w.Db.AddSpotType(new SpotShowType(0, 7, "Длинный", false));
            // What the options' OK does with the stored types.
            w.Ui(() =>
            {
                w.Control.SpotShowTypes = w.Db.GetSpotShowTypes();
                w.Control.GetType().GetMethod("UpdateSpotTypesDropDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(w.Control, null);
            });
            w.Db.ExecuteInsertQuery("ph", new Dictionary<string, object> { { "Name", "Джингл хлеб" }, { "FileName", file }, { "Duration", 30000 } });
        }

        [Fact]
        public void SpotIsAddedFromTheMediaDatabaseAndPlayReportsNoDevice()
        {
            string file = Path.GetTempFileName();
            using (var w = new MediaPlannerWindow())
            {
                MediaPlan plan = AddPlan(w);
                AddCustomTypeAndRecording(w, file);
                List<string> listed = null;
                MediaPlannerWindow.WhenShown(f => f.Text.StartsWith("Media database"), f =>
                {
                    ListBox list = f.Controls.OfType<ListBox>().Single();
                    listed = list.Items.Cast<KeyValuePair<int, string>>().Select(i => i.Value).ToList();
                    list.SelectedIndex = listed.IndexOf("Джингл хлеб");
                    f.DialogResult = DialogResult.OK;
                });
                ClickSpotType(w, SpotType.CustomSpot);
                Assert.Contains("Station jingle", listed);
                Assert.Equal(new[] { "Длинный" }, Column(w, "trailersGrid", "trailerTypeColumn"));
                Assert.Equal(new[] { "Джингл хлеб" }, Column(w, "trailersGrid", "trailerNameColumn"));
                Assert.Equal(1, w.Db.GetPhonograms(plan.Covenantee.Id).Single().PlanNumber);

                Select(w, "trailersGrid", 0);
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
                EnterText("Свежий хлеб каждый день", 20);
                ClickSpotType(w, SpotType.DirectInclusionSpot);
                Assert.Equal(new[] { "Свежий хлеб каждый день" }, Column(w, "trailersGrid", "trailerNameColumn"));

                Select(w, "trailersGrid", 0);
                EnterText("Свежий хлеб с утра", 15);
                w.Click("editTrailerBtn");
                Assert.Equal(new[] { "Свежий хлеб с утра" }, Column(w, "trailersGrid", "trailerNameColumn"));

                Func<string> question = NextMessage(DialogResult.Yes);
                w.Click("deleteTrailerBtn");
                Assert.NotNull(question());
                Assert.Empty(Column(w, "trailersGrid", "trailerNameColumn"));
                Assert.Equal(0, w.Db.ExecuteQuery("SELECT * FROM mp_phonograms").Rows.Count);
                Assert.Empty(w.Errors);
            }
        }
    }
}
