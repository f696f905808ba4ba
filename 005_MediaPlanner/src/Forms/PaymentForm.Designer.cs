using System.Drawing;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    partial class PaymentForm
    {
        private Label accountLabel;
        private Label dateLabel;
        private Label priceLabel;
        private Label orderLabel;
        private ComboBox accountComboBox;
        private DateTimePicker datePicker;
        private TextBox priceTextBox;
        private TextBox orderTextBox;
        private CheckBox barterCheckBox;
        private Button okButton;
        private Button cancelButton;

        private void InitializeComponent()
        {
            this.accountLabel = new Label { Location = new Point(12, 15), Size = new Size(110, 20), Text = "Счет" };
            this.accountComboBox = new ComboBox { Location = new Point(128, 12), Size = new Size(200, 21), DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Number" };
            this.dateLabel = new Label { Location = new Point(12, 45), Size = new Size(110, 20), Text = "Дата оплаты" };
            this.datePicker = new DateTimePicker { Location = new Point(128, 42), Size = new Size(200, 20) };
            this.priceLabel = new Label { Location = new Point(12, 75), Size = new Size(110, 20), Text = "Сумма" };
            this.priceTextBox = new TextBox { Location = new Point(128, 72), Size = new Size(200, 20) };
            this.orderLabel = new Label { Location = new Point(12, 105), Size = new Size(110, 20), Text = "Платежное поручение" };
            this.orderTextBox = new TextBox { Location = new Point(128, 102), Size = new Size(200, 20) };
            this.barterCheckBox = new CheckBox { Location = new Point(128, 130), Size = new Size(200, 22), Text = "Бартер" };
            this.okButton = new Button { Location = new Point(172, 164), Size = new Size(75, 23), Text = "OK" };
            this.cancelButton = new Button { Location = new Point(253, 164), Size = new Size(75, 23), Text = "Отмена", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(340, 199);
            this.Controls.AddRange(new Control[] { this.accountLabel, this.accountComboBox, this.dateLabel, this.datePicker, this.priceLabel, this.priceTextBox, this.orderLabel, this.orderTextBox, this.barterCheckBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PaymentForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Оплата";
            this.ResumeLayout(false);
        }
    }
}
