/*
 * Dialog that lists the given schedules and selects the first. The chosen one is returned by
 * GetSelectedSchedule after OK or a double-click.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Picks one schedule of a list.
    /// </summary>
    public partial class SelectScheduleForm : Form
    {
        public SelectScheduleForm(List<Schedule> schedules)
        {
            InitializeComponent();
            foreach (Schedule schedule in schedules) schedulesListBox.Items.Add(schedule);
            if (schedulesListBox.Items.Count > 0) schedulesListBox.SelectedIndex = 0;
        }

        public Schedule GetSelectedSchedule()
        {
            return schedulesListBox.SelectedItem as Schedule;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // With an empty list nothing can be selected, so OK does nothing and only Cancel
            // closes the dialog.
            if (GetSelectedSchedule() != null) DialogResult = DialogResult.OK;
        }
    }
}
