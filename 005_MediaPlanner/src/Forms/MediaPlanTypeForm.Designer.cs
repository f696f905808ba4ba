using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class MediaPlanTypeForm
    {
        private RadioButton localRadioButton;
        private RadioButton multiLocalRadioButton;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.localRadioButton = new RadioButton { Location = new Point(16, 12), Size = new Size(250, 22), Text = "Локальный медиаплан", Checked = true };
            this.multiLocalRadioButton = new RadioButton { Location = new Point(16, 38), Size = new Size(250, 22), Text = "Мультилокальный медиаплан" };
            this.okButton = new Button { Location = new Point(110, 72), Size = new Size(75, 23), Text = "OK", DialogResult = DialogResult.OK };
            this.cancelButton = new Button { Location = new Point(191, 72), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(280, 107);
            this.Controls.AddRange(new Control[] { this.localRadioButton, this.multiLocalRadioButton, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MediaPlanTypeForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Тип медиаплана";
            this.ResumeLayout(false);
        }
    }
}
