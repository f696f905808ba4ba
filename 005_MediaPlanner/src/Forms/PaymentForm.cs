/*
 * Edits one payment in a small dialog. The payment is either new, dated today, or loaded by id
 * from the data accessor. The account list is filled from a contractor, which is either given by
 * the caller or taken from the payment's existing account. OK checks the input, copies the fields
 * into the payment, adds or updates it through the data accessor and writes a log entry.
 */
using System;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using MediaPlanner.Utilities;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Adds a payment to one of a contractor's bills, or edits the payment with the given id.
    /// </summary>
    public partial class PaymentForm : Form
    {
        private readonly MediaPlannerControl component;
        private readonly Payment payment;

        /// <summary>
        /// An id of -1 makes the other constructor create a new payment instead of loading one.
        /// </summary>
        public PaymentForm(MediaPlannerControl component, Covenantee covenantee) : this(component, covenantee, -1) { }

        public PaymentForm(MediaPlannerControl component, Covenantee covenantee, int id)
        {
            InitializeComponent();
            this.component = component;
            payment = id < 0 ? new Payment { PaymentDate = DateTime.Today } : component.DataAccessor.GetPayment(id);
            // When no contractor is given, the payment's own account provides it; if neither
            // exists, the account list stays empty and OK will refuse to save.
            if (covenantee == null && payment.Account != null) covenantee = payment.Account.Covenantee;
            if (covenantee != null) accountComboBox.DataSource = component.DataAccessor.GetAccounts(covenantee);
            if (payment.Account != null) AdvertisingScheduleChangeForm.SelectById(accountComboBox, payment.Account.Id);
            // A payment without a date (DateTime.MinValue) opens with today's date.
            datePicker.Value = payment.PaymentDate == DateTime.MinValue ? DateTime.Today : payment.PaymentDate;
            // N2 shows two decimals with group separators in the current culture, for example
            // 1234.5 as 1,234.50; decimal.TryParse accepts that form back.
            priceTextBox.Text = payment.Price.ToString("N2");
            orderTextBox.Text = payment.OrderNumber;
            barterCheckBox.Checked = payment.Barter;
        }

        public Payment Payment { get { return payment; } }

        private void okButton_Click(object sender, EventArgs e)
        {
            decimal price;
            var account = accountComboBox.SelectedItem as Account;
            // A missing account or a price that does not parse shows a warning and keeps the
            // dialog open, and the payment is left unchanged.
            if (account == null || !decimal.TryParse(priceTextBox.Text, out price))
            {
                MessageBox.Show(Resources.Str_InvalidInputValue, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            payment.Account = account;
            payment.PaymentDate = datePicker.Value.Date;
            payment.Price = price;
            payment.OrderNumber = orderTextBox.Text;
            payment.Barter = barterCheckBox.Checked;
            // A new payment receives the id returned by AddPayment, so the log line below records
            // the real id.
            if (payment.IsNew()) payment.Id = component.DataAccessor.AddPayment(payment);
            else component.DataAccessor.UpdatePayment(payment);
            component.WriteLog(string.Format("@ Payment saved @ Payment={0}, Account={1}({2}), Price={3}", payment.Id, account.Id, account.Number, price), Actions.Edit);
            DialogResult = DialogResult.OK;
        }
    }
}
