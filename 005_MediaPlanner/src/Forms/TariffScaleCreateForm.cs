/*
 * Dialog that validates a new scale's fields on OK and, only when all of them pass, builds the
 * TariffScale object and closes. The caller reads TariffScale afterwards; it stays null on Cancel.
 */
using System;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Starts a new tariff scale: name (unique, checked through OnScaleWithNameExists), network,
    /// period and exchange rate. The scale is saved later by TariffScaleForm.
    /// </summary>
    public partial class TariffScaleCreateForm : Form
    {
        public event ScaleWithNameExists OnScaleWithNameExists;

        public TariffScaleCreateForm(MediaPlannerControl component) : this(null, component) { }

        public TariffScaleCreateForm(Network network, MediaPlannerControl component)
        {
            InitializeComponent();
            networkComboBox.DataSource = component.DataAccessor.GetNetworks();
            if (network != null) AdvertisingScheduleChangeForm.SelectById(networkComboBox, network.Id);
            beginPicker.Value = DateTime.Today;
            // The end date is only a default, because the designer starts with "unlimited" checked
            // and the end picker disabled.
            endPicker.Value = DateTime.Today.AddYears(1);
        }

        public TariffScale TariffScale { get; private set; }

        private void okButton_Click(object sender, EventArgs e)
        {
            string name = nameTextBox.Text.Trim();
            decimal rate;
            var network = networkComboBox.SelectedItem as Network;
            if (name.Length == 0)
            {
                MessageBox.Show(Resources.Str_TariffScaleNameEmpty, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Rejects a missing network, a rate that does not parse in the current culture or is
            // zero or less, and an end before the begin unless unlimited is checked; equal dates
            // pass.
            if (network == null || !decimal.TryParse(rateTextBox.Text, out rate) || rate <= 0 || (!unlimitedCheckBox.Checked && endPicker.Value.Date < beginPicker.Value.Date))
            {
                MessageBox.Show(Resources.Str_InvalidInputValue, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Uniqueness is checked only when a handler is attached; without one, any name is
            // accepted.
            if (OnScaleWithNameExists != null && OnScaleWithNameExists(name))
            {
                MessageBox.Show(Resources.Str_ElemWithNameExists, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // An unlimited scale is stored with a null end date, and both dates drop their time of
            // day.
            TariffScale = new TariffScale
            {
                Name = name,
                Network = network,
                BeginDate = beginPicker.Value.Date,
                EndDate = unlimitedCheckBox.Checked ? (DateTime?)null : endPicker.Value.Date,
                ExchangeRate = rate
            };
            DialogResult = DialogResult.OK;
        }
    }
}
