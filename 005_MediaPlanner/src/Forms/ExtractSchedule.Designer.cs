using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class ExtractSchedule
    {
        private Label titleLabel;
        private CheckedListBox schedulesListBox;
        private Panel buttonsPanel;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.titleLabel = new Label { Dock = DockStyle.Top, Height = 24, Text = "Расписания медиаплана:" };
            this.schedulesListBox = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            this.buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            this.okButton = new Button { Location = new Point(104, 6), Size = new Size(95, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(205, 6), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.schedulesListBox.ItemCheck += new ItemCheckEventHandler(this.schedulesListBox_ItemCheck);
            this.buttonsPanel.Controls.AddRange(new Control[] { this.okButton, this.cancelButton });
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(288, 280);
            this.Controls.AddRange(new Control[] { this.schedulesListBox, this.titleLabel, this.buttonsPanel });
            this.MinimizeBox = false;
            this.Name = "ExtractSchedule";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
