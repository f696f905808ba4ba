using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
	partial class TarificationControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TarificationControl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.TariffTypesList = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.setTariffPropertyButton = new System.Windows.Forms.Button();
            this.baseCostsGrid = new System.Windows.Forms.DataGridView();
            this.baseCostTimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.removeDayButton = new System.Windows.Forms.Button();
            this.addDayButton = new System.Windows.Forms.Button();
            this.gridSelectionMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.eP = new System.Windows.Forms.ErrorProvider(this.components);
            this.tarifPerSecondsPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.defaultSpotDurationEdit = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.baseCostsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.eP)).BeginInit();
            this.tarifPerSecondsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TariffTypesList
            // 
            this.TariffTypesList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TariffTypesList.FormattingEnabled = true;
            resources.ApplyResources(this.TariffTypesList, "TariffTypesList");
            this.TariffTypesList.Name = "TariffTypesList";
            this.TariffTypesList.SelectedIndexChanged += new System.EventHandler(this.OnTariffTypeIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // setTariffPropertyButton
            // 
            resources.ApplyResources(this.setTariffPropertyButton, "setTariffPropertyButton");
            this.setTariffPropertyButton.Name = "setTariffPropertyButton";
            this.setTariffPropertyButton.UseVisualStyleBackColor = true;
            this.setTariffPropertyButton.Click += new System.EventHandler(this.setTariffPropertyButton_Click);
            // 
            // baseCostsGrid
            // 
            this.baseCostsGrid.AllowUserToAddRows = false;
            this.baseCostsGrid.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.baseCostsGrid, "baseCostsGrid");
            this.baseCostsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.baseCostsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.baseCostsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.baseCostTimeColumn});
            this.baseCostsGrid.Name = "baseCostsGrid";
            this.baseCostsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.baseCostsGrid.VirtualMode = true;
            this.baseCostsGrid.CellContextMenuStripNeeded += new System.Windows.Forms.DataGridViewCellContextMenuStripNeededEventHandler(this.baseCostsGrid_CellContextMenuStripNeeded);
            this.baseCostsGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.baseCostsGrid_CellValueNeeded);
            this.baseCostsGrid.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.baseCostsGrid_CellValuePushed);
            this.baseCostsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.baseCostsGrid_CellValueChanged);
            this.baseCostsGrid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.baseCostsGrid_CellValidating);
            this.baseCostsGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.baseCostsGrid_DataError);
            // 
            // baseCostTimeColumn
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.baseCostTimeColumn.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.baseCostTimeColumn, "baseCostTimeColumn");
            this.baseCostTimeColumn.Name = "baseCostTimeColumn";
            this.baseCostTimeColumn.ReadOnly = true;
            // 
            // removeDayButton
            // 
            resources.ApplyResources(this.removeDayButton, "removeDayButton");
            this.removeDayButton.Name = "removeDayButton";
            this.removeDayButton.UseVisualStyleBackColor = true;
            this.removeDayButton.Click += new System.EventHandler(this.removeDayButton_Click);
            // 
            // addDayButton
            // 
            resources.ApplyResources(this.addDayButton, "addDayButton");
            this.addDayButton.Name = "addDayButton";
            this.addDayButton.UseVisualStyleBackColor = true;
            this.addDayButton.Click += new System.EventHandler(this.addDayButton_Click);
            // 
            // gridSelectionMenuStrip
            // 
            this.gridSelectionMenuStrip.Name = "gridSelectionMenuStrip";
            resources.ApplyResources(this.gridSelectionMenuStrip, "gridSelectionMenuStrip");
            // 
            // eP
            // 
            this.eP.ContainerControl = this;
            // 
            // tarifPerSecondsPanel
            // 
            resources.ApplyResources(this.tarifPerSecondsPanel, "tarifPerSecondsPanel");
            this.tarifPerSecondsPanel.Controls.Add(this.defaultSpotDurationEdit);
            this.tarifPerSecondsPanel.Controls.Add(this.label1);
            this.tarifPerSecondsPanel.Name = "tarifPerSecondsPanel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // defaultSpotDurationEdit
            // 
            resources.ApplyResources(this.defaultSpotDurationEdit, "defaultSpotDurationEdit");
            this.defaultSpotDurationEdit.Name = "defaultSpotDurationEdit";
            // 
            // TarificationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tarifPerSecondsPanel);
            this.Controls.Add(this.TariffTypesList);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.setTariffPropertyButton);
            this.Controls.Add(this.baseCostsGrid);
            this.Controls.Add(this.removeDayButton);
            this.Controls.Add(this.addDayButton);
            this.Name = "TarificationControl";
            ((System.ComponentModel.ISupportInitialize)(this.baseCostsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.eP)).EndInit();
            this.tarifPerSecondsPanel.ResumeLayout(false);
            this.tarifPerSecondsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.ComboBox TariffTypesList;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button setTariffPropertyButton;
        private System.Windows.Forms.DataGridView baseCostsGrid;
        private System.Windows.Forms.Button removeDayButton;
        private System.Windows.Forms.Button addDayButton;
        private System.Windows.Forms.ContextMenuStrip gridSelectionMenuStrip;
        private System.Windows.Forms.DataGridViewTextBoxColumn baseCostTimeColumn;
        private System.Windows.Forms.ErrorProvider eP;
        private System.Windows.Forms.Panel tarifPerSecondsPanel;
        private System.Windows.Forms.TextBox defaultSpotDurationEdit;
        private System.Windows.Forms.Label label1;
	}
}
