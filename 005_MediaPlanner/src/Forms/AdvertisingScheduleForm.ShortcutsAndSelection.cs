/*
 * Handles keyboard shortcuts, context menus, mouse clicks and toolbar toggles for the advertising
 * schedule form, and routes each to spot edits on the horizontal and vertical grids. Shortcut
 * events arrive as an MpShortcut, either directly or in the Tag of a menu item, and are dropped
 * unless their object id matches this form's ShortcutId. Spot edits find the grid block for the
 * current selection with GetSelectedGridBlock and GetGridBlock, and check that the day is open and
 * the media plan is not locked. They then ask advertisingGridView to make the change and, if it
 * succeeds, redraw the vertical rows and horizontal cell for that block. A spot copied from the
 * vertical grid is held in tmpSpotRef until it is pasted.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.ObjectModel.GridCells;
using MediaPlanner.Properties;
using Cell = SourceGrid.Cells.Cell;
using Resources = MediaPlanner.Properties.Resources;
using MediaPlanner.Utilities;
using SourceGrid;
using Position = SourceGrid.Position;
using SourceGrid.Cells;
using SourceGrid.Cells.Views;
using storm.controls;
using storm.controls.planningGrid;
using Wintellect.PowerCollections;
using Color = System.Drawing.Color;
using ColumnHeader = System.Windows.Forms.ColumnHeader;
using Grid = SourceGrid.Grid;
using ListView = System.Windows.Forms.ListView;
using Timer = System.Windows.Forms.Timer;

#endregion
namespace MediaPlanner.Forms
{
    public partial class AdvertisingScheduleForm : Form, IAdvertisingScheduleEditor
    {
        #region Event Handling

        /// <summary>
        /// Detaches CallEvent from the component for each shortcut type under this form's
        /// ShortcutId; the types and handler must match the ones used when the shortcuts were
        /// added, or the removal has no effect. A null component is ignored.
        /// </summary>
        public void UnRegisterShortcutEvents(MediaPlannerControl mpComponent)
        {
            if (mpComponent == null)
                return;
            Guid objectId = ShortcutId;
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.AddSpot, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.RemoveSpot, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.Play, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.DeleteSpot, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.Released, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.NotReleased, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.NotSigned, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.Bonus, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.NotBonus, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.OnDemand, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.Floating, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.First, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.Second, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.Third, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.Last, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.ChangeSelected, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.PayWithAdvert, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.PayWithoutAdvert, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.PayAccepted, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.PayAwaiting, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.PayOffered, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.OnlyFilledRows, CallEvent);
            mpComponent.RemoveShortcutEvent(objectId, ShortCutType.ShowConflict, CallEvent);
        }

        /// <summary>
        /// Dispatcher for horizontal-grid shortcuts. A menu item carries the shortcut in its Tag,
        /// while a direct keyboard shortcut is the MpShortcut itself; any other sender is ignored.
        /// </summary>
        private void CallEvent(object sender, EventArgs e)
        {
            MpShortcut sc = null;
            if (sender is ToolStripMenuItem)
            {
                var tsmi = (ToolStripMenuItem) sender;
                sc = (MpShortcut) tsmi.Tag;
            }
            else if (sender is MpShortcut)
            {
                sc = (MpShortcut) sender;
            }
            if (sc == null)
                return;
            // The component can hold shortcuts for several objects, so an event tagged with
            // another object's id must not act on this form.
            if (sc.ShortCutObjectId != ShortcutId)
                return;
            switch (sc.ShortCutType)
            {
                case ShortCutType.AddSpot:
                    AddSpot(HorizontalGrid);
                    break;
                case ShortCutType.RemoveSpot:
                    RemoveSpots(HorizontalGrid);
                    break;
                // All spot-state and placement shortcuts go through CheckItem with their type; the
                // horizontal grid does not edit a single spot reference directly.
                case ShortCutType.DeleteSpot:
                case ShortCutType.Play:
                case ShortCutType.Released:
                case ShortCutType.NotReleased:
                case ShortCutType.NotSigned:
                case ShortCutType.Bonus:
                case ShortCutType.NotBonus:
                case ShortCutType.OnDemand:
                case ShortCutType.Floating:
                case ShortCutType.First:
                case ShortCutType.Second:
                case ShortCutType.Third:
                case ShortCutType.Last:
                    CheckItem(sc.ShortCutType);
                    break;
                case ShortCutType.ChangeSelected:
                    {
                        ChangeAtSelection();
                    }
                    break;
                // Toggling the button by code, not by a click, then re-applies the row filters so
                // the grid matches the new button state.
                case ShortCutType.OnlyFilledRows:
                    onlyFilledRowsBtn.Checked = !onlyFilledRowsBtn.Checked;
                    VisibleCellsByFilters();
                    break;
                case ShortCutType.ShowConflict:
                    showConflictButton.Checked = !showConflictButton.Checked;
                    VisibleCellsByFilters();
                    break;
            }
        }

        /// <summary>
        /// Dispatcher for vertical-grid shortcuts. It works on the single spot reference in the
        /// active cell rather than on a whole block. Nothing happens if there is no active
        /// position.
        /// </summary>
        private void VerticalGridCallEvent(object sender, EventArgs e)
        {
            MpShortcut sc = null;
            if (sender is ToolStripMenuItem)
            {
                var tsmi = (ToolStripMenuItem) sender;
                sc = (MpShortcut) tsmi.Tag;
            }
            else if (sender is MpShortcut)
            {
                sc = (MpShortcut) sender;
            }
            if (sc == null)
                return;
            if (sc.ShortCutObjectId != ShortcutId)
                return;
            if (VerticalGrid.Selection.ActivePosition == Position.Empty)
                return;
            // Adding a spot is checked before the cell tag, because adding targets an empty or
            // block cell that holds no spot reference yet.
            if (sc.ShortCutType == ShortCutType.AddSpot)
            {
                if (!CanSpotAddToVerticalGrid())
                    return;
                AddSpot(VerticalGrid);
                return;
            }
            var cell = (Cell) VerticalGrid[VerticalGrid.Selection.ActivePosition];
            if (cell == null)
                return;
            if (cell.Tag == null)
                return;
            // Only cells tagged with a phonogram reference can be edited; header or state cells
            // (CellState tags) end the handler here.
            if (!(cell.Tag is ReferenceSet<Phonogram>.ReferenceItem))
                return;
            var itemRef = (ReferenceSet<Phonogram>.ReferenceItem) cell.Tag;
            // Edits to a spot of a locked media plan are refused without a message.
            if (IsObjectLocked(itemRef.Value.MediaPlan.Id))
                return;
            Pair<int, int> blockInd = GetSelectedGridBlock(VerticalGrid);
            var block = GetGridBlock(blockInd);
            if (block == null)
                return;
            switch (sc.ShortCutType)
            {
                // Playing changes nothing, so it returns before the redraw steps at the end.
                case ShortCutType.Play:
                    {
                        PlayPhonogram(itemRef.Value);
                        return;
                    }
                // If the view refuses the removal, nothing is redrawn.
                case ShortCutType.DeleteSpot:
                    {
                        if (!advertisingGridView.RemoveSpot(block, itemRef)) return;
                    }
                    break;
                case ShortCutType.Released:
                    {
                        advertisingGridView.SetPhonogramReleased(block, itemRef, true);
                    }
                    break;
                case ShortCutType.NotReleased:
                    {
                        advertisingGridView.SetPhonogramReleased(block, itemRef, false);
                    }
                    break;
                // Released is three-state: true, false, or null for not signed.
                case ShortCutType.NotSigned:
                    {
                        advertisingGridView.SetPhonogramReleased(block, itemRef, null);
                    }
                    break;
                case ShortCutType.Bonus:
                    {
                        advertisingGridView.SetSpotBonusState(block, itemRef, true);
                    }
                    break;
                case ShortCutType.NotBonus:
                    {
                        advertisingGridView.SetSpotBonusState(block, itemRef, false);
                    }
                    break;
                // OnDemand maps to ClockBound placement and Floating maps to Unbound; the
                // positional shortcuts map to First, Second, Third or Last in block.
                case ShortCutType.OnDemand:
                    {
                        advertisingGridView.SetSpotPlacement(block, itemRef, TrailerPlacementMethod.ClockBound);
                    }
                    break;
                case ShortCutType.Floating:
                    {
                        advertisingGridView.SetSpotPlacement(block, itemRef, TrailerPlacementMethod.Unbound);
                    }
                    break;
                case ShortCutType.First:
                    {
                        advertisingGridView.SetSpotPlacement(block, itemRef, TrailerPlacementMethod.FirstInBlock);
                    }
                    break;
                case ShortCutType.Second:
                    {
                        advertisingGridView.SetSpotPlacement(block, itemRef, TrailerPlacementMethod.SecondInBlock);
                    }
                    break;
                case ShortCutType.Third:
                    {
                        advertisingGridView.SetSpotPlacement(block, itemRef, TrailerPlacementMethod.ThirdInBlock);
                    }
                    break;
                case ShortCutType.Last:
                    {
                        advertisingGridView.SetSpotPlacement(block, itemRef, TrailerPlacementMethod.LastInBlock);
                    }
                    break;
                // Any other shortcut type, the payment ones included, leaves the spot untouched
                // and skips the redraw.
                default:
                    return;
            }
            // Only the changed block is refreshed: its vertical rows through the second index of
            // the pair, and the matching horizontal cell through both indices. The toolbar is then
            // updated to the spot's new state.
            RedrawVerticalGridRows(new List<int> {blockInd.Second});
            RedrawHorizontalCell(blockInd.First, blockInd.Second);
            UpdateVerticalGridToolStripButtons();
        }

        /// <summary>
        /// Both paste handlers call SpotsPaste and differ only in mode: Rewrite or Append.
        /// </summary>
        private void PasteWithRewrite_Click(object sender, EventArgs e)
        {
            SpotsPaste(GridBlocksXmlFormat.AppendType.Rewrite);
        }

        private void PasteWithAppend_Click(object sender, EventArgs e)
        {
            SpotsPaste(GridBlocksXmlFormat.AppendType.Append);
        }

        private void CopySpots_Click(object sender, EventArgs e)
        {
            SpotsCopy();
        }

        /// <summary>
        /// tmpSpotRef is cleared first, so a copy from a cell without a spot leaves nothing to
        /// paste, not the previous copy.
        /// </summary>
        private void CopyVGSpots_Click(object sender, EventArgs e)
        {
            tmpSpotRef = null;
            var cell = (Cell) VerticalGrid[VerticalGrid.Selection.ActivePosition];
            if (cell == null)
                return;
            if (cell.Tag == null)
                return;
            if (!(cell.Tag is ReferenceSet<Phonogram>.ReferenceItem))
                return;
            tmpSpotRef = (ReferenceSet<Phonogram>.ReferenceItem) cell.Tag;
            // Spots of MultiLocal plans are not kept for pasting, so for them the copy results in
            // an empty buffer.
            if (tmpSpotRef.Value.MediaPlan.PlanType == MediaPlanType.MultiLocal)
                tmpSpotRef = null;
        }

        /// <summary>
        /// Pastes the copied spot reference into the block under the active vertical-grid cell.
        /// Undefined cells, closed days and locked plans stop it silently, and a refused AddSpotRef
        /// skips the redraw. tmpSpotRef is not cleared, so the same spot can be pasted again.
        /// </summary>
        private void PasteVGSpots_Click(object sender, EventArgs e)
        {
            if (tmpSpotRef == null)
                return;
            var cell = (Cell) VerticalGrid[VerticalGrid.Selection.ActivePosition];
            if (cell == null)
                return;
            if (cell.Tag == null)
                return;
            if (cell.Tag is CellState && (CellState) cell.Tag == CellState.Undefined)
                return;
            Pair<int, int> blockInd = GetSelectedGridBlock(VerticalGrid);
            var block = GetGridBlock(blockInd);
            if (block == null)
                return;
            if (advertisingGridView.IsDayClosed(block))
                return;
            if (IsObjectLocked(tmpSpotRef.Value.MediaPlan.Id))
                return;
            if (!advertisingGridView.AddSpotRef(block, tmpSpotRef))
                return;
            RedrawVerticalGridRows(new List<int> {blockInd.Second});
            RedrawHorizontalCell(blockInd.First, blockInd.Second);
        }

        private void SpotProperty_Click(object sender, EventArgs e)
        {
            OpenActiveSpotProperty();
        }

        /// <summary>
        /// When the spot has a non-null AvailableLocalSpot, that local spot's properties are edited
        /// instead of the referenced spot's.
        /// </summary>
        private void OpenActiveSpotProperty()
        {
            ReferenceSet<Phonogram>.ReferenceItem itemRef = GetActiveCellSpot();
            if (itemRef == null)
                return;
            Phonogram spot = itemRef.Value.AvailableLocalSpot == null ? itemRef.Value : itemRef.Value.AvailableLocalSpot;
            SpotPropertyChange(spot);
        }

        /// <summary>
        /// A null spot means no local spot is available. The user gets message code 2 with the
        /// "multilocal spot does not exist" text.
        /// </summary>
        private void SpotPropertyChange(Phonogram spot)
        {
            if (spot == null)
            {
                CurrentComponent.CallbackTable.SendMessage(2,
                    Resources.Str_MultilocalSpotDoesNotExist);
                return;
            }
            // Only when the edit dialog reports a change are the edits applied. The whole display
            // is then redrawn, because a property change can affect every cell where the spot
            // appears, and the vertical-grid and day checkers are restarted.
            if (PhonogramInput.Edit(CurrentComponent, spot, this))
            {
                ChangeSpotProps(spot);
                RedrawAllHorizontalCells();
                RedrawVerticalGridRows();
                StartVerticalGridChecker();
                StartDayChecker();
            }
        }

        /// <summary>
        /// Opens the media plan that owns the spot in the active vertical-grid cell; cells without
        /// a spot do nothing.
        /// </summary>
        private void OpenMediaplanItem_Click(object sender, EventArgs e)
        {
            ReferenceSet<Phonogram>.ReferenceItem itemRef = GetActiveCellSpot();
            if (itemRef == null)
                return;
            OpenMediaplan(itemRef.Value.MediaPlan);
        }

        private void SelectMediaplan_Click(object sender, EventArgs e)
        {
            SelectMediaplanByActiveSpot();
        }

        /// <summary>
        /// Unlike GetActiveCellSpot, this checks the tag type explicitly, so a CellState or any
        /// other non-spot tag simply does nothing.
        /// </summary>
        private void SelectMediaplanByActiveSpot()
        {
            var cell = (Cell) VerticalGrid[VerticalGrid.Selection.ActivePosition];
            if (cell == null)
                return;
            if (cell.Tag == null)
                return;
            if (!(cell.Tag is ReferenceSet<Phonogram>.ReferenceItem))
                return;
            var itemRef = (ReferenceSet<Phonogram>.ReferenceItem) cell.Tag;
            SelectMediaplan(itemRef.Value.MediaPlan);
        }

        /// <summary>
        /// выбор строки по медиаплану
        /// </summary>
        /// <param name="mediaPlan"></param>
        private void SelectMediaplan(MediaPlan mediaPlan)
        {
            // Compares the id column value, unboxed as int, to the plan's Id and selects the first
            // matching row only. If no row matches, the selection is left as it was.
            for (int i = 0; i < AdvertisingMediaplansGrid.Rows.Count; i++)
            {
                DataGridViewCell dgvc = AdvertisingMediaplansGrid.Rows[i].Cells[mediaPlanIdColumn.Name];
                if (dgvc == null)
                    continue;
                if ((int) dgvc.Value != mediaPlan.Id)
                    continue;
                AdvertisingMediaplansGrid.SelectRow(i);
                break;
            }
        }

        /// <summary>
        /// выбор строки по ролику
        /// </summary>
        /// <param name="spotRef"></param>
        private void SelectSpot(ReferenceSet<Phonogram>.ReferenceItem spotRef)
        {
            // A row matches when its bound phonogram has the same MediaPlan object and the same
            // PlanIdentifier as the reference. A null reference skips every row, so nothing is
            // selected.
            for (int i = 0; i < SpotsGrid.Rows.Count; i++)
            {
                DataGridViewRow dgvr = SpotsGrid.Rows[i];
                if (dgvr == null)
                    continue;
                var spot = (Phonogram) dgvr.DataBoundItem;
                if (spot == null)
                    continue;
                if (spotRef == null)
                    continue;
                if (spotRef.Value.MediaPlan != spot.MediaPlan)
                    continue;
                if (spotRef.Value.PlanIdentifier != spot.PlanIdentifier)
                    continue;
                SpotsGrid.SelectRow(i);
                break;
            }
        }

        /// <summary>
        /// Returns null for an empty cell, an untagged cell or a CellState tag. Any other tag is
        /// cast to a phonogram reference.
        /// </summary>
        private ReferenceSet<Phonogram>.ReferenceItem GetActiveCellSpot()
        {
            var cell = (Cell) VerticalGrid[VerticalGrid.Selection.ActivePosition];
            if (cell == null)
                return null;
            if (cell.Tag == null)
                return null;
            if (cell.Tag is CellState)
                return null;
            return (ReferenceSet<Phonogram>.ReferenceItem) cell.Tag;
        }

        /// <summary>
        /// смена режима отображения workingsecond/freesecond/fillsecond
        /// </summary>
        private void OnOccupationChecked(object sender, EventArgs e)
        {
            // Changing Checked on the other buttons can raise this handler again; the flag makes
            // those nested calls return at once, and finally resets it even on an exception.
            if (justChecking)
                return;
            try
            {
                justChecking = true;
                var buttons = new List<ToolStripButton>
                {BlockOccupationBtn, BlockFreeSecondsOccupationBtn, BlockFillSecondsOccupationBtn};
                var senderBtn = (ToolStripButton) sender;
                // Makes the three buttons act like radio buttons. For example, with FreeSeconds
                // checked, checking WorkingSeconds unchecks FreeSeconds and recalculates the grid.
                if (senderBtn.Checked)
                {
                    buttons.ForEach(testBtn =>
                    {
                        if (testBtn != senderBtn)
                            testBtn.Checked = false;
                    });
                    ChangeGridOccupation();
                }
                else
                {
                    // Unchecking the only checked button checks it again, so one mode always stays
                    // active. In that case the grid is not recalculated.
                    bool checkedExists = buttons.Exists(testBtn => testBtn != senderBtn && testBtn.Checked);
                    if (!checkedExists)
                        senderBtn.Checked = true;
                }
            }
            finally
            {
                justChecking = false;
            }
        }

        /// <summary>
        /// The mode must be pushed to the view before the redraw, because the horizontal cells show
        /// occupation in the view's current mode.
        /// </summary>
        private void ChangeGridOccupation()
        {
            SetCurrentOccupationStateToGridView();
            RedrawAllHorizontalCells();
        }

        /// <summary>
        /// Checks the buttons in order WorkingSeconds, FreeSeconds, FillSeconds and takes the first
        /// one checked. If none is checked, the view's previous mode stays.
        /// </summary>
        private void SetCurrentOccupationStateToGridView()
        {
            if (BlockOccupationBtn.Checked)
            {
                advertisingGridView.BlockOccupationType = BlockOccupationType.WorkingSeconds;
                return;
            }
            if (BlockFreeSecondsOccupationBtn.Checked)
            {
                advertisingGridView.BlockOccupationType = BlockOccupationType.FreeSeconds;
                return;
            }
            if (BlockFillSecondsOccupationBtn.Checked)
            {
                advertisingGridView.BlockOccupationType = BlockOccupationType.FillSeconds;
            }
        }

        /// <summary>
        /// поиск среди возможных методов оплат по ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private PaymentType GetPaymentTypeById(short id)
        {
            // Returns the first payment type with the given id, or the type's default value when
            // none matches.
            return
                PaymentTypes.Find(delegate(PaymentType currentItem) { return currentItem.Id == id; });
        }

        private void MediaPlanGridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // A negative row index is the header row, which has no data cells.
            if (e.RowIndex < 0)
                return;
            DataGridViewCell cell = AdvertisingMediaplansGrid.Rows[e.RowIndex].Cells["mediaplanStatusId"];
            if (cell != null)
            {
                // The status column sets the style by media plan status. The ToAir style is only
                // applied when the font is not bold yet, so a bold font already set on the cell is
                // kept.
                var status = (MediaPlanStatus) cell.Value;
                if (status == MediaPlanStatus.ToAir && !e.CellStyle.Font.Bold)
                {
                    e.CellStyle.Font = CurrentComponent.Settings.OnAirMpStyle.GetRealFont();
                    e.CellStyle.ForeColor = CurrentComponent.Settings.OnAirMpStyle.Color;
                }
                if (status == MediaPlanStatus.Approved)
                {
                    e.CellStyle.Font = CurrentComponent.Settings.ApprovedMpStyle.GetRealFont();
                    e.CellStyle.ForeColor = CurrentComponent.Settings.ApprovedMpStyle.Color;
                }
                if (status == MediaPlanStatus.Reserved)
                {
                    e.CellStyle.Font = CurrentComponent.Settings.ReservedMpStyle.GetRealFont();
                    e.CellStyle.ForeColor = CurrentComponent.Settings.ReservedMpStyle.Color;
                }
                if (status == MediaPlanStatus.Blocked)
                {
                    e.CellStyle.Font = CurrentComponent.Settings.BlockedMpStyle.GetRealFont();
                    e.CellStyle.ForeColor = CurrentComponent.Settings.BlockedMpStyle.Color;
                }
            }
            // A non-empty Editor value marks the plan as opened for editing elsewhere. Its
            // read-only style is applied last, so its font replaces any status font, and it
            // changes the back color, not the fore color.
            DataGridViewCell cell2 = AdvertisingMediaplansGrid.Rows[e.RowIndex].Cells["Editor"];
            if (cell2 != null)
            {
                if (cell2.Value != null && !string.IsNullOrEmpty(cell2.Value.ToString()))
                {
                    e.CellStyle.Font = CurrentComponent.Settings.MpReadOnlyStyle.GetRealFont();
                    e.CellStyle.BackColor = CurrentComponent.Settings.MpReadOnlyStyle.Color;
                }
            }
        }

        /// <summary>
        /// Whichever cell changed, the row's SpotLinkType combo value is copied to the bound spot's
        /// PlacementMethod. Header events, with a negative row or column, are ignored.
        /// </summary>
        private void OnSpotGridValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            DataGridViewRow row = SpotsGrid.Rows[e.RowIndex];
            if (row == null)
                return;
            var cell = (DataGridViewComboBoxCell) row.Cells["SpotLinkType"];
            if (cell == null)
                return;
            var spot = (Phonogram) row.DataBoundItem;
            spot.PlacementMethod = (TrailerPlacementMethod) cell.Value;
        }

        /// <summary>
        /// обработка нажатия мыши на гриде
        /// </summary>
        private void OnGridMouseClick(object sender, MouseEventArgs e)
        {
            // Shared by both grids; the sender decides which context menu is used.
            var grid = (Grid) sender;
            if (grid == null)
                return;
            if (e.Button == MouseButtons.Right)
            {
                var p = new Point(e.X, e.Y);
                Position pos = grid.PositionAtPoint(p);
                if (pos == Position.Empty)
                    return;
                var cell = (Cell) grid[pos];
                if (cell == null)
                    return;
                if (cell.Tag == null)
                    return;
                if (cell.Tag is CellState && (CellState) cell.Tag == CellState.Undefined)
                    return;
                // A right click first moves the selection to the cell under the pointer. The block
                // lookup, closed-day check and menu state that follow all use the active position.
                grid.Selection.Focus(pos, true);
                Pair<int, int> blockInd = GetSelectedGridBlock(grid);
                GridBlock dataBlock = GetGridBlock(blockInd);
                bool isDayClosed = advertisingGridView.IsDayClosed(dataBlock);
                UpdateMenuItemsState(cell.Tag, isDayClosed);
                // On the horizontal grid no menu opens for a closed day, and the click point is
                // stored in ContextMenuPosition. The vertical grid menu always opens, with its
                // items enabled or disabled for the closed day.
                if (grid == HorizontalGrid)
                {
                    if (isDayClosed)
                        return;
                    ContextMenuPosition = p;
                    HorizontalGridContextMenu.Show(grid, p);
                }
                else if (grid == VerticalGrid)
                {
                    VerticalGridContextMenu.Show(grid, p);
                }
            }
            // For any button, the conflict information for the now-active cell is shown after the
            // menu handling.
            ICell curCell = grid[grid.Selection.ActivePosition];
            if (curCell == null)
                return;
            ShowConflictsInformation(curCell);
        }

        /// <summary>
        /// обработка двойного клика мыши на гриде
        /// </summary>
        private void OnGridMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double click acts only on the active cell, so one that lands on another cell, for
            // example after the selection moved, is ignored.
            var grid = (Grid) sender;
            if (grid == null)
                return;
            if (grid == HorizontalGrid)
            {
                if (grid.MouseCellPosition != HorizontalGrid.Selection.ActivePosition)
                    return;
            }
            else if (grid == VerticalGrid)
            {
                if (grid.MouseCellPosition != VerticalGrid.Selection.ActivePosition)
                    return;
            }
            // On the vertical grid, empty cells and cells whose state is Undefined do not react to
            // a double click.
            if (grid == VerticalGrid)
            {
                var cell = (Cell) grid[grid.Selection.ActivePosition];
                if (cell == null)
                    return;
                if (cell.Tag == null)
                    return;
                if (cell.Tag is CellState && (CellState) cell.Tag == CellState.Undefined)
                    return;
            }
            if (e.Button == MouseButtons.Left)
            {
                ReferenceSet<Phonogram>.ReferenceItem spotRef = GetActiveCellSpot();
                // The action comes from the user's settings. The play, property and open actions
                // need a spot in the active cell and otherwise do nothing.
                switch (CurrentComponent.Settings.GetActiveDoubleClickAction())
                {
                    case DoubleClickActions.SpotPlayAction:
                    {
                        if (spotRef == null)
                            break;
                        PlayPhonogram(spotRef.Value);
                        break;
                    }
                    case DoubleClickActions.SpotPropertyAction:
                        if (spotRef == null)
                            break;
                        // As in OpenActiveSpotProperty, the available local spot is edited when it
                        // exists.
                        Phonogram spot = spotRef.Value.AvailableLocalSpot == null ? spotRef.Value : spotRef.Value.AvailableLocalSpot;
                        SpotPropertyChange(spot);
                        break;
                    case DoubleClickActions.OpenMediaplanAction:
                        if (spotRef == null)
                            break;
                        OpenMediaplan(spotRef.Value.MediaPlan);
                        break;
                    // Adding by double click is only allowed when the selected media plan is a
                    // LocalClient plan. On the vertical grid the target must also pass
                    // CanSpotAddToVerticalGrid.
                    case DoubleClickActions.AddSpotAction:
                        MediaPlan mp = GetSelectedMediaPlan();
                        if (mp == null)
                            return;
                        if (mp.PlanType != MediaPlanType.LocalClient)
                            return;
                        if (grid == VerticalGrid)
                            if (CanSpotAddToVerticalGrid())
                                AddSpot(grid);
                        if (grid == HorizontalGrid)
                            AddSpot(grid);
                        break;
                }
            }
        }

        /// <summary>
        /// добавление ролика на грид
        /// </summary>
        private void AddSpot(Grid grid)
        {
            if (SpotsGrid.SelectedRows.Count == 0)
                return;
            DataGridViewRow dgvr = SpotsGrid.SelectedRows[0];
            var ph = (Phonogram) dgvr.DataBoundItem;
            if (ph == null)
            {
                CurrentComponent.CallbackTable.SendMessage(2, Resources.Str_SpotDoesNotExist);
                return;
            }
            AddSpot(grid, ph);
        }

        /// <summary>
        /// MultiLocal spots are never placed directly. A closed day gets a warning box, while a
        /// locked plan is refused silently. A redraw follows only when the view accepts the spot,
        /// and it is limited to the affected block.
        /// </summary>
        private void AddSpot(Grid grid, Phonogram ph)
        {
            if (ph.MediaPlan.PlanType == MediaPlanType.MultiLocal)
                return;
            Pair<int, int> blockInd = GetSelectedGridBlock(grid);
            var block = GetGridBlock(blockInd);
            if (block == null)
                return;
            if (advertisingGridView.IsDayClosed(block))
            {
                MessageBox.Show(Resources.Str_CanNotAddSpotToClosedDay, Resources.Str_Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }
            if (IsObjectLocked(ph.MediaPlan.Id))
                return;
            if (advertisingGridView.AddSpot(block, ph))
            {
                RedrawVerticalGridRows(new List<int> {blockInd.Second});
                RedrawHorizontalCell(blockInd.First, blockInd.Second);
            }
        }

        #endregion
    }
}
