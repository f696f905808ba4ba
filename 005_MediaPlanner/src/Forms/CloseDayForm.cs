/*
 * Lists the closed days of the network picked in the combo box. The user can close the picker's
 * day or reopen a listed one. Each change goes straight to the data accessor and is logged, and
 * the list is then reloaded from storage so that it shows what was saved.
 */
using System;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Utilities;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Closes broadcast days of a network (no more changes to their spots) and reopens them.
    /// </summary>
    public partial class CloseDayForm : Form
    {
        private readonly MediaPlannerControl component;

        public CloseDayForm(MediaPlannerControl component) : this(component, DateTime.Today) { }

        public CloseDayForm(MediaPlannerControl component, DateTime day)
        {
            InitializeComponent();
            this.component = component;
            dayPicker.Value = day;
            networkComboBox.DataSource = component.DataAccessor.GetNetworks();
        }

        /// <summary>
        /// Null when no network is selected; every handler checks it before use.
        /// </summary>
        private Network Network { get { return networkComboBox.SelectedItem as Network; } }

        private void FillClosedDays()
        {
            // The list is cleared first, so that switching to no network leaves it empty.
            closedDaysListBox.Items.Clear();
            if (Network == null) return;
            foreach (ClosedDay day in component.DataAccessor.GetClosedDays(Network.Id))
                closedDaysListBox.Items.Add(day);
        }

        private void networkComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillClosedDays();
        }

        private ClosedDay CreateClosedDay(DateTime day)
        {
            // Only the date part is stored, so any time of day set in the picker is dropped.
            return new ClosedDay { NetworkId = Network.Id, Day = day.Date };
        }

        private void closeDayButton_Click(object sender, EventArgs e)
        {
            if (Network == null) return;
            component.DataAccessor.AddClosedDay(CreateClosedDay(dayPicker.Value));
            component.WriteLog(string.Format("@ Close day @ Network={0}({1}), Day={2:d}", Network.Id, Network.Name, dayPicker.Value), Actions.Info);
            FillClosedDays();
        }

        private void openDayButton_Click(object sender, EventArgs e)
        {
            var day = closedDaysListBox.SelectedItem as ClosedDay;
            if (Network == null || day == null) return;
            // Reopening deletes the stored ClosedDay object taken from the list.
            component.DataAccessor.DeleteClosedDay(day);
            component.WriteLog(string.Format("@ Open day @ Network={0}({1}), Day={2:d}", Network.Id, Network.Name, day.Day), Actions.Info);
            FillClosedDays();
        }
    }
}
