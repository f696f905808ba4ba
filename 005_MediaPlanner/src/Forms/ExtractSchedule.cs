using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Checks schedules of a media plan for extraction, transformation or a new schedule set.
    /// With a list of schedules it offers that list and checks the ones the plan already has;
    /// without one it offers the plan's own schedules. In single-select mode a check clears the others.
    /// </summary>
    public partial class ExtractSchedule : Form
    {
        private bool multiSelect = true;

        public ExtractSchedule(MediaPlan mediaPlan) : this(mediaPlan, null) { }

        public ExtractSchedule(MediaPlan mediaPlan, List<Schedule> schedules)
        {
            InitializeComponent();
            if (schedules == null)
            {
                foreach (var pair in mediaPlan.ScheduleItems)
                    foreach (Schedule schedule in pair.Value)
                        if (schedule.Id != -1) schedulesListBox.Items.Add(schedule, false);
            }
            else
            {
                foreach (Schedule schedule in schedules)
                    schedulesListBox.Items.Add(schedule, mediaPlan.ScheduleExists(schedule.Id));
            }
        }

        public void SetMultiSelectItems(bool multiSelect)
        {
            this.multiSelect = multiSelect;
        }

        public void SetTitleAndButton(string title, string buttonText)
        {
            Text = title;
            okButton.Text = buttonText;
        }

        public List<string> CheckedSchedulesId
        {
            get
            {
                var ids = new List<string>();
                foreach (Schedule schedule in schedulesListBox.CheckedItems) ids.Add(schedule.Id.ToString());
                return ids;
            }
        }

        private void schedulesListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (multiSelect || e.NewValue != CheckState.Checked) return;
            for (int i = 0; i < schedulesListBox.Items.Count; i++)
                if (i != e.Index && schedulesListBox.GetItemChecked(i)) schedulesListBox.SetItemChecked(i, false);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (schedulesListBox.CheckedItems.Count > 0) DialogResult = DialogResult.OK;
        }
    }
}
