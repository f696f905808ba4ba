/*
 * Handles the spot editing, clipboard, save-merge, tooltip, conflict-list and keyboard behaviour
 * of the advertising schedule form. Most actions turn the current grid selection into a (column,
 * row) pair with GetSelectedGridBlock, resolve it to a GridBlock, change spots through
 * advertisingGridView, and then redraw only the affected vertical row and horizontal cell. Edited
 * spots of each media plan live in MediaplanSpots, keyed by plan id, which is read by paste and
 * rebuilt by MergeChanges. The tooltip code shares TooltipTimer and VerticalGrid.ToolTip.Tag to
 * remember which spot is on screen. The conflict code fills ConflictsList, and its item image keys
 * must match the keys registered in SetImageCollectionForListView.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using storm.controls;
using storm.controls.planningGrid;
using SourceGrid;
using Position = SourceGrid.Position;
using MediaPlanner.ObjectModel;
using MediaPlanner.ObjectModel.GridCells;
using MediaPlanner.Properties;
using Resources = MediaPlanner.Properties.Resources;
using MediaPlanner;
using SourceGrid.Cells;
using MediaPlanner.Utilities;
using Wintellect.PowerCollections;
using GridCells = MediaPlanner.ObjectModel.GridCells;

namespace MediaPlanner.Forms
{
    public partial class AdvertisingScheduleForm : Form, IAdvertisingScheduleEditor
    {
        #region Actions.

        /// <summary>
        /// Removes every spot of the selected media plan from the block selected in the given grid.
        /// It does nothing when there is no block or plan, or when the plan is MultiLocal. It shows
        /// a warning and stops when the block's day is closed. It redraws only when the removal
        /// reports success.
        /// </summary>
        private void RemoveSpots(Grid grid)
        {
            Pair<int, int> selectedGridBlockValue = GetSelectedGridBlock(grid);
            GridBlock gridBlock = GetGridBlock(selectedGridBlockValue);
            if (gridBlock == null) return;
            if (advertisingGridView.IsDayClosed(gridBlock))
            {
                MessageBox.Show(Resources.Str_CanNotRemoveSpotFromClosedDay, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            MediaPlan mediaPlan = GetSelectedMediaPlan();
            if (mediaPlan == null) return;
            if (mediaPlan.PlanType == MediaPlanType.MultiLocal) return;
            if (RemoveSpots(mediaPlan, gridBlock))
            {
                // The pair holds (column, row), so Second is the row index, which is redrawn in
                // the vertical grid and, together with First, locates the horizontal cell.
                RedrawVerticalGridRows(new List<int>(new int[] {selectedGridBlockValue.Second}));
                RedrawHorizontalCell(selectedGridBlockValue.First, selectedGridBlockValue.Second);
            }
        }

        /// <summary>
        /// Removes one matching spot per call and then calls itself again, so the scan always
        /// restarts on a fresh enumeration and never resumes after a removal. A block holding three
        /// spots of the plan gives four nested calls: three removals, then a scan that finds none
        /// and returns true. The method returns false as soon as the plan is locked or RemoveSpot
        /// fails.
        /// </summary>
        private bool RemoveSpots(MediaPlan mediaPlan, GridBlock block)
        {
            // The lock is checked again at every recursion level, so a lock taken partway through
            // stops further removals.
            if (IsObjectLocked(mediaPlan.Id)) return false;
            foreach (ReferenceSet<Phonogram>.ReferenceItem spot in block.Phonograms)
            {
                if (spot.Value.MediaPlan == mediaPlan)
                {
                    // A failed removal ends the recursion with false, leaving any remaining spots
                    // of the plan in the block.
                    return advertisingGridView.RemoveSpot(block, spot) ? RemoveSpots(mediaPlan, block) : false;
                }
            }
            return true;
        }

        private void ChangeAtSelection()
        {
        }

        /// <summary>
        /// Applies a shortcut action to one spot of the selected media plan in the selected
        /// horizontal block. With exactly one matching spot the action runs at once. Otherwise a
        /// small context menu lists the candidates by plan identifier, and the chosen item runs the
        /// action through SpotItem_Click.
        /// </summary>
        private void CheckItem(ShortCutType type)
        {
            MediaPlan mediaPlan = GetSelectedMediaPlan();
            if (mediaPlan == null) return;

            // Handlers are detached before the items are cleared, so menu items from the previous
            // call keep no subscription to SpotItem_Click.
            foreach (ToolStripMenuItem item in HorizontalGridSmallContextMenu.Items)
            {
                item.Click -= new EventHandler(SpotItem_Click);
            }
            HorizontalGridSmallContextMenu.Items.Clear();

            Pair<int, int> selectedGridBlockValue = GetSelectedGridBlock(HorizontalGrid);
            GridBlock gridBlock = GetGridBlock(selectedGridBlockValue);
            if (gridBlock == null) return;
            // Only spots belonging to the selected media plan are candidates; spots of other plans
            // in the same block are ignored.
            List<ReferenceSet<Phonogram>.ReferenceItem> actualSpotList = new List<ReferenceSet<Phonogram>.ReferenceItem>();
            foreach (ReferenceSet<Phonogram>.ReferenceItem spot in gridBlock.Phonograms)
            {
                if (spot.Value.MediaPlan == mediaPlan)
                {
                    actualSpotList.Add(spot);
                }
            }
            if (actualSpotList.Count == 1)
            {
                // This item is never added to the menu and only carries the (action, spot) Tag
                // that SpotItem_Click reads, so direct and menu-driven calls share one code path.
                ToolStripMenuItem item = new ToolStripMenuItem(actualSpotList[0].Value.PlanIdentifier);
                item.Tag = new Pair<ShortCutType, ReferenceSet<Phonogram>.ReferenceItem>(type, actualSpotList[0]);
                SpotItem_Click(item, EventArgs.Empty);
                return;
            }

            foreach (ReferenceSet<Phonogram>.ReferenceItem spot in actualSpotList)
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem(spot.Value.PlanIdentifier);
                menuItem.Tag = new Pair<ShortCutType, ReferenceSet<Phonogram>.ReferenceItem>(type, spot);
                menuItem.Click += new EventHandler(SpotItem_Click);
                HorizontalGridSmallContextMenu.Items.Add(menuItem);
            }
            // The menu opens at ContextMenuPosition relative to HorizontalGrid.
            HorizontalGridSmallContextMenu.Show((Control)HorizontalGrid, ContextMenuPosition);
        }

        /// <summary>
        /// Performs the action stored in the menu item's Tag on the spot stored with it. The block
        /// is looked up again from the current HorizontalGrid selection, so the selection must
        /// still be the one the menu was built for. Every action except a blocked delete ends by
        /// redrawing the selected row and cell, including playback.
        /// </summary>
        private void SpotItem_Click(object sender, EventArgs e)
        {
            Pair<int, int> selectedGridBlockValue = GetSelectedGridBlock(HorizontalGrid);
            GridBlock gridBlock = GetGridBlock(selectedGridBlockValue);
            if (gridBlock == null) return;
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            if (item == null) return;
            Pair<ShortCutType, ReferenceSet<Phonogram>.ReferenceItem> pair = (Pair<ShortCutType, ReferenceSet<Phonogram>.ReferenceItem>)item.Tag;
            switch (pair.First)
            {
                case ShortCutType.PlaySpot:
                    PlayPhonogram(pair.Second.Value);
                    break;
                case ShortCutType.DeleteSpot:
                    // Deleting checks the lock of the spot's own media plan and returns before any
                    // redraw when it is locked.
                    if (IsObjectLocked(pair.Second.Value.MediaPlan.Id)) return;
                    advertisingGridView.RemoveSpot(gridBlock, pair.Second);
                    break;
                case ShortCutType.SetSpotReleased:
                    // The released state has three values: true, false, or null to reset it.
                    advertisingGridView.SetPhonogramReleased(gridBlock, pair.Second, true);
                    break;
                case ShortCutType.SetSpotNotReleased:
                    advertisingGridView.SetPhonogramReleased(gridBlock, pair.Second, false);
                    break;
                case ShortCutType.ResetSpotReleased:
                    advertisingGridView.SetPhonogramReleased(gridBlock, pair.Second, null);
                    break;
                case ShortCutType.SetSpotAsBonus:
                    advertisingGridView.SetSpotBonusState(gridBlock, pair.Second, true);
                    break;
                case ShortCutType.SetSpotAsNotBonus:
                    advertisingGridView.SetSpotBonusState(gridBlock, pair.Second, false);
                    break;
                case ShortCutType.SpotPlacementClockBound:
                    advertisingGridView.SetSpotPlacement(gridBlock, pair.Second, TrailerPlacementMethod.ClockBound);
                    break;
                case ShortCutType.SpotPlacementUnbound:
                    advertisingGridView.SetSpotPlacement(gridBlock, pair.Second, TrailerPlacementMethod.Unbound);
                    break;
                case ShortCutType.SpotPlacementFirstInBlock:
                    advertisingGridView.SetSpotPlacement(gridBlock, pair.Second, TrailerPlacementMethod.FirstInBlock);
                    break;
                case ShortCutType.SpotPlacementSecondInBlock:
                    advertisingGridView.SetSpotPlacement(gridBlock, pair.Second, TrailerPlacementMethod.SecondInBlock);
                    break;
                case ShortCutType.SpotPlacementThirdInBlock:
                    advertisingGridView.SetSpotPlacement(gridBlock, pair.Second, TrailerPlacementMethod.ThirdInBlock);
                    break;
                case ShortCutType.SpotPlacementLastInBlock:
                    advertisingGridView.SetSpotPlacement(gridBlock, pair.Second, TrailerPlacementMethod.LastInBlock);
                    break;
            }
            RedrawVerticalGridRows(new List<int>(new int[] { selectedGridBlockValue.Second }));
            RedrawHorizontalCell(selectedGridBlockValue.First, selectedGridBlockValue.Second);
        }

        /// <summary>
        /// Returns the selection as (column, row) in HorizontalGrid coordinates, or (-1, -1) when
        /// the grid has no active position or is neither of the two grids.
        /// </summary>
        private Pair<int, int> GetSelectedGridBlock(Grid grid)
        {
            int column = -1, row = -1;
            // Casting to object forces a reference comparison, so only the exact grid instance
            // matches.
            if ((object)HorizontalGrid == (object)grid)
            {
                if (HorizontalGrid.Selection.ActivePosition != Position.Empty)
                {
                    column = HorizontalGrid.Selection.ActivePosition.Column;
                    row = HorizontalGrid.Selection.ActivePosition.Row;
                }
            }
            if ((object)VerticalGrid == (object)grid)
            {
                if (VerticalGrid.Selection.ActivePosition != Position.Empty)
                {
                    // The vertical grid has no day columns of its own, so the column is the
                    // horizontal-grid column of CurrentDate. The row index is used as-is, so both
                    // grids are addressed by the same row number.
                    column = GetHorizontalGridColumnIndexByDate(CurrentDate);
                    row = VerticalGrid.Selection.ActivePosition.Row;
                }
            }
            return new Pair<int, int>(column, row);
        }

        /// <summary>
        /// Copies the spots of the selected media plan from every selected horizontal cell into
        /// GridBlocksBuffer, together with the active block. MultiLocal plans are ignored.
        /// </summary>
        private void SpotsCopy()
        {
            if (HorizontalGrid.Selection.ActivePosition == Position.Empty) return;
            MediaPlan mediaPlan = GetSelectedMediaPlan();
            if (mediaPlan == null) return;
            Pair<int, int> selectedGridBlockValue = GetSelectedGridBlock(HorizontalGrid);
            GridBlock gridBlock = GetGridBlock(selectedGridBlockValue);
            if (gridBlock == null) return;
            if (mediaPlan.PlanType == MediaPlanType.MultiLocal) return;
            RangeRegion region = HorizontalGrid.Selection.GetSelectionRegion();
            PositionCollection cells = region.GetCellsPositions();
            List<CellLocationTwice> cellsToCopy = new List<CellLocationTwice>();
            foreach (Position pos in (List<Position>)cells) 
            {
                // Grid positions are shifted by the fixed leading rows and columns so that
                // locations are relative to the first data cell. Each location serves as both
                // source and mapping location.
                CellLocation cellPos = new CellLocation(pos.Row - StaticHorizGridRows, pos.Column - StaticHorizGridCols);
                cellsToCopy.Add(new CellLocationTwice(cellPos, cellPos));
            }
            // Cells are ordered column by column, then by row within a column. For example, rows 4
            // and 3 of one column and row 2 of an earlier column end up as: the earlier column
            // first, then rows 3 and 4.
            cellsToCopy.Sort(delegate(CellLocationTwice cell1, CellLocationTwice cell2) {
                if (cell1.mappingLocation.Column != cell2.mappingLocation.Column)
                {
                    return cell1.mappingLocation.Column.CompareTo(cell2.mappingLocation.Column);
                }
                else
                {
                    return cell1.mappingLocation.Row.CompareTo(cell2.mappingLocation.Row);
                }
            });
            GridBlocksBuffer.CopyCells(gridBlock, mediaPlan, cellsToCopy, 1);
        }

        /// <summary>
        /// Pastes the buffered cells at the active horizontal cell into the selected media plan,
        /// using the append mode given by the caller. It stops for MultiLocal or locked plans, and
        /// shows a warning when the target day is closed.
        /// </summary>
        private void SpotsPaste(GridBlocksXmlFormat.AppendType appendType)
        {
            if (HorizontalGrid.Selection.ActivePosition == Position.Empty) return;
            MediaPlan mediaPlan = GetSelectedMediaPlan();
            if (mediaPlan == null) return;
            if (mediaPlan.PlanType == MediaPlanType.MultiLocal) return;
            if (IsObjectLocked(mediaPlan.Id)) return;
            Pair<int, int> selectedGridBlockValue = GetSelectedGridBlock(HorizontalGrid);
            GridBlock gridBlock = GetGridBlock(selectedGridBlockValue);
            if (advertisingGridView.IsDayClosed(gridBlock))
            {
                MessageBox.Show(Resources.Str_CanNotAddSpotToClosedDay, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The paste receives a snapshot of the plan's current edited spots and a target
            // location shifted by the fixed rows and columns, in the same row-then-column order
            // that SpotsCopy uses.
            GridBlocksBuffer.PasteCells(advertisingGridView, mediaPlan, BindingSpotsToList(MediaplanSpots[mediaPlan.Id]), new CellLocation(selectedGridBlockValue.Second - StaticHorizGridRows, selectedGridBlockValue.First - StaticHorizGridCols), appendType);
            RedrawVerticalGridRows(new List<int>(new int[] { selectedGridBlockValue.Second }));
            RedrawHorizontalCell(selectedGridBlockValue.First, selectedGridBlockValue.Second);
        }

        /// <summary>
        /// Copies the binding set into a new list by index, so the result's membership does not
        /// follow later additions to or removals from the set.
        /// </summary>
        private List<Phonogram> BindingSpotsToList(BindingSet<Phonogram> spots)
        {
            List<Phonogram> result = new List<Phonogram>();
            for (int i = 0; i < spots.Count; i++)
            {
                result.Add(spots[i]);
            }
            return result;
        }

        #endregion // Actions.

        #region Changes Saved.



        /// <summary>
        /// Reconciles the form with freshly rebuilt data while keeping the user's pending edits. It
        /// captures the plan's edited spots, the spots whose Id is 0, and the modified blocks. It
        /// then drops the plan's entry and rebuilds the form for the current date, re-adds the
        /// captured spots with new plan numbers, merges the modified blocks back, and redraws
        /// everything.
        /// </summary>
        private void MergeChanges(MediaPlan mediaPlan)
        {
            // The selected plan row is remembered by index and reselected after the rebuild, which
            // replaces the grid contents.
            int selectedIndex = -1;
            if (AdvertisingMediaplansGrid.SelectedRows.Count > 0)
            {
                selectedIndex = AdvertisingMediaplansGrid.SelectedRows[0].Index;
            }

            List<Phonogram> initialSpots = new List<Phonogram>(mediaPlan.Phonograms);
            List<Phonogram> spotsModifiedByUser = BindingSpotsToList(MediaplanSpots[mediaPlan.Id]);

            // These captures must happen before MediaplanSpots.Remove, because afterwards the
            // plan's edited list is gone.
            List<Phonogram> newSpots = spotsModifiedByUser.FindAll(delegate(Phonogram spot) { return spot.Id == 0; });
            Set<GridBlock> modifiedBlocks = advertisingGridView.GetModifiedBlocks();

            MediaplanSpots.Remove(mediaPlan.Id);
            RebuildFormAndUpdateData(currentDate);

            if (selectedIndex != -1)
            {
                AdvertisingMediaplansGrid.SelectRow(selectedIndex);
            }

            // Numbering continues after the spots the plan has once the rebuild is done. If four
            // are present, two captured spots get PlanNumber 5 and 6. If the plan has no entry,
            // numbering starts at 1.
            int planNumber = MediaplanSpots.ContainsKey(mediaPlan.Id) ? (short)MediaplanSpots[mediaPlan.Id].Count : (short)0;
            foreach (Phonogram spot in newSpots)
            {
                spot.PlanNumber = (short)(++planNumber);
                AddPhonogram(mediaPlan.Id, spot);
            }

            // If the plan still has no entry after re-adding, an empty list is merged, so the
            // modified blocks are reconciled against no spots.
            advertisingGridView.MergeChangedBlocks(mediaPlan, MediaplanSpots.ContainsKey(mediaPlan.Id) ? BindingSpotsToList(MediaplanSpots[mediaPlan.Id]) : new List<Phonogram>(), modifiedBlocks);

            RedrawAllHorizontalCells();
            RedrawVerticalGridRows();
        }

        #endregion //Changes Saved.

        #region Controls event handlers.

        #region Tooltip.

        /// <summary>
        /// Stops the timer, rearms it for 5000 ms, forgets the shown spot and hides the vertical
        /// grid tooltip. It is called both to cancel and to expire a tooltip.
        /// </summary>
        private void ResetTooltipTimer()
        {
            TooltipTimer.Stop();
            TooltipTimer.Interval = 5000;

            VerticalGrid.ToolTip.Tag = null;
            VerticalGrid.ToolTip.Hide((IWin32Window)VerticalGrid);
        }

        /// <summary>
        /// Shows a tooltip with name, duration, media plan and contractor for a vertical grid cell
        /// whose Tag is a spot reference. Any other cell hides the current tooltip.
        /// </summary>
        private void ShowTooltipInformation(ICell cellUnderCursor, Point location)
        {
            Cell cell = (Cell)cellUnderCursor;
            if (cell == null) { ResetTooltipTimer(); return; }
            if (cell.Tag == null) { ResetTooltipTimer(); return; }
            if (!(cell.Tag is ReferenceSet<Phonogram>.ReferenceItem)) { ResetTooltipTimer(); return; }
            ReferenceSet<Phonogram>.ReferenceItem spot = (ReferenceSet<Phonogram>.ReferenceItem)cell.Tag;
            string text = string.Format("{0}: {1}\n{2}: {3}{4}\n{5}: {6}\n{7}: {8}", Resources.Str_Name, (string.IsNullOrEmpty(spot.Value.Text) ? "<unknown>" : spot.Value.Text), Resources.Str_Duration, (spot.Value != null) ? spot.Value.Duration : 0, Resources.Str_SecondsIdentifier, Resources.Str_MediaPlan, (spot.Value != null) ? spot.Value.MediaPlan.Name : "<unknown>", Resources.Str_Contractor, (spot.Value != null) ? spot.Value.MediaPlan.Covenantee.Name : "<unknown>");
            // The tooltip is re-shown only for a different spot or after the timer has stopped, so
            // moving the mouse within the same spot's cell does not restart it. It is drawn 20
            // pixels below and right of the cursor with a 1500 ms display time.
            if (VerticalGrid.ToolTip.Tag != (object)spot || !TooltipTimer.Enabled)
            {
                ResetTooltipTimer();
                TooltipTimer.Start();
                VerticalGrid.ToolTip.Tag = spot;
                VerticalGrid.ToolTip.Show(text, (IWin32Window)VerticalGrid, location.X + 20, location.Y + 20, 1500);
            }
        }

        /// <summary>
        /// Fires 5000 ms after a tooltip was shown and hides it.
        /// </summary>
        private void OnTooltipTimerTick(object sender, EventArgs e)
        {
            ResetTooltipTimer();
        }

        #endregion //Tooltip.

        #region Conflicts.

        /// <summary>
        /// Fills the conflict list for the cell under the cursor. For a vertical cell holding a
        /// spot, it shows that spot's conflicts, looked up by its value's hash code, plus the
        /// block's common conflicts. For a horizontal cell with conflicts, it shows the block's
        /// conflicts with duplicate descriptions removed. Every other case falls through to a
        /// single summary line counting all conflicts of the current day.
        /// </summary>
        private void ShowConflictsInformation(ICell cellUnderCursor)
        {
            if (cellUnderCursor != null && cellUnderCursor is VerticalGridCell)
            { 
                GridBlockConflicts conflicts = ((VerticalGridCell)cellUnderCursor).GetGridBlockConflicts();
                if (conflicts != null)
                {
                    if (cellUnderCursor.Tag != null && cellUnderCursor.Tag is ReferenceSet<Phonogram>.ReferenceItem)
                    {
                        ReferenceSet<Phonogram>.ReferenceItem spot = (ReferenceSet<Phonogram>.ReferenceItem)cellUnderCursor.Tag;
                        List<ConflictBlock> conflictsList = conflicts.GetConflictsListByKey(spot.Value.GetHashCode());
                        conflictsList.AddRange(conflicts.GetCommonConflictsList());
                        UpdateConflictList(conflictsList, false);
                        return;
                    }
                }
            }
            else if (cellUnderCursor != null && cellUnderCursor is HorizontalGridCell)
            {
                GridBlockConflicts conflicts = ((HorizontalGridCell)cellUnderCursor).GetGridBlockConflicts();
                if (conflicts != null && conflicts.GetConflictsCount() > 0)
                {
                    UpdateConflictList(conflicts, true);
                    return;
                }
            }

            // The summary item is tagged with this prefix so that a list already showing the
            // summary is left untouched instead of being cleared and recounted.
            string prefix = "CmnConflicts";
            if (ConflictsList.Items.Count == 1 &&
                prefix == (string)ConflictsList.Items[0].Tag) 
                return;
            ConflictsList.Items.Clear(); 
            ListViewItem item = new ListViewItem(string.Format(Resources.Str_CommonConflictsCount, GetAllConflictsInCurrentDay()));
            item.Tag = prefix;
            ConflictsList.Items.Add(item);        
        }

        private void UpdateConflictList(GridBlockConflicts conflicts, bool onlyUniqConflict)
        {
            UpdateConflictList(conflicts.GetConflictsList(), onlyUniqConflict);
        }

        /// <summary>
        /// Sums the conflict counts of the cells returned by GetHorizontalCell for every row index
        /// of HorizontalGrid. Rows without a HorizontalGridCell or without conflicts add nothing.
        /// </summary>
        private int GetAllConflictsInCurrentDay()
        {
            int result = 0;
            for (int i = 0; i < HorizontalGrid.RowsCount; i++)
            {
                ICell cell = GetHorizontalCell((int)i);
                if (cell != null && cell is HorizontalGridCell) 
                {
                    GridBlockConflicts cellConflicts = ((HorizontalGridCell)cell).GetGridBlockConflicts();
                    if (cellConflicts != null)
                    {
                        result += cellConflicts.GetConflictsCount();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the 13x13 icon list for the conflict view, with magenta treated as transparent.
        /// Each visible conflict type is registered under its enum name, which is the image key
        /// that UpdateConflictList gives each item. Types without an icon get no image.
        /// </summary>
        private void SetImageCollectionForListView()
        {
            ImageList imageCollection = new ImageList(); 
            imageCollection.ImageSize = new Size(13, 13);
            imageCollection.TransparentColor = Color.Magenta;
            foreach (ConflictValue conflict in CurrentComponent.Settings.VisibleConflicts)
            {
                Bitmap icon = GridBlockConflictIcon.GetIcon(conflict.Conflict);
                if (icon != null)
                {
                    imageCollection.Images.Add(conflict.Conflict.ToString(), icon);
                }
            }
            ConflictsList.SmallImageList = imageCollection;
        }
        
        /// <summary>
        /// Linear search of the list items by text; UpdateConflictList uses it to skip duplicate
        /// descriptions.
        /// </summary>
        private bool ConflictContains(string key)
        {
            foreach (ListViewItem item in ConflictsList.Items)
            {
                if (item.Text == key)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Always clears the list first, so a null list leaves it empty. When onlyUniqConflict is
        /// true, a conflict whose full description is already listed is skipped.
        /// </summary>
        private void UpdateConflictList(List<ConflictBlock> conflicts, bool onlyUniqConflict)
        {
            ConflictsList.Items.Clear(); 
            if (conflicts == null)
                return;
            foreach (ConflictBlock conflict in conflicts)
            {
                if (!onlyUniqConflict || !ConflictContains(conflict.FullDescription))
                {
                    ConflictsList.Items.Add(new ListViewItem(conflict.FullDescription, conflict.ConflictType.ToString()));
                }
            }
        }
        #endregion //Conflicts.

        #region Events handlers.

        /// <summary>
        /// Ctrl+C or Ctrl+Insert copies and Shift+Insert or Ctrl+V pastes with Rewrite. Every other
        /// key is passed to the component's shortcut dispatch under this form's ShortcutId.
        /// </summary>
        private void OnHorizontalGridPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Control | Keys.C:
                case Keys.Control | Keys.Insert:
                    SpotsCopy();
                    break;
                case Keys.Shift | Keys.Insert:
                case Keys.Control | Keys.V:
                    SpotsPaste(GridBlocksXmlFormat.AppendType.Rewrite);
                    break;
                default:
                    CurrentComponent.CallShortcutEvent(ShortcutId, (int)e.KeyData); 
                    break;
           }
        }

        /// <summary>
        /// Fixed copy, paste, spot-property, open-plan and select-plan keys are handled first. Any
        /// other key is looked up among the configured shortcuts and ignored when unmapped. The two
        /// display shortcuts toggle their button and reapply the filters; any other mapped shortcut
        /// goes to VerticalGridCallEvent.
        /// </summary>
        private void OnVerticalGridPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Control | Keys.C:
                case Keys.Control | Keys.Insert:
                    CopyVGSpots_Click(sender, EventArgs.Empty);
                    break;
                case Keys.Shift | Keys.Insert:
                case Keys.Control | Keys.V:
                    PasteVGSpots_Click(sender, EventArgs.Empty);
                    break;
                case Keys.Control | Keys.Shift | Keys.P:
                    OpenActiveSpotProperty();
                    break;
                case Keys.Control | Keys.Shift | Keys.O:
                    OpenMediaplanItem_Click(sender, EventArgs.Empty);
                    break;
                case Keys.Control | Keys.Shift | Keys.S:
                    SelectMediaplan_Click(sender, EventArgs.Empty);
                    break;
                default:
                    MpShortcut sc = CurrentComponent.GetShortcutByKeyCode(ShortcutId, (int)e.KeyData);
                    if (sc == null)
                        break;
                    switch (sc.ShortCutType)
                    {
                        case ShortCutType.VFGReducedDisplay:
                            onlyFilledRowsBtn.Checked = !onlyFilledRowsBtn.Checked;
                            VisibleCellsByFilters();
                            break;
                        case ShortCutType.VFGConflictsDisplay:
                            showConflictButton.Checked = !showConflictButton.Checked;
                            VisibleCellsByFilters();
                            break;
                        default:
                            VerticalGridCallEvent(sc, EventArgs.Empty);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// A spot can be added only to an existing vertical cell that is neither locked nor already
        /// holding a spot.
        /// </summary>
        private bool CanSpotAddToVerticalGrid()
        {
            ICell cell = VerticalGrid[VerticalGrid.Selection.ActivePosition];
            if (cell == null) return false;
            if (cell.Tag is GridCells.CellState && ((GridCells.CellState)cell.Tag) == GridCells.CellState.Locked) return false;
            if (cell.Tag is ReferenceSet<Phonogram>.ReferenceItem) return false;
            return true;
        }

        private void EnableVerticalGridToolStripButtons(bool enable)
        {
            addSpotToVerticalGrid.Enabled = enable;
            removeSpotFromVerticalGrid.Enabled = enable;
            playSpotInVerticalGrid.Enabled = enable;
            openSpotPropertiesOnVerticalGrid.Enabled = enable;
            openMediaplanForSpotOnVerticalGrid.Enabled = enable;
        }

        /// <summary>
        /// Disables all five buttons first, so each early return leaves them off. An empty cell
        /// enables only Add. A cell holding a spot enables everything except Add. A cell with any
        /// other non-null tag enables all five.
        /// </summary>
        private void UpdateVerticalGridToolStripButtons()
        {
            EnableVerticalGridToolStripButtons(false);
            ICell cell = VerticalGrid[VerticalGrid.Selection.ActivePosition];
            if (cell == null) return;
            if (cell.Tag == null) return;
            if (cell.Tag is GridCells.CellState && ((GridCells.CellState)cell.Tag) == GridCells.CellState.Locked) return;
            if (cell.Tag is GridCells.CellState && ((GridCells.CellState)cell.Tag) == GridCells.CellState.Empty)
            {
                addSpotToVerticalGrid.Enabled = true;
                return;
            }
            EnableVerticalGridToolStripButtons(true);
            if (cell.Tag is ReferenceSet<Phonogram>.ReferenceItem) addSpotToVerticalGrid.Enabled = false;
        }

        private void addSpotToVerticalGrid_Click(object sender, EventArgs e)
        {
            if (!CanSpotAddToVerticalGrid()) return;
            AddSpot(VerticalGrid);
        }

        /// <summary>
        /// Removes the active cell's spot after checking the lock of that spot's own media plan.
        /// Buttons are refreshed after a successful removal because the cell may now be empty.
        /// </summary>
        private void removeSpotFromVerticalGrid_Click(object sender, EventArgs e)
        {
            var spot = GetActiveCellSpot();
            if (spot == null) return;
            if (IsObjectLocked(spot.Value.MediaPlan.Id)) return;
            Pair<int, int> selectedGridBlockValue = GetSelectedGridBlock(VerticalGrid);
            GridBlock gridBlock = GetGridBlock(selectedGridBlockValue);
            if (gridBlock == null) return;
            if (advertisingGridView.RemoveSpot(gridBlock, spot))
            {
                RedrawVerticalGridRows(new List<int>(new int[] { selectedGridBlockValue.Second }));
                RedrawHorizontalCell(selectedGridBlockValue.First, selectedGridBlockValue.Second);
                UpdateVerticalGridToolStripButtons();
            }
        }

        private void playSpotInVerticalGrid_Click(object sender, EventArgs e)
        {
            var spot = GetActiveCellSpot();
            if (spot == null) return;
            PlayPhonogram(spot.Value);
        }

        private void openSpotPropertiesOnVerticalGrid_Click(object sender, EventArgs e)
        {
            OpenActiveSpotProperty();
        }

        private void openMediaplanForSpotOnVerticalGrid_Click(object sender, EventArgs e)
        {
            var spot = GetActiveCellSpot();
            if (spot == null) return;
            OpenMediaplan(spot.Value.MediaPlan);
        }

        #endregion //Events handlers.

        #endregion // Controls event handlers.
    }
}
