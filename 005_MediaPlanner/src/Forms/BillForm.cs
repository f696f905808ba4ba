/*
 * Collects a bill's fields in a modal dialog and writes them back to the Account only when OK
 * passes validation. The constructors all lead into the full one, which creates a new Account when
 * none is given, fills the payer and media plan lists from the contractor's data, and shows the
 * current values. The service buttons change only the list box and remember which stored services
 * were removed. okButton_Click then rebuilds the plan links and services, works out the price,
 * deletes dropped stored links and services, and adds or updates the account.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using MediaPlanner.Utilities;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Creates or edits a bill (account) of a contractor: number, date, payer organisation, sum
    /// (empty: worked out from the plans), barter, the media plans it covers and additional services.
    /// </summary>
    public partial class BillForm : Form
    {
        private readonly MediaPlannerControl component;
        private readonly Account account;
        /// <summary>
        /// Services that were already stored and then taken out of the list; they are deleted only
        /// when OK saves an existing account.
        /// </summary>
        private readonly List<AccountService> removedServices = new List<AccountService>();

        public BillForm(MediaPlannerControl component, Account account, IWin32Window owner)
            : this(component, account.Covenantee, null, account, owner) { }

        public BillForm(MediaPlannerControl component, MediaPlan mediaPlan, IWin32Window owner)
            : this(component, mediaPlan.Covenantee, mediaPlan, null, owner) { }

        public BillForm(MediaPlannerControl component, Covenantee covenantee, MediaPlan mediaPlan, Account account, IWin32Window owner)
        {
            InitializeComponent();
            this.component = component;
            Owner = owner as Form;
            // A new bill starts with today's date and the given contractor.
            this.account = account ?? new Account { Covenantee = covenantee, Date = DateTime.Today };
            if (this.account.Covenantee == null) this.account.Covenantee = covenantee;
            Covenantee owner_ = this.account.Covenantee;
            if (owner_ != null)
            {
                Text = string.Format("Счет: {0}", owner_.Name);
                organizationComboBox.DataSource = component.DataAccessor.GetOrganizations(owner_);
                // A plan is pre-checked when the account already links to it, or when it is the
                // plan this form was opened from.
                foreach (MediaPlan plan in component.DataAccessor.GetMediaPlans(owner_))
                    mediaPlansListBox.Items.Add(plan, this.account.AccountMediaplans.Exists(a => a.MediaPlan == plan) || plan == mediaPlan);
            }
            if (this.account.Organization != null) AdvertisingScheduleChangeForm.SelectById(organizationComboBox, this.account.Organization.Id);
            numberTextBox.Text = this.account.Number;
            datePicker.Value = this.account.Date ?? DateTime.Today;
            // The sum is shown only for a manually priced account. An empty box means the price is
            // worked out again on OK from the checked plans and the services.
            priceTextBox.Text = this.account.EditType == AccountEditType.Manual && this.account.Price.HasValue ? this.account.Price.Value.ToString("N2") : string.Empty;
            barterCheckBox.Checked = this.account.Barter;
            foreach (AccountService service in this.account.AdditionServices) servicesListBox.Items.Add(service);
        }

        public Account Account { get { return account; } }

        private void addServiceButton_Click(object sender, EventArgs e)
        {
            var service = new AccountService { Account = account };
            using (var editor = new BillServiceEditor(service))
                if (editor.ShowDialog(this) == DialogResult.OK) servicesListBox.Items.Add(service);
        }

        private void editServiceButton_Click(object sender, EventArgs e)
        {
            var service = servicesListBox.SelectedItem as AccountService;
            if (service == null) return;
            using (var editor = new BillServiceEditor(service))
                if (editor.ShowDialog(this) == DialogResult.OK) servicesListBox.Items[servicesListBox.SelectedIndex] = service;
        }

        private void removeServiceButton_Click(object sender, EventArgs e)
        {
            var service = servicesListBox.SelectedItem as AccountService;
            if (service == null) return;
            // A service that was never stored needs no delete; it simply drops out of the list.
            if (!service.IsNew()) removedServices.Add(service);
            servicesListBox.Items.Remove(service);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            decimal price = 0;
            // Any non-blank sum means manual pricing, and it must then parse as a decimal in the
            // current culture.
            bool manual = priceTextBox.Text.Trim().Length > 0;
            if (numberTextBox.Text.Trim().Length == 0 || account.Covenantee == null || (manual && !decimal.TryParse(priceTextBox.Text, out price)))
            {
                MessageBox.Show(Resources.Str_InvalidInputValue, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            account.Number = numberTextBox.Text.Trim();
            account.Date = datePicker.Value.Date;
            account.Organization = organizationComboBox.SelectedItem as Organization;
            account.Barter = barterCheckBox.Checked;
            account.EditType = manual ? AccountEditType.Manual : AccountEditType.Auto;
            decimal plansCost = 0;
            var links = new List<AccountMediaPlan>();
            foreach (MediaPlan plan in mediaPlansListBox.CheckedItems)
            {
                // An existing link is reused so that it is not treated below as dropped.
                links.Add(account.AccountMediaplans.Find(a => a.MediaPlan == plan) ?? new AccountMediaPlan(account, plan));
                plansCost += plan.Cost ?? 0;
            }
            var services = new List<AccountService>();
            foreach (AccountService service in servicesListBox.Items)
            {
                services.Add(service);
                plansCost += service.ServiceCost ?? 0;
            }
            // Auto price example: checked plans costing 1000 and 500 plus one service of 200 give
            // 1700. A null cost counts as 0.
            account.Price = manual ? price : plansCost;
            if (!account.IsNew())
            {
                // This must run before the list is replaced, because it walks the old links. It
                // deletes only links that were stored and are no longer checked.
                foreach (AccountMediaPlan link in account.AccountMediaplans)
                    if (!links.Contains(link) && !link.IsNew()) component.DataAccessor.DeleteAccountMediaplan(link);
                foreach (AccountService service in removedServices) component.DataAccessor.DeleteAccountService(service);
            }
            account.AccountMediaplans = links;
            account.AdditionServices = services;
            // A new account gets its Id from the insert, and the log line below uses that Id.
            if (account.IsNew()) account.Id = component.DataAccessor.AddAccount(account);
            else component.DataAccessor.UpdateAccount(account);
            component.WriteLog(string.Format("@ Bill saved @ Account={0}({1}), Contractor={2}({3})", account.Id, account.Number, account.Covenantee.Id, account.Covenantee.Name), Actions.Edit);
            DialogResult = DialogResult.OK;
        }
    }
}
