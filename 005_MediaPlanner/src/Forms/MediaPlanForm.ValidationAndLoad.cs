/*
 * Handles the spot list commands, pre-save validation, the OK and Apply buttons, the form's load
 * sequence, plan manager editing, grid cursor persistence, the schedule and payer lists, period
 * changes and the conflicts list for the active cell. All of it works on the form's shared
 * mediaPlan, phonograms, mediaGridView, planningGrid and component objects. Loading fills the
 * networks that have a tariff scale and their schedules. A new plan then asks for a schedule,
 * while an existing plan applies its current one through SetSchedule; cost, conflicts, profile,
 * start cell and event handlers follow only if that succeeds. Saving is gated by ValidateData,
 * which stops at the first failed check.
 */
using System.Globalization;
using MediaPlanner.ObjectModel;
using storm.controls.planningGrid;
using MediaPlanner.Utilities;
using MediaPlanner.DataAccess;

namespace MediaPlanner.Forms
{
    using System;
    using System.Data;
    using System.Text;
    using System.Linq;
    using System.Windows.Forms;
    using System.Collections.Generic;


    using MediaPlanner.Properties;

    using Solrovan.Sys;


    public partial class MediaPlanForm : Form, IMediaPlanEditor, IEditForm
    {
        /// <summary>
        /// Opens ReplaceSpot for the first selected phonogram and the schedule chosen in the combo.
        /// Only an OK result refreshes the list, updates the spot properties and enables Apply;
        /// with no selection or any other dialog result nothing changes.
        /// </summary>
        private void changeSpotToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.trailersGrid.SelectedRows.Count == 0)
            {
                return;
            }
            Phonogram ph = (Phonogram)this.trailersGrid.SelectedRows[0].DataBoundItem;

            Schedule sch = (Schedule)schedulesComboBox.SelectedItem;

            var form = new ReplaceSpot(this.component, ph, sch);
            if (DialogResult.OK != form.ShowDialog()) return;

