/*
 * Configures the media plan editor's planning grid and runs the plan's status workflow, its scroll
 * and filter buttons, version selection and closing. RefreshGridColors copies colours, mouse
 * bindings and trailer styles from component.Settings into planningGrid, and Settings_Changed
 * calls it again whenever the settings change. InitStatuses creates one progress button per status
 * in statusButtons, and SetAllowedStatuses enables those buttons from the plan's status and the
 * user's rights. statusButton_Click finds a clicked button's status through GetStatus, asks for
 * confirmation and applies the change, then moves the Passed marks with SwitchStatus. Close(true)
 * saves and can keep the form open, while Close(false) restores initialStatus before the
 * FormClosing handler rejects grid edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;

using MediaPlanner.Properties;

using Resources = MediaPlanner.Properties.Resources;
using MediaPlanner.ObjectModel;
using Solrovan.Sys;
using storm.controls.planningGrid;
using System.Drawing.Imaging;
using System.Collections;
using System.Drawing.Printing;
using storm.controls;

namespace MediaPlanner.Forms
{
    public partial class MediaPlanForm : Form, IMediaPlanEditor, IEditForm
    {
        /// <summary>
        /// Pushes the current settings into planningGrid: cell colours, version colours, drag and
        /// click bindings, and the trailer styles for each release state. Settings_Changed calls
        /// this too, so changes to the settings reach a grid that is already open.
        /// </summary>
        private void RefreshGridColors()
        {
            planningGrid.FullCellColor = component.Settings.FullCellColor;
            planningGrid.FullCellOutlineColor = component.Settings.FullCellOutlineColor;
            planningGrid.EmptyCellColor = component.Settings.EmptyCellColor;
            planningGrid.PartialCellColor = component.Settings.PartialCellColor;
            planningGrid.DisabledCellColor = component.Settings.DisabledCellColor;
            planningGrid.ConflictColor = component.Settings.ConflictColor;
            planningGrid.CommaColor = component.Settings.CommaColor;
            planningGrid.WeekendCellColor = component.Settings.WeekendCellColor;
            planningGrid.ClosedDayCellColor = component.Settings.ClosedDayCellColor;
            // These four colours mark a cell's position inside an occupied block: first, second,
            // third and last.
            planningGrid.FirstOccupiedColor = component.Settings.FirstInBlockCellColor;
            planningGrid.SecondOccupiedColor = component.Settings.SecondInBlockCellColor;
            planningGrid.ThirdOccupiedColor = component.Settings.ThirdInBlockkCellColor;
            planningGrid.LastOccupiedColor = component.Settings.LastInBlockCellColor;

            planningGrid.SetVersionColor(MediaGridView.ManagerVersion, component.Settings.ManagerVersionColor);
            planningGrid.SetVersionColor(MediaGridView.TrafficManagerVersion,
                                     component.Settings.TrafficManagerVersionColor);

            // Each settings entry can hold several button configurations, and GetBindings turns
            // each one into its own binding. Entries with no configurations add nothing.
            List<MouseActionBinding> actionBindings = new List<MouseActionBinding>();
            actionBindings.AddRange(GetBindings(BaseGridMouseActions.NewSelection, component.Settings.NewSelectionButtons));
            actionBindings.AddRange(GetBindings(BaseGridMouseActions.AddSelection, component.Settings.AddSelectionButtons));
            actionBindings.AddRange(GetBindings(BaseGridMouseActions.BeginDragDrop, component.Settings.BeginDragDropButtons));

            // The bindings go to the grid as one array, which holds the selection, add-selection
            // and drag bindings together.
            planningGrid.SetMouseActionBindings(actionBindings.ToArray());

            List<ClickActionBinding> clickBindings = new List<ClickActionBinding>();
            clickBindings.AddRange(GetBindings(BaseGridClickActions.ShowContextMenu, component.Settings.ContextMenuButtons));
            clickBindings.AddRange(GetBindings(PlanningGridClickActions.AddTrailer, component.Settings.AddTrailerButtons));
            clickBindings.AddRange(GetBindings(SpecialClickActions.SetReleasedPhonograms, component.Settings.SetPhonogramReleasedClick));
            clickBindings.AddRange(GetBindings(SpecialClickActions.SetNotReleasedPhonograms, component.Settings.SetPhonogramNotReleasedClick));

            planningGrid.SetClickActionBindings(clickBindings.ToArray());

            clickBindings = new List<ClickActionBinding>();

            clickBindings.AddRange(GetBindings(BaseGridClickActions.ShowContextMenu, component.Settings.ContextMenuButtons));
            clickBindings.AddRange(GetBindings(SpecialClickActions.SetReleasedPhonograms, component.Settings.SetPhonogramReleasedClick));
            clickBindings.AddRange(GetBindings(SpecialClickActions.SetNotReleasedPhonograms, component.Settings.SetPhonogramNotReleasedClick));

            // Trailer styles are keyed by release state, so the grid can draw a trailer according
            // to whether it is released, not released, a bonus release, and so on.
            planningGrid.TrailerStyles[PlanningGridStyleSettings.DefaultStyle] = component.Settings.DefaultTrailerStyle;
            planningGrid.TrailerStyles[PlanningGridStyleSettings.NotReleased] = component.Settings.NotReleasedTrailerStyle;
            planningGrid.TrailerStyles[PlanningGridStyleSettings.ReleasedNotOnAir] = component.Settings.ReleasedTrailerStyle;
            planningGrid.TrailerStyles[PlanningGridStyleSettings.BonusRelease] = component.Settings.BonusReleaseStyle;
            planningGrid.TrailerStyles[PlanningGridStyleSettings.MediaPlanSpotsInTimeState] =
                component.Settings.MediaPlanSpotsInTimeStateStyle;
        }

        /// <summary>
        /// A lazy iterator: it runs only when AddRange enumerates it, and it yields one binding per
        /// configuration. The Shift and Ctrl flags become separate Keys arguments (Keys.Shift or
        /// Keys.Control, otherwise Keys.None), and Rows and Columns are copied onto the binding
        /// unchanged.
        /// </summary>
        private IEnumerable<MouseActionBinding> GetBindings(MouseAction action,
                                                            IEnumerable<MouseButtonInfo> buttons)
        {
            foreach (MouseButtonInfo button in buttons)
            {
                bool shift = button.ShiftKey;
                bool ctrl = button.CtrlKey;

                yield return
                    new MouseActionBinding(action, button.Button, shift ? Keys.Shift : Keys.None, ctrl ? Keys.Control : Keys.None)
                        {
                            Rows = button.Rows,
                            Columns = button.Columns
                        };
            }
        }

        /// <summary>
        /// Same as the mouse-action overload, except that it builds click bindings and uses the
        /// configuration's ClickKind in place of a button.
        /// </summary>
        private IEnumerable<ClickActionBinding> GetBindings(ClickAction action,
                                                            IEnumerable<MouseClickInfo> buttons)
        {
            foreach (MouseClickInfo button in buttons)
            {
                bool shift = button.ShiftKey;
                bool ctrl = button.CtrlKey;

                yield return
                    new ClickActionBinding(action, button.ClickKind, shift ? Keys.Shift : Keys.None, ctrl ? Keys.Control : Keys.None)
                        {
                            Rows = button.Rows,
                            Columns = button.Columns
                        };
            }
        }

        /// <summary>
        /// Cancelling goes through Close(false), which restores the initial status and clears the
        /// cached plan before the form closes.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close(false);
        }

        /// <summary>
        /// Any close that does not end with DialogResult.OK rejects the grid edits and reloads the
        /// plan's owners from the database. Close(true) sets OK before it closes, so a successful
        /// save skips this step. The grid view may not exist yet, hence the null check.
        /// </summary>
        private void MediaPlanForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                if (mediaGridView != null)
                {
                    mediaGridView.RejectChanges();
                }
                MediaPlan.PrepareOwnersFromDb();
            }
        }

        /// <summary>
        /// Moves the active cell up one row and keeps its column; for example, row 3 becomes row 2.
        /// At row 0, or with a negative row, nothing happens.
        /// </summary>
        private void scrollUpButton_Click(object sender, EventArgs e)
        {
            if (planningGrid.ActiveCell.Row > 0)
            {
                planningGrid.ActiveCell =
                    new CellLocation(planningGrid.ActiveCell.Row - 1, planningGrid.ActiveCell.Column);
            }
        }

        /// <summary>
        /// Jumps to row 0 in the same column. Nothing happens when the active row is already 0 or
        /// negative.
        /// </summary>
        private void scrollTopButton_Click(object sender, EventArgs e)
        {
            if (planningGrid.ActiveCell.Row > 0)
            {
                planningGrid.ActiveCell =
                    new CellLocation(0, planningGrid.ActiveCell.Column);
            }
        }

        private void scrollDownButton_Click(object sender, EventArgs e)
        {
            // The last valid row comes from the visible row count: 10 visible rows give maxRow 9,
            // so row 9 stays where it is. With no visible rows maxRow is -1, and the condition
            // below is never true.
            int maxRow = mediaGridView.GetVisibleRowsCount() - 1;
            if (planningGrid.ActiveCell.Row < maxRow && planningGrid.ActiveCell.Row >= 0)
            {
                planningGrid.ActiveCell =
                    new CellLocation(planningGrid.ActiveCell.Row + 1, planningGrid.ActiveCell.Column);
            }
        }

        /// <summary>
        /// Jumps straight to the last visible row, under the same bounds as scrolling down one row,
        /// so a negative active row (no active cell) is left alone.
        /// </summary>
        private void scrollBottomButton_Click(object sender, EventArgs e)
        {
            int maxRow = mediaGridView.GetVisibleRowsCount() - 1;
            if (planningGrid.ActiveCell.Row < maxRow && planningGrid.ActiveCell.Row >= 0)
            {
                planningGrid.ActiveCell =
                    new CellLocation(maxRow, planningGrid.ActiveCell.Column);
            }
        }

        /// <summary>
        /// Creates one progress button per status and adds them to progressControl in the order
        /// statusButtons.Values yields them. In simplified state-check mode there are no Reserved
        /// and Approved entries, so any code that looks them up must check the same setting.
        /// </summary>
        private void InitStatuses()
        {
            statusButtons.Add(MediaPlanStatus.None, progressControl.CreateButton());
            statusButtons.Add(MediaPlanStatus.Agreed, progressControl.CreateButton());
            if (!component.Settings.SimplifiedMediaPlanStateCheck)
            {
                statusButtons.Add(MediaPlanStatus.Reserved, progressControl.CreateButton());
                statusButtons.Add(MediaPlanStatus.Approved, progressControl.CreateButton());
                statusButtons[MediaPlanStatus.Approved].Text = Resources.Str_MediaPlanApprovedStatus;
                statusButtons[MediaPlanStatus.Reserved].Text = Resources.Str_MediaPlanReservedStatus;
            }
            statusButtons.Add(MediaPlanStatus.ToAir, progressControl.CreateButton());
            statusButtons.Add(MediaPlanStatus.Closed, progressControl.CreateButton());
            statusButtons.Add(MediaPlanStatus.Blocked, progressControl.CreateButton());

            statusButtons[MediaPlanStatus.None].Text = Resources.Str_MediaPlanNoneStatus;
            statusButtons[MediaPlanStatus.Agreed].Text = Resources.Str_MediaPlanAgreedStatus;
            statusButtons[MediaPlanStatus.ToAir].Text = Resources.Str_MediaPlanToAirStatus;
            statusButtons[MediaPlanStatus.Closed].Text = Resources.Str_MediaPlanClosedStatus;
            statusButtons[MediaPlanStatus.Blocked].Text = Resources.Str_MediaPlanBlockedStatus;

            // Only the button for the status the plan opened with starts out as Passed. From then
            // on, SwitchStatus flips the marks as the status changes.
            statusButtons[initialStatus].Status = ProgressStatus.Passed;

            foreach (IProgressButton btn in statusButtons.Values)
            {
                // All buttons share one handler, which uses GetStatus to find which status was
                // clicked.
                btn.Click += statusButton_Click;

                progressControl.Buttons.Add(btn);
            }
        }

        /// <summary>
        /// Enables only the statuses the plan may move to from mediaPlan.Status, each gated by its
        /// own right on top of MediaPlanChangeState. For example, from ToAir a user with the Block
        /// and Close rights gets Blocked and Closed. Approved is also enabled there outside
        /// simplified mode with the Approve right, and Agreed only in simplified mode.
        /// </summary>
        private void SetAllowedStatuses()
        {
            if (component.CheckPermission(RIGHTS.MediaPlanChangeState))
            {
                statusButtons[MediaPlanStatus.None].Enabled = mediaPlan.Status == MediaPlanStatus.Agreed;
                statusButtons[MediaPlanStatus.Agreed].Enabled = mediaPlan.Status == MediaPlanStatus.None ||
                                                                mediaPlan.Status == MediaPlanStatus.Approved ||
                                                                mediaPlan.Status == MediaPlanStatus.Reserved ||
                                                                (mediaPlan.Status == MediaPlanStatus.ToAir && component.Settings.SimplifiedMediaPlanStateCheck);
                // These keys exist only outside simplified mode, matching what InitStatuses
                // created.
                if (!component.Settings.SimplifiedMediaPlanStateCheck)
                {
                    statusButtons[MediaPlanStatus.Reserved].Enabled = (mediaPlan.Status == MediaPlanStatus.Agreed ||
                                                                       mediaPlan.Status == MediaPlanStatus.Approved)
                                                                      && component.CheckPermission(RIGHTS.MediaPlanReserve);
                    statusButtons[MediaPlanStatus.Approved].Enabled = (mediaPlan.Status == MediaPlanStatus.Agreed ||
                                                                       mediaPlan.Status == MediaPlanStatus.Reserved ||
                                                                       mediaPlan.Status == MediaPlanStatus.ToAir)
                                                                      && component.CheckPermission(RIGHTS.MediaPlanApprove);
                }
                // Because && binds tighter than ||, Agreed counts as a source only in simplified
                // mode. The whole group of source statuses still requires the OnAir right.
                statusButtons[MediaPlanStatus.ToAir].Enabled = (mediaPlan.Status == MediaPlanStatus.Agreed && component.Settings.SimplifiedMediaPlanStateCheck ||
                    mediaPlan.Status == MediaPlanStatus.Approved ||
                                                  mediaPlan.Status == MediaPlanStatus.Closed ||
                                                  mediaPlan.Status == MediaPlanStatus.Blocked) &&
                                                 component.CheckPermission(RIGHTS.MediaPlanOnAir);
                statusButtons[MediaPlanStatus.Closed].Enabled = (mediaPlan.Status == MediaPlanStatus.Blocked ||
                                                                 mediaPlan.Status == MediaPlanStatus.ToAir) &&
                                                                component.CheckPermission(RIGHTS.MediaPlanClose);
                statusButtons[MediaPlanStatus.Blocked].Enabled = mediaPlan.Status == MediaPlanStatus.ToAir &&
                                                                 component.CheckPermission(RIGHTS.MediaPlanBlock);
            }
            else
            {
                // Without the change-state right, every button is disabled. The line after the
                // loop re-enables only the current status.
                foreach (IProgressButton btn in statusButtons.Values)
                {
                    btn.Enabled = false;
                }
            }
            // The current status's button stays enabled whatever the rights are.
            statusButtons[mediaPlan.Status].Enabled = true;
        }

        /// <summary>
        /// Handles a status change in this order: confirm, for Reserved ask for a reservation term,
        /// set the new status on the plan, check spots if needed, apply the change, then move the
        /// Passed marks.
        /// </summary>
        private void statusButton_Click(object sender, EventArgs e)
        {
            var button = (IProgressButton) sender;
            var newStatus = GetStatus(button);

            if (newStatus == initialStatus && currentStatus == newStatus)
            {
                return;
            }

            // AskStatus also returns false without prompting when the clicked status equals
            // currentStatus, so clicking the current status never changes anything.
            if (!AskStatus(currentStatus, newStatus))
            {
                return;
            }
            // A reservation needs a term from the dialog. Cancelling that dialog aborts the change
            // before the plan is touched. On OK, the term, the start time and the status being
            // left are recorded.
            if (newStatus == MediaPlanStatus.Reserved)
            {
                var reservation = new Reservation();
                if (DialogResult.OK != reservation.ShowDialog())
                {
                    return;
                }
                mediaPlan.ReservTerm = reservation.ReservationTerm;
                mediaPlan.ReservDateFrom = DateTime.Now;
                mediaPlan.PrevStatus = currentStatus;
            }
            mediaPlan.Status = newStatus == currentStatus ? initialStatus : newStatus;

            // These comparisons depend on the declared order of MediaPlanStatus values. Spots are
            // checked only when leaving a status below Reserved.
            if (currentStatus < MediaPlanStatus.Reserved)
            {
                CheckSpotsByStatus();
            }

            // The status is captured before ApplyNewStatus runs, because the comparison further
            // down reads currentStatus as it stands after that call.
            MediaPlanStatus prevStatus = currentStatus;
            // If applying fails, the plan's status goes back to currentStatus and the button marks
            // are left as they were.
            if (!ApplyNewStatus())
            {
                mediaPlan.Status = currentStatus;
                return;
            }

            // Flips the clicked button and the previous one. For example, with Agreed marked
            // Passed, clicking ToAir leaves ToAir Passed and Agreed None.
            SwitchStatus(button);
            SwitchStatus(statusButtons[prevStatus]);

            // When the plan moves from above Reserved down below Approved, the spot counts are
            // recomputed from the grid.
            if (prevStatus > MediaPlanStatus.Reserved && currentStatus < MediaPlanStatus.Approved)
            {
                UpdateSpotsCount();
            }
        }

        /// <summary>
        /// Recomputes each phonogram's SpotsCount from the grid view, then invalidates trailersGrid
        /// so the new counts are drawn.
        /// </summary>
        private void UpdateSpotsCount()
        {
            foreach (Phonogram phonogram in phonograms)
            {
                phonogram.SpotsCount = mediaGridView.GetSpotsCount(phonogram);
            }
            trailersGrid.Invalidate();
        }

        /// <summary>
        /// Returns true only when the user answers Yes. No is the default button, so pressing Enter
        /// declines. The button's text, in lower case, is quoted after the confirmation text.
        /// </summary>
        private bool AskStatus(MediaPlanStatus currentStatus, MediaPlanStatus newStatus)
        {
            if (currentStatus == newStatus)
            {
                return false;
            }
            return MessageBox.Show(
                string.Format(Resources.Str_StatusChangeConfirmation + " \"{0}\"?", statusButtons[newStatus].Text.ToLower()),
                Resources.Str_Confirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        /// <summary>
        /// Toggles a button between None and Passed. Any other status, and a null button, are left
        /// unchanged.
        /// </summary>
        private static void SwitchStatus(IProgressButton button)
        {
            if (button == null)
            {
                return;
            }
            switch (button.Status)
            {
                case ProgressStatus.None:
                    button.Status = ProgressStatus.Passed;
                    break;
                case ProgressStatus.Passed:
                    button.Status = ProgressStatus.None;
                    break;
            }
        }

        private MediaPlanStatus GetCurrentStatus()
        {
            return currentStatus;
        }

        /// <summary>
        /// Finds the status by comparing the button references one by one, and falls back to None
        /// when no entry matches.
        /// </summary>
        private MediaPlanStatus GetStatus(IProgressButton button)
        {
            foreach (MediaPlanStatus status in statusButtons.Keys)
            {
                if (statusButtons[status] == button)
                {
                    return status;
                }
            }
            return MediaPlanStatus.None;
        }

        /// <summary>
        /// Paints the cell in the conflict colour when any external phonogram of the row's bound
        /// phonogram is flagged as removed. Rows past the end, unbound rows, and phonograms with no
        /// inner phonograms are left with their default style.
        /// </summary>
        private void trailersGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var grid = (DataGridView)sender;

            if (grid.Rows.Count <= e.RowIndex)
            {
                return;
            }
            var currentPhonogram = (Phonogram)grid.Rows[e.RowIndex].DataBoundItem;
            if (currentPhonogram == null)
            {
                return;
            }
            if (currentPhonogram.InnerPhonograms == null)
            {
                return;
            }
            if (currentPhonogram.InnerPhonograms.Count == 0)
            {
                return;
            }
            foreach (ExternalPhonogram externalPhonogram in currentPhonogram.GetExternalPhomograms())
            {
                if (externalPhonogram.RemovedFlag)
                {
                    e.CellStyle.BackColor = component.Settings.ConflictColor;
                    // One removed entry is enough to paint the cell, so the loop stops at the
                    // first one.
                    break;
                }
            }
        }

        public decimal GetBlockCost(GridBlock block)
        {
            return pureTariffication.GetBlockCost(block, false);
        }

        /// <summary>
        /// Switching currency discards the grids cached by both tariffication objects, then starts
        /// costTimer so the costs are recomputed when it fires.
        /// </summary>
        private void currencyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (tariffication != null)
            {
                tariffication.DiscardGrid();
                pureTariffication.DiscardGrid();
            }
            costTimer.Start();
        }

        private void OnVerticalViewGridAddTrailer(object sender, EventArgs e)
        {
            AddSpot();
        }

        /// <summary>
        /// Selection 0 edits the manager version; any other selection edits the traffic manager
        /// version. The range works out as follows: index 0 gives (Manager, Manager), index 1 gives
        /// (TrafficManager, TrafficManager), and any other index gives (Manager, TrafficManager).
        /// </summary>
        private void ApplyVersion()
        {
            if (mediaGridView == null)
            {
                return;
            }

            mediaGridView.CurrentVersion = showVersions.SelectedIndex == 0
                                      ? MediaGridView.ManagerVersion
                                      : MediaGridView.TrafficManagerVersion;
            mediaGridView.SetVersionRange(
                showVersions.SelectedIndex == 1
                    ? MediaGridView.TrafficManagerVersion
                    : MediaGridView.ManagerVersion,
                showVersions.SelectedIndex == 0
                    ? MediaGridView.ManagerVersion
                    : MediaGridView.TrafficManagerVersion);

            // The grid is read-only in four cases: the manager version is shown in the version
            // panel; the traffic version is shown without the traffic-change right; the panel is
            // hidden and the user lacks the owner-change right (if they are an owner) or the
            // manager-change right (if not); or the plan opened as Closed or Blocked.
            mediaGridView.ReadOnly = (versionSelectionPanel.Visible && showVersions.SelectedIndex == MediaGridView.ManagerVersion) ||
                (versionSelectionPanel.Visible && showVersions.SelectedIndex == MediaGridView.TrafficManagerVersion && !component.CheckPermission(RIGHTS.MediaPlanTrafficChange)) ||
                (!versionSelectionPanel.Visible && !component.CheckPermission(mediaPlan.ContainsOwner(component.GetCurrentUser().Id) ? RIGHTS.MediaPlanOwnerChange : RIGHTS.MediaPlanManagerChange)) ||
                initialStatus == MediaPlanStatus.Closed || initialStatus == MediaPlanStatus.Blocked;
        }

        private void showVersions_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ApplyVersion();
        }

        /// <summary>
        /// Each block-type toggle sets its filter under an hourglass cursor, then clears the
        /// selection, because the visible cells change and the selected locations would point at
        /// the wrong cells. Last, it rebuilds the vertical view from the filtered grid view.
        /// </summary>
        private void advertisingBlocksBtn_Click(object sender, EventArgs e)
        {
            if (mediaGridView == null)
            {
                return;
            }
            using (new HourGlassCursor())
            {
                mediaGridView.Filters[GridBlockType.Advertisement] = advertisingBlocksBtn.Checked;
            }

            planningGrid.Selection.Clear();
            verticalViewGrid.UpdateGrid(mediaGridView);
        }

        /// <summary>
        /// Same steps as the advertising toggle, applied to show blocks.
        /// </summary>
        private void showBlocksBtn_Click(object sender, EventArgs e)
        {
            if (mediaGridView == null)
            {
                return;
            }
            using (new HourGlassCursor())
            {
                mediaGridView.Filters[GridBlockType.Show] = showBlocksBtn.Checked;
            }

            planningGrid.Selection.Clear();
            verticalViewGrid.UpdateGrid(mediaGridView);
        }

        /// <summary>
        /// Same steps, applied to news blocks.
        /// </summary>
        private void newsBlocksBtn_Click(object sender, EventArgs e)
        {
            if (mediaGridView == null)
            {
                return;
            }
            using (new HourGlassCursor())
            {
                mediaGridView.Filters[GridBlockType.News] = newsBlocksBtn.Checked;
            }

            planningGrid.Selection.Clear();
            verticalViewGrid.UpdateGrid(mediaGridView);
        }

        /// <summary>
        /// Same steps, applied to music blocks.
        /// </summary>
        private void musicBlocksBtn_Click(object sender, EventArgs e)
        {
            if (mediaGridView == null)
            {
                return;
            }
            using (new HourGlassCursor())
            {
                mediaGridView.Filters[GridBlockType.Music] = musicBlocksBtn.Checked;
            }

            planningGrid.Selection.Clear();
            verticalViewGrid.UpdateGrid(mediaGridView);
        }

        /// <summary>
        /// Same steps, applied to blocks that have no type.
        /// </summary>
        private void untypedBlocksBtn_Click(object sender, EventArgs e)
        {
            if (mediaGridView == null)
            {
                return;
            }
            using (new HourGlassCursor())
            {
                mediaGridView.Filters[GridBlockType.Undefined] = untypedBlocksBtn.Checked;
            }

            planningGrid.Selection.Clear();
            verticalViewGrid.UpdateGrid(mediaGridView);
        }

        /// <summary>
        /// Hides or shows grid rows that contain no blocks, then clears the selection and refreshes
        /// the vertical view as the block toggles do.
        /// </summary>
        private void onlyFilledRowsBtn_Click(object sender, EventArgs e)
        {
            if (mediaGridView == null)
            {
                return;
            }
            using (new HourGlassCursor())
            {
                mediaGridView.Filters.HideEmptyRows = onlyFilledRowsBtn.Checked;
            }

            planningGrid.Selection.Clear();
            verticalViewGrid.UpdateGrid(mediaGridView);
        }

        /// <summary>
        /// The column counterpart: hides or shows grid columns that contain no blocks.
        /// </summary>
        private void onlyFilledColumnsBtn_Click(object sender, EventArgs e)
        {
            if (mediaGridView == null)
            {
                return;
            }
            using (new HourGlassCursor())
            {
                mediaGridView.Filters.HideEmptyColumns = onlyFilledColumnsBtn.Checked;
            }

            planningGrid.Selection.Clear();
            verticalViewGrid.UpdateGrid(mediaGridView);
        }

        /// <summary>
        /// The scroll bar's new value becomes the active row, but only while there is an active
        /// column (Column &gt;= 0).
        /// </summary>
        private void detailsScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            if (planningGrid.ActiveCell.Column >= 0)
            {
                planningGrid.ActiveCell = new CellLocation(e.NewValue, planningGrid.ActiveCell.Column);
            }
        }

        /// <summary>
        /// Settings changes are applied to the open grid right away, and conflicts are recomputed
        /// against them.
        /// </summary>
        private void Settings_Changed(object sender, EventArgs e)
        {
            RefreshGridColors();
            RefreshConflicts();
        }

        /// <summary>
        /// Returns false when the form stays open and true once it has closed. Saving reloads the
        /// grid and reapplies the version, so the read-only state matches the saved plan. A failed
        /// save does the same reload, and the user keeps editing.
        /// </summary>
        public bool Close(bool saveData)
        {
            if (saveData)
            {
                if (TrySaveData())
                {
                    mediaGridView.MediaGrid.ResetCache();
                    component.UpdateMediaPlanGrid();
                    ApplyVersion();
                    // When CheckQuestionSpots returns true, the form stays open after a successful
                    // save, and DialogResult is not set.
                    if (CheckQuestionSpots())
                    {
                        return false;
                    }
                    
                    // Setting OK before base.Close lets FormClosing skip rejecting the changes
                    // that were just saved.
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    component.UpdateMediaPlanGrid();
                    ApplyVersion();
                    return false;
                }
            }
            else
            {
                // Discarding changes to a multi-local plan replaces its schedule with a new
                // Schedule(-1). The plan also gets its opening status back, and the cached copy is
                // cleared.
                if (mediaPlan.PlanType == MediaPlanType.MultiLocal)
                {
                    mediaPlan.Schedule = new Schedule(-1);
                }
                MediaPlan.Status = initialStatus;
                component.DataAccessor.ClearMediaPlanCache(MediaPlan.Id);
                DialogResult = DialogResult.Cancel;
            }
            // The profile is saved on both the save and the discard path, before the form actually
            // closes.
            SaveProfile();
            base.Close();

            // isFormClosed is set only after base.Close has returned.
            isFormClosed = true;
            return true;
        }
    }
}
