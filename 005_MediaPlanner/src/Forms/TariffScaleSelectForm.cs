/*
 * Lists tariff scales in a grid, filtered by a network chosen in a combo box, and lets the user
 * create, edit, delete or mark a scale as the default. On load the combo box gets the networks
 * plus a leading "all" entry; UpdateTariffScalesGrid then reloads the scales, sorts them newest
 * first, binds them and calls UpdateFilter, which applies the network filter and greys out
 * inactive scales. Each of the four change actions first checks the write permission, then saves
 * through the data accessor and rebuilds the grid; deletions and default changes are also written
 * to the log.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using JesseJohnston;

using Solrovan.Sys;

using MediaPlanner.Utilities;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
    public partial class TariffScaleSelectForm : Form
    {
        /// <summary>
        /// Provides data access, permission checks and logging for every action in this form.
        /// </summary>
        private readonly MediaPlannerControl component;
        /// <summary>
        /// Replaced on each reload and null until Load has run, so UpdateFilter and the name and
        /// default searches rely on Load having filled it.
        /// </summary>
        private ObjectListView<TariffScale> tariffScalesList;
        /// <summary>
        /// A single style instance shared by every row whose scale is not active.
        /// </summary>
        private readonly DataGridViewCellStyle notActiveTariffCellStyle;

        public TariffScaleSelectForm(MediaPlannerControl component)
        {
            InitializeComponent();
            this.notActiveTariffCellStyle = new DataGridViewCellStyle();
            this.notActiveTariffCellStyle.BackColor = Color.LightGray;
            this.notActiveTariffCellStyle.ForeColor = Color.Black;
            this.notActiveTariffCellStyle.SelectionBackColor = Color.Gray;
            this.notActiveTariffCellStyle.SelectionForeColor = Color.White;
            this.component = component;
        }

        private void RateSheduleSelectForm_Load(object sender, EventArgs e)
        {
            List<Network> networks = this.component.DataAccessor.GetNetworks();
            // Extra entry meaning "all networks"; createButton_Click and UpdateFilter treat a
            // selected network with Id -1 as this entry.
            Network all = new Network();
            all.Name = "(" + Resources.Str_AllItems + ")";
            networks.Insert(0, all);
            this.channelsComboBox.DataSource = networks;
            // Must be selected before the grid is built, because UpdateFilter casts SelectedItem
            // and reads its Id.
            this.channelsComboBox.SelectedItem = all;
            UpdateTariffScalesGrid();
        }

        private void schedulesComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            UpdateFilter();
        }

        private void tariffScalesGrid_SelectionChanged(object sender, EventArgs e)
        {
            // Edit needs only a selection, delete also needs the scale to be unused, and default
            // also needs it to be active.
            this.editScaleToolStripButton.Enabled = this.tariffScalesGrid.SelectedRows.Count != 0;
            TariffScale selectedTariffScale = GetSelectedTariffScale();
            this.removeScaleToolStripButton.Enabled = selectedTariffScale != null && !this.component.DataAccessor.IsTariffScaleUsed(selectedTariffScale);
            this.defaultScaleToolStripButton.Enabled = selectedTariffScale != null && selectedTariffScale.IsActive;
        }

        /// <summary>
        /// Opens the editor for the selected scale; double-clicking a cell calls this handler with
        /// null arguments.
        /// </summary>
        private void selectButton_Click(object sender, EventArgs e)
        {
            if (!this.component.CheckPermission(RIGHTS.mp_rate_sheduling_owner_write, false)) { return; }
            TariffScale rateShedule = GetSelectedTariffScale();
            if (rateShedule == null) { return; }
            this.ShowTariffScaleForm(rateShedule);
        }

        private void createButton_Click(object sender, EventArgs e)
        {
            if (!this.component.CheckPermission(RIGHTS.mp_rate_sheduling_owner_write, false)) { return; }
            Network selectedNetwork = (Network)this.channelsComboBox.SelectedItem;
            TariffScaleCreateForm tariffScaleForm;
            // With a concrete network selected, the creation form is opened for that network.
            if (selectedNetwork.Id != -1)
            {
                tariffScaleForm = new TariffScaleCreateForm(selectedNetwork, this.component);
            }
            else
            {
                tariffScaleForm = new TariffScaleCreateForm(this.component);
            }
            // Lets the creation form check whether a name is taken by a scale in the loaded list.
            tariffScaleForm.OnScaleWithNameExists += OnScaleWithNameExists;
            // After OK the new scale is opened straight away in the full editor.
            if(tariffScaleForm.ShowDialog() == DialogResult.OK)
            {
                ShowTariffScaleForm(tariffScaleForm.TariffScale);
            }
            tariffScaleForm.Dispose();
        }

        private bool OnScaleWithNameExists(string scaleName)
        {
            int index = this.tariffScalesList.Find(delegate(TariffScale x)
            {
                // Both names are lowercased, so "Base" and "base" count as the same name.
                return x.Name.ToLower() == scaleName.ToLower();
            });
            return index != -1;
        }

        private void ShowTariffScaleForm(TariffScale tariffScale)
        {
            // The editor works on this object directly, so BeginDate is saved here and put back if
            // the dialog is cancelled; no other field is restored.
            DateTime initialDate = tariffScale.BeginDate;
            using (TariffScaleForm form = new TariffScaleForm(tariffScale, this.component))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    UpdateTariffScalesGrid();
                    UpdateFilter();
                }
                else
                {
                    tariffScale.BeginDate = initialDate;
                }
            }
        }

        private void UpdateTariffScalesGrid()
        {
            // Builds a new view each time, so earlier references to tariffScalesList no longer
            // follow the grid.
            this.tariffScalesList = new ObjectListView<TariffScale>(this.component.DataAccessor.GetTariffScales(true));
            this.tariffScalesList.Sort = "BeginDate DESC";
            this.tariffScalesGrid.DataSource = this.tariffScalesList;
            UpdateFilter();
        }

        private void UpdateFilter()
        {
            Network network = (Network)this.channelsComboBox.SelectedItem;
            if (network.Id != -1)
            {
                // Matches by network name, not Id, and places the name inside quotes in the filter
                // expression.
                this.tariffScalesList.Filter = String.Format("Network.Name == \"{0}\"", network.Name);
            }
            else
            {
                this.tariffScalesList.Filter = null;
            }
            // Runs after the filter is set, so the grey style reaches the rows now shown; active
            // rows get no style from this loop.
            foreach (DataGridViewRow row in this.tariffScalesGrid.Rows)
            {
                TariffScale tariff = (TariffScale)row.DataBoundItem;
                if (!tariff.IsActive)
                {
                    row.DefaultCellStyle = this.notActiveTariffCellStyle;
                }
            }
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            if (!component.CheckPermission(RIGHTS.mp_rate_sheduling_owner_write, false)) { return; }
            TariffScale tariffScale = GetSelectedTariffScale();
            if (tariffScale == null) { return; }
            // Checks usage again rather than trusting the button state, and returns without a
            // message if the scale is in use.
            if (component.DataAccessor.IsTariffScaleUsed(tariffScale)) { return; }
            if (MessageBox.Show(Resources.Str_TariffScaleRemoveConfirmation, Resources.Str_Confirmation,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // The scale's step tariffing data is deleted before the scale itself.
            component.DataAccessor.DeleteStepTariffingScale(tariffScale);
            component.DataAccessor.DeleteTariffScale(tariffScale);
            UpdateTariffScalesGrid();

            // The log entry is built from the deleted object, which stays in memory after the grid
            // reloads.
            StringBuilder sb = new StringBuilder();
            sb.Append("@ Delete tariff scale ");
            sb.AppendFormat("@ Network={0}({1}), ", tariffScale.Network.Id, tariffScale.Network.Name);
            sb.AppendFormat("TariffScale={0}({1}), ", tariffScale.Id, tariffScale.Name);
            sb.AppendFormat("From={0}, ", tariffScale.BeginDate.ToString());
            sb.AppendFormat("To={0}", tariffScale.EndDate.ToString());
            component.WriteLog(sb.ToString(), Actions.Delete_RateSheduling);
        }

        private TariffScale GetSelectedTariffScale()
        {
            // MultiSelect is off, so there is at most one selected row.
            if (this.tariffScalesGrid.SelectedRows.Count > 0)
            {
                return (TariffScale)this.tariffScalesGrid.SelectedRows[0].DataBoundItem;
            }
            return null;
        }

        private TariffScale GetDefaultTariffScale(int networkId)
        {
            // Returns the first scale in the list that is marked default for the given network, or
            // null if there is none.
            int index = this.tariffScalesList.Find(delegate(TariffScale x)
            {
               return x.DefaultScale && x.Network.Id == networkId;
            });
            if (index < 0)
            {
                return null;
            }
            return this.tariffScalesList[index];
        }

        private void tariffScalesGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            selectButton_Click(null, null);
        }

        private void defaultScaleToolStripButton_Click(object sender, EventArgs e)
        {
            if (!this.component.CheckPermission(RIGHTS.mp_rate_sheduling_owner_write, false)) { return; }
            TariffScale tariffScale = GetSelectedTariffScale();
            if (tariffScale == null) { return; }
            // Nothing to do if the scale is already the default.
            if (tariffScale.DefaultScale) { return; }

            // The current default of the same network is cleared and saved first, so this action
            // leaves that network with just the new default.
            TariffScale defaultTariffScale = GetDefaultTariffScale(tariffScale.Network.Id);
            if (defaultTariffScale != null)
            {
                defaultTariffScale.DefaultScale = false;
                this.component.DataAccessor.UpdateTariffScale(defaultTariffScale);
            }
            tariffScale.DefaultScale = true;
            this.component.DataAccessor.UpdateTariffScale(tariffScale);
            // Reloads the list so the grid shows the changed default flags.
            UpdateTariffScalesGrid();
            UpdateFilter();

            StringBuilder sb = new StringBuilder();
            sb.Append("@ Set tariff scale as Default");
            sb.AppendFormat("@ Network={0}({1}), ", tariffScale.Network.Id, tariffScale.Network.Name);
            sb.AppendFormat("TariffScale={0}({1}), ", tariffScale.Id, tariffScale.Name);
            sb.AppendFormat("From={0}, ", tariffScale.BeginDate.ToString());
            sb.AppendFormat("To={0}", tariffScale.EndDate.ToString());
            component.WriteLog(sb.ToString(), Actions.Edit);
        }
    }
}
