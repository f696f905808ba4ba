/*
 * Runs the two SourceGrid tables of the advertising schedule. The horizontal grid holds one cell
 * per block per day, and the vertical grid lists, row by row, the spots of each block on the
 * current date. Both are filled from advertisingGridView through the static row and column
 * offsets. A left-button mouse move starts a drag of a spot; DragOver checks the target and
 * highlights it; DragDrop moves the spot with MoveSpot or adds a dragged Phonogram with AddSpot,
 * then redraws the affected rows. Selection handlers link the grids with the media plan list, the
 * vertical scroll of the two grids is mirrored, and the toolbar handlers open editors and reports,
 * change the date and save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid;
using Position = SourceGrid.Position;
using MediaPlanner.ObjectModel;
using MessageType = MediaPlanner.Utilities.ReportType;
using MediaPlanner.ObjectModel.GridCells;

namespace MediaPlanner.Forms
{
	public partial class AdvertisingScheduleForm
	{
		#region Проверка возможности перетаскивания
		/// <summary>
		/// Проверка возможности перетаскивания ролика
		/// </summary>
		private bool CanSpotDragDrop(ReferenceSet<Phonogram>.ReferenceItem spotRef)
		{
			// Looks up the spot's position attribute for the current schedule id.
			PositionAttribute p = spotRef[AdvertisingSchedule.Id];
			// Returns true only when the numeric value of Placement is 0 or 1.
			return (int)p.Placement < 2;
		}
		#endregion
		
		#region Перетаскивание ролика в таблицу
		void OnVerticalGridMouseMove(object sender, MouseEventArgs e)
		{
			// With the left button held, this branch only decides whether to start a drag and
			// always returns. Hover feedback runs only when no left button is pressed.
			if( e.Button == MouseButtons.Left)
			{
				Debug.WriteLine("MouseButtons.Left");
				SourceGrid.Cells.Cell cell = (SourceGrid.Cells.Cell)VerticalGrid[VerticalGrid.Selection.ActivePosition];
				if(cell == null)
					return;
				// A null Tag or a CellState Tag marks a cell with no spot, so there is nothing to
				// drag.
				if(cell.Tag == null)
					return;
				if(cell.Tag is CellState)
					return;
				
				var blockPair = GetSelectedGridBlock(VerticalGrid);
				GridBlock block = GetGridBlock(blockPair);
				if( block == null)
					return;
				// Spots in a closed day cannot be dragged out of their block.
				if(advertisingGridView.IsDayClosed(block))
					return;

				ReferenceSet<Phonogram>.ReferenceItem spot = (ReferenceSet<Phonogram>.ReferenceItem)cell.Tag;
				if( spot == null)
					return;
				
				// The tooltip stays off for the whole drag; OnVerticalGridDragLeave turns it back
				// on, and OnVerticalGridDragDrop calls that handler in its finally.
				VerticalGrid.ToolTip.Active = false;
				VerticalGrid.AllowDrop = true;
				// The payload carries the source cell position as well as the spot. DragOver uses
				// it to reject a drop on the same cell, and DragDrop uses it to find the source
				// block.
				VerticalGrid.DoDragDrop(new DragDropData(cell.Tag, VerticalGrid.Selection.ActivePosition), DragDropEffects.Move);
				return;
			}
			// Hover with no button held: auto-scroll is switched off and the tooltip and conflict
			// panel follow the cell under the pointer.
			AutoScrollEnable(VerticalGrid, false);
			Position p = VerticalGrid.PositionAtPoint(e.Location);
			ShowTooltipInformation(VerticalGrid[p], e.Location);
			ShowConflictsInformation(VerticalGrid[p]);
		}

		void OnVerticalGridDragLeave(object sender, EventArgs e)
		{
			VerticalGrid.ToolTip.Active = true;
		}

		void OnVerticalGridQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			
		}

		void OnVerticalGridDragOver(object sender, DragEventArgs e)
		{
			try
			{
				// e.X and e.Y are screen coordinates, so they are converted to client coordinates
				// before the cell lookup.
				Position p = VerticalGrid.PositionAtPoint(VerticalGrid.PointToClient(new Point(e.X, e.Y)));
				if( p == Position.Empty)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				SourceGrid.Cells.Cell cell = (SourceGrid.Cells.Cell)VerticalGrid[p];
				if( cell == null)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				// Cells tagged CellState.Unused never accept a drop. Other cells, including empty
				// ones, pass this check.
				if( cell.Tag is CellState && (CellState)cell.Tag == CellState.Unused)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				// Drags that do not carry a DragDropData fail every later check with effect None.
				DragDropData pair = (DragDropData)e.Data.GetData(typeof(DragDropData));
				if( pair == null)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				//Запрещает перетаскивать ролик на сам себя
				if(pair.Position != Position.Empty && pair.Position == p)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				if(pair.Data == null)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				// The checks for a spot already in the grid: it may not change row when its plan
				// is MultiLocal, and its media plan must not be locked.
				if(pair.Data is ReferenceSet<Phonogram>.ReferenceItem)
				{
					// получаем перетаскиваемый сюжет					
					ReferenceSet<Phonogram>.ReferenceItem spot = (ReferenceSet<Phonogram>.ReferenceItem)pair.Data;
					if( spot == null)
					{
						e.Effect = DragDropEffects.None;
						return;
					}
					//Проверка на перетаскивание на другую строку и мнл
					if((p.Row != pair.Position.Row) && (spot.Value.MediaPlan.PlanType == MediaPlanType.MultiLocal))
					{
						e.Effect = DragDropEffects.None;
						return;
					}
					if(IsObjectLocked(spot.Value.MediaPlan.Id))
					{
						e.Effect = DragDropEffects.None;
						return;
					}
				}

				// A Phonogram dragged from outside the grid has no source row. A MultiLocal plan
				// therefore rejects it on every row, not only on other rows.
				if(pair.Data is Phonogram)
				{
					// получаем перетаскиваемый сюжет					
					Phonogram spot = (Phonogram)pair.Data;
					if( spot == null)
						return;
					//Проверка на перетаскивание на другую строку и мнл
					if(spot.MediaPlan.PlanType == MediaPlanType.MultiLocal)
					{
						e.Effect = DragDropEffects.None;
						return;
					}
					if(IsObjectLocked(spot.MediaPlan.Id))
					{
						e.Effect = DragDropEffects.None;
						return;
					}
				}
				// Both selections are cleared and the target cell is selected, so the highlight
				// follows the pointer during the drag.
				HorizontalGrid.Selection.ResetSelection(false);
				VerticalGrid.Selection.ResetSelection(false);
				VerticalGrid.Selection.SelectCell( p, true);
				e.Effect = DragDropEffects.Move;
			}
			catch(Exception)
			{}
		}

		void OnVerticalGridDragDrop(object sender, DragEventArgs e)
		{
			try
			{
				Position p = VerticalGrid.PositionAtPoint(VerticalGrid.PointToClient(new Point(e.X, e.Y)));
				if( p == Position.Empty)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				SourceGrid.Cells.Cell cell = (SourceGrid.Cells.Cell)VerticalGrid[p];
				if( cell == null)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				
				DragDropData pair = (DragDropData)e.Data.GetData(typeof(DragDropData));
				if( pair == null)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				if(pair.Data == null)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				if(pair.Data is ReferenceSet<Phonogram>.ReferenceItem)
				{
					// получаем перетаскиваемый сюжет					
					ReferenceSet<Phonogram>.ReferenceItem spot = (ReferenceSet<Phonogram>.ReferenceItem)pair.Data;
					if( spot == null)
						return;
					// Запрещает перетаскивать ролик на сам себя
					if(pair.Position != Position.Empty && pair.Position == p)
						return;
					// An in-grid move needs a source position. Both blocks are taken from the
					// block column of CurrentDate, so a move only changes the row.
					if(pair.Position != Position.Empty)
					{
						int blockIndex = GetGridBlockIndexByDate(CurrentDate);

						GridBlock sourceBlock = advertisingGridView.GetBlock(blockIndex, pair.Position.Row - StaticHorizGridRows);
						GridBlock destBlock = advertisingGridView.GetBlock(blockIndex, p.Row - StaticHorizGridRows);
						// When MoveSpot returns false, nothing is redrawn and the grid keeps its
						// old content.
						if (!advertisingGridView.MoveSpot(sourceBlock, destBlock, p.Column, spot))
							return;
						// Only the source and target rows are reloaded. The overload also widens
						// the grid when the widest block changed.
						RedrawVerticalGridRows(new List<int>() {pair.Position.Row, p.Row});
						VerticalGrid.Selection.Focus(p, true);
						HorizontalGrid.Selection.Focus(new Position(p.Row, StaticHorizGridCols), true);
					}
				}
				
				if(pair.Data is Phonogram)
				{
					// получаем перетаскиваемый сюжет					
					Phonogram spot = (Phonogram)pair.Data;
					if( spot == null)
						return;
					VerticalGrid.Selection.Focus( p, true);
					// The drop cell is focused first because AddSpot takes the grid as its only
					// position information.
					AddSpot(VerticalGrid, spot);
				
				}
				
				// The payload is replaced by an empty pair. A later DragOver on the same data then
				// sees a null Data and refuses the drop.
				e.Data.SetData(new DragDropData(null, Position.Empty));
			}
			catch(Exception er)
			{			    
				Debug.WriteLine(er.Message);
			}
			finally
			{
				// The finally block always runs: it resets the effect, turns the tooltip back on
				// and disables auto-scroll, even when the drop failed.
				e.Effect = DragDropEffects.None;
				OnVerticalGridDragLeave(sender, e);
				AutoScrollEnable(VerticalGrid, false);
			}
		}

		void OnVerticalGridDragEnter(object sender, DragEventArgs e)
		{
			e.Effect = e.AllowedEffect;
		}
		#endregion

		#region Синхронная прокрутка главного и горизонтального гридов
		void VerticalGrid_VScrollPositionChanged(object sender, ScrollPositionChangedEventArgs e)
		{
			UpdateScrollPosition(HorizontalGrid, e);
		}
		void HorizontalGrid_VScrollPositionChanged(object sender, ScrollPositionChangedEventArgs e)
		{
			UpdateScrollPosition(VerticalGrid, e);
		}
		void UpdateScrollPosition(SourceGrid.Grid grid, ScrollPositionChangedEventArgs e)
		{
			try
			{
				// The new value is negated before use, and values outside the target scroll bar's
				// range are ignored rather than clamped.
				int value = -1 * e.NewValue;
				if(value < grid.VScrollBar.Minimum)
					return;
				if(value > grid.VScrollBar.Maximum)
					return;
				grid.VScrollBar.Value = value;
			}
			catch(Exception ex)
			{
				// Scroll errors are reported through CurrentComponent with the grid's name instead
				// of being thrown.
				CurrentComponent.SendMessage(MessageType.Error, string.Format("Grid:{0}, exception:{1}", grid.ToString(), ex.Message));
			}
		}

		#endregion

		#region Обноавление сетки
		private void LoadGrid(DateTime currentDate, int horizColumnsCount, int vertColumnsCount)
		{
			// All vertical rows show the blocks of the current date, whatever horizontal columns
			// are loaded.
			int columnIndex = GetGridBlockIndexByDate(currentDate);
			int staticValue = MediaPlanner.ObjectModel.MediaPlanUtils.GetStaticBlockValue(AdvertisingNetwork.Id, new List<StaticBlock>(CurrentComponent.Settings.StaticSpotsInBlock.ToArray()));
			for(int i = 0; i < advertisingGridView.RowsCount; i++)
			{
				storm.controls.planningGrid.MediaPlanRow row = advertisingGridView.Rows[i];

				int rowIndex = StaticHorizGridRows + i;
				this.HorizontalGrid[rowIndex, 0] = CreateColumnHeader(string.Format("{0}", row.From), ColumnType.Normal);
				this.HorizontalGrid[rowIndex, 1] = CreateColumnHeader(row.Type, ColumnType.Normal);
				// The default duration is To minus From, formatted as hh:mm:ss with the first
				// three characters dropped, which leaves mm:ss. For example, 90 seconds gives
				// "00:01:30" and then "01:30".
				string time = (row.To - row.From).ToString().Substring(3);
				GridBlock blk = advertisingGridView.GetBlock(0, rowIndex - StaticHorizGridRows);
				if (blk != null)
				{
					// When a block exists, its duration replaces the default. RunTime is
					// subtracted only if the static-spots check setting is on, and staticValue is
					// always subtracted. The result is treated as milliseconds: 150000 minus 30000
					// gives 120 seconds, shown as "02:00".
					int duration = CurrentComponent.Settings.UseStaticSpotsInBlockCheck ? blk.Duration - blk.RunTime : blk.Duration;
					duration -= staticValue;
					time = new TimeSpan(0, 0, duration / 1000).ToString().Substring(3);
				}
				this.HorizontalGrid[rowIndex, 2] = CreateColumnHeader(time, ColumnType.Normal);
				for(int j_colHorizontal = 0; j_colHorizontal < horizColumnsCount; j_colHorizontal++)
				{
					// Column j of the horizontal grid, after the static columns, shows the block
					// of day index j in this row.
					this.HorizontalGrid[rowIndex, j_colHorizontal + StaticHorizGridCols] = CreateCell(advertisingGridView.GetBlock( j_colHorizontal, rowIndex - StaticHorizGridRows));
					this.HorizontalGrid.InvalidateCell(new Position(rowIndex, j_colHorizontal + StaticHorizGridCols));
				}
				LoadVerticalGridRows(columnIndex, rowIndex, 0, vertColumnsCount, false);
			}	
		}
		/// <summary>
		/// Обновление сетки с блоками
		/// </summary>
		/// <param name="date">дата, за которую нужно обновить блоки</param>
		private void UpdateVerticalGridRow(DateTime date)
		{
			// Rebuilds the vertical grid for the given date. RemidVerticalGrid first resizes it to
			// the largest spot count of that day's blocks, and then every row is reloaded and
			// invalidated.
			int columnIndex = GetGridBlockIndexByDate(date);
			int maxSpotsCount = advertisingGridView.GetMaxSpotsCountInColumn(columnIndex);
			
			RemidVerticalGrid(maxSpotsCount);
			for(int i = 0; i < advertisingGridView.RowsCount; i++)
			{
				int rowIndex = StaticVerticalGridRows + i;
				LoadVerticalGridRows(columnIndex, rowIndex, 0, maxSpotsCount, true);
			}
		}

		void LoadVerticalGridRows(int columnIndex, int rowIndex, int beginColumn, int vertColumnsCount, bool invalidate)
	{
		// Grid row indices are turned into model row indices by subtracting
		// StaticVerticalGridRows. The block may be null, and then the row shows no spots.
		GridBlock block = advertisingGridView.GetBlock( columnIndex, rowIndex - StaticVerticalGridRows);

		BlockDuration bDur = advertisingGridView.GetPhonogramsDuration(block);

		int free = bDur.free;

		// A negative free time is formatted from its absolute value and gets a leading minus. For
		// example, -75 seconds gives "-01:15", and both end cells use the Negative style.
		bool negative = free < 0;
		if (negative) 
		{ 
			free *= -1; 
		}
		string timeString = string.Format("{0}", TimeSpan.FromSeconds(free).ToString().Substring(3));
		if (negative)
		{
			timeString = string.Format("-{0}", timeString);
		}
		string occupiedTimeString = string.Format("{0}", TimeSpan.FromSeconds(bDur.occupation).ToString().Substring(3));								
		
		int visibleColumnsCount = vertColumnsCount + StaticVerticalGridAdditionCols;
		for(int j_colVertical = beginColumn; j_colVertical < visibleColumnsCount; j_colVertical++)
		{
			// The last two visible columns are not spot columns: the second-to-last shows the free
			// time and the last shows the occupied time.
			if (j_colVertical < visibleColumnsCount - 2) // колонки, отображающие роликов
			{
				int itemsCount = block == null ? 0 : block.Phonograms.Count;
				// Column j shows the j-th spot of the block. The itemsCount guard keeps a null
				// block from being dereferenced.
				ReferenceSet<Phonogram>.ReferenceItem item = itemsCount > j_colVertical ? block.Phonograms[j_colVertical] : null;
				if(item != null)
				{
					// Spots whose plan status is excluded by the status filter are drawn as empty
					// cells but keep their column.
					if(!advertisingGridView.ContainsStatusFilter(item.Value.MediaPlan.Status))
					{
						item = null;
					}
				}
				this.VerticalGrid[rowIndex, j_colVertical] = CreateCell(item, rowIndex, j_colVertical);
				this.VerticalGrid[rowIndex, j_colVertical].Column.Width = CurrentComponent.Settings.AdvertisingVerticalGridCellWidth;
				// последняя — ячейка с пустым пространством
				if(j_colVertical == visibleColumnsCount - 2)
					VerticalGrid[rowIndex, j_colVertical].Column.AutoSizeMode = SourceGrid.AutoSizeMode.EnableAutoSizeView;
				// пустые толькочтение ячейки
				if(j_colVertical >= (itemsCount + 1))
				{
					this.VerticalGrid[rowIndex, j_colVertical] = CreateDisabledCell();
					this.VerticalGrid[rowIndex, j_colVertical].Column.Width = CurrentComponent.Settings.AdvertisingVerticalGridCellWidth;
				}
			}
			else // ячейки, отображающие окончание блока
			{
				if (j_colVertical < visibleColumnsCount - 1) // ячейка с остатком
				{
					this.VerticalGrid[rowIndex, j_colVertical] = CreateColumnHeader(timeString, negative ? ColumnType.Negative : ColumnType.Normal);
				}
				else
				{
					this.VerticalGrid[rowIndex, j_colVertical] = CreateColumnHeader(occupiedTimeString, negative ? ColumnType.Negative : ColumnType.Normal);	
				}
			}
			// During a full load the cells are not invalidated here; on updates they are, so the
			// changed cells repaint.
			if(invalidate)
				VerticalGrid.InvalidateCell(new Position(rowIndex, j_colVertical));
		}
		}
		#endregion /* обновление сетки */		
		#region Обновление выделения сетки
		/// <summary>
		/// Ищет первый непустой блок и перемещает на него курсор
		/// </summary>
		void SetGridSelection()
		{
			// Scans row by row and skips the last column. It stops at the first cell with a
			// non-empty string Value and scrolls so that its row index is in view, if that index
			// is inside the scroll bar's range.
			for(int row  = 0; row < VerticalGrid.RowsCount; row++)
			{
				for(int col = 0; col < VerticalGrid.ColumnsCount - 1; col++)
				{
					string val = (string)VerticalGrid[row, col].Value;
					if( string.IsNullOrEmpty(val) == false)
					{
						// выбор ролика
						if(row >= VerticalGrid.VScrollBar.Minimum && row <= VerticalGrid.VScrollBar.Maximum)
							VerticalGrid.VScrollBar.Value = row;
						return;
					}
				}
			}
		}

		#endregion
		#region Обработчики событий элементов управления формой
		void OnMediaplanGridSelectionChanged(object sender, EventArgs e)
		{
			// Selection changes raised while the form is being rebuilt are ignored.
			if(RebuildProcessData) return;
			// The spot list is reloaded only when it is filtered by the selected plan or has not
			// been bound yet. Schedule extraction is enabled only for a MultiLocal plan.
			if(OnlySelectedMediaplanSpots || SpotsGridBindingSource.DataSource == null)
			{
				var mp = GetSelectedMediaPlan();
				LoadMediaplanSpots(mp, OnlySelectedMediaplanSpots);
				mediaPlanExtractScheduleBtn.Enabled = (mp != null) && (mp.PlanType == MediaPlanType.MultiLocal);
			}
			// Both grids are redrawn whether or not the spot list was reloaded.
			RedrawAllHorizontalCells();
			RedrawVerticalGridRows();
		}

		void OnHorizontalGridSelectionChanged(object sender, RangeRegionChangedEventArgs e)
		{
			UpdateWhenHorizontalGridCellClick();

			SourceGrid.Cells.ICell cell = HorizontalGrid[HorizontalGrid.Selection.ActivePosition];
			if( cell == null)
				return;
			ShowConflictsInformation(cell);
		}

		private void OnVerticalGridSelectionChanged(object sender, RangeRegionChangedEventArgs e)
		{
			try
			{
				// определяем ячейку
				SourceGrid.Cells.ICell cell = VerticalGrid[VerticalGrid.Selection.ActivePosition];
				if( cell == null)
					return;
				ShowConflictsInformation(cell);
				if(cell.Tag is ReferenceSet<Phonogram>.ReferenceItem)
				{
					var spot = (ReferenceSet<Phonogram>.ReferenceItem)cell.Tag;
					// синхронно выбираем нужный медиаплан				
					if( CurrentComponent.Settings.CascadeMediaplanSelection)
					{
						// With cascading on, the plan list follows the active spot when spots are
						// filtered by plan or when no plan is selected yet.
						if ((OnlySelectedMediaplanSpots && spot != null) || GetSelectedMediaPlan() == null)
						{
							SelectMediaplanByActiveSpot();
						}
						// выделение соответствующих строк/колонок в нижней таблице
						if (spot != null)
							SelectSpot(spot);
					}
				}
				var blockPair = GetSelectedGridBlock(VerticalGrid);
				GridBlock block = GetGridBlock(blockPair);
				// The menu state depends on the active cell's Tag and on whether its block lies in
				// a closed day.
				UpdateMenuItemsState(cell.Tag, advertisingGridView.IsDayClosed(block));	
			}
			catch(Exception)
			{}
		}

		void UpdateWhenHorizontalGridCellClick()
		{
			try
			{
				// определяем ячейку
				SourceGrid.Cells.Cell cell = (SourceGrid.Cells.Cell)HorizontalGrid[HorizontalGrid.Selection.ActivePosition];
				if( cell == null)
					return;
				GridBlock block = ((GridBlock)cell.Tag);
				if( block == null)
					return;
				
				MediaPlan plan = GetSelectedMediaPlan();
				if( plan == null)
					return;
				// The vertical selection is cleared even when the block belongs to another date,
				// so only the current date can show highlighted spots.
				VerticalGrid.Selection.ResetSelection(true);
				// Колонки выделяются только для текущей даты
				if( block.Date != CurrentDate.Date)
					return;
				// j counts every spot in the block, so it stays equal to the spot's vertical
				// column. With spots [A, B, A] and plan A selected, columns 0 and 2 of the same
				// row are selected.
				int j = 0;
				foreach(Phonogram spot in block.Phonograms.Items)
				{
					if(spot.MediaPlan.Id == plan.Id)
					{
						if( HorizontalGrid.Columns.Count - 1 > j)
						{
							VerticalGrid.Selection.SelectCell(new Position(HorizontalGrid.Selection.ActivePosition.Row, j), true);
						}
					}
					j++;
				}
			}
			catch(Exception)
			{}
		}
		#endregion
		#region Перерисовка данных в ячейках
		/// <summary>
		/// Обновляет строку вертикального грида, безопасным образом
		/// </summary>
		private void RedrawVerticalGridRows()
		{
			// Full redraw: the vertical grid is resized to the widest block of the current date,
			// every row is reloaded and invalidated, and then the whole grid is repainted.
			int columnIndex = GetGridBlockIndexByDate(CurrentDate);
			int maxSpotsCount = advertisingGridView.GetMaxSpotsCountInColumn(columnIndex);
			
			RemidVerticalGrid(maxSpotsCount);
			for(int i = 0; i < advertisingGridView.RowsCount; i++)
			{
				int rowIndex  = StaticVerticalGridRows + i;
				LoadVerticalGridRows(columnIndex, rowIndex, 0, maxSpotsCount, true);
			}
			
			VerticalGrid.Invalidate();
		}
		/// <summary>
		/// Обновляет строки, перечисленные в списке. В случае необходимости - расширяет сетку
		/// </summary>
		void RedrawVerticalGridRows(List<int> rowsIndexList)
		{
			// The counts in the current date column of the horizontal grid are refreshed first for
			// the same row indices.
			RedrawHorizontalCells( GetHorizontalGridColumnIndexByDate(CurrentDate), rowsIndexList);
			
			int columnIndex = GetGridBlockIndexByDate(CurrentDate);
			int maxSpotsCount = advertisingGridView.GetMaxSpotsCountInColumn(columnIndex);
			int vertColumnsCount = VerticalGrid.ColumnsCount - StaticVerticalGridAdditionCols;
			
			// The grid is rebuilt only when the widest block changed. In that case only the newly
			// added tail columns are loaded for every row, starting from the smaller of the old and
			// new spot column counts. The listed rows are then reloaded in full.
			if( maxSpotsCount != vertColumnsCount)
			{
				RemidVerticalGrid( maxSpotsCount);
				for(int i = 0; i < advertisingGridView.RowsCount; i++)
				{
					int rowIndex  = StaticVerticalGridRows + i;
					LoadVerticalGridRows(columnIndex, rowIndex, Math.Min(vertColumnsCount, maxSpotsCount), maxSpotsCount, true);
				}
			}
			foreach(int rowIndex in rowsIndexList)
			{
				LoadVerticalGridRows(columnIndex, rowIndex, 0, maxSpotsCount, true);
			}
		}
		/// <summary>
		/// Перерисовывает ячейки таблицы с количеством выходов, безопасным образом
		/// </summary>
		void RedrawHorizontalCells(int columnIndex, List<int> rowsIndexList)
		{
			foreach(int rowIndex in rowsIndexList)
			{
				RedrawHorizontalCell(columnIndex, rowIndex);
			}
			// Clearing the horizontal selection runs after every partial redraw, so the user has
			// to select a block again.
			HorizontalGrid.Selection.ResetSelection(true);
		}
		/// <summary>
		/// Перерисовывает столбец таблицы с количеством выходов, безопасным образом
		/// </summary>
		void RedrawHorizontalColumn(int columnIndex)
		{
			// Covers the data rows only: it starts after the static header rows and stops before
			// the BottomEmptyRow trailing rows.
			for(int i = StaticHorizGridRows ; i < HorizontalGrid.RowsCount - BottomEmptyRow; i++)
			{
				int rowIndex = i;
				RedrawHorizontalCell(columnIndex, rowIndex);
			}
		}
		/// <summary>
		/// Перерисовывает все ячейки таблицы с количеством выходов, безопасным образом
		/// </summary>
		void RedrawAllHorizontalCells()
		{
			for(int i = StaticHorizGridRows ; i < HorizontalGrid.RowsCount - BottomEmptyRow; i++)
			{
				for(int j = StaticHorizGridCols ; j < HorizontalGrid.ColumnsCount; j++)
				{
					int rowIndex = i;
					int columnIndex = j;
					RedrawHorizontalCell(columnIndex, rowIndex);
				}
			}
			HorizontalGrid.Invalidate();
		}
		/// <summary>
		/// Перерисовывает ячейку таблицы с количеством выходов, безопасным образом
		/// </summary>
		void RedrawHorizontalCell(int columnIndex, int rowIndex)
		{
			// Grid coordinates are turned into block coordinates by subtracting the static
			// offsets. Column StaticHorizGridCols+2 in row StaticHorizGridRows reads block (2, 0).
			this.HorizontalGrid[rowIndex, columnIndex] = CreateCell(advertisingGridView.GetBlock( columnIndex - StaticHorizGridCols, rowIndex - StaticHorizGridRows));
			HorizontalGrid.InvalidateCell(new Position(rowIndex, columnIndex));
		}
		#endregion /* Перерисовка данных в ячейках */
		#region Работа с медиапланом
		private void OpenMediaplan(MediaPlan mp)
		{
			bool unlocked = false;
			// The lock key is the plan name and id joined by an underscore. The same key is
			// released before editing and taken again afterwards.
			string lockId = string.Format("{0}_{1}", mp.Name, mp.Id);
			try
			{
				using (var cur = new HourGlassCursor())
				{
					var selMp = GetSelectedMediaPlan();
					// The plan is selected in the list first, so the editor opens on the plan
					// shown as selected.
					if((selMp == null) || (selMp != mp))
					{
						SelectMediaplan(mp);
					}
					mp.ReloadPhonograms();
					// The form's own lock on the plan is released so the editor can take it. If
					// that fails, the editor is not opened.
					unlocked = MultiLockEditorObject.Unlock(lockId);
					if(unlocked == false)
					{
						MessageBox.Show(Properties.Resources.Str_AdvertisingMpUnlockErr, Properties.Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					var editorForm = new MediaPlanForm(CurrentComponent, mp, false);
					editorForm.ShowDialog();
					// Changes made in the modal editor are merged back only after the dialog
					// closes.
					MergeChanges(mp);
				}
			}
			finally
			{
				// The lock is taken again only if it was released here, even when the editor or
				// the merge throws.
				if (unlocked)
				{
					MultiLockEditorObject.AddToLock(lockId);
				}
			}
		}
		#endregion
		#region Интерфейс - Toolsrip и вспомогательные формы
		/// <summary>
		/// Событие выбора кнопки "сменить"
		/// </summary>
		void changeMediaplanToolStripButton_Click(object sender, EventArgs e)
		{
			MediaPlan plan = GetSelectedMediaPlan();
			if (plan == null)
			{
				return;
			}

			OpenMediaplan(plan);
		}

		void OnMediaplanGridDoubleClick(object sender, EventArgs e)
		{
			MediaPlan plan = GetSelectedMediaPlan();
			if(plan == null)
			{
				return;
			}

			OpenMediaplan(plan);
		}

		/// <summary>
		/// Событие выбора кнопки формирования отчета
		/// </summary>
		void mediaPlanReportToolStripBtn_Click(object sender, EventArgs e)
		{
			MediaPlan plan = GetSelectedMediaPlan();
			if(plan == null)
			{
				return;
			}
			// The same report form class is used for the plain media plan report; the report type
			// given to CallReport selects the output.
			Reports.MediaPlanReportForm form = new Reports.MediaPlanReportForm(CurrentComponent, plan, true);
			Reports.ReportHelper.CallReport(CurrentComponent, ReportTypes.MediaPlan, form, string.Empty, true);
		}		
		/// <summary>
		/// Событие выбора кнопки формирования отчета
		/// </summary>
		void mediaPlanAirCertificateReportBtn_Click(object sender, EventArgs e)
		{
			MediaPlan plan = GetSelectedMediaPlan();
			if(plan == null)
			{
				return;
			}
			Reports.MediaPlanReportForm form = new Reports.MediaPlanReportForm(CurrentComponent, plan, true);
			// The air certificate report reuses the media plan report form with a different title
			// and version 1.
			form.SetTitle( AvailableReports.GetReportByType(ReportTypes.AirCertificate).Name);
			form.SetVersion( 1);
			Reports.ReportHelper.CallReport(CurrentComponent, ReportTypes.AirCertificate, form, string.Empty, true);
		}
		/// <summary>
		/// Событие выбора кнопки параметры блоков
		/// </summary>
		void ChangeScheduleBtn_Click(object sender, EventArgs e)
		{
			AdvertisingScheduleChangeForm form = new AdvertisingScheduleChangeForm(CurrentComponent, AdvertisingNetwork, AdvertisingSchedule, CurrentDate);
			if(DialogResult.OK != form.ShowDialog())
			{
				return;
			}
			// Unsaved changes are committed before the switch; if saving fails, the new parameters
			// are not applied.
			if (DoSaveChanges(CommitedOperations.FourthOperation) == false)
			{
				return;
			}
			// параметры блоков изменены. переключение на новую дату
			if(form.Network == AdvertisingNetwork && form.Schedule == AdvertisingSchedule && form.DateTime == CurrentDate)
				return;
			
			AdvertisingNetwork = form.Network;
			AdvertisingSchedule = form.Schedule;
			// Обновление интерфейса и данных
			currentDate = AdvertisingDateBegin = AdvertisingDateEnd = form.DateTime;
			RebuildFormAndUpdateData(currentDate);
			if(DateTimeChanged!=null) DateTimeChanged(currentDate);
		}
		
		/// <summary>
		/// событие выбора кнопки - предыдущий день
		/// </summary>
		void prevDateBtn_Click(object sender, EventArgs e)
		{
			// Moves one day back through the CurrentDate property. Any reload comes from that
			// property.
			CurrentDate -= TimeSpan.FromDays( 1);
		}
		/// <summary>
		/// событие выбора кнопки - следующий день
		/// </summary>
		void nextDateBtn_Click(object sender, EventArgs e)
		{
			CurrentDate += TimeSpan.FromDays( 1);
		}

		/// <summary>
		/// событие выбора кнопки "применить"
		/// </summary>
		void ApplyBtn_Click(object sender, EventArgs e)
		{
			DoSaveChanges(CommitedOperations.SecondOperation);
		}
		/// <summary>
		/// событие выбора кнопки "сохранить и закрыть"
		/// </summary>
		void SaveAndExitBtn_Click(object sender, EventArgs e)
		{
			SaveChanges();
			// Setting DialogResult closes the form when it is shown as a modal dialog.
			DialogResult = DialogResult.OK;
		}
		/// <summary>
		/// событие выбора кнопки "закрыть день"
		/// </summary>
		void CloseDayBtn_Click(object sender, EventArgs e)
		{
			CloseDayForm form = new CloseDayForm(CurrentComponent, CurrentDate); 
			form.ShowDialog();
			// The closed days are reloaded after the dialog whatever its result, so the grid and
			// button title match the stored state.
			advertisingGridView.ClosedDays = CurrentComponent.DataAccessor.GetClosedDays(AdvertisingNetwork.Id);
			RedrawAllHorizontalCells();
			UpdateClosedDayButtonTitle();
		}

		/// <summary>
		/// Настройки программы
		/// </summary>
		void SettingsButton_Click(object sender, EventArgs e)
		{
			// The menu opens at the top-right corner of the button, converted to screen
			// coordinates through the form.
			Point p = new Point(SettingsButton.Right, SettingsButton.Top);
			MainFormMenu.Show(PointToScreen(p));
		}

		#endregion
	}
}
