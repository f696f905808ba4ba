using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class AdvancedScheduleSelector
    {
        private TreeView schedulesTreeView;
        private Panel buttonsPanel;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.schedulesTreeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            this.buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            this.okButton = new Button { Location = new Point(144, 6), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(225, 6), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.schedulesTreeView.NodeMouseDoubleClick += (s, e) => this.okButton_Click(s, e);
            this.buttonsPanel.Controls.AddRange(new Control[] { this.okButton, this.cancelButton });
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(308, 320);
            this.Controls.AddRange(new Control[] { this.schedulesTreeView, this.buttonsPanel });
            this.MinimizeBox = false;
            this.Name = "AdvancedScheduleSelector";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Выбор канала и расписания";
            this.ResumeLayout(false);
        }
    }
}
