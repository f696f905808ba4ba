using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class CloseDayForm
    {
        private Label networkLabel;
        private ComboBox networkComboBox;
        private ListBox closedDaysListBox;
        private DateTimePicker dayPicker;
        private Button closeDayButton;
        private Button openDayButton;
        private Button exitButton;

        private void InitializeComponent()
        {
            this.networkLabel = new Label { Location = new Point(12, 15), Size = new Size(60, 20), Text = "Канал" };
            this.networkComboBox = new ComboBox { Location = new Point(78, 12), Size = new Size(250, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.closedDaysListBox = new ListBox { Location = new Point(12, 42), Size = new Size(150, 180), DisplayMember = "Day", FormatString = "d", FormattingEnabled = true };
            this.dayPicker = new DateTimePicker { Location = new Point(172, 42), Size = new Size(156, 20) };
            this.closeDayButton = new Button { Location = new Point(172, 70), Size = new Size(156, 23), Text = "Закрыть день" };
            this.openDayButton = new Button { Location = new Point(172, 99), Size = new Size(156, 23), Text = "Открыть выбранный день" };
            this.exitButton = new Button { Location = new Point(253, 199), Size = new Size(75, 23), Text = "Закрыть", DialogResult = DialogResult.OK };
            this.SuspendLayout();
            this.networkComboBox.SelectedIndexChanged += new System.EventHandler(this.networkComboBox_SelectedIndexChanged);
            this.closeDayButton.Click += new System.EventHandler(this.closeDayButton_Click);
            this.openDayButton.Click += new System.EventHandler(this.openDayButton_Click);
            this.CancelButton = this.exitButton;
            this.ClientSize = new Size(340, 234);
            this.Controls.AddRange(new Control[] { this.networkLabel, this.networkComboBox, this.closedDaysListBox, this.dayPicker, this.closeDayButton, this.openDayButton, this.exitButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CloseDayForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Закрытие дня";
            this.ResumeLayout(false);
        }
    }
}
