using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class Progress
    {
        private Label progressLabel;
        private ProgressBar progressBar;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.progressLabel = new Label { Location = new Point(12, 12), Size = new Size(360, 20) };
            this.progressBar = new ProgressBar { Location = new Point(12, 38), Size = new Size(360, 22) };
            this.cancelButton = new Button { Location = new Point(297, 70), Size = new Size(75, 23), Text = "Отмена", Visible = false };
            this.SuspendLayout();
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            this.ClientSize = new Size(384, 105);
            this.ControlBox = false;
            this.Controls.AddRange(new Control[] { this.progressLabel, this.progressBar, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "Progress";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
