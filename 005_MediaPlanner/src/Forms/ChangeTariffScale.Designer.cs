using System.ComponentModel;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class ChangeTariffScale
    {
        private IContainer components = null;
        private Button ApplyBtn;
        private Button CancelBtn;
        private ComboBox tariffScaleComboBox;
        private Label label1;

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
            var resources = new ComponentResourceManager(typeof(ChangeTariffScale));
            this.ApplyBtn = new Button();
            this.CancelBtn = new Button();
            this.tariffScaleComboBox = new ComboBox();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // ApplyBtn
            // 
            resources.ApplyResources(this.ApplyBtn, "ApplyBtn");
            this.ApplyBtn.DialogResult = DialogResult.OK;
            this.ApplyBtn.Name = "ApplyBtn";
            this.ApplyBtn.UseVisualStyleBackColor = true;
            // 
            // CancelBtn
            // 
            resources.ApplyResources(this.CancelBtn, "CancelBtn");
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.UseVisualStyleBackColor = true;
            // 
            // tariffScaleComboBox
            // 
            resources.ApplyResources(this.tariffScaleComboBox, "tariffScaleComboBox");
            this.tariffScaleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tariffScaleComboBox.FormattingEnabled = true;
            this.tariffScaleComboBox.Name = "tariffScaleComboBox";
            this.tariffScaleComboBox.Sorted = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ChangeTariffScale
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tariffScaleComboBox);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.ApplyBtn);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeTariffScale";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
