using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class PhonogramReplacementForm
    {
        private Label findLabel;
        private Label replaceLabel;
        private ListBox findListBox;
        private CheckedListBox replaceListBox;
        private RadioButton oneToAllRadioButton;
        private RadioButton oneToOneRadioButton;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.findLabel = new Label { Location = new Point(12, 10), Size = new Size(220, 18), Text = "Найти ролик" };
            this.findListBox = new ListBox { Location = new Point(12, 30), Size = new Size(220, 200), IntegralHeight = false, DisplayMember = "Text" };
            this.replaceLabel = new Label { Location = new Point(244, 10), Size = new Size(220, 18), Text = "Заменить роликами" };
            this.replaceListBox = new CheckedListBox { Location = new Point(244, 30), Size = new Size(220, 200), CheckOnClick = true, IntegralHeight = false, DisplayMember = "Text" };
            this.oneToAllRadioButton = new RadioButton { Location = new Point(12, 238), Size = new Size(452, 22), Text = "Заменить во всех выделенных ячейках первым отмеченным роликом", Checked = true };
            this.oneToOneRadioButton = new RadioButton { Location = new Point(12, 262), Size = new Size(452, 22), Text = "Чередовать отмеченные ролики по ячейкам" };
            this.okButton = new Button { Location = new Point(308, 294), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(389, 294), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(476, 329);
            this.Controls.AddRange(new Control[] { this.findLabel, this.findListBox, this.replaceLabel, this.replaceListBox, this.oneToAllRadioButton, this.oneToOneRadioButton, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PhonogramReplacementForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Замена роликов";
            this.ResumeLayout(false);
        }
    }
}
