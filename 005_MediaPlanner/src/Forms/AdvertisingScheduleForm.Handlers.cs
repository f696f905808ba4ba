/*
 * Handles the schedule form's user actions on media plans and spots, and keeps the menus and
 * toolbars in line with plan locks and cell state. Plans in the list are locked one row at a time,
 * and lock errors come back as a warning. Grid context-menu items are enabled from a per-state
 * lookup, and each filter toolbar group follows its menu check. Conflict-check results pass from
 * the checker's thread to the UI through a locked queue that a timer drains. Spots reach the
 * horizontal grid by double-click or by drag-and-drop, and both paths end in AddSpot. Extracting
 * schedules saves pending edits first, then calls the data accessor, clears the plan's cache and
 * rebuilds the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.ObjectModel.GridCells;
using MediaPlanner.Properties;
using MediaPlanner.Utilities;
using SourceGrid;
using Position = SourceGrid.Position;
using Resources = MediaPlanner.Properties.Resources;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// The handlers the designer part wires and the lock, menu-state and filter-panel helpers the
    /// other parts call.
    /// </summary>
    public partial class AdvertisingScheduleForm
    {
        /// <summary>
        /// Client point where a left press on a spot row began; Point.Empty means no drag is armed.
        /// Mouse down sets it and the start of a drag clears it.
        /// </summary>
        private Point spotsDragStart = Point.Empty;

        #region Блокировки медиапланов
        /// <summary>
        /// Locks every listed plan that nobody else edits (those are in readOnlyMediaplansId).
        /// </summary>
        private void LockMediaplans()
        {
            var table = MediaPlansBindingSource.DataSource as DataTable;
            // Nothing is locked when the binding source is not backed by a DataTable.
            if (table == null) return;
            foreach (DataRow row in table.Rows)
            {
                int id = (int)row["id"];
                // The lock key joins the row's name and id with an underscore, so name "Morning"
                // with id 12 gives "Morning_12".
                if (!IsObjectLocked(id))
                    MultiLockEditorObject.AddToLock(string.Format("{0}_{1}", row["name"], id));
            }
        }

        private void UnlockMediaplans()
        {
            MultiLockEditorObject.UnlockAll();
        }

        private void MultiLockEditorObjectError(object sender, EventArgs e)
        {
            var editor = sender as LockEditor;
            // Only a LockEditor sender that reports an error shows the warning.
            if (editor == null || !editor.ContainsError) return;
            MessageBox.Show(string.Format("{0}\n{1}", editor.ErrorText, Resources.Str_MpOnlyForReading), Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // The error is reset only after the user has dismissed the warning.
            editor.ResetError();
        }
        #endregion

        #region Состояние меню
        /// <summary>
        /// Enables the grid menu items the cell allows: a closed day or a plan edited by someone
        /// else only reads, an empty cell only takes new spots, a spot of an own plan is editable.
        /// </summary>
        private void UpdateMenuItemsState(object tag, bool dayClosed)
        {
            var spot = tag as ReferenceSet<Phonogram>.ReferenceItem;
            // Read covers a closed day or a spot of a locked plan; otherwise a null tag (an empty
            // cell) gives Addition. A reference item whose Value is null on an open day stays
            // Write.
            MenuItemsAvailableState state = MenuItemsAvailableState.Write;
            if (dayClosed || (spot != null && spot.Value != null && IsObjectLocked(spot.Value.MediaPlan.Id)))
                state = MenuItemsAvailableState.Read;
            else if (spot == null)
                state = MenuItemsAvailableState.Addition;
            List<object> allowed;
            // With no entry for the state, every menu item keeps its current Enabled value.
            if (!menuItemsAvailable.TryGetValue(state, out allowed)) return;
            foreach (ContextMenuStrip menu in new[] { HorizontalGridContextMenu, VerticalGridContextMenu })
                foreach (ToolStripItem item in menu.Items)
                    SetMenuItemAvailable(item, allowed);
        }

        private static void SetMenuItemAvailable(ToolStripItem item, List<object> allowed)
        {
            if (item is ToolStripSeparator) return;
            var shortcut = item.Tag as MpShortcut;
            // Items tagged with an MpShortcut are matched by their shortcut type and all other
            // items by the Tag itself. An untagged item is enabled only if the allowed list
            // contains null.
            item.Enabled = allowed.Contains(shortcut != null ? shortcut.ShortCutType : item.Tag);
            var menuItem = item as ToolStripMenuItem;
            // Recursion applies the same state to nested drop-down items; separators were already
            // skipped because they carry no tag.
            if (menuItem != null)
                foreach (ToolStripItem subItem in menuItem.DropDownItems)
                    SetMenuItemAvailable(subItem, allowed);
        }
        #endregion

        #region Панели фильтров
        private void ShowStatusFilters(bool show)
        {
            foreach (ToolStripItem item in new ToolStripItem[] { mediaplanFilterLabel, armourMpBtnFilter, approveMpBtnFilter, airMpBtnFilter, blockedMpBtnFilter, clearFiltersBtn })
                item.Visible = show;
        }

        private void ShowBlockFilters(bool show)
        {
            foreach (ToolStripItem item in new ToolStripItem[] { advertisingBlocksBtn, newsBlocksBtn, showBlocksBtn, musicBlocksBtn, untypedBlocksBtn })
                item.Visible = show;
        }

        private void StatusFiltersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The check is flipped first and visibility then follows the new value, so the menu
            // and the toolbar stay in step.
            StatusFiltersToolStripMenuItem.Checked = !StatusFiltersToolStripMenuItem.Checked;
            ShowStatusFilters(StatusFiltersToolStripMenuItem.Checked);
        }

        private void BlockFiltersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BlockFiltersToolStripMenuItem.Checked = !BlockFiltersToolStripMenuItem.Checked;
            ShowBlockFilters(BlockFiltersToolStripMenuItem.Checked);
        }
        #endregion

        #region Меню настроек
        private void SettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var settingsForm = new MediaplanSettings(CurrentComponent))
            {
                // Only an OK result rebuilds the form for the current date; a cancel leaves the
                // form as it is.
                if (settingsForm.ShowDialog(this) == DialogResult.OK)
                    RebuildFormAndUpdateData(currentDate);
            }
        }

        private void ConflictsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu check mirrors the panel: it is checked while the conflicts panel is
            // expanded.
            RightSplitContainer.Panel2Collapsed = !RightSplitContainer.Panel2Collapsed;
            ConflictsToolStripMenuItem.Checked = !RightSplitContainer.Panel2Collapsed;
        }

        private void CloseDayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CloseDayBtn_Click(sender, e);
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion

        #region Проверка конфликтов
        /// <summary>
        /// Raised on the checker's thread; the UI timer redraws the grids on the UI thread.
        /// </summary>
        private void OnCheckSpotsConflictDone()
        {
            // The queue is locked because this runs on the checker's thread; it only enqueues and
            // never touches controls.
            lock (uiEventsQueue) uiEventsQueue.Enqueue(UiEvents.UpdateConflicts);
        }

        private void OnUpdateUiTimeTick(object sender, EventArgs e)
        {
            bool update = false;
            // All queued events are drained in one pass, so several completions between ticks lead
            // to a single redraw. The lock covers only the dequeuing, and invalidation happens
            // outside it.
            lock (uiEventsQueue)
                while (uiEventsQueue.Count > 0)
                    update |= uiEventsQueue.Dequeue() == UiEvents.UpdateConflicts;
            if (!update) return;
            VerticalGrid.Invalidate();
            SpotsGrid.Invalidate();
        }
        #endregion

        #region Медиапланы и ролики
        /// <summary>
        /// Extracts schedules of the selected multi-local plan into a plan of their own.
        /// </summary>
        private void mediaPlanExtractScheduleBtn_Click(object sender, EventArgs e)
        {
            MediaPlan plan = GetSelectedMediaPlan();
            // Only multi-local plans have schedules to extract; other plans are ignored silently.
            if (plan == null || plan.PlanType != MediaPlanType.MultiLocal) return;
            if (IsObjectLocked(plan.Id))
            {
                MessageBox.Show(Resources.Str_MpOnlyForReading, Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            var selectForm = new ExtractSchedule(plan);
            selectForm.SetMultiSelectItems(true);
            selectForm.SetTitleAndButton(Resources.Str_ExtractSchedule, Resources.Str_Extract);
            if (selectForm.ShowDialog(this) != DialogResult.OK) return;
            // Pending changes are committed first, and if that fails nothing is extracted.
            if (!DoSaveChanges(CommitedOperations.FourthOperation)) return;
            // The checked ids become one comma-separated string, so ids 3, 7 and 9 give "3,7,9".
            string schedules = string.Join(",", selectForm.CheckedSchedulesId.ToArray());
            // With auto-naming on, the new plan gets the next generated name; otherwise it reuses
            // the source plan's name.
            string name = CurrentComponent.Settings.MediaplanNameAutoGenerate ? CurrentComponent.DataAccessor.GetNextMediaplanName() : plan.Name;
            if (!CurrentComponent.DataAccessor.GoForExtractSchedule(plan.Id, name, schedules, true))
            {
                MessageBox.Show(Resources.Str_CannotSchedulesExtract, Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            CurrentComponent.WriteLog(string.Format("@ Extract schedule from mediaplan @ Mediaplan={0}({1}), Schedules={2}", plan.Id, plan.Name, schedules), Actions.ExtractOtherMediaplan);
            // After a successful extraction the plan's cached data and its LoadedMediaplans entry
            // are dropped before the form is rebuilt.
            CurrentComponent.DataAccessor.ClearMediaPlanCache(plan.Id);
            LoadedMediaplans.Remove(plan.Id);
            RebuildFormAndUpdateData(currentDate);
            if (OnExtractScheduleFinish != null) OnExtractScheduleFinish();
        }

        private Phonogram GetSelectedSpot()
        {
            // Only the first selected row counts; the result is null when nothing is selected or
            // the bound item is not a Phonogram.
            return SpotsGrid.SelectedRows.Count == 0 ? null : SpotsGrid.SelectedRows[0].DataBoundItem as Phonogram;
        }

        /// <summary>
        /// Replaces the selected federal spot by a local one in this schedule, or back.
        /// </summary>
        private void changeFederalSpot_Click(object sender, EventArgs e)
        {
            Phonogram spot = GetSelectedSpot();
            // Spots of locked plans cannot be replaced.
            if (spot == null || IsObjectLocked(spot.MediaPlan.Id)) return;
            if (new ReplaceSpot(CurrentComponent, spot, AdvertisingSchedule).ShowDialog(this) != DialogResult.OK) return;
            // Only after OK are the attributes saved, the spot list and horizontal cells redrawn,
            // and the form marked as changed.
            CurrentComponent.DataAccessor.UpdatePhonogramAtrributes(spot);
            SpotsGridBindingSource.ResetBindings(false);
            RedrawAllHorizontalCells();
            IndicateChanges(true);
        }

        private void OnSpotsGridCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index is the header row, which adds nothing.
            if (e.RowIndex < 0) return;
            Phonogram spot = GetSelectedSpot();
            if (spot != null) AddSpot(HorizontalGrid, spot);
        }

        private void OnSpotsGridCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only a left press on a data row arms a drag, and any other press disarms it.
            // Cursor.Position is used because the event's X and Y are relative to the cell, while
            // MouseMove reports grid client coordinates.
            spotsDragStart = e.Button == MouseButtons.Left && e.RowIndex >= 0 ? SpotsGrid.PointToClient(Cursor.Position) : Point.Empty;
        }

        private void OnSpotsGridMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || spotsDragStart == Point.Empty) return;
            Size dragSize = SystemInformation.DragSize;
            // A drag starts only once the pointer leaves the system drag rectangle. With a 4x4
            // size and a start at (100,50), a move to (102,53) is ignored and a move to (105,50)
            // starts the drag.
            if (Math.Abs(e.X - spotsDragStart.X) < dragSize.Width && Math.Abs(e.Y - spotsDragStart.Y) < dragSize.Height) return;
            // Disarming here means one press starts at most one drag.
            spotsDragStart = Point.Empty;
            Phonogram spot = GetSelectedSpot();
            // Spots of multi-local plans are never dragged out.
            if (spot != null && spot.MediaPlan.PlanType != MediaPlanType.MultiLocal)
                SpotsGrid.DoDragDrop(new DragDropData(spot, Position.Empty), DragDropEffects.Copy);
        }

        /// <summary>
        /// The spot list is a drag source only.
        /// </summary>
        private void OnSpotsGridDragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
        }

        private void OnSpotsGridDragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// A spot of the list dropped on a block of the horizontal grid is added to that block.
        /// </summary>
        private Phonogram GetDroppedSpot(DragEventArgs e, out Position position)
        {
            // The drop point arrives in screen coordinates, so it is converted to grid client
            // space before it is mapped to a cell position.
            position = HorizontalGrid.PositionAtPoint(HorizontalGrid.PointToClient(new Point(e.X, e.Y)));
            var data = e.Data.GetData(typeof(DragDropData)) as DragDropData;
            if (position == Position.Empty || data == null) return null;
            var cell = HorizontalGrid[position] as SourceGrid.Cells.Cell;
            // Positions without a Cell, and cells tagged CellState.Unused, refuse the drop.
            if (cell == null || (cell.Tag is CellState && (CellState)cell.Tag == CellState.Unused)) return null;
            var spot = data.Data as Phonogram;
            return spot == null || IsObjectLocked(spot.MediaPlan.Id) ? null : spot;
        }

        private void OnHorizontalGridDragOver(object sender, DragEventArgs e)
        {
            Position position;
            // DragOver and DragDrop share GetDroppedSpot, so the Copy cursor shows exactly where a
            // drop would be accepted.
            e.Effect = GetDroppedSpot(e, out position) != null ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void OnHorizontalGridDragDrop(object sender, DragEventArgs e)
        {
            Position position;
            Phonogram spot = GetDroppedSpot(e, out position);
            if (spot == null) return;
            // Focusing the drop cell makes it the grid's current position before AddSpot, the same
            // call the double-click path makes.
            HorizontalGrid.Selection.Focus(position, true);
            AddSpot(HorizontalGrid, spot);
        }
        #endregion
    }
}
