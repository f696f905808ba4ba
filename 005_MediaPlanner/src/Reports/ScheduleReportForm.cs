/*
 * Builds the broadcast grid report: one XML row per grid block per day, with the block's length,
 * its occupied and free time and its spot texts. By default the data comes from the chosen
 * network's grid, filtered by the chosen schedule. After SeletedMediaGridView it comes from that
 * view's grid instead, filtered by the view's media plan. Cell writing through Add is shared with
 * ExtendedReport.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using MediaPlanner.ObjectModel;
using storm.controls.planningGrid;

namespace MediaPlanner.Reports
{
    /// <summary>
    /// Parameters and data of the broadcast grid report: every block of a schedule's grid over a
    /// period with its length, occupied time and spots. Opened from a media plan it lists only
    /// that plan's spots in the plan's grid.
    /// </summary>
    public partial class ScheduleReportForm : Form, IReportParams
    {
        private const string Ns = "urn:www.tract.ru:solrovan2:report-template";
        private readonly MediaPlannerControl component;
        /// <summary>
        /// This stays null unless SeletedMediaGridView was called. Once set, GetTable reads this
        /// view's grid instead of the network's and filters by the view's plan instead of the
        /// schedule.
        /// </summary>
        private MediaGridView mediaGridView;

        public ScheduleReportForm(MediaPlannerControl component)
        {
            InitializeComponent();
            this.component = component;
            networkComboBox.DataSource = component.DataAccessor.GetNetworks();
        }

        public BlockOccupationType BlockOccupationType { get; set; }

        public Schedule SelectedSchedule
        {
            get { return scheduleComboBox.SelectedItem as Schedule; }
            set
            {
                // A null schedule leaves the current selection unchanged.
                if (value == null) return;
                Network network = component.DataAccessor.GetNetworkBySchedule(value);
                // The network is selected first so that its change handler can load that network's
                // schedules before the schedule is looked up by id. If no network is found, the
                // schedule is looked up in the current list.
                if (network != null) Forms.AdvertisingScheduleChangeForm.SelectById(networkComboBox, network.Id);
                Forms.AdvertisingScheduleChangeForm.SelectById(scheduleComboBox, value.Id);
            }
        }

        public void SelectPeriod(DateTime begin, DateTime end)
        {
            beginPicker.Value = begin;
            endPicker.Value = end;
        }

        public void SeletedMediaGridView(MediaGridView view, DateTime begin, DateTime end)
        {
            mediaGridView = view;
            SelectPeriod(begin, end);
            if (view.MediaPlan != null) SelectedSchedule = view.MediaPlan.Schedule;
            // Blocks with no spot of the plan are skipped by default.
            onlyFilledCheckBox.Checked = true;
        }

        private void networkComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var network = networkComboBox.SelectedItem as Network;
            // With no network the schedule list is cleared, so SelectedSchedule is null and no
            // schedule filter applies.
            scheduleComboBox.DataSource = network == null ? null : component.DataAccessor.GetSchedulesByNetwork(network);
        }

        public bool IsDevided { get { return false; } }

        public string ReportName
        {
            // The name is the schedule name, or the window title when no schedule is selected,
            // followed by both dates in yyyyMMdd form.
            get { return string.Format("{0}_{1:yyyyMMdd}_{2:yyyyMMdd}", SelectedSchedule != null ? SelectedSchedule.Name : Text, beginPicker.Value, endPicker.Value); }
        }

        public void UpdateWindowParams(Report report) { }

        public string GetValue(string key)
        {
            switch (key)
            {
                case "network": return networkComboBox.Text;
                case "schedule": return SelectedSchedule != null ? SelectedSchedule.Name : string.Empty;
                case "from-date": return beginPicker.Value.ToShortDateString();
                case "to-date": return endPicker.Value.ToShortDateString();
                // This is empty unless the form was opened for a view that has a media plan.
                case "media-plan": return mediaGridView != null && mediaGridView.MediaPlan != null ? mediaGridView.MediaPlan.Name : string.Empty;
            }
            return null;
        }

        public Dictionary<string, XmlDocument> GetTable()
        {
            var doc = new XmlDocument();
            // Unlike ExtendedReport, no header element is written; only report-data sits under the
            // root.
            XmlElement root = doc.CreateElement("tractt", "tract-data", Ns);
            doc.AppendChild(root);
            XmlElement data = doc.CreateElement("tractt", "report-data", Ns);
            root.AppendChild(data);
            var network = networkComboBox.SelectedItem as Network;
            Schedule schedule = SelectedSchedule;
            MediaPlan plan = mediaGridView != null ? mediaGridView.MediaPlan : null;
            // With no view and no network, grid is null, so the day loop never runs and
            // report-data stays empty.
            MediaGrid grid = mediaGridView != null ? mediaGridView.MediaGrid : network != null ? component.GetMediaGrid(network) : null;
            for (DateTime day = beginPicker.Value.Date; grid != null && day <= endPicker.Value.Date; day = day.AddDays(1))
                using (GridBlockList blocks = grid[day])
                    foreach (GridBlock block in blocks)
                    {
                        var spots = new List<string>();
                        int occupied = 0;
                        foreach (ReferenceSet<Phonogram>.ReferenceItem item in block.Phonograms)
                        {
                            Phonogram spot = item.Value;
                            // With a plan, only spots of that exact plan object are kept.
                            // Otherwise, spots whose plan lacks the chosen schedule are dropped,
                            // while spots with no plan are kept.
                            if (spot == null || (plan != null ? spot.MediaPlan != plan : schedule != null && spot.MediaPlan != null && !spot.MediaPlan.ScheduleExists(schedule.Id)))
                                continue;
                            spots.Add(spot.Text);
                            // Spot durations are scaled by 1000 to match the scale of
                            // block.Duration.
                            occupied += spot.Duration * 1000;
                        }
                        if (onlyFilledCheckBox.Checked && spots.Count == 0) continue;
                        XmlElement row = doc.CreateElement("item", Ns);
                        Add(row, "date", day.ToShortDateString());
                        Add(row, "time", block.DateTime.ToShortTimeString());
                        Add(row, "block", block.Name);
                        // Each value is divided back by 1000 with integer truncation. For a block
                        // of 60000 with spots of 20 and 15, the row shows duration 60, occupied 35
                        // and free 25. Spots of 30 and 40 give occupied 70, and free is clamped to
                        // 0.
                        Add(row, "duration", (block.Duration / 1000).ToString());
                        Add(row, "occupied", (occupied / 1000).ToString());
                        Add(row, "free", Math.Max(0, (block.Duration - occupied) / 1000).ToString());
                        Add(row, "spots", string.Join("; ", spots.ToArray()));
                        data.AppendChild(row);
                    }
            return new Dictionary<string, XmlDocument> { { string.Empty, doc } };
        }

        internal static void Add(XmlElement row, string name, string value)
        {
            XmlElement cell = row.OwnerDocument.CreateElement(name, Ns);
            // A null value becomes an empty cell, so every requested cell is always written.
            cell.InnerText = value ?? string.Empty;
            row.AppendChild(cell);
        }
    }
}
