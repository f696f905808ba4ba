using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class BillServiceEditor
    {
        private IContainer components = null;
        private Label label1;
        private TextBox nameTextBox;
        private Label label2;
        private TextBox costTextBox;
        private Button applyButton;
        private Button cancelButton2;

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
            var resources = new ComponentResourceManager(typeof(BillServiceEditor));
            this.label1 = new Label();
            this.nameTextBox = new TextBox();
            this.label2 = new Label();
            this.costTextBox = new TextBox();
            this.applyButton = new Button();
            this.cancelButton2 = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // nameTextBox
            // 
            resources.ApplyResources(this.nameTextBox, "nameTextBox");
            this.nameTextBox.Name = "nameTextBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // costTextBox
            // 
            resources.ApplyResources(this.costTextBox, "costTextBox");
            this.costTextBox.Name = "costTextBox";
            // 
            // applyButton
            // 
            resources.ApplyResources(this.applyButton, "applyButton");
            this.applyButton.Name = "applyButton";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new EventHandler(this.applyButton_Click);
            // 
            // cancelButton2
            // 
            resources.ApplyResources(this.cancelButton2, "cancelButton2");
            this.cancelButton2.DialogResult = DialogResult.Cancel;
            this.cancelButton2.Name = "cancelButton2";
            this.cancelButton2.UseVisualStyleBackColor = true;
            // 
            // BillServiceEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.cancelButton2);
            this.Controls.Add(this.applyButton);
            this.Controls.Add(this.costTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BillServiceEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
