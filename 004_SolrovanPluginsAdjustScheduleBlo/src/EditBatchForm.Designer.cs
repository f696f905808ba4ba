namespace Solrovan.Plugins.AdjustScheduleBlockSizes
{
    partial class EditBatchForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.TabControl = new System.Windows.Forms.TabControl();
            this.BatchContentPage = new System.Windows.Forms.TabPage();
            this.label3 = new System.Windows.Forms.Label();
            this.UserNameTB = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SchedulesList = new System.Windows.Forms.CheckedListBox();
            this.BatchProcessingPage = new System.Windows.Forms.TabPage();
            this.ProcessingTitleLabel = new System.Windows.Forms.Label();
            this.ParametersBox = new System.Windows.Forms.GroupBox();
            this.ModifyBlockPlanSizeCheck = new System.Windows.Forms.CheckBox();
            this.IncreaseBlockDurWPauseCheck = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.MainScheduleCombo = new System.Windows.Forms.ComboBox();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.OKBtn = new System.Windows.Forms.Button();
            this.TabControl.SuspendLayout();
            this.BatchContentPage.SuspendLayout();
            this.BatchProcessingPage.SuspendLayout();
            this.ParametersBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // TabControl
            // 
            this.TabControl.Controls.Add(this.BatchContentPage);
            this.TabControl.Controls.Add(this.BatchProcessingPage);
            this.TabControl.Location = new System.Drawing.Point(12, 12);
            this.TabControl.Name = "TabControl";
            this.TabControl.SelectedIndex = 0;
            this.TabControl.Size = new System.Drawing.Size(617, 374);
            this.TabControl.TabIndex = 0;
            // 
            // BatchContentPage
            // 
            this.BatchContentPage.Controls.Add(this.label3);
            this.BatchContentPage.Controls.Add(this.UserNameTB);
            this.BatchContentPage.Controls.Add(this.label2);
            this.BatchContentPage.Controls.Add(this.SchedulesList);
            this.BatchContentPage.Location = new System.Drawing.Point(4, 22);
            this.BatchContentPage.Name = "BatchContentPage";
            this.BatchContentPage.Padding = new System.Windows.Forms.Padding(3);
            this.BatchContentPage.Size = new System.Drawing.Size(609, 348);
            this.BatchContentPage.TabIndex = 0;
            this.BatchContentPage.Text = "Schedules List";
            this.BatchContentPage.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 49);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(111, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Processed schedules:";
            // 
            // UserNameTB
            // 
            this.UserNameTB.Location = new System.Drawing.Point(79, 15);
            this.UserNameTB.Name = "UserNameTB";
            this.UserNameTB.Size = new System.Drawing.Size(524, 20);
            this.UserNameTB.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Batch name:";
            // 
            // SchedulesList
            // 
            this.SchedulesList.CheckOnClick = true;
            this.SchedulesList.FormattingEnabled = true;
            this.SchedulesList.Location = new System.Drawing.Point(6, 66);
            this.SchedulesList.MultiColumn = true;
            this.SchedulesList.Name = "SchedulesList";
            this.SchedulesList.Size = new System.Drawing.Size(597, 259);
            this.SchedulesList.Sorted = true;
            this.SchedulesList.TabIndex = 2;
            // 
            // BatchProcessingPage
            // 
            this.BatchProcessingPage.Controls.Add(this.ProcessingTitleLabel);
            this.BatchProcessingPage.Controls.Add(this.ParametersBox);
            this.BatchProcessingPage.Location = new System.Drawing.Point(4, 22);
            this.BatchProcessingPage.Name = "BatchProcessingPage";
            this.BatchProcessingPage.Padding = new System.Windows.Forms.Padding(3);
            this.BatchProcessingPage.Size = new System.Drawing.Size(609, 348);
            this.BatchProcessingPage.TabIndex = 1;
            this.BatchProcessingPage.Text = "Processing";
            this.BatchProcessingPage.UseVisualStyleBackColor = true;
            // 
            // ProcessingTitleLabel
            // 
            this.ProcessingTitleLabel.AutoEllipsis = true;
            this.ProcessingTitleLabel.Location = new System.Drawing.Point(7, 7);
            this.ProcessingTitleLabel.Name = "ProcessingTitleLabel";
            this.ProcessingTitleLabel.Size = new System.Drawing.Size(596, 42);
            this.ProcessingTitleLabel.TabIndex = 2;
            // 
            // ParametersBox
            // 
            this.ParametersBox.Controls.Add(this.ModifyBlockPlanSizeCheck);
            this.ParametersBox.Controls.Add(this.IncreaseBlockDurWPauseCheck);
            this.ParametersBox.Controls.Add(this.label1);
            this.ParametersBox.Controls.Add(this.MainScheduleCombo);
            this.ParametersBox.Location = new System.Drawing.Point(7, 52);
            this.ParametersBox.Name = "ParametersBox";
            this.ParametersBox.Size = new System.Drawing.Size(596, 290);
            this.ParametersBox.TabIndex = 1;
            this.ParametersBox.TabStop = false;
            this.ParametersBox.Text = "Parameters";
            // 
            // ModifyBlockPlanSizeCheck
            // 
            this.ModifyBlockPlanSizeCheck.AutoSize = true;
            this.ModifyBlockPlanSizeCheck.Location = new System.Drawing.Point(10, 78);
            this.ModifyBlockPlanSizeCheck.Name = "ModifyBlockPlanSizeCheck";
            this.ModifyBlockPlanSizeCheck.Size = new System.Drawing.Size(301, 17);
            this.ModifyBlockPlanSizeCheck.TabIndex = 3;
            this.ModifyBlockPlanSizeCheck.Text = "Modify Start Time and Planned Size of the adjusted blocks";
            this.ModifyBlockPlanSizeCheck.UseVisualStyleBackColor = true;
            // 
            // IncreaseBlockDurWPauseCheck
            // 
            this.IncreaseBlockDurWPauseCheck.AutoSize = true;
            this.IncreaseBlockDurWPauseCheck.Location = new System.Drawing.Point(10, 55);
            this.IncreaseBlockDurWPauseCheck.Name = "IncreaseBlockDurWPauseCheck";
            this.IncreaseBlockDurWPauseCheck.Size = new System.Drawing.Size(280, 17);
            this.IncreaseBlockDurWPauseCheck.TabIndex = 2;
            this.IncreaseBlockDurWPauseCheck.Text = "Increase commercial block duration using pause items";
            this.IncreaseBlockDurWPauseCheck.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Main schedule:";
            // 
            // MainScheduleCombo
            // 
            this.MainScheduleCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MainScheduleCombo.FormattingEnabled = true;
            this.MainScheduleCombo.Location = new System.Drawing.Point(92, 24);
            this.MainScheduleCombo.Name = "MainScheduleCombo";
            this.MainScheduleCombo.Size = new System.Drawing.Size(272, 21);
            this.MainScheduleCombo.TabIndex = 0;
            // 
            // CancelBtn
            // 
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(554, 397);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 1;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            // 
            // OKBtn
            // 
            this.OKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKBtn.Location = new System.Drawing.Point(473, 397);
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.Size = new System.Drawing.Size(75, 23);
            this.OKBtn.TabIndex = 2;
            this.OKBtn.Text = "OK";
            this.OKBtn.UseVisualStyleBackColor = true;
            // 
            // EditBatchForm
            // 
            this.AcceptButton = this.OKBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(641, 432);
            this.Controls.Add(this.OKBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.TabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditBatchForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Batch";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditBatchForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EditBatchForm_FormClosed);
            this.Load += new System.EventHandler(this.EditBatchForm_Load);
            this.TabControl.ResumeLayout(false);
            this.BatchContentPage.ResumeLayout(false);
            this.BatchContentPage.PerformLayout();
            this.BatchProcessingPage.ResumeLayout(false);
            this.ParametersBox.ResumeLayout(false);
            this.ParametersBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl TabControl;
        private System.Windows.Forms.TabPage BatchContentPage;
        private System.Windows.Forms.TabPage BatchProcessingPage;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Button OKBtn;
        private System.Windows.Forms.CheckedListBox SchedulesList;
        private System.Windows.Forms.GroupBox ParametersBox;
        private System.Windows.Forms.TextBox UserNameTB;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label ProcessingTitleLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox MainScheduleCombo;
        private System.Windows.Forms.CheckBox ModifyBlockPlanSizeCheck;
        private System.Windows.Forms.CheckBox IncreaseBlockDurWPauseCheck;
    }
}
