using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class ManagersEditor
    {
        private CheckedListBox managersListBox;
        private Panel buttonsPanel;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.managersListBox = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            this.buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            this.okButton = new Button { Location = new Point(124, 6), Size = new Size(75, 23), Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Top };
            this.cancelButton = new Button { Location = new Point(205, 6), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Top };
            this.SuspendLayout();
            this.buttonsPanel.Controls.AddRange(new Control[] { this.okButton, this.cancelButton });
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(288, 300);
            this.Controls.AddRange(new Control[] { this.managersListBox, this.buttonsPanel });
            this.MinimizeBox = false;
            this.Name = "ManagersEditor";
            this.ShowInTaskbar = false;
            this.Text = "Менеджеры медиаплана";
            this.ResumeLayout(false);
        }
    }
}
