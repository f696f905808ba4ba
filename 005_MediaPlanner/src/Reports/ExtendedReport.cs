/*
 * Builds the data of the orders, placements and playlist period reports from a chosen network, an
 * optional schedule and a date range. Choosing a network reloads the schedule list, which always
 * starts with an extra "(все)" entry. GetTable writes one XML document: a header holding the
 * values GetValue gives, then item rows. For the orders report the rows come from the network's
 * media plans; for the other two they come from the network's media grid, read day by day. Cells
 * are written through ScheduleReportForm.Add, so both forms share one cell format and namespace.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Reports
{
    /// <summary>
    /// Parameters and data of the period reports of a network: orders (the media plans running
    /// in the period), placements (one row per placed spot, also the data of custom reports) and
    /// the playlist (one row per block with its spots in order).
    /// </summary>
    public partial class ExtendedReport : Form, IReportParams
    {
        /// <summary>
        /// The root elements carry the prefix "tractt"; rows and cells are created in the same
        /// namespace with no prefix.
        /// </summary>
        private const string Ns = "urn:www.tract.ru:solrovan2:report-template";
        private readonly MediaPlannerControl component;
        private readonly ReportTypes reportType;

        public ExtendedReport(MediaPlannerControl component, ReportTypes reportType)
        {
            InitializeComponent();
            this.component = component;
            this.reportType = reportType;
            // The report type's ToString becomes the window title, and the title also starts
            // ReportName.
            Text = reportType.ToString();
            beginPicker.Value = DateTime.Today;
            // The default period covers seven days, from today to six days ahead, with both ends
            // included.
            endPicker.Value = DateTime.Today.AddDays(6);
            networkComboBox.DataSource = component.DataAccessor.GetNetworks();
        }

        private void networkComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var network = networkComboBox.SelectedItem as Network;
            // Without a network the list holds only the inserted entry, so the schedule box is
            // never empty.
            var schedules = network == null ? new List<Schedule>() : component.DataAccessor.GetSchedulesByNetwork(network);
            // The "(все)" entry is a Schedule built here rather than loaded. GetTable drops a
            // selected schedule whose IsNew() is true, so picking this entry removes the schedule
            // filter.
            schedules.Insert(0, new Schedule { Name = "(все)" });
            scheduleComboBox.DataSource = schedules;
        }

        public bool IsDevided { get { return false; } }

        public string ReportName
        {
            get { return string.Format("{0}_{1}_{2:yyyyMMdd}_{3:yyyyMMdd}", Text, networkComboBox.Text, beginPicker.Value, endPicker.Value); }
        }

        public void UpdateWindowParams(Report report) { }

        public string GetValue(string key)
        {
            switch (key)
            {
                case "network": return networkComboBox.Text;
                case "from-date": return beginPicker.Value.ToShortDateString();
                case "to-date": return endPicker.Value.ToShortDateString();
            }
            // Unknown keys give null, which ScheduleReportForm.Add writes as an empty cell.
            return null;
        }

        public Dictionary<string, XmlDocument> GetTable()
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("tractt", "tract-data", Ns);
            doc.AppendChild(root);
            XmlElement header = doc.CreateElement("tractt", "header", Ns);
            root.AppendChild(header);
            foreach (string key in new[] { "network", "from-date", "to-date" })
                ScheduleReportForm.Add(header, key, GetValue(key));
            XmlElement data = doc.CreateElement("tractt", "report-data", Ns);
            root.AppendChild(data);
            var network = networkComboBox.SelectedItem as Network;
            var schedule = scheduleComboBox.SelectedItem as Schedule;
            if (schedule != null && schedule.IsNew()) schedule = null;
            DateTime begin = beginPicker.Value.Date, end = endPicker.Value.Date;
            // With no network the document still has its header, but report-data stays empty.
            if (network == null) return new Dictionary<string, XmlDocument> { { string.Empty, doc } };
            if (reportType == ReportTypes.OrdersForPeriod)
            {
                foreach (MediaPlan plan in schedule == null ? component.DataAccessor.GetMediaPlans(network) : component.DataAccessor.GetMediaPlans(network, schedule))
                {
                    // A plan is kept when its dates overlap the period at all. For a period of
                    // days 1 to 7, a plan on days 5 to 10 passes, while one ending before day 1
                    // does not.
                    if (plan.BeginDate > end || plan.EndDate < begin) continue;
                    XmlElement row = NewRow(data);
                    ScheduleReportForm.Add(row, "media-plan", plan.Name);
                    ScheduleReportForm.Add(row, "covenantee", plan.Covenantee != null ? plan.Covenantee.Name : string.Empty);
                    ScheduleReportForm.Add(row, "schedule", plan.Schedule != null ? plan.Schedule.Name : string.Empty);
                    ScheduleReportForm.Add(row, "status", plan.Status.ToString());
                    ScheduleReportForm.Add(row, "from-date", plan.BeginDate.ToShortDateString());
                    ScheduleReportForm.Add(row, "to-date", plan.EndDate.ToShortDateString());
                    // A missing cost is written as zero with two decimals, using the current
                    // culture's decimal separator.
                    ScheduleReportForm.Add(row, "cost", (plan.Cost ?? 0).ToString("F2"));
                }
                return new Dictionary<string, XmlDocument> { { string.Empty, doc } };
            }
            MediaGrid grid = component.GetMediaGrid(network);
            // Every day from begin to end inclusive is read from the grid, and if begin is after
            // end no rows are written. Each day's block list is disposed before the next day is
            // read.
            for (DateTime day = begin; day <= end; day = day.AddDays(1))
                using (GridBlockList blocks = grid[day])
                    foreach (GridBlock block in blocks)
                    {
                        var spots = new List<string>();
                        foreach (ReferenceSet<Phonogram>.ReferenceItem item in block.Phonograms)
                        {
                            Phonogram spot = item.Value;
                            // Empty references are skipped. With a schedule chosen, spots whose
                            // plan lacks that schedule are dropped, while spots with no plan are
                            // kept.
                            if (spot == null || schedule != null && spot.MediaPlan != null && !spot.MediaPlan.ScheduleExists(schedule.Id)) continue;
                            spots.Add(spot.Text);
                            // The playlist only gathers spot texts here; the placements report
                            // writes one row per spot.
                            if (reportType == ReportTypes.PlaylistForPeriod) continue;
                            XmlElement row = NewRow(data);
                            ScheduleReportForm.Add(row, "date", day.ToShortDateString());
                            ScheduleReportForm.Add(row, "time", block.DateTime.ToShortTimeString());
                            ScheduleReportForm.Add(row, "block", block.Name);
                            ScheduleReportForm.Add(row, "spot", spot.Text);
                            ScheduleReportForm.Add(row, "duration", spot.Duration.ToString());
                            ScheduleReportForm.Add(row, "media-plan", spot.MediaPlanName);
                            ScheduleReportForm.Add(row, "covenantee", spot.CovenanteeName);
                        }
                        // Only the playlist writes a block row, and only for a block with at least
                        // one kept spot. Its spots cell joins their texts with "; " in grid order.
                        if (reportType != ReportTypes.PlaylistForPeriod || spots.Count == 0) continue;
                        XmlElement blockRow = NewRow(data);
                        ScheduleReportForm.Add(blockRow, "date", day.ToShortDateString());
                        ScheduleReportForm.Add(blockRow, "time", block.DateTime.ToShortTimeString());
                        ScheduleReportForm.Add(blockRow, "block", block.Name);
                        ScheduleReportForm.Add(blockRow, "spots", string.Join("; ", spots.ToArray()));
                    }
            return new Dictionary<string, XmlDocument> { { string.Empty, doc } };
        }

        private static XmlElement NewRow(XmlElement data)
        {
            // Rows are "item" elements in the report namespace, appended to report-data in the
            // order they are created.
            XmlElement row = data.OwnerDocument.CreateElement("item", Ns);
            data.AppendChild(row);
            return row;
        }
    }
}
