using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class EditStringItemForm
    {
        private Label fieldLabel;
        private TextBox valueTextBox;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.fieldLabel = new Label { Location = new Point(12, 12), Size = new Size(320, 18), Text = "Название" };
            this.valueTextBox = new TextBox { Location = new Point(12, 32), Size = new Size(320, 20), Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top };
            this.okButton = new Button { Location = new Point(176, 64), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(257, 64), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(344, 99);
            this.Controls.AddRange(new Control[] { this.fieldLabel, this.valueTextBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditStringItemForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Ввод значения";
            this.ResumeLayout(false);
        }
    }
}
