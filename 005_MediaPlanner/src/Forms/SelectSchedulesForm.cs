/*
 * Flattens a dictionary of schedule lists into one checked list, then builds the dictionary again
 * from the checks. ChekedSchedules keeps each key's Id -1 entries plus the checked schedules, and
 * CheckedSchedulesId gives only the checked Ids as strings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Checks some of a multi-local plan's schedules (network id → schedules); all start checked.
    /// Entries with Id -1 are placeholders of the network and are kept with every selection.
    /// </summary>
    public partial class SelectSchedulesForm : Form
    {
        private readonly Dictionary<int, List<Schedule>> scheduleItems;
        /// <summary>
        /// This list runs parallel to the list box items: entry i holds the key and schedule of
        /// item i. That is why both are added together and placeholders go into neither.
        /// </summary>
        private readonly List<KeyValuePair<int, Schedule>> entries = new List<KeyValuePair<int, Schedule>>();

        public SelectSchedulesForm(Dictionary<int, List<Schedule>> scheduleItems)
        {
            InitializeComponent();
            this.scheduleItems = scheduleItems;
            foreach (var pair in scheduleItems)
                foreach (Schedule schedule in pair.Value)
                    if (schedule.Id != -1)
                    {
                        entries.Add(new KeyValuePair<int, Schedule>(pair.Key, schedule));
                        schedulesListBox.Items.Add(schedule, true);
                    }
        }

        public Dictionary<int, List<Schedule>> ChekedSchedules
        {
            get
            {
                var result = new Dictionary<int, List<Schedule>>();
                foreach (var pair in scheduleItems)
                    result[pair.Key] = pair.Value.FindAll(s => s.Id == -1);
                for (int i = 0; i < entries.Count; i++)
                    if (schedulesListBox.GetItemChecked(i)) result[entries[i].Key].Add(entries[i].Value);
                return result;
            }
        }

        public List<string> CheckedSchedulesId
        {
            get
            {
                var ids = new List<string>();
                for (int i = 0; i < entries.Count; i++)
                    if (schedulesListBox.GetItemChecked(i)) ids.Add(entries[i].Value.Id.ToString());
                return ids;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // At least one schedule must stay checked.
            if (schedulesListBox.CheckedItems.Count > 0) DialogResult = DialogResult.OK;
        }
    }
}
