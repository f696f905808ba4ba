using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class BaseCostEnterForm
    {
        private IContainer components = null;
        private TextBox baseCostTextBox;
        private Button cancelButton;
        private Button okButton;
        private ErrorProvider errorProvider;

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
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(BaseCostEnterForm));
            this.baseCostTextBox = new TextBox();
            this.cancelButton = new Button();
            this.okButton = new Button();
            this.errorProvider = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // baseCostTextBox
            // 
            resources.ApplyResources(this.baseCostTextBox, "baseCostTextBox");
            this.baseCostTextBox.Name = "baseCostTextBox";
            this.baseCostTextBox.TextChanged += new EventHandler(this.baseCostTextBox_TextChanged);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // BaseCostEnterForm
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.baseCostTextBox);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "BaseCostEnterForm";
            this.ShowInTaskbar = false;
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
