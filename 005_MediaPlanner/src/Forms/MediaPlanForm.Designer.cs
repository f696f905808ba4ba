namespace MediaPlanner.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Timers;

    using storm.controls;
    using storm.controls.planningGrid;

    public partial class MediaPlanForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MediaPlanForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer4 = new System.Windows.Forms.SplitContainer();
            this.splitContainer5 = new System.Windows.Forms.SplitContainer();
            this.PositionLink = new System.Windows.Forms.Label();
            this.PositionLinkColorComboBox = new storm.controls.ColorComboBoxEx();
            this.SetEditModeButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.advertisingBlocksBtn = new System.Windows.Forms.ToolStripButton();
            this.newsBlocksBtn = new System.Windows.Forms.ToolStripButton();
            this.showBlocksBtn = new System.Windows.Forms.ToolStripButton();
            this.musicBlocksBtn = new System.Windows.Forms.ToolStripButton();
            this.untypedBlocksBtn = new System.Windows.Forms.ToolStripButton();
            this.onlyFilledRowsBtn = new System.Windows.Forms.ToolStripButton();
            this.onlyFilledColumnsBtn = new System.Windows.Forms.ToolStripButton();
            this.showAirButton = new System.Windows.Forms.ToolStripButton();
            this.freeStateRadioButton = new System.Windows.Forms.RadioButton();
            this.freeSecondsRadioButton = new System.Windows.Forms.RadioButton();
            this.occupiedSecondsRadioButton = new System.Windows.Forms.RadioButton();
            this.occupationCalcCheckBox = new System.Windows.Forms.RadioButton();
            this.planningGrid = new storm.controls.planningGrid.PlanningGrid();
            this.conflicts = new System.Windows.Forms.ListBox();
            this.verticalViewGrid = new VerticalViewGrid();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.spotsTabPage = new System.Windows.Forms.TabPage();
            this.trailersGrid = new storm.controls.DataGridViewEx();
            this.trailerNumberColumn = new storm.controls.DataGridViewTextBoxColumnEx();
            this.PlanIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.trailersDbId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PlaceWay = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CovenanteeColumn = new storm.controls.DataGridViewTextBoxColumnEx();
            this.trailerTypeColumn = new storm.controls.DataGridViewTextBoxColumnEx();
            this.trailerTextColumn = new storm.controls.DataGridViewTextBoxColumnEx();
            this.trailerLengthColumn = new storm.controls.DataGridViewTextBoxColumnEx();
            this.trailerPlannedDurationColumn = new storm.controls.DataGridViewTextBoxColumnEx();
            this.placementSpotsCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PlacementMethod = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mediaPlanColum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.externalPhsColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mediaPlanNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gridContextMenu1 = new GridContextMenu();
            this.trailersToolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.removeTrailerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.createSpotCopyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.changeSpotToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.trailerDurationTypeButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.plannedDurationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runtimeDurationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateSpotPositionToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.clockBouncePosMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.firstPosMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.secondPosMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.thirdPosMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lastPosMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.freePosMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeTrailerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.addTrailerBtn = new System.Windows.Forms.ToolStripDropDownButton();
            this.addTrailerMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.addTrailerMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.addTrailerMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.playTrailerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.trailersSource = new System.Windows.Forms.BindingSource(this.components);
            this.bonusCheckBox = new System.Windows.Forms.CheckBox();
            this.discountTabPage = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.discountsToolStrip = new System.Windows.Forms.ToolStrip();
            this.editDiscountsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.tariffScaleToolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.enableDiscountToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.discountsGrid = new storm.controls.DataGridViewEx();
            this.discountNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.discountValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.discountSelectedColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CombinationType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mediaplanIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.discountContextMenu = new GridContextMenu();
            this.discountsSource = new System.Windows.Forms.BindingSource(this.components);
            this.discountsGroupBox = new System.Windows.Forms.GroupBox();
            this.vatPanel = new System.Windows.Forms.Panel();
            this.withOutVatValueTextBox = new System.Windows.Forms.TextBox();
            this.withVatValueTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.payerLabel = new System.Windows.Forms.Label();
            this.payersList = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.bonusReleasesCostTextBox = new System.Windows.Forms.TextBox();
            this.paymentWay = new System.Windows.Forms.ComboBox();
            this.bonusReleasesCostLabel = new System.Windows.Forms.Label();
            this.bonusReleasesCountTextBox = new System.Windows.Forms.TextBox();
            this.bonusReleasesCountLabel = new System.Windows.Forms.Label();
            this.totalPhonogramsTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.totalCostWithoutDiscoutsTextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.costTextBox = new System.Windows.Forms.TextBox();
            this.currencyCheckBox = new System.Windows.Forms.CheckBox();
            this.costLabel = new System.Windows.Forms.Label();
            this.mediaplanNameTextBox = new System.Windows.Forms.TextBox();
            this.mediaplanNameLabel = new System.Windows.Forms.Label();
            this.changePeriodButton = new System.Windows.Forms.Button();
            this.endPeriodPicker = new System.Windows.Forms.DateTimePicker();
            this.endPeriodLabel = new System.Windows.Forms.Label();
            this.channelsComboBox = new System.Windows.Forms.ComboBox();
            this.frequencyLabel = new System.Windows.Forms.Label();
            this.beginPeriodLabel = new System.Windows.Forms.Label();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.applyButton = new System.Windows.Forms.Button();
            this.statusLabel = new System.Windows.Forms.Label();
            this.progressControl = new storm.controls.ProgressControl();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.beginPeriodPicker = new System.Windows.Forms.DateTimePicker();
            this.covenanteeName = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.showVersions = new System.Windows.Forms.ComboBox();
            this.versionSelectionPanel = new System.Windows.Forms.Panel();
            this.menuButton = new System.Windows.Forms.Button();
            this.mainMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mediaPlanMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editCommentMediaPlanMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeTariffScaleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.arrangePhonogramsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mediaPlanReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.airCertificateReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.label8 = new System.Windows.Forms.Label();
            this.schedulesComboBox = new System.Windows.Forms.ComboBox();
            this.commentLabel = new System.Windows.Forms.Label();
            this.commentEdit = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.warningProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label_managers = new System.Windows.Forms.Label();
            this.dataGridViewColumnSelector1 = new DataGridViewColumnSelector();
            this.tb_managers = new storm.controls.TextBoxWithButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).BeginInit();
            this.splitContainer4.Panel1.SuspendLayout();
            this.splitContainer4.Panel2.SuspendLayout();
            this.splitContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer5)).BeginInit();
            this.splitContainer5.Panel1.SuspendLayout();
            this.splitContainer5.Panel2.SuspendLayout();
            this.splitContainer5.SuspendLayout();
            this.panel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.spotsTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trailersGrid)).BeginInit();
            this.trailersToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trailersSource)).BeginInit();
            this.discountTabPage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.discountsToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.discountsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.discountsSource)).BeginInit();
            this.discountsGroupBox.SuspendLayout();
            this.vatPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.versionSelectionPanel.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer4);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.verticalViewGrid);
            // 
            // splitContainer4
            // 
            resources.ApplyResources(this.splitContainer4, "splitContainer4");
            this.splitContainer4.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer4.Name = "splitContainer4";
            // 
            // splitContainer4.Panel1
            // 
            this.splitContainer4.Panel1.Controls.Add(this.splitContainer5);
            // 
            // splitContainer4.Panel2
            // 
            this.splitContainer4.Panel2.Controls.Add(this.conflicts);
            // 
            // splitContainer5
            // 
            resources.ApplyResources(this.splitContainer5, "splitContainer5");
            this.splitContainer5.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer5.Name = "splitContainer5";
            // 
            // splitContainer5.Panel1
            // 
            this.splitContainer5.Panel1.Controls.Add(this.PositionLink);
            this.splitContainer5.Panel1.Controls.Add(this.PositionLinkColorComboBox);
            this.splitContainer5.Panel1.Controls.Add(this.SetEditModeButton);
            this.splitContainer5.Panel1.Controls.Add(this.panel1);
            this.splitContainer5.Panel1.Controls.Add(this.freeStateRadioButton);
            this.splitContainer5.Panel1.Controls.Add(this.freeSecondsRadioButton);
            this.splitContainer5.Panel1.Controls.Add(this.occupiedSecondsRadioButton);
            this.splitContainer5.Panel1.Controls.Add(this.occupationCalcCheckBox);
            // 
            // splitContainer5.Panel2
            // 
            this.splitContainer5.Panel2.Controls.Add(this.planningGrid);
            // 
            // PositionLink
            // 
            resources.ApplyResources(this.PositionLink, "PositionLink");
            this.PositionLink.Name = "PositionLink";
            // 
            // PositionLinkColorComboBox
            // 
            this.PositionLinkColorComboBox.Color = System.Drawing.Color.Empty;
            this.PositionLinkColorComboBox.DefaultColor = System.Drawing.Color.Empty;
            this.PositionLinkColorComboBox.DefaultColorRepr = System.Drawing.Color.Empty;
            resources.ApplyResources(this.PositionLinkColorComboBox, "PositionLinkColorComboBox");
            this.PositionLinkColorComboBox.Name = "PositionLinkColorComboBox";
            this.PositionLinkColorComboBox.SelectedIndex = -1;
            // 
            // SetEditModeButton
            // 
            this.SetEditModeButton.Image = global::MediaPlanner.Properties.Resources.edit_mp1;
            resources.ApplyResources(this.SetEditModeButton, "SetEditModeButton");
            this.SetEditModeButton.Name = "SetEditModeButton";
            this.toolTip.SetToolTip(this.SetEditModeButton, resources.GetString("SetEditModeButton.ToolTip"));
            this.SetEditModeButton.UseVisualStyleBackColor = true;
            this.SetEditModeButton.Click += new System.EventHandler(this.SetEditMobeButton_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.toolStrip1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.advertisingBlocksBtn,
            this.newsBlocksBtn,
            this.showBlocksBtn,
            this.musicBlocksBtn,
            this.untypedBlocksBtn,
            this.onlyFilledRowsBtn,
            this.onlyFilledColumnsBtn,
            this.showAirButton});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // advertisingBlocksBtn
            // 
            this.advertisingBlocksBtn.Checked = true;
            this.advertisingBlocksBtn.CheckOnClick = true;
            this.advertisingBlocksBtn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.advertisingBlocksBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.advertisingBlocksBtn.Image = global::MediaPlanner.Properties.Resources.advertisment_ru;
            resources.ApplyResources(this.advertisingBlocksBtn, "advertisingBlocksBtn");
            this.advertisingBlocksBtn.Name = "advertisingBlocksBtn";
            this.advertisingBlocksBtn.Click += new System.EventHandler(this.advertisingBlocksBtn_Click);
            // 
            // newsBlocksBtn
            // 
            this.newsBlocksBtn.Checked = true;
            this.newsBlocksBtn.CheckOnClick = true;
            this.newsBlocksBtn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.newsBlocksBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.newsBlocksBtn.Image = global::MediaPlanner.Properties.Resources.news_ru;
            resources.ApplyResources(this.newsBlocksBtn, "newsBlocksBtn");
            this.newsBlocksBtn.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.newsBlocksBtn.Name = "newsBlocksBtn";
            this.newsBlocksBtn.Click += new System.EventHandler(this.newsBlocksBtn_Click);
            // 
            // showBlocksBtn
            // 
            this.showBlocksBtn.Checked = true;
            this.showBlocksBtn.CheckOnClick = true;
            this.showBlocksBtn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showBlocksBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.showBlocksBtn.Image = global::MediaPlanner.Properties.Resources.blab_ru;
            resources.ApplyResources(this.showBlocksBtn, "showBlocksBtn");
            this.showBlocksBtn.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.showBlocksBtn.Name = "showBlocksBtn";
            this.showBlocksBtn.Click += new System.EventHandler(this.showBlocksBtn_Click);
            // 
            // musicBlocksBtn
            // 
            this.musicBlocksBtn.Checked = true;
            this.musicBlocksBtn.CheckOnClick = true;
            this.musicBlocksBtn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.musicBlocksBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.musicBlocksBtn.Image = global::MediaPlanner.Properties.Resources.music_ru;
            resources.ApplyResources(this.musicBlocksBtn, "musicBlocksBtn");
            this.musicBlocksBtn.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.musicBlocksBtn.Name = "musicBlocksBtn";
            this.musicBlocksBtn.Click += new System.EventHandler(this.musicBlocksBtn_Click);
            // 
            // untypedBlocksBtn
            // 
            this.untypedBlocksBtn.Checked = true;
            this.untypedBlocksBtn.CheckOnClick = true;
            this.untypedBlocksBtn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.untypedBlocksBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.untypedBlocksBtn, "untypedBlocksBtn");
            this.untypedBlocksBtn.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.untypedBlocksBtn.Name = "untypedBlocksBtn";
            this.untypedBlocksBtn.Click += new System.EventHandler(this.untypedBlocksBtn_Click);
            // 
            // onlyFilledRowsBtn
            // 
            this.onlyFilledRowsBtn.CheckOnClick = true;
            this.onlyFilledRowsBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.onlyFilledRowsBtn, "onlyFilledRowsBtn");
            this.onlyFilledRowsBtn.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.onlyFilledRowsBtn.Name = "onlyFilledRowsBtn";
            this.onlyFilledRowsBtn.Click += new System.EventHandler(this.onlyFilledRowsBtn_Click);
            // 
            // onlyFilledColumnsBtn
            // 
            this.onlyFilledColumnsBtn.CheckOnClick = true;
            this.onlyFilledColumnsBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.onlyFilledColumnsBtn, "onlyFilledColumnsBtn");
            this.onlyFilledColumnsBtn.Name = "onlyFilledColumnsBtn";
            this.onlyFilledColumnsBtn.Click += new System.EventHandler(this.onlyFilledColumnsBtn_Click);
            // 
            // showAirButton
            // 
            this.showAirButton.CheckOnClick = true;
            this.showAirButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.showAirButton, "showAirButton");
            this.showAirButton.Name = "showAirButton";
            this.showAirButton.CheckedChanged += new System.EventHandler(this.showAirButton_CheckedChanged);
            // 
            // freeStateRadioButton
            // 
            resources.ApplyResources(this.freeStateRadioButton, "freeStateRadioButton");
            this.freeStateRadioButton.Image = global::MediaPlanner.Properties.Resources.mediaplan_spots;
            this.freeStateRadioButton.Name = "freeStateRadioButton";
            this.toolTip.SetToolTip(this.freeStateRadioButton, resources.GetString("freeStateRadioButton.ToolTip"));
            this.freeStateRadioButton.UseVisualStyleBackColor = true;
            this.freeStateRadioButton.CheckedChanged += new System.EventHandler(this.freeStateRadioButton_CheckedChanged);
            // 
            // freeSecondsRadioButton
            // 
            resources.ApplyResources(this.freeSecondsRadioButton, "freeSecondsRadioButton");
            this.freeSecondsRadioButton.Image = global::MediaPlanner.Properties.Resources.show_seconds;
            this.freeSecondsRadioButton.Name = "freeSecondsRadioButton";
            this.toolTip.SetToolTip(this.freeSecondsRadioButton, resources.GetString("freeSecondsRadioButton.ToolTip"));
            this.freeSecondsRadioButton.UseVisualStyleBackColor = true;
            this.freeSecondsRadioButton.CheckedChanged += new System.EventHandler(this.freeSecondsRadioButton_CheckedChanged);
            // 
            // occupiedSecondsRadioButton
            // 
            resources.ApplyResources(this.occupiedSecondsRadioButton, "occupiedSecondsRadioButton");
            this.occupiedSecondsRadioButton.Image = global::MediaPlanner.Properties.Resources.show_filled_seconds;
            this.occupiedSecondsRadioButton.Name = "occupiedSecondsRadioButton";
            this.toolTip.SetToolTip(this.occupiedSecondsRadioButton, resources.GetString("occupiedSecondsRadioButton.ToolTip"));
            this.occupiedSecondsRadioButton.UseVisualStyleBackColor = true;
            this.occupiedSecondsRadioButton.CheckedChanged += new System.EventHandler(this.occupiedSecondsRadioButton_CheckedChanged);
            // 
            // occupationCalcCheckBox
            // 
            resources.ApplyResources(this.occupationCalcCheckBox, "occupationCalcCheckBox");
            this.occupationCalcCheckBox.Checked = true;
            this.occupationCalcCheckBox.Image = global::MediaPlanner.Properties.Resources.show_numbers;
            this.occupationCalcCheckBox.Name = "occupationCalcCheckBox";
            this.occupationCalcCheckBox.TabStop = true;
            this.toolTip.SetToolTip(this.occupationCalcCheckBox, resources.GetString("occupationCalcCheckBox.ToolTip"));
            this.occupationCalcCheckBox.UseVisualStyleBackColor = true;
            this.occupationCalcCheckBox.CheckedChanged += new System.EventHandler(this.occupationCalcCheckBox_CheckedChanged);
            // 
            // planningGrid
            // 
            this.planningGrid.AllowDrop = true;
            this.planningGrid.ClosedDayCellColor = System.Drawing.Color.Transparent;
            this.planningGrid.CommaColor = System.Drawing.Color.Transparent;
            this.planningGrid.ConflictColor = System.Drawing.Color.Transparent;
            this.planningGrid.DisabledCellColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.planningGrid, "planningGrid");
            this.planningGrid.EmptyCellColor = System.Drawing.Color.Transparent;
            this.planningGrid.FirstOccupiedColor = System.Drawing.Color.Transparent;
            this.planningGrid.FullCellColor = System.Drawing.Color.Transparent;
            this.planningGrid.FullCellOutlineColor = System.Drawing.Color.Transparent;
            this.planningGrid.LastOccupiedColor = System.Drawing.Color.Transparent;
            this.planningGrid.MediaPlan = null;
            this.planningGrid.Name = "planningGrid";
            this.planningGrid.PartialCellColor = System.Drawing.Color.Transparent;
            this.planningGrid.ReadOnly = false;
            this.planningGrid.SecondOccupiedColor = System.Drawing.Color.Transparent;
            this.planningGrid.ThirdOccupiedColor = System.Drawing.Color.Transparent;
            this.planningGrid.TrailerIndex = 0;
            this.planningGrid.VertScrollPos = 0;
            this.planningGrid.WeekendCellColor = System.Drawing.Color.Transparent;
            this.planningGrid.ShowingContextMenu += new System.EventHandler(this.planningGrid_ShowingContextMenu);
            this.planningGrid.ShowingSpotContextMenu += new System.EventHandler(this.planningGrid_ShowingSpotContextMenu);
            this.planningGrid.ActiveCellChanged += new System.EventHandler(this.planningGrid_ActiveCellChanged);
            this.planningGrid.PerformingMouseAction += new System.EventHandler<storm.controls.planningGrid.MouseActionEventArgs>(this.planningGrid_PerformingMouseAction);
            this.planningGrid.PerformingClickAction += new System.EventHandler<storm.controls.planningGrid.ClickActionEventArgs>(this.planningGrid_PerformingClickAction);
            this.planningGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.planningGrid_KeyDown);
            this.planningGrid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.planningGrid_KeyPress);
            this.planningGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.planningGrid_KeyUp);
            // 
            // conflicts
            // 
            this.conflicts.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.conflicts, "conflicts");
            this.conflicts.FormattingEnabled = true;
            this.conflicts.Name = "conflicts";
            // 
            // verticalViewGrid
            // 
            resources.ApplyResources(this.verticalViewGrid, "verticalViewGrid");
            this.verticalViewGrid.Name = "verticalViewGrid";
            this.verticalViewGrid.ReadOnlyState = false;
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.tabControl1);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.spotsTabPage);
            this.tabControl1.Controls.Add(this.discountTabPage);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // spotsTabPage
            // 
            this.spotsTabPage.Controls.Add(this.trailersGrid);
            this.spotsTabPage.Controls.Add(this.bonusCheckBox);
            this.spotsTabPage.Controls.Add(this.trailersToolStrip);
            resources.ApplyResources(this.spotsTabPage, "spotsTabPage");
            this.spotsTabPage.Name = "spotsTabPage";
            this.spotsTabPage.UseVisualStyleBackColor = true;
            // 
            // trailersGrid
            // 
            this.trailersGrid.AllowUserToAddRows = false;
            this.trailersGrid.AllowUserToDeleteRows = false;
            this.trailersGrid.AllowUserToOrderColumns = true;
            resources.ApplyResources(this.trailersGrid, "trailersGrid");
            this.trailersGrid.AutoGenerateColumns = false;
            this.trailersGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.trailersGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.trailersGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.trailerNumberColumn,
            this.PlanIdentifier,
            this.trailersDbId,
            this.PlaceWay,
            this.CovenanteeColumn,
            this.trailerTypeColumn,
            this.trailerTextColumn,
            this.trailerLengthColumn,
            this.trailerPlannedDurationColumn,
            this.placementSpotsCount,
            this.PlacementMethod,
            this.mediaPlanColum,
            this.externalPhsColumn,
            this.mediaPlanNameColumn});
            this.trailersGrid.ContextMenuStrip = this.gridContextMenu1;
            this.trailersGrid.DataSource = this.trailersSource;
            this.trailersGrid.MultiSelect = false;
            this.trailersGrid.Name = "trailersGrid";
            this.trailersGrid.RowTemplate.Height = 24;
            this.trailersGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.trailersGrid.VirtualMode = true;
            this.trailersGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.trailersGrid_CellDoubleClick);
            this.trailersGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.trailersGrid_CellFormatting);
            this.trailersGrid.SelectionChanged += new System.EventHandler(this.trailersGrid_SelectionChanged);
            // 
            // trailerNumberColumn
            // 
            this.trailerNumberColumn.DataPropertyName = "PlanNumber";
            this.trailerNumberColumn.FillWeight = 101.5228F;
            resources.ApplyResources(this.trailerNumberColumn, "trailerNumberColumn");
            this.trailerNumberColumn.Name = "trailerNumberColumn";
            this.trailerNumberColumn.ReadOnly = true;
            this.trailerNumberColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.trailerNumberColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // PlanIdentifier
            // 
            this.PlanIdentifier.DataPropertyName = "PlanIdentifier";
            resources.ApplyResources(this.PlanIdentifier, "PlanIdentifier");
            this.PlanIdentifier.Name = "PlanIdentifier";
            this.PlanIdentifier.ReadOnly = true;
            // 
            // trailersDbId
            // 
            this.trailersDbId.DataPropertyName = "DDB_ID";
            resources.ApplyResources(this.trailersDbId, "trailersDbId");
            this.trailersDbId.Name = "trailersDbId";
            this.trailersDbId.ReadOnly = true;
            // 
            // PlaceWay
            // 
            this.PlaceWay.DataPropertyName = "MultilocalPlaceName";
            resources.ApplyResources(this.PlaceWay, "PlaceWay");
            this.PlaceWay.Name = "PlaceWay";
            // 
            // CovenanteeColumn
            // 
            this.CovenanteeColumn.DataPropertyName = "CovenanteeName";
            resources.ApplyResources(this.CovenanteeColumn, "CovenanteeColumn");
            this.CovenanteeColumn.Name = "CovenanteeColumn";
            this.CovenanteeColumn.ReadOnly = true;
            this.CovenanteeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.CovenanteeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // trailerTypeColumn
            // 
            this.trailerTypeColumn.DataPropertyName = "Type";
            this.trailerTypeColumn.FillWeight = 99.49239F;
            resources.ApplyResources(this.trailerTypeColumn, "trailerTypeColumn");
            this.trailerTypeColumn.Name = "trailerTypeColumn";
            this.trailerTypeColumn.ReadOnly = true;
            this.trailerTypeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.trailerTypeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // trailerTextColumn
            // 
            this.trailerTextColumn.DataPropertyName = "Text";
            this.trailerTextColumn.FillWeight = 99.49239F;
            resources.ApplyResources(this.trailerTextColumn, "trailerTextColumn");
            this.trailerTextColumn.Name = "trailerTextColumn";
            this.trailerTextColumn.ReadOnly = true;
            this.trailerTextColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.trailerTextColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // trailerLengthColumn
            // 
            this.trailerLengthColumn.DataPropertyName = "Duration";
            this.trailerLengthColumn.FillWeight = 99.49239F;
            resources.ApplyResources(this.trailerLengthColumn, "trailerLengthColumn");
            this.trailerLengthColumn.Name = "trailerLengthColumn";
            this.trailerLengthColumn.ReadOnly = true;
            this.trailerLengthColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.trailerLengthColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // trailerPlannedDurationColumn
            // 
            this.trailerPlannedDurationColumn.DataPropertyName = "PlannedDuration";
            resources.ApplyResources(this.trailerPlannedDurationColumn, "trailerPlannedDurationColumn");
            this.trailerPlannedDurationColumn.Name = "trailerPlannedDurationColumn";
            this.trailerPlannedDurationColumn.ReadOnly = true;
            this.trailerPlannedDurationColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.trailerPlannedDurationColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // placementSpotsCount
            // 
            this.placementSpotsCount.DataPropertyName = "SpotsCountExt";
            resources.ApplyResources(this.placementSpotsCount, "placementSpotsCount");
            this.placementSpotsCount.Name = "placementSpotsCount";
            this.placementSpotsCount.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.placementSpotsCount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // PlacementMethod
            // 
            this.PlacementMethod.DataPropertyName = "PlacementMethodName";
            resources.ApplyResources(this.PlacementMethod, "PlacementMethod");
            this.PlacementMethod.Name = "PlacementMethod";
            this.PlacementMethod.ReadOnly = true;
            this.PlacementMethod.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.PlacementMethod.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // mediaPlanColum
            // 
            this.mediaPlanColum.DataPropertyName = "MediaPlan";
            resources.ApplyResources(this.mediaPlanColum, "mediaPlanColum");
            this.mediaPlanColum.Name = "mediaPlanColum";
            this.mediaPlanColum.ReadOnly = true;
            // 
            // externalPhsColumn
            // 
            this.externalPhsColumn.DataPropertyName = "InnerPhonograms";
            resources.ApplyResources(this.externalPhsColumn, "externalPhsColumn");
            this.externalPhsColumn.Name = "externalPhsColumn";
            this.externalPhsColumn.ReadOnly = true;
            // 
            // mediaPlanNameColumn
            // 
            this.mediaPlanNameColumn.DataPropertyName = "MediaPlanName";
            resources.ApplyResources(this.mediaPlanNameColumn, "mediaPlanNameColumn");
            this.mediaPlanNameColumn.Name = "mediaPlanNameColumn";
            this.mediaPlanNameColumn.ReadOnly = true;
            // 
            // gridContextMenu1
            // 
            this.gridContextMenu1.Name = "gridContextMenu1";
            resources.ApplyResources(this.gridContextMenu1, "gridContextMenu1");
            this.gridContextMenu1.ToolStrip = this.trailersToolStrip;
            // 
            // trailersToolStrip
            // 
            this.trailersToolStrip.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.trailersToolStrip, "trailersToolStrip");
            this.trailersToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.trailersToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel2,
            this.removeTrailerToolStripButton,
            this.createSpotCopyToolStripButton,
            this.changeSpotToolStripButton,
            this.trailerDurationTypeButton,
            this.updateSpotPositionToolStripButton,
            this.changeTrailerToolStripButton,
            this.addTrailerBtn,
            this.playTrailerToolStripButton});
            this.trailersToolStrip.Name = "trailersToolStrip";
            this.trailersToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripLabel2
            // 
            resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
            this.toolStripLabel2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripLabel2.Name = "toolStripLabel2";
            // 
            // removeTrailerToolStripButton
            // 
            this.removeTrailerToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.removeTrailerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.removeTrailerToolStripButton, "removeTrailerToolStripButton");
            this.removeTrailerToolStripButton.Name = "removeTrailerToolStripButton";
            this.removeTrailerToolStripButton.Click += new System.EventHandler(this.removeTrailerToolStripButton_Click);
            // 
            // createSpotCopyToolStripButton
            // 
            this.createSpotCopyToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.createSpotCopyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.createSpotCopyToolStripButton.Image = global::MediaPlanner.Properties.Resources.copy;
            resources.ApplyResources(this.createSpotCopyToolStripButton, "createSpotCopyToolStripButton");
            this.createSpotCopyToolStripButton.Name = "createSpotCopyToolStripButton";
            this.createSpotCopyToolStripButton.Click += new System.EventHandler(this.OnCreateSpotCopyClick);
            // 
            // changeSpotToolStripButton
            // 
            this.changeSpotToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.changeSpotToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.changeSpotToolStripButton.Image = global::MediaPlanner.Properties.Resources.replace;
            resources.ApplyResources(this.changeSpotToolStripButton, "changeSpotToolStripButton");
            this.changeSpotToolStripButton.Name = "changeSpotToolStripButton";
            this.changeSpotToolStripButton.Click += new System.EventHandler(this.changeSpotToolStripButton_Click);
            // 
            // trailerDurationTypeButton
            // 
            this.trailerDurationTypeButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.trailerDurationTypeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.trailerDurationTypeButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.plannedDurationMenuItem,
            this.runtimeDurationMenuItem});
            this.trailerDurationTypeButton.Image = global::MediaPlanner.Properties.Resources.edit_payment;
            resources.ApplyResources(this.trailerDurationTypeButton, "trailerDurationTypeButton");
            this.trailerDurationTypeButton.Name = "trailerDurationTypeButton";
            // 
            // plannedDurationMenuItem
            // 
            this.plannedDurationMenuItem.Name = "plannedDurationMenuItem";
            resources.ApplyResources(this.plannedDurationMenuItem, "plannedDurationMenuItem");
            this.plannedDurationMenuItem.Click += new System.EventHandler(this.plannedDurationMenuItem_Click);
            // 
            // runtimeDurationMenuItem
            // 
            this.runtimeDurationMenuItem.Name = "runtimeDurationMenuItem";
            resources.ApplyResources(this.runtimeDurationMenuItem, "runtimeDurationMenuItem");
            this.runtimeDurationMenuItem.Click += new System.EventHandler(this.runtimeDurationMenuItem_Click);
            // 
            // updateSpotPositionToolStripButton
            // 
            this.updateSpotPositionToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.updateSpotPositionToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.updateSpotPositionToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clockBouncePosMenuItem,
            this.firstPosMenuItem,
            this.secondPosMenuItem,
            this.thirdPosMenuItem,
            this.lastPosMenuItem,
            this.freePosMenuItem});
            this.updateSpotPositionToolStripButton.Image = global::MediaPlanner.Properties.Resources.edit_mp;
            resources.ApplyResources(this.updateSpotPositionToolStripButton, "updateSpotPositionToolStripButton");
            this.updateSpotPositionToolStripButton.Name = "updateSpotPositionToolStripButton";
            // 
            // clockBouncePosMenuItem
            // 
            this.clockBouncePosMenuItem.Name = "clockBouncePosMenuItem";
            resources.ApplyResources(this.clockBouncePosMenuItem, "clockBouncePosMenuItem");
            this.clockBouncePosMenuItem.Click += new System.EventHandler(this.clockBouncePosMenuItem_Click);
            // 
            // firstPosMenuItem
            // 
            this.firstPosMenuItem.Name = "firstPosMenuItem";
            resources.ApplyResources(this.firstPosMenuItem, "firstPosMenuItem");
            this.firstPosMenuItem.Click += new System.EventHandler(this.firstPosMenuItem_Click);
            // 
            // secondPosMenuItem
            // 
            this.secondPosMenuItem.Name = "secondPosMenuItem";
            resources.ApplyResources(this.secondPosMenuItem, "secondPosMenuItem");
            this.secondPosMenuItem.Click += new System.EventHandler(this.secondPosMenuItem_Click);
            // 
            // thirdPosMenuItem
            // 
            this.thirdPosMenuItem.Name = "thirdPosMenuItem";
            resources.ApplyResources(this.thirdPosMenuItem, "thirdPosMenuItem");
            this.thirdPosMenuItem.Click += new System.EventHandler(this.thirdPosMenuItem_Click);
            // 
            // lastPosMenuItem
            // 
            this.lastPosMenuItem.Name = "lastPosMenuItem";
            resources.ApplyResources(this.lastPosMenuItem, "lastPosMenuItem");
            this.lastPosMenuItem.Click += new System.EventHandler(this.lastPosMenuItem_Click);
            // 
            // freePosMenuItem
            // 
            this.freePosMenuItem.Name = "freePosMenuItem";
            resources.ApplyResources(this.freePosMenuItem, "freePosMenuItem");
            this.freePosMenuItem.Click += new System.EventHandler(this.freePosMenuItem_Click);
            // 
            // changeTrailerToolStripButton
            // 
            this.changeTrailerToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.changeTrailerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.changeTrailerToolStripButton, "changeTrailerToolStripButton");
            this.changeTrailerToolStripButton.Name = "changeTrailerToolStripButton";
            this.changeTrailerToolStripButton.Click += new System.EventHandler(this.changeTrailerToolStripButton_Click);
            // 
            // addTrailerBtn
            // 
            this.addTrailerBtn.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.addTrailerBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addTrailerBtn.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addTrailerMenuItem1,
            this.addTrailerMenuItem2,
            this.addTrailerMenuItem3});
            resources.ApplyResources(this.addTrailerBtn, "addTrailerBtn");
            this.addTrailerBtn.Name = "addTrailerBtn";
            // 
            // addTrailerMenuItem1
            // 
            this.addTrailerMenuItem1.Name = "addTrailerMenuItem1";
            resources.ApplyResources(this.addTrailerMenuItem1, "addTrailerMenuItem1");
            // 
            // addTrailerMenuItem2
            // 
            this.addTrailerMenuItem2.Name = "addTrailerMenuItem2";
            resources.ApplyResources(this.addTrailerMenuItem2, "addTrailerMenuItem2");
            // 
            // addTrailerMenuItem3
            // 
            this.addTrailerMenuItem3.Name = "addTrailerMenuItem3";
            resources.ApplyResources(this.addTrailerMenuItem3, "addTrailerMenuItem3");
            // 
            // playTrailerToolStripButton
            // 
            this.playTrailerToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.playTrailerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.playTrailerToolStripButton, "playTrailerToolStripButton");
            this.playTrailerToolStripButton.Name = "playTrailerToolStripButton";
            this.playTrailerToolStripButton.Click += new System.EventHandler(this.playTrailerToolStripButton_Click);
            // 
            // bonusCheckBox
            // 
            resources.ApplyResources(this.bonusCheckBox, "bonusCheckBox");
            this.bonusCheckBox.Name = "bonusCheckBox";
            this.bonusCheckBox.UseVisualStyleBackColor = true;
            this.bonusCheckBox.CheckedChanged += new System.EventHandler(this.bonusCheckBox_CheckedChanged);
            // 
            // discountTabPage
            // 
            this.discountTabPage.Controls.Add(this.groupBox1);
            this.discountTabPage.Controls.Add(this.discountsGroupBox);
            resources.ApplyResources(this.discountTabPage, "discountTabPage");
            this.discountTabPage.Name = "discountTabPage";
            this.discountTabPage.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.discountsToolStrip);
            this.groupBox1.Controls.Add(this.discountsGrid);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // discountsToolStrip
            // 
            this.discountsToolStrip.BackColor = System.Drawing.SystemColors.Control;
            this.discountsToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.errorProvider.SetIconPadding(this.discountsToolStrip, ((int)(resources.GetObject("discountsToolStrip.IconPadding"))));
            this.discountsToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editDiscountsToolStripButton,
            this.tariffScaleToolStripLabel,
            this.enableDiscountToolStripButton});
            resources.ApplyResources(this.discountsToolStrip, "discountsToolStrip");
            this.discountsToolStrip.Name = "discountsToolStrip";
            this.discountsToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // editDiscountsToolStripButton
            // 
            this.editDiscountsToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.editDiscountsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.editDiscountsToolStripButton, "editDiscountsToolStripButton");
            this.editDiscountsToolStripButton.Name = "editDiscountsToolStripButton";
            this.editDiscountsToolStripButton.Click += new System.EventHandler(this.OnDiscountEditClick);
            // 
            // tariffScaleToolStripLabel
            // 
            resources.ApplyResources(this.tariffScaleToolStripLabel, "tariffScaleToolStripLabel");
            this.tariffScaleToolStripLabel.Name = "tariffScaleToolStripLabel";
            // 
            // enableDiscountToolStripButton
            // 
            this.enableDiscountToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.enableDiscountToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.enableDiscountToolStripButton.Image = global::MediaPlanner.Properties.Resources.mediaplan_spots;
            resources.ApplyResources(this.enableDiscountToolStripButton, "enableDiscountToolStripButton");
            this.enableDiscountToolStripButton.Name = "enableDiscountToolStripButton";
            this.enableDiscountToolStripButton.Click += new System.EventHandler(this.enableDiscountToolStripButton_Click);
            // 
            // discountsGrid
            // 
            this.discountsGrid.AllowUserToAddRows = false;
            this.discountsGrid.AllowUserToDeleteRows = false;
            this.discountsGrid.AllowUserToOrderColumns = true;
            resources.ApplyResources(this.discountsGrid, "discountsGrid");
            this.discountsGrid.AutoGenerateColumns = false;
            this.discountsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.discountsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.discountNameColumn,
            this.Type,
            this.discountValueColumn,
            this.discountSelectedColumn,
            this.CombinationType,
            this.mediaplanIdColumn});
            this.discountsGrid.ContextMenuStrip = this.discountContextMenu;
            this.discountsGrid.DataSource = this.discountsSource;
            this.discountsGrid.MultiSelect = false;
            this.discountsGrid.Name = "discountsGrid";
            this.discountsGrid.ReadOnly = true;
            this.discountsGrid.RowTemplate.Height = 24;
            this.discountsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.discountsGrid.SelectionChanged += new System.EventHandler(this.OnDiscountGridSelectionChanged);
            // 
            // discountNameColumn
            // 
            this.discountNameColumn.DataPropertyName = "Name";
            this.discountNameColumn.FillWeight = 43.53209F;
            resources.ApplyResources(this.discountNameColumn, "discountNameColumn");
            this.discountNameColumn.Name = "discountNameColumn";
            this.discountNameColumn.ReadOnly = true;
            // 
            // Type
            // 
            this.Type.DataPropertyName = "DiscountType";
            resources.ApplyResources(this.Type, "Type");
            this.Type.Name = "Type";
            this.Type.ReadOnly = true;
            // 
            // discountValueColumn
            // 
            this.discountValueColumn.DataPropertyName = "Value";
            dataGridViewCellStyle1.Format = "N2";
            dataGridViewCellStyle1.NullValue = null;
            this.discountValueColumn.DefaultCellStyle = dataGridViewCellStyle1;
            this.discountValueColumn.FillWeight = 50F;
            resources.ApplyResources(this.discountValueColumn, "discountValueColumn");
            this.discountValueColumn.Name = "discountValueColumn";
            this.discountValueColumn.ReadOnly = true;
            // 
            // discountSelectedColumn
            // 
            this.discountSelectedColumn.DataPropertyName = "UseDiscount";
            this.discountSelectedColumn.FillWeight = 50F;
            resources.ApplyResources(this.discountSelectedColumn, "discountSelectedColumn");
            this.discountSelectedColumn.Name = "discountSelectedColumn";
            this.discountSelectedColumn.ReadOnly = true;
            this.discountSelectedColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.discountSelectedColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // CombinationType
            // 
            this.CombinationType.DataPropertyName = "CombinationType";
            resources.ApplyResources(this.CombinationType, "CombinationType");
            this.CombinationType.Name = "CombinationType";
            this.CombinationType.ReadOnly = true;
            // 
            // mediaplanIdColumn
            // 
            this.mediaplanIdColumn.DataPropertyName = "Id";
            resources.ApplyResources(this.mediaplanIdColumn, "mediaplanIdColumn");
            this.mediaplanIdColumn.Name = "mediaplanIdColumn";
            this.mediaplanIdColumn.ReadOnly = true;
            // 
            // discountContextMenu
            // 
            this.discountContextMenu.Name = "discountContextMenu";
            resources.ApplyResources(this.discountContextMenu, "discountContextMenu");
            this.discountContextMenu.ToolStrip = this.discountsToolStrip;
            // 
            // discountsGroupBox
            // 
            resources.ApplyResources(this.discountsGroupBox, "discountsGroupBox");
            this.discountsGroupBox.Controls.Add(this.vatPanel);
            this.discountsGroupBox.Controls.Add(this.payerLabel);
            this.discountsGroupBox.Controls.Add(this.payersList);
            this.discountsGroupBox.Controls.Add(this.label1);
            this.discountsGroupBox.Controls.Add(this.bonusReleasesCostTextBox);
            this.discountsGroupBox.Controls.Add(this.paymentWay);
            this.discountsGroupBox.Controls.Add(this.bonusReleasesCostLabel);
            this.discountsGroupBox.Controls.Add(this.bonusReleasesCountTextBox);
            this.discountsGroupBox.Controls.Add(this.bonusReleasesCountLabel);
            this.discountsGroupBox.Controls.Add(this.totalPhonogramsTextBox);
            this.discountsGroupBox.Controls.Add(this.label6);
            this.discountsGroupBox.Controls.Add(this.totalCostWithoutDiscoutsTextBox);
            this.discountsGroupBox.Controls.Add(this.label5);
            this.discountsGroupBox.Controls.Add(this.costTextBox);
            this.discountsGroupBox.Controls.Add(this.currencyCheckBox);
            this.discountsGroupBox.Controls.Add(this.costLabel);
            this.discountsGroupBox.Name = "discountsGroupBox";
            this.discountsGroupBox.TabStop = false;
            // 
            // vatPanel
            // 
            this.vatPanel.Controls.Add(this.withOutVatValueTextBox);
            this.vatPanel.Controls.Add(this.withVatValueTextBox);
            this.vatPanel.Controls.Add(this.label3);
            this.vatPanel.Controls.Add(this.label2);
            resources.ApplyResources(this.vatPanel, "vatPanel");
            this.vatPanel.Name = "vatPanel";
            // 
            // withOutVatValueTextBox
            // 
            resources.ApplyResources(this.withOutVatValueTextBox, "withOutVatValueTextBox");
            this.withOutVatValueTextBox.Name = "withOutVatValueTextBox";
            this.withOutVatValueTextBox.ReadOnly = true;
            // 
            // withVatValueTextBox
            // 
            resources.ApplyResources(this.withVatValueTextBox, "withVatValueTextBox");
            this.withVatValueTextBox.Name = "withVatValueTextBox";
            this.withVatValueTextBox.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // payerLabel
            // 
            resources.ApplyResources(this.payerLabel, "payerLabel");
            this.payerLabel.Name = "payerLabel";
            // 
            // payersList
            // 
            this.payersList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.payersList.FormattingEnabled = true;
            resources.ApplyResources(this.payersList, "payersList");
            this.payersList.Name = "payersList";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // bonusReleasesCostTextBox
            // 
            resources.ApplyResources(this.bonusReleasesCostTextBox, "bonusReleasesCostTextBox");
            this.bonusReleasesCostTextBox.Name = "bonusReleasesCostTextBox";
            this.bonusReleasesCostTextBox.ReadOnly = true;
            // 
            // paymentWay
            // 
            this.paymentWay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.paymentWay.FormattingEnabled = true;
            resources.ApplyResources(this.paymentWay, "paymentWay");
            this.paymentWay.Name = "paymentWay";
            // 
            // bonusReleasesCostLabel
            // 
            resources.ApplyResources(this.bonusReleasesCostLabel, "bonusReleasesCostLabel");
            this.bonusReleasesCostLabel.Name = "bonusReleasesCostLabel";
            // 
            // bonusReleasesCountTextBox
            // 
            resources.ApplyResources(this.bonusReleasesCountTextBox, "bonusReleasesCountTextBox");
            this.bonusReleasesCountTextBox.Name = "bonusReleasesCountTextBox";
            this.bonusReleasesCountTextBox.ReadOnly = true;
            // 
            // bonusReleasesCountLabel
            // 
            resources.ApplyResources(this.bonusReleasesCountLabel, "bonusReleasesCountLabel");
            this.bonusReleasesCountLabel.Name = "bonusReleasesCountLabel";
            // 
            // totalPhonogramsTextBox
            // 
            resources.ApplyResources(this.totalPhonogramsTextBox, "totalPhonogramsTextBox");
            this.totalPhonogramsTextBox.Name = "totalPhonogramsTextBox";
            this.totalPhonogramsTextBox.ReadOnly = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // totalCostWithoutDiscoutsTextBox
            // 
            resources.ApplyResources(this.totalCostWithoutDiscoutsTextBox, "totalCostWithoutDiscoutsTextBox");
            this.totalCostWithoutDiscoutsTextBox.Name = "totalCostWithoutDiscoutsTextBox";
            this.totalCostWithoutDiscoutsTextBox.ReadOnly = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // costTextBox
            // 
            resources.ApplyResources(this.costTextBox, "costTextBox");
            this.costTextBox.Name = "costTextBox";
            this.costTextBox.ReadOnly = true;
            // 
            // currencyCheckBox
            // 
            resources.ApplyResources(this.currencyCheckBox, "currencyCheckBox");
            this.currencyCheckBox.Name = "currencyCheckBox";
            this.currencyCheckBox.UseVisualStyleBackColor = true;
            this.currencyCheckBox.CheckedChanged += new System.EventHandler(this.currencyCheckBox_CheckedChanged);
            // 
            // costLabel
            // 
            resources.ApplyResources(this.costLabel, "costLabel");
            this.costLabel.Name = "costLabel";
            // 
            // mediaplanNameTextBox
            // 
            resources.ApplyResources(this.mediaplanNameTextBox, "mediaplanNameTextBox");
            this.mediaplanNameTextBox.Name = "mediaplanNameTextBox";
            // 
            // mediaplanNameLabel
            // 
            resources.ApplyResources(this.mediaplanNameLabel, "mediaplanNameLabel");
            this.mediaplanNameLabel.Name = "mediaplanNameLabel";
            // 
            // changePeriodButton
            // 
            resources.ApplyResources(this.changePeriodButton, "changePeriodButton");
            this.changePeriodButton.Name = "changePeriodButton";
            this.changePeriodButton.UseVisualStyleBackColor = true;
            this.changePeriodButton.Click += new System.EventHandler(this.changePeriodButton_Click);
            // 
            // endPeriodPicker
            // 
            this.errorProvider.SetIconPadding(this.endPeriodPicker, ((int)(resources.GetObject("endPeriodPicker.IconPadding"))));
            resources.ApplyResources(this.endPeriodPicker, "endPeriodPicker");
            this.endPeriodPicker.Name = "endPeriodPicker";
            this.endPeriodPicker.ValueChanged += new System.EventHandler(this.beginPeriodPicker_ValueChanged);
            // 
            // endPeriodLabel
            // 
            resources.ApplyResources(this.endPeriodLabel, "endPeriodLabel");
            this.endPeriodLabel.Name = "endPeriodLabel";
            // 
            // channelsComboBox
            // 
            resources.ApplyResources(this.channelsComboBox, "channelsComboBox");
            this.channelsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.channelsComboBox.FormattingEnabled = true;
            this.channelsComboBox.Name = "channelsComboBox";
            this.channelsComboBox.SelectionChangeCommitted += new System.EventHandler(this.channelsComboBox_SelectionChangeCommitted);
            // 
            // frequencyLabel
            // 
            resources.ApplyResources(this.frequencyLabel, "frequencyLabel");
            this.frequencyLabel.Name = "frequencyLabel";
            // 
            // beginPeriodLabel
            // 
            resources.ApplyResources(this.beginPeriodLabel, "beginPeriodLabel");
            this.beginPeriodLabel.Name = "beginPeriodLabel";
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.applyButton);
            this.bottomPanel.Controls.Add(this.statusLabel);
            this.bottomPanel.Controls.Add(this.progressControl);
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Controls.Add(this.okButton);
            resources.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Name = "bottomPanel";
            // 
            // applyButton
            // 
            resources.ApplyResources(this.applyButton, "applyButton");
            this.applyButton.Name = "applyButton";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // statusLabel
            // 
            resources.ApplyResources(this.statusLabel, "statusLabel");
            this.statusLabel.Name = "statusLabel";
            // 
            // progressControl
            // 
            resources.ApplyResources(this.progressControl, "progressControl");
            this.progressControl.Name = "progressControl";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            this.errorProvider.SetIconPadding(this.beginPeriodPicker, ((int)(resources.GetObject("beginPeriodPicker.IconPadding"))));
            resources.ApplyResources(this.beginPeriodPicker, "beginPeriodPicker");
            this.beginPeriodPicker.Name = "beginPeriodPicker";
            // 
            // covenanteeName
            // 
            resources.ApplyResources(this.covenanteeName, "covenanteeName");
            this.covenanteeName.BackColor = System.Drawing.SystemColors.Info;
            this.covenanteeName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.covenanteeName.Name = "covenanteeName";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // showVersions
            // 
            resources.ApplyResources(this.showVersions, "showVersions");
            this.showVersions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.showVersions.FormattingEnabled = true;
            this.showVersions.Name = "showVersions";
            this.showVersions.SelectedIndexChanged += new System.EventHandler(this.showVersions_SelectedIndexChanged);
            this.showVersions.SelectionChangeCommitted += new System.EventHandler(this.showVersions_SelectionChangeCommitted);
            // 
            // versionSelectionPanel
            // 
            resources.ApplyResources(this.versionSelectionPanel, "versionSelectionPanel");
            this.versionSelectionPanel.Controls.Add(this.showVersions);
            this.versionSelectionPanel.Controls.Add(this.label4);
            this.versionSelectionPanel.Name = "versionSelectionPanel";
            // 
            // menuButton
            // 
            resources.ApplyResources(this.menuButton, "menuButton");
            this.menuButton.Name = "menuButton";
            this.menuButton.UseVisualStyleBackColor = true;
            this.menuButton.Click += new System.EventHandler(this.menuButton_Click);
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mediaPlanMenuItem});
            this.mainMenu.Name = "mainMenu";
            resources.ApplyResources(this.mainMenu, "mainMenu");
            // 
            // mediaPlanMenuItem
            // 
            this.mediaPlanMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editCommentMediaPlanMenuItem,
            this.changeTariffScaleMenuItem,
            this.arrangePhonogramsMenuItem,
            this.printMenuItem,
            this.toolStripSeparator1,
            this.refreshMenuItem});
            this.mediaPlanMenuItem.Name = "mediaPlanMenuItem";
            resources.ApplyResources(this.mediaPlanMenuItem, "mediaPlanMenuItem");
            // 
            // editCommentMediaPlanMenuItem
            // 
            this.editCommentMediaPlanMenuItem.Name = "editCommentMediaPlanMenuItem";
            resources.ApplyResources(this.editCommentMediaPlanMenuItem, "editCommentMediaPlanMenuItem");
            this.editCommentMediaPlanMenuItem.Click += new System.EventHandler(this.editCommentMediaPlanMenuItem_Click);
            // 
            // changeTariffScaleMenuItem
            // 
            this.changeTariffScaleMenuItem.Name = "changeTariffScaleMenuItem";
            resources.ApplyResources(this.changeTariffScaleMenuItem, "changeTariffScaleMenuItem");
            this.changeTariffScaleMenuItem.Click += new System.EventHandler(this.changeTariffScaleMenuItem_Click);
            // 
            // arrangePhonogramsMenuItem
            // 
            this.arrangePhonogramsMenuItem.Name = "arrangePhonogramsMenuItem";
            resources.ApplyResources(this.arrangePhonogramsMenuItem, "arrangePhonogramsMenuItem");
            this.arrangePhonogramsMenuItem.Click += new System.EventHandler(this.arrangePhonogramsMenuItem_Click);
            // 
            // printMenuItem
            // 
            this.printMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mediaPlanReportMenuItem,
            this.airCertificateReportMenuItem,
            this.gridReportMenuItem});
            this.printMenuItem.Name = "printMenuItem";
            resources.ApplyResources(this.printMenuItem, "printMenuItem");
            // 
            // mediaPlanReportMenuItem
            // 
            this.mediaPlanReportMenuItem.Name = "mediaPlanReportMenuItem";
            resources.ApplyResources(this.mediaPlanReportMenuItem, "mediaPlanReportMenuItem");
            this.mediaPlanReportMenuItem.Click += new System.EventHandler(this.mediaPlanReportMenuItem_Click);
            // 
            // airCertificateReportMenuItem
            // 
            this.airCertificateReportMenuItem.Name = "airCertificateReportMenuItem";
            resources.ApplyResources(this.airCertificateReportMenuItem, "airCertificateReportMenuItem");
            this.airCertificateReportMenuItem.Click += new System.EventHandler(this.airCertificateReportMenuItem_Click);
            // 
            // gridReportMenuItem
            // 
            this.gridReportMenuItem.Name = "gridReportMenuItem";
            resources.ApplyResources(this.gridReportMenuItem, "gridReportMenuItem");
            this.gridReportMenuItem.Click += new System.EventHandler(this.gridReportMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // refreshMenuItem
            // 
            this.refreshMenuItem.Name = "refreshMenuItem";
            resources.ApplyResources(this.refreshMenuItem, "refreshMenuItem");
            this.refreshMenuItem.Click += new System.EventHandler(this.refreshMenuItem_Click);
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.DataPropertyName = "Enabled";
            this.dataGridViewCheckBoxColumn1.FillWeight = 29.52304F;
            this.dataGridViewCheckBoxColumn1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            resources.ApplyResources(this.dataGridViewCheckBoxColumn1, "dataGridViewCheckBoxColumn1");
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Id";
            this.dataGridViewTextBoxColumn1.FillWeight = 150.5655F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Name";
            this.dataGridViewTextBoxColumn2.FillWeight = 179.1064F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Value";
            this.dataGridViewTextBoxColumn3.FillWeight = 91.37057F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // schedulesComboBox
            // 
            resources.ApplyResources(this.schedulesComboBox, "schedulesComboBox");
            this.schedulesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.schedulesComboBox.FormattingEnabled = true;
            this.schedulesComboBox.Name = "schedulesComboBox";
            this.schedulesComboBox.SelectedIndexChanged += new System.EventHandler(this.OnScheduleIndexChanged);
            // 
            // commentLabel
            // 
            resources.ApplyResources(this.commentLabel, "commentLabel");
            this.commentLabel.Name = "commentLabel";
            // 
            // commentEdit
            // 
            resources.ApplyResources(this.commentEdit, "commentEdit");
            this.commentEdit.Name = "commentEdit";
            this.commentEdit.DoubleClick += new System.EventHandler(this.OnCommentDoubleClick);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.commentLabel);
            this.panel2.Controls.Add(this.commentEdit);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // warningProvider
            // 
            this.warningProvider.ContainerControl = this;
            // 
            // label_managers
            // 
            resources.ApplyResources(this.label_managers, "label_managers");
            this.label_managers.Name = "label_managers";
            // 
            // dataGridViewColumnSelector1
            // 
            this.dataGridViewColumnSelector1.Name = "dataGridViewColumnSelector1";
            resources.ApplyResources(this.dataGridViewColumnSelector1, "dataGridViewColumnSelector1");
            // 
            // tb_managers
            // 
            resources.ApplyResources(this.tb_managers, "tb_managers");
            this.tb_managers.Name = "tb_managers";
            // 
            // MediaPlanForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.tb_managers);
            this.Controls.Add(this.label_managers);
            this.Controls.Add(this.schedulesComboBox);
            this.Controls.Add(this.menuButton);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.beginPeriodPicker);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.covenanteeName);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.frequencyLabel);
            this.Controls.Add(this.versionSelectionPanel);
            this.Controls.Add(this.changePeriodButton);
            this.Controls.Add(this.mediaplanNameLabel);
            this.Controls.Add(this.mediaplanNameTextBox);
            this.Controls.Add(this.channelsComboBox);
            this.Controls.Add(this.endPeriodPicker);
            this.Controls.Add(this.beginPeriodLabel);
            this.Controls.Add(this.endPeriodLabel);
            this.Name = "MediaPlanForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MediaPlanForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MediaPlanForm_FormClosed);
            this.Load += new System.EventHandler(this.MediaPlanForm_Load);
            this.Shown += new System.EventHandler(this.MediaPlanForm_Shown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer4.Panel1.ResumeLayout(false);
            this.splitContainer4.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer4)).EndInit();
            this.splitContainer4.ResumeLayout(false);
            this.splitContainer5.Panel1.ResumeLayout(false);
            this.splitContainer5.Panel1.PerformLayout();
            this.splitContainer5.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer5)).EndInit();
            this.splitContainer5.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.spotsTabPage.ResumeLayout(false);
            this.spotsTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trailersGrid)).EndInit();
            this.trailersToolStrip.ResumeLayout(false);
            this.trailersToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trailersSource)).EndInit();
            this.discountTabPage.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.discountsToolStrip.ResumeLayout(false);
            this.discountsToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.discountsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.discountsSource)).EndInit();
            this.discountsGroupBox.ResumeLayout(false);
            this.discountsGroupBox.PerformLayout();
            this.vatPanel.ResumeLayout(false);
            this.vatPanel.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.versionSelectionPanel.ResumeLayout(false);
            this.mainMenu.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private TabControl tabControl1;
        private TabPage spotsTabPage;
        private DataGridViewEx trailersGrid;
        private GridContextMenu gridContextMenu1;
        private BindingSource trailersSource;
        private ToolStrip trailersToolStrip;
        private ToolStripDropDownButton addTrailerBtn;
        private ToolStripMenuItem addTrailerMenuItem1;
        private ToolStripMenuItem addTrailerMenuItem2;
        private ToolStripMenuItem addTrailerMenuItem3;
        private ToolStripButton playTrailerToolStripButton;
        private ToolStripLabel toolStripLabel2;
        private ToolStripButton changeTrailerToolStripButton;
        private ToolStripButton removeTrailerToolStripButton;
        private ToolStripDropDownButton updateSpotPositionToolStripButton;
        private ToolStripMenuItem clockBouncePosMenuItem;
        private ToolStripMenuItem firstPosMenuItem;
        private ToolStripMenuItem secondPosMenuItem;
        private ToolStripMenuItem thirdPosMenuItem;
        private ToolStripMenuItem lastPosMenuItem;
        private ToolStripMenuItem freePosMenuItem;
        private ToolStripDropDownButton trailerDurationTypeButton;
        private ToolStripMenuItem plannedDurationMenuItem;
        private ToolStripMenuItem runtimeDurationMenuItem;
        private CheckBox bonusCheckBox;
        private TabPage discountTabPage;
        private GroupBox discountsGroupBox;
        private TextBox totalCostWithoutDiscoutsTextBox;
        private Label label5;
        private TextBox costTextBox;
        private CheckBox currencyCheckBox;
        private Label costLabel;
        private TextBox totalPhonogramsTextBox;
        private Label label6;
        private TextBox bonusReleasesCostTextBox;
        private Label bonusReleasesCostLabel;
        private TextBox bonusReleasesCountTextBox;
        private Label bonusReleasesCountLabel;
        private GroupBox groupBox1;
        private DataGridViewEx discountsGrid;
        private GridContextMenu discountContextMenu;
        private BindingSource discountsSource;
        private ComboBox paymentWay;
        private Label label1;
        private TextBox mediaplanNameTextBox;
        private Label mediaplanNameLabel;
        private Button changePeriodButton;
        private DateTimePicker endPeriodPicker;
        private Label endPeriodLabel;
        private ComboBox channelsComboBox;
        private Label frequencyLabel;
        private Label beginPeriodLabel;
        private Panel bottomPanel;
        private Button applyButton;
        private Label statusLabel;
        private ProgressControl progressControl;
        private Button cancelButton;
        private Button okButton;
        private ErrorProvider errorProvider;
        private DateTimePicker beginPeriodPicker;
        private ToolStrip discountsToolStrip;
        private Label covenanteeName;
        private Label payerLabel;
        private ComboBox payersList;
        private Label label4;
        private ComboBox showVersions;
        private Panel versionSelectionPanel;
        private ToolStrip toolStrip1;
        private ToolStripLabel toolStripLabel1;
        private ToolStripButton advertisingBlocksBtn;
        private ToolStripButton newsBlocksBtn;
        private ToolStripButton showBlocksBtn;
        private ToolStripButton musicBlocksBtn;
        private ToolStripButton untypedBlocksBtn;
        private PlanningGrid planningGrid;
        private ToolStripButton onlyFilledRowsBtn;
        private ToolStripButton onlyFilledColumnsBtn;
        private ToolStripButton createSpotCopyToolStripButton;
        private ToolStripButton changeSpotToolStripButton;
        private ToolStripButton showAirButton;
        private RadioButton freeStateRadioButton;
        private RadioButton freeSecondsRadioButton;
        private RadioButton occupiedSecondsRadioButton;
        private RadioButton occupationCalcCheckBox;
        private ToolStripButton editDiscountsToolStripButton;
        private Panel panel1;
        private VerticalViewGrid verticalViewGrid;
        private ToolStripLabel tariffScaleToolStripLabel;
        private Button menuButton;
        private ContextMenuStrip mainMenu;
        private ToolStripMenuItem mediaPlanMenuItem;
        private ToolStripMenuItem changeTariffScaleMenuItem;
        private ToolStripMenuItem printMenuItem;
        private ToolStripMenuItem mediaPlanReportMenuItem;
        private ToolStripMenuItem airCertificateReportMenuItem;
        private ToolStripMenuItem arrangePhonogramsMenuItem;
        private ToolStripMenuItem gridReportMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem refreshMenuItem;
        private ToolStripMenuItem editCommentMediaPlanMenuItem;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private Label PositionLink;
        private ColorComboBoxEx PositionLinkColorComboBox;
        private Label label2;
        private Label label3;
        private TextBox withOutVatValueTextBox;
        private TextBox withVatValueTextBox;
        private Panel vatPanel;
        private ToolTip toolTip;
        private Label label8;
        private ToolStripButton enableDiscountToolStripButton;
        private ListBox conflicts;
        private SplitContainer splitContainer4;
        private SplitContainer splitContainer5;
        private ComboBox schedulesComboBox;
        private Label commentLabel;
        private TextBox commentEdit;
        private Panel panel2;
        private DataGridViewTextBoxColumnEx trailerNumberColumn;
        private DataGridViewTextBoxColumn PlanIdentifier;
        private DataGridViewTextBoxColumnEx CovenanteeColumn;
        private DataGridViewTextBoxColumn trailersDbId;
        private DataGridViewTextBoxColumn PlaceWay;
        private DataGridViewTextBoxColumnEx trailerTypeColumn;
        private DataGridViewTextBoxColumnEx trailerTextColumn;
        private DataGridViewTextBoxColumnEx trailerLengthColumn;
        private DataGridViewTextBoxColumnEx trailerPlannedDurationColumn;
        private DataGridViewTextBoxColumn placementSpotsCount;
        private DataGridViewTextBoxColumn PlacementMethod;
        private DataGridViewTextBoxColumn mediaPlanColum;
        private DataGridViewTextBoxColumn externalPhsColumn;
        private DataGridViewTextBoxColumn mediaPlanNameColumn;
        private DataGridViewTextBoxColumn discountNameColumn;
        private DataGridViewTextBoxColumn Type;
        private DataGridViewTextBoxColumn discountValueColumn;
        private DataGridViewTextBoxColumn discountSelectedColumn;
        private DataGridViewTextBoxColumn CombinationType;
        private DataGridViewTextBoxColumn mediaplanIdColumn;
        private Label label_managers;
        private DataGridViewColumnSelector dataGridViewColumnSelector1;
        private TextBoxWithButton tb_managers;
        private ErrorProvider warningProvider;
        private Button SetEditModeButton;
    }
}
