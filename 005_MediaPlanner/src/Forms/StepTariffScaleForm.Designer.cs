using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MediaPlanner.StepTariffingGrid;

namespace MediaPlanner.Forms
{
	partial class StepTariffScaleForm
	{
		private IContainer components = null;
		private StepScale stepScale;
		private Panel buttonsPanel;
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
			this.stepScale = new StepScale();
			this.buttonsPanel = new Panel();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.buttonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// stepScale
			// 
			this.stepScale.Dock = DockStyle.Fill;
			this.stepScale.Name = "stepScale";
			// 
			// buttonsPanel
			// 
			this.buttonsPanel.Controls.Add(this.okButton);
			this.buttonsPanel.Controls.Add(this.cancelButton);
			this.buttonsPanel.Dock = DockStyle.Bottom;
			this.buttonsPanel.Size = new Size(560, 40);
			// 
			// okButton
			// 
			this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(392, 8);
			this.okButton.Size = new Size(75, 23);
			this.okButton.Text = "ОК";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(473, 8);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.Text = "Отмена";
			// 
			// StepTariffScaleForm
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(560, 320);
			this.Controls.Add(this.stepScale);
			this.Controls.Add(this.buttonsPanel);
			this.MinimizeBox = false;
			this.Name = "StepTariffScaleForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Ступенчатая тарификация";
			this.buttonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
