/*
 * Handles saving and discarding schedule edits, the media-plan status filters, spot commands (add,
 * copy, play, change, remove) and the enabling of their buttons. Edits live in MediaplanSpots,
 * keyed by media-plan id, and in the blocks of advertisingGridView. The spot commands change these
 * in memory and call IndicateChanges(true). SaveChanges writes the pending deletions and updates
 * through the data accessor, then saves the grid view and logs the action. ResetChanges instead
 * drops every cached plan that still holds unsaved work.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using SourceGrid;
using storm.controls;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Selection;
using SourceGrid.Cells.Views;

using MediaPlanner.ObjectModel;
using MessageType = MediaPlanner.Utilities.ReportType;
using MediaPlanner.Utilities;
using Solrovan.Sys;

#endregion

namespace MediaPlanner.Forms
{
    public partial class AdvertisingScheduleForm : Form, IAdvertisingScheduleEditor
    {
        /// <summary>
        /// Persists every pending spot change, then the grid's own block changes, and logs the
        /// save. On any exception it reports the message and returns before IndicateChanges(false),
        /// so the form still shows unsaved changes and the user can retry.
        /// </summary>
        private void SaveChanges()
		{
            try {
                short planNumber;

                // Deletions run before updates for each plan. ClearRemovedItems is called only
                // after both loops succeed, so removals that fail partway stay pending for the
                // next save.
                foreach (var section in MediaplanSpots)
                {
                    foreach (var phonogram in section.Value.ReferenceSet.RemovedValues)
                    {
                        CurrentComponent.DataAccessor.DeletePhonogram(phonogram);
                        // A deleted phonogram also loses all its placements in the planned
                        // version, so the grid holds no planned spots for it.
                        CurrentComponent.DataAccessor.RemoveAllSpotFromVersion(phonogram, (int)SpotVersions.Spot_Planned);
                    }

                    foreach (var phonogram in section.Value.ReferenceSet.Items)
                    {
                        // The plan number is read before UpdatePhonogram and written back
                        // afterwards. The phonogram keeps the position it had in the plan whatever
                        // the update call does to the object.
                        planNumber = phonogram.PlanNumber;
                        CurrentComponent.DataAccessor.UpdatePhonogram(phonogram);

                        phonogram.PlanNumber = planNumber;
                    }

                    section.Value.ReferenceSet.ClearRemovedItems();
                }

                advertisingGridView.SaveChanges();

                {
                    // Builds one log line, for example "@ Save advertising schedule @
                    // Network=5(name), Schedule=7(name), Date=" followed by the short date of
                    // currentDate.
                    StringBuilder logMessage = new StringBuilder();
                    logMessage.Append("@ Save advertising schedule ");
                    logMessage.AppendFormat("@ Network={0}({1}), ",
                        AdvertisingNetwork.Id, AdvertisingNetwork.Name);
                    logMessage.AppendFormat("Schedule={0}({1}), ",
                        AdvertisingSchedule.Id, AdvertisingSchedule.Name);
                    logMessage.AppendFormat("Date={0}", currentDate.ToShortDateString());

                    CurrentComponent.WriteLog(logMessage.ToString(), Actions.SavePlannedAdvertisingSchedule);
                }
            }
			catch (Exception ex) {
				CurrentComponent.SendMessage(MessageType.Error, ex.Message);
                return;
            }

            IndicateChanges(false);
		}
		/// <summary>
		/// Discards unsaved work by removing whole plans from MediaplanSpots instead of undoing
		/// single edits. A plan is dropped when it holds any phonogram with Id 0 (never stored) or
		/// any pending removal. Plans with neither are kept.
		/// </summary>
		private void ResetChanges()
        {
            List<int> unsavedMediaPlans = new List<int>();

            foreach (var mediaPlanSpot in MediaplanSpots)
            {
                for (int index = 0; index < mediaPlanSpot.Value.Count; index++)
                {
                    Phonogram phonogram = mediaPlanSpot.Value[index];
                    // A key is added once for each unsaved phonogram, so a plan can appear in the
                    // list several times. The removal loop below just repeats the removal for that
                    // key.
                    if (phonogram != null && phonogram.Id == 0)
                    {
                        unsavedMediaPlans.Add(mediaPlanSpot.Key);
                    }
                }
                if (mediaPlanSpot.Value.ReferenceSet.RemovedItemsCount > 0 &&
                    !unsavedMediaPlans.Contains(mediaPlanSpot.Key))
                {
                    unsavedMediaPlans.Add(mediaPlanSpot.Key);
                }
            }

            foreach (var mediaPlan in unsavedMediaPlans)
            {
                MediaplanSpots.Remove(mediaPlan);
            }

            IndicateChanges(false);
        }
        /// <summary>
        /// Adds or removes one status value as the "statusId" external filter of the media-plan
        /// grid. The value is the enum cast to short. The change is also passed to the schedule
        /// grid view when that view already exists.
        /// </summary>
        private void UpdateMediaPlansGridFilter(MediaPlanStatus status, bool enable)
        {
            if (enable)
            {
                MediaplanGridFilter.AddExternalFilter("statusId", (short)status);
            }
            else
            {
                MediaplanGridFilter.RemoveExternalFilter("statusId", (short)status);
            }
            if (advertisingGridView != null)
            {
                advertisingGridView.UpdateStatusFilter(status, enable);
            }
        }
        /// <summary>
        /// Turns the four status toggle buttons into filters. noFilterSelected is true when at
        /// least one button is checked. So the None status is filtered in only when all four are
        /// clear. For example, checking only Approved enables Approved and disables Reserved,
        /// ToAir, Blocked and None. The collected filter is then applied to the grid under
        /// "ext_filter".
        /// </summary>
        private void OnMediaplansFilterChanged(object sender, EventArgs e)
        {
            UpdateMediaPlansGridFilter(MediaPlanStatus.Reserved, armourMpBtnFilter.Checked);
            UpdateMediaPlansGridFilter(MediaPlanStatus.Approved, approveMpBtnFilter.Checked);
            UpdateMediaPlansGridFilter(MediaPlanStatus.ToAir, airMpBtnFilter.Checked);
            UpdateMediaPlansGridFilter(MediaPlanStatus.Blocked, blockedMpBtnFilter.Checked);

            bool noFilterSelected = armourMpBtnFilter.Checked || approveMpBtnFilter.Checked || 
                                    airMpBtnFilter.Checked || blockedMpBtnFilter.Checked;
            UpdateMediaPlansGridFilter(MediaPlanStatus.None, !noFilterSelected);

            this.AdvertisingMediaplansGrid.UpdateExternalFilters("ext_filter", MediaplanGridFilter);
        }
        private void OnHorizonlaGridFilterChanged(object sender, EventArgs e)
        {
        }
        private void OnEmptyBlockViewChanged(object sender, EventArgs e)
        {
        }

        private void OnShowConflictsChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clears the column filter of each column named in MediaplanColumns. Each of these columns
        /// is cast to DataGridViewTextBoxColumnEx.
        /// </summary>
        private void clearFiltersBtn_Click(object sender, System.EventArgs e)
        {
            foreach(string mediaplanColumn in MediaplanColumns)
            {
                DataGridViewTextBoxColumnEx column = (DataGridViewTextBoxColumnEx)AdvertisingMediaplansGrid.Columns[mediaplanColumn];
                column.ClearFilter();
            }
        }
        /// <summary>
        /// Adds the phonogram to the cached list of the given plan and marks the form as changed.
        /// The caller must make sure the plan id is a key of MediaplanSpots.
        /// </summary>
        private void AddPhonogram(int mpId, Phonogram phonogram)
        {
            MediaplanSpots[mpId].Add(phonogram);
            IndicateChanges(true);
        }
        /// <summary>
        /// Appends new spots to the selected media plan. Numbering continues after the highest plan
        /// number already cached for that plan. If the plan is not loaded into MediaplanSpots, an
        /// error box is shown and nothing is added.
        /// </summary>
        private void AddTrailer(SpotShowType type)
		{
			short maxPlanNumber = 0;
			MediaPlan agregateMediaPlan;
			
			short planNumber = 0;
            agregateMediaPlan = this.GetSelectedMediaPlan();

			if (agregateMediaPlan == null) {
				return;
			}
            if (!MediaplanSpots.ContainsKey(agregateMediaPlan.Id))
            {
                MessageBox.Show(Properties.Resources.Str_SpotAdditionError, Properties.Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            agregateMediaPlan.ReloadPhonograms();
			
			// Finds the highest plan number in the plan. With numbers 1, 2 and 3 the next is 4.
			// With no spots maxPlanNumber stays 0, so the first new spot gets 1.
			foreach (Phonogram phonograms in MediaplanSpots[agregateMediaPlan.Id]) {
				if (phonograms.PlanNumber > maxPlanNumber) {
					maxPlanNumber = phonograms.PlanNumber;
				}
			}

			planNumber = (short)(Math.Max(planNumber, maxPlanNumber) + 1);

            // Regular and custom spots come from the external phonogram list, one new phonogram
            // each, with consecutive numbers. Two external items after max 3 get 4 and 5. Any
            // other spot type is entered through PhonogramInput as one phonogram, and a null
            // result (nothing entered) adds nothing.
            if (type.SpotType == SpotType.RegularSpot || type.SpotType == SpotType.CustomSpot)
			{
				List<ExternalPhonogram> externalPhonograms = CurrentComponent.DataAccessor.GetExternalPhonograms(this);
				
				foreach (ExternalPhonogram phonogram in externalPhonograms) {
					Phonogram innerPhonogram = new Phonogram(this.CurrentComponent);
                    innerPhonogram.InnerPhonograms.Add(new ReferenceSet<IPhonogramItem>.ReferenceItem(phonogram, null, innerPhonogram.InnerPhonograms.GetNewNumber()));
                    innerPhonogram.PlanNumber = planNumber++;
					innerPhonogram.MediaPlan = agregateMediaPlan;
					innerPhonogram.CovenanteeID = agregateMediaPlan.Covenantee.Id;
					innerPhonogram.Type = type;
                    // Attributes are stored through the data accessor before the phonogram enters
                    // the cache. The spot itself is written with the other pending updates in
                    // SaveChanges.
                    CurrentComponent.DataAccessor.UpdatePhonogramAtrributes(innerPhonogram);
					AddPhonogram(agregateMediaPlan.Id, innerPhonogram);
				}
			} else {
				Phonogram phonogram = PhonogramInput.Get(CurrentComponent, (SpotType)type.SpotType);
				if(phonogram != null) {
					phonogram.MediaPlan = agregateMediaPlan;
					phonogram.CovenanteeID = agregateMediaPlan.Covenantee.Id;
					phonogram.PlanNumber = planNumber;
                    CurrentComponent.DataAccessor.UpdatePhonogramAtrributes(phonogram);
					AddPhonogram(agregateMediaPlan.Id, phonogram);
				}
			}
		}
        /// <summary>
        /// Plays every external item of a spot through the callback table, passing the form's
        /// window handle. For a non-federal spot the available local spot is played when there is
        /// one, otherwise the spot itself.
        /// </summary>
        private void PlayPhonogram(Phonogram ph)
        {
            if (ph == null)
            {
                CurrentComponent.CallbackTable.SendMessage(MessageType.Error, Properties.Resources.Str_SpotDoesNotExist);
                return;
            }

            Phonogram currentPhonogram = (!ph.IsFederalSpot) ? (ph.AvailableLocalSpot ?? ph) : ph;
            if (currentPhonogram==null)
            {
                CurrentComponent.CallbackTable.SendMessage(MessageType.Error, Properties.Resources.Str_MultilocalSpotDoesNotExist);
                return;
            }
            
            // Checks all items before playing any of them. One item flagged as removed shows a
            // warning and nothing is played.
            foreach(IPhonogramItem it in currentPhonogram.InnerPhonograms.Items)
            {
                if(it is ExternalPhonogram)
                {
                    ExternalPhonogram extPh = ((ExternalPhonogram)it);
                    if(extPh.RemovedFlag)
                    {
                        MessageBox.Show(Properties.Resources.Str_PhonogramDeleted, Properties.Resources.Str_Warning);
                        return;
                    }
                }
            }

			foreach (IPhonogramItem item in currentPhonogram.InnerPhonograms.Items) {
                if(item is ExternalPhonogram) {
                    ExternalPhonogram inner = (ExternalPhonogram)item;
                    if(inner == null) {
                        continue;
                    }
                    
                    string phName = inner.FileName != null ? inner.FileName.Trim() : string.Empty;
                    // A missing or blank file name stops playback at that item. Items earlier in
                    // the list have already been sent to PlayTrailer.
                    if (!System.IO.File.Exists(phName))
                    {
                        MessageBox.Show(Properties.Resources.Str_SpotNotExist, Properties.Resources.Str_Warning,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    CurrentComponent.CallbackTable.PlayTrailer(this.Handle.ToInt32(), inner.Id);
                }
			}	
        }
        /// <summary>
        /// Puts an edited phonogram into the cached plans in place of the object it matches by hash
        /// code. The match can be a direct entry or the spot of a replacement. Only the first match
        /// is replaced, and the search ends there.
        /// </summary>
        private void UpdateMediaplanSpot(Phonogram ph)
        {
            foreach (var kv in MediaplanSpots)
            {
                for (int i = 0; i < kv.Value.Count; i++)
                {
                    Phonogram mpPh = kv.Value[i];
                    if (mpPh.GetHashCode() == ph.GetHashCode())
                    {
                        kv.Value[i] = ph;
                        return; // Нашли и обновили. Выход
                    }
                    else
                    {
                        // Проверим, вдруг подмена.
                        foreach (ReplacementSpot repl in mpPh.SubstSpots)
                        {
                            if (repl.Spot.GetHashCode() == ph.GetHashCode())
                            {
                                repl.Spot = ph;
                                return;  // Нашли и обновили. Выход
                            }
                        }                        
                    }
                }
            }
        }
        /// <summary>
        /// Does the same swap in the schedule grid, but only in the block column for CurrentDate,
        /// across every row. Unlike UpdateMediaplanSpot it does not stop at the first hit, so every
        /// matching entry and substitution in that column is replaced.
        /// </summary>
        private void UpdateVerticalGridSpots(Phonogram ph)
        {
            int columnOffset = GetGridBlockIndexByDate(CurrentDate);
            for (int row = 0; row < advertisingGridView.RowsCount; row++)
            {
                GridBlock block = advertisingGridView.GetBlock(columnOffset, row);
                foreach (var refItem in block.Phonograms)
                {
                    Phonogram mpPh = refItem.Value;
                    if (mpPh.GetHashCode() == ph.GetHashCode())
                    {
                        refItem.Value = ph;
                    }
                    // mpPh still holds the object read before any swap, so the substitution list
                    // checked is that entry's own list.
                    foreach (ReplacementSpot repl in mpPh.SubstSpots)
                    {
                        if (repl.Spot.GetHashCode() == ph.GetHashCode())
                        {
                            repl.Spot = ph;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies edited spot properties. The attributes are stored first, then durations are
        /// recalculated. The new object is then swapped into the plan cache and the current-date
        /// grid column, and the owning plan reloads its phonograms. ResetBindings(false) refreshes
        /// the spot grid's values without rebuilding its columns.
        /// </summary>
        private void ChangeSpotProps(Phonogram ph)
        {
            CurrentComponent.DataAccessor.UpdatePhonogramAtrributes(ph);
            CurrentComponent.DataAccessor.UpdatePhonogramsDuration();
            UpdateMediaplanSpot(ph);  // Обновим петграмму в загруженном плане
            UpdateVerticalGridSpots(ph); // Обновим в вертикальной сетке всех блоков
            ph.MediaPlan.ReloadPhonograms();

            this.SpotsGridBindingSource.ResetBindings(false);
        }
        /// <summary>
        /// Plays the first selected row of the spot grid. Without a selection nothing happens.
        /// </summary>
        private void playTrailerToolStripButton_Click(object sender, System.EventArgs e)
        {
            if (SpotsGrid.SelectedRows.Count == 0) {
                return;
            }

            Phonogram ph = (Phonogram)SpotsGrid.SelectedRows[0].DataBoundItem;
            if (ph == null) {
                CurrentComponent.CallbackTable.SendMessage(MessageType.Error, Properties.Resources.Str_SpotDoesNotExist);
                return;
            }

            PlayPhonogram(ph);
        }
        /// <summary>
        /// Removes the selected spot after a chain of guards, each of which returns early. The
        /// guards are: no bound spot, its plan is locked, the spot already exists in the factual
        /// version, no media plan is selected, or the spot is in use and the user cancels.
        /// </summary>
        private void removeTrailerToolStripButton_Click(object sender, System.EventArgs e)
        {
            Phonogram ph = (Phonogram)SpotsGrid.SelectedRows[0].DataBoundItem;

            if (ph == null) {
                CurrentComponent.CallbackTable.SendMessage(MessageType.Error, Properties.Resources.Str_SpotDoesNotExist);
                return;
            }

            if (this.IsObjectLocked(ph.MediaPlan.Id)) {
                MessageBox.Show(Properties.Resources.Str_SpotDoesNotRemoveBecauseLocked, Properties.Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (CurrentComponent.DataAccessor.SpotExistsInVersion(ph, (int)SpotVersions.Spot_Factual))
            {
                MessageBox.Show(Properties.Resources.Str_SpotDoesNotRemove, Properties.Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            MediaPlan agregateMediaPlan = this.GetSelectedMediaPlan();
            if(agregateMediaPlan == null) {
                MessageBox.Show(Properties.Resources.Str_MediaplanIsNotSelected, Properties.Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (advertisingGridView.CheckInUse(ph))
            {
                if (DialogResult.Cancel == MessageBox.Show(Properties.Resources.Str_ConfirmToDeleteSpot_Text, Properties.Resources.Str_ConfirmToDeleteSpot_Title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                {
                    return;
                }
            }

            // Removes every placement of the spot from every block of the grid. A placement
            // matches on the same plan number and media plan, either directly or as a substitution
            // spot.
            for (int i = 0; i != advertisingGridView.Rows.Count; i++)
            {
                for (int j = 0; j != advertisingGridView.ColumnsCount; j++)
                {
                    GridBlock block = advertisingGridView.GetBlock(j, i);
                    ReferenceSet<Phonogram> refSet = block.Phonograms;
                    ReferenceSet<Phonogram>.ReferenceItem refItem = refSet.FindReference(
                           phRef => phRef.Value.PlanNumber == ph.PlanNumber && phRef.Value.MediaPlan == ph.MediaPlan
                        || phRef.Value.SubstSpots.Exists(x => x.Spot.PlanNumber == ph.PlanNumber && x.Spot.MediaPlan == ph.MediaPlan));
                    if (refItem != null)
                    {
                        advertisingGridView.RemoveSpot(block, refItem);
                    }
                }
            }
            
            MediaplanSpots[agregateMediaPlan.Id].Remove(ph);
            
            // Closes the gap left in the numbering. With spots 1 to 5 and spot 3 removed, 4 and 5
            // become 3 and 4. The numbers stay consecutive, which the max-plus-one numbering of
            // new spots builds on.
            short planNumber = ph.PlanNumber;
            foreach(var phonogram in MediaplanSpots[agregateMediaPlan.Id])
            {
                if(phonogram.PlanNumber > planNumber)
                {
                    phonogram.PlanNumber -= 1;
                }
            }

            // Recomputes the button states for the changed selection, then repaints both grids and
            // clears the vertical grid's selection before marking the form as changed.
            OnSpotGridSelectionChanged(this, EventArgs.Empty);
            SpotsGrid.Invalidate();
            RedrawAllHorizontalCells();
            RedrawVerticalGridRows();
            VerticalGrid.Selection.ResetSelection(true);
            IndicateChanges(true);
        }
        /// <summary>
        /// Opens the property editor for the selected spot. When the spot has an available local
        /// spot, that local spot is edited instead.
        /// </summary>
        private void ShowSpotProps()
        {
            Phonogram ph = (Phonogram)SpotsGrid.SelectedRows[0].DataBoundItem;

            if (ph == null)
            {
                CurrentComponent.CallbackTable.SendMessage(MessageType.Error, Properties.Resources.Str_SpotDoesNotExist);
                return;
            }

            Phonogram localSpot = (ph.AvailableLocalSpot == null) ? ph : ph.AvailableLocalSpot;

            SpotPropertyChange(localSpot);
        }
        private void changeTrailerToolStripButton_Click(object sender, System.EventArgs e)
        {
            ShowSpotProps();
        }
        /// <summary>
        /// Adds a deep copy of the selected spot to the selected plan, numbered one past the
        /// highest number there, as in AddTrailer. Unlike AddTrailer it does not store attributes
        /// through the data accessor, so the copy exists only in the cache until saved.
        /// </summary>
        private void createSpotCopyToolStripButton_Click(object sender, System.EventArgs e)
        {
            Phonogram ph = (Phonogram)SpotsGrid.SelectedRows[0].DataBoundItem;
            if (ph == null)
            {
                CurrentComponent.CallbackTable.SendMessage(MessageType.Error, Properties.Resources.Str_SpotDoesNotExist);
                return;
            }

            short planNumber = 0;
            short maxPlanNumber = 0;

            MediaPlan agregateMediaPlan;

            agregateMediaPlan = this.GetSelectedMediaPlan();

            if (agregateMediaPlan == null)
            {
                return;
            }

            if (!MediaplanSpots.ContainsKey(agregateMediaPlan.Id))
            {
                MessageBox.Show(Properties.Resources.Str_SpotAdditionError, Properties.Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            agregateMediaPlan.ReloadPhonograms();

            foreach (Phonogram phonograms in MediaplanSpots[agregateMediaPlan.Id])
            {
                if (phonograms.PlanNumber > maxPlanNumber)
                {
                    maxPlanNumber = phonograms.PlanNumber;
                }
            }

            planNumber = (short)(Math.Max(planNumber, maxPlanNumber) + 1);

            if (ph.Type.SpotType == SpotType.RegularSpot || ph.Type.SpotType == SpotType.CustomSpot)
            {
                Phonogram tempPh = ph.DeepClone();
                tempPh.PlanNumber = planNumber;
                AddPhonogram(agregateMediaPlan.Id, tempPh);
            }
            else
            {
                Phonogram tempPh = ph.DeepClone();
                tempPh.PlanNumber = planNumber++;
                AddPhonogram(agregateMediaPlan.Id, tempPh);
                
            }
        }
        /// <summary>
        /// Sets the spot command buttons from the current selection. It does nothing while
        /// RebuildProcessData is set. Adding needs the view limited to the selected plan and a
        /// local plan. Removing and copying also need that limit and a selected row.
        /// </summary>
        private void OnSpotGridSelectionChanged(object sender, EventArgs e)
        {
            if (RebuildProcessData)
                return;

            bool haveSelectedRows = SpotsGrid.SelectedRows.Count > 0;
            MediaPlan ctx = this.GetSelectedMediaPlan();
            addTrailerBtn.Enabled = OnlySelectedMediaplanSpots && ctx != null
                                    && ctx.PlanType == MediaPlanType.Local;
            changeTrailerToolStripButton.Enabled = haveSelectedRows;
            removeTrailerToolStripButton.Enabled = haveSelectedRows && OnlySelectedMediaplanSpots;
            playTrailerToolStripButton.Enabled = haveSelectedRows;
            createSpotCopyToolStripButton.Enabled = haveSelectedRows && OnlySelectedMediaplanSpots;
            changeFederalSpot.Enabled = false;
            // Runs after playTrailerToolStripButton is set, so a selected sponsoring spot turns
            // playing back off.
            UpdatePlayBtnState();
            Phonogram ph = null;
            if (haveSelectedRows)
            {
                DataGridViewRow selectedRow = SpotsGrid.SelectedRows[0];
                ph = (Phonogram)selectedRow.DataBoundItem;
            }

            // When the spot list shows more than the selected plan, picking a spot also selects
            // the plan it belongs to.
            if (!OnlySelectedMediaplanSpots && ph != null)
            {
                this.SelectMediaplan(ph.MediaPlan);
            }

            // A spot from a non-local plan turns off add, remove and copy, whatever was decided
            // above. Changing the federal spot is allowed only for multi-local plans.
            if (ph != null)
            {
                addTrailerBtn.Enabled = ph.MediaPlan.PlanType == MediaPlanType.Local ? addTrailerBtn.Enabled : false;
                removeTrailerToolStripButton.Enabled = ph.MediaPlan.PlanType == MediaPlanType.Local 
                                ? removeTrailerToolStripButton.Enabled : false;
                createSpotCopyToolStripButton.Enabled = ph.MediaPlan.PlanType == MediaPlanType.Local 
                                ? createSpotCopyToolStripButton.Enabled : false;
                changeFederalSpot.Enabled = ph.MediaPlan.PlanType ==MediaPlanType.MultiLocal;
            }
        }

        /// <summary>
        /// Leaves the button unchanged when there is no selection or no bound spot. Otherwise
        /// sponsoring spots cannot be played and all other types can.
        /// </summary>
        private void UpdatePlayBtnState()
        {
            if (SpotsGrid.SelectedRows.Count <= 0) return;
            
            var phRow = ( Phonogram ) SpotsGrid.SelectedRows[0].DataBoundItem;
            if (phRow == null) return;
            
            playTrailerToolStripButton.Enabled = !( phRow.Type.SpotType == SpotType.SponsoringSpot );
        }
        
        private void onlyFilledRowsBtn_Click(object sender, EventArgs e)
        {
            VisibleCellsByFilters();
        }

        private void advertisingBlocksBtn_Click(object sender, EventArgs e)
        {
            VisibleCellsByFilters();
        }
        /// <summary>
        /// Collects the block types whose toggle buttons are checked. With no button checked the
        /// list is empty, and IsBlockByTypeVisible then returns false for every block.
        /// </summary>
        private List<GridBlockType> GetVisibleBlockTypes()
        {
            List<GridBlockType> res = new List<GridBlockType>();

            if (advertisingBlocksBtn.Checked)
                res.Add(GridBlockType.Advertisement);
            if (newsBlocksBtn.Checked)
                res.Add(GridBlockType.News);
            if (showBlocksBtn.Checked)
                res.Add(GridBlockType.Show);
            if (musicBlocksBtn.Checked)
                res.Add(GridBlockType.Music);
            if (untypedBlocksBtn.Checked)
                res.Add(GridBlockType.Undefined);

            return res;
        }
        /// <summary>
        /// A null block is never visible. Otherwise the block is visible when its type is one of
        /// the checked types.
        /// </summary>
        private bool IsBlockByTypeVisible(GridBlock block)
        {
            List<GridBlockType> visibleTypes = GetVisibleBlockTypes();
            return visibleTypes.Exists(blockType => block != null && block.Type == blockType);
        }
        private void showConflictButton_Click(object sender, EventArgs e)
        {
            VisibleCellsByFilters();
        }
        /// <summary>
        /// Any block change reported by the grid view marks the form as changed and refreshes the
        /// closed-day button caption.
        /// </summary>
        private void OnGridViewBlockChanged(GridBlock block)
        {
            IndicateChanges(true);
            UpdateClosedDayButtonTitle();
        }

        /// <summary>
        /// Registers the form's keyboard shortcuts with the component under one ShortcutId, all
        /// handled by CallEvent. A null component registers nothing.
        /// </summary>
        public void RegisterShortcutEvents(MediaPlannerControl mpComponent)
        {
            if (mpComponent == null)
                return;
            System.Guid shortcutId = ShortcutId;

            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPSave,          CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPAssignSpot,    CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPPlaySpot,      CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPCutSpot,       CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPCopyEvent,     CallEvent); 
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPPasteEvent,    CallEvent); 
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPRemoveEvent,   CallEvent);
            // The block and unblock substitution shortcuts are registered only when the user has
            // the R_BLOCKSUBST right. Without it those keys get no handler from this form.
            if (mpComponent.CheckPermission(RIGHTS.R_BLOCKSUBST, true))
            {
                mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPBlockSubst,    CallEvent);
                mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPUnblockSubst,  CallEvent);
            }
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPSpotProps,     CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPMaskOn,        CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPBackSlash,     CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPPlus,          CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPDot,           CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPMinus,         CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPCommercialEdit,CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPHBlockEdit,    CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPUndo,          CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPRedo,          CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPVBlockEdit,    CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPCopySpot,      CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPPasteSpot,     CallEvent);
            mpComponent.CreateShortcutEvent(shortcutId, ShortCutType.MPRefresh,       CallEvent);
        }
    }
}
