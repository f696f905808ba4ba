/*
 * Dialog for choosing a tariff scale for a media plan. The list either comes from the data
 * accessor for the plan's network, keeping active scales only, or is passed in ready-made. Both
 * paths use ApplyScalesList to bind the combo box and preselect the plan's current scale. The
 * caller reads the choice through GetSelectedScale.
 */
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{    
    public partial class ChangeTariffScale : Form
    {
        public ChangeTariffScale(MediaPlannerControl component, MediaPlan mediaPlan)
        {
            InitializeComponent();
            
            var data = component.DataAccessor.GetTariffScales(mediaPlan.Network, false);
            // Inactive scales are filtered only here; the second constructor binds its list as
            // given.
            data.RemoveAll(x => !x.IsActive);
            ApplyScalesList(data, mediaPlan);
        }

        public ChangeTariffScale(System.Collections.Generic.List<TariffScale> scales, MediaPlan mediaPlan) {
            InitializeComponent();
            ApplyScalesList(scales, mediaPlan);
        }

        private void ApplyScalesList(System.Collections.Generic.List<TariffScale> scales, MediaPlan mediaPlan)
        {
            tariffScaleComboBox.DataSource = scales;
            tariffScaleComboBox.ValueMember = "Id";
            tariffScaleComboBox.DisplayMember = "Name";

            if (mediaPlan.TariffScale != null)
            {
                tariffScaleComboBox.SelectedItem = mediaPlan.TariffScale;
                // Selecting by Id through ValueMember finds the plan's scale even when the list
                // holds a different instance with the same Id.
                tariffScaleComboBox.SelectedValue = mediaPlan.TariffScale.Id;
            }

            // With an empty list Apply stays disabled, so the dialog can only be cancelled.
            this.ApplyBtn.Enabled = scales.Count > 0;
        }

        public TariffScale GetSelectedScale()
        {
            // Returns null when no item is selected.
            return (TariffScale)tariffScaleComboBox.SelectedItem;
        }


    }
}
