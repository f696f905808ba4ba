using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
	partial class PhonogramForm2
	{
		private IContainer components = null;
		private ListBox itemsList;
		private Button addSpotButton;
		private Button addTextButton;
		private Button editButton;
		private Button removeButton;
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
			this.itemsList = new ListBox();
			this.addSpotButton = new Button();
			this.addTextButton = new Button();
			this.editButton = new Button();
			this.removeButton = new Button();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			// 
			// itemsList
			// 
			this.itemsList.Location = new Point(12, 12);
			this.itemsList.Size = new Size(320, 199);
			this.itemsList.DoubleClick += new System.EventHandler(this.editButton_Click);
			// 
			// addSpotButton
			// 
			this.addSpotButton.Location = new Point(342, 12);
			this.addSpotButton.Size = new Size(110, 23);
			this.addSpotButton.Text = "Ролик...";
			this.addSpotButton.Click += new System.EventHandler(this.addSpotButton_Click);
			// 
			// addTextButton
			// 
			this.addTextButton.Location = new Point(342, 41);
			this.addTextButton.Size = new Size(110, 23);
			this.addTextButton.Text = "Текст...";
			this.addTextButton.Click += new System.EventHandler(this.addTextButton_Click);
			// 
			// editButton
			// 
			this.editButton.Location = new Point(342, 70);
			this.editButton.Size = new Size(110, 23);
			this.editButton.Text = "Изменить...";
			this.editButton.Click += new System.EventHandler(this.editButton_Click);
			// 
			// removeButton
			// 
			this.removeButton.Location = new Point(342, 99);
			this.removeButton.Size = new Size(110, 23);
			this.removeButton.Text = "Удалить";
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// okButton
			// 
			this.okButton.Location = new Point(296, 222);
			this.okButton.Size = new Size(75, 23);
			this.okButton.Text = "ОК";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(377, 222);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.Text = "Отмена";
			// 
			// PhonogramForm2
			// 
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(464, 257);
			this.Controls.AddRange(new Control[] { this.itemsList, this.addSpotButton, this.addTextButton, this.editButton, this.removeButton, this.okButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PhonogramForm2";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Спонсорский ролик";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
