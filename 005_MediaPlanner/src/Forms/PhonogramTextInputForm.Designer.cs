using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
	partial class PhonogramTextInputForm
	{
		private IContainer components = null;
		private Label textLabel;
		private TextBox textBox;
		private Label durationLabel;
		private NumericUpDown durationBox;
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
			this.textLabel = new Label();
			this.textBox = new TextBox();
			this.durationLabel = new Label();
			this.durationBox = new NumericUpDown();
			this.okButton = new Button();
			this.cancelButton = new Button();
			((ISupportInitialize)(this.durationBox)).BeginInit();
			this.SuspendLayout();
			// 
			// textLabel
			// 
			this.textLabel.Location = new Point(12, 9);
			this.textLabel.Size = new Size(360, 16);
			this.textLabel.Text = "Текст";
			// 
			// textBox
			// 
			this.textBox.Location = new Point(12, 28);
			this.textBox.Multiline = true;
			this.textBox.ScrollBars = ScrollBars.Vertical;
			this.textBox.Size = new Size(360, 120);
			// 
			// durationLabel
			// 
			this.durationLabel.Location = new Point(12, 160);
			this.durationLabel.Size = new Size(120, 20);
			this.durationLabel.Text = "Длительность, с";
			// 
			// durationBox
			// 
			this.durationBox.Location = new Point(138, 158);
			this.durationBox.Maximum = 3600;
			this.durationBox.Size = new Size(80, 20);
			// 
			// okButton
			// 
			this.okButton.Location = new Point(216, 194);
			this.okButton.Size = new Size(75, 23);
			this.okButton.Text = "ОК";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(297, 194);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.Text = "Отмена";
			// 
			// PhonogramTextInputForm
			// 
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(384, 229);
			this.Controls.AddRange(new Control[] { this.textLabel, this.textBox, this.durationLabel, this.durationBox, this.okButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PhonogramTextInputForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Прямое включение";
			((ISupportInitialize)(this.durationBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
