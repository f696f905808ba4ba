using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
	partial class ExternalPhonogramsSelectForm
	{
		private IContainer components = null;
		private ListBox phonogramsList;
		private Button browseButton;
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
			this.phonogramsList = new ListBox();
			this.browseButton = new Button();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			// 
			// phonogramsList
			// 
			this.phonogramsList.Location = new Point(12, 12);
			this.phonogramsList.Size = new Size(360, 199);
			this.phonogramsList.DoubleClick += new System.EventHandler(this.okButton_Click);
			// 
			// browseButton
			// 
			this.browseButton.Location = new Point(12, 222);
			this.browseButton.Size = new Size(110, 23);
			this.browseButton.Text = "Фонотека...";
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// okButton
			// 
			this.okButton.Location = new Point(216, 222);
			this.okButton.Size = new Size(75, 23);
			this.okButton.Text = "ОК";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(297, 222);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.Text = "Отмена";
			// 
			// ExternalPhonogramsSelectForm
			// 
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(384, 257);
			this.Controls.AddRange(new Control[] { this.phonogramsList, this.browseButton, this.okButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExternalPhonogramsSelectForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Выбор роликов";
			this.Shown += new System.EventHandler(this.browseButton_Click);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
