/*
 * Backs several tabs of the options form: region presets per network, report templates, payment
 * types, spot show types, the report folder and the VAT switch. Preset handlers change PresetsList
 * or a preset's ScheduleItems and then call FillPresets, which rebuilds the tree and the checked
 * list of schedules that are still free. Payment type handlers replace the binding source's list
 * with an edited copy, and SavePaymentWays later matches that list by name against the data
 * accessor. Report templates stay in reportTemplates with a status flag, and the grid is rebound
 * to a filtered list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using Resources = MediaPlanner.Properties.Resources;
using storm.controls;

namespace MediaPlanner.Forms
{
    public partial class OptionsForm : Form
    {
        /// <summary>
        /// Rebuilds the tree under its root node with the given network's presets and their
        /// schedule items, and refills AvailableSchedules with the network's schedules that no
        /// preset of that network holds by name. Every refilled entry starts unchecked.
        /// </summary>
        private void FillPresets(Network net)
        {
            // A null network shows a warning and leaves the tree and the list as they are.
            if (net == null)
            {
                MessageBox.Show(Resources.Str_NetworkNotSelected, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The root is created only while the tree is empty; later calls reuse Nodes[0] and
            // rebuild only its children.
            if (RegionsTreeView.Nodes.Count == 0)
            {
                RegionsTreeView.Nodes.Add(Resources.Str_FederalSpot);
            }

            var root = RegionsTreeView.Nodes[0];
            if (null == root)
            {
                return;
            }

            // The root keeps a null Tag, which OnNodeMouseClick uses to recognise it.
            root.ContextMenuStrip = PresetEditContextMenu;

            // Without a preset list this returns before anything is cleared, so the root's
            // children and AvailableSchedules keep their previous contents.
            if (PresetsList == null)
            {
                return;
            }
                
            root.Nodes.Clear();
            AvailableSchedules.Items.Clear();

            // The List constructor copies the returned sequence, so the removals below change only
            // this local list.
            var schedules = new List<Schedule>(component.DataAccessor.GetSchedulesByNetwork(net));
            
            foreach (var preset in PresetsList)
            
            {
                if (preset.NetworkId != net.Id)
                {
                    continue;
                }

                // Each node's Tag holds the model object (RegionItem or Schedule), and the click
                // and button handlers decide what is allowed from the Tag's type.
                TreeNode node = root.Nodes.Add(preset.Name);
                node.Tag = preset;
                node.ContextMenuStrip = PresetEditContextMenu;

                if (null == preset.ScheduleItems)
                {
                    continue;
                }

                foreach (var scheduleItem in preset.ScheduleItems)
                {
                    TreeNode item = node.Nodes.Add(scheduleItem.Name);
                    item.Tag = scheduleItem;
                    item.ContextMenuStrip = PresetEditContextMenu;
                    // The match is by exact, case-sensitive name. For example, if a preset holds
                    // "Morning" and the network has "Morning" and "Evening", only "Evening" is
                    // offered.
                    schedules.RemoveAll(sched => sched.Name.Equals(scheduleItem.Name));
                }
            }

            // Все плановые из сетки
            foreach (var sched in schedules)
            {
                AvailableSchedules.Items.Add(sched.Name, false);
            }
            root.ExpandAll();
        }
        
        /// <summary>
        /// Case-insensitive name check limited to one network: "News" and "NEWS" clash on the same
        /// network id, but not across networks. A null list counts as no match.
        /// </summary>
        private bool PresetElementContains(int netId, string elementName)
        {
            if (PresetsList == null)
            {
                return false;
            }

            var elem = elementName.ToLower();
            return PresetsList.Exists(item => item.Name.ToLower() == elem && item.NetworkId == netId);
        }
        
        #region менюшка

        /// <summary>
        /// Asks for a name, rejects one that already exists on the selected network, creates
        /// PresetsList on first use, and rebuilds the tree.
        /// </summary>
        private void AddRegionMenuItem_Click(object sender, EventArgs e)
        {
            var item = NetworksList.SelectedItem;
            if (null == item)
            {
                MessageBox.Show(Resources.Str_NetworkNotSelected, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            var selectedNetwork = (Network)item;

            var editor = new EditStringItemForm();
	        if (DialogResult.OK != editor.ShowDialog())
	        {
	            return;
	        }

            if (PresetElementContains(selectedNetwork.Id, editor.StringName))
            {
                MessageBox.Show(Resources.Str_ElemWithNameExists, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (PresetsList == null)
            {
                PresetsList = new List<RegionItem>();
            }
            
            PresetsList.Add(new RegionItem(selectedNetwork.Id, editor.StringName));
            FillPresets(selectedNetwork);
        }

        private void RemoveRegionMenuItem_Click(object sender, EventArgs e)
        {
            var item = NetworksList.SelectedItem;
            if (null == item)
            {
                MessageBox.Show(Resources.Str_NetworkNotSelected, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            var selectedNetwork = (Network)item;

            var regNameItem = RegionsTreeView.SelectedNode;
            // Only a null Tag (the root) or a RegionItem passes this check; the root's null Tag is
            // stopped by the null check after the cast.
            if (null == regNameItem || regNameItem.Tag != null && !(regNameItem.Tag is RegionItem))
            {
                return;
            }

            var selectedRegion = ((RegionItem) regNameItem.Tag);
            if (selectedRegion == null) 
            {
                return;
            }
      
            // The Tag object is the one FillPresets took from PresetsList, so Remove finds that
            // same entry.
            if (!PresetsList.Remove(selectedRegion))
            {
                MessageBox.Show(Resources.Str_ElemNotRemoved, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            FillPresets(selectedNetwork);
        }

        /// <summary>
        /// Sets context menu item 0 (add) and item 1 (remove) by node kind: the root gets add only,
        /// a preset gets remove only, and a schedule gets neither. A root click returns before
        /// selecting the node, so both buttons stay disabled.
        /// </summary>
        private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var node = e.Node;
            RemoveScheduleBtn.Enabled = false;
            InsertScheduleBtn.Enabled = false;

            //Root node
            if (null == node.Tag)
            {
                PresetEditContextMenu.Items[0].Enabled = true;
                PresetEditContextMenu.Items[1].Enabled = false;
                return;
            }

            if (node.Tag is RegionItem)
            {
                PresetEditContextMenu.Items[0].Enabled = false;
                PresetEditContextMenu.Items[1].Enabled = true;
            }

            if (node.Tag is Schedule)
            {
                PresetEditContextMenu.Items[0].Enabled = false;
                PresetEditContextMenu.Items[1].Enabled = false;
            } 
            
            // Selecting the clicked node explicitly lets the menu and buttons, which read
            // SelectedNode, act on a right-clicked node.
            RegionsTreeView.SelectedNode = node;
            InsertScheduleBtn.Enabled = AvailableSchedules.CheckedItems.Count > 0;
            // The root has already returned, so this enables removal only for schedule nodes.
            // Insert can be enabled on a schedule node too, but its handler returns unless a
            // preset node is selected.
            RemoveScheduleBtn.Enabled = !(node.Tag is RegionItem);
        }

        //Подключить/отключить кнопку вставки в пресет плановых элементов
        private void OnAvailableSchedulesChecked(object sender, EventArgs e)
	    {
            InsertScheduleBtn.Enabled = AvailableSchedules.CheckedItems.Count > 0;
	    }

        //1-я кнопка управления составом пресета
        private void InsertScheduleBtn_Click(object sender, EventArgs e)
        {
            // Adds to the selected preset each of the network's schedules whose name is checked.
            // Checked names with no matching schedule are skipped. The rebuild then drops the
            // added names from the available list.
            var item = NetworksList.SelectedItem;
            if (null == item)
            {
                MessageBox.Show(Resources.Str_NetworkNotSelected, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            var selectedNetwork = (Network)item;

            var curItem = RegionsTreeView.SelectedNode;
            if (null == curItem || !(curItem.Tag is RegionItem))
            {
                return;
            }

            var selectedRegion = ((RegionItem) curItem.Tag);
            if (null == selectedRegion)
            {
                return;
            }
            
            //Добавить отмеченные плановые в пресет
            if (selectedRegion.ScheduleItems == null)
            {
                selectedRegion.ScheduleItems = new List<Schedule>();
            }

            // Schedules are fetched again here, so the object stored in the preset is the
            // accessor's instance, not the string shown in the list.
            var schedules = component.DataAccessor.GetSchedulesByNetwork(selectedNetwork);
            foreach (var itemChecked in AvailableSchedules.CheckedItems)
            {
	            var schedName = Convert.ToString(itemChecked);

				Schedule schedule = schedules.Find(sched => sched.Name == schedName);
                if (schedule == null)
                {
                    continue;
                }
                
                selectedRegion.ScheduleItems.Add(schedule);
            }

            FillPresets(selectedNetwork);
        }

        //2-я кнопка управления составом пресета
        private void RemoveScheduleBtn_Click(object sender, EventArgs e)
        {
            // Needs a selected schedule node whose parent is a preset node. After the removal,
            // FillPresets offers the name again unless another preset of the network still holds
            // it.
            var item = NetworksList.SelectedItem;
            if (null == item)
            {
                MessageBox.Show(Resources.Str_NetworkNotSelected, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            var selectedNetwork = (Network)item;

            var schedItem = RegionsTreeView.SelectedNode;
            if (null == schedItem || !(schedItem.Tag is Schedule))
            {
                return;
            }

            var schedule = ((Schedule) schedItem.Tag);
            if (schedule == null)
            {
                return;
            }

            var regItem = schedItem.Parent;
            if (null == regItem || !(regItem.Tag is RegionItem))
            {
                return;
            }

            var selectedRegion = ((RegionItem) regItem.Tag);
            if (selectedRegion == null)
            {
                return;
            }

            if (selectedRegion.ScheduleItems != null)
            {
                // Remove is given the Tag object, which FillPresets took from this same
                // ScheduleItems list.
                selectedRegion.ScheduleItems.Remove(schedule);
            }

            FillPresets(selectedNetwork);
        }

        #endregion

        #region Events

        /// <summary>
        /// Opens the editor and checks the name against AvailableReports.GetReports(). It then adds
        /// a custom template marked NEW_TEMPLATE, attaches every application from
        /// Applications.GetApplications(), and rebinds the grid.
        /// </summary>
        private void AddNewReport_Click(object sender, EventArgs e)
        {
            ReportEditor editor = new ReportEditor(reportTemplates);

            if (editor.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            List<ReportTemplate> availableReports = AvailableReports.GetReports();

            bool reportExists = availableReports.Exists(delegate(ReportTemplate template)
            {
                return template.Name == editor.ReportName;
            });

            if (reportExists)
            {
                MessageBox.Show(Resources.Str_ReportWithNameExists, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            ReportTemplate newTemplate = new ReportTemplate(editor.ReportName, ReportTypes.CustomReport);
            newTemplate.TemplateStatus = ReportTemplate.ReportTemplateStatus.NEW_TEMPLATE;
            List<ReportApplication> reportApps = Applications.GetApplications();
            foreach(ReportApplication app in reportApps)
            {
                newTemplate.ReportApplications.Add(app);
            }

            reportTemplates.Add(newTemplate);
            // The grid gets a fresh BindingList holding only non-deleted templates, while deleted
            // ones remain in reportTemplates.
            reportTemplatesGrid.DataSource = new BindingList<ReportTemplate>(reportTemplates.Where(template => template.TemplateStatus != ReportTemplate.ReportTemplateStatus.DELETED_TEMPLATE).ToList());
            xmlTemplateTextBox.Clear();
            xsltTemplateTextBox.Clear();
            FillTemplates();
        }

        private void EditReportButton_Click(object sender, EventArgs e)
        {
            // The template is found by the name in the current row's name cell, and only the first
            // match is handled. Renaming is allowed only for custom reports.
            String reportName = (String)this.reportTemplatesGrid.CurrentRow.Cells[reportTemplateNameColumn.Index].Value;
            foreach (ReportTemplate template in reportTemplates)
                if (template.Name == reportName)
                {
                    if (template.ReportType != ReportTypes.CustomReport)
                    {
                        MessageBox.Show(Resources.Str_CantRenameReport, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    ReportEditor editor = new ReportEditor(reportName, reportTemplates);

                    if (editor.ShowDialog() != DialogResult.OK) return;

                    // An unchanged name returns before the status is set, so the template is not
                    // marked as renamed.
                    if (editor.ReportName == reportName) return;

                    template.Name = editor.ReportName;
                    // The cell is written and invalidated directly instead of rebinding, so the
                    // grid keeps its current rows and selection.
                    this.reportTemplatesGrid.CurrentRow.Cells[reportTemplateNameColumn.Index].Value = editor.ReportName;
                    template.TemplateStatus = ReportTemplate.ReportTemplateStatus.EDIT_TEMPLATE_NAME;
                    this.reportTemplatesGrid.InvalidateCell(this.reportTemplatesGrid.CurrentRow.Cells[reportTemplateNameColumn.Index]);
                    return;
                }
        }

        private void RemoveReport_Click(object sender, EventArgs e)
        {
            // In one pass, marks the matching custom template DELETED_TEMPLATE and collects the
            // other non-deleted templates. If the match is not a custom report, this returns
            // before rebinding and the grid is left unchanged.
            String reportName = (String)this.reportTemplatesGrid.CurrentRow.Cells[reportTemplateNameColumn.Index].Value;
            BindingList<ReportTemplate> newTemplates = new BindingList<ReportTemplate>();
            foreach (ReportTemplate template in this.reportTemplates)
                if (template.Name == reportName)
                {
                    if (template.ReportType != ReportTypes.CustomReport)
                    {
                        MessageBox.Show(Resources.Str_CantDeleteReport, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    template.TemplateStatus = ReportTemplate.ReportTemplateStatus.DELETED_TEMPLATE;
                }
                else if (template.TemplateStatus != ReportTemplate.ReportTemplateStatus.DELETED_TEMPLATE)
                    newTemplates.Add(template);

            // The removed template stays in reportTemplates with DELETED_TEMPLATE status, as do
            // those removed before; only the grid is rebound to a list without any of them.
            this.reportTemplatesGrid.DataSource = newTemplates;
            this.xmlTemplateTextBox.Clear();
            this.xsltTemplateTextBox.Clear();
            FillTemplates();
        }

        private void LoadPaymentWaysList()
	    {
            // The same column name is used by OnSpotTypesGridCellClick when it writes a picked
            // color into the row.
            this.PaymentTypeColumn.ColorColumnName = "ColorTypeColumn";
            PaymentTypesBindingSource.DataSource = component.DataAccessor.GetPaymentTypes();
	    }

        /// <summary>
        /// Syncs the edited list with the store by name. Edited types that are not stored are
        /// added, stored ones are updated, and stored types that are missing from the edited list
        /// are deleted. For example, stored {A, B} and edited {B, C} gives add C, update B, delete
        /// A.
        /// </summary>
        private void SavePaymentWays()
        {
            List<PaymentType> curTypes = component.DataAccessor.GetPaymentTypes();
            // The cast holds because every assignment to this DataSource in these handlers is a
            // List<PaymentType>.
            List<PaymentType> newTypes = (List<PaymentType>)PaymentTypesBindingSource.DataSource;

            //Новые включения
            foreach (var spType in newTypes)
            {
                if (!curTypes.Exists(paymentType => paymentType.Name == spType.Name))
                {
                    component.DataAccessor.AddPaymentType(spType);
                }
                else
                {
                    component.DataAccessor.UpdatePaymentType(spType);
                }
            }

            //Исключения
            foreach (var paymentType in curTypes)
            {
                if (!newTypes.Exists(spType => paymentType.Name == spType.Name))
                {
                    component.DataAccessor.DeletePaymentType(paymentType);
                }
            }
        }

        /// <summary>
        /// The text is trimmed, and blank input is ignored. A name that already exists (exact,
        /// case-sensitive) is rejected. Otherwise a white-colored type is added to a copy, and the
        /// copy replaces the DataSource.
        /// </summary>
        private void AddSpotType_Click(object sender, EventArgs e)
        {
            string spotType = this.SpotsType.Text.Trim();
            if (string.IsNullOrEmpty(spotType))
            {
                return;
            }

            //Проверка существования вида размещения
            var currentTypes = CpyPaymentTypes((List<PaymentType>)PaymentTypesBindingSource.DataSource);
            if (currentTypes.Exists(paymentType => paymentType.Name == spotType))
            {
                MessageBox.Show(Resources.Str_AdvertsimentTypeExists, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            currentTypes.Add(new PaymentType(spotType, Color.White));
            PaymentTypesBindingSource.DataSource = currentTypes;
            this.SpotsType.Text = "";
        }

        /// <summary>
        /// Builds new PaymentType objects with only Id, Name and Color copied, so changes to the
        /// list structure do not touch the previously bound list.
        /// </summary>
        private List<PaymentType> CpyPaymentTypes(List<PaymentType> paymentTypes)
        {
            List<PaymentType> result = new List<PaymentType>();
            foreach (PaymentType paymentType in paymentTypes)
            {
                PaymentType newPaymentType = new PaymentType();
                newPaymentType.Id = paymentType.Id;
                newPaymentType.Name = paymentType.Name;
                newPaymentType.Color = paymentType.Color;
                result.Add(newPaymentType);
            }
            return result;
        }

        /// <summary>
        /// Returns the first type in the current DataSource with exactly this name, or null if
        /// there is none. The result is the bound object itself, not a copy.
        /// </summary>
        private PaymentType GetTypeByName(string typeName)
        {
            List<PaymentType> items = (List<PaymentType>)PaymentTypesBindingSource.DataSource;
            return items.Find(delegate(PaymentType currentItem)
            {
                return currentItem.Name == typeName;
            });
        }

        /// <summary>
        /// Uses the first selected row. A type the store reports as used is refused before the
        /// confirmation dialog. Otherwise every entry with that name is removed from a copy, which
        /// is rebound; the store changes only in SavePaymentWays.
        /// </summary>
        private void RemoveSpotType_Click(object sender, EventArgs e)
        {
            if (this.PaymentTypesDataGridView.SelectedRows.Count == 0)
            {
                return;
            }
            var rowSelected = this.PaymentTypesDataGridView.SelectedRows[0];
            string selectedItemName = Convert.ToString(rowSelected.Cells["PaymentTypeColumn"].Value);
            PaymentType selectedPaymentType = GetTypeByName(selectedItemName);
            var paymentTypes = CpyPaymentTypes((List<PaymentType>)PaymentTypesBindingSource.DataSource);

            if (this.component.DataAccessor.IsPaymentTypeUsed(selectedPaymentType))
            {
                MessageBox.Show(Resources.Str_CantDeletePaymentType, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (DialogResult.OK != MessageBox.Show(Resources.Str_PaymentTypeDeleteQuest, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
            {
                return;
            }
            paymentTypes.RemoveAll(paymentType => paymentType.Name == selectedPaymentType.Name);
            PaymentTypesBindingSource.DataSource = paymentTypes;
        }

        /// <summary>
        /// Disables removal when the name equals the display string of any PaymentWay value, and
        /// enables it otherwise. An empty name leaves the button as it is.
        /// </summary>
        private void PaymentTypeSelectChanged(string selectedPaymentName)
        {
            if (string.IsNullOrEmpty(selectedPaymentName))
            {
                return;
            }
            foreach (PaymentWay paymentWay in System.Enum.GetValues(typeof(PaymentWay)))
            {
                var paymentWayStr = Utils.PaymentWayToString(paymentWay);
                if (selectedPaymentName == paymentWayStr)
                {
                    RemoveSpotType.Enabled = false;
                    return;
                }
            }
            RemoveSpotType.Enabled = true;
        }

        /// <summary>
        /// Header clicks have index -1 and are ignored. Every cell click updates the remove button,
        /// and only column index 1 opens the color dialog.
        /// </summary>
        private void OnSpotTypesGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            var row = this.PaymentTypesDataGridView.Rows[e.RowIndex];
            if (null == row)
            {
                return;
            }

            var cell = row.Cells["PaymentTypeColumn"] as DataGridViewColoredCell;
            if (null == cell)
            {
                return;
            }
            string item = Convert.ToString(cell.Value);
            PaymentTypeSelectChanged(item);

            if (e.ColumnIndex != 1)
            {
                return;
            }

            // The color is set on the bound object from the DataSource, so the change reaches
            // SavePaymentWays without any rebinding.
            PaymentType selectedPaymentType = GetTypeByName(item);

            this.colorDialog.Color = selectedPaymentType.Color;

            if (DialogResult.OK == this.colorDialog.ShowDialog())
            {
                // The picked color is written to the model, the colored name cell and the color
                // column cell, and then the grid is repainted.
                selectedPaymentType.Color = colorDialog.Color;
                cell.Color = colorDialog.Color;

                var colorCell = row.Cells["ColorTypeColumn"];
                if (colorCell != null)
                {
                    colorCell.Value = colorDialog.Color;
                }
                PaymentTypesDataGridView.Refresh();
            }
        }

        private void SelectCatalogButton_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current folder, and a chosen path is accepted only if the
            // directory exists.
            FolderBrowser.SelectedPath = ReportCatalogTextBox.Text;
            if (DialogResult.OK != FolderBrowser.ShowDialog())
            {
                return;
            }

            if (!System.IO.Directory.Exists(FolderBrowser.SelectedPath))
            {
                MessageBox.Show(string.Format(Resources.Str_PathIsNotExist,FolderBrowser.SelectedPath), Resources.Str_Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);                
                return;
            }


            this.ReportCatalogTextBox.Text = FolderBrowser.SelectedPath;
        }

        /// <summary>
        /// Returns the largest ShowType plus one; for example, {1, 2, 5} gives 6. This requires at
        /// least one entry, since Enumerable.Max over an empty int sequence throws.
        /// </summary>
        private int GetNextSpotShowType()
        {
            int maxValue = SpotShowTypesList.Max(x => x.ShowType);
            maxValue++;
            return maxValue;
        }

        /// <summary>
        /// Maps the grid's bound row back by name to the entry in SpotShowTypesList, so edits and
        /// removals act on the list's own object. Returns null when no row is selected.
        /// </summary>
        private SpotShowType GetSelectedSpotShowType()
        {
            if (0 == SpotTypesDataGridView.SelectedRows.Count)
            {
                return null;
            }
            SpotShowType rowValue = (SpotShowType)SpotTypesDataGridView.SelectedRows[0].DataBoundItem;
            return SpotShowTypesList.FirstOrDefault(x => x.Name == rowValue.Name);
        }

        /// <summary>
        /// The new object is passed as ParentObject so OnSpotTypeCheckName can tell it apart from
        /// existing entries. Only Cancel aborts; any other result adds a non-system type with the
        /// next ShowType number.
        /// </summary>
        private void addSpotTypeButton_Click(object sender, EventArgs e)
        {
            SpotShowType spotShowType = new SpotShowType();
            var EditString = new EditStringItemForm();
            EditString.ParentObject = spotShowType;
            EditString.StringName = spotShowType.Name;
            EditString.OnCheckString += OnSpotTypeCheckName;
            if (DialogResult.Cancel == EditString.ShowDialog())
            {
                return;
            }
            spotShowType.Name = EditString.StringName;
            spotShowType.ShowType = GetNextSpotShowType();
            spotShowType.SystemType = false;

            SpotShowTypesList.Add(spotShowType);

            UpdateSpotTypesList(SpotShowTypesList);
        }

        /// <summary>
        /// System types are left untouched. The name passes the same validation as when adding, and
        /// ShowType is kept.
        /// </summary>
        private void editSpotTypeButton_Click(object sender, EventArgs e)
        {
            SpotShowType spotShowType = GetSelectedSpotShowType();

            if (null == spotShowType)
                return;

            if (spotShowType.SystemType)
                return;

            var EditString = new EditStringItemForm();
            EditString.ParentObject = spotShowType;
            EditString.StringName = spotShowType.Name;
            EditString.OnCheckString += OnSpotTypeCheckName;
            if (DialogResult.Cancel == EditString.ShowDialog())
            {
                return;
            }
            spotShowType.Name = EditString.StringName;

            UpdateSpotTypesList(SpotShowTypesList);
        }

        /// <summary>
        /// Validation callback for the name editor. It trims the input, rejects it if empty, and
        /// looks for a case-insensitive name clash, ignoring the object being edited. Renaming
        /// "Promo" to "PROMO" passes because the match is the parent itself; adding "promo" while
        /// "Promo" exists fails.
        /// </summary>
        private bool OnSpotTypeCheckName(object parent, string sString)
        {
            sString = sString.Trim();

            if (string.IsNullOrEmpty(sString))
            {
                MessageBox.Show(Resources.Str_EmptyInputValue, Resources.Str_Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                return false;
            }

            SpotShowType exist = SpotShowTypesList.FirstOrDefault(x => x.Name.ToLower() == sString.ToLower());

            if (null != exist && exist != (SpotShowType)parent)
            {
                MessageBox.Show(Resources.Str_SpotTypeWithNameExists, Resources.Str_Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// System types, types used in media plans and types used in base costs are refused, in
        /// that order. Otherwise the type is removed from the list, and the grid is refreshed
        /// through UpdateSpotTypesList.
        /// </summary>
        private void removeSpotTypeButton_Click(object sender, EventArgs e)
        {
            SpotShowType spotShowType = GetSelectedSpotShowType();

            if (null == spotShowType)
                return;

            if (spotShowType.SystemType)
                return;

            if (component.DataAccessor.SpotTypeUsedInMediaplans(spotShowType))
            {
                MessageBox.Show(Resources.Str_SpotTypeUsed, Resources.Str_Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                return;
            }

            if (component.DataAccessor.SpotTypeUsedInBaseCosts(spotShowType))
            {
                MessageBox.Show(Resources.Str_SpotTypeUsedInBaseCosts, Resources.Str_Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                return;
            }

            SpotShowTypesList.Remove(spotShowType);

            UpdateSpotTypesList(SpotShowTypesList);
        }

        private void OnSpotTypeSelectionChanged(object sender, EventArgs e)
        {
            SpotShowType spotShowType = GetSelectedSpotShowType();

            // Edit and remove are available only for a selected non-system type, matching the
            // checks in their handlers.
            this.editSpotTypeButton.Enabled = (null != spotShowType && !spotShowType.SystemType);
            this.removeSpotTypeButton.Enabled = (null != spotShowType && !spotShowType.SystemType);

        }

        private void OnVatEnabled(object sender, EventArgs e)
        {
            // The VAT value box is editable only while the checkbox is checked.
            this.vatValueTextBox.Enabled = this.vatEnableCheckBox.Checked;            
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, not from a
            // finalizer path, and base disposal always runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
