using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class DaySelectForm
    {
        private MonthCalendar calendar;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.calendar = new MonthCalendar { Location = new Point(12, 12), MaxSelectionCount = 1 };
            this.okButton = new Button { Location = new Point(12, 180), Size = new Size(75, 23), Text = "OK", DialogResult = DialogResult.OK };
            this.cancelButton = new Button { Location = new Point(93, 180), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(256, 215);
            this.Controls.AddRange(new Control[] { this.calendar, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DaySelectForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Выбор дня";
            this.ResumeLayout(false);
        }
    }
}
