/*
 * Dialog that shows the selected network's schedules as check boxes, pre-checked by Id from the
 * caller's list, and offers that network's region presets. Changing the network rebuilds both
 * lists, and choosing a preset overwrites every check. After OK the caller reads
 * GetSelectedNetwork and GetSelectedItems.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Checks the schedules of a multi-local plan for a network; a region preset of the options
    /// (network → region → schedules) checks its schedules at once. The network can be changed
    /// only when the caller allows it.
    /// </summary>
    public partial class SchedulesPreset : Form
    {
        private readonly MediaPlannerControl component;
        private readonly List<Schedule> initial;

        public SchedulesPreset(MediaPlannerControl component, Network network, List<Network> networks, List<Schedule> selected, bool enableChannelsEdit)
        {
            InitializeComponent();
            this.component = component;
            // This must be set before a network is selected below, because the selection handler
            // looks schedules up in this list.
            initial = selected ?? new List<Schedule>();
            // Networks with Id -1 are left out of the choice.
            foreach (Network item in networks) if (item.Id != -1) networkComboBox.Items.Add(item);
            if (network != null) AdvertisingScheduleChangeForm.SelectById(networkComboBox, network.Id);
            networkComboBox.Enabled = enableChannelsEdit;
        }

        public Network GetSelectedNetwork()
        {
            return networkComboBox.SelectedItem as Network;
        }

        public List<Schedule> GetSelectedItems()
        {
            // The caller's placeholder schedules (Id -1) come back first and unchanged, followed
            // by whatever is checked.
            var result = initial.FindAll(s => s.Id == -1);
            foreach (Schedule schedule in schedulesListBox.CheckedItems) result.Add(schedule);
            return result;
        }

        private void networkComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both lists are rebuilt, so checks made by hand under another network are lost; the
            // checks are restored only from the caller's list.
            schedulesListBox.Items.Clear();
            presetComboBox.Items.Clear();
            Network network = GetSelectedNetwork();
            if (network == null) return;
            foreach (Schedule schedule in component.DataAccessor.GetSchedulesByNetwork(network))
                schedulesListBox.Items.Add(schedule, initial.Exists(s => s.Id == schedule.Id));
            // Presets come from the settings, and only those with this network's Id are offered;
            // missing settings leave the preset list empty.
            if (component.Settings != null && component.Settings.RegionItems != null)
                foreach (RegionItem region in component.Settings.RegionItems.ToArray())
                    if (region.NetworkId == network.Id) presetComboBox.Items.Add(region);
        }

        private void presetComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var region = presetComboBox.SelectedItem as RegionItem;
            if (region == null || region.ScheduleItems == null) return;
            // Every row is set, so schedules that are not in the preset become unchecked; matching
            // is by Id.
            for (int i = 0; i < schedulesListBox.Items.Count; i++)
                schedulesListBox.SetItemChecked(i, region.ScheduleItems.Exists(s => s.Id == ((Schedule)schedulesListBox.Items[i]).Id));
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (GetSelectedNetwork() != null && schedulesListBox.CheckedItems.Count > 0) DialogResult = DialogResult.OK;
        }
    }
}