            // ResetBindings(false) refreshes the item values without a schema change, so the row
            // shows the replaced spot's data.
            this.trailersSource.ResetBindings(false);
            ChangeSpotProps(ph);
            this.SetApplyButtonState(true);
        }
               
        /// <summary>
        /// Removes the selected phonogram from every cell of the shown version, logs the removal,
        /// drops it from the spot list and renumbers the remaining spots to close the gap.
        /// </summary>
        private void removeTrailerToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.trailersGrid.SelectedRows.Count == 0)
                return;

            Phonogram ph = (Phonogram)this.trailersGrid.SelectedRows[0].DataBoundItem;
            // Going by the inline comments, the index is 0 for the current version, 1 for the
            // original and 2 for both.
            int visibleVersion = this.showVersions.SelectedIndex;

            if (visibleVersion == 0) //only if edit current version
            {
                // In the current version, removal is refused outright for these statuses, whether
                // or not the spot is placed anywhere.
                if ((currentStatus == MediaPlanStatus.Reserved) ||
                   (currentStatus == MediaPlanStatus.Approved) ||
                   (currentStatus == MediaPlanStatus.ToAir) ||
                   (currentStatus == MediaPlanStatus.Blocked) ||
                   (currentStatus == MediaPlanStatus.Closed))
                {
                    MessageBox.Show(Resources.Str_PhonogramIsInUse, Resources.Str_Warning,
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }

            if (visibleVersion == 1 || visibleVersion == 2) //only if edit original or both
            {
                // For original or both, removal is refused only when the grid reports the spot in
                // version 0 and the data accessor also finds it stored in version 0.
                if (this.mediaGridView.CheckInUse(ph, 0))
                {
                    if (component.DataAccessor.SpotExistsInVersion(ph, 0))
                    {
                        MessageBox.Show(Resources.Str_PhonogramIsInUse, Resources.Str_Warning,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                }
            }

            // Both (2) is folded into 1, so the grid calls below receive 0 or 1; for example,
            // index 2 becomes 1 and index 0 stays 0.
            visibleVersion = visibleVersion == 2
                           ? 1 /*Both = 2*/ 
                           : visibleVersion;

            // Confirmation is asked only when the spot is placed in the grid; an unplaced spot is
            // removed without a prompt.
            if (this.mediaGridView.CheckInUse(ph, visibleVersion))
            {
                string msg = Resources.Str_ConfirmToDeleteSpot_Text;
                string title = Resources.Str_ConfirmToDeleteSpot_Title;
                if (DialogResult.Cancel == MessageBox.Show(msg, title, 
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                    return;
            }

            // Each row and column is visited so that every cell drops this phonogram in the chosen
            // version.
            for (int r = 0; r != this.mediaGridView.Rows.Count; r++)
            {
                for (int c = 0; c != this.mediaGridView.ColumnsCount; c++)
                {
                    this.mediaGridView.RemoveTrailer(r, c, ph, visibleVersion);
                }
            }

            // Re-checks after the sweep: if any cell still holds the spot, the method stops before
            // logging and before touching the spot list, but cells already cleared stay cleared.
            if (this.mediaGridView.CheckInUse(ph, visibleVersion))
            {
                MessageBox.Show(Resources.Str_PhonogramIsInUse, Resources.Str_Warning,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The log line carries plan, spot, contractor, number and type; the Element part is
            // appended only when DDB_ID has a value.
            StringBuilder text = new StringBuilder();
            text.AppendFormat(@"@ Remove spot from mediaplan @ Mediaplan={0}({1}), ", MediaPlan.Id, MediaPlan.Name);
            text.AppendFormat("Spot={0}({1}), ", ph.Id, ph.Text);
            text.AppendFormat("Contractor={0}({1}), ", MediaPlan.Covenantee.Id, MediaPlan.Covenantee.Name);
            text.AppendFormat("Number={0}, ", ph.PlanIdentifier);
            text.AppendFormat("Type={0}, ", ph.Type.Name);
            if (ph.DDB_ID != null)
                text.AppendFormat("Element={0}", ph.DDB_ID.Value);
            component.WriteLog(text.ToString(), Actions.RemoveTrailer);

            this.phonograms.Remove(ph);
            // Spots numbered above the removed one shift down by one. For example, with numbers
            // 1,2,3,4 and spot 2 removed, 3 becomes 2 and 4 becomes 3, giving 1,2,3.
            short removedTrailerNumber = ph.PlanNumber;
            foreach (Phonogram phone in this.phonograms)
            {
                if (phone.PlanNumber > removedTrailerNumber)
                    phone.PlanNumber--;                
            }
            decrementTrailes.DecrementTrailerNumber(removedTrailerNumber);
            // Runs the selection handler by hand so controls that depend on the selected spot
            // follow the selection left after the row is gone.
            trailersGrid_SelectionChanged(this, EventArgs.Empty);
            trailersGrid.Invalidate();
            // Marks every block modified so that later saving, and the spot-number check in
            // ValidateData, cover all blocks after renumbering.
            this.mediaGridView.SetAllModified();
            SetApplyButtonState(true);
        }
        
        /// <summary>
        /// Plays the first selected spot; a row with no bound phonogram is ignored.
        /// </summary>
        private void playTrailerToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.trailersGrid.SelectedRows.Count == 0)
                return;

            Phonogram ph = (Phonogram)this.trailersGrid.SelectedRows[0].DataBoundItem;
            if (ph == null)
                return;

            PlayPhonogram(ph);
        }
               
        /// <summary>
        /// Returns false at the first failing check, each with its own message, in this order:
        /// empty name, discount limits (only without MPS_EDIT_DISCOUNTS_LIMIT), bonused spot rules,
        /// and spot numbers used by modified blocks.
        /// </summary>
        private bool ValidateData()
        {
            // A name of only whitespace counts as empty; the error is shown through errorProvider,
            // not a message box.
            if (mediaplanNameTextBox.Text.Trim() == string.Empty)
            {
                errorProvider.SetError(mediaplanNameTextBox, Resources.Str_EmptyOrganizationNameError);
                return false;
            }

            if (!component.CheckPermission(RIGHTS.MPS_EDIT_DISCOUNTS_LIMIT, true))
            {
                foreach (DataGridViewRow row in discountsGrid.Rows)
                {
                    UsedDiscount discount = (UsedDiscount)row.DataBoundItem;
                    // Disabled discounts are not range-checked.
                    if (!discount.Enabled) continue;
                    
                    if (discount.Value < discount.Discount.MinValue 
                                || discount.Value > discount.Discount.MaxValue)
                    {
                        // An out-of-range value still passes if OldDiscountsList has the same Id
                        // with the same Value, so only new or changed values are rejected. For
                        // example, with limits 0–10, a loaded value of 15 kept at 15 passes, but
                        // changing it to 12 fails.
                        UsedDiscount discountOld = OldDiscountsList.FirstOrDefault(x => x.Id == discount.Id && x.Value == discount.Value);
                        if (discountOld == null)
                        {
                            MessageBox.Show(Resources.Str_DiscountLimitPermissionMsg,
                                            Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }
            }
            
            if (!CanBonusedSpotAdd()) return false;

            // Every spot number in a modified block must match the PlanNumber of a phonogram in
            // the reference set; one unmatched number blocks the save.
            List<short> numbers = mediaGridView.GetModifiedBlocksSpotNumbers();
            List<Phonogram> phonosList = new List<Phonogram>(phonograms.ReferenceSet.Items);
            foreach (short planNumber in numbers)
            {
                if (!phonosList.Exists(ph => ph.PlanNumber == planNumber)) 
                {
                    MessageBox.Show(Resources.Str_IncorrectSpotsState,
                                    Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }

        private bool CanBonusedSpotAdd()
        {
            // Number of bonused spots across the whole grid, compared below with
            // OldBonusedSpotsCount.
            int bonusedSpotsCount = mediaGridView.GetSpotsCount(MediaGridView.SpotsCountFlags.Bonused);
            
            // check rights to add bonused spot
            if (!component.CheckPermission(RIGHTS.MPS_ADD_BONUS_SPOTS, true))
            {
                // Without MPS_ADD_BONUS_SPOTS, any change in the bonused count is rejected while
                // at least one bonused spot remains. For example, going from 3 to 2 fails, but
                // going from 3 to 0 passes.
                if (bonusedSpotsCount > 0
                    && OldBonusedSpotsCount != bonusedSpotsCount)
                {
                    MessageBox.Show(Resources.Str_AddSpotBonusPermission,
                        Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            // no needs to check bonused count percentage
            if (mediaPlan.TariffScale.MaxBonusCount == 0)
                return true;

            // allow if permitted to ignore bonused count percentage
            if (component.CheckPermission(RIGHTS.MPS_IGNORE_UPPER_BONUS_LIMIT, true))
                return true;

            // allow if bonused count not changed
            if (OldBonusedSpotsCount == bonusedSpotsCount)
                return true;

            // calculate bonuses %
            if (mediaPlan.TariffScale.IsMaxBonusCountPercentage)
            {
                // The all-spots count is zero when every spot was removed; the percentage is then
                // zero.
                int spotsCount = mediaGridView.GetSpotsCount(MediaGridView.SpotsCountFlags.All);
                // Integer division truncates the percentage: 3 bonused out of 7 spots gives 300 /
                // 7 = 42.
                int res = spotsCount == 0 ? 0 : bonusedSpotsCount * 100 / spotsCount;
                // From here bonusedSpotsCount holds a percentage rather than a count, so the cap
                // below is compared in the same unit as MaxBonusCount.
                bonusedSpotsCount = res;
                
            }

            // Reaching the cap exactly is allowed. For example, with a cap of 40 a value of 40
            // passes and 42 fails; with a plain count cap of 5, a count of 6 fails.
            if (mediaPlan.TariffScale.MaxBonusCount < bonusedSpotsCount)
            {
                MessageBox.Show(Resources.Str_MaxSpotBonusedOverMax,
                                Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the data accessor for question spots in the grid's current version. Returns true
        /// only when some exist and the user chooses OK, in which case they are shown modally in
        /// ConflictsForm; otherwise it returns false.
        /// </summary>
        public bool CheckQuestionSpots()
        {
            // question status
            List<string> questionSpotsList = component.DataAccessor.CheckQuestionSpots(MediaPlan.Id,
                                                                       mediaGridView.CurrentVersion); 
            if (questionSpotsList.Count > 0)
            {
                if (DialogResult.OK ==
                    MessageBox.Show(Resources.Str_QuestionSpots, Resources.Str_Warning,
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
                {
                    var questionanireForm = new ConflictsForm();
                    questionanireForm.UpdateConflicts(questionSpotsList);
                    questionanireForm.ShowDialog();
                    return true;
                }
            }
            return false;
        }
 
        /// <summary>
        /// When lockEditor holds an error, its text is shown first and Close receives false;
        /// otherwise Close receives true.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (lockEditor.ContainsError)
                MessageBox.Show(string.Format("{0}:\n{1}\n{2}",
                    Resources.Str_ExceptionHappen, lockEditor.ErrorText, 
                    Resources.Str_MpCloseWithoutSave), Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Error);

            this.Close(!lockEditor.ContainsError);
        }

        /// <summary>
        /// On a lock error the form is told about it and closed with false. Otherwise a successful
        /// TrySaveData clears the grid cache and leaves Apply enabled only while modified blocks
        /// remain. The plan grid update, version apply and question check run whether or not the
        /// save succeeded.
        /// </summary>
        private void applyButton_Click(object sender, EventArgs e)
        {
            if (lockEditor.ContainsError)
            {
                MessageBox.Show(string.Format("{0}:\n{1}\n{2}",
                    Resources.Str_ExceptionHappen, lockEditor.ErrorText, 
                    Resources.Str_MpCloseWithoutSave), Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close(false);
                return;
            }

            if (TrySaveData())
            {
                this.mediaGridView.MediaGrid.ResetCache();
                this.SetApplyButtonState(this.mediaGridView.ContainsModifiedBlocks());
            }

            component.UpdateMediaPlanGrid();
            this.ApplyVersion();
            CheckQuestionSpots();
        }

        private void MediaPlanForm_Load(object sender, System.EventArgs e)
        {
            // Stays set while the combos and grid layout are prepared, and is cleared before the
            // new/existing plan schedule handling below.
            IsMediaPlanLoading = true;
            
            PrepareManagersForMediaplan();
            
            // load networks
            List<Network> netwrokList = component.DataAccessor.GetNetworks();
            // Only networks for which the tariffication has a scale are offered in the network
            // combo and passed to the schedule selector.
            var netwrokTariffList = new List<Network>(netwrokList.Count);
            foreach (Network netwrok in netwrokList)
            {
                if (tariffication.TariffScaleExists(netwrok))
                {
                    netwrokTariffList.Add(netwrok);
                }
            }

            // refresh select network on UI
            this.channelsComboBox.DataSource = netwrokTariffList;
            this.channelsComboBox.ValueMember = "Id";
            this.channelsComboBox.DisplayMember = "Name";
            // Without a plan network, the combo keeps whatever the data binding selected.
            if(mediaPlan.Network != null)
                this.channelsComboBox.SelectedValue = mediaPlan.Network.Id;

            // load schedules
            this.FillSchedulesList(mediaPlan.Network != null
                                       ? mediaPlan.Network
                                       : ((netwrokTariffList.Count > 0) ? netwrokTariffList[0] : null));
            // The schedules above come from the plan's network, else from the first tariffed
            // network; with no network at all, FillSchedulesList returns without binding anything.
            if (mediaPlan.Schedule != null)
            {
                // A federal plan whose schedule Id is -1 must get a schedule from the loaded list;
                // cancelling closes the form and ends the load.
                if (mediaPlan.PlanType == MediaPlanType.Federal && mediaPlan.Schedule.Id == -1)
                {
                    MessageBox.Show(Resources.Str_ShedulesNotExists, Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    SelectScheduleForm shedulesForm = new SelectScheduleForm((List<Schedule>)schedulesComboBox.DataSource);
                    if (shedulesForm.ShowDialog() != DialogResult.OK)
                    {
                        Close(false);
                        return;
                    }
                    mediaPlan.Schedule = shedulesForm.GetSelectedSchedule();
                }
                // refresh selected schedule from mediaplan schedule
                this.schedulesComboBox.SelectedValue = mediaPlan.Schedule.Id;
            }
           
            // The network combo is fixed after load, and the schedule combo is locked for Local
            // plans.
            channelsComboBox.Enabled = false;
            schedulesComboBox.Enabled = mediaPlan.PlanType != MediaPlanType.Local;

            // These spot buttons start disabled.
            changeSpotToolStripButton.Enabled = false;
            createSpotCopyToolStripButton.Enabled = false;

            verticalViewGrid.LoadLayout(component.SettingsNode);

            gridSettings = new GridSettings(this.component, this);

            IsMediaPlanLoading = false;

            if (mediaPlan.IsNew())
            {

                // For a new MultiLocal plan, a failed presets dialog makes the form read-only and
                // skips the cost, conflicts, profile, start cell and event wiring below.
                if (mediaPlan.PlanType == MediaPlanType.MultiLocal)
                {
                    if (!ShowSchedulesPresetDlg(true))
                    {
                        SetReadOnlyState(true);
                        return;
                    }
                }
                else
                {
                    // Cancelling the selector closes the form. An OK result with no network or
                    // schedule keeps the current selection and continues the load.
                    AdvancedScheduleSelector advancedScheduleSelector = new AdvancedScheduleSelector(component, netwrokTariffList);
                    if (DialogResult.OK == advancedScheduleSelector.ShowDialog())
                    {
                        if (advancedScheduleSelector.Network != null && advancedScheduleSelector.Schedule != null)
                        {
                            // The network combo and schedule list are switched first, so the
                            // schedule Id selected next is looked up in the matching list.
                            if (advancedScheduleSelector.Network != (Network)channelsComboBox.SelectedItem)
                            {
                                channelsComboBox.SelectedValue = advancedScheduleSelector.Network.Id;
                                FillSchedulesList(advancedScheduleSelector.Network);
                            }
                            schedulesComboBox.SelectedValue = advancedScheduleSelector.Schedule.Id;
                            // set new schedule
                            mediaPlan.Schedule = (Schedule)advancedScheduleSelector.Schedule.Clone();
                            // if network is different that modified previously schedule
                            if (mediaPlan.Network != advancedScheduleSelector.Network)
                                // set schedule with other network and corrected schedule
                                SetSchedule(advancedScheduleSelector.Network, mediaPlan.Schedule);

                            RefreshGrid();
                        }
                    }
                    // cancel
                    else
                    {
                        Close(false);
                        return;
                    }
                }

            }
            else
            {
                // For an existing plan, the combo's network and schedule are applied; if
                // SetSchedule returns false, the form turns read-only and the rest of the load is
                // skipped.
                Schedule scherune = (Schedule)schedulesComboBox.SelectedItem;
                if (!SetSchedule((Network)channelsComboBox.SelectedItem, scherune))
                {
                    SetReadOnlyState(true);
                    return;
                }
            }

            // Reached only when a schedule was set. The handlers wired after this do not fire for
            // any control changes made earlier in the load.
            UpdateCost();
            RefreshConflicts();
            LoadProfile();
            SetStartLocation();

            this.verticalViewGrid.OnCursorPositionChangedEvent += new CursorPositionChangedEvent(this.OnVerticalGridCursorPositionChanged);
            this.verticalViewGrid.AddTrailer += OnVerticalViewGridAddTrailer;
            this.paymentWay.SelectedIndexChanged += paymentWay_IndexChanged;
            this.payersList.SelectedIndexChanged += payersList_IndexChanged;

            // update trailer types dropdowns
            this.UpdateSpotTypesDropDown();           

            vatPanel.Visible = component.Settings.VatEnabled;
        }
        
        /// <summary>
        /// Lists all users with the plan's current owners pre-checked. On OK with at least one user
        /// checked, the checked users replace the owners and are stored through OwnersSave only
        /// when save is true. An empty selection shows a warning and leaves the owners unchanged.
        /// </summary>
        public static void ShowEditorMpOwners(MediaPlan m_plan, MediaPlanDBAccessor db_accessor, IWin32Window wnd_owner, bool save)
        {
            List<User> users = db_accessor.GetUsers();

            var t_diag = new ManagersEditor();

            t_diag.LBox.DataSource = users;
            t_diag.LBox.DisplayMember = "FullName";
            t_diag.StartPosition = FormStartPosition.CenterParent;

            foreach (User u in m_plan.GetOwners())
            {
                // Matching goes through IndexOf, so an owner not found in the users list stays
                // unchecked.
                SetItemChecked(t_diag.LBox, u, true);
            }

            DialogResult dg_res = t_diag.ShowDialog(wnd_owner);
            if (dg_res != DialogResult.OK) 
                return;

            if (t_diag.LBox.CheckedItems.Count == 0)
            {
                MessageBox.Show(@"Managers list can't be empty.", @"Managers",
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            m_plan.SetOwners(t_diag.LBox.CheckedItems.Cast<User>());

            if (save) 
                db_accessor.OwnersSave(m_plan.Id, m_plan.GetOwners());
        }
        
        /// <summary>
        /// The manager text box is read-only, so owners change only through its button.
        /// </summary>
        private void PrepareManagersForMediaplan()
        {
            this.tb_managers.Tbox.ReadOnly = true;
            this.tb_managers.ButtonAction.Click += ManagersButton_Click;
            tb_managers.Tbox.Text = MediaplanManagersToString(MediaPlan);
        }

        /// <summary>
        /// Joins owner full names, each followed by "; ", so two owners give "X; Y; " and no owners
        /// give an empty string.
        /// </summary>
        public static string MediaplanManagersToString(MediaPlan mediaPlan)
        {
            var sb = new StringBuilder();
            foreach (var user in mediaPlan.GetOwners())
            {
                sb.AppendFormat("{0}; ", user.FullName);
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// Needs MPS_EDIT_MEDIAPLAN, then the own or others right depending on whether the current
        /// user is an owner. Changes are not saved here (save is false). The text box is refreshed
        /// even when editing was refused.
        /// </summary>
        private void ManagersButton_Click(object sender, EventArgs e)
        {
            if (!component.CheckPermission(RIGHTS.MPS_EDIT_MEDIAPLAN, false))
                return;
            if (component.CheckPermission(this.mediaPlan.ContainsOwner(component.GetCurrentUser().Id)
                ? RIGHTS.MPS_EDIT_MEDIAPLAN_OWN : RIGHTS.MPS_EDIT_MEDIAPLAN_OTHERS, false))
                ShowEditorMpOwners(MediaPlan, component.DataAccessor, this, false);
            tb_managers.Tbox.Text = MediaplanManagersToString(MediaPlan);
        }

        /// <summary>
        /// An item not found (index -1) is ignored.
        /// </summary>
        public static void SetItemChecked(CheckedListBox lb, object item, bool check_value)
        {
            int item_index = lb.Items.IndexOf(item);
            if (item_index >= 0) 
                lb.SetItemChecked(item_index, check_value);
        }
        
        /// <summary>
        /// Rebuilds the add-spot drop-down with one entry per show type; Tag carries the type for
        /// the click handler.
        /// </summary>
        private void UpdateSpotTypesDropDown()
        {
            addTrailerBtn.DropDownItems.Clear();

            var types = component.DataAccessor.GetSpotShowTypes();
            foreach (SpotShowType type in types)
            {
                ToolStripItem ddi = new ToolStripMenuItem();
                ddi.Text = type.Name;
                ddi.Tag = type;
                ddi.Click += SpotTypeToolStripItemClick;

                addTrailerBtn.DropDownItems.Add(ddi);
            }
           
        }

        private void SpotTypeToolStripItemClick(object sender, EventArgs e)
        {
            var item = (ToolStripMenuItem)sender;
            var type = (SpotShowType)item.Tag;
            this.addTrailer(type);
        }

        /// <summary>
        /// Restores the active cell from the saved row and block date. Display columns are scanned
        /// through ColumnMapping, and the first one whose block date matches is chosen, defaulting
        /// to column 0. The saved row is used directly as the active cell row, and an out-of-range
        /// row or column leaves the active cell unchanged.
        /// </summary>
        private void SetStartLocation()
        {
            int beginRow = mediaPlan.Settings.CurrentRow;
            int beginColumn = 0;

            for (int i = 0; i != planningGrid.ColumnMapping.Count; i++)
            {
                int realColumn = planningGrid.ColumnMapping[i];

                GridBlock block = mediaGridView.GetBlock(realColumn, beginRow);
                if (block == null)
                    continue;
                if (block.Date == mediaPlan.Settings.CurrentBlockDate)
                {
                    beginColumn = i;
                    break;
                }
            }

            if (beginRow >= planningGrid.RowMapping.Count || beginColumn >= planningGrid.ColumnMapping.Count)
                return;

            planningGrid.ActiveCell = new CellLocation(beginRow, beginColumn);
        }

        /// <summary>
        /// Stores the real row and, when a block sits there, its date, converting the active
        /// display cell through RowMapping and ColumnMapping. An empty grid or no active cell
        /// stores nothing.
        /// </summary>
        private void SaveCurrentLocation()
        {
            if (planningGrid.ColumnMapping.Count == 0 || planningGrid.RowMapping.Count == 0)
            {
                return;
            }

            if (planningGrid.ActiveCell.Column < 0 || planningGrid.ActiveCell.Row < 0)
            {
                return;
            }

            int realColumn = planningGrid.ColumnMapping[planningGrid.ActiveCell.Column];
            int realRow = planningGrid.RowMapping[planningGrid.ActiveCell.Row];

            GridBlock block = mediaGridView.GetBlock(realColumn, realRow);
            if (block != null)
            {
                mediaPlan.Settings.CurrentBlockDate = block.Date;
            }
            mediaPlan.Settings.CurrentRow = realRow;
        }

        /// <summary>
        /// Prefers the plan's own non-empty ScheduleItems for the network. Otherwise, MultiLocal
        /// plans start from an empty list (which then receives only the placeholder) and other
        /// plans load the network's schedules from the data accessor.
        /// </summary>
        private void FillSchedulesList(Network net)
        {
            if (net == null)
                return;
            if (mediaPlan.ScheduleItems.ContainsKey(net.Id) && mediaPlan.ScheduleItems[net.Id].Count > 0)
            {
                FillSchedulesList(mediaPlan.ScheduleItems[net.Id]);
                return;
            }

            var scedules = new List<Schedule>();
            if (mediaPlan.PlanType != MediaPlanType.MultiLocal)
            {
                List<Schedule> list = new List<Schedule>();
                if (net != null)
                {
                    list = component.DataAccessor.GetSchedulesByNetwork(net);
                }
                scedules.AddRange(list);
            }
            FillSchedulesList(scedules);
            return;
        }

        private void FillSchedulesList(List<Schedule> schedules)
        {
            // The placeholder is inserted before binding, so for MultiLocal plans it appears as
            // the first item.
            AddRootScheduleIsNotExist(schedules);
            schedulesComboBox.DataSource = schedules;
            schedulesComboBox.ValueMember = "Id";
            schedulesComboBox.DisplayMember = "Name";
        }

        /// <summary>
        /// A " ---- " organization is inserted at index 0 as the first payer choice, ahead of the
        /// covenantee's organizations.
        /// </summary>
        private void FillPayersList()
        {
            List<Organization> organizations = component.DataAccessor.GetOrganizations(mediaPlan.Covenantee);
            var org = new Organization();
            org.Name = " ---- ";
            organizations.Insert(0, org);
            payersList.DataSource = organizations;
            payersList.ValueMember = "Id";
            payersList.DisplayMember = "Name";
        }

        /// <summary>
        /// For MultiLocal plans only, inserts a " ---- " schedule at the top unless a schedule with
        /// Id -1 is already in the list.
        /// </summary>
        private void AddRootScheduleIsNotExist(List<Schedule> schedules)
        {
            if (mediaPlan.PlanType != MediaPlanType.MultiLocal)
                return;

            Schedule mpSchedule = schedules.Find(sch => sch.Id == -1);
            if (mpSchedule != null)
                return;

            mpSchedule = new Schedule();
            mpSchedule.Name = " ---- ";
            schedules.Insert(0, mpSchedule);
        }

        /// <summary>
        /// Only ever widens the plan period. For example, a plan of 1–31 March and a grid of 15
        /// February–10 March make the begin date 15 February while the end stays 31 March.
        /// </summary>
        private void UpdateMediaPlanPeriod()
        {
            DateTime begin = this.mediaGridView.Begin;
            DateTime end = this.mediaGridView.End;
            if (begin < this.mediaPlan.BeginDate)
                this.mediaPlan.BeginDate = begin;
            if (end > this.mediaPlan.EndDate)
                this.mediaPlan.EndDate = end;
        }

        /// <summary>
        /// Time parts are dropped, so equal dates give a one-day period. A reversed range sets the
        /// error on both pickers and changes nothing.
        /// </summary>
        private void changePeriodButton_Click(object sender, EventArgs e)
        {
            DateTime b = beginPeriodPicker.Value,
                e1 = endPeriodPicker.Value;

            DateTime d1 = b.Date;
            DateTime d2 = e1.Date;

            if (d2 >= d1)
            {
                using (var met = new HourGlassCursor())
                {
                    // Under the wait cursor, the cache is cleared before phonograms are reloaded.
                    // The grid period is set before the plan period is widened from it, and the
                    // tariff grid is discarded before the vertical view and its cursor are
                    // refreshed.
                    component.DataAccessor.ClearMediaPlanCache();
                    mediaPlan.ReloadPhonograms();
                    this.mediaGridView.SetPeriod(d1, d2, true);
                    this.UpdateMediaPlanPeriod();
                    this.tariffication.DiscardGrid();
                    this.verticalViewGrid.UpdateGrid(this.mediaGridView);
                    this.SetVerticalGridCursorPosition(this.planningGrid.ActiveCell);
                    this.SetApplyButtonState(true);
                }
            }
            else
            {
                string msg = Resources.Str_DatesOverlap;
                errorProvider.SetError(beginPeriodPicker, msg);
                errorProvider.SetError(endPeriodPicker, msg);
            }
        }

        /// <summary>
        /// After refilling the schedules for the chosen network, SetSchedule receives whatever
        /// schedule the rebound combo now selects.
        /// </summary>
        private void channelsComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            var net = (Network)channelsComboBox.SelectedItem;
            FillSchedulesList(net);
            var scedule = (Schedule)schedulesComboBox.SelectedItem;

            this.SetSchedule(net, scedule);
        }

        /// <summary>
        /// Ignored until the grid view exists. A version update skips the vertical cursor sync but
        /// still refreshes the scroll bar and conflicts.
        /// </summary>
        private void planningGrid_ActiveCellChanged(object sender, EventArgs e)
        {
            if(this.mediaGridView == null)
                return;

            this.InitScrollBar();
            if (!(e is UpdateVersionEventArgs))
            {
                this.SetVerticalGridCursorPosition(this.planningGrid.ActiveCell);
            }
            this.RefreshConflicts();
        }


        /// <summary>
        /// The first line shows the column date and row start time, plus the block duration as
        /// minutes:seconds and its phonogram count when a block exists. Each conflict description
        /// follows on its own line. For example, a 95000 ms block gives TotalMinutes 1.58, shown as
        /// 01, and Seconds 35, giving 01:35.
        /// </summary>
        private void RefreshConflicts()
        {
            // An active cell outside the visible area leaves the list empty.
            if (!this.planningGrid.IsVisibleExternalLocation(planningGrid.ActiveCell))
            {
                this.conflicts.Items.Clear();
                return;
            }
                
            CellLocation realLocation = this.planningGrid.GetRealLocation(this.planningGrid.ActiveCell);
            this.conflicts.Items.Clear();
            if (realLocation.Column >= 0 && realLocation.Row >= 0 && this.mediaGridView.Rows.Count > 0)
            {
                DateTime columnDate = this.mediaGridView.GetColumnDate(realLocation.Column);
                MediaPlanRow row = this.mediaGridView.Rows[realLocation.Row];

                var title = new StringBuilder();
                title.AppendFormat("{0} {1:D2}{2}{3:D2}", columnDate.ToShortDateString(), row.From.Hours, 
                                    CultureInfo.CurrentUICulture.DateTimeFormat.TimeSeparator, row.From.Minutes);

                
                GridBlock block = null;
                if (this.mediaGridView.HasBlock(realLocation.Column, realLocation.Row))
                    block = this.mediaGridView.GetBlock(realLocation.Column, realLocation.Row);

                if (block != null)
                {
                    TimeSpan duration = TimeSpan.FromMilliseconds(block.Duration);
                    title.AppendFormat(". {0}: {1:D2}{2}{3:D2}. {4}: {5}", Resources.Str_Duration,
                        (int)duration.TotalMinutes, CultureInfo.CurrentUICulture.DateTimeFormat.TimeSeparator, duration.Seconds,

                        Resources.Str_Phonograms, this.mediaGridView.GetPhonograms(block, true).Count);
                }

                this.conflicts.Items.Add(title.ToString());

                List<ConflictBlock> list = this.mediaGridView.GetConflicts(realLocation.Row, realLocation.Column);
                foreach (var conflict in list)
                {
                    this.conflicts.Items.Add(conflict.FullDescription);     
                }
            }
        }
    }
}
