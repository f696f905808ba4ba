/*
 * Dialog where the user picks a network, a schedule, a date and a version index, then answers the
 * report engine through IReportParams. Load fills the network list, and a network change fills the
 * schedule list and enables acceptance. After OK, GetValue fetches the schedule's position
 * attributes and their base positions, counts released and not-released ones dated on the picked
 * day, and caches the results until the next OK. GetTable repeats the same fetch and builds an XML
 * document with one item per position on that day.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using MediaPlanner.Reports;
using System.Collections.Generic;
using System.Security;

namespace MediaPlanner.Reports
{
	public class TechnicalReportForm : Form, IReportParams 
	{
		/********** Technical report contructors **********/
		
		private MediaPlannerControl component  = null;
		/// <summary>
		/// True once GetValue has filled the cached fields below; acceptButton_Click clears it so
		/// the next GetValue reads the controls again.
		/// </summary>
		private bool chashed = false;
		private int total_released;
        private int total_not_released;
        private DateTime nowDate;
        private MediaPlanner.ObjectModel.Schedule selectedSchedule;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ComboBox schedulesComboBox;
		private System.Windows.Forms.Label frequencyLabel;
		private System.Windows.Forms.Button acceptButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DateTimePicker datePicker;
		private System.Windows.Forms.ComboBox networksСomboBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.ComboBox showVersions;
		private System.Windows.Forms.Label label4;
		
		public TechnicalReportForm(MediaPlannerControl component): base()
		{
			this.InitializeComponent();
			this.component = component;
            // Index 0 and 1 of this list are passed as the version argument to GetPositions, so
            // the order of these two Add calls matters.
            showVersions.Items.Add(MediaPlanner.Properties.Resources.Str_ManagerVersion);
            showVersions.Items.Add(MediaPlanner.Properties.Resources.Str_TrafficManagerVersion);
        }

		private void TechnicalReportForm_Load(object sender, EventArgs e)
		{
            List<MediaPlanner.ObjectModel.Network> networks = this.component.DataAccessor.GetNetworks();
			networksСomboBox.DataSource		= networks;
			networksСomboBox.ValueMember	= "Id";
			networksСomboBox.DisplayMember	= "Name";
            showVersions.SelectedIndex = 0;
            // OnNetworkChanged may already have set this from the schedule count; the AND keeps
            // that value but forces the button off when GetNetworks returns null or no networks.
            acceptButton.Enabled = acceptButton.Enabled && networks != null && networks.Count > 0;
		}

		private void acceptButton_Click(object sender, EventArgs e)
		{
			// Clears the cache so GetValue recomputes from the selections made before this OK.
			chashed = false;
			this.DialogResult = DialogResult.OK;
		}
		
		/********** IReportParams members **********/

		public bool IsDevided
		{
			get 
			{
				return false;
			}
		}

		public void UpdateWindowParams(Report report)
		{

		}
		
		/// <summary>
		/// Returns one report field by key; unknown keys, and "schedule" with no selected schedule,
		/// give null.
		/// </summary>
		public string GetValue(string key)
		{
			// The first call after OK does all the data access; later calls only read the cached
			// fields.
			if (!chashed)
			{
                this.selectedSchedule = (MediaPlanner.ObjectModel.Schedule)schedulesComboBox.SelectedItem;
                this.nowDate = datePicker.Value;

                // The version argument is the selected index of showVersions, which Load sets to
                // 0.
                List<MediaPlanner.ObjectModel.PositionAttribute> positionAttributes = component.DataAccessor.GetPositions(selectedSchedule.Id, showVersions.SelectedIndex);
                List<string> positionIds = new List<string> (); 
                foreach (var positionAttr in positionAttributes)
                    positionIds.Add(positionAttr.PositionId.ToString());
                {
                    // Base positions are fetched in one call with the ids joined by commas; for
                    // example, ids 4, 9 and 15 become "4,9,15".
                    List<MediaPlanner.ObjectModel.Position> basePositions = component.DataAccessor.GetBasePositions(
                        string.Join(",", positionIds.ToArray()));

                    total_released = 0;
                    total_not_released = 0;

                    foreach (var positionAttr in positionAttributes) {
                        MediaPlanner.ObjectModel.Position basePos = basePositions.Find(pos => 
                            pos.Id == positionAttr.PositionId);

                        // Only the calendar date is compared, so the time part of either value
                        // does not matter. Example: four attributes on the day with Released true,
                        // false and null, plus one true on another day, give 1 released and 1 not
                        // released; the null one is counted in neither.
                        if (basePos != null && basePos.Date.Day == this.nowDate.Day && 
                            basePos.Date.Month == this.nowDate.Month && basePos.Date.Year == this.nowDate.Year && 
                            positionAttr.Released != null)
                            if (positionAttr.Released.Value)
                                ++total_released;
                            else
                                ++total_not_released;
                    }
                    chashed = true;
                }
            }
			switch (key)
			{
				case "analys-date": 
				    return nowDate.ToShortDateString();

                case "schedule":
                    if (this.selectedSchedule != null)
                        return this.selectedSchedule.Name;
                    break;
				
                case "total-released": 
				    return total_released.ToString();

                case "total-not-released": 
				    return total_not_released.ToString();

			}
			
			return null;
		}

		/// <summary>
		/// Builds the table apart from GetValue's cache, always reading the current control values;
		/// the result has a single entry keyed by the empty string.
		/// </summary>
		public Dictionary<string, System.Xml.XmlDocument> GetTable()
		{

            DateTime nowDate = datePicker.Value;
            
            int total_released = 0;
            int total_not_released = 0;

            MediaPlanner.ObjectModel.Schedule selectedSchedule = (MediaPlanner.ObjectModel.Schedule)schedulesComboBox.SelectedItem;
            // With no schedule selected, the entry's document is null.
            if (selectedSchedule == null)
                return new Dictionary<string, XmlDocument> { { string.Empty, null } };

            List<MediaPlanner.ObjectModel.PositionAttribute> positionAttributes = component.DataAccessor.GetPositions(selectedSchedule.Id, showVersions.SelectedIndex);
                List<string> positionIds = new List<string> (); 
                foreach (var positionAttr in positionAttributes)
                    positionIds.Add(positionAttr.PositionId.ToString());
            List<MediaPlanner.ObjectModel.Position> basePositions = component.DataAccessor.GetBasePositions(
                string.Join(",", positionIds.ToArray()));

            XmlDocument report = null;

            if (selectedSchedule != null)
            {
                report = new XmlDocument();
                // The root and each item element are created in the report-template namespace
                // given here, while report-data is created with an empty namespace string.
                XmlNode root = report.CreateNode(XmlNodeType.Element, "tractt:tract-data", "urn:www.tract.ru:solrovan2:report-template");
                report.AppendChild(root);

                XmlNode reportdata = report.CreateNode(XmlNodeType.Element, "tractt:report-data", string.Empty);
                root.AppendChild(reportdata);

                foreach (var positionAttr in positionAttributes) {
                    MediaPlanner.ObjectModel.Position basePos = basePositions.Find(pos => 
                        pos.Id == positionAttr.PositionId);

                    // Same calendar-date filter as GetValue, but every matching position gets a
                    // row, including those with Released unset.
                    if (basePos != null && basePos.Date.Day == nowDate.Day && 
                        basePos.Date.Month == nowDate.Month && basePos.Date.Year == nowDate.Year) {
                        
                        if (positionAttr.Released != null)
                            if (positionAttr.Released.Value)
                                ++total_released;
                            else 
                                ++total_not_released;
                                   
                        XmlNode columnLine = report.CreateNode(XmlNodeType.Element, "item", "urn:www.tract.ru:solrovan2:report-template");
                        columnLine.AppendChild(ReportHelper.CreateColumn(report, "date", (positionAttr.ReleaseDate == null) ? string.Empty : 
                            positionAttr.ReleaseDate.Value.ToShortDateString() + " " + positionAttr.ReleaseDate.Value.ToShortTimeString()));

                        String spotText = "";
                        // Uses the first phonogram of the position's media plan whose PlanNumber
                        // matches the position; if that phonogram has a replacement spot for the
                        // selected schedule, the replacement's text is used instead. With no match
                        // the roll column is empty.
                        foreach (MediaPlanner.ObjectModel.Phonogram p in basePos.MediaPlan.Phonograms) {
                            if (p.PlanNumber == basePos.PlanNumber) {
                                MediaPlanner.ObjectModel.ReplacementSpot spot = 
                                    p.SubstSpots.Find(replSpot => replSpot.ScheduleId == selectedSchedule.Id);
                                MediaPlanner.ObjectModel.Phonogram s = spot != null ? spot.Spot : p;
                                spotText = s.Text;
                                break;
                            }
                        }
                        // Escapes XML special characters such as < and & in the spot text.
                        columnLine.AppendChild(ReportHelper.CreateColumn(report, "roll", SecurityElement.Escape(spotText)));
                        // Writes the literal text null when the value is unset, otherwise the
                        // bool's text.
                        columnLine.AppendChild(ReportHelper.CreateColumn(report, "released", (positionAttr.Released == null) ? "null" : positionAttr.Released.ToString()));
                        columnLine.AppendChild(ReportHelper.CreateColumn(report, "releasedDate", (positionAttr.ReleaseDate == null) ? string.Empty : 
                            positionAttr.ReleaseDate.Value.ToShortDateString() + " " + positionAttr.ReleaseDate.Value.ToShortTimeString()));
                        reportdata.AppendChild(columnLine);
                    }
                }
            }

			return new Dictionary<string, XmlDocument>
			{ 
				{ string.Empty, report } 
			};
		}

		/// <summary>
		/// The form's caption serves as the report name.
		/// </summary>
		public string ReportName
		{
			get
			{
				return this.Text;
			}
		}
		
        /// <summary>
        /// Reloads schedules for the newly selected network; the accept button and the schedule
        /// list are enabled only when that network has at least one schedule.
        /// </summary>
        void OnNetworkChanged(object sender, EventArgs e)
		{
            MediaPlanner.ObjectModel.Network network = (MediaPlanner.ObjectModel.Network)networksСomboBox.SelectedItem;
            if (network == null)
				return;

            List<MediaPlanner.ObjectModel.Schedule> schedules = this.component.DataAccessor.GetSchedulesByNetwork(network);
			acceptButton.Enabled = schedulesComboBox.Enabled = schedules.Count > 0;

            schedulesComboBox.DataSource = schedules;
			schedulesComboBox.ValueMember = "Id";
			schedulesComboBox.DisplayMember = "Name";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TechnicalReportForm));
			this.schedulesComboBox = new System.Windows.Forms.ComboBox();
			this.frequencyLabel = new System.Windows.Forms.Label();
			this.acceptButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.datePicker = new System.Windows.Forms.DateTimePicker();
			this.networksСomboBox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.showVersions = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// schedulesComboBox
			// 
			resources.ApplyResources(this.schedulesComboBox, "schedulesComboBox");
			this.schedulesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.schedulesComboBox.FormattingEnabled = true;
			this.schedulesComboBox.Name = "schedulesComboBox";
			// 
			// frequencyLabel
			// 
			resources.ApplyResources(this.frequencyLabel, "frequencyLabel");
			this.frequencyLabel.Name = "frequencyLabel";
			// 
			// acceptButton
			// 
			resources.ApplyResources(this.acceptButton, "acceptButton");
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.UseVisualStyleBackColor = true;
			this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// datePicker
			// 
			resources.ApplyResources(this.datePicker, "datePicker");
			this.datePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.datePicker.Name = "datePicker";
			// 
			// networksСomboBox
			// 
			resources.ApplyResources(this.networksСomboBox, "networksСomboBox");
			this.networksСomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.networksСomboBox.FormattingEnabled = true;
			this.networksСomboBox.Name = "networksСomboBox";
			this.networksСomboBox.SelectedIndexChanged += new System.EventHandler(this.OnNetworkChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// CancelBtn
			// 
			resources.ApplyResources(this.CancelBtn, "CancelBtn");
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.UseVisualStyleBackColor = true;
			// 
			// showVersions
			// 
			resources.ApplyResources(this.showVersions, "showVersions");
			this.showVersions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.showVersions.FormattingEnabled = true;
			this.showVersions.Name = "showVersions";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// TechnicalReportForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.showVersions);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.networksСomboBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.datePicker);
			this.Controls.Add(this.acceptButton);
			this.Controls.Add(this.schedulesComboBox);
			this.Controls.Add(this.frequencyLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TechnicalReportForm";
			this.Load += new System.EventHandler(this.TechnicalReportForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Explicit interface member that shows this form modally and returns its result: OK from
		/// the accept button or Cancel from CancelBtn.
		/// </summary>
		DialogResult IReportParams.ShowDialog()
		{
			return ShowDialog();
		}
		
	}
}
