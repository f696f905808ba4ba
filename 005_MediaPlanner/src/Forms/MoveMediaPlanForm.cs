/*
 * Lets the user pick a new contractor, network, schedule and start date for one media plan,
 * starting from the plan's current values. The contractor and network lists are loaded once in the
 * constructor, while the schedule list is reloaded whenever the network selection changes, because
 * only that network's schedules are offered. The caller reads the choice through the four
 * properties after the dialog returns OK.
 */
using System;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Picks where a media plan moves: another contractor, network, schedule or start date.
    /// Starts with the plan's own values.
    /// </summary>
    public partial class MoveMediaPlanForm : Form
    {
        private readonly MediaPlannerControl component;

        public MoveMediaPlanForm(MediaPlannerControl component, MediaPlan mediaPlan)
        {
            InitializeComponent();
            this.component = component;
            covenanteeComboBox.DataSource = component.DataAccessor.GetCovenantees();
            networkComboBox.DataSource = component.DataAccessor.GetNetworks();
            // SelectById is applied only to links the plan actually has, so a plan without a
            // contractor, network or schedule keeps the list's default selection.
            if (mediaPlan.Covenantee != null) AdvertisingScheduleChangeForm.SelectById(covenanteeComboBox, mediaPlan.Covenantee.Id);
            if (mediaPlan.Network != null) AdvertisingScheduleChangeForm.SelectById(networkComboBox, mediaPlan.Network.Id);
            // The schedule is selected after the network, because the schedule list must already
            // hold the chosen network's schedules for this id to be found.
            if (mediaPlan.Schedule != null) AdvertisingScheduleChangeForm.SelectById(scheduleComboBox, mediaPlan.Schedule.Id);
            datePicker.Value = mediaPlan.BeginDate;
        }

        public Covenantee Covenantee { get { return covenanteeComboBox.SelectedItem as Covenantee; } }
        public Network Network { get { return networkComboBox.SelectedItem as Network; } }
        public Schedule Schedule { get { return scheduleComboBox.SelectedItem as Schedule; } }
        /// <summary>
        /// Only the date part is returned, so any time of day in the picker is dropped.
        /// </summary>
        public DateTime Date { get { return datePicker.Value.Date; } }

        private void networkComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no network selected the schedule list is emptied, which leaves Schedule null
            // and keeps OK from closing the dialog.
            scheduleComboBox.DataSource = Network == null ? null : component.DataAccessor.GetSchedulesByNetwork(Network);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // If any of the three choices is missing, the click does nothing and the dialog stays
            // open.
            if (Covenantee != null && Network != null && Schedule != null) DialogResult = DialogResult.OK;
        }
    }
}
