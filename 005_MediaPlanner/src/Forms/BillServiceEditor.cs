/*
 * Dialog that edits the name and optional cost of the AccountService it is given. The constructor
 * fills both boxes from the service. Apply writes both values back only after they pass checks,
 * then closes with OK. Cancel writes nothing.
 */
using System;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
    public partial class BillServiceEditor : Form
    {
        AccountService accountService;

        public BillServiceEditor(AccountService service)
        {
            InitializeComponent();
            accountService = service;
            nameTextBox.Text = accountService.ServiceName;
            // A null cost shows as an empty box. "N2" gives two decimals with group separators,
            // e.g. 1234.5 becomes "1,234.50" in an en-US culture.
            costTextBox.Text = accountService.ServiceCost.HasValue ? accountService.ServiceCost.Value.ToString("N2") : "";
        }

        private void applyButton_Click(object sender, EventArgs e)
        {
            string name = nameTextBox.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                MessageBox.Show(Resources.Str_BillServiceNameRequired, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            decimal? cost = null;
            try
            {
                string costText = costTextBox.Text.Trim();
                // An empty box maps back to null. Text such as "abc" makes Convert.ToDecimal
                // throw, which the catch below handles.
                cost = string.IsNullOrEmpty(costText) ? (decimal?)null : Convert.ToDecimal(costText);
            }
            catch
            {
                MessageBox.Show(Resources.Str_InvalidInputValue, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                costTextBox.Focus();
                return;
            }
            // Both fields are assigned together only after name and cost are valid, so rejected
            // input leaves the service unchanged.
            accountService.ServiceName = name;
            accountService.ServiceCost = cost;

            DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
