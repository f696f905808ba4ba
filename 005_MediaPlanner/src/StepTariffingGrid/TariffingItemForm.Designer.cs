using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.StepTariffingGrid
{
	partial class TariffingItemForm
	{
		private IContainer components = null;
		private Label fromLabel;
		private NumericUpDown fromBox;
		private Label toLabel;
		private NumericUpDown toBox;
		private Label ratioLabel;
		private NumericUpDown ratioBox;
		private Button okButton;
		private Button cancelButton;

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
			this.fromLabel = new Label();
			this.fromBox = new NumericUpDown();
			this.toLabel = new Label();
			this.toBox = new NumericUpDown();
			this.ratioLabel = new Label();
			this.ratioBox = new NumericUpDown();
			this.okButton = new Button();
			this.cancelButton = new Button();
			((ISupportInitialize)(this.fromBox)).BeginInit();
			((ISupportInitialize)(this.toBox)).BeginInit();
			((ISupportInitialize)(this.ratioBox)).BeginInit();
			this.SuspendLayout();
			// 
			// fromLabel
			// 
			this.fromLabel.Location = new Point(12, 14);
			this.fromLabel.Size = new Size(110, 20);
			this.fromLabel.Text = "От, с";
			// 
			// fromBox
			// 
			this.fromBox.Location = new Point(128, 12);
			this.fromBox.Maximum = 32767;
			this.fromBox.Size = new Size(100, 20);
			// 
			// toLabel
			// 
			this.toLabel.Location = new Point(12, 40);
			this.toLabel.Size = new Size(110, 20);
			this.toLabel.Text = "До, с";
			// 
			// toBox
			// 
			this.toBox.Location = new Point(128, 38);
			this.toBox.Maximum = 32767;
			this.toBox.Size = new Size(100, 20);
			// 
			// ratioLabel
			// 
			this.ratioLabel.Location = new Point(12, 66);
			this.ratioLabel.Size = new Size(110, 20);
			this.ratioLabel.Text = "Коэффициент";
			// 
			// ratioBox
			// 
			this.ratioBox.DecimalPlaces = 2;
			this.ratioBox.Increment = 0.1M;
			this.ratioBox.Location = new Point(128, 64);
			this.ratioBox.Maximum = 1000;
			this.ratioBox.Size = new Size(100, 20);
			// 
			// okButton
			// 
			this.okButton.Location = new Point(72, 100);
			this.okButton.Size = new Size(75, 23);
			this.okButton.Text = "ОК";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(153, 100);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.Text = "Отмена";
			// 
			// TariffingItemForm
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(240, 135);
			this.Controls.AddRange(new Control[] { this.fromLabel, this.fromBox, this.toLabel, this.toBox, this.ratioLabel, this.ratioBox, this.okButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TariffingItemForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Диапазон длительности";
			((ISupportInitialize)(this.fromBox)).EndInit();
			((ISupportInitialize)(this.toBox)).EndInit();
			((ISupportInitialize)(this.ratioBox)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
