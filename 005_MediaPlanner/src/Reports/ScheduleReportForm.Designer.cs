using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Reports
{
    partial class ScheduleReportForm
    {
        private Label networkLabel;
        private Label scheduleLabel;
        private Label periodLabel;
        private ComboBox networkComboBox;
        private ComboBox scheduleComboBox;
        private DateTimePicker beginPicker;
        private DateTimePicker endPicker;
        private CheckBox onlyFilledCheckBox;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.networkLabel = new Label { Location = new Point(12, 15), Size = new Size(90, 20), Text = "Канал" };
            this.networkComboBox = new ComboBox { Location = new Point(108, 12), Size = new Size(240, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.scheduleLabel = new Label { Location = new Point(12, 45), Size = new Size(90, 20), Text = "Расписание" };
            this.scheduleComboBox = new ComboBox { Location = new Point(108, 42), Size = new Size(240, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.periodLabel = new Label { Location = new Point(12, 75), Size = new Size(90, 20), Text = "Период" };
            this.beginPicker = new DateTimePicker { Location = new Point(108, 72), Size = new Size(117, 20) };
            this.endPicker = new DateTimePicker { Location = new Point(231, 72), Size = new Size(117, 20) };
            this.onlyFilledCheckBox = new CheckBox { Location = new Point(108, 100), Size = new Size(240, 22), Text = "Только блоки с роликами" };
            this.okButton = new Button { Location = new Point(192, 134), Size = new Size(75, 23), Text = "OK", DialogResult = DialogResult.OK };
            this.cancelButton = new Button { Location = new Point(273, 134), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.networkComboBox.SelectedIndexChanged += new System.EventHandler(this.networkComboBox_SelectedIndexChanged);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(360, 169);
            this.Controls.AddRange(new Control[] { this.networkLabel, this.networkComboBox, this.scheduleLabel, this.scheduleComboBox, this.periodLabel, this.beginPicker, this.endPicker, this.onlyFilledCheckBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScheduleReportForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Сетка вещания";
            this.ResumeLayout(false);
        }
    }
}
