/*
 * Loads the spots of a date period and drops every row whose audio file exists on this machine and
 * is not marked deleted. The grid is left with the rows that need action, and a summary shows the
 * counts.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using MediaPlanner.Utilities;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Files control: lists the spots of the plans running in a period whose audio file is missing
    /// on disk or deleted from the sound library.
    /// </summary>
    public partial class SetPeriodFilesControl : Form
    {
        private readonly MediaPlannerControl component;

        public SetPeriodFilesControl(MediaPlannerControl component)
        {
            InitializeComponent();
            this.component = component;
            beginPicker.Value = DateTime.Today;
            endPicker.Value = DateTime.Today.AddDays(7);
        }

        private void checkButton_Click(object sender, EventArgs e)
        {
            using (new HourGlassCursor())
            {
                DataTable table = component.DataAccessor.GetFilesControl(beginPicker.Value, endPicker.Value);
                int total = table.Rows.Count;
                // The loop runs backwards so that removing a row does not shift rows still to be
                // visited. Example: 10 rows with 7 existing files leave 3, shown as 10 checked and
                // 3 without a file.
                for (int i = table.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow row = table.Rows[i];
                    string file = Convert.ToString(row["ph_filename"]).Trim();
                    // The ph_deleted column is optional; a missing column or a null value counts
                    // as not deleted.
                    bool deleted = table.Columns.Contains("ph_deleted") && row["ph_deleted"] != DBNull.Value && Convert.ToBoolean(row["ph_deleted"]);
                    if (!deleted && file.Length > 0 && File.Exists(file)) table.Rows.RemoveAt(i);
                }
                filesGrid.DataSource = table;
                summaryLabel.Text = string.Format("Проверено роликов: {0}   Без файла: {1}", total, table.Rows.Count);
            }
        }
    }
}
