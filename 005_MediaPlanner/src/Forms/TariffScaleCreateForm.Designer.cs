using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class TariffScaleCreateForm
    {
        private Label nameLabel;
        private Label networkLabel;
        private Label beginLabel;
        private Label endLabel;
        private Label rateLabel;
        private TextBox nameTextBox;
        private ComboBox networkComboBox;
        private DateTimePicker beginPicker;
        private DateTimePicker endPicker;
        private CheckBox unlimitedCheckBox;
        private TextBox rateTextBox;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.nameLabel = new Label { Location = new Point(12, 15), Size = new Size(110, 20), Text = "Название" };
            this.nameTextBox = new TextBox { Location = new Point(128, 12), Size = new Size(220, 20) };
            this.networkLabel = new Label { Location = new Point(12, 45), Size = new Size(110, 20), Text = "Канал" };
            this.networkComboBox = new ComboBox { Location = new Point(128, 42), Size = new Size(220, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.beginLabel = new Label { Location = new Point(12, 75), Size = new Size(110, 20), Text = "Действует с" };
            this.beginPicker = new DateTimePicker { Location = new Point(128, 72), Size = new Size(220, 20) };
            this.endLabel = new Label { Location = new Point(12, 105), Size = new Size(110, 20), Text = "по" };
            this.endPicker = new DateTimePicker { Location = new Point(128, 102), Size = new Size(130, 20) };
            this.unlimitedCheckBox = new CheckBox { Location = new Point(266, 102), Size = new Size(90, 22), Text = "бессрочно", Checked = true };
            this.rateLabel = new Label { Location = new Point(12, 135), Size = new Size(110, 20), Text = "Курс валюты" };
            this.rateTextBox = new TextBox { Location = new Point(128, 132), Size = new Size(130, 20), Text = "1" };
            this.okButton = new Button { Location = new Point(192, 168), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(273, 168), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.unlimitedCheckBox.CheckedChanged += (s, e) => this.endPicker.Enabled = !this.unlimitedCheckBox.Checked;
            this.endPicker.Enabled = false;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(360, 203);
            this.Controls.AddRange(new Control[] { this.nameLabel, this.nameTextBox, this.networkLabel, this.networkComboBox, this.beginLabel, this.beginPicker, this.endLabel, this.endPicker, this.unlimitedCheckBox, this.rateLabel, this.rateTextBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TariffScaleCreateForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Новая тарифная сетка";
            this.ResumeLayout(false);
        }
    }
}
