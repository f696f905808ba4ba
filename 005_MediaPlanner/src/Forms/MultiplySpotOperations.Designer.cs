using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class MultiplySpotOperations
    {
        private Label operationLabel;
        private CheckedListBox spotsListBox;
        private Panel buttonsPanel;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.operationLabel = new Label { Dock = DockStyle.Top, Height = 24 };
            this.spotsListBox = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            this.buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            this.okButton = new Button { Location = new Point(224, 6), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(305, 6), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.buttonsPanel.Controls.AddRange(new Control[] { this.okButton, this.cancelButton });
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(388, 300);
            this.Controls.AddRange(new Control[] { this.spotsListBox, this.operationLabel, this.buttonsPanel });
            this.MinimizeBox = false;
            this.Name = "MultiplySpotOperations";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Операция над несколькими роликами";
            this.ResumeLayout(false);
        }
    }
}
