/*
 * Lets the user edit hourly base costs for one spot show type of a tariff scale. The grid runs in
 * virtual mode: its 24 rows are hours, its extra columns are days, and every cell is read from and
 * written to a BaseCostsTable. The constructor loads the matching BaseCost records into that
 * table, and events raised by the table add or remove grid columns and record deleted costs. The
 * Day menu relies on ShowPopup setting currentAction before an item click calls PerformDayAction.
 * Update and Save convert costs back, write them through the DataAccessor, and then rewrite the
 * step tariffing items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using MediaPlanner.ObjectModel;
using Day = MediaPlanner.ObjectModel.Day;
using MediaPlanner.Collections;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
    public partial class TarificationControl : UserControl, ITariffication
    {
        public TarificationControl(MediaPlannerControl component, ITariffScale tariffScale, SpotShowType spotType, List<BaseCost> baseCosts)
        {
            // Must run first: InitBaseCostsTable sets RowCount on the grid created here, and
            // FillControls fills the combo box created here.
            InitializeComponent();
            mediaPlannerControl = component;
            tariffScaleIntreface = tariffScale;
            spotShowType = spotType;
            
            InitBaseCostsTable();
            // The helper's value is divided by 1000, so 30000 gives 30; this default is kept when
            // no per-second record is loaded.
            int spotDuration = MediaPlannerControlHelper.GetDefaultSpotDuration(mediaPlannerControl, spotShowType.SpotType) / 1000;
            foreach (BaseCost baseCost in baseCosts)
            {
                // Records for other show types are skipped and never reach the table.
                if (baseCost.ShowType == spotShowType)
                {
                    // Per-second records store a cost per second, but the grid edits a cost per
                    // whole spot, so the stored value is multiplied by the spot duration and
                    // rounded to one decimal: 2.5 per second for 20 seconds shows as 50.0. Update
                    // and Save divide by the duration again.
                    if (baseCost.TariffType == TariffScaleType.PerSecond)
                    {
                        if (baseCost.SpotDuration == 0)//FOR OLD BASE COSTS
                        {
                            // A zero duration is treated as 30 seconds, both for scaling and for
                            // the duration shown in the edit box.
                            spotDuration = 30;
                            baseCost.Cost = Math.Round(baseCost.Cost * spotDuration, 1);
                        }
                        else
                        {
                            baseCost.Cost = Math.Round(baseCost.Cost * baseCost.SpotDuration, 1);
                            // If several per-second records are loaded, the duration of the last
                            // one ends up in the edit box.
                            spotDuration = baseCost.SpotDuration;
                        }
                    }
                    // The type of the last matching record wins; it only picks the combo index
                    // when the scale is not new.
                    tariffScaleType = baseCost.TariffType;
                    // No grid column appears yet, because the table's ColumnAdded handler is
                    // attached later in BuildBaseCostsGrid, which builds columns from
                    // table.Columns.
                    baseCostsTable.AddColumn(baseCost.Day);
                    baseCostsTable[baseCost.Hour, baseCost.Day] = baseCost;
                }
            }
            // A show type with no stored costs defaults to per-second tariffing.
            if (tariffScaleType == null)
                tariffScaleType = TariffScaleType.PerSecond;

            // The setter writes into the duration edit box, and the getter parses that box later
            // in Update and Save.
            UserDefinedSpotDuration = spotDuration;
            FillControls();
            
            // Makes the virtual grid query CellValueNeeded again for the loaded costs.
            baseCostsGrid.Refresh();
        }

		private void InitBaseCostsTable()
		{
			// Row index equals hour (0 to 23), which the value and selection handlers use as the
			// table's hour key.
			for (int hour = 0; hour < 24; hour++)
			{
				baseCostsTable.AddRow(hour);
			}

			baseCostsGrid.RowCount = 24;
		}

        private void FillControls()
        {
            // The order of items must match the TariffScaleType values, because
            // GetSelectedTariffScaleType maps SelectedIndex through FromValue.
            TariffTypesList.Items.Clear();
            TariffTypesList.Items.Add(Resources.Str_TafirrTypeBySeconds);
            TariffTypesList.Items.Add(Resources.Str_TafirrTypeBySpot);
            TariffTypesList.Items.Add(Resources.Str_TafirrTypeBySteps);
            // A new scale starts at index 0 and stays editable. An existing scale shows its stored
            // type and disables the list, so the type cannot change after costs exist. Setting the
            // index fires OnTariffTypeIndexChanged.
            TariffTypesList.SelectedIndex = tariffScaleIntreface.TariffScale.IsNew() ? 0 : tariffScaleType.Value;
            TariffTypesList.Enabled = tariffScaleIntreface.TariffScale.IsNew();

            // One item per predefined day. A click records the day and runs whichever action the
            // last ShowPopup chose.
            daySelectionContextMenuStrip = new ContextMenuStrip();
            foreach(Day day in Day.PredefinedDays)
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem(day.ToString());
                menuItem.Tag = day;
                // A local copy makes each handler capture its own day rather than the loop
                // variable.
                Day catchDayToClosure = day;
                menuItem.Click += delegate(object sender, EventArgs e) {
                    // Can be used only if handler is anonymous delegate;
                    selectedDay = catchDayToClosure;
                    PerformDayAction();
                };

                daySelectionContextMenuStrip.Items.Add(menuItem);
            }

            // This trailing item gets no text or handler here. ShowPopup supplies them for any
            // item whose tagged day has Day.SpecificDayValue.
            ToolStripMenuItem selectDayMenuItem = new ToolStripMenuItem();
            selectDayMenuItem.Tag = Day.FromDate(DateTime.MinValue);

            daySelectionContextMenuStrip.Items.Add(selectDayMenuItem);


            SetCurrentShowType();
        }

        private void SetCurrentShowType()
        {
            BuildBaseCostsGrid(baseCostsTable);
            // An empty table still gets one Day.AnyDay column. It reaches the grid through the
            // ColumnAdded handler that BuildBaseCostsGrid has just attached.
            if (baseCostsTable.ColumnCount == 0)
                AddDay(Day.AnyDay);
        }

        private void BuildBaseCostsGrid(BaseCostsTable table)
        {
            // Grid columns for days already in the table are created directly. The handlers below
            // mirror later table changes, and they are attached on each call.
            foreach(Day day in table.Columns)
            {
                AddBaseCostColumn(day);
            }

                table.ColumnAdded += new ItemEventHandler<Day>(currentTable_ColumnAdded);
                table.ColumnRemoved += new ItemEventHandler<Day>(currentTable_ColumnRemoved);
                table.ValueRemoved += new ItemEventHandler<BaseCost>(currentTable_ValueRemoved);
        }

        void currentTable_ColumnAdded(object sender, ItemEventArgs<Day> e)
        {
            AddBaseCostColumn(e.Item);
        }

        void currentTable_ColumnRemoved(object sender, ItemEventArgs<Day> e)
        {
            RemoveBaseCostColumn(e.Item);
        }

        void currentTable_ValueRemoved(object sender, ItemEventArgs<BaseCost> e)
        {
            // Records that were never persisted are dropped, while persisted ones are queued so
            // Update deletes them.
            if (e.Item == null) return;

            BaseCost cost = e.Item;
            if(!cost.IsNew())
                deletedBaseCosts.Add(cost);
        }

        private void AddBaseCostColumn(Day day)
        {
            DataGridViewCell cell = new DataGridViewTextBoxCell();

            // The decimal value type makes the grid parse typed text before CellValuePushed.
            cell.ValueType = typeof(decimal);
            DataGridViewColumn column = new DataGridViewColumn(cell);
            column.Name = day.Value.ToString();
            column.HeaderText = day.ToString();
            // The Day in Tag is how the value handlers find the table column, and how
            // RemoveBaseCostColumn finds this grid column.
            column.Tag = day;
            // Shows up to two decimals without trailing zeros: 12.5 shows as "12.5" and 12 as
            // "12".
            column.DefaultCellStyle.Format = "0.##";

            baseCostsGrid.Columns.Add(column);
        }

        private void RemoveBaseCostColumn(Day day)
        {
            DataGridViewColumn associatedColumn = null;
            foreach (DataGridViewColumn column in baseCostsGrid.Columns)
            {
                // Tag is typed object, so this compares references. Only the same Day instance
                // that created the column matches, and a missing column is ignored.
                if (column.Tag == day)
                {
                    associatedColumn = column;
                    break;
                }
            }
            if (associatedColumn != null)
            {
                baseCostsGrid.Columns.Remove(associatedColumn);
            }
        }

        private enum DayAction
        {
            Add,
            Remove
        }

        private void PerformDayAction()
        {
            // Uses the context stored by the last ShowPopup, since menu items only set
            // selectedDay.
            switch (currentAction)
            {
                case DayAction.Add:
                    AddDay(selectedDay);
                    break;
                case DayAction.Remove:
                    RemoveDay(selectedDay);
                    break;
            }
        }

        private void AddDay(Day day)
        {
            // A null day, as from an unset selection, is ignored.
            if (day != null)
                baseCostsTable.AddColumn(day);
        }

        private void RemoveDay(Day day)
        {
            if (day != null)
                baseCostsTable.RemoveColumn(day);
        }

        private void ClearMenuItems()
        {
            // Undoes what the previous ShowPopup attached to the specific-day item, its click
            // handler and its drop-down list, so repeated popups don't stack handlers or duplicate
            // entries.
            foreach (ToolStripMenuItem menuItem in daySelectionContextMenuStrip.Items)
            {
                Day day = (Day) menuItem.Tag;
                if(day.Value == Day.SpecificDayValue)
                {
                    menuItem.Click -= selectDayMenuItem_Click;
                    menuItem.DropDownItems.Clear();
                }
            }
        }

        private void ShowPopup(Control control, DayAction context)
        {
            ClearMenuItems();

            // Despite its name, this is true for the Remove context. Days already in the table are
            // then shown for removal, and absent days are shown only when adding.
            bool addingInProgress = context != DayAction.Add;
            
            foreach (ToolStripMenuItem menuItem in daySelectionContextMenuStrip.Items)
            {
                Day day = (Day)menuItem.Tag;
                if(baseCostsTable.ContainsColumn(day))
                {
                    menuItem.Visible = addingInProgress;
                }
                else
                {
                    if (day.Value == Day.SpecificDayValue)
                    {
                        // In the Add context the item opens DaySelectForm for an arbitrary date.
                        // In the Remove context it lists every specific-date column as a sub-item
                        // and stays hidden when there are none.
                        switch (context)
                        {
                            case DayAction.Add:
					        menuItem.Click += new EventHandler(selectDayMenuItem_Click);
                            menuItem.Text = Resources.Str_TariffScaleForm_SelectOtherDayMenuItem;
                            menuItem.Visible = true;
                            break;


                            
                            case DayAction.Remove:
                            menuItem.Text = Resources.Str_TariffScaleForm_RemoveOtherDayMenuItem;
                            bool hasExcludableDays = false;
                            foreach(Day includedDay in baseCostsTable.Columns)
                            {
                                if(includedDay.Value == Day.SpecificDayValue)
                                {
                                    hasExcludableDays = true;
                                    ToolStripMenuItem excludeDayMenuitem = new ToolStripMenuItem();
                                    excludeDayMenuitem.Text = includedDay.ToString();
                                    Day catchDayToClosure = includedDay;
                                    excludeDayMenuitem.Click += delegate(object sender, EventArgs e)
                                    {
                                        RemoveDay(catchDayToClosure);
                                    };
                                    menuItem.DropDownItems.Add(excludeDayMenuitem);
                                }
                            }
                            menuItem.Visible = hasExcludableDays;
                            break;
                        
                        }
                    }
                    else
                    {
                        menuItem.Visible = !addingInProgress;
                    }
                }
            }

            // Stored before the menu opens so a day item's click calls AddDay or RemoveDay to
            // match.
            currentAction = context;

            // The buttons sit directly on this control, so their Right and Top are in this
            // control's client coordinates before conversion to screen.
            Point position = new Point(control.Right, control.Top);
            daySelectionContextMenuStrip.Show(this.PointToScreen(position));
        }


        /// <summary>
        /// One value from the dialog goes into every selected cell. The time column cannot be among
        /// them, because the context menu is not offered for such selections.
        /// </summary>
        void EnterValueToCells(System.Collections.IEnumerable cells)
        {
            using(BaseCostEnterForm form = new BaseCostEnterForm())
            {
                if(form.ShowDialog() == DialogResult.OK)
                {
                    foreach(DataGridViewCell cell in cells)
                    {
                        decimal value = form.Value;
                        
                        DataGridViewColumn column = baseCostsGrid.Columns[cell.ColumnIndex];
                        Day baseCostsDay = (Day) column.Tag;
                        int hour = cell.RowIndex;
                        // Cells without a record get a new BaseCost, which Update or Save later
                        // adds rather than updates.
                        if(baseCostsTable[hour, baseCostsDay] == null)
                            baseCostsTable[hour, baseCostsDay] = new BaseCost();
                        
                        baseCostsTable[hour, baseCostsDay].Cost = value;
                        baseCostsTable[hour, baseCostsDay].ShowType = spotShowType;
                        // Invalidating makes the virtual grid re-read the cell through
                        // CellValueNeeded.
                        baseCostsGrid.InvalidateCell(cell);
                    }
                }
            }
        }


        void ClearCells(System.Collections.IEnumerable cells)
        {
            foreach (DataGridViewCell cell in cells)
            {

                DataGridViewColumn column = baseCostsGrid.Columns[cell.ColumnIndex];
                Day baseCostsDay = (Day)column.Tag;
                int hour = cell.RowIndex;
                if (baseCostsTable[hour, baseCostsDay] != null)
                {
                    BaseCost baseCost = baseCostsTable[hour, baseCostsDay];
                    // Only persisted records need a database delete. Emptied cells then display 0
                    // because CellValueNeeded finds no record.
                    if (!baseCost.IsNew())
                        deletedBaseCosts.Add(baseCost);
                    baseCostsTable[hour, baseCostsDay] = null;
                }

                baseCostsGrid.InvalidateCell(cell);

            }
        }


        private void selectDayMenuItem_Click(object sender, EventArgs e)
        {
            using (DaySelectForm dayForm = new DaySelectForm())
            {
                // Cancelling the date dialog leaves the table unchanged; a chosen date becomes a
                // specific Day for the current action.
                if (dayForm.ShowDialog() == DialogResult.OK)
                {
                    selectedDay = Day.FromDate(dayForm.Day);
                    PerformDayAction();
                } 
            }
        }

        private void addDayButton_Click(object sender, EventArgs e)
        {
            ShowPopup(addDayButton, DayAction.Add);
        }

        private void removeDayButton_Click(object sender, EventArgs e)
        {
            ShowPopup(removeDayButton, DayAction.Remove);
        }


        private void baseCostsGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;


            DataGridViewRow row = baseCostsGrid.Rows[e.RowIndex];
            // Clears the row error that baseCostsGrid_DataError sets once a value is committed.
            if(row.ErrorText != string.Empty)
                row.ErrorText = string.Empty;
        }

        private void baseCostsGrid_CellContextMenuStripNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e)
        {
            DataGridViewCell currentCell = null;
            // The indexer throws for header positions (index -1), and no menu is offered there.
            try
            {
                currentCell = baseCostsGrid[e.ColumnIndex, e.RowIndex];
            }
            catch
            {
                return;
            }

            if (!baseCostsGrid.ReadOnly)
            {
                // The bulk menu appears only for multi-cell selections that include the clicked
                // cell and exclude the hour column. Its items are rebuilt each time and act on the
                // selection at click time.
                if (baseCostsGrid.SelectedCells.Count > 1 && baseCostsGrid.SelectedCells.Contains(currentCell))
                {
                    foreach (DataGridViewCell cell in baseCostsGrid.SelectedCells)
                    {
                        if (cell.ColumnIndex == baseCostTimeColumn.Index)
                            return;
                    }

                    gridSelectionMenuStrip.Items.Clear();

                    ToolStripMenuItem enterValueMenuItem = new ToolStripMenuItem();
                    enterValueMenuItem.Text = Resources.Str_EnterValue;
                    enterValueMenuItem.Click += delegate(object sender1, EventArgs e1){ EnterValueToCells(baseCostsGrid.SelectedCells);};

                    ToolStripMenuItem clearMenuItem = new ToolStripMenuItem();
                    clearMenuItem.Text = Resources.Str_Clear;
                    clearMenuItem.Click += delegate(object sender1, EventArgs e1) { ClearCells(baseCostsGrid.SelectedCells); };

                    gridSelectionMenuStrip.Items.Add(enterValueMenuItem);
                    gridSelectionMenuStrip.Items.Add(clearMenuItem);

                    e.ContextMenuStrip = gridSelectionMenuStrip;

                }
            }


        }

        private void baseCostsGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {


            // Suppresses the grid's default exception. A row that already shows an error keeps its
            // text when no exception comes with the event.
            e.Cancel = true;
            e.ThrowException = false;

            if (baseCostsGrid.Rows[e.RowIndex].ErrorText != string.Empty && e.Exception == null)
                return;
            baseCostsGrid.Rows[e.RowIndex].ErrorText = Resources.Str_InvalidInputValue;
        }

        private void baseCostsGrid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            DataGridViewColumn column = baseCostsGrid.Columns[e.ColumnIndex];
            if (column.Name == baseCostTimeColumn.Name)
            {
                // The read-only first column displays the row index, which is the hour.
                e.Value = e.RowIndex;
                return;
            }

            Day day = (Day)column.Tag;
            int hour = e.RowIndex;
            // A missing record displays as 0 without creating one.
            e.Value = baseCostsTable[hour, day] != null ? baseCostsTable[hour, day].Cost : 0;
        }

        private void baseCostsGrid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            DataGridViewColumn column = baseCostsGrid.Columns[e.ColumnIndex];

            decimal newValue = 0;
            try
            {
                // Unboxing needs an exact decimal; a null or other value throws and is stored as
                // 0.
                newValue = (decimal)e.Value;
            }
            catch
            {
            }

            Day day = (Day)column.Tag;
            int hour = e.RowIndex;

            // Like EnterValueToCells, a typed value creates a BaseCost on demand and tags it with
            // this control's show type.
            if (baseCostsTable[hour, day] == null)
                baseCostsTable[hour, day] = new BaseCost();

            baseCostsTable[hour, day].Cost = newValue;
            baseCostsTable[hour, day].ShowType = spotShowType;
        }

        private void baseCostsGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;

            DataGridViewCell cell = baseCostsGrid[e.ColumnIndex, e.RowIndex];

            if (cell.OwningColumn.Name != baseCostTimeColumn.Name)
            {
                // Mono hands the already parsed value here, not the typed text.
                string val = Convert.ToString(e.FormattedValue);
                decimal res;
                // Cancelling keeps the editor open until the text parses. The single ErrorProvider
                // marks the whole grid rather than the cell.
                e.Cancel = !Decimal.TryParse(val, out res);
                eP.SetError(baseCostsGrid, e.Cancel ? Resources.Str_InvalidInputValue : "");

            }
        }


        TariffScaleType GetSelectedTariffScaleType()
        {
            // With no selection the type falls back to per-second.
            if (TariffTypesList.SelectedIndex == -1)
                return TariffScaleType.PerSecond;
            return TariffScaleType.FromValue(this.TariffTypesList.SelectedIndex);
        }


        void OnTariffTypeIndexChanged(object sender, EventArgs e)
        {
            TariffScaleType type = GetSelectedTariffScaleType();
            // The step settings button only makes sense for stepped tariffing, and the duration
            // panel only for per-second tariffing.
            this.setTariffPropertyButton.Enabled = type == TariffScaleType.ForStepping;
            this.tarifPerSecondsPanel.Visible = type == TariffScaleType.PerSecond;
        }

        #region interface ITariffication members
        public void Update(TariffScale tariffScale)
        {
            // Persisted records cleared from the grid are deleted first, and the non-null cells
            // are then written back.
            foreach (BaseCost deletedBaseCost in deletedBaseCosts)
            {
                this.tariffScaleIntreface.Component.DataAccessor.DeleteBaseCost(deletedBaseCost);
            }

            int spotDuration = UserDefinedSpotDuration;
            foreach (Day day in baseCostsTable.Columns)
            {
                foreach (int hour in baseCostsTable.Rows)
                {
                    BaseCost bc = baseCostsTable[hour, day];
                    if (bc == null) continue;

                    bc.Day = day;
                    bc.Hour = (short)hour;
                    bc.TariffScale = tariffScale;
                    bc.TariffType = GetSelectedTariffScaleType();
                    // Converts the per-spot value back to per-second using the duration in the
                    // edit box, so 50 over 20 seconds is stored as 2.5.
                    if (bc.TariffType == TariffScaleType.PerSecond)
                    {
                        bc.SpotDuration = spotDuration;
                        bc.Cost = bc.Cost / spotDuration;
                    }

                    // New records are added and loaded ones updated, both linked to the given
                    // scale with the current day and hour.
                    if (bc.IsNew())
                        this.tariffScaleIntreface.Component.DataAccessor.AddBaseCost(bc);
                    else
                         this.tariffScaleIntreface.Component.DataAccessor.UpdateBaseCost(bc);

                }
            }
             UpdateStepTariffingItems(tariffScale.Id, false);
        }

        /// <summary>
        /// Used for a newly created scale: every filled cell is added, and queued deletions are not
        /// processed.
        /// </summary>
        public void Save(TariffScale tariffScale)
        {
            int spotDuration = UserDefinedSpotDuration;
            foreach (Day day in baseCostsTable.Columns)
            {
                foreach (int hour in baseCostsTable.Rows)
                {
                    BaseCost bc = baseCostsTable[hour, day];
                    if (bc == null) continue;

                    bc.Day = day;
                    bc.Hour = (short)hour;
                    bc.TariffScale = tariffScale;
                    bc.TariffType = GetSelectedTariffScaleType();
                    if (bc.TariffType == TariffScaleType.PerSecond)
                    {
                        bc.SpotDuration = spotDuration;
                        bc.Cost = bc.Cost/spotDuration;
                    }

                    this.tariffScaleIntreface.Component.DataAccessor.AddBaseCost(bc);

                }
            }

             // True skips deleting step items, since a new scale has none stored.
             UpdateStepTariffingItems(tariffScale.Id, true);
        }
        #endregion

        private void setTariffPropertyButton_Click(object sender, EventArgs e)
        {
            // Reuses items already edited in this session; otherwise they are loaded for the
            // current scale. A cancelled dialog keeps the previous list.
            List<StepTariffingItem> items = this.StepTariffingList == null ? 
                this.tariffScaleIntreface.Component.DataAccessor.GetStepTariffingList(this.tariffScaleIntreface.TariffScale.Id) : 
                this.StepTariffingList;
            StepTariffScaleForm form = new StepTariffScaleForm(this.tariffScaleIntreface.TariffScale.Id, items);
            if (DialogResult.OK != form.ShowDialog())
                return;
            this.StepTariffingList = form.GetStepTariffingItems();
        }

        /// <summary>
        /// Null until the step dialog is confirmed; UpdateStepTariffingItems then falls back to the
        /// stored list.
        /// </summary>
        private List<StepTariffingItem> StepTariffingList = null;

        private void UpdateStepTariffingItems(int tariffScaleId, bool isNewScale)
        {
            // An existing scale has its stored step items deleted and then re-added from this
            // list, each with the id set to the given scale.
            List<StepTariffingItem> items = this.StepTariffingList == null ?
                this.tariffScaleIntreface.Component.DataAccessor.GetStepTariffingList(tariffScaleId) :
                this.StepTariffingList;
            if (!isNewScale)
                this.tariffScaleIntreface.Component.DataAccessor.DeleteStepTariffingScale(tariffScaleId);
            foreach (StepTariffingItem item in items)
            {
                item.TariffScaleId = tariffScaleId;
                this.tariffScaleIntreface.Component.DataAccessor.AddStepTariffingScale(item);
            }
        }

        MediaPlannerControl mediaPlannerControl;
        private SpotShowType spotShowType;
        /// <summary>
        /// Null until the constructor assigns it from loaded records or the per-second default;
        /// FillControls reads its Value.
        /// </summary>
        private TariffScaleType tariffScaleType;
        private BaseCostsTable baseCostsTable = new BaseCostsTable();
        private ContextMenuStrip daySelectionContextMenuStrip;
        private Day selectedDay;
        private DayAction currentAction;
        /// <summary>
        /// Persisted records removed from the table or cleared from cells; only Update deletes
        /// them.
        /// </summary>
        private List<BaseCost> deletedBaseCosts = new List<BaseCost>();
        private ITariffScale tariffScaleIntreface;
        private int UserDefinedSpotDuration
        {
            get
            {
                // Only a positive integer is accepted. Empty, non-numeric, zero, negative or
                // overflowing text falls back to the helper's default divided by 1000, so "20"
                // gives 20 and "abc" gives the default.
                try
                {
                    int duration = Convert.ToInt32(this.defaultSpotDurationEdit.Text.Trim());
                    if (duration > 0)
                        return duration;
                }
                catch
                {
                }
                return MediaPlannerControlHelper.GetDefaultSpotDuration(mediaPlannerControl, spotShowType.SpotType) / 1000;
            }

            set 
            {
                this.defaultSpotDurationEdit.Text = value.ToString();
            }
        }
    }
}
