/*
 * Saves and restores the form's view settings in component.SettingsNode, and handles the schedule,
 * spot and discount commands. Block-type filters and empty-row/column hiding are stored directly
 * under SettingsPath. Window state, size and splitter positions go under a per-user subkey, and
 * the vertical scroll position under a per-user, per-media-plan subkey. Spot and discount edits
 * change the bound Phonogram or UsedDiscount, refresh the grids, recompute cost through UpdateCost
 * and enable the apply button. The selection helpers translate visible planning-grid cells through
 * ColumnMapping and RowMapping into mediaGridView block coordinates. They keep only spots of this
 * media plan and the shown version.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using storm.controls;
using storm.controls.planningGrid;
using MediaPlanner.ObjectModel;
using MediaPlanner.Utilities;
using Action = MediaPlanner.Utilities.Actions;
using MediaPlanner.Forms;
using Wintellect.PowerCollections;
using MediaPlanner.Properties;
using Resources = MediaPlanner.Properties.Resources;

namespace MediaPlanner.Forms
{
    public partial class MediaPlanForm : Form, IMediaPlanEditor, IEditForm
    {
        #region Profile

        /// <summary>
        /// Reads each key in turn; a null value means the key is absent, and the current control
        /// state is kept. Each boolean is assigned in one chained statement to both
        /// mediaGridView.Filters and its toolbar button, so the two agree. Any exception from a
        /// conversion or a property setter is swallowed and skips every later key.
        /// </summary>
        private void LoadProfile()
        {
            ExternalSettings settings = component.SettingsNode;
            // Without a settings node the form keeps its designer defaults.
            if (settings == null) return;

            try
            {
                // The key is SettingsPath plus "\Advertisement". SaveProfile writes these flags as
                // 0 or 1, and Convert.ToBoolean maps any nonzero number to true.
                object value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, GridBlockType.Advertisement.ToString()));
                if (value != null)
                {
                    mediaGridView.Filters[GridBlockType.Advertisement] =
                    advertisingBlocksBtn.Checked = Convert.ToBoolean(value);
                }

                value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, GridBlockType.Music.ToString()));
                if (value != null)
                {
                    mediaGridView.Filters[GridBlockType.Music] =
                    musicBlocksBtn.Checked = Convert.ToBoolean(value);
                }

                value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, GridBlockType.News.ToString()));
                if (value != null)
                {
                    mediaGridView.Filters[GridBlockType.News] =
                    newsBlocksBtn.Checked = Convert.ToBoolean(value);
                }

                value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, GridBlockType.Show.ToString()));
                if (value != null)
                {
                    mediaGridView.Filters[GridBlockType.Show] =
                    showBlocksBtn.Checked = Convert.ToBoolean(value);
                }

                value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, GridBlockType.Undefined.ToString()));
                if (value != null)
                {
                    mediaGridView.Filters[GridBlockType.Undefined] =
                    untypedBlocksBtn.Checked = Convert.ToBoolean(value);
                }

                value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, "OnlyFilledRows"));
                if (value != null)
                {
                    mediaGridView.Filters.HideEmptyRows =
                    onlyFilledRowsBtn.Checked = Convert.ToBoolean(value);
                }

                value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, "OnlyFilledColumns"));
                if (value != null)
                {
                    mediaGridView.Filters.HideEmptyColumns =
                    onlyFilledColumnsBtn.Checked = Convert.ToBoolean(value);
                }

                // These keys include LogginUserId, so each user gets a separate window layout. The
                // block filters above have no user segment and are shared by every user of the
                // same settings node.
                value = settings.GetValue(string.Format("{0}\\{1}\\{2}", SettingsPath, component.LogginUserId, "WindowState"));
                if (value != null)
                {
                    // SaveProfile stores the FormWindowState enum as its integer value, so this
                    // cast reverses it.
                    WindowState = (FormWindowState)Convert.ToInt32(value);
                }

                // Both sizes start at 0, so Size is applied only when both are stored and
                // positive. A stored width of 1024 with no stored height leaves the size
                // unchanged.
                var sizeWidth = 0;
                var sizeHeight = 0;
                value = settings.GetValue(string.Format("{0}\\{1}\\{2}\\{3}", SettingsPath, component.LogginUserId, "WindowSize", "Width"));
                if (value != null)
                {
                    sizeWidth = Convert.ToInt32(value);
                }

                value = settings.GetValue(string.Format("{0}\\{1}\\{2}\\{3}", SettingsPath, component.LogginUserId, "WindowSize", "Height"));
                if (value != null)
                {
                    sizeHeight = Convert.ToInt32(value);
                }

                if (sizeWidth > 0 && sizeHeight > 0)
                    Size = new System.Drawing.Size(sizeWidth, sizeHeight);

                // Splitter distances are applied as stored. A value the SplitterDistance setter
                // rejects throws, and the catch then skips the remaining keys.
                value = settings.GetValue(string.Format("{0}\\{1}\\{2}", SettingsPath, component.LogginUserId, "Split1Layout"));
                if (value != null) splitContainer1.SplitterDistance = Convert.ToInt32(value);

                value = settings.GetValue(string.Format("{0}\\{1}\\{2}", SettingsPath, component.LogginUserId, "Split2Layout"));
                if (value != null) splitContainer2.SplitterDistance = Convert.ToInt32(value);

                value = settings.GetValue(string.Format("{0}\\{1}\\{2}", SettingsPath, component.LogginUserId, "Split4Layout"));
                if (value != null) splitContainer4.SplitterDistance = Convert.ToInt32(value);

                // The scroll position is kept per media plan id. It is applied only when the grid
                // can scroll and the value is below MaxVertScroll. With MaxVertScroll 40, a stored
                // 55 is ignored.
                value = settings.GetValue(string.Format("{0}\\{1}\\{2}\\{3}\\{4}", SettingsPath, component.LogginUserId, "Mediaplans", MediaPlan.Id, "VertScrollPos"));
                if (value != null)
                {
                    int scrol = Convert.ToInt32(value);
                    if (planningGrid.MaxVertScroll > 0 && scrol < planningGrid.MaxVertScroll)
                    {
                        planningGrid.VertScrollPos = scrol;
                    }
                }
                // A missing key selects the first colour entry.
                value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, "PositionLinkColorComboBox"));
                PositionLinkColorComboBox.SelectedIndex = (value != null) ? Convert.ToInt32(value) : 0;
                // The vertical view is rebuilt last, so it reflects the filters just applied to
                // mediaGridView.
                verticalViewGrid.UpdateGrid(mediaGridView);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the same keys that LoadProfile reads, with booleans stored as 0 or 1. An
        /// exception is reported through component.SendMessage(2, message) rather than rethrown,
        /// and any keys written before the failure stay written.
        /// </summary>
        private void SaveProfile()
        {
            ExternalSettings settings = component.SettingsNode;
            if (settings == null) return;

            try
            {
                settings.SetValue(string.Format("{0}\\{1}", SettingsPath, GridBlockType.Advertisement.ToString()),
                    Convert.ToInt32(advertisingBlocksBtn.Checked));
                settings.SetValue(string.Format("{0}\\{1}", SettingsPath, GridBlockType.Music.ToString()),
                    Convert.ToInt32(musicBlocksBtn.Checked));
                settings.SetValue(string.Format("{0}\\{1}", SettingsPath, GridBlockType.News.ToString()),
                    Convert.ToInt32(newsBlocksBtn.Checked));
                settings.SetValue(string.Format("{0}\\{1}", SettingsPath, GridBlockType.Show.ToString()),
                    Convert.ToInt32(showBlocksBtn.Checked));
                settings.SetValue(string.Format("{0}\\{1}", SettingsPath, GridBlockType.Undefined.ToString()),
                    Convert.ToInt32(untypedBlocksBtn.Checked));

                settings.SetValue(string.Format("{0}\\{1}", SettingsPath, "OnlyFilledRows"), Convert.ToInt32(onlyFilledRowsBtn.Checked));
                settings.SetValue(string.Format("{0}\\{1}", SettingsPath, "OnlyFilledColumns"), Convert.ToInt32(onlyFilledColumnsBtn.Checked));

                settings.SetValue(string.Format("{0}\\{1}\\{2}", SettingsPath, component.LogginUserId, "Split1Layout"), splitContainer1.SplitterDistance);
                settings.SetValue(string.Format("{0}\\{1}\\{2}", SettingsPath, component.LogginUserId, "Split2Layout"), splitContainer2.SplitterDistance);
                settings.SetValue(string.Format("{0}\\{1}\\{2}", SettingsPath, component.LogginUserId, "Split4Layout"), splitContainer4.SplitterDistance);

                // The enum is stored as an int, which LoadProfile casts back.
                settings.SetValue(string.Format("{0}\\{1}\\{2}", SettingsPath, component.LogginUserId, "WindowState"), Convert.ToInt32(WindowState));
                settings.SetValue(string.Format("{0}\\{1}\\{2}\\{3}", SettingsPath, component.LogginUserId, "WindowSize", "Width"), Size.Width);
                settings.SetValue(string.Format("{0}\\{1}\\{2}\\{3}", SettingsPath, component.LogginUserId, "WindowSize", "Height"), Size.Height);

                settings.SetValue(string.Format("{0}\\{1}\\{2}\\{3}\\{4}", SettingsPath, component.LogginUserId, "Mediaplans", MediaPlan.Id, "VertScrollPos"), planningGrid.VertScrollPos);

                // SelectedIndex is -1 when nothing is selected. It is stored as 0, so the next
                // load picks the first entry.
                int selectedIndex = PositionLinkColorComboBox.SelectedIndex;
                settings.SetValue(string.Format("{0}\\{1}", SettingsPath, "PositionLinkColorComboBox"), (selectedIndex < 0) ? 0 : selectedIndex);

                // The vertical view writes its own layout into the same settings node.
                verticalViewGrid.SaveLayout(settings);
            }
            catch (Exception ex)
            {
                component.SendMessage(2, ex.Message);
            }
        }
        #endregion

        private void DestroyData()
        {
            // CChecker is disposed only if it was created.
            if (CChecker != null)
                CChecker.Dispose();
        }

        /// <summary>
        /// Only the first selected row is checked. With no selection or a null bound item, the
        /// button keeps its previous state. Sponsoring spots disable playback.
        /// </summary>
        private void UpdatePlayBtnState()
        {
            if (trailersGrid.SelectedRows.Count <= 0) return;

            var trailer = (Phonogram)trailersGrid.SelectedRows[0].DataBoundItem;
            if (trailer == null) return;

            playTrailerToolStripButton.Enabled = 
                trailer.Type.SpotType != SpotType.SponsoringSpot;
        }

        /// <summary>
        /// Re-sorts the trailers of every cell, with columns as the outer loop. A 7-column, 24-row
        /// grid makes 168 SortTrailers calls. These all run between BeginBatchModifications and
        /// EndBatchModifications, so they form one batch.
        /// </summary>
        private void UpdatePositioning()
        {
            mediaGridView.BeginBatchModifications();
            for (var i = 0; i < mediaGridView.ColumnsCount; i++)
            {
                for (var j = 0; j < mediaGridView.RowsCount; j++)
                {
                    mediaGridView.SortTrailers(j, i);
                }
            }
            mediaGridView.EndBatchModifications();
        }

        /// <summary>
        /// Returns true only when the dialog is confirmed and returns a network. Cancelling calls
        /// Close(false) and returns false. The network's existing schedules prefill the dialog, and
        /// enableChannelsEdit is passed through to it.
        /// </summary>
        private bool ShowSchedulesPresetDlg(bool enableChannelsEdit)
        {
            var network = (Network)channelsComboBox.SelectedItem;
            if (network == null) return false;

            // For a network without an entry, the dialog starts from a fresh empty list that is
            // not stored in ScheduleItems.
            bool containsItem = mediaPlan.ScheduleItems.ContainsKey(network.Id);
            var selectedSchedules = containsItem
                                        ? mediaPlan.ScheduleItems[network.Id]
                                        : new List<Schedule>();

            var dlg = new SchedulesPreset(component, network,
                                           (List<Network>)channelsComboBox.DataSource,
                                           selectedSchedules,
                                           enableChannelsEdit);
            if (DialogResult.OK != dlg.ShowDialog())
            {
                Close(false);
                return false;
            }

            var newNetwork = dlg.GetSelectedNetwork();
            if (newNetwork == null) return false;
            // If the dialog returns a different network, the combo box is moved to it, so the
            // stored schedules and the selected channel match.
            if (newNetwork != network)
            {
                network = newNetwork;
                channelsComboBox.SelectedItem = network;
            }

            // Creates an entry for the network before the dialog's selection replaces it.
            if (!mediaPlan.ScheduleItems.ContainsKey(network.Id))
            {
                mediaPlan.ScheduleItems.Add(
                    network.Id,
                    new List<Schedule>());
            }

            // The dialog's selection replaces the network's whole schedule list. The schedule
            // combo is then refilled, the current channel and schedule are applied, and every cell
            // is marked modified.
            mediaPlan.ScheduleItems[network.Id] = dlg.GetSelectedItems();
            FillSchedulesList(mediaPlan.ScheduleItems[network.Id]);
            SetSchedule((Network)channelsComboBox.SelectedItem, (Schedule)schedulesComboBox.SelectedItem);
            mediaGridView.SetMediaPlanAllModified();

            return true;
        }

        private void OnScheduleIndexChanged(object sender, EventArgs e)
        {
            // Ignored while the plan is loading and for Open plans, so only other plan types bind
            // mediaPlan.Schedule to the combo selection.
            if (IsMediaPlanLoading) return;
            if (mediaPlan.PlanType == MediaPlanType.Open) return;

            mediaPlan.Schedule = (Schedule)schedulesComboBox.SelectedItem;
            RefreshGrid();
        }

        /// <summary>
        /// Updates phonogram durations before resetting the trailer bindings and refreshing grid
        /// data. It then applies the version, recomputes conflicts and cost, and rebuilds the
        /// vertical view. mediaPlan.Schedule must be set, because its Id is read here.
        /// </summary>
        private void RefreshGrid()
        {
            component.DataAccessor.UpdatePhonogramsDuration();

            trailersSource.ResetBindings(false);
            planningGrid.RefreshData();
            // Changing a spot needs a real schedule (Id other than -1) and at least one trailer.
            changeSpotToolStripButton.Enabled = mediaPlan.Schedule.Id != -1 && trailersSource.Count > 0;

            ApplyVersion();
            RefreshConflicts();

            UpdateCost();
            verticalViewGrid.UpdateGrid(mediaGridView);
            SetVerticalGridCursorPosition(planningGrid.ActiveCell);
        }

        /// <summary>
        /// The copy gets the next free PlanNumber after the phonograms are reloaded. With existing
        /// numbers 1, 2 and 5, the copy gets 6.
        /// </summary>
        private void OnCreateSpotCopyClick(object sender, EventArgs e)
        {
            if (trailersGrid.SelectedRows.Count == 0) return;

            var trailer = (Phonogram)trailersGrid.SelectedRows[0].DataBoundItem;
            if (trailer == null) return;

            // Both maxima start at 0, so in a plan without numbered phonograms the first copy gets
            // number 1.
            short plmaxnum = 0;
            short maxnum = 0;
            mediaPlan.ReloadPhonograms();
            foreach (Phonogram el in phonograms)
            {
                if (el.PlanNumber > maxnum) maxnum = el.PlanNumber;
            }
            short newnum = (short)(Math.Max(plmaxnum, maxnum) + 1);

            // Create a newitem having the same properties as the current item
            Phonogram newphonogram = trailer.DeepClone();
            if (newphonogram.Type.SpotType == SpotType.SponsoringSpot)
            {
                newphonogram.PlanNumber = newnum;
                newnum++;
            }
            else
            {
                newphonogram.PlanNumber = newnum;
            }
            // The new phonogram is added and the apply button enabled, so the copy counts as an
            // unsaved change.
            AddPhonogram(newphonogram);
            SetApplyButtonState(true);
        }

        /// <summary>
        /// Sums the conflict counts of every cell in gridView; a null grid gives 0. Three conflicts
        /// in one cell and two in another give 5. GetConflicts must return a non-null collection
        /// for every cell.
        /// </summary>
        private int GetAllConflictsCountFromGrid(int scheduleId, MediaGridView gridView)
        {
            int allConf = 0;
            if (gridView == null) return allConf;

            for (int i = 0; i < gridView.RowsCount; i++)
            {
                for (int j = 0; j < gridView.ColumnsCount; j++)
                {
                    ICollection<ConflictBlock> setConf = gridView.GetConflicts(i, j);
                    allConf += setConf.Count;
                }
            }
            return allConf;
        }

        /// <summary>
        /// Returns 0 unless TariffScaleValuesContains holds. Otherwise it makes each real schedule
        /// in the combo current on mediaPlan, skipping null entries and Id -1. For each one it
        /// rebuilds durations, bindings, grid data, conflicts and cost for the given version only,
        /// and adds tariffication.GetCost(true). Afterwards mediaPlan.Schedule is the last schedule
        /// processed, and the grid's version range is Version.
        /// </summary>
        private decimal GetAllSchedulesCost(int Version)
        {
            decimal cost = 0.0M;
            if (!TariffScaleValuesContains) return cost;

            var selectedSchedule = schedulesComboBox.SelectedIndex;
            for (var j = 0; j < schedulesComboBox.Items.Count; j++)
            {
                var curSchedule = (Schedule)schedulesComboBox.Items[j];
                if (curSchedule == null || curSchedule.Id == -1) continue;
                mediaPlan.Schedule = curSchedule;
                component.DataAccessor.UpdatePhonogramsDuration();
                trailersSource.ResetBindings(false);

                planningGrid.RefreshData();
                mediaGridView.SetVersionRange(Version, Version);
                RefreshConflicts();
                UpdateCost();
                cost += tariffication.GetCost(true);
            }
            return cost;
        }
        
        /// <summary>
        /// Each pair holds a spot reference and its block coordinates {col, row} in mediaGridView
        /// terms, not visible-grid indices. A cell with several matching spots adds one pair per
        /// spot. No selection gives an empty list.
        /// </summary>
        private List<Pair<ReferenceSet<Phonogram>.ReferenceItem, int[]>> GetSelectedSpotsReferences()
        {
            var references = new List<Pair<ReferenceSet<Phonogram>.ReferenceItem, int[]>>();
            var selection = planningGrid.Selection;
            if (selection == null) return references;

            if (!selection.HasSelection) return references;

            foreach (var item in selection.Cells)
            {
                var col = planningGrid.ColumnMapping[item.Column];
                var row = planningGrid.RowMapping[item.Row];
                var block = mediaGridView.GetBlock(col, row);
                if (block == null) continue;
                foreach (var ph in block.Phonograms)
                {
                    // Keeps only spots of this media plan whose version equals the version chosen
                    // in showVersions.
                    if (ph.Value.MediaPlan.Id == MediaPlan.Id &&
                        ph.Version == showVersions.SelectedIndex)
                    {
                        references.Add(new Pair<ReferenceSet<Phonogram>.ReferenceItem, int[]>(ph, new int[] { col, row }));
                    }
                }
            }
            return references;
        }

        /// <summary>
        /// Clears the selection, then selects every visible cell that holds at least one spot of
        /// this plan and the shown version. The break stops after the first match, since the cell
        /// is then already selected. CellLocation takes the visible row index first.
        /// </summary>
        private void SelectAllSpots()
        {
            planningGrid.Selection.Clear();

            for (int c = 0; c != planningGrid.ColumnMapping.Count; ++c)
                for (int r = 0; r != planningGrid.RowMapping.Count; ++r)
                {
                    var row = planningGrid.RowMapping[r];
                    var col = planningGrid.ColumnMapping[c];
                    var block = mediaGridView.GetBlock(col, row);
                    if (block == null) continue;

                    foreach (var ph in block.Phonograms)
                    {
                        if (ph.Value.MediaPlan.Id == MediaPlan.Id &&
                            ph.Version == showVersions.SelectedIndex)
                        {
                            var location = new CellLocation(r, c);
                            planningGrid.Selection.SelectRect(location, location);
                            break;
                        }
                    }
                }
        }

        /// <summary>
        /// Checks spots by status of media plans. 
        /// If spot with status "Not fixed"(status=1) has occurs in plan "Fixed"(status=0)
        /// then delete signed spots from media plan.
        /// 
        /// For writing to Log file this method
        /// print information.
        /// </summary>
        private void CheckSpotsByStatus()
        {
            // The log entry is written only when RemoveAllFromVersion(1) reports that something
            // was removed.
            if (mediaGridView.RemoveAllFromVersion(1))
            {
                component.WriteLog(string.Format(
                        @"@ Check spots @ Mediaplan={0}({1}), Info=Spot with version=1 exists in mediaplan with version=0!",
                        mediaPlan.Id, mediaPlan.Name),
                        Action.Successful);
            }
        }

        /// <summary>
        /// Moves the vertical view's cursor to the block under the planning-grid cell. It returns
        /// early for an empty location, when the vertical view reports its own cursor change, or
        /// when either mapping is empty. An empty block sets the cursor with a null spot. In both
        /// cases focus goes back to the planning grid.
        /// </summary>
        private void SetVerticalGridCursorPosition(CellLocation cellLocation)
        {
            if (cellLocation == CellLocation.Empty)
                return;
            if (verticalViewGrid.IsCursorPositionChanged()) return;
            int col;
            int row;
            if (planningGrid.ColumnMapping.Count == 0 || planningGrid.RowMapping.Count == 0)
            {
                return;
            }
            col = planningGrid.ColumnMapping[cellLocation.Column];
            row = planningGrid.RowMapping[cellLocation.Row];
            var block = mediaGridView.GetBlock(col, row);
            if (block == null)
            {
                verticalViewGrid.SetCursorPosition(row, col, null);
                planningGrid.Focus();
                return;
            }
            // Here a spot matches on mediaGridView.CurrentVersion and on MediaPlan equality, not
            // on Id. The reference is converted to a release to reach its Phonogram.
            var phRef = block.Phonograms.FindReference(p => p.Version == mediaGridView.CurrentVersion && p.Value.MediaPlan == MediaPlan);
            Phonogram spot = null;
            if (phRef != null)
            {
                var phRelease = mediaGridView.ConvertPhRefToPhRelease(phRef);
                spot = phRelease.Phonogram;
            }
            verticalViewGrid.SetCursorPosition(row, col, spot);
            planningGrid.Focus();
        }

        private void SetEditMobeButton_Click(object sender, EventArgs e)
        {
            // Edit mode starts only if lockEditor.Lock() succeeds. The mode button is then
            // disabled, viewonlyFlag is cleared and the editor leaves read-only state.
            if (!lockEditor.Lock()) return;
            lockEditor.ResetError();
            SetEditModeButton.Enabled = viewonlyFlag = false;
            SetReadOnlyState(false);
        }

        protected void OnComboBoxColorSelectedValueChanged(object sender, EventArgs e)
        {
            // The combo index is passed directly as the highlight value, and SaveProfile stores
            // this same index.
            mediaGridView.HighLightPlacementPosition = PositionLinkColorComboBox.SelectedIndex;
        }

        private void SetApplyButtonState(bool state)
        {
            applyButton.Enabled = state;
        }

        private UsedDiscount GetSelectedDiscount()
        {
            if (discountsGrid.SelectedRows.Count == 0) return null;
            // Returns the UsedDiscount bound to the first selected row, or null when no row is
            // selected.
            return (UsedDiscount)discountsGrid.SelectedRows[0].DataBoundItem;
        }

        /// <summary>
        /// Opens a text dialog prefilled with the current value and validated by
        /// OnCheckDiscountValue. On OK the text is parsed as a double. Cached tariff grids are
        /// discarded when tariffication exists, costTimer is started, and the cost is recomputed.
        /// </summary>
        private void OnDiscountEditClick(object sender, EventArgs e)
        {
            var discount = GetSelectedDiscount();
            if (discount == null) return;
            EditStringItemForm frmDialog = new EditStringItemForm(discount.Value.ToString());
            frmDialog.FieldName = Resources.Str_DiscountValue;
            frmDialog.OnCheckString += OnCheckDiscountValue;
            if (DialogResult.Cancel == frmDialog.ShowDialog()) return;
            discount.Value = Convert.ToDouble(frmDialog.StringName);
            if(tariffication != null)
            {
                tariffication.DiscardGrid();
                pureTariffication.DiscardGrid();
            }
            costTimer.Start();
            discountsGrid.Refresh();
            UpdateCost();
            SetApplyButtonState(true);
        }

        private bool OnCheckDiscountValue(object obj, string sString)
        {
            sString = sString.Trim();
            if (String.IsNullOrEmpty(sString))
            {
                MessageBox.Show(Resources.Str_EmptyInputValue, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Check decimal format
            try
            {
                Convert.ToDouble(sString);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private void enableDiscountToolStripButton_Click(object sender, EventArgs e)
        {
            var discount = GetSelectedDiscount();
            if (discount == null) return;

            // Automatically applied discounts cannot be toggled by the user.
            if (discount.Discount.ApplyMethod == DiscountApplyMethod.Auto) return;

            discount.Enabled = !discount.Enabled;
            discountsGrid.Refresh();
            UpdateCost();
            SetApplyButtonState(true);
        }

        private void OnDiscountGridSelectionChanged(object sender, EventArgs e)
        {
            // With no selection both buttons are disabled. An automatic discount shows as checked
            // but cannot be toggled. Otherwise the check mark mirrors discount.Enabled.
            var discount = GetSelectedDiscount();

            if (discount == null)
            {
                enableDiscountToolStripButton.Enabled = false;
                editDiscountsToolStripButton.Enabled = false;
                return;
            }

            enableDiscountToolStripButton.Enabled = true;
            editDiscountsToolStripButton.Enabled = true;

            if (discount.Discount.ApplyMethod == DiscountApplyMethod.Auto)
            {
                enableDiscountToolStripButton.Enabled = false;
                enableDiscountToolStripButton.Checked = true;
                return;
            }

            enableDiscountToolStripButton.Checked = discount.Enabled;
        }

        /// <summary>
        /// Shared by the position menu items. The selection-changed handler is called directly with
        /// null arguments to refresh dependent controls, so it must accept a null sender.
        /// </summary>
        private void SetSpotPosition(TrailerPlacementMethod placement)
        {
            if (trailersGrid.SelectedRows.Count == 0) return;

            var trailer = (Phonogram)trailersGrid.SelectedRows[0].DataBoundItem;
            if (trailer == null) return;

            trailer.PlacementMethod = placement;
            trailersGrid.Refresh();
            trailersGrid_SelectionChanged(null, null);
            SetApplyButtonState(true);
        }

        /// <summary>
        /// Each position menu item maps to one TrailerPlacementMethod value through
        /// SetSpotPosition.
        /// </summary>
        private void clockBouncePosMenuItem_Click(object sender, EventArgs e)
        {
            SetSpotPosition(TrailerPlacementMethod.ClockBound);
        }

        private void firstPosMenuItem_Click(object sender, EventArgs e)
        {
            SetSpotPosition(TrailerPlacementMethod.FirstInBlock);
        }

        private void secondPosMenuItem_Click(object sender, EventArgs e)
        {
            SetSpotPosition(TrailerPlacementMethod.SecondInBlock);
        }

        private void thirdPosMenuItem_Click(object sender, EventArgs e)
        {
            SetSpotPosition(TrailerPlacementMethod.ThirdInBlock);
        }

        private void lastPosMenuItem_Click(object sender, EventArgs e)
        {
            SetSpotPosition(TrailerPlacementMethod.LastInBlock);
        }

        private void freePosMenuItem_Click(object sender, EventArgs e)
        {
            SetSpotPosition(TrailerPlacementMethod.Unbound);
        }

        /// <summary>
        /// Works like SetSpotPosition, but also calls mediaGridView.RefreshMetadata after changing
        /// which duration the spot uses.
        /// </summary>
        private void SetSpotDurationType(bool plannedDuration)
        {
            if (trailersGrid.SelectedRows.Count == 0) return;

            var trailer = (Phonogram)trailersGrid.SelectedRows[0].DataBoundItem;
            if (trailer == null) return;

            trailer.UsePlannedDuration = plannedDuration;
            trailersGrid.Refresh();
            trailersGrid_SelectionChanged(null, null);
            mediaGridView.RefreshMetadata();
            SetApplyButtonState(true);
        }

        private void plannedDurationMenuItem_Click(object sender, EventArgs e)
        {
            // true selects the planned duration, and false (below) the runtime duration.
            SetSpotDurationType(true);
        }

        private void runtimeDurationMenuItem_Click(object sender, EventArgs e)
        {
            SetSpotDurationType(false);
        }

        private void OnCommentDoubleClick(object sender, EventArgs e)
        {
            ShowEditCommentForm();
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes from Settings.Changed, since the component's event would otherwise keep
            // a reference to this form. gridSettings is disposed whatever the disposing flag is,
            // and the designer components only when disposing.
            component.Settings.Changed -= Settings_Changed;
            if (gridSettings != null)
            {
                gridSettings.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
