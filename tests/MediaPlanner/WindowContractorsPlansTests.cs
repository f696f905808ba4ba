using System;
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
            for (int i = 0; i < 100 && !w.Ui(done); i++) Thread.Sleep(100);
            Assert.True(w.Ui(done));
        }

        // Types a value into a grid cell as a user does: enter the cell, edit, leave it.
        static void Type(DataGridView grid, int column, int row, string text)
        {
            grid.Focus();
            grid.CurrentCell = grid[column, row];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.NotifyCurrentCellDirty(true);
            grid.EndEdit();
        }

        static void EnterContractor(CovenanteeForm f, string name, string organization)
        {
            MediaPlannerWindow.Field<TextBox>(f, "nameTextBox").Text = name;
            var grid = MediaPlannerWindow.Field<DataGridView>(f, "organizationsGrid");
            Type(grid, MediaPlannerWindow.Field<DataGridViewColumn>(f, "organizationNameColumn").Index, grid.Rows.Count - 1, organization);
            MediaPlannerWindow.Field<Button>(f, "okButton").PerformClick();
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
    }
}
