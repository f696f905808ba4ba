using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class ConflictsForm
    {
        private Label titleLabel;
        private ListBox conflictsListBox;
        private Button closeButton;

        private void InitializeComponent()
        {
            this.titleLabel = new Label { Dock = DockStyle.Top, Height = 24, Text = "Спорные ролики медиаплана:" };
            this.conflictsListBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            this.closeButton = new Button { Dock = DockStyle.Bottom, Height = 26, Text = "Закрыть", DialogResult = DialogResult.OK };
            this.SuspendLayout();
            this.AcceptButton = this.closeButton;
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(420, 260);
            this.Controls.AddRange(new Control[] { this.conflictsListBox, this.titleLabel, this.closeButton });
            this.MinimizeBox = false;
            this.Name = "ConflictsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Конфликты";
            this.ResumeLayout(false);
        }
    }
}
