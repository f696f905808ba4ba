/*
 * Handles spot editing in the media-plan grid: release toggles, adding and removing spots,
 * playback, per-spot placement and bonus changes, plus the menu, shortcut and control event
 * handlers that start these actions. Grid cell positions are always translated through
 * ColumnMapping and RowMapping into mediaGridView coordinates before any block or trailer call.
 * Shortcuts are registered with the MediaPlannerControl under this form's ShortcutId, and
 * CallEvent dispatches them only when the id matches. Per-spot actions then pass through
 * CheckItem, which tags a menu item with the action and the chosen release. SpotItem_Click then
 * either opens the multi-cell dialog or applies the action to the active cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Collections.Generic;
using Solrovan.Sys;
using Solrovan.Serialization;
using MediaPlanner.Utilities;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using Resources = MediaPlanner.Properties.Resources;
using storm.controls;
using storm.controls.planningGrid;
using Wintellect.PowerCollections;


namespace MediaPlanner.Forms
{
    public partial class MediaPlanForm : Form, IMediaPlanEditor, IEditForm
    {
        /// <summary>
        /// Lazy iterator that yields the grid blocks under the current selection, or under the
        /// active cell alone when nothing is selected. Cells with no block are skipped, so the
        /// sequence can be empty. Because it is an iterator, the grid is read again each time the
        /// result is enumerated, not when the method is called.
        /// </summary>
        private IEnumerable<GridBlock> GetSelectionOrActiveBlocks()
        {
            if (planningGrid.Selection.HasSelection)
            {
                foreach (CellLocation loc in planningGrid.Selection.Cells)
                {
                    // Display column and row are mapped to the model's x and y. GetBlock takes
                    // column first, while the trailer calls below take row first.
                    int x = planningGrid.ColumnMapping[loc.Column];
                    int y = planningGrid.RowMapping[loc.Row];
                    GridBlock block = mediaGridView.GetBlock(x, y);
                    if (block != null)
                        yield return block;
                }
            }
            else
            {
                int x = planningGrid.ColumnMapping[planningGrid.ActiveCell.Column];
                int y = planningGrid.RowMapping[planningGrid.ActiveCell.Row];
                GridBlock block = mediaGridView.GetBlock(x, y);
                if (block != null)
                    yield return block;
            }
        }

        /// <summary>
        /// Acts as a toggle for the "released" state. If every release in every affected block is
        /// already true, all cells are cleared to null; otherwise all are set to true. For example,
        /// one block with releases {true, null} gives fullToggle false, so both become true, and
        /// pressing again clears them. With no blocks or no releases, fullToggle stays true and the
        /// cells are cleared.
        /// </summary>
        public void SetReleasedPhonograms()
        {
            bool fullToggle = true;
           IEnumerable<GridBlock> blocks = GetSelectionOrActiveBlocks();

           IEnumerable<PhonogramRelease> releases;

            // The lazy block sequence is enumerated here, once, only to decide the toggle
            // direction.
            foreach (GridBlock block in blocks)
            {
                 releases = mediaGridView.GetPhonogramReleases(block, false);

                foreach (PhonogramRelease release in releases)
                {
                    if(release.Released == null)
                        fullToggle = false;
                    else if(release.Released.Value == false)
                        fullToggle = false;
                }
            }
            // The new state is written per cell, not per release. The null argument takes the
            // place of the plan number that SpotItem_Click passes for a single spot.
            foreach (CellLocation loc in GetSelectionOrActiveCells())
            {
                mediaGridView.SetPhonogramReleased(loc.Row, loc.Column, null, fullToggle ? (bool?)null : true);
            }
        }

        /// <summary>
        /// Mirror of SetReleasedPhonograms for the "not released" state. If every release is
        /// already false, all are cleared to null; any null or true value makes the call set false
        /// everywhere. An empty selection clears.
        /// </summary>
        public void SetNotReleasedPhonograms()
        {
            bool fullToggle = true;
            IList<PhonogramRelease> releases;

            foreach (GridBlock block in GetSelectionOrActiveBlocks())
            {
                releases = mediaGridView.GetPhonogramReleases(block, false);

                foreach (PhonogramRelease release in releases)
                {
                    if (release.Released == null)
                        fullToggle = false;
                    else if (release.Released.Value == true)
                        fullToggle = false;
                }
            }
            foreach (CellLocation loc in GetSelectionOrActiveCells())
            {
                mediaGridView.SetPhonogramReleased(loc.Row, loc.Column, null, fullToggle ? (bool?)null : false);
            }
        }

        /// <summary>
        /// Pops up the main menu at the top-right corner of the menu button. It takes the point
        /// (Width, 0) in button coordinates and converts it to screen coordinates, as
        /// ContextMenuStrip.Show expects.
        /// </summary>
        void menuButton_Click(object sender, EventArgs e)
        {
            var p = new Point(menuButton.Width, 0);
            p = menuButton.PointToScreen(p);
            mainMenu.Show(p);
        }

        void mediaPlanReportMenuItem_Click(object sender, EventArgs e)
        {
            PrintMediaPlanReport();
        }

        void airCertificateReportMenuItem_Click(object sender, EventArgs e)
        {
            PrintAirCertificate();
        }

        void gridReportMenuItem_Click(object sender, EventArgs e)
        {
            PrintGridReport();
        }

        void bonusCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            AdjustAddParameters();
        }

        /// <summary>
        /// CheckedChanged fires when a radio button is unchecked as well as when it is checked, so
        /// switching between these buttons can run ChangeBlockOccupation more than once.
        /// </summary>
        void freeSecondsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            ChangeBlockOccupation();
        }

        private void occupiedSecondsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            ChangeBlockOccupation();
        }

        private void freeStateRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            ChangeBlockOccupation();
        }

        void arrangePhonogramsMenuItem_Click(object sender, EventArgs e)
        {
            TryArrangePhonograms();
        }

        #region IMediaPlanEditor interface implementation
        /// <summary>
        /// Does nothing while no media plan is loaded. Otherwise it rebuilds the window title from
        /// the Str_MediaPlanTitle format with the covenantee and plan names, and updates the
        /// covenantee label. It also reassigns the plan's current covenantee to every loaded
        /// phonogram. ResetBindings(false) makes the trailers grid reread item values without
        /// treating the schema as changed.
        /// </summary>
        public void RefreshCovenantee()
        {
            if (mediaPlan != null)
            {
                Text = string.Format(Resources.Str_MediaPlanTitle, mediaPlan.Covenantee.Name, this.mediaPlan.Name);
                covenanteeName.Text = mediaPlan.Covenantee.Name;

                if (phonograms != null)
                    foreach (Phonogram ph in phonograms)
                    {
                        ph.Covenantee = mediaPlan.Covenantee;
                    }
                this.trailersSource.ResetBindings(false);
            }
        }

        /// <summary>
        /// Logs the addition before the phonogram is added to the collection, then calls
        /// CheckSpots. The log line needs MediaPlan, its Covenantee and the phonogram's Type to be
        /// non-null. The Element part is written only when DDB_ID has a value.
        /// </summary>
        internal void AddPhonogram(Phonogram phonogram)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("@ Add spot to mediaplan @ Mediaplan={0}({1}), ", this.MediaPlan.Id, MediaPlan.Name);
            sb.AppendFormat("Spot={0}({1}), ", phonogram.Id, phonogram.Text);
            sb.AppendFormat("Contractor={0}({1}), ", this.MediaPlan.Covenantee.Id, MediaPlan.Covenantee.Name);
            sb.AppendFormat("Number={0}, ", phonogram.PlanIdentifier);
            sb.AppendFormat("Type={0}, ", phonogram.Type.Name);
            // Example line: "@ Add spot to mediaplan @ Mediaplan=5(Plan), Spot=9(Text),
            // Contractor=3(Name), Number=A1, Type=T, Element=7 ".
            if (phonogram.DDB_ID != null) sb.AppendFormat("Element={0} ", phonogram.DDB_ID.Value);

            this.component.WriteLog(sb.ToString(),Actions.PhonogramAdd);
            phonograms.Add(phonogram);
            CheckSpots();
        }

        #endregion

        void changeTariffScaleMenuItem_Click(object sender, EventArgs e)
        {
            TryChangeTariffScale();
        }

        void placementMethods_SelectedIndexChanged(object sender, EventArgs e)
        {
            AdjustAddParameters();
        }

        /// <summary>
        /// Opens the comment editor modally with the current text. Cancel leaves the comment as it
        /// was. Any other result copies the edited text back and sets it as the tooltip, so the
        /// full comment shows on hover.
        /// </summary>
        private void ShowEditCommentForm()
        {
            EditCommentForm edtForm = new EditCommentForm();
            edtForm.CommentText = commentEdit.Text;
            if (edtForm.ShowDialog() == DialogResult.Cancel)
                return;
            commentEdit.Text = edtForm.CommentText;
            CommentTooltip.SetToolTip(commentEdit, commentEdit.Text);
        }

        void editCommentMediaPlanMenuItem_Click(object sender, EventArgs e)
        {
            ShowEditCommentForm();
        }


        /// <summary>
        /// Any change of payment way marks the form as having unapplied changes by enabling the
        /// Apply button.
        /// </summary>
        void paymentWay_IndexChanged(object sender, EventArgs e)
        {
            SetApplyButtonState(true);
        }

        void payersList_IndexChanged(object sender, EventArgs e)
        {
            SetApplyButtonState(true);
        }

        /// <summary>
        /// Reloads every external inner phonogram of every bound trailer row from DataAccessor,
        /// replacing each list entry in place. Entries with a negative Id are left as they are. The
        /// grids, period and cost are refreshed afterwards so that they show the reloaded data.
        /// </summary>
        void refreshMenuItem_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in trailersGrid.Rows)
            {
                if (row != null)
                {
                    // DataBoundItem is cast directly, so every bound row must hold a Phonogram or
                    // null.
                    var phonogram = ((MediaPlanner.ObjectModel.Phonogram) row.DataBoundItem);
                    if (phonogram != null)
                    {
                        for (int i = 0; i != phonogram.InnerPhonograms.Count; i++)
                        {
                            var item = phonogram.InnerPhonograms[i].Value;
                            if (item != null && item is ExternalPhonogram)
                            {
                                var externalPhonogram = (ExternalPhonogram) item;
                                if (externalPhonogram != null && externalPhonogram.Id >= 0)
                                {
                                    phonogram.InnerPhonograms[i].Value =
                                        component.DataAccessor.GetExternalPhonogram(externalPhonogram.Id);
                                }
                            }
                        }
                    }
                }
            }

            planningGrid.RefreshData();
            this.trailersGrid.Invalidate();
            this.mediaGridView.RefreshAll();
            // Re-runs the period change handler with a null EventArgs so the grid is rebuilt for
            // the current period.
            changePeriodButton_Click(changePeriodButton, null);
            UpdateCost();
        }

        #region ShortcutEvents
        /// <summary>
        /// Binds every media-plan shortcut to CallEvent under this form's ShortcutId. A null
        /// component makes this a no-op. The bonus shortcuts are registered only when the user
        /// holds TRAILER_BONUS, so without that right their key presses never reach this form.
        /// </summary>
        public void RegisterShortcutEvents(MediaPlannerControl mpComponent)
        {
            if (mpComponent == null)
                return;

            Guid ContextGuid = ShortcutId;

            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_ADD, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_REMOVE, CallEvent);

            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_PLAY_SPOTS, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_ADD_LEFT, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_RELEASE, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_NO_RELEASE, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_CLEAR_RELEASE, CallEvent);

            // The second argument of CheckPermission is true here, while AddSpot passes false.
            if (component.CheckPermission(RIGHTS.TRAILER_BONUS, true))
            {
                mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_ADD_BONUS, CallEvent);
                mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_REMOVE_BONUS, CallEvent);
            }

            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_CLOCKBOND_PLACEMENT, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_UNBONDED_PLACEMENT, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_FIRST_POS, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_SECOND_POS, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_THIRD_POS, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_LAST_POS, CallEvent);

            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_CHANGE, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_OCC_PERCENT, CallEvent);

            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_OCC_FREE_SEC, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_OCC_BUSY_SEC, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_OCC_FREE_STATE, CallEvent);
            mpComponent.CreateShortcutEvent(ContextGuid, ShortCutType.MP_SELECT_ALL_SPOTS, CallEvent);
        }

        /// <summary>
        /// Unbinds the same shortcut types that RegisterShortcutEvents binds, with the same
        /// ShortcutId and handler. The bonus pair is removed whatever the permission. Any shortcut
        /// added to Register must also be added here, or its handler stays bound after the form
        /// unregisters.
        /// </summary>
        public void UnRegisterShortcutEvents(MediaPlannerControl mpComponent)
        {
            if (mpComponent == null)
                return;

            Guid ContextGuid = ShortcutId;

            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_ADD, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_REMOVE, CallEvent);

            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_PLAY_SPOTS, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_ADD_LEFT, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_RELEASE, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_NO_RELEASE, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_CLEAR_RELEASE, CallEvent);

            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_ADD_BONUS, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_REMOVE_BONUS, CallEvent);

            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_CLOCKBOND_PLACEMENT, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_UNBONDED_PLACEMENT, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_FIRST_POS, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_SECOND_POS, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_THIRD_POS, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_LAST_POS, CallEvent);

            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_CHANGE, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_OCC_PERCENT, CallEvent);

            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_OCC_FREE_SEC, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_OCC_BUSY_SEC, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_OCC_FREE_STATE, CallEvent);
            mpComponent.RemoveShortcutEvent(ContextGuid, ShortCutType.MP_SELECT_ALL_SPOTS, CallEvent);
        }

        /// <summary>
        /// Common handler for menu items and shortcuts. A ToolStripMenuItem must carry an
        /// MpShortcut in its Tag, because the direct cast throws for any other tag. Senders of
        /// other types, or shortcuts whose ShortCutObjectId differs from this form's ShortcutId,
        /// are ignored. This filter keeps several open plan forms from reacting to one key press.
        /// </summary>
        private void CallEvent(object sender, EventArgs e)
        {
            MpShortcut sh = null;

            if (sender is ToolStripMenuItem)
            {
                var item = (ToolStripMenuItem)sender;
                sh = (MpShortcut)item.Tag;
            }
            else if (sender is MpShortcut)
                sh = (MpShortcut)sender;

            if (sh == null)
                return;

            if (sh.ShortCutObjectId != ShortcutId)
                return;

            switch (sh.ShortCutType)
            {
                case ShortCutType.MP_ADD:
                    AddSpot();
                    break;
                case ShortCutType.MP_REMOVE:
                    RemoveSpot();
                    break;
                // All of these act on a single spot in the active cell, so they go through
                // CheckItem. CheckItem picks the spot or asks the user for it.
                case ShortCutType.MP_PLAY_SPOTS:
                case ShortCutType.MP_ADD_LEFT:
                case ShortCutType.MP_RELEASE:
                case ShortCutType.MP_NO_RELEASE:
                case ShortCutType.MP_CLEAR_RELEASE:
                case ShortCutType.MP_ADD_BONUS:
                case ShortCutType.MP_REMOVE_BONUS:
                case ShortCutType.MP_FIRST_POS:
                case ShortCutType.MP_SECOND_POS:
                case ShortCutType.MP_THIRD_POS:
                case ShortCutType.MP_LAST_POS:
                case ShortCutType.MP_UNBONDED_PLACEMENT:
                case ShortCutType.MP_CLOCKBOND_PLACEMENT:
                    CheckItem(sh.ShortCutType);
                    break;
                case ShortCutType.MP_CHANGE:
                    ChangeAtSelection();
                    break;
                // The remaining cases only change a control. The control's own change handler does
                // the work; for example, the seconds and state radio buttons call
                // ChangeBlockOccupation.
                case ShortCutType.MP_OCC_PERCENT:
                    occupationCalcCheckBox.Checked = true;
                    break;
                case ShortCutType.MP_OCC_FREE_SEC:
                    freeSecondsRadioButton.Checked = true;
                    break;
                case ShortCutType.MP_OCC_BUSY_SEC:
                    occupiedSecondsRadioButton.Checked = true;
                    break;
                case ShortCutType.MP_OCC_FREE_STATE:
                    freeStateRadioButton.Checked = true;
                    break;
                case ShortCutType.MP_SELECT_ALL_SPOTS:
                    SelectAllSpots();
                    break;
            }
        }


        /// <summary>
        /// Adds the trailer chosen by planningGrid.TrailerIndex to the selected cells, or to the
        /// active cell alone. It returns early in view-only mode (after a message), when version
        /// index 1 is shown without PLAN_EDIT_BONUS, when no trailer is chosen (negative index),
        /// when the view forbids adding, or when there is no active cell.
        /// </summary>
        private void AddSpot()
        {
            if (viewonlyFlag)
            {
                MessageBox.Show(Resources.Str_ViewMode);
                return;
            }

            if ((showVersions.SelectedIndex == 1) && (!component.CheckPermission(RIGHTS.PLAN_EDIT_BONUS, false)))
            {
                return;
            }

            if (planningGrid.TrailerIndex < 0)
                return;

            if (!mediaGridView.AllowAdd)
                return;

            if (planningGrid.ActiveCell == CellLocation.Empty)
                return;

            int x = 0;
            int y = 0;

            // With a selection, every add is wrapped in Begin/EndBatchModifications. The vertical
            // view and cost are then updated once for the whole batch.
            if (planningGrid.Selection.HasSelection)
            {
                mediaGridView.BeginBatchModifications();
                foreach (var loc in planningGrid.Selection.Cells)
                {
                    x = planningGrid.ColumnMapping[loc.Column];
                    y = planningGrid.RowMapping[loc.Row];

                    mediaGridView.AddTrailer(y, x, planningGrid.TrailerIndex);
                }
                mediaGridView.EndBatchModifications();
                verticalViewGrid.UpdateGrid(mediaGridView);
                UpdateCost();
                return;
            }

            // Single-cell path. AddTrailer takes row first and then column.
            x = planningGrid.ColumnMapping[planningGrid.ActiveCell.Column];
            y = planningGrid.RowMapping[planningGrid.ActiveCell.Row];

            mediaGridView.AddTrailer(y, x, planningGrid.TrailerIndex);
        }

        /// <summary>
        /// Removes all trailers from the selected cells, or from the active cell alone. It uses the
        /// same view-only, trailer-index and active-cell guards as AddSpot, with AllowRemove in
        /// place of AllowAdd. No bonus permission is checked here.
        /// </summary>
        private void RemoveSpot()
        {
            if (viewonlyFlag)
            {
                MessageBox.Show(Resources.Str_ViewMode);
                return;
            }

            if (planningGrid.TrailerIndex < 0)
                return;

            if (!mediaGridView.AllowRemove)
                return;

            if(planningGrid.ActiveCell == CellLocation.Empty)
                return;

            IGridSelection selection = planningGrid.Selection;

            // Multi-cell removal is batched. The cost is recomputed once after
            // EndBatchModifications.
            if (selection != null && selection.HasSelection)
            {
                mediaGridView.BeginBatchModifications();

                foreach (CellLocation loc in selection.Cells)
                {
                    int x = planningGrid.ColumnMapping[loc.Column];
                    int y = planningGrid.RowMapping[loc.Row];

                    mediaGridView.RemoveTrailers(y, x);
                }

                mediaGridView.EndBatchModifications();
                UpdateCost();
                return;
            }

            // Negative active-cell coordinates are rejected before they are used to index the
            // mapping arrays.
            if(planningGrid.ActiveCell.Column<0 || planningGrid.ActiveCell.Row<0)
                return;

            int xpos = planningGrid.ColumnMapping[planningGrid.ActiveCell.Column];
            int ypos = planningGrid.RowMapping[planningGrid.ActiveCell.Row];

            mediaGridView.RemoveTrailers(ypos, xpos);
            UpdateCost();
        }

        /// <summary>
        /// Plays every external inner phonogram of a spot through the callback table. A null spot
        /// is reported through SendMessage. A non-federal spot plays its AvailableLocalSpot, or
        /// itself when that is null.
        /// </summary>
        private void PlayPhonogram(Phonogram ph)
        {
            if (ph == null)
            {
                component.CallbackTable.SendMessage(2, "Spot not exists");
                return;
            }

            Phonogram realphonogram = ph.IsFederalSpot ? ph : (ph.AvailableLocalSpot ?? ph);

            if (realphonogram == null)
            {
                component.CallbackTable.SendMessage(2, "Multilocal spot not exists");
                return;
            }

            // First pass: if any external part is flagged as removed, a warning is shown and
            // nothing plays.
            foreach (var item in realphonogram.InnerPhonograms.Items)
            {
                if(item is ExternalPhonogram)
                {
                    ExternalPhonogram extPhon = (ExternalPhonogram)item;
                    if(extPhon.RemovedFlag)
                    {
                        MessageBox.Show(Resources.Str_PhonogramDeleted, Resources.Str_Warning);
                        return;
                    }
                }
            }

            // Second pass: each part's file path is trimmed and checked on disk, and a null
            // FileName becomes an empty path, which fails the check. The first missing file stops
            // the loop. Parts before it in the list have already been sent to PlayTrailer by then.
            foreach (var item in realphonogram.InnerPhonograms.Items)
            {
                if (item is ExternalPhonogram)
                {
                    ExternalPhonogram extPhon = (ExternalPhonogram)item;
                    if (extPhon != null)
                    {
                        String path = extPhon.FileName != null ? extPhon.FileName.Trim() : String.Empty;
                        if (!System.IO.File.Exists(path))
                        {
                            MessageBox.Show(Resources.Str_SpotNotExist, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        // The form's window handle is passed as an int together with the external
                        // phonogram's Id.
                        component.CallbackTable.PlayTrailer(this.Handle.ToInt32(), extPhon.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves which spot a per-spot action applies to, and then runs it or offers a choice.
        /// Handlers are detached from the previous menu items before the menu is cleared, so old
        /// items hold no reference back to this form. Every item in SpotsContextMenu must be a
        /// ToolStripMenuItem for the foreach cast to succeed.
        /// </summary>
        private void CheckItem(ShortCutType type)
        {
            if (viewonlyFlag)
            {
                MessageBox.Show(Resources.Str_ViewMode);
                return;
            }

            foreach (ToolStripMenuItem item in planningGrid.SpotsContextMenu.Items)
            {
                item.Click -= SpotItem_Click;
            }
            planningGrid.SpotsContextMenu.Items.Clear();

            if (planningGrid.ActiveCell.Column < 0 || planningGrid.ActiveCell.Row < 0 || planningGrid.ActiveCell == CellLocation.Empty)
                return;

            int x = planningGrid.ColumnMapping[planningGrid.ActiveCell.Column];
            int y = planningGrid.RowMapping[planningGrid.ActiveCell.Row];

            GridBlock block = mediaGridView.GetBlock(x, y);

            // Without a block the action ends here, leaving the context menu empty.
            if (block == null)
                return;

            List<PhonogramRelease> phonograms = new List<PhonogramRelease>(mediaGridView.GetPhonogramReleases(block, false));

            ToolStripMenuItem newItem = null;

            // Exactly one release in the cell: the action runs at once on it, with no menu.
            if (phonograms.Count == 1)
            {
                newItem = new ToolStripMenuItem(phonograms[0].PlanIdentifier);
                newItem.Tag = new Pair<ShortCutType, PhonogramRelease>(type, phonograms[0]);

                SpotItem_Click(newItem, EventArgs.Empty);
            }
            else
            {
                IGridSelection selection = planningGrid.Selection;
                List<CellLocation> list = new List<CellLocation>(selection.Cells);
                // With several cells selected, the action runs with a null release. SpotItem_Click
                // then opens the multi-cell dialog for allowed types, and for any other type it
                // stops at its null check. The item text is only a label, the first spot's
                // identifier or an empty string.
                if (list.Count > 1)
                {
                    newItem = new ToolStripMenuItem(phonograms.Count > 0 ? phonograms[0].PlanIdentifier : "");
                    newItem.Tag = new Pair<ShortCutType, PhonogramRelease>(type, null);

                    SpotItem_Click(newItem, EventArgs.Empty);
                }
                else
                {
                    // One cell holding zero or several releases: one menu item is built per
                    // release and the menu is shown. For example, three spots give a three-item
                    // menu, and zero spots give an empty one.
                    foreach (PhonogramRelease release in phonograms)
                    {
                        newItem = new ToolStripMenuItem(release.PlanIdentifier);
                        newItem.Tag = new Pair<ShortCutType, PhonogramRelease>(type, release);

                        newItem.Click += SpotItem_Click;
                        planningGrid.SpotsContextMenu.Items.Add(newItem);
                    }

                    planningGrid.ShowSpotContextMenu();
                }
            }
        }

        /// <summary>
        /// Applies the action stored in the menu item's Tag, a Pair of action type and release.
        /// Nothing happens while the grid is read-only.
        /// </summary>
        void SpotItem_Click(object sender, EventArgs e)
        {
            if (planningGrid.ReadOnly)
                return;

            var menItem = (ToolStripMenuItem)sender;
            if(menItem == null)
                return;

            var pair = (Pair<ShortCutType, PhonogramRelease>)menItem.Tag;

            // Если выделено более одной ячейки показываем окно множественного редактирования
            IGridSelection selection = planningGrid.Selection;
            if (selection != null)
            {
                List<ShortCutType> multiplyAllowed = new List<ShortCutType>()
                {
                    ShortCutType.MP_ADD_BONUS,
                    ShortCutType.MP_REMOVE_BONUS,
                    ShortCutType.MP_RELEASE,
                    ShortCutType.MP_NO_RELEASE,
                    ShortCutType.MP_CLEAR_RELEASE,
                    ShortCutType.MP_FIRST_POS,
                    ShortCutType.MP_SECOND_POS,
                    ShortCutType.MP_THIRD_POS,
                    ShortCutType.MP_LAST_POS,
                    ShortCutType.MP_UNBONDED_PLACEMENT,
                    ShortCutType.MP_CLOCKBOND_PLACEMENT,
                    ShortCutType.MP_ADD_LEFT
                };

                List<CellLocation> list = new List<CellLocation>(selection.Cells);
                // With more than one selected cell and an action from the list, the
                // MultiplySpotOperations dialog handles every selected spot reference, and this
                // method returns. Actions outside the list, such as MP_PLAY_SPOTS, fall through to
                // the active cell.
                if ((list.Count > 1) && multiplyAllowed.Contains(pair.First))
                {
                    MultiplySpotOperations fAltSpots = new MultiplySpotOperations(pair.First, mediaGridView, GetSelectedSpotsReferences());
                    fAltSpots.ShowDialog();
                    return;
                }
            }

            int x = planningGrid.ColumnMapping[this.planningGrid.ActiveCell.Column];
            int y = planningGrid.RowMapping[this.planningGrid.ActiveCell.Row];

            // A null release, as CheckItem passes for multi-cell selections, stops here.
            if(pair.Second == null)
                return;

            switch(pair.First)
            {
                case ShortCutType.MP_PLAY_SPOTS:
                    PlayPhonogram(pair.Second.Phonogram);
                    break;
                case ShortCutType.MP_ADD_LEFT:
                    int showVersionIndex = showVersions.SelectedIndex == 2 ? 1 : showVersions.SelectedIndex; //временное решение по хакерскому выводу кнопки Статистика
                    // Removes this one phonogram from the active cell, using the adjusted version
                    // index.
                    mediaGridView.RemoveTrailer(y, x, pair.Second.Phonogram, showVersionIndex);
                    break;
                case ShortCutType.MP_RELEASE:
                    // The plan number (cast to int) and the reference item number pick out the
                    // single spot whose released state becomes true, false or null (cleared) in
                    // these three cases.
                    mediaGridView.SetPhonogramReleased(y, x, (int)pair.Second.PlanNumber, true, pair.Second.ReferenceItemNumber);
                    break;
                case ShortCutType.MP_NO_RELEASE:
                    mediaGridView.SetPhonogramReleased(y, x, (int)pair.Second.PlanNumber, false, pair.Second.ReferenceItemNumber);
                    break;
                case ShortCutType.MP_CLEAR_RELEASE:
                    mediaGridView.SetPhonogramReleased(y, x, (int)pair.Second.PlanNumber,null , pair.Second.ReferenceItemNumber);
                    break;
                case ShortCutType.MP_ADD_BONUS:
                    // Sets the spot's bonus flag on or off in the active cell.
                    mediaGridView.SetSpotBonusState(y, x , pair.Second, true, true);
                    break;
                case ShortCutType.MP_REMOVE_BONUS:
                    mediaGridView.SetSpotBonusState(y, x, pair.Second, false, true);
                    break;
                case ShortCutType.MP_CLOCKBOND_PLACEMENT:
                    // The placement cases differ only in the TrailerPlacementMethod value applied
                    // to the chosen spot.
                    mediaGridView.SetSpotPlacement(y, x, pair.Second, TrailerPlacementMethod.ClockBound, true);
                    break;
                case ShortCutType.MP_UNBONDED_PLACEMENT:
                    mediaGridView.SetSpotPlacement(y, x, pair.Second, TrailerPlacementMethod.Unbound, true);
                    break;
                case ShortCutType.MP_FIRST_POS:
                    mediaGridView.SetSpotPlacement(y, x, pair.Second, TrailerPlacementMethod.FirstInBlock, true);
                    break;
                case ShortCutType.MP_SECOND_POS:
                    mediaGridView.SetSpotPlacement(y, x, pair.Second, TrailerPlacementMethod.SecondInBlock, true);
                    break;
                case ShortCutType.MP_THIRD_POS:
                    mediaGridView.SetSpotPlacement(y, x, pair.Second, TrailerPlacementMethod.ThirdInBlock, true);
                    break;
                case ShortCutType.MP_LAST_POS:
                    mediaGridView.SetSpotPlacement(y, x, pair.Second, TrailerPlacementMethod.LastInBlock, true);
                    break;
            }
        }

        private void planningGrid_ShowingSpotContextMenu(object sender, EventArgs e)
        {

        }
        #endregion
    }
}
