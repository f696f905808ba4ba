using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class AdvertisingScheduleChangeForm
    {
        private Label networkLabel;
        private Label scheduleLabel;
        private Label dateLabel;
        private ComboBox networkComboBox;
        private ComboBox scheduleComboBox;
        private DateTimePicker datePicker;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.networkLabel = new Label { Location = new Point(12, 15), Size = new Size(90, 20), Text = "Канал" };
            this.networkComboBox = new ComboBox { Location = new Point(108, 12), Size = new Size(220, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.scheduleLabel = new Label { Location = new Point(12, 45), Size = new Size(90, 20), Text = "Расписание" };
            this.scheduleComboBox = new ComboBox { Location = new Point(108, 42), Size = new Size(220, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.dateLabel = new Label { Location = new Point(12, 75), Size = new Size(90, 20), Text = "Дата" };
            this.datePicker = new DateTimePicker { Location = new Point(108, 72), Size = new Size(220, 20) };
            this.okButton = new Button { Location = new Point(172, 108), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(253, 108), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.networkComboBox.SelectedIndexChanged += new System.EventHandler(this.networkComboBox_SelectedIndexChanged);
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(340, 143);
            this.Controls.AddRange(new Control[] { this.networkLabel, this.networkComboBox, this.scheduleLabel, this.scheduleComboBox, this.dateLabel, this.datePicker, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvertisingScheduleChangeForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Рекламное расписание";
            this.ResumeLayout(false);
        }
    }
}
