namespace MediaPlanner.Reports
{
    partial class CovenanteeBalansReportForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CovenanteeBalansReportForm));
            this.acceptButton = new System.Windows.Forms.Button();
            this.covenanteeNameLabel = new System.Windows.Forms.Label();
            this.covenanteeComboBox = new System.Windows.Forms.ComboBox();
            this.covenanteeGroupBox = new System.Windows.Forms.GroupBox();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.covenanteeGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // acceptButton
            // 
            resources.ApplyResources(this.acceptButton, "acceptButton");
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.UseVisualStyleBackColor = true;
            this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
            // 
            // covenanteeNameLabel
            // 
            resources.ApplyResources(this.covenanteeNameLabel, "covenanteeNameLabel");
            this.covenanteeNameLabel.Name = "covenanteeNameLabel";
            // 
            // covenanteeComboBox
            // 
            resources.ApplyResources(this.covenanteeComboBox, "covenanteeComboBox");
            this.covenanteeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.covenanteeComboBox.FormattingEnabled = true;
            this.covenanteeComboBox.Name = "covenanteeComboBox";
            // 
            // covenanteeGroupBox
            // 
            resources.ApplyResources(this.covenanteeGroupBox, "covenanteeGroupBox");
            this.covenanteeGroupBox.Controls.Add(this.covenanteeComboBox);
            this.covenanteeGroupBox.Controls.Add(this.covenanteeNameLabel);
            this.covenanteeGroupBox.Name = "covenanteeGroupBox";
            this.covenanteeGroupBox.TabStop = false;
            // 
            // CancelBtn
            // 
            resources.ApplyResources(this.CancelBtn, "CancelBtn");
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.UseVisualStyleBackColor = true;
            // 
            // CovenanteeBalansReportForm
            // 
            this.AcceptButton = this.acceptButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.acceptButton);
            this.Controls.Add(this.covenanteeGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CovenanteeBalansReportForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.CovenanteeBalansReportForm_Load);
            this.covenanteeGroupBox.ResumeLayout(false);
            this.covenanteeGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button acceptButton;
        private System.Windows.Forms.Label covenanteeNameLabel;
        private System.Windows.Forms.ComboBox covenanteeComboBox;
        private System.Windows.Forms.GroupBox covenanteeGroupBox;
        private System.Windows.Forms.Button CancelBtn;
    }
}
