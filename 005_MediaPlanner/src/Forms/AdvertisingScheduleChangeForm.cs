/*
 * Lets the user pick a network, one of that network's schedules and a day, prefilled from the
 * values passed in. Picking a network reloads the schedule list through the data accessor, so the
 * schedules offered always follow the network. The public properties read straight from the
 * controls.
 */
using System;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Picks the network, schedule and day the advertising schedule shows.
    /// </summary>
    public partial class AdvertisingScheduleChangeForm : Form
    {
        private readonly MediaPlannerControl component;

        public AdvertisingScheduleChangeForm(MediaPlannerControl component, Network network, Schedule schedule, DateTime date)
        {
            InitializeComponent();
            this.component = component;
            networkComboBox.DataSource = component.DataAccessor.GetNetworks();
            if (network != null) SelectById(networkComboBox, network.Id);
            // This must come after the network selection, because selecting a network refills
            // scheduleComboBox and would discard an earlier schedule choice.
            if (schedule != null) SelectById(scheduleComboBox, schedule.Id);
            datePicker.Value = date;
        }

        public Network Network { get { return networkComboBox.SelectedItem as Network; } }
        public Schedule Schedule { get { return scheduleComboBox.SelectedItem as Schedule; } }
        public DateTime DateTime { get { return datePicker.Value.Date; } }

        /// <summary>
        /// Selects the first item whose Id matches. With no match, the current selection is left as
        /// it was.
        /// </summary>
        internal static void SelectById(ComboBox comboBox, int id)
        {
            foreach (BusinessEntity item in comboBox.Items)
                if (item.Id == id) { comboBox.SelectedItem = item; return; }
        }

        private void networkComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            scheduleComboBox.DataSource = Network == null ? null : component.DataAccessor.GetSchedulesByNetwork(Network);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Without both a network and a schedule, the click does nothing and the dialog stays
            // open.
            if (Network != null && Schedule != null) DialogResult = DialogResult.OK;
        }
    }
}
