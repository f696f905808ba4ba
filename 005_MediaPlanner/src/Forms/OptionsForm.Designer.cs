namespace MediaPlanner.Forms
{
    partial class OptionsForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.reportTemplatesGrid = new System.Windows.Forms.DataGridView();
            this.reportTemplateNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.reportTemplateApplicationColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.IsActive = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.reportTemplateIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ActiveApplication = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ReportType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TemplateStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.EditReportButton = new System.Windows.Forms.Button();
            this.RemoveReport = new System.Windows.Forms.Button();
            this.AddNewReport = new System.Windows.Forms.Button();
            this.pasteFileButton = new System.Windows.Forms.Button();
            this.pasteClipboardButton = new System.Windows.Forms.Button();
            this.reportTemplateTabControl = new System.Windows.Forms.TabControl();
            this.xmlTemplateTabPage = new System.Windows.Forms.TabPage();
            this.xmlTemplateTextBox = new System.Windows.Forms.TextBox();
            this.xsltTemplateTabPage = new System.Windows.Forms.TabPage();
            this.xsltTemplateTextBox = new System.Windows.Forms.TextBox();
            this.PaymentTypesDataGridView = new System.Windows.Forms.DataGridView();
            this.PaymentTypeColumn = new storm.controls.DataGridViewColoredColumn();
            this.SetColorButtonColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.ColorTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PaymentTypesBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.optionsTabControl = new System.Windows.Forms.TabControl();
            this.generalOptionsTabPage = new System.Windows.Forms.TabPage();
            this.BillAutoNameGenerateCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.ClosedForBalanceCheckBox = new System.Windows.Forms.CheckBox();
            this.AgreedForBalanceCheckBox = new System.Windows.Forms.CheckBox();
            this.NoneForBalanceCheckBox = new System.Windows.Forms.CheckBox();
            this.ApprovedForBalanceCheckBox = new System.Windows.Forms.CheckBox();
            this.OnAirForBalanceCheckBox = new System.Windows.Forms.CheckBox();
            this.ReservedForBalanceCheckBox = new System.Windows.Forms.CheckBox();
            this.BlockedForBalanceCheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.defaultPeridDelayForBillTextBox = new System.Windows.Forms.TextBox();
            this.AutoNameGenerateCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.ApprovedForReadingCheckBox = new System.Windows.Forms.CheckBox();
            this.OnAirForReadingCheckBox = new System.Windows.Forms.CheckBox();
            this.ReservedForReadingCheckBox = new System.Windows.Forms.CheckBox();
            this.BlockedForReadingCheckBox = new System.Windows.Forms.CheckBox();
            this.disableEqualsMpNameСheckBox = new System.Windows.Forms.CheckBox();
            this.useStaticSpotsInBlock = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.defaultDurationInnerPhonogramTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.defaultDirectInclusionDurationTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.defaultPhonogramDuration = new System.Windows.Forms.TextBox();
            this.currencyNameTextBox = new System.Windows.Forms.TextBox();
            this.currencyNameLabel = new System.Windows.Forms.Label();
            this.simplifiedStateControlСheckBox = new System.Windows.Forms.CheckBox();
            this.ViewTabPage = new System.Windows.Forms.TabPage();
            this.HorizontalGridScale = new System.Windows.Forms.NumericUpDown();
            this.label17 = new System.Windows.Forms.Label();
            this.SpotsViewStyleList = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.NoneCheckBox = new System.Windows.Forms.CheckBox();
            this.ApprovedCheckBox = new System.Windows.Forms.CheckBox();
            this.OnAirCheckBox = new System.Windows.Forms.CheckBox();
            this.ReservedCheckBox = new System.Windows.Forms.CheckBox();
            this.BlockedCheckBox = new System.Windows.Forms.CheckBox();
            this.agreedCheckBox = new System.Windows.Forms.CheckBox();
            this.ClosedCheckBox = new System.Windows.Forms.CheckBox();
            this.templatesTabPage = new System.Windows.Forms.TabPage();
            this.colorsPage = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.fontGroupBox = new System.Windows.Forms.GroupBox();
            this.underlineCheckBox = new System.Windows.Forms.CheckBox();
            this.italicCheckBox = new System.Windows.Forms.CheckBox();
            this.boldCheckBox = new System.Windows.Forms.CheckBox();
            this.customBackColorButton = new System.Windows.Forms.Button();
            this.customForeColorButton = new System.Windows.Forms.Button();
            this.backColorComboBox = new storm.controls.ColorComboBox();
            this.foreColorComboBox = new storm.controls.ColorComboBox();
            this.useDefaultsButton = new System.Windows.Forms.Button();
            this.elementsListBox = new System.Windows.Forms.ListBox();
            this.foreColorLabel = new System.Windows.Forms.Label();
            this.backColorLabel = new System.Windows.Forms.Label();
            this.elementsLabel = new System.Windows.Forms.Label();
            this.mousePage = new System.Windows.Forms.TabPage();
            this.removeMouseClickButton = new System.Windows.Forms.Button();
            this.mouseClicksListBox = new System.Windows.Forms.ListBox();
            this.clickSensorLabel = new System.Windows.Forms.Label();
            this.mouseActionsListBox = new System.Windows.Forms.ListBox();
            this.label7 = new System.Windows.Forms.Label();
            this.attrConflictPage = new System.Windows.Forms.TabPage();
            this.notEmptyBlockOverflowCheckableGroupBox = new storm.controls.CheckableGroupBox();
            this.notEmptyBlocklengthControlOverflowLabel = new System.Windows.Forms.Label();
            this.notEmptyBlockOverflowLenghtTextBox = new System.Windows.Forms.TextBox();
            this.disallowAddSpotToOverflowBlockCheck = new System.Windows.Forms.CheckBox();
            this.emptyPhLabelsList = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.voiceRepeatCheckBox = new System.Windows.Forms.CheckBox();
            this.severalSpotsInBlockList = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.oneClientConflictCheck = new System.Windows.Forms.CheckBox();
            this.lengthControlOverflowCheckableGroupBox = new storm.controls.CheckableGroupBox();
            this.lengthControlOverflowLabel = new System.Windows.Forms.Label();
            this.lengthControlOverflowTextBox = new System.Windows.Forms.TextBox();
            this.attrListLabel = new System.Windows.Forms.Label();
            this.dataGridViewEx1 = new storm.controls.DataGridViewEx();
            this.attrNameColumn = new storm.controls.DataGridViewTextBoxColumnEx();
            this.checkConflictColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.attrSource = new System.Windows.Forms.BindingSource(this.components);
            this.possibleConflicts = new System.Windows.Forms.TabPage();
            this.dataGridPossibleConflicts = new System.Windows.Forms.DataGridView();
            this.ConflictType = new storm.controls.DataGridViewTextBoxColumnEx();
            this.Impossible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Conflict = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label8 = new System.Windows.Forms.Label();
            this.logSettingsPage = new System.Windows.Forms.TabPage();
            this.ActionsDataGrid = new System.Windows.Forms.DataGridView();
            this.Action = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ActionName = new storm.controls.DataGridViewTextBoxColumnEx();
            this.Checked = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.label10 = new System.Windows.Forms.Label();
            this.cashbookBox = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.CacheBookPath = new System.Windows.Forms.TextBox();
            this.SetLogPathBtn = new System.Windows.Forms.Button();
            this.EnableLogWriter = new System.Windows.Forms.CheckBox();
            this.keyboardPage = new System.Windows.Forms.TabPage();
            this.ShortcutsDataGrid = new System.Windows.Forms.DataGridView();
            this.ShortCutAction = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ShortCutType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ShortCutObjectId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Shortcut = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ShortCutCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.shortCutsLabel = new System.Windows.Forms.Label();
            this.presetEditorPage = new System.Windows.Forms.TabPage();
            this.label13 = new System.Windows.Forms.Label();
            this.NetworksList = new System.Windows.Forms.ComboBox();
            this.InsertScheduleBtn = new System.Windows.Forms.Button();
            this.RemoveScheduleBtn = new System.Windows.Forms.Button();
            this.SchedulesLabel = new System.Windows.Forms.Label();
            this.AvailableSchedules = new System.Windows.Forms.CheckedListBox();
            this.label12 = new System.Windows.Forms.Label();
            this.RegionsTreeView = new System.Windows.Forms.TreeView();
            this.paymentWayTabPage = new System.Windows.Forms.TabPage();
            this.label15 = new System.Windows.Forms.Label();
            this.RemoveSpotType = new System.Windows.Forms.Button();
            this.AddSpotType = new System.Windows.Forms.Button();
            this.SpotsType = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.staticBlockOffsetPage = new System.Windows.Forms.TabPage();
            this.SheduleServiceDataGrid = new System.Windows.Forms.DataGridView();
            this.NetworkName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StaticOffsetValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NetworkId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label20 = new System.Windows.Forms.Label();
            this.reportSaveParamsPage = new System.Windows.Forms.TabPage();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.createNewReportRadioButton = new System.Windows.Forms.RadioButton();
            this.askReportRadioButton = new System.Windows.Forms.RadioButton();
            this.overrideReportRadioButton = new System.Windows.Forms.RadioButton();
            this.openReportCheckBox = new System.Windows.Forms.CheckBox();
            this.SelectCatalogButton = new System.Windows.Forms.Button();
            this.ReportCatalogTextBox = new System.Windows.Forms.TextBox();
            this.ReportSaveCatalogLabel = new System.Windows.Forms.Label();
            this.spotTypesPage = new System.Windows.Forms.TabPage();
            this.SpotTypesDataGridView = new System.Windows.Forms.DataGridView();
            this.Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SpotTypeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.addSpotTypeButton = new System.Windows.Forms.ToolStripButton();
            this.editSpotTypeButton = new System.Windows.Forms.ToolStripButton();
            this.removeSpotTypeButton = new System.Windows.Forms.ToolStripButton();
            this.accountingTabPage = new System.Windows.Forms.TabPage();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.vatValueTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.vatEnableCheckBox = new System.Windows.Forms.CheckBox();
            this.nonrepeatableIntervalCheckableGroupBox = new storm.controls.CheckableGroupBox();
            this.nonrepeatableIntervalLabel = new System.Windows.Forms.Label();
            this.nonrepeatableIntervalTextBox = new System.Windows.Forms.TextBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.dataGridViewEx2 = new storm.controls.DataGridViewEx();
            this.PresetEditContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.AddRegionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RemoveRegionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.doubleClickTimer = new System.Windows.Forms.Timer(this.components);
            this.dataGridViewTextBoxColumnEx1 = new storm.controls.DataGridViewTextBoxColumnEx();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.FolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.ExtInfoForOccupationTimeCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.reportTemplatesGrid)).BeginInit();
            this.panel1.SuspendLayout();
            this.reportTemplateTabControl.SuspendLayout();
            this.xmlTemplateTabPage.SuspendLayout();
            this.xsltTemplateTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PaymentTypesDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PaymentTypesBindingSource)).BeginInit();
            this.optionsTabControl.SuspendLayout();
            this.generalOptionsTabPage.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.ViewTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HorizontalGridScale)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.templatesTabPage.SuspendLayout();
            this.colorsPage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.fontGroupBox.SuspendLayout();
            this.mousePage.SuspendLayout();
            this.attrConflictPage.SuspendLayout();
            this.notEmptyBlockOverflowCheckableGroupBox.SuspendLayout();
            this.lengthControlOverflowCheckableGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEx1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.attrSource)).BeginInit();
            this.possibleConflicts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPossibleConflicts)).BeginInit();
            this.logSettingsPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ActionsDataGrid)).BeginInit();
            this.cashbookBox.SuspendLayout();
            this.keyboardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ShortcutsDataGrid)).BeginInit();
            this.presetEditorPage.SuspendLayout();
            this.paymentWayTabPage.SuspendLayout();
            this.staticBlockOffsetPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SheduleServiceDataGrid)).BeginInit();
            this.reportSaveParamsPage.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.spotTypesPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SpotTypesDataGridView)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.accountingTabPage.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.nonrepeatableIntervalCheckableGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEx2)).BeginInit();
            this.PresetEditContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.reportTemplatesGrid);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // reportTemplatesGrid
            // 
            this.reportTemplatesGrid.AllowUserToAddRows = false;
            this.reportTemplatesGrid.AllowUserToDeleteRows = false;
            this.reportTemplatesGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.reportTemplatesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.reportTemplatesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.reportTemplateNameColumn,
            this.reportTemplateApplicationColumn,
            this.IsActive,
            this.reportTemplateIdColumn,
            this.ActiveApplication,
            this.ReportType,
            this.TemplateStatus});
            resources.ApplyResources(this.reportTemplatesGrid, "reportTemplatesGrid");
            this.reportTemplatesGrid.MultiSelect = false;
            this.reportTemplatesGrid.Name = "reportTemplatesGrid";
            this.reportTemplatesGrid.RowTemplate.Height = 24;
            this.reportTemplatesGrid.ShowEditingIcon = false;
            this.reportTemplatesGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.reportTemplatesGrid_CellValueChanged);
            this.reportTemplatesGrid.CurrentCellChanged += new System.EventHandler(this.reportTemplatesGrid_CurrentCellChanged);
            this.reportTemplatesGrid.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.reportTemplatesGrid_RowValidating);
            // 
            // reportTemplateNameColumn
            // 
            this.reportTemplateNameColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.reportTemplateNameColumn, "reportTemplateNameColumn");
            this.reportTemplateNameColumn.Name = "reportTemplateNameColumn";
            this.reportTemplateNameColumn.ReadOnly = true;
            // 
            // reportTemplateApplicationColumn
            // 
            this.reportTemplateApplicationColumn.DataPropertyName = "ActiveApplicationName";
            resources.ApplyResources(this.reportTemplateApplicationColumn, "reportTemplateApplicationColumn");
            this.reportTemplateApplicationColumn.Items.AddRange(new object[] {
            "iexplorer",
            "excel",
            "word"});
            this.reportTemplateApplicationColumn.Name = "reportTemplateApplicationColumn";
            this.reportTemplateApplicationColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.reportTemplateApplicationColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // IsActive
            // 
            this.IsActive.DataPropertyName = "IsActive";
            resources.ApplyResources(this.IsActive, "IsActive");
            this.IsActive.Name = "IsActive";
            this.IsActive.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.IsActive.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // reportTemplateIdColumn
            // 
            this.reportTemplateIdColumn.DataPropertyName = "Id";
            resources.ApplyResources(this.reportTemplateIdColumn, "reportTemplateIdColumn");
            this.reportTemplateIdColumn.Name = "reportTemplateIdColumn";
            // 
            // ActiveApplication
            // 
            this.ActiveApplication.DataPropertyName = "ActiveApplication";
            resources.ApplyResources(this.ActiveApplication, "ActiveApplication");
            this.ActiveApplication.Name = "ActiveApplication";
            // 
            // ReportType
            // 
            this.ReportType.DataPropertyName = "ReportType";
            resources.ApplyResources(this.ReportType, "ReportType");
            this.ReportType.Name = "ReportType";
            // 
            // TemplateStatus
            // 
            this.TemplateStatus.DataPropertyName = "TemplateStatus";
            resources.ApplyResources(this.TemplateStatus, "TemplateStatus");
            this.TemplateStatus.Name = "TemplateStatus";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.EditReportButton);
            this.panel1.Controls.Add(this.RemoveReport);
            this.panel1.Controls.Add(this.AddNewReport);
            this.panel1.Controls.Add(this.pasteFileButton);
            this.panel1.Controls.Add(this.pasteClipboardButton);
            this.panel1.Controls.Add(this.reportTemplateTabControl);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // EditReportButton
            // 
            resources.ApplyResources(this.EditReportButton, "EditReportButton");
            this.EditReportButton.Name = "EditReportButton";
            this.EditReportButton.UseVisualStyleBackColor = true;
            this.EditReportButton.Click += new System.EventHandler(this.EditReportButton_Click);
            // 
            // RemoveReport
            // 
            resources.ApplyResources(this.RemoveReport, "RemoveReport");
            this.RemoveReport.Name = "RemoveReport";
            this.RemoveReport.UseVisualStyleBackColor = true;
            this.RemoveReport.Click += new System.EventHandler(this.RemoveReport_Click);
            // 
            // AddNewReport
            // 
            resources.ApplyResources(this.AddNewReport, "AddNewReport");
            this.AddNewReport.Name = "AddNewReport";
            this.AddNewReport.UseVisualStyleBackColor = true;
            this.AddNewReport.Click += new System.EventHandler(this.AddNewReport_Click);
            // 
            // pasteFileButton
            // 
            resources.ApplyResources(this.pasteFileButton, "pasteFileButton");
            this.pasteFileButton.Name = "pasteFileButton";
            this.pasteFileButton.UseVisualStyleBackColor = true;
            this.pasteFileButton.Click += new System.EventHandler(this.pasteFileButton_Click);
            // 
            // pasteClipboardButton
            // 
            resources.ApplyResources(this.pasteClipboardButton, "pasteClipboardButton");
            this.pasteClipboardButton.Image = global::MediaPlanner.Properties.Resources.paste;
            this.pasteClipboardButton.Name = "pasteClipboardButton";
            this.pasteClipboardButton.UseVisualStyleBackColor = true;
            this.pasteClipboardButton.Click += new System.EventHandler(this.pasteClipboardButton_Click);
            // 
            // reportTemplateTabControl
            // 
            resources.ApplyResources(this.reportTemplateTabControl, "reportTemplateTabControl");
            this.reportTemplateTabControl.Controls.Add(this.xmlTemplateTabPage);
            this.reportTemplateTabControl.Controls.Add(this.xsltTemplateTabPage);
            this.reportTemplateTabControl.Name = "reportTemplateTabControl";
            this.reportTemplateTabControl.SelectedIndex = 0;
            // 
            // xmlTemplateTabPage
            // 
            this.xmlTemplateTabPage.Controls.Add(this.xmlTemplateTextBox);
            resources.ApplyResources(this.xmlTemplateTabPage, "xmlTemplateTabPage");
            this.xmlTemplateTabPage.Name = "xmlTemplateTabPage";
            this.xmlTemplateTabPage.UseVisualStyleBackColor = true;
            // 
            // xmlTemplateTextBox
            // 
            this.xmlTemplateTextBox.AcceptsReturn = true;
            this.xmlTemplateTextBox.AcceptsTab = true;
            resources.ApplyResources(this.xmlTemplateTextBox, "xmlTemplateTextBox");
            this.xmlTemplateTextBox.Name = "xmlTemplateTextBox";
            // 
            // xsltTemplateTabPage
            // 
            this.xsltTemplateTabPage.Controls.Add(this.xsltTemplateTextBox);
            resources.ApplyResources(this.xsltTemplateTabPage, "xsltTemplateTabPage");
            this.xsltTemplateTabPage.Name = "xsltTemplateTabPage";
            this.xsltTemplateTabPage.UseVisualStyleBackColor = true;
            // 
            // xsltTemplateTextBox
            // 
            this.xsltTemplateTextBox.AcceptsReturn = true;
            this.xsltTemplateTextBox.AcceptsTab = true;
            resources.ApplyResources(this.xsltTemplateTextBox, "xsltTemplateTextBox");
            this.xsltTemplateTextBox.Name = "xsltTemplateTextBox";
            // 
            // PaymentTypesDataGridView
            // 
            this.PaymentTypesDataGridView.AllowUserToAddRows = false;
            this.PaymentTypesDataGridView.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.PaymentTypesDataGridView, "PaymentTypesDataGridView");
            this.PaymentTypesDataGridView.AutoGenerateColumns = false;
            this.PaymentTypesDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.PaymentTypesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.PaymentTypesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PaymentTypeColumn,
            this.SetColorButtonColumn,
            this.ColorTypeColumn});
            this.PaymentTypesDataGridView.DataSource = this.PaymentTypesBindingSource;
            this.PaymentTypesDataGridView.MultiSelect = false;
            this.PaymentTypesDataGridView.Name = "PaymentTypesDataGridView";
            this.PaymentTypesDataGridView.ReadOnly = true;
            this.PaymentTypesDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.PaymentTypesDataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnSpotTypesGridCellClick);
            // 
            // PaymentTypeColumn
            // 
            this.PaymentTypeColumn.ColorColumnName = "";
            this.PaymentTypeColumn.DataPropertyName = "Name";
            this.PaymentTypeColumn.FillWeight = 10F;
            resources.ApplyResources(this.PaymentTypeColumn, "PaymentTypeColumn");
            this.PaymentTypeColumn.Name = "PaymentTypeColumn";
            this.PaymentTypeColumn.ReadOnly = true;
            this.PaymentTypeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.PaymentTypeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // SetColorButtonColumn
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ButtonFace;
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.NullValue = global::MediaPlanner.Properties.Resources.Str_ChangeColor;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ButtonFace;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            this.SetColorButtonColumn.DefaultCellStyle = dataGridViewCellStyle1;
            this.SetColorButtonColumn.FillWeight = 2.586433F;
            this.SetColorButtonColumn.Name = "SetColorButtonColumn";
            this.SetColorButtonColumn.ReadOnly = true;
            // 
            // ColorTypeColumn
            // 
            this.ColorTypeColumn.DataPropertyName = "Color";
            resources.ApplyResources(this.ColorTypeColumn, "ColorTypeColumn");
            this.ColorTypeColumn.Name = "ColorTypeColumn";
            this.ColorTypeColumn.ReadOnly = true;
            // 
            // optionsTabControl
            // 
            resources.ApplyResources(this.optionsTabControl, "optionsTabControl");
            this.optionsTabControl.Controls.Add(this.generalOptionsTabPage);
            this.optionsTabControl.Controls.Add(this.ViewTabPage);
            this.optionsTabControl.Controls.Add(this.templatesTabPage);
            this.optionsTabControl.Controls.Add(this.colorsPage);
            this.optionsTabControl.Controls.Add(this.mousePage);
            this.optionsTabControl.Controls.Add(this.attrConflictPage);
            this.optionsTabControl.Controls.Add(this.possibleConflicts);
            this.optionsTabControl.Controls.Add(this.logSettingsPage);
            this.optionsTabControl.Controls.Add(this.keyboardPage);
            this.optionsTabControl.Controls.Add(this.presetEditorPage);
            this.optionsTabControl.Controls.Add(this.paymentWayTabPage);
            this.optionsTabControl.Controls.Add(this.staticBlockOffsetPage);
            this.optionsTabControl.Controls.Add(this.reportSaveParamsPage);
            this.optionsTabControl.Controls.Add(this.spotTypesPage);
            this.optionsTabControl.Controls.Add(this.accountingTabPage);
            this.optionsTabControl.Name = "optionsTabControl";
            this.optionsTabControl.SelectedIndex = 0;
            // 
            // generalOptionsTabPage
            // 
            this.generalOptionsTabPage.Controls.Add(this.ExtInfoForOccupationTimeCheckBox);
            this.generalOptionsTabPage.Controls.Add(this.BillAutoNameGenerateCheckBox);
            this.generalOptionsTabPage.Controls.Add(this.groupBox6);
            this.generalOptionsTabPage.Controls.Add(this.label2);
            this.generalOptionsTabPage.Controls.Add(this.defaultPeridDelayForBillTextBox);
            this.generalOptionsTabPage.Controls.Add(this.AutoNameGenerateCheckBox);
            this.generalOptionsTabPage.Controls.Add(this.groupBox4);
            this.generalOptionsTabPage.Controls.Add(this.disableEqualsMpNameСheckBox);
            this.generalOptionsTabPage.Controls.Add(this.useStaticSpotsInBlock);
            this.generalOptionsTabPage.Controls.Add(this.label6);
            this.generalOptionsTabPage.Controls.Add(this.defaultDurationInnerPhonogramTextBox);
            this.generalOptionsTabPage.Controls.Add(this.label4);
            this.generalOptionsTabPage.Controls.Add(this.defaultDirectInclusionDurationTextBox);
            this.generalOptionsTabPage.Controls.Add(this.label1);
            this.generalOptionsTabPage.Controls.Add(this.defaultPhonogramDuration);
            this.generalOptionsTabPage.Controls.Add(this.currencyNameTextBox);
            this.generalOptionsTabPage.Controls.Add(this.currencyNameLabel);
            this.generalOptionsTabPage.Controls.Add(this.simplifiedStateControlСheckBox);
            resources.ApplyResources(this.generalOptionsTabPage, "generalOptionsTabPage");
            this.generalOptionsTabPage.Name = "generalOptionsTabPage";
            this.generalOptionsTabPage.UseVisualStyleBackColor = true;
            // 
            // BillAutoNameGenerateCheckBox
            // 
            resources.ApplyResources(this.BillAutoNameGenerateCheckBox, "BillAutoNameGenerateCheckBox");
            this.BillAutoNameGenerateCheckBox.Name = "BillAutoNameGenerateCheckBox";
            this.BillAutoNameGenerateCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.ClosedForBalanceCheckBox);
            this.groupBox6.Controls.Add(this.AgreedForBalanceCheckBox);
            this.groupBox6.Controls.Add(this.NoneForBalanceCheckBox);
            this.groupBox6.Controls.Add(this.ApprovedForBalanceCheckBox);
            this.groupBox6.Controls.Add(this.OnAirForBalanceCheckBox);
            this.groupBox6.Controls.Add(this.ReservedForBalanceCheckBox);
            this.groupBox6.Controls.Add(this.BlockedForBalanceCheckBox);
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // ClosedForBalanceCheckBox
            // 
            resources.ApplyResources(this.ClosedForBalanceCheckBox, "ClosedForBalanceCheckBox");
            this.ClosedForBalanceCheckBox.Name = "ClosedForBalanceCheckBox";
            this.ClosedForBalanceCheckBox.UseVisualStyleBackColor = true;
            // 
            // AgreedForBalanceCheckBox
            // 
            resources.ApplyResources(this.AgreedForBalanceCheckBox, "AgreedForBalanceCheckBox");
            this.AgreedForBalanceCheckBox.Name = "AgreedForBalanceCheckBox";
            this.AgreedForBalanceCheckBox.UseVisualStyleBackColor = true;
            // 
            // NoneForBalanceCheckBox
            // 
            resources.ApplyResources(this.NoneForBalanceCheckBox, "NoneForBalanceCheckBox");
            this.NoneForBalanceCheckBox.Name = "NoneForBalanceCheckBox";
            this.NoneForBalanceCheckBox.UseVisualStyleBackColor = true;
            // 
            // ApprovedForBalanceCheckBox
            // 
            resources.ApplyResources(this.ApprovedForBalanceCheckBox, "ApprovedForBalanceCheckBox");
            this.ApprovedForBalanceCheckBox.Name = "ApprovedForBalanceCheckBox";
            this.ApprovedForBalanceCheckBox.UseVisualStyleBackColor = true;
            // 
            // OnAirForBalanceCheckBox
            // 
            resources.ApplyResources(this.OnAirForBalanceCheckBox, "OnAirForBalanceCheckBox");
            this.OnAirForBalanceCheckBox.Name = "OnAirForBalanceCheckBox";
            this.OnAirForBalanceCheckBox.UseVisualStyleBackColor = true;
            // 
            // ReservedForBalanceCheckBox
            // 
            resources.ApplyResources(this.ReservedForBalanceCheckBox, "ReservedForBalanceCheckBox");
            this.ReservedForBalanceCheckBox.Name = "ReservedForBalanceCheckBox";
            this.ReservedForBalanceCheckBox.UseVisualStyleBackColor = true;
            // 
            // BlockedForBalanceCheckBox
            // 
            resources.ApplyResources(this.BlockedForBalanceCheckBox, "BlockedForBalanceCheckBox");
            this.BlockedForBalanceCheckBox.Name = "BlockedForBalanceCheckBox";
            this.BlockedForBalanceCheckBox.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // defaultPeridDelayForBillTextBox
            // 
            resources.ApplyResources(this.defaultPeridDelayForBillTextBox, "defaultPeridDelayForBillTextBox");
            this.defaultPeridDelayForBillTextBox.Name = "defaultPeridDelayForBillTextBox";
            // 
            // AutoNameGenerateCheckBox
            // 
            resources.ApplyResources(this.AutoNameGenerateCheckBox, "AutoNameGenerateCheckBox");
            this.AutoNameGenerateCheckBox.Name = "AutoNameGenerateCheckBox";
            this.AutoNameGenerateCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.ApprovedForReadingCheckBox);
            this.groupBox4.Controls.Add(this.OnAirForReadingCheckBox);
            this.groupBox4.Controls.Add(this.ReservedForReadingCheckBox);
            this.groupBox4.Controls.Add(this.BlockedForReadingCheckBox);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // ApprovedForReadingCheckBox
            // 
            resources.ApplyResources(this.ApprovedForReadingCheckBox, "ApprovedForReadingCheckBox");
            this.ApprovedForReadingCheckBox.Name = "ApprovedForReadingCheckBox";
            this.ApprovedForReadingCheckBox.UseVisualStyleBackColor = true;
            // 
            // OnAirForReadingCheckBox
            // 
            resources.ApplyResources(this.OnAirForReadingCheckBox, "OnAirForReadingCheckBox");
            this.OnAirForReadingCheckBox.Name = "OnAirForReadingCheckBox";
            this.OnAirForReadingCheckBox.UseVisualStyleBackColor = true;
            // 
            // ReservedForReadingCheckBox
            // 
            resources.ApplyResources(this.ReservedForReadingCheckBox, "ReservedForReadingCheckBox");
            this.ReservedForReadingCheckBox.Name = "ReservedForReadingCheckBox";
            this.ReservedForReadingCheckBox.UseVisualStyleBackColor = true;
            // 
            // BlockedForReadingCheckBox
            // 
            resources.ApplyResources(this.BlockedForReadingCheckBox, "BlockedForReadingCheckBox");
            this.BlockedForReadingCheckBox.Name = "BlockedForReadingCheckBox";
            this.BlockedForReadingCheckBox.UseVisualStyleBackColor = true;
            // 
            // disableEqualsMpNameСheckBox
            // 
            resources.ApplyResources(this.disableEqualsMpNameСheckBox, "disableEqualsMpNameСheckBox");
            this.disableEqualsMpNameСheckBox.Name = "disableEqualsMpNameСheckBox";
            this.disableEqualsMpNameСheckBox.UseVisualStyleBackColor = true;
            // 
            // useStaticSpotsInBlock
            // 
            resources.ApplyResources(this.useStaticSpotsInBlock, "useStaticSpotsInBlock");
            this.useStaticSpotsInBlock.Name = "useStaticSpotsInBlock";
            this.useStaticSpotsInBlock.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // defaultDurationInnerPhonogramTextBox
            // 
            resources.ApplyResources(this.defaultDurationInnerPhonogramTextBox, "defaultDurationInnerPhonogramTextBox");
            this.defaultDurationInnerPhonogramTextBox.Name = "defaultDurationInnerPhonogramTextBox";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // defaultDirectInclusionDurationTextBox
            // 
            resources.ApplyResources(this.defaultDirectInclusionDurationTextBox, "defaultDirectInclusionDurationTextBox");
            this.defaultDirectInclusionDurationTextBox.Name = "defaultDirectInclusionDurationTextBox";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // defaultPhonogramDuration
            // 
            resources.ApplyResources(this.defaultPhonogramDuration, "defaultPhonogramDuration");
            this.defaultPhonogramDuration.Name = "defaultPhonogramDuration";
            // 
            // currencyNameTextBox
            // 
            resources.ApplyResources(this.currencyNameTextBox, "currencyNameTextBox");
            this.currencyNameTextBox.Name = "currencyNameTextBox";
            // 
            // currencyNameLabel
            // 
            resources.ApplyResources(this.currencyNameLabel, "currencyNameLabel");
            this.currencyNameLabel.Name = "currencyNameLabel";
            // 
            // simplifiedStateControlСheckBox
            // 
            resources.ApplyResources(this.simplifiedStateControlСheckBox, "simplifiedStateControlСheckBox");
            this.simplifiedStateControlСheckBox.Name = "simplifiedStateControlСheckBox";
            this.simplifiedStateControlСheckBox.UseVisualStyleBackColor = true;
            // 
            // ViewTabPage
            // 
            this.ViewTabPage.Controls.Add(this.HorizontalGridScale);
            this.ViewTabPage.Controls.Add(this.label17);
            this.ViewTabPage.Controls.Add(this.SpotsViewStyleList);
            this.ViewTabPage.Controls.Add(this.label11);
            this.ViewTabPage.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.ViewTabPage, "ViewTabPage");
            this.ViewTabPage.Name = "ViewTabPage";
            this.ViewTabPage.UseVisualStyleBackColor = true;
            // 
            // HorizontalGridScale
            // 
            resources.ApplyResources(this.HorizontalGridScale, "HorizontalGridScale");
            this.HorizontalGridScale.Maximum = new decimal(new int[] {
            150,
            0,
            0,
            0});
            this.HorizontalGridScale.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.HorizontalGridScale.Name = "HorizontalGridScale";
            this.HorizontalGridScale.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // SpotsViewStyleList
            // 
            this.SpotsViewStyleList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SpotsViewStyleList.FormattingEnabled = true;
            this.SpotsViewStyleList.Items.AddRange(new object[] {
            resources.GetString("SpotsViewStyleList.Items"),
            resources.GetString("SpotsViewStyleList.Items1")});
            resources.ApplyResources(this.SpotsViewStyleList, "SpotsViewStyleList");
            this.SpotsViewStyleList.Name = "SpotsViewStyleList";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.groupBox3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.NoneCheckBox);
            this.groupBox3.Controls.Add(this.ApprovedCheckBox);
            this.groupBox3.Controls.Add(this.OnAirCheckBox);
            this.groupBox3.Controls.Add(this.ReservedCheckBox);
            this.groupBox3.Controls.Add(this.BlockedCheckBox);
            this.groupBox3.Controls.Add(this.agreedCheckBox);
            this.groupBox3.Controls.Add(this.ClosedCheckBox);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // NoneCheckBox
            // 
            resources.ApplyResources(this.NoneCheckBox, "NoneCheckBox");
            this.NoneCheckBox.Name = "NoneCheckBox";
            this.NoneCheckBox.UseVisualStyleBackColor = true;
            this.NoneCheckBox.CheckedChanged += new System.EventHandler(this.NoneCheckBox_CheckedChanged);
            // 
            // ApprovedCheckBox
            // 
            resources.ApplyResources(this.ApprovedCheckBox, "ApprovedCheckBox");
            this.ApprovedCheckBox.Name = "ApprovedCheckBox";
            this.ApprovedCheckBox.UseVisualStyleBackColor = true;
            this.ApprovedCheckBox.CheckedChanged += new System.EventHandler(this.ApprovedCheckBox_CheckedChanged);
            // 
            // OnAirCheckBox
            // 
            resources.ApplyResources(this.OnAirCheckBox, "OnAirCheckBox");
            this.OnAirCheckBox.Name = "OnAirCheckBox";
            this.OnAirCheckBox.UseVisualStyleBackColor = true;
            this.OnAirCheckBox.CheckedChanged += new System.EventHandler(this.OnAirCheckBox_CheckedChanged);
            // 
            // ReservedCheckBox
            // 
            resources.ApplyResources(this.ReservedCheckBox, "ReservedCheckBox");
            this.ReservedCheckBox.Name = "ReservedCheckBox";
            this.ReservedCheckBox.UseVisualStyleBackColor = true;
            this.ReservedCheckBox.CheckedChanged += new System.EventHandler(this.ReservedCheckBox_CheckedChanged);
            // 
            // BlockedCheckBox
            // 
            resources.ApplyResources(this.BlockedCheckBox, "BlockedCheckBox");
            this.BlockedCheckBox.Name = "BlockedCheckBox";
            this.BlockedCheckBox.UseVisualStyleBackColor = true;
            this.BlockedCheckBox.CheckedChanged += new System.EventHandler(this.BlockedCheckBox_CheckedChanged);
            // 
            // agreedCheckBox
            // 
            resources.ApplyResources(this.agreedCheckBox, "agreedCheckBox");
            this.agreedCheckBox.Name = "agreedCheckBox";
            this.agreedCheckBox.UseVisualStyleBackColor = true;
            this.agreedCheckBox.CheckedChanged += new System.EventHandler(this.agreedCheckBox_CheckedChanged);
            // 
            // ClosedCheckBox
            // 
            resources.ApplyResources(this.ClosedCheckBox, "ClosedCheckBox");
            this.ClosedCheckBox.Name = "ClosedCheckBox";
            this.ClosedCheckBox.UseVisualStyleBackColor = true;
            this.ClosedCheckBox.CheckedChanged += new System.EventHandler(this.ClosedCheckBox_CheckedChanged);
            // 
            // templatesTabPage
            // 
            this.templatesTabPage.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this.templatesTabPage, "templatesTabPage");
            this.templatesTabPage.Name = "templatesTabPage";
            this.templatesTabPage.UseVisualStyleBackColor = true;
            // 
            // colorsPage
            // 
            this.colorsPage.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.colorsPage, "colorsPage");
            this.colorsPage.Name = "colorsPage";
            this.colorsPage.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.fontGroupBox);
            this.groupBox1.Controls.Add(this.customBackColorButton);
            this.groupBox1.Controls.Add(this.customForeColorButton);
            this.groupBox1.Controls.Add(this.backColorComboBox);
            this.groupBox1.Controls.Add(this.foreColorComboBox);
            this.groupBox1.Controls.Add(this.useDefaultsButton);
            this.groupBox1.Controls.Add(this.elementsListBox);
            this.groupBox1.Controls.Add(this.foreColorLabel);
            this.groupBox1.Controls.Add(this.backColorLabel);
            this.groupBox1.Controls.Add(this.elementsLabel);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // fontGroupBox
            // 
            resources.ApplyResources(this.fontGroupBox, "fontGroupBox");
            this.fontGroupBox.Controls.Add(this.underlineCheckBox);
            this.fontGroupBox.Controls.Add(this.italicCheckBox);
            this.fontGroupBox.Controls.Add(this.boldCheckBox);
            this.fontGroupBox.Name = "fontGroupBox";
            this.fontGroupBox.TabStop = false;
            // 
            // underlineCheckBox
            // 
            resources.ApplyResources(this.underlineCheckBox, "underlineCheckBox");
            this.underlineCheckBox.Checked = true;
            this.underlineCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.underlineCheckBox.Name = "underlineCheckBox";
            this.underlineCheckBox.UseVisualStyleBackColor = true;
            // 
            // italicCheckBox
            // 
            resources.ApplyResources(this.italicCheckBox, "italicCheckBox");
            this.italicCheckBox.Checked = true;
            this.italicCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.italicCheckBox.Name = "italicCheckBox";
            this.italicCheckBox.UseVisualStyleBackColor = true;
            // 
            // boldCheckBox
            // 
            resources.ApplyResources(this.boldCheckBox, "boldCheckBox");
            this.boldCheckBox.Checked = true;
            this.boldCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.boldCheckBox.Name = "boldCheckBox";
            this.boldCheckBox.UseVisualStyleBackColor = true;
            // 
            // customBackColorButton
            // 
            resources.ApplyResources(this.customBackColorButton, "customBackColorButton");
            this.customBackColorButton.Name = "customBackColorButton";
            this.customBackColorButton.UseVisualStyleBackColor = true;
            this.customBackColorButton.Click += new System.EventHandler(this.customBackColorButton_Click);
            // 
            // customForeColorButton
            // 
            resources.ApplyResources(this.customForeColorButton, "customForeColorButton");
            this.customForeColorButton.Name = "customForeColorButton";
            this.customForeColorButton.UseVisualStyleBackColor = true;
            this.customForeColorButton.Click += new System.EventHandler(this.customForeColorButton_Click);
            // 
            // backColorComboBox
            // 
            resources.ApplyResources(this.backColorComboBox, "backColorComboBox");
            this.backColorComboBox.Color = System.Drawing.Color.Empty;
            this.backColorComboBox.DefaultColor = System.Drawing.Color.Empty;
            this.backColorComboBox.DefaultColorRepr = System.Drawing.Color.Empty;
            this.backColorComboBox.Name = "backColorComboBox";
            // 
            // foreColorComboBox
            // 
            resources.ApplyResources(this.foreColorComboBox, "foreColorComboBox");
            this.foreColorComboBox.Color = System.Drawing.Color.Empty;
            this.foreColorComboBox.DefaultColor = System.Drawing.Color.Empty;
            this.foreColorComboBox.DefaultColorRepr = System.Drawing.Color.Empty;
            this.foreColorComboBox.Name = "foreColorComboBox";
            // 
            // useDefaultsButton
            // 
            resources.ApplyResources(this.useDefaultsButton, "useDefaultsButton");
            this.useDefaultsButton.Name = "useDefaultsButton";
            this.useDefaultsButton.UseVisualStyleBackColor = true;
            this.useDefaultsButton.Click += new System.EventHandler(this.useDefaultsButton_Click);
            // 
            // elementsListBox
            // 
            resources.ApplyResources(this.elementsListBox, "elementsListBox");
            this.elementsListBox.FormattingEnabled = true;
            this.elementsListBox.Name = "elementsListBox";
            this.elementsListBox.SelectedIndexChanged += new System.EventHandler(this.elementsListBox_SelectedIndexChanged);
            // 
            // foreColorLabel
            // 
            resources.ApplyResources(this.foreColorLabel, "foreColorLabel");
            this.foreColorLabel.Name = "foreColorLabel";
            // 
            // backColorLabel
            // 
            resources.ApplyResources(this.backColorLabel, "backColorLabel");
            this.backColorLabel.Name = "backColorLabel";
            // 
            // elementsLabel
            // 
            resources.ApplyResources(this.elementsLabel, "elementsLabel");
            this.elementsLabel.Name = "elementsLabel";
            // 
            // mousePage
            // 
            this.mousePage.Controls.Add(this.removeMouseClickButton);
            this.mousePage.Controls.Add(this.mouseClicksListBox);
            this.mousePage.Controls.Add(this.clickSensorLabel);
            this.mousePage.Controls.Add(this.mouseActionsListBox);
            this.mousePage.Controls.Add(this.label7);
            resources.ApplyResources(this.mousePage, "mousePage");
            this.mousePage.Name = "mousePage";
            this.mousePage.UseVisualStyleBackColor = true;
            // 
            // removeMouseClickButton
            // 
            resources.ApplyResources(this.removeMouseClickButton, "removeMouseClickButton");
            this.removeMouseClickButton.Name = "removeMouseClickButton";
            this.removeMouseClickButton.UseVisualStyleBackColor = true;
            this.removeMouseClickButton.Click += new System.EventHandler(this.removeMouseClickButton_Click);
            // 
            // mouseClicksListBox
            // 
            resources.ApplyResources(this.mouseClicksListBox, "mouseClicksListBox");
            this.mouseClicksListBox.FormattingEnabled = true;
            this.mouseClicksListBox.Name = "mouseClicksListBox";
            this.mouseClicksListBox.SelectedIndexChanged += new System.EventHandler(this.mouseClicksListBox_SelectedIndexChanged);
            // 
            // clickSensorLabel
            // 
            resources.ApplyResources(this.clickSensorLabel, "clickSensorLabel");
            this.clickSensorLabel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.clickSensorLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.clickSensorLabel.Name = "clickSensorLabel";
            this.clickSensorLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.clickSensorLabel_MouseClick);
            this.clickSensorLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.clickSensorLabel_MouseDoubleClick);
            // 
            // mouseActionsListBox
            // 
            resources.ApplyResources(this.mouseActionsListBox, "mouseActionsListBox");
            this.mouseActionsListBox.FormattingEnabled = true;
            this.mouseActionsListBox.Name = "mouseActionsListBox";
            this.mouseActionsListBox.SelectedIndexChanged += new System.EventHandler(this.mouseActionsListBox_SelectedIndexChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // attrConflictPage
            // 
            this.attrConflictPage.Controls.Add(this.notEmptyBlockOverflowCheckableGroupBox);
            this.attrConflictPage.Controls.Add(this.disallowAddSpotToOverflowBlockCheck);
            this.attrConflictPage.Controls.Add(this.emptyPhLabelsList);
            this.attrConflictPage.Controls.Add(this.label19);
            this.attrConflictPage.Controls.Add(this.voiceRepeatCheckBox);
            this.attrConflictPage.Controls.Add(this.severalSpotsInBlockList);
            this.attrConflictPage.Controls.Add(this.label16);
            this.attrConflictPage.Controls.Add(this.oneClientConflictCheck);
            this.attrConflictPage.Controls.Add(this.lengthControlOverflowCheckableGroupBox);
            this.attrConflictPage.Controls.Add(this.attrListLabel);
            this.attrConflictPage.Controls.Add(this.dataGridViewEx1);
            resources.ApplyResources(this.attrConflictPage, "attrConflictPage");
            this.attrConflictPage.Name = "attrConflictPage";
            this.attrConflictPage.UseVisualStyleBackColor = true;
            // 
            // notEmptyBlockOverflowCheckableGroupBox
            // 
            this.notEmptyBlockOverflowCheckableGroupBox.Controls.Add(this.notEmptyBlocklengthControlOverflowLabel);
            this.notEmptyBlockOverflowCheckableGroupBox.Controls.Add(this.notEmptyBlockOverflowLenghtTextBox);
            resources.ApplyResources(this.notEmptyBlockOverflowCheckableGroupBox, "notEmptyBlockOverflowCheckableGroupBox");
            this.notEmptyBlockOverflowCheckableGroupBox.Name = "notEmptyBlockOverflowCheckableGroupBox";
            this.notEmptyBlockOverflowCheckableGroupBox.TabStop = false;
            // 
            // notEmptyBlocklengthControlOverflowLabel
            // 
            resources.ApplyResources(this.notEmptyBlocklengthControlOverflowLabel, "notEmptyBlocklengthControlOverflowLabel");
            this.notEmptyBlocklengthControlOverflowLabel.Name = "notEmptyBlocklengthControlOverflowLabel";
            // 
            // notEmptyBlockOverflowLenghtTextBox
            // 
            resources.ApplyResources(this.notEmptyBlockOverflowLenghtTextBox, "notEmptyBlockOverflowLenghtTextBox");
            this.notEmptyBlockOverflowLenghtTextBox.Name = "notEmptyBlockOverflowLenghtTextBox";
            // 
            // disallowAddSpotToOverflowBlockCheck
            // 
            resources.ApplyResources(this.disallowAddSpotToOverflowBlockCheck, "disallowAddSpotToOverflowBlockCheck");
            this.disallowAddSpotToOverflowBlockCheck.Name = "disallowAddSpotToOverflowBlockCheck";
            this.disallowAddSpotToOverflowBlockCheck.UseVisualStyleBackColor = true;
            // 
            // emptyPhLabelsList
            // 
            this.emptyPhLabelsList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.emptyPhLabelsList.FormattingEnabled = true;
            resources.ApplyResources(this.emptyPhLabelsList, "emptyPhLabelsList");
            this.emptyPhLabelsList.Name = "emptyPhLabelsList";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // voiceRepeatCheckBox
            // 
            resources.ApplyResources(this.voiceRepeatCheckBox, "voiceRepeatCheckBox");
            this.voiceRepeatCheckBox.Name = "voiceRepeatCheckBox";
            this.voiceRepeatCheckBox.UseVisualStyleBackColor = true;
            // 
            // severalSpotsInBlockList
            // 
            this.severalSpotsInBlockList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.severalSpotsInBlockList.FormattingEnabled = true;
            this.severalSpotsInBlockList.Items.AddRange(new object[] {
            resources.GetString("severalSpotsInBlockList.Items"),
            resources.GetString("severalSpotsInBlockList.Items1"),
            resources.GetString("severalSpotsInBlockList.Items2")});
            resources.ApplyResources(this.severalSpotsInBlockList, "severalSpotsInBlockList");
            this.severalSpotsInBlockList.Name = "severalSpotsInBlockList";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // oneClientConflictCheck
            // 
            resources.ApplyResources(this.oneClientConflictCheck, "oneClientConflictCheck");
            this.oneClientConflictCheck.Name = "oneClientConflictCheck";
            this.oneClientConflictCheck.UseVisualStyleBackColor = true;
            // 
            // lengthControlOverflowCheckableGroupBox
            // 
            this.lengthControlOverflowCheckableGroupBox.Controls.Add(this.lengthControlOverflowLabel);
            this.lengthControlOverflowCheckableGroupBox.Controls.Add(this.lengthControlOverflowTextBox);
            resources.ApplyResources(this.lengthControlOverflowCheckableGroupBox, "lengthControlOverflowCheckableGroupBox");
            this.lengthControlOverflowCheckableGroupBox.Name = "lengthControlOverflowCheckableGroupBox";
            this.lengthControlOverflowCheckableGroupBox.TabStop = false;
            // 
            // lengthControlOverflowLabel
            // 
            resources.ApplyResources(this.lengthControlOverflowLabel, "lengthControlOverflowLabel");
            this.lengthControlOverflowLabel.Name = "lengthControlOverflowLabel";
            // 
            // lengthControlOverflowTextBox
            // 
            resources.ApplyResources(this.lengthControlOverflowTextBox, "lengthControlOverflowTextBox");
            this.lengthControlOverflowTextBox.Name = "lengthControlOverflowTextBox";
            // 
            // attrListLabel
            // 
            resources.ApplyResources(this.attrListLabel, "attrListLabel");
            this.attrListLabel.Name = "attrListLabel";
            // 
            // dataGridViewEx1
            // 
            this.dataGridViewEx1.AllowUserToAddRows = false;
            this.dataGridViewEx1.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dataGridViewEx1, "dataGridViewEx1");
            this.dataGridViewEx1.AutoGenerateColumns = false;
            this.dataGridViewEx1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewEx1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.attrNameColumn,
            this.checkConflictColumn});
            this.dataGridViewEx1.DataSource = this.attrSource;
            this.dataGridViewEx1.Name = "dataGridViewEx1";
            // 
            // attrNameColumn
            // 
            this.attrNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.attrNameColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.attrNameColumn, "attrNameColumn");
            this.attrNameColumn.Name = "attrNameColumn";
            this.attrNameColumn.ReadOnly = true;
            this.attrNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // checkConflictColumn
            // 
            this.checkConflictColumn.DataPropertyName = "CheckConflicts";
            resources.ApplyResources(this.checkConflictColumn, "checkConflictColumn");
            this.checkConflictColumn.Name = "checkConflictColumn";
            this.checkConflictColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // possibleConflicts
            // 
            this.possibleConflicts.Controls.Add(this.dataGridPossibleConflicts);
            this.possibleConflicts.Controls.Add(this.label8);
            resources.ApplyResources(this.possibleConflicts, "possibleConflicts");
            this.possibleConflicts.Name = "possibleConflicts";
            this.possibleConflicts.UseVisualStyleBackColor = true;
            // 
            // dataGridPossibleConflicts
            // 
            this.dataGridPossibleConflicts.AllowUserToAddRows = false;
            this.dataGridPossibleConflicts.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dataGridPossibleConflicts, "dataGridPossibleConflicts");
            this.dataGridPossibleConflicts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridPossibleConflicts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ConflictType,
            this.Impossible,
            this.Conflict});
            this.dataGridPossibleConflicts.MultiSelect = false;
            this.dataGridPossibleConflicts.Name = "dataGridPossibleConflicts";
            // 
            // ConflictType
            // 
            this.ConflictType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ConflictType.DataPropertyName = "Name";
            resources.ApplyResources(this.ConflictType, "ConflictType");
            this.ConflictType.Name = "ConflictType";
            this.ConflictType.ReadOnly = true;
            this.ConflictType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ConflictType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // Impossible
            // 
            this.Impossible.DataPropertyName = "Checked";
            resources.ApplyResources(this.Impossible, "Impossible");
            this.Impossible.Name = "Impossible";
            // 
            // Conflict
            // 
            this.Conflict.DataPropertyName = "Conflict";
            this.Conflict.Name = "Conflict";
            resources.ApplyResources(this.Conflict, "Conflict");
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // logSettingsPage
            // 
            this.logSettingsPage.Controls.Add(this.ActionsDataGrid);
            this.logSettingsPage.Controls.Add(this.label10);
            this.logSettingsPage.Controls.Add(this.cashbookBox);
            resources.ApplyResources(this.logSettingsPage, "logSettingsPage");
            this.logSettingsPage.Name = "logSettingsPage";
            this.logSettingsPage.UseVisualStyleBackColor = true;
            // 
            // ActionsDataGrid
            // 
            this.ActionsDataGrid.AllowUserToAddRows = false;
            this.ActionsDataGrid.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.ActionsDataGrid, "ActionsDataGrid");
            this.ActionsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ActionsDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Action,
            this.ActionName,
            this.Checked});
            this.ActionsDataGrid.MultiSelect = false;
            this.ActionsDataGrid.Name = "ActionsDataGrid";
            // 
            // Action
            // 
            this.Action.DataPropertyName = "Action";
            resources.ApplyResources(this.Action, "Action");
            this.Action.Name = "Action";
            this.Action.ReadOnly = true;
            // 
            // ActionName
            // 
            this.ActionName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ActionName.DataPropertyName = "ActionName";
            resources.ApplyResources(this.ActionName, "ActionName");
            this.ActionName.Name = "ActionName";
            this.ActionName.ReadOnly = true;
            this.ActionName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ActionName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // Checked
            // 
            this.Checked.DataPropertyName = "Checked";
            resources.ApplyResources(this.Checked, "Checked");
            this.Checked.Name = "Checked";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // cashbookBox
            // 
            this.cashbookBox.Controls.Add(this.label9);
            this.cashbookBox.Controls.Add(this.CacheBookPath);
            this.cashbookBox.Controls.Add(this.SetLogPathBtn);
            this.cashbookBox.Controls.Add(this.EnableLogWriter);
            this.cashbookBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.cashbookBox, "cashbookBox");
            this.cashbookBox.Name = "cashbookBox";
            this.cashbookBox.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // CacheBookPath
            // 
            resources.ApplyResources(this.CacheBookPath, "CacheBookPath");
            this.CacheBookPath.Name = "CacheBookPath";
            this.CacheBookPath.ReadOnly = true;
            // 
            // SetLogPathBtn
            // 
            resources.ApplyResources(this.SetLogPathBtn, "SetLogPathBtn");
            this.SetLogPathBtn.Name = "SetLogPathBtn";
            this.SetLogPathBtn.UseVisualStyleBackColor = true;
            this.SetLogPathBtn.Click += new System.EventHandler(this.SetLogPathBtn_Click);
            // 
            // EnableLogWriter
            // 
            resources.ApplyResources(this.EnableLogWriter, "EnableLogWriter");
            this.EnableLogWriter.Name = "EnableLogWriter";
            this.EnableLogWriter.UseVisualStyleBackColor = true;
            // 
            // keyboardPage
            // 
            this.keyboardPage.Controls.Add(this.ShortcutsDataGrid);
            this.keyboardPage.Controls.Add(this.shortCutsLabel);
            resources.ApplyResources(this.keyboardPage, "keyboardPage");
            this.keyboardPage.Name = "keyboardPage";
            this.keyboardPage.UseVisualStyleBackColor = true;
            // 
            // ShortcutsDataGrid
            // 
            this.ShortcutsDataGrid.AllowUserToAddRows = false;
            this.ShortcutsDataGrid.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.ShortcutsDataGrid, "ShortcutsDataGrid");
            this.ShortcutsDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ShortcutsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ShortcutsDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ShortCutAction,
            this.ShortCutType,
            this.ShortCutObjectId,
            this.Shortcut,
            this.ShortCutCode});
            this.ShortcutsDataGrid.MultiSelect = false;
            this.ShortcutsDataGrid.Name = "ShortcutsDataGrid";
            this.ShortcutsDataGrid.ReadOnly = true;
            this.ShortcutsDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.ShortcutsDataGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyboardEdit_OnKeyDown);
            // 
            // ShortCutAction
            // 
            this.ShortCutAction.DataPropertyName = "Description";
            resources.ApplyResources(this.ShortCutAction, "ShortCutAction");
            this.ShortCutAction.Name = "ShortCutAction";
            this.ShortCutAction.ReadOnly = true;
            // 
            // ShortCutType
            // 
            this.ShortCutType.DataPropertyName = "ShortCutType";
            resources.ApplyResources(this.ShortCutType, "ShortCutType");
            this.ShortCutType.Name = "ShortCutType";
            this.ShortCutType.ReadOnly = true;
            // 
            // ShortCutObjectId
            // 
            this.ShortCutObjectId.DataPropertyName = "ShortCutObjectId";
            resources.ApplyResources(this.ShortCutObjectId, "ShortCutObjectId");
            this.ShortCutObjectId.Name = "ShortCutObjectId";
            this.ShortCutObjectId.ReadOnly = true;
            // 
            // Shortcut
            // 
            this.Shortcut.DataPropertyName = "ShortCut";
            resources.ApplyResources(this.Shortcut, "Shortcut");
            this.Shortcut.Name = "Shortcut";
            this.Shortcut.ReadOnly = true;
            // 
            // ShortCutCode
            // 
            this.ShortCutCode.DataPropertyName = "ShortCutCode";
            resources.ApplyResources(this.ShortCutCode, "ShortCutCode");
            this.ShortCutCode.Name = "ShortCutCode";
            this.ShortCutCode.ReadOnly = true;
            // 
            // shortCutsLabel
            // 
            resources.ApplyResources(this.shortCutsLabel, "shortCutsLabel");
            this.shortCutsLabel.Name = "shortCutsLabel";
            // 
            // presetEditorPage
            // 
            this.presetEditorPage.Controls.Add(this.label13);
            this.presetEditorPage.Controls.Add(this.NetworksList);
            this.presetEditorPage.Controls.Add(this.InsertScheduleBtn);
            this.presetEditorPage.Controls.Add(this.RemoveScheduleBtn);
            this.presetEditorPage.Controls.Add(this.SchedulesLabel);
            this.presetEditorPage.Controls.Add(this.AvailableSchedules);
            this.presetEditorPage.Controls.Add(this.label12);
            this.presetEditorPage.Controls.Add(this.RegionsTreeView);
            resources.ApplyResources(this.presetEditorPage, "presetEditorPage");
            this.presetEditorPage.Name = "presetEditorPage";
            this.presetEditorPage.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // NetworksList
            // 
            this.NetworksList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.NetworksList.FormattingEnabled = true;
            resources.ApplyResources(this.NetworksList, "NetworksList");
            this.NetworksList.Name = "NetworksList";
            this.NetworksList.SelectedIndexChanged += new System.EventHandler(this.OnNetworkChanged);
            // 
            // InsertScheduleBtn
            // 
            resources.ApplyResources(this.InsertScheduleBtn, "InsertScheduleBtn");
            this.InsertScheduleBtn.Name = "InsertScheduleBtn";
            this.InsertScheduleBtn.UseVisualStyleBackColor = true;
            this.InsertScheduleBtn.Click += new System.EventHandler(this.InsertScheduleBtn_Click);
            // 
            // RemoveScheduleBtn
            // 
            resources.ApplyResources(this.RemoveScheduleBtn, "RemoveScheduleBtn");
            this.RemoveScheduleBtn.Name = "RemoveScheduleBtn";
            this.RemoveScheduleBtn.UseVisualStyleBackColor = true;
            this.RemoveScheduleBtn.Click += new System.EventHandler(this.RemoveScheduleBtn_Click);
            // 
            // SchedulesLabel
            // 
            resources.ApplyResources(this.SchedulesLabel, "SchedulesLabel");
            this.SchedulesLabel.Name = "SchedulesLabel";
            // 
            // AvailableSchedules
            // 
            this.AvailableSchedules.CheckOnClick = true;
            this.AvailableSchedules.FormattingEnabled = true;
            resources.ApplyResources(this.AvailableSchedules, "AvailableSchedules");
            this.AvailableSchedules.Name = "AvailableSchedules";
            this.AvailableSchedules.SelectedIndexChanged += new System.EventHandler(this.OnAvailableSchedulesChecked);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // RegionsTreeView
            // 
            this.RegionsTreeView.HideSelection = false;
            resources.ApplyResources(this.RegionsTreeView, "RegionsTreeView");
            this.RegionsTreeView.Name = "RegionsTreeView";
            this.RegionsTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.OnNodeMouseClick);
            // 
            // paymentWayTabPage
            // 
            this.paymentWayTabPage.Controls.Add(this.PaymentTypesDataGridView);
            this.paymentWayTabPage.Controls.Add(this.label15);
            this.paymentWayTabPage.Controls.Add(this.RemoveSpotType);
            this.paymentWayTabPage.Controls.Add(this.AddSpotType);
            this.paymentWayTabPage.Controls.Add(this.SpotsType);
            this.paymentWayTabPage.Controls.Add(this.label14);
            resources.ApplyResources(this.paymentWayTabPage, "paymentWayTabPage");
            this.paymentWayTabPage.Name = "paymentWayTabPage";
            this.paymentWayTabPage.UseVisualStyleBackColor = true;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // RemoveSpotType
            // 
            resources.ApplyResources(this.RemoveSpotType, "RemoveSpotType");
            this.RemoveSpotType.Name = "RemoveSpotType";
            this.RemoveSpotType.UseVisualStyleBackColor = true;
            this.RemoveSpotType.Click += new System.EventHandler(this.RemoveSpotType_Click);
            // 
            // AddSpotType
            // 
            resources.ApplyResources(this.AddSpotType, "AddSpotType");
            this.AddSpotType.Name = "AddSpotType";
            this.AddSpotType.UseVisualStyleBackColor = true;
            this.AddSpotType.Click += new System.EventHandler(this.AddSpotType_Click);
            // 
            // SpotsType
            // 
            resources.ApplyResources(this.SpotsType, "SpotsType");
            this.SpotsType.Name = "SpotsType";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // staticBlockOffsetPage
            // 
            this.staticBlockOffsetPage.Controls.Add(this.SheduleServiceDataGrid);
            this.staticBlockOffsetPage.Controls.Add(this.label20);
            resources.ApplyResources(this.staticBlockOffsetPage, "staticBlockOffsetPage");
            this.staticBlockOffsetPage.Name = "staticBlockOffsetPage";
            this.staticBlockOffsetPage.UseVisualStyleBackColor = true;
            // 
            // SheduleServiceDataGrid
            // 
            this.SheduleServiceDataGrid.AllowUserToAddRows = false;
            this.SheduleServiceDataGrid.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.SheduleServiceDataGrid, "SheduleServiceDataGrid");
            this.SheduleServiceDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.SheduleServiceDataGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.SheduleServiceDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.SheduleServiceDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NetworkName,
            this.StaticOffsetValue,
            this.NetworkId});
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.SheduleServiceDataGrid.DefaultCellStyle = dataGridViewCellStyle5;
            this.SheduleServiceDataGrid.MultiSelect = false;
            this.SheduleServiceDataGrid.Name = "SheduleServiceDataGrid";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.SheduleServiceDataGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.SheduleServiceDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            // 
            // NetworkName
            // 
            this.NetworkName.DataPropertyName = "NetworkName";
            resources.ApplyResources(this.NetworkName, "NetworkName");
            this.NetworkName.Name = "NetworkName";
            this.NetworkName.ReadOnly = true;
            // 
            // StaticOffsetValue
            // 
            this.StaticOffsetValue.DataPropertyName = "StaticOffsetValue";
            dataGridViewCellStyle9.Format = "N0";
            dataGridViewCellStyle9.NullValue = null;
            this.StaticOffsetValue.DefaultCellStyle = dataGridViewCellStyle9;
            resources.ApplyResources(this.StaticOffsetValue, "StaticOffsetValue");
            this.StaticOffsetValue.Name = "StaticOffsetValue";
            // 
            // NetworkId
            // 
            this.NetworkId.DataPropertyName = "NetworkId";
            resources.ApplyResources(this.NetworkId, "NetworkId");
            this.NetworkId.Name = "NetworkId";
            this.NetworkId.ReadOnly = true;
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // reportSaveParamsPage
            // 
            this.reportSaveParamsPage.Controls.Add(this.groupBox5);
            this.reportSaveParamsPage.Controls.Add(this.openReportCheckBox);
            this.reportSaveParamsPage.Controls.Add(this.SelectCatalogButton);
            this.reportSaveParamsPage.Controls.Add(this.ReportCatalogTextBox);
            this.reportSaveParamsPage.Controls.Add(this.ReportSaveCatalogLabel);
            resources.ApplyResources(this.reportSaveParamsPage, "reportSaveParamsPage");
            this.reportSaveParamsPage.Name = "reportSaveParamsPage";
            this.reportSaveParamsPage.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.createNewReportRadioButton);
            this.groupBox5.Controls.Add(this.askReportRadioButton);
            this.groupBox5.Controls.Add(this.overrideReportRadioButton);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // createNewReportRadioButton
            // 
            resources.ApplyResources(this.createNewReportRadioButton, "createNewReportRadioButton");
            this.createNewReportRadioButton.Name = "createNewReportRadioButton";
            this.createNewReportRadioButton.TabStop = true;
            this.createNewReportRadioButton.UseVisualStyleBackColor = true;
            // 
            // askReportRadioButton
            // 
            resources.ApplyResources(this.askReportRadioButton, "askReportRadioButton");
            this.askReportRadioButton.Name = "askReportRadioButton";
            this.askReportRadioButton.TabStop = true;
            this.askReportRadioButton.UseVisualStyleBackColor = true;
            // 
            // overrideReportRadioButton
            // 
            resources.ApplyResources(this.overrideReportRadioButton, "overrideReportRadioButton");
            this.overrideReportRadioButton.Name = "overrideReportRadioButton";
            this.overrideReportRadioButton.TabStop = true;
            this.overrideReportRadioButton.UseVisualStyleBackColor = true;
            // 
            // openReportCheckBox
            // 
            resources.ApplyResources(this.openReportCheckBox, "openReportCheckBox");
            this.openReportCheckBox.Name = "openReportCheckBox";
            this.openReportCheckBox.UseVisualStyleBackColor = true;
            // 
            // SelectCatalogButton
            // 
            resources.ApplyResources(this.SelectCatalogButton, "SelectCatalogButton");
            this.SelectCatalogButton.Name = "SelectCatalogButton";
            this.SelectCatalogButton.UseVisualStyleBackColor = true;
            this.SelectCatalogButton.Click += new System.EventHandler(this.SelectCatalogButton_Click);
            // 
            // ReportCatalogTextBox
            // 
            resources.ApplyResources(this.ReportCatalogTextBox, "ReportCatalogTextBox");
            this.ReportCatalogTextBox.Name = "ReportCatalogTextBox";
            // 
            // ReportSaveCatalogLabel
            // 
            resources.ApplyResources(this.ReportSaveCatalogLabel, "ReportSaveCatalogLabel");
            this.ReportSaveCatalogLabel.Name = "ReportSaveCatalogLabel";
            // 
            // spotTypesPage
            // 
            this.spotTypesPage.Controls.Add(this.SpotTypesDataGridView);
            this.spotTypesPage.Controls.Add(this.toolStrip1);
            resources.ApplyResources(this.spotTypesPage, "spotTypesPage");
            this.spotTypesPage.Name = "spotTypesPage";
            this.spotTypesPage.UseVisualStyleBackColor = true;
            // 
            // SpotTypesDataGridView
            // 
            this.SpotTypesDataGridView.AllowUserToAddRows = false;
            this.SpotTypesDataGridView.AllowUserToDeleteRows = false;
            this.SpotTypesDataGridView.AllowUserToResizeColumns = false;
            this.SpotTypesDataGridView.AllowUserToResizeRows = false;
            this.SpotTypesDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            resources.ApplyResources(this.SpotTypesDataGridView, "SpotTypesDataGridView");
            this.SpotTypesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.SpotTypesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Id,
            this.SpotTypeName});
            this.SpotTypesDataGridView.MultiSelect = false;
            this.SpotTypesDataGridView.Name = "SpotTypesDataGridView";
            this.SpotTypesDataGridView.ReadOnly = true;
            this.SpotTypesDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.SpotTypesDataGridView.SelectionChanged += new System.EventHandler(this.OnSpotTypeSelectionChanged);
            // 
            // Id
            // 
            this.Id.DataPropertyName = "Id";
            resources.ApplyResources(this.Id, "Id");
            this.Id.Name = "Id";
            this.Id.ReadOnly = true;
            // 
            // SpotTypeName
            // 
            this.SpotTypeName.DataPropertyName = "Name";
            resources.ApplyResources(this.SpotTypeName, "SpotTypeName");
            this.SpotTypeName.Name = "SpotTypeName";
            this.SpotTypeName.ReadOnly = true;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addSpotTypeButton,
            this.editSpotTypeButton,
            this.removeSpotTypeButton});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // addSpotTypeButton
            // 
            this.addSpotTypeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addSpotTypeButton.Image = global::MediaPlanner.Properties.Resources.add_mp;
            resources.ApplyResources(this.addSpotTypeButton, "addSpotTypeButton");
            this.addSpotTypeButton.Name = "addSpotTypeButton";
            this.addSpotTypeButton.Click += new System.EventHandler(this.addSpotTypeButton_Click);
            // 
            // editSpotTypeButton
            // 
            this.editSpotTypeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editSpotTypeButton.Image = global::MediaPlanner.Properties.Resources.edit_mp;
            resources.ApplyResources(this.editSpotTypeButton, "editSpotTypeButton");
            this.editSpotTypeButton.Name = "editSpotTypeButton";
            this.editSpotTypeButton.Click += new System.EventHandler(this.editSpotTypeButton_Click);
            // 
            // removeSpotTypeButton
            // 
            this.removeSpotTypeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.removeSpotTypeButton.Image = global::MediaPlanner.Properties.Resources.delete_mp;
            resources.ApplyResources(this.removeSpotTypeButton, "removeSpotTypeButton");
            this.removeSpotTypeButton.Name = "removeSpotTypeButton";
            this.removeSpotTypeButton.Click += new System.EventHandler(this.removeSpotTypeButton_Click);
            // 
            // accountingTabPage
            // 
            this.accountingTabPage.Controls.Add(this.groupBox7);
            resources.ApplyResources(this.accountingTabPage, "accountingTabPage");
            this.accountingTabPage.Name = "accountingTabPage";
            this.accountingTabPage.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.vatValueTextBox);
            this.groupBox7.Controls.Add(this.label3);
            this.groupBox7.Controls.Add(this.vatEnableCheckBox);
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // 
            // vatValueTextBox
            // 
            resources.ApplyResources(this.vatValueTextBox, "vatValueTextBox");
            this.vatValueTextBox.Name = "vatValueTextBox";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // vatEnableCheckBox
            // 
            resources.ApplyResources(this.vatEnableCheckBox, "vatEnableCheckBox");
            this.vatEnableCheckBox.Name = "vatEnableCheckBox";
            this.vatEnableCheckBox.UseVisualStyleBackColor = true;
            this.vatEnableCheckBox.CheckedChanged += new System.EventHandler(this.OnVatEnabled);
            // 
            // nonrepeatableIntervalCheckableGroupBox
            // 
            this.nonrepeatableIntervalCheckableGroupBox.Controls.Add(this.nonrepeatableIntervalLabel);
            this.nonrepeatableIntervalCheckableGroupBox.Controls.Add(this.nonrepeatableIntervalTextBox);
            resources.ApplyResources(this.nonrepeatableIntervalCheckableGroupBox, "nonrepeatableIntervalCheckableGroupBox");
            this.nonrepeatableIntervalCheckableGroupBox.Name = "nonrepeatableIntervalCheckableGroupBox";
            this.nonrepeatableIntervalCheckableGroupBox.TabStop = false;
            // 
            // nonrepeatableIntervalLabel
            // 
            resources.ApplyResources(this.nonrepeatableIntervalLabel, "nonrepeatableIntervalLabel");
            this.nonrepeatableIntervalLabel.Name = "nonrepeatableIntervalLabel";
            // 
            // nonrepeatableIntervalTextBox
            // 
            resources.ApplyResources(this.nonrepeatableIntervalTextBox, "nonrepeatableIntervalTextBox");
            this.nonrepeatableIntervalTextBox.Name = "nonrepeatableIntervalTextBox";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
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
            // 
            // dataGridViewEx2
            // 
            this.dataGridViewEx2.AllowUserToAddRows = false;
            this.dataGridViewEx2.AllowUserToDeleteRows = false;
            this.dataGridViewEx2.AutoGenerateColumns = false;
            this.dataGridViewEx2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridViewEx2, "dataGridViewEx2");
            this.dataGridViewEx2.Name = "dataGridViewEx2";
            // 
            // PresetEditContextMenu
            // 
            this.PresetEditContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddRegionMenuItem,
            this.RemoveRegionMenuItem});
            this.PresetEditContextMenu.Name = "contextMenuStrip1";
            resources.ApplyResources(this.PresetEditContextMenu, "PresetEditContextMenu");
            // 
            // AddRegionMenuItem
            // 
            this.AddRegionMenuItem.Name = "AddRegionMenuItem";
            resources.ApplyResources(this.AddRegionMenuItem, "AddRegionMenuItem");
            this.AddRegionMenuItem.Click += new System.EventHandler(this.AddRegionMenuItem_Click);
            // 
            // RemoveRegionMenuItem
            // 
            this.RemoveRegionMenuItem.Name = "RemoveRegionMenuItem";
            resources.ApplyResources(this.RemoveRegionMenuItem, "RemoveRegionMenuItem");
            this.RemoveRegionMenuItem.Click += new System.EventHandler(this.RemoveRegionMenuItem_Click);
            // 
            // colorDialog
            // 
            this.colorDialog.AnyColor = true;
            this.colorDialog.FullOpen = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Application";
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Id";
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "XmlTemplate";
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.DataPropertyName = "XsltTemplate";
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            // 
            // doubleClickTimer
            // 
            this.doubleClickTimer.Tick += new System.EventHandler(this.doubleClickTimer_Tick);
            // 
            // dataGridViewTextBoxColumnEx1
            // 
            this.dataGridViewTextBoxColumnEx1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumnEx1.DataPropertyName = "Name";
            resources.ApplyResources(this.dataGridViewTextBoxColumnEx1, "dataGridViewTextBoxColumnEx1");
            this.dataGridViewTextBoxColumnEx1.Name = "dataGridViewTextBoxColumnEx1";
            this.dataGridViewTextBoxColumnEx1.ReadOnly = true;
            this.dataGridViewTextBoxColumnEx1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.DataPropertyName = "CheckConflicts";
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            resources.ApplyResources(this.dataGridViewCheckBoxColumn1, "dataGridViewCheckBoxColumn1");
            // 
            // ExtInfoForOccupationTimeCheckBox
            // 
            resources.ApplyResources(this.ExtInfoForOccupationTimeCheckBox, "ExtInfoForOccupationTimeCheckBox");
            this.ExtInfoForOccupationTimeCheckBox.Name = "ExtInfoForOccupationTimeCheckBox";
            this.ExtInfoForOccupationTimeCheckBox.UseVisualStyleBackColor = true;
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.optionsTabControl);
            this.Controls.Add(this.nonrepeatableIntervalCheckableGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OptionsForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.reportTemplatesGrid)).EndInit();
            this.panel1.ResumeLayout(false);
            this.reportTemplateTabControl.ResumeLayout(false);
            this.xmlTemplateTabPage.ResumeLayout(false);
            this.xmlTemplateTabPage.PerformLayout();
            this.xsltTemplateTabPage.ResumeLayout(false);
            this.xsltTemplateTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PaymentTypesDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PaymentTypesBindingSource)).EndInit();
            this.optionsTabControl.ResumeLayout(false);
            this.generalOptionsTabPage.ResumeLayout(false);
            this.generalOptionsTabPage.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ViewTabPage.ResumeLayout(false);
            this.ViewTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HorizontalGridScale)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.templatesTabPage.ResumeLayout(false);
            this.colorsPage.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.fontGroupBox.ResumeLayout(false);
            this.fontGroupBox.PerformLayout();
            this.mousePage.ResumeLayout(false);
            this.mousePage.PerformLayout();
            this.attrConflictPage.ResumeLayout(false);
            this.attrConflictPage.PerformLayout();
            this.notEmptyBlockOverflowCheckableGroupBox.ResumeLayout(false);
            this.notEmptyBlockOverflowCheckableGroupBox.PerformLayout();
            this.lengthControlOverflowCheckableGroupBox.ResumeLayout(false);
            this.lengthControlOverflowCheckableGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEx1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.attrSource)).EndInit();
            this.possibleConflicts.ResumeLayout(false);
            this.possibleConflicts.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPossibleConflicts)).EndInit();
            this.logSettingsPage.ResumeLayout(false);
            this.logSettingsPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ActionsDataGrid)).EndInit();
            this.cashbookBox.ResumeLayout(false);
            this.cashbookBox.PerformLayout();
            this.keyboardPage.ResumeLayout(false);
            this.keyboardPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ShortcutsDataGrid)).EndInit();
            this.presetEditorPage.ResumeLayout(false);
            this.presetEditorPage.PerformLayout();
            this.paymentWayTabPage.ResumeLayout(false);
            this.paymentWayTabPage.PerformLayout();
            this.staticBlockOffsetPage.ResumeLayout(false);
            this.staticBlockOffsetPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SheduleServiceDataGrid)).EndInit();
            this.reportSaveParamsPage.ResumeLayout(false);
            this.reportSaveParamsPage.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.spotTypesPage.ResumeLayout(false);
            this.spotTypesPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SpotTypesDataGridView)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.accountingTabPage.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.nonrepeatableIntervalCheckableGroupBox.ResumeLayout(false);
            this.nonrepeatableIntervalCheckableGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEx2)).EndInit();
            this.PresetEditContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
