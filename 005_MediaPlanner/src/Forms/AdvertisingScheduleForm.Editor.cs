/*
 * Handles the editing parts of the advertising schedule form: the save prompt, loading the
 * mediaplan list and its spots, marking mediaplans locked by other editors, and building the two
 * SourceGrid grids. HorizontalGrid holds block info columns and one column per day, and
 * VerticalGrid holds one column per spot plus remain and busy columns. The row for block y sits at
 * the same index in both grids, and each filter shows or hides that index in both at once so the
 * grids stay aligned. Each grid rebuild detaches its event handlers first and reattaches them only
 * once the layout is complete. Mediaplans and their spot lists are cached by id in
 * LoadedMediaplans and MediaplanSpots, so each is fetched from the data accessor at most once.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevAge.Drawing;
using MediaPlanner.ObjectModel;
using MediaPlanner.ObjectModel.GridCells;
using MediaPlanner.Properties;
using SourceGrid;
using Position = SourceGrid.Position;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;

#endregion

namespace MediaPlanner.Forms
{
    public partial class AdvertisingScheduleForm : Form, IAdvertisingScheduleEditor
    {
        #region event handlers

        #region Form events

        /// <summary>
        /// Returns true when the caller may go on and false only when the user picks Cancel. With
        /// no pending changes it returns true at once. Otherwise the settings entry for
        /// commitedOperations decides: if it is disabled, None leaves the changes untouched and any
        /// other value saves them without asking; if it is enabled, the user is asked
        /// Yes/No/Cancel.
        /// </summary>
        private bool DoSaveChanges(CommitedOperations commitedOperations)
        {
            if (ContainsChanges)
            {
                CommitedOperation operation = CurrentComponent.Settings.GetCommitedOperationByType(commitedOperations);
                // A missing settings entry counts as enabled, so the user is prompted in that
                // case.
                bool IsCommitedOperationEnabled = operation != null ? operation.OperationUsed : true;
                if (commitedOperations == CommitedOperations.None && !IsCommitedOperationEnabled)
                {
                    // The changes are neither saved nor reset here; they stay pending in the form.
                    return true;
                }
                if (commitedOperations != CommitedOperations.None && !IsCommitedOperationEnabled)
                {
                    SaveChanges(); //Save
                    return true;
                }
                else
                {
                    // Reached whenever the operation is enabled, including for
                    // CommitedOperations.None.
                    DialogResult result = MessageBox.Show(MediaPlanner.Properties.Resources.Str_SaveChangesText,
                        MediaPlanner.Properties.Resources.Str_SaveChangesTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        SaveChanges();
                    }
                    else if (result == DialogResult.No)
                    {
                        // No discards the pending changes so the caller continues from the stored
                        // state.
                        ResetChanges();
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        // This is the only path in the method that returns false.
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion Form events

        #endregion event handlers

        #region mediaplan methods

        /// <summary>
        /// Replaces the mediaplan list with a fresh table view for the current network, schedule
        /// and date range, then sorts it by name.
        /// </summary>
        private void LoadMediaplansGrid()
        {
            // PaymentWay is pointed at the PaymentColor column before the new data source is
            // bound.
            this.PaymentWay.ColorColumnName = "PaymentColor";
            // Binding is suspended during the swap; GetSelectedMediaPlan returns null while it is
            // suspended, so selection handlers see no plan mid-reload.
            MediaPlansBindingSource.SuspendBinding();
            MediaPlansBindingSource.DataSource = CurrentComponent.DataAccessor.CreateMediaPlanTableView(AdvertisingNetwork, AdvertisingSchedule,
                AdvertisingDateBegin, AdvertisingDateEnd);
            MediaPlansBindingSource.ResumeBinding();

            // The lookup by name yields null when the column is absent, and sorting is then
            // skipped.
            DataGridViewColumn SortedColumn = AdvertisingMediaplansGrid.Columns["mediaplanNameColumn2"];
            if (SortedColumn != null)
            {
                AdvertisingMediaplansGrid.Sort(SortedColumn, ListSortDirection.Ascending);
            }
        }

        /// <summary>
        /// Counts back from AdvertisingDateEnd. For example, with DaysCount 10 a date two whole
        /// days before the end gives 10 - 2 = 8. TimeSpan.Days truncates, so a time of day on
        /// either date can shift the result by one.
        /// </summary>
        private int GetGridBlockIndexByDate(DateTime date)
        {
            return this.DaysCount - (this.AdvertisingDateEnd -date).Days;
        }

        private int GetHorizontalGridColumnIndexByDate(DateTime date)
        {
            // Shifts the block index past the fixed info columns to give a HorizontalGrid column
            // index.
            return AdvertisingScheduleForm.StaticHorizGridCols + GetGridBlockIndexByDate(date);
        }

        #region Conflicts

        /// <summary>
        /// Walks every block row and shows or hides the same row in both grids according to the
        /// type filter, the only-filled-rows button and the show-conflicts button.
        /// </summary>
        private void VisibleCellsByFilters()
        {
            List<GridBlockType> filterByTypes = GetVisibleBlockTypes();
            for (int y = 0; y < advertisingGridView.RowsCount; y++)
            {
                // Block row y sits below the fixed header rows, so its grid row is y plus
                // StaticHorizGridRows.
                int horizontallGridCellRow = y + AdvertisingScheduleForm.StaticHorizGridRows;
                // Only the block in the first day column is checked to decide the row's
                // visibility.
                GridBlock block = advertisingGridView.GetBlock(0, y);
                if (block == null)
                {
                    // With only-filled-rows on, a row without a block is always hidden.
                    if (onlyFilledRowsBtn.Checked)
                    {
                        HorizontalGrid.Rows.ShowRow(horizontallGridCellRow, false);
                        VerticalGrid.Rows.ShowRow(horizontallGridCellRow, false);
                    }
                    else
                    {
                        bool visible = true;
                        // Without a block, the type is recovered from the localized text in the
                        // type column and mapped back to a GridBlockType. Text that matches none
                        // of the five names leaves the row visible.
                        ICell horGridCell = HorizontalGrid[AdvertisingScheduleForm.StaticHorizGridCols + y, 1];
                        if (horGridCell != null && horGridCell.Value != null)
                        {
                            string gridBlockType = horGridCell.Value.ToString();
                            if (gridBlockType == Properties.Resources.Str_GridBlockType_Advertisement)
                            {
                                visible = filterByTypes.Contains(GridBlockType.Advertisement);
                            }
                            if (gridBlockType == Properties.Resources.Str_GridBlockType_Music)
                            {
                                visible = filterByTypes.Contains(GridBlockType.Music);
                            }
                            if (gridBlockType == Properties.Resources.Str_GridBlockType_News)
                            {
                                visible = filterByTypes.Contains(GridBlockType.News);
                            }
                            if (gridBlockType == Properties.Resources.Str_GridBlockType_Show)
                            {
                                visible = filterByTypes.Contains(GridBlockType.Show);
                            }
                            if (gridBlockType == Properties.Resources.Str_GridBlockType_Undefined)
                            {
                                visible = filterByTypes.Contains(GridBlockType.Undefined);
                            }                            
                        }
                        HorizontalGrid.Rows.ShowRow(horizontallGridCellRow, visible);
                        VerticalGrid.Rows.ShowRow(horizontallGridCellRow, visible);
                    }
                }
                else
                {
                    // A row with a block stays visible only when all three checks pass.
                    bool visibleByType = filterByTypes.Contains(block.Type);
                    bool visibleByPhonograms = true;
                    // With only-filled-rows on, a block holding no phonograms hides its row.
                    if (onlyFilledRowsBtn.Checked && block.Phonograms.Count == 0)
                    {
                        visibleByPhonograms = false;
                    }
                    bool visibleByConflicts = true;
                    if (showConflictButton.Checked)
                    {
                        // Conflicts are read from the HorizontalGridCell at this position. If the
                        // cell is of another type or returns no conflict object, the row stays
                        // visible.
                        ICell cell = HorizontalGrid[horizontallGridCellRow, AdvertisingScheduleForm.StaticHorizGridCols];
                        if (cell != null && cell is HorizontalGridCell)
                        {
                            GridBlockConflicts conflict = (cell as HorizontalGridCell).GetGridBlockConflicts();
                            // Only a conflict object that reports no conflict hides the row.
                            if (conflict != null && !conflict.ConflictExists())
                            {
                                visibleByConflicts = false;
                            }
                        }
                    }
                    bool visible = visibleByType && visibleByPhonograms && visibleByConflicts;
                    HorizontalGrid.Rows.ShowRow(horizontallGridCellRow, visible);
                    VerticalGrid.Rows.ShowRow(horizontallGridCellRow, visible);
                }
            }
        }

        #region show conflicts panel

        /// <summary>
        /// Marks mediaplans in the loaded list that are locked by another editor. It clears
        /// readOnlyMediaplansId, asks the data accessor which of the listed plans are locked,
        /// writes each lock owner into the row's editor_name column and adds that lock to
        /// readOnlyMediaplansId. Every path returns true.
        /// </summary>
        private bool CheckMediaplansOnloaded()
        {
            List<string> lockedQuery = new List<string>();
            // Cleared first, so locks from an earlier list do not carry over, even when an early
            // return follows.
            readOnlyMediaplansId.Clear();
            DataTable mediaplansTable = (DataTable)MediaPlansBindingSource.DataSource;

            if (mediaplansTable == null)
            {
                return true;
            }
            int id;
            string mpName;
            foreach (DataRow mer in mediaplansTable.Rows)
            {
                id = (int)mer["id"];
                mpName = (string)mer["name"];                
                // Each key is the prepared name and the id joined by an underscore and wrapped in
                // single quotes; for example, if PrepareObject returns Spring for id 12, the key
                // is 'Spring_12'.
                lockedQuery.Add(string.Format("'{0}_{1}'", LockEditor.PrepareObject(mpName), id));
            }
            if (lockedQuery.Count == 0)
            {
                return true;
            }
            List<LockedMediaplan> lockedMediaplans = CurrentComponent.DataAccessor.GetLockedMediaplans(lockedQuery);
            if (lockedMediaplans.Count == 0)
            {
                return true;
            }
            foreach (DataRow mer in mediaplansTable.Rows)
            {
                int mediaplanId = (int)mer["id"];                      
                // Locks are matched to rows by Id alone; the name part of the key plays no role
                // here.
                int lmIndex = lockedMediaplans.FindIndex((obj) => { return obj.Id == mediaplanId; });
                if (lmIndex != -1)
                {
                    LockedMediaplan lm = lockedMediaplans[lmIndex];
                    // Writing into the bound DataTable makes the lock owner appear in the
                    // mediaplan grid row.
                    mer["editor_name"] = lm.Owner;
                    readOnlyMediaplansId.Add(lm);
                }
            }
           
            return true;
        }

        #endregion show conflicts panel

        #endregion Conflicts

        #endregion mediaplan methods

        #region Spots

        /// <summary>
        /// Returns null when no row is selected or the binding is suspended during a reload.
        /// Otherwise it uses the id of the first selected row, loads that plan once into
        /// LoadedMediaplans, and then returns the same cached instance on every later call.
        /// </summary>
        public MediaPlan GetSelectedMediaPlan()
        {
            if (this.AdvertisingMediaplansGrid.SelectedRows.Count < 1 || MediaPlansBindingSource.IsBindingSuspended)
            {
                return null;
            }
            int medisPlanId = (int)this.AdvertisingMediaplansGrid.SelectedRows[0].Cells[mediaPlanIdColumn.Name].Value;
            if (!LoadedMediaplans.ContainsKey(medisPlanId))
            {
                LoadedMediaplans.Add(medisPlanId, CurrentComponent.DataAccessor.GetMediaPlan(medisPlanId));
            }
            return LoadedMediaplans[medisPlanId];
        }

        /// <summary>
        /// Rebinds the spots grid either to the selected plan's phonograms or to the phonograms of
        /// every plan in the list. Per-plan phonogram sets are cached in MediaplanSpots by id.
        /// </summary>
        private void LoadMediaplanSpots(MediaPlan plan, bool onlySelectedMediaplanSpots)
        {
            // Cleared first, so a null plan leaves the spots grid empty. The all-plans mode also
            // needs a non-null plan to get past the check below.
            SpotsGridBindingSource.DataSource = null;
            if (plan == null)
            {
                return;
            }
            BindingSet<Phonogram> phonogramsBs = null;
            if (onlySelectedMediaplanSpots)
            {
                if (!MediaplanSpots.ContainsKey(plan.Id))
                {
                    // The BindingSet kept in the cache is bound directly, so edits through the
                    // grid land in the cached set.
                    MediaplanSpots.Add(plan.Id, new BindingSet<Phonogram>(CurrentComponent.DataAccessor.GetPhonograms(plan)));
                }
                phonogramsBs = MediaplanSpots[plan.Id];
            }
            else
            {
                // Each call concatenates the per-plan cached sets into a new combined list, in the
                // row order of the mediaplan grid.
                List<Phonogram> spots = new List<Phonogram>();
                for (int i = 0; i < this.AdvertisingMediaplansGrid.RowCount; i++)
                {
                    int mediaplanId = (int)this.AdvertisingMediaplansGrid.Rows[i].Cells[mediaPlanIdColumn.Name].Value;
                    // This plan object serves only as the argument to GetPhonograms when the id is
                    // not yet cached.
                    MediaPlan lmPlan = new MediaPlan(CurrentComponent.DataAccessor, mediaplanId, true);
                    if (!MediaplanSpots.ContainsKey(mediaplanId))
                    {
                        MediaplanSpots.Add(mediaplanId, new BindingSet<Phonogram>(CurrentComponent.DataAccessor.GetPhonograms(lmPlan)));
                    }
                    spots.AddRange(MediaplanSpots[mediaplanId]);
                }
                phonogramsBs = new BindingSet<Phonogram>(spots);
            }
            if (phonogramsBs == null)
            {
                return;
            }
            // Binding is suspended around the swap so the grid refreshes once with the new set.
            SpotsGridBindingSource.SuspendBinding();
            SpotsGridBindingSource.DataSource = phonogramsBs;
            SpotsGridBindingSource.ResumeBinding();
        }

        /// <summary>
        /// The new mode is the inverse of Checked as it stands when the handler runs. Checked is
        /// then written back, so afterwards it equals OnlySelectedMediaplanSpots. For example, if
        /// the button is unchecked, the grid shows only the selected plan's spots and the button
        /// ends up checked.
        /// </summary>
        private void filterSpotsButton_Click(object sender, EventArgs e)
        {
            OnlySelectedMediaplanSpots = !filterSpotsButton.Checked;
            LoadMediaplanSpots(GetSelectedMediaPlan(), OnlySelectedMediaplanSpots);
            filterSpotsButton.Checked = OnlySelectedMediaplanSpots;
        }

        #endregion Spots

        #region grid methods

        #region GuiGridUtil

        /// <summary>
        /// Maps a weekday to its localized resource name; a value outside the seven enum members
        /// gives an empty string.
        /// </summary>
        private string GetDayOfWeek(DayOfWeek dow)
        {
            switch (dow)
            {
                case DayOfWeek.Sunday:
                    return Properties.Resources.Str_Sunday;
                case DayOfWeek.Monday:
                    return Properties.Resources.Str_Monday;
                case DayOfWeek.Tuesday:
                    return Properties.Resources.Str_Tuesday;
                case DayOfWeek.Wednesday:
                    return Properties.Resources.Str_Wednesday;
                case DayOfWeek.Thursday:
                    return Properties.Resources.Str_Thursday;
                case DayOfWeek.Friday:
                    return Properties.Resources.Str_Friday;
                case DayOfWeek.Saturday:
                    return Properties.Resources.Str_Saturday;
                default:
                    return "";
            }
        }

        /// <summary>
        /// monthNum is 1-based, so 1 gives the January resource. Values outside 1–12 throw
        /// IndexOutOfRangeException. The array is rebuilt on each call.
        /// </summary>
        private string GetMonthName(int monthNum)
        {
            string[] months = {Properties.Resources.Str_January,Properties.Resources.Str_February,Properties.Resources.Str_March,
                                Properties.Resources.Str_April,Properties.Resources.Str_May,Properties.Resources.Str_June,
                                Properties.Resources.Str_July,Properties.Resources.Str_August,Properties.Resources.Str_September,
                                Properties.Resources.Str_October,Properties.Resources.Str_November,Properties.Resources.Str_December};
            return months[monthNum - 1];
        }

        private SourceGrid.Cells.ColumnHeader CreateColumnHeader(string name, ColumnType columnType)
        {
            // A null or empty name creates a header with no caption; CreateColumnFooter relies on
            // this.
            SourceGrid.Cells.ColumnHeader column = string.IsNullOrEmpty(name) ? new SourceGrid.Cells.ColumnHeader() : new SourceGrid.Cells.ColumnHeader(name);
            column.AutomaticSortEnabled = false;
            // Tagging headers as Disabled gives them the same state marker as cells from
            // CreateDisabledCell.
            column.Tag = MediaPlanner.ObjectModel.GridCells.CellState.Disabled;
            column.ResizeEnabled = false;
            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
            view.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;

            // colors
            if (columnType == ColumnType.Normal)
            {
                view.BackColor = Color.FromKnownColor(System.Drawing.KnownColor.ControlLight);
            }
            else if (columnType == ColumnType.Error)
            {
                // Error headers use the configured conflict color and a bold 8 pt font in the
                // form's font family. Column types other than Normal and Error keep the view's
                // default back color.
                view.BackColor = CurrentComponent.Settings.DefaultConflictColor;
                view.Font = new Font(Font.FontFamily.Name, 8, FontStyle.Bold);
            }
            //borders
            view.Border = new DevAge.Drawing.RectangleBorder(new BorderLine(Color.White, 0.1f, System.Drawing.Drawing2D.DashStyle.Solid, 0f));
            column.View = view;
            return column;
        }

        private SourceGrid.Cells.ColumnHeader CreateColumnFooter()
        {
            // A footer is a blank Normal header that callers stretch across the whole last row.
            return CreateColumnHeader(null, ColumnType.Normal);
        }

        private SourceGrid.Cells.Cell CreateCell(GridBlock gridBlock)
        {
            // Horizontal cells are bound to a GridBlock and take the form as their owner.
            HorizontalGridCell result = new HorizontalGridCell(this, gridBlock);
            return result;
        }

        private SourceGrid.Cells.Cell CreateCell(ReferenceSet<Phonogram>.ReferenceItem phRef, int row, int column)
        {
            // Vertical cells are bound to a phonogram reference and record their own row and
            // column.
            VerticalGridCell result = new VerticalGridCell(this, phRef, row, column);
            return result;
        }

        #endregion GuiGridUtil

        #region Grid Elements

        // disabled cell

        private SourceGrid.Cells.Cell CreateDisabledCell()
        {
            SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
            // Light grey marks cells that take no input; the Disabled tag carries the same meaning
            // as for headers.
            view.BackColor = Color.FromArgb(0xEE, 0xEE, 0xEE);
            SourceGrid.Cells.Cell cell = new SourceGrid.Cells.Cell();
            cell.View = view;
            cell.Tag = MediaPlanner.ObjectModel.GridCells.CellState.Disabled;
            return cell;
        }

        #endregion Grid Elements

        #region HorizontalGrid

        /// <summary>
        /// Rebuilds the HorizontalGrid layout for daysCount days from startDate, then resizes
        /// VerticalGrid to fill the rest of the parent. Handlers are detached during the rebuild so
        /// they do not run against a half-built grid.
        /// </summary>
        private void CreateHorizontalGrid(DateTime startDate, int daysCount)
        {
            UnRegisterHorizontalGridEvents();
            HorizontalGrid.HScrollBar.Hide();
            HorizontalGrid.VScrollBar.Hide();
            HorizontalGrid.Selection.EnableMultiSelection = false;
            HorizontalGrid.Selection.ResetSelection(false);
            HorizontalGrid.Columns.Clear();

            // Rows: the fixed header rows, one per block row of advertisingGridView, and the
            // bottom empty row. Columns: the fixed info columns plus one per day.
            HorizontalGrid.Redim(AdvertisingScheduleForm.StaticHorizGridRows + advertisingGridView.RowsCount +
                AdvertisingScheduleForm.BottomEmptyRow, AdvertisingScheduleForm.StaticHorizGridCols + daysCount);
            HorizontalGrid.FixedColumns = AdvertisingScheduleForm.StaticHorizGridCols;
            HorizontalGrid.FixedRows = AdvertisingScheduleForm.StaticHorizGridRows;

            //Header
            HorizontalGrid[0, 0] = CreateColumnHeader(Properties.Resources.Str_AdversitimentBlockColumnTitle, ColumnType.Normal);
            HorizontalGrid[0, 0].ColumnSpan = StaticHorizGridCols;

            // Time, type and duration headers each span header rows 1 and 2; their visibility
            // comes from the user's column settings.
            HorizontalGrid[1, 0] = CreateColumnHeader(Properties.Resources.Str_AdversitimentTimeColumnTitle, ColumnType.Normal);
            HorizontalGrid[1, 0].RowSpan = 2;
            HorizontalGrid[1, 0].Column.Width = 55;
            HorizontalGrid[1, 0].Column.Visible = CurrentComponent.Settings.GetHorizontalGridColumnByType(HorizontalGridColumn.TimeColumn).Visible;

            HorizontalGrid[1, 1] = CreateColumnHeader(Properties.Resources.Str_AdversitimentTypeColumnTitle, ColumnType.Normal);
            HorizontalGrid[1, 1].RowSpan = 2;
            HorizontalGrid[1, 1].Column.Width = 30;
            HorizontalGrid[1, 1].Column.Visible = CurrentComponent.Settings.GetHorizontalGridColumnByType(HorizontalGridColumn.TypeColumn).Visible;

            HorizontalGrid[1, 2] = CreateColumnHeader(Properties.Resources.Str_AdversitimentDurationColumnTitle, ColumnType.Normal);
            HorizontalGrid[1, 2].RowSpan = 2;
            HorizontalGrid[1, 2].Column.Width = 40;
            HorizontalGrid[1, 2].Column.Visible = CurrentComponent.Settings.GetHorizontalGridColumnByType(HorizontalGridColumn.DurationColumn).Visible;

            //Month row
            int daysInStartMonth = DateTime.DaysInMonth(startDate.Year, startDate.Month) - startDate.Day;
            // One month header is used only when daysCount does not exceed the days remaining
            // after the start day.
            if (daysInStartMonth >= daysCount)
            {
                // one month
                HorizontalGrid[0, StaticHorizGridCols] = CreateColumnHeader(GetMonthName(startDate.Month), ColumnType.Normal);
                HorizontalGrid[0, StaticHorizGridCols].ColumnSpan = daysCount;
                HorizontalGrid.InvalidateCell(new Position(0, StaticHorizGridCols));
            }
            else if (daysInStartMonth < daysCount)
            {
                // The first span j covers the start day through month end (12 days for 20
                // January). Each later month spans its full length or the days left, whichever is
                // smaller. For example, 45 days from 20 January in a non-leap year give spans of
                // 12, 28 and 5.
                int i = 0, j = daysInStartMonth + 1;
                DateTime tmpDate = startDate;
                while (i < daysCount)
                {
                    HorizontalGrid[0, StaticHorizGridCols + i] = CreateColumnHeader(GetMonthName(tmpDate.Month), ColumnType.Normal);
                    HorizontalGrid[0, StaticHorizGridCols + i].ColumnSpan = j;
                    HorizontalGrid.InvalidateCell(new Position(0, StaticHorizGridCols + i));
                    i += j;
                    // Advancing by the span lands on the first day of the next month, because
                    // every span except the last ends at a month end.
                    tmpDate = tmpDate + TimeSpan.FromDays(j);
                    int daysInMonth = DateTime.DaysInMonth(tmpDate.Year, tmpDate.Month);
                    int daysLeft = daysCount - i;
                    j = daysInMonth >= daysLeft ? daysLeft : daysInMonth;
                }
            }
            //Days
            for (int i = 0; i < daysCount; i++)
            {
                var date = startDate + TimeSpan.FromDays(i);

                // Header row 1 shows the day number and row 2 the localized weekday, each in a
                // fixed 34-pixel column.
                HorizontalGrid[1, StaticHorizGridCols + i] = CreateColumnHeader(date.Day.ToString(), ColumnType.Normal);
                HorizontalGrid[1, StaticHorizGridCols + i].Column.Width = 34;
                HorizontalGrid.InvalidateCell(new Position(1, StaticHorizGridCols + i));

                HorizontalGrid[2, StaticHorizGridCols + i] = CreateColumnHeader(GetDayOfWeek(date.DayOfWeek), ColumnType.Normal);
                HorizontalGrid[2, StaticHorizGridCols + i].Column.Width = 34;
                HorizontalGrid.InvalidateCell(new Position(2, StaticHorizGridCols + i));
            }

            //Footer
            HorizontalGrid[HorizontalGrid.RowsCount - 1, 0] = CreateColumnFooter();
            // The footer spans every column of the last row.
            HorizontalGrid[HorizontalGrid.RowsCount - 1, 0].ColumnSpan = HorizontalGrid.ColumnsCount;

            // The width is measured through the header cells in row 1, counting only visible
            // columns; 4 pixels are added on top.
            int gridWidth = 0;
            for (int i = 0; i < StaticHorizGridCols + daysCount; i++)
            {
                if (HorizontalGrid[1, i].Column.Visible)
                {
                    gridWidth += HorizontalGrid[1, i].Column.Width;
                }
            }
            HorizontalGrid.Width = gridWidth + 4;
            // VerticalGrid starts where HorizontalGrid ends and takes the rest of the parent's
            // width.
            VerticalGrid.Location = new System.Drawing.Point(HorizontalGrid.Width, VerticalGrid.Location.Y);
            VerticalGrid.Width = VerticalGrid.Parent.Width - HorizontalGrid.Width;
            RegisterHorizontalGridEvents();
        }

        private void RegisterHorizontalGridEvents()
        {
            // Detaching first means repeated registration never subscribes a handler twice.
            UnRegisterHorizontalGridEvents();
            HorizontalGrid.VScrollPositionChanged += HorizontalGrid_VScrollPositionChanged;
            HorizontalGrid.Selection.SelectionChanged += OnHorizontalGridSelectionChanged;
            HorizontalGrid.MouseMove += OnHorizontalGridMouseMove;
            HorizontalGrid.DragOver += OnHorizontalGridDragOver;
            HorizontalGrid.DragDrop += OnHorizontalGridDragDrop;
        }

        private void UnRegisterHorizontalGridEvents()
        {
            HorizontalGrid.VScrollPositionChanged -= HorizontalGrid_VScrollPositionChanged;
            HorizontalGrid.Selection.SelectionChanged -= OnHorizontalGridSelectionChanged;
            HorizontalGrid.MouseMove -= OnHorizontalGridMouseMove;
            HorizontalGrid.DragOver -= OnHorizontalGridDragOver;
            HorizontalGrid.DragDrop -= OnHorizontalGridDragDrop;
        }

        #endregion HorizontalGrid

        #region VerticalGrid

        /// <summary>
        /// Clears the columns and rebuilds the VerticalGrid layout for spotsCount spot columns,
        /// with handlers detached while it runs.
        /// </summary>
        private void CreateVerticalGrid(int spotsCount)
        {
            UnRegisterVerticalGridEvents();
            VerticalGrid.Columns.Clear();
            RemidVerticalGrid(spotsCount);
            RegisterVerticalGridEvents();
        }

        private void RegisterVerticalGridEvents()
        {
            // As with HorizontalGrid, detaching first keeps each handler subscribed at most once.
            UnRegisterVerticalGridEvents();
            VerticalGrid.VScrollPositionChanged += VerticalGrid_VScrollPositionChanged;
            VerticalGrid.Selection.SelectionChanged += OnVerticalGridSelectionChanged;
            VerticalGrid.MouseMove += OnVerticalGridMouseMove;
            VerticalGrid.DragEnter += OnVerticalGridDragEnter;
            VerticalGrid.DragDrop += OnVerticalGridDragDrop;
            VerticalGrid.DragOver += OnVerticalGridDragOver;
            VerticalGrid.DragLeave += OnVerticalGridDragLeave;
            VerticalGrid.QueryContinueDrag += OnVerticalGridQueryContinueDrag;
        }

        private void UnRegisterVerticalGridEvents()
        {
            VerticalGrid.VScrollPositionChanged -= VerticalGrid_VScrollPositionChanged;
            VerticalGrid.Selection.SelectionChanged -= OnVerticalGridSelectionChanged;
            VerticalGrid.MouseMove -= OnVerticalGridMouseMove;
            VerticalGrid.DragEnter -= OnVerticalGridDragEnter;
            VerticalGrid.DragDrop -= OnVerticalGridDragDrop;
            VerticalGrid.DragOver -= OnVerticalGridDragOver;
            VerticalGrid.DragLeave -= OnVerticalGridDragLeave;
            VerticalGrid.QueryContinueDrag -= OnVerticalGridQueryContinueDrag;
        }

        private void RemidVerticalGrid(int spotsCount)
        {
            // The row count follows the same formula as HorizontalGrid, so row indexes line up
            // between the grids. The busy column at spotsCount + 2 exists only when
            // StaticVerticalGridAdditionCols is at least 3.
            VerticalGrid.Redim(StaticVerticalGridRows + advertisingGridView.RowsCount + BottomEmptyRow, StaticVerticalGridAdditionCols + spotsCount);
            for (int i = 0; i < spotsCount + StaticVerticalGridAdditionCols; i++)
            {
                // Header row cells are cleared first so spans left from an earlier layout do not
                // overlap the new headers.
                VerticalGrid[0, i] = null;
            }
            VerticalGrid.FixedRows = StaticVerticalGridRows;
            VerticalGrid.Selection.EnableMultiSelection = false;

            //Header
            VerticalGrid[0, 0] = CreateColumnHeader(Properties.Resources.Str_AdversitimentSpotsColumnTitle, ColumnType.Normal);
            // The spots header spans columns 0 through spotsCount. For example, with 4 spots it
            // covers columns 0–4, remain is column 5 and busy is column 6.
            VerticalGrid[0, 0].ColumnSpan = spotsCount + 1;
            VerticalGrid[0, 0].RowSpan = StaticVerticalGridRows;

            VerticalGrid[0, spotsCount + 1] = CreateColumnHeader(Properties.Resources.Str_AdversitimentRemainColumnTitle, ColumnType.Normal);
            VerticalGrid[0, spotsCount + 1].Column.Width = 60;
            VerticalGrid[0, spotsCount + 1].Column.AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSizeView;
            VerticalGrid[0, spotsCount + 1].RowSpan = StaticVerticalGridRows;
            VerticalGrid[0, spotsCount + 1].Column.Visible = CurrentComponent.Settings.GetVerticalGridColumnByType(VerticalGridColumn.FreeTimeColumn).Visible;

            VerticalGrid[0, spotsCount + 2] = CreateColumnHeader(Properties.Resources.Str_AdversitimentBusyColumnTitle, ColumnType.Normal);
            VerticalGrid[0, spotsCount + 2].Column.Width = 60;
            VerticalGrid[0, spotsCount + 2].Column.AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSizeView;
            VerticalGrid[0, spotsCount + 2].RowSpan = StaticVerticalGridRows;
            VerticalGrid[0, spotsCount + 2].Column.Visible = CurrentComponent.Settings.GetVerticalGridColumnByType(VerticalGridColumn.OccupationTimeColumn).Visible;

            //Footer
            VerticalGrid[VerticalGrid.RowsCount - 1, 0] = CreateColumnFooter();
            // The footer spans all columns of the last row, as in HorizontalGrid.
            VerticalGrid[VerticalGrid.RowsCount - 1, 0].ColumnSpan = VerticalGrid.ColumnsCount;
        }

        #endregion VerticalGrid

        #endregion grid methods

        #region grid mouse events

        private GridBlock GetGridBlock(Wintellect.PowerCollections.Pair<int, int> blockPosition)
        {
            // First is the grid column and Second the grid row; removing the fixed counts gives
            // the block's day and row. For example, StaticHorizGridCols + 2 and
            // StaticHorizGridRows give block (2, 0).
            return advertisingGridView.GetBlock(blockPosition.First - AdvertisingScheduleForm.StaticHorizGridCols, blockPosition.Second -
                AdvertisingScheduleForm.StaticHorizGridRows);
        }

        private void OnHorizontalGridMouseMove(object sender, MouseEventArgs e)
        {
            // The cell under the pointer is passed on as the mouse moves, so conflict information
            // follows the cursor.
            SourceGrid.Position knownPosition = HorizontalGrid.PositionAtPoint(e.Location);
            ShowConflictsInformation(HorizontalGrid[knownPosition]);
        }

        /// <summary>
        /// Starts or stops auto-scrolling through the grid's MouseSelection controller. It does
        /// nothing when the grid, its controller or that controller type is missing.
        /// </summary>
        private void AutoScrollEnable(SourceGrid.Grid grid, bool enable)
        {
            if (grid == null)
            {
                return;
            }
            if (grid.Controller == null)
            {
                return;
            }
            SourceGrid.Cells.Controllers.MouseSelection autoScroll =
                grid.Controller.FindController(typeof(SourceGrid.Cells.Controllers.MouseSelection)) as SourceGrid.Cells.Controllers.MouseSelection;
            if (autoScroll == null)
            {
                return;
            }
            if (enable)
            {
                autoScroll.StartAutoScroll(grid);
            }
            else
            {
                autoScroll.StopAutoScroll();
            }
        }

        #endregion grid mouse events
    }
}
