using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class SchedulesPreset
    {
        private Label networkLabel;
        private ComboBox networkComboBox;
        private Label presetLabel;
        private ComboBox presetComboBox;
        private CheckedListBox schedulesListBox;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.networkLabel = new Label { Location = new Point(12, 15), Size = new Size(80, 20), Text = "Канал" };
            this.networkComboBox = new ComboBox { Location = new Point(98, 12), Size = new Size(230, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.presetLabel = new Label { Location = new Point(12, 45), Size = new Size(80, 20), Text = "Регион" };
            this.presetComboBox = new ComboBox { Location = new Point(98, 42), Size = new Size(230, 21), DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };
            this.schedulesListBox = new CheckedListBox { Location = new Point(12, 72), Size = new Size(316, 200), CheckOnClick = true, IntegralHeight = false };
            this.okButton = new Button { Location = new Point(172, 282), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(253, 282), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.networkComboBox.SelectedIndexChanged += new System.EventHandler(this.networkComboBox_SelectedIndexChanged);
            this.presetComboBox.SelectedIndexChanged += new System.EventHandler(this.presetComboBox_SelectedIndexChanged);
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(340, 317);
            this.Controls.AddRange(new Control[] { this.networkLabel, this.networkComboBox, this.presetLabel, this.presetComboBox, this.schedulesListBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SchedulesPreset";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Расписания медиаплана";
            this.ResumeLayout(false);
        }
    }
}
