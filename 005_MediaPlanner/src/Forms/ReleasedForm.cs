/*
 * Lets the user pick a network, one of its schedules and a day, then lists that schedule's
 * positions placed on the network that day and counts them by release mark. Picking a network
 * reloads the schedule list; Show does the lookup and fills the grid and summary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Release control: the positions of a schedule whose spots went (or did not go) on air on a
    /// day, with the counts of released, not released and unmarked ones.
    /// </summary>
    public partial class ReleasedForm : Form
    {
        private readonly MediaPlannerControl component;

        public ReleasedForm(MediaPlannerControl component)
        {
            InitializeComponent();
            this.component = component;
            datePicker.Value = DateTime.Today;
            networkComboBox.DataSource = component.DataAccessor.GetNetworks();
        }

        private void networkComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var network = networkComboBox.SelectedItem as Network;
            // With no network the schedule list is emptied, so Show finds no schedule and does
            // nothing.
            scheduleComboBox.DataSource = network == null ? null : component.DataAccessor.GetSchedulesByNetwork(network);
        }

        private void showButton_Click(object sender, EventArgs e)
        {
            var schedule = scheduleComboBox.SelectedItem as Schedule;
            if (schedule == null) return;
            DateTime day = datePicker.Value.Date;
            // The range spans the whole chosen day, 00:00:00 through 23:59:59; only the keys of
            // the result are used, to filter the schedule's positions.
            var placed = component.DataAccessor.GetPositionsAttribute(((Network) networkComboBox.SelectedItem).Id, day, day.AddDays(1).AddSeconds(-1));
            var positions = component.DataAccessor.GetPositions(schedule.Id).FindAll(p => placed.ContainsKey(p.PositionId));
            int released = 0, notReleased = 0;
            foreach (PositionAttribute position in positions)
            {
                // Released has three states: true and false are counted here, anything else, such
                // as null, ends up in the unmarked count computed below.
                if (true.Equals(position.Released)) released++;
                else if (false.Equals(position.Released)) notReleased++;
            }
            positionsGrid.DataSource = positions;
            summaryLabel.Text = string.Format("Вышло: {0}   Не вышло: {1}   Без отметки: {2}", released, notReleased, positions.Count - released - notReleased);
        }
    }
}
