/*
 * Lists the networks from the data accessor and shows the selected network's schedules in a grid;
 * changing the selection is what loads the grid.
 */
using System;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Shows the networks (channels) and the schedules (frequencies) of each.
    /// </summary>
    public partial class SchedulesForm : Form
    {
        private readonly MediaPlannerControl component;

        public SchedulesForm(MediaPlannerControl component)
        {
            InitializeComponent();
            this.component = component;
            foreach (Network network in component.DataAccessor.GetNetworks()) networksListBox.Items.Add(network);
            // Selecting the first network raises the selection handler, which binds its schedules;
            // component is assigned above because the handler needs it.
            if (networksListBox.Items.Count > 0) networksListBox.SelectedIndex = 0;
        }

        private void networksListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var network = networksListBox.SelectedItem as Network;
            schedulesGrid.DataSource = network == null ? null : component.DataAccessor.GetSchedulesByNetwork(network);
        }
    }
}
