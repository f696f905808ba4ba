using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class Reservation
    {
        private Label termLabel;
        private NumericUpDown termUpDown;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.termLabel = new Label { Location = new Point(12, 15), Size = new Size(150, 20), Text = "Срок резерва, дней" };
            this.termUpDown = new NumericUpDown { Location = new Point(170, 12), Size = new Size(80, 20), Minimum = 1, Maximum = 365, Value = 3 };
            this.okButton = new Button { Location = new Point(94, 48), Size = new Size(75, 23), Text = "OK", DialogResult = DialogResult.OK };
            this.cancelButton = new Button { Location = new Point(175, 48), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(264, 83);
            this.Controls.AddRange(new Control[] { this.termLabel, this.termUpDown, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Reservation";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Резервирование";
            this.ResumeLayout(false);
        }
    }
}
