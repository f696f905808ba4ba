using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class BillForm
    {
        private Label numberLabel;
        private Label dateLabel;
        private Label organizationLabel;
        private Label priceLabel;
        private Label mediaPlansLabel;
        private Label servicesLabel;
        private TextBox numberTextBox;
        private DateTimePicker datePicker;
        private ComboBox organizationComboBox;
        private TextBox priceTextBox;
        private CheckBox barterCheckBox;
        private CheckedListBox mediaPlansListBox;
        private ListBox servicesListBox;
        private Button addServiceButton;
        private Button editServiceButton;
        private Button removeServiceButton;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.numberLabel = new Label { Location = new Point(12, 15), Size = new Size(100, 20), Text = "Номер счета" };
            this.numberTextBox = new TextBox { Location = new Point(118, 12), Size = new Size(150, 20) };
            this.dateLabel = new Label { Location = new Point(280, 15), Size = new Size(50, 20), Text = "Дата" };
            this.datePicker = new DateTimePicker { Location = new Point(336, 12), Size = new Size(150, 20) };
            this.organizationLabel = new Label { Location = new Point(12, 45), Size = new Size(100, 20), Text = "Плательщик" };
            this.organizationComboBox = new ComboBox { Location = new Point(118, 42), Size = new Size(368, 21), DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };
            this.priceLabel = new Label { Location = new Point(12, 75), Size = new Size(100, 20), Text = "Сумма" };
            this.priceTextBox = new TextBox { Location = new Point(118, 72), Size = new Size(150, 20) };
            this.barterCheckBox = new CheckBox { Location = new Point(336, 72), Size = new Size(150, 22), Text = "Бартер" };
            this.mediaPlansLabel = new Label { Location = new Point(12, 104), Size = new Size(230, 18), Text = "Медиапланы счета" };
            this.mediaPlansListBox = new CheckedListBox { Location = new Point(12, 124), Size = new Size(230, 180), CheckOnClick = true, IntegralHeight = false, DisplayMember = "Name" };
            this.servicesLabel = new Label { Location = new Point(256, 104), Size = new Size(230, 18), Text = "Дополнительные услуги" };
            this.servicesListBox = new ListBox { Location = new Point(256, 124), Size = new Size(230, 150), IntegralHeight = false, DisplayMember = "ServiceName" };
            this.addServiceButton = new Button { Location = new Point(256, 280), Size = new Size(74, 23), Text = "Добавить" };
            this.editServiceButton = new Button { Location = new Point(334, 280), Size = new Size(74, 23), Text = "Изменить" };
            this.removeServiceButton = new Button { Location = new Point(412, 280), Size = new Size(74, 23), Text = "Удалить" };
            this.okButton = new Button { Location = new Point(330, 318), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(411, 318), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.addServiceButton.Click += new System.EventHandler(this.addServiceButton_Click);
            this.editServiceButton.Click += new System.EventHandler(this.editServiceButton_Click);
            this.removeServiceButton.Click += new System.EventHandler(this.removeServiceButton_Click);
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(498, 353);
            this.Controls.AddRange(new Control[] { this.numberLabel, this.numberTextBox, this.dateLabel, this.datePicker, this.organizationLabel, this.organizationComboBox, this.priceLabel, this.priceTextBox, this.barterCheckBox,
                this.mediaPlansLabel, this.mediaPlansListBox, this.servicesLabel, this.servicesListBox, this.addServiceButton, this.editServiceButton, this.removeServiceButton, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BillForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Счет";
            this.ResumeLayout(false);
        }
    }
}
