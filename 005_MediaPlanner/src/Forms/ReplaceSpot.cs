/*
 * Edits a spot's ReplacementSpot entry for one schedule. The constructor lists the other spots
 * returned for the spot's contractor and shows the stored choice. OK writes the choice back into
 * the spot's SubstSpots, creating the entry if that schedule has none.
 */
using System;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// For one schedule of a multi-local plan, chooses whether a spot goes on air as it is
    /// (federal) or is replaced by a local spot of the same contractor (its ReplacementSpot).
    /// </summary>
    public partial class ReplaceSpot : Form
    {
        private readonly Phonogram spot;
        private readonly Schedule schedule;

        public ReplaceSpot(MediaPlannerControl component, Phonogram spot, Schedule schedule)
        {
            InitializeComponent();
            this.spot = spot;
            this.schedule = schedule;
            spotLabel.Text = string.Format("Ролик: {0}\nРасписание: {1}", spot.Text, schedule != null ? schedule.Name : string.Empty);
            ReplacementSpot current = Find();
            // A missing contractor id is passed as -1; the spot itself is skipped so it is never
            // offered as its own replacement.
            foreach (Phonogram candidate in component.DataAccessor.GetPhonograms(spot.CovenanteeID ?? -1))
            {
                if (candidate.Id == spot.Id) continue;
                spotsListBox.Items.Add(candidate);
                if (current != null && current.Spot != null && current.Spot.Id == candidate.Id) spotsListBox.SelectedItem = candidate;
            }
            // Set after the loop because selecting the stored spot also checks the local option
            // through the list box handler; this restores the stored LocalSpotUsed value.
            localRadioButton.Checked = current != null && current.LocalSpotUsed;
            federalRadioButton.Checked = !localRadioButton.Checked;
        }

        private ReplacementSpot Find()
        {
            return schedule == null ? null : spot.SubstSpots.Find(r => r.ScheduleId == schedule.Id);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (schedule == null) return;
            var local = spotsListBox.SelectedItem as Phonogram;
            // Choosing local without picking a spot leaves the dialog open with no message.
            if (localRadioButton.Checked && local == null) return;
            ReplacementSpot replacement = Find();
            if (replacement == null)
            {
                replacement = new ReplacementSpot { ScheduleId = schedule.Id, SpotId = spot.Id, Spot = spot };
                spot.SubstSpots.Add(replacement);
            }
            replacement.LocalSpotUsed = localRadioButton.Checked;
            // A new entry starts out holding the federal spot itself; choosing federal keeps
            // whatever Spot the entry already has and only clears LocalSpotUsed.
            if (local != null && localRadioButton.Checked) replacement.Spot = local;
            DialogResult = DialogResult.OK;
        }
    }
}
