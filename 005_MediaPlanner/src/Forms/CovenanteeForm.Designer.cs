namespace MediaPlanner.Forms
{
    partial class CovenanteeForm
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
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CovenanteeForm));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.nameLabel = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.responsibleManagerLabel = new System.Windows.Forms.Label();
            this.responsibleManagerComboBox = new System.Windows.Forms.ComboBox();
            this.contactsTextBox = new System.Windows.Forms.TextBox();
            this.contactsLabel = new System.Windows.Forms.Label();
            this.organizationsGrid = new System.Windows.Forms.DataGridView();
            this.CovenanteeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.organizationNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.covenanteesIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.insertionTime = new System.Windows.Forms.TextBox();
            this.modificationTime = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attributesGridView = new System.Windows.Forms.DataGridView();
            this.OrganizationColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AttributeNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AttributeValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.organizationsLabel = new System.Windows.Forms.Label();
            this.agencyTextBox = new System.Windows.Forms.TextBox();
            this.agencyLabel = new System.Windows.Forms.Label();
            this.contractorBalance = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.organizationsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.attributesGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Click += new System.EventHandler(this.nameLabel_Click);
            // 
            // nameTextBox
            // 
            resources.ApplyResources(this.nameTextBox, "nameTextBox");
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.TextChanged += new System.EventHandler(this.nameTextBox_TextChanged);
            // 
            // responsibleManagerLabel
            // 
            resources.ApplyResources(this.responsibleManagerLabel, "responsibleManagerLabel");
            this.responsibleManagerLabel.Name = "responsibleManagerLabel";
            // 
            // responsibleManagerComboBox
            // 
            resources.ApplyResources(this.responsibleManagerComboBox, "responsibleManagerComboBox");
            this.responsibleManagerComboBox.DisplayMember = "Login";
            this.responsibleManagerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.responsibleManagerComboBox.FormattingEnabled = true;
            this.errorProvider.SetIconPadding(this.responsibleManagerComboBox, ((int)(resources.GetObject("responsibleManagerComboBox.IconPadding"))));
            this.responsibleManagerComboBox.Name = "responsibleManagerComboBox";
            this.responsibleManagerComboBox.ValueMember = "Id";
            this.responsibleManagerComboBox.SelectedIndexChanged += new System.EventHandler(this.OnSelectedManagerChanged);
            // 
            // contactsTextBox
            // 
            this.contactsTextBox.AcceptsReturn = true;
            resources.ApplyResources(this.contactsTextBox, "contactsTextBox");
            this.contactsTextBox.Name = "contactsTextBox";
            // 
            // contactsLabel
            // 
            resources.ApplyResources(this.contactsLabel, "contactsLabel");
            this.contactsLabel.Name = "contactsLabel";
            // 
            // organizationsGrid
            // 
            resources.ApplyResources(this.organizationsGrid, "organizationsGrid");
            this.organizationsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.organizationsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.organizationsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CovenanteeColumn,
            this.organizationNameColumn,
            this.covenanteesIdColumn});
            this.errorProvider.SetIconAlignment(this.organizationsGrid, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("organizationsGrid.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.organizationsGrid, ((int)(resources.GetObject("organizationsGrid.IconPadding"))));
            this.organizationsGrid.Name = "organizationsGrid";
            this.organizationsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.organizationsGrid_CellValueChanged);
            this.organizationsGrid.SelectionChanged += new System.EventHandler(this.organizationsGrid_SelectionChanged);
            this.organizationsGrid.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.organizationsGrid_UserDeletingRow);
            // 
            // CovenanteeColumn
            // 
            this.CovenanteeColumn.DataPropertyName = "Covenantee";
            resources.ApplyResources(this.CovenanteeColumn, "CovenanteeColumn");
            this.CovenanteeColumn.Name = "CovenanteeColumn";
            // 
            // organizationNameColumn
            // 
            this.organizationNameColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.organizationNameColumn, "organizationNameColumn");
            this.organizationNameColumn.Name = "organizationNameColumn";
            // 
            // covenanteesIdColumn
            // 
            this.covenanteesIdColumn.DataPropertyName = "Covenantee";
            this.covenanteesIdColumn.Name = "covenanteesIdColumn";
            resources.ApplyResources(this.covenanteesIdColumn, "covenanteesIdColumn");
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // insertionTime
            // 
            resources.ApplyResources(this.insertionTime, "insertionTime");
            this.insertionTime.Name = "insertionTime";
            this.insertionTime.ReadOnly = true;
            this.insertionTime.TabStop = false;
            // 
            // modificationTime
            // 
            this.modificationTime.AcceptsReturn = true;
            resources.ApplyResources(this.modificationTime, "modificationTime");
            this.modificationTime.Name = "modificationTime";
            this.modificationTime.ReadOnly = true;
            this.modificationTime.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Covenantee";
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Name";
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "EssentialElements";
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "Covenantee";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            // 
            // attributesGridView
            // 
            resources.ApplyResources(this.attributesGridView, "attributesGridView");
            this.attributesGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.attributesGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.attributesGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.OrganizationColumn,
            this.IdColumn,
            this.AttributeNameColumn,
            this.AttributeValueColumn});
            this.attributesGridView.Name = "attributesGridView";
            this.attributesGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.attributesGridView_UserDeletingRow);
            // 
            // OrganizationColumn
            // 
            this.OrganizationColumn.DataPropertyName = "Organization";
            resources.ApplyResources(this.OrganizationColumn, "OrganizationColumn");
            this.OrganizationColumn.Name = "OrganizationColumn";
            // 
            // IdColumn
            // 
            this.IdColumn.DataPropertyName = "Id";
            resources.ApplyResources(this.IdColumn, "IdColumn");
            this.IdColumn.Name = "IdColumn";
            // 
            // AttributeNameColumn
            // 
            this.AttributeNameColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.AttributeNameColumn, "AttributeNameColumn");
            this.AttributeNameColumn.Name = "AttributeNameColumn";
            // 
            // AttributeValueColumn
            // 
            this.AttributeValueColumn.DataPropertyName = "value";
            resources.ApplyResources(this.AttributeValueColumn, "AttributeValueColumn");
            this.AttributeValueColumn.Name = "AttributeValueColumn";
            // 
            // organizationsLabel
            // 
            resources.ApplyResources(this.organizationsLabel, "organizationsLabel");
            this.organizationsLabel.Name = "organizationsLabel";
            // 
            // agencyTextBox
            // 
            resources.ApplyResources(this.agencyTextBox, "agencyTextBox");
            this.agencyTextBox.Name = "agencyTextBox";
            // 
            // agencyLabel
            // 
            resources.ApplyResources(this.agencyLabel, "agencyLabel");
            this.agencyLabel.Name = "agencyLabel";
            // 
            // contractorBalance
            // 
            this.contractorBalance.AcceptsReturn = true;
            resources.ApplyResources(this.contractorBalance, "contractorBalance");
            this.contractorBalance.Name = "contractorBalance";
            this.contractorBalance.ReadOnly = true;
            this.contractorBalance.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // CovenanteeForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.contractorBalance);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.agencyLabel);
            this.Controls.Add(this.agencyTextBox);
            this.Controls.Add(this.attributesGridView);
            this.Controls.Add(this.modificationTime);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.insertionTime);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.organizationsGrid);
            this.Controls.Add(this.contactsTextBox);
            this.Controls.Add(this.contactsLabel);
            this.Controls.Add(this.organizationsLabel);
            this.Controls.Add(this.responsibleManagerComboBox);
            this.Controls.Add(this.responsibleManagerLabel);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CovenanteeForm";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.CounterpartyForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.organizationsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.attributesGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label responsibleManagerLabel;
        private System.Windows.Forms.ComboBox responsibleManagerComboBox;
        private System.Windows.Forms.TextBox contactsTextBox;
        private System.Windows.Forms.Label contactsLabel;
        private System.Windows.Forms.DataGridView organizationsGrid;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.TextBox modificationTime;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox insertionTime;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridView attributesGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn CovenanteeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn organizationNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn covenanteesIdColumn;
        private System.Windows.Forms.Label organizationsLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn OrganizationColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn IdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn AttributeNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn AttributeValueColumn;
        private System.Windows.Forms.Label agencyLabel;
        private System.Windows.Forms.TextBox agencyTextBox;
        private System.Windows.Forms.TextBox contractorBalance;
        private System.Windows.Forms.Label label3;
    }
}
