using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class ReplaceSpot
    {
        private Label spotLabel;
        private RadioButton federalRadioButton;
        private RadioButton localRadioButton;
        private ListBox spotsListBox;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.spotLabel = new Label { Location = new Point(12, 10), Size = new Size(340, 32) };
            this.federalRadioButton = new RadioButton { Location = new Point(12, 44), Size = new Size(340, 22), Text = "Выпускать федеральный ролик", Checked = true };
            this.localRadioButton = new RadioButton { Location = new Point(12, 68), Size = new Size(340, 22), Text = "Заменить локальным роликом:" };
            this.spotsListBox = new ListBox { Location = new Point(30, 94), Size = new Size(322, 160), IntegralHeight = false, DisplayMember = "Text" };
            this.okButton = new Button { Location = new Point(196, 266), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(277, 266), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.spotsListBox.SelectedIndexChanged += (s, e) => this.localRadioButton.Checked = this.spotsListBox.SelectedItem != null;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(364, 301);
            this.Controls.AddRange(new Control[] { this.spotLabel, this.federalRadioButton, this.localRadioButton, this.spotsListBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReplaceSpot";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Замена ролика";
            this.ResumeLayout(false);
        }
    }
}
