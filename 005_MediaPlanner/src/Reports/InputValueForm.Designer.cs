using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Reports
{
    partial class InputValueForm
    {
        private Label captionLabel;
        private TextBox valueTextBox;
        private Button okButton;

        private void InitializeComponent()
        {
            this.captionLabel = new Label { Location = new Point(12, 12), Size = new Size(320, 32) };
            this.valueTextBox = new TextBox { Location = new Point(12, 48), Size = new Size(320, 20) };
            this.okButton = new Button { Location = new Point(257, 78), Size = new Size(75, 23), Text = "OK", DialogResult = DialogResult.OK };
            this.SuspendLayout();
            this.AcceptButton = this.okButton;
            this.ClientSize = new Size(344, 113);
            this.Controls.AddRange(new Control[] { this.captionLabel, this.valueTextBox, this.okButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputValueForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Значение для отчета";
            this.ResumeLayout(false);
        }
    }
}
