/*
 * Manages the contractor table of the media planner control and ties it to the media plan,
 * trailer, payment and account grids. The grid is filled from data-accessor table views,
 * optionally narrowed by an activity date interval. That filter's on/off flag and its two bounds
 * are kept in the component's settings node as an integer and two short-date strings. Selecting a
 * contractor updates the contacts text and toolbar buttons, and reloads the media plan and trailer
 * grids when the unselect button is checked. Edit forms are tracked per contractor in a
 * dictionary, so a second open only activates the existing form; closing one with OK reloads the
 * grid and posts a contractor sync event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Solrovan.Events;
using Solrovan.Helpers;
using Solrovan.Plugins;
using Solrovan.Sys;

using MediaPlanner.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using Resources = MediaPlanner.Properties.Resources;
using MediaPlanner.Utilities;

using NetHelpers.Localized;

using SourceGrid;

using storm.controls;

namespace MediaPlanner
{
	/// <summary>
	/// Компонента для планирования ролевок и оплаты по ним.
	/// </summary>
	public partial class MediaPlannerControl : UserControl, IBasePlugin, IWindowPlugin, IWindow, IConfigMember, IConfigPart, IEventEndPoint
	{
		/// <summary>
		/// Обновить таблицу соисполнителя.
		/// </summary>
		/// <param name="covId">Id соисполнителя</param>
		private void UpdateCovenanteeGrid(int covId)
		{
			// All organizations are fetched once here so that each contractor row below is matched
			// in memory.
			List<Organization> organizations = component.DataAccessor.GetSimpleOrganizations();

			// The filter flag is re-read from settings on every update, so the grid always follows
			// the persisted state.
			bool activityFilterStatus = LoadCovenanteeActivityFilterStateSettings();
			UpdateIconActivityFilterButton(activityFilterStatus);
			DataTable summaryTable;
			if(activityFilterStatus)
			{
				Tuple<DateTime, DateTime> interval = LoadCovenanteeActivityFilterIntervalSettings();
				// A missing or unparsable saved interval falls back to the unfiltered table even
				// though the flag, and so the button icon, still shows the filter as on.
				summaryTable = interval == null? LoadCovenantee(): LoadCovenanteeByInterval(interval);
			}
			else
			{
				summaryTable = LoadCovenantee();
			}
			foreach(DataRow row in summaryTable.Rows)
			{
				// Up to three linked organizations are shown in list order. A contractor with five
				// gets only the first three, and one with none gets three empty strings.
				List<Organization> commitedOrgs = organizations.FindAll(x => x.Covenantee.Id == (int)row["id"] );

				row["Organization1"] = commitedOrgs.Count > 0? commitedOrgs[0].Name: "";
				row["Organization2"] = commitedOrgs.Count > 1? commitedOrgs[1].Name: "";
				row["Organization3"] = commitedOrgs.Count > 2? commitedOrgs[2].Name: "";
			}

			// While binding is suspended, covenanteesGrid_SelectionChanged returns at once, so
			// swapping the data source does not trigger grid reloads for intermediate selections.
			bindingSourceCovenantees.SuspendBinding();

			bindingSourceCovenantees.DataSource = summaryTable;

			bindingSourceCovenantees.ResumeBinding();
			// The sort order is restored before the row lookup, so the index found next matches
			// the row order the user sees.
			covenanteesGrid.RestoreSortOrder();
			// A negative gridItem means the id was not found, and then no row is selected. A covId
			// of zero or less, such as the -1 passed after a delete, forces the first row.
			int gridItem = GetCovenanteeGridItemById(covId);
			if(covId <= 0)
				gridItem = 0;
			if(gridItem >= 0)
			{
				// If the target row is already selected, it is cleared first so that the following
				// SelectRow is a change rather than a repeat of the current selection.
				if(covenanteesGrid.GetFirstSelectedRowIndex() == gridItem)
					covenanteesGrid.SelectRow(-1);
				covenanteesGrid.SelectRow(gridItem);
			}
		}

		/// <summary>
		/// Показать форму добавления/редактирования соисполнителя
		/// </summary>
		private void ShowCovenanteeForm(Covenantee covenantee)
		{
			// Проверим - может форма для такого соисполнителя уже открыта
			if(covenanteeFormsDictionary.Contains(covenantee))
			{
				// An already open form is only brought to the front; permissions are not checked
				// again.
				CovenanteeForm form = (CovenanteeForm)covenanteeFormsDictionary[covenantee];

				form.Activate();
				return;
			}

			// Null means no form opens, and it stays null whenever none of the branches below
			// grants access.
			bool? readOnly = null;

			// add new covenantee
			if(covenantee.IsNew())
			{
				// Creating a contractor needs the full read, write and delete right; without it
				// the method returns with no form.
				bool permission = component.CheckPermission(RIGHTS.MP2PermissionsCovenanteeReadAndWriteAndDelete, false);
				if(!permission)
					return;
				readOnly = false;
			}
			else 
			{
				// Проверим, мой ли это соисполнитель
				bool mine = covenantee.ResponsibleManager != null && covenantee.ResponsibleManager.Id == component.GetCurrentUser().Id;

				// Проверим, имею ли я права смотреть соисполнителей других
				bool canViewforeign = component.CheckPermission(RIGHTS.MP2PermissionsCovenanteeReadAll, true);

				// Проверим права изменения соисполнителя
				bool canEdit = component.CheckPermission(mine ? RIGHTS.MP2PermissionsCovenanteeReadAndWriteAndDelete : RIGHTS.MP2PermissionsCovenanteeReadAndWrite, false);

				// Possible outcomes: a foreign contractor with the read-all right opens, read-only
				// if the user lacks the edit right; the user's own contractor opens editable only
				// with the full right; every other case leaves readOnly null and shows nothing.
				if(covenantee.IsNew())
				{
					readOnly = false;
				}
				else if(!mine && canViewforeign)
				{
					if(!canEdit)
						MessageBox.Show(Resources.Str_OnlyForReading, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
					// For a foreign contractor, the read/write right is enough to edit, as chosen
					// for canEdit above.
					readOnly = !canEdit;
				}
				else if(mine)
				{
					// The user's own contractor without the full right falls through with readOnly
					// still null, so nothing opens and no message is shown.
					if(canEdit)
						readOnly = false;
				}
			}

			if(readOnly != null) 
			{
				// The form is registered under its contractor after Show; covenanteeForm_Closed
				// removes that entry again.
				var form = new CovenanteeForm(component, covenantee, (bool)readOnly);
				form.Closed += covenanteeForm_Closed;
				form.Show();
				covenanteeFormsDictionary.Add(covenantee, form);
			}
		}

		/// <summary>
		/// Получить выделенного соисполнителя.
		/// </summary>
		/// <returns>Соисполнитель или null, если ничего не выделено</returns>
		private Covenantee Getcovenantee()
		{
			// Only the first selected row is used, and null is returned when there is none.
			if(covenanteesGrid.SelectedRows.Count < 1)
				return null;

			int id = (int)covenanteesGrid.SelectedRows[0].Cells[covenanteeIdColumn.Name].Value;

			// A fresh object is loaded through the data accessor by the id held in the hidden id
			// column.
			return component.DataAccessor.GetCovenantee(id);
		}

		/// <summary>
		/// Перенести мединаплан на другого соисполнителя
		/// </summary>
		public void MoveMediaPlan(MediaPlan mediaPlan, Covenantee covenantee, Network network, Schedule schedule, DateTime date_time)
		{
			// The wait cursor covers the whole move and is restored on disposal, including the
			// early returns.
			using(new HourGlassCursor())
			{
				bool scheduleChanged = false;
				// A new plan is not moved in the data store; only an open form for it is updated.
				bool addNew = mediaPlan.IsNew();

				// Если форма с медиапланом открыта
				MediaPlanForm mediaForm = null;
				if(openedMediaPlanForms.Contains(mediaPlan))
				{
					mediaForm = (MediaPlanForm)openedMediaPlanForms[mediaPlan];
					// Changing the network requires the open form to be reloaded, so the user is
					// asked first and the form is saved.
					if(mediaPlan.Network != network)
					{
						scheduleChanged = true;

						// Спросим согласен ли пользователь перезагрузить форму медиаплана
						DialogResult r = MessageBox.Show(this, Resources.Str_MoveMediaPlanWarning, Resources.Str_Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
						// Declining, or a failed save, aborts the whole move with nothing changed.
						if(r != DialogResult.Yes)
							return;

						// Попробуем сохранить форму медиаплана
						if(!mediaForm.TrySaveData())
							return;

						// After a successful save the plan counts as stored, so even a plan that
						// started as new goes through the stored move below.
						addNew = false;
					}
				}

				if(!addNew)
				{
					// The log entry is built before the move, because the source contractor,
					// network and schedule are read from mediaPlan, and the move may change them.
					StringBuilder sb = new StringBuilder();

					sb.AppendFormat("@ Move mediaplan @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
					sb.AppendFormat("ContractorSrc={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
					sb.AppendFormat("ContractorDst={0}({1}), ", covenantee.Id, covenantee.Name);
					sb.AppendFormat("ManagerSrc={0}({1}), ", mediaPlan.UserCreator.Id, mediaPlan.UserCreator.Login);
					sb.AppendFormat("NetworkSrc={0}({1}), ", mediaPlan.Network.Id, mediaPlan.Network.Name);
					sb.AppendFormat("NetworkDst={0}({1}), ", network.Id, network.Name);
					sb.AppendFormat("ScheduleSrc={0}({1}), ", mediaPlan.Schedule.Id, mediaPlan.Schedule.Name);
					sb.AppendFormat("ScheduleDst={0}({1})", schedule.Id, schedule.Name);

					WriteLog(sb.ToString(), Actions.MoveMediaPlanOp);
					// After the move, the four dependent grids are reloaded so they show the plan
					// under its new contractor.
					component.DataAccessor.MoveMediaPlan(mediaPlan, covenantee, network, schedule, date_time);

					UpdateMediaPlanGrid();
					UpdateTrailersGrid();
					UpdatePaymentsGrid();
					UpdateAccountsGrid();
				}

				// Если форма с медиапланом открыта
				if(mediaForm != null)
				{
					// The form's schedule is replaced only after a network change, but its
					// contractor display is refreshed in either case.
					if(scheduleChanged)
						mediaForm.SetSchedule(network, schedule);

					mediaForm.RefreshCovenantee();
				}
			}
		}
		/// <summary>
		/// Сальдо по соисполнителю.
		/// </summary>
		/// <param name="contractor">Соисполнитель</param>
		/// <returns>Сальдо</returns>
		public decimal GetContractorBalance(Covenantee contractor)
		{
			// The sum runs over the media plan rows currently in the binding source. It uses only
			// those rows, so the result depends on what the media plan grid is showing.
			decimal balance = 0.0M;

			for(int i = 0; i < bindingSourceMediaPlans.Count; i++) 
			{
				object statusObj = ((DataRowView)bindingSourceMediaPlans.List[i])["statusId"];
				// statusId is converted to Int16 and cast to the enum, and the settings table
				// decides whether that status counts toward the balance.
				MediaPlanStatus status = (MediaPlanStatus)Convert.ToInt16(statusObj);
				if(Settings.MediaPlanCalculateBalanceStatuses[status]) 
				{
					statusObj = ((DataRowView)bindingSourceMediaPlans.List[i])["balance"];
					// Non-decimal balance values such as DBNull are skipped. For example, counted
					// rows with 100, -40 and DBNull give 60.
					if(statusObj is decimal)
					{
						decimal balanceValue = (decimal)statusObj;
						balance += balanceValue;
					}
				}
			}

			return balance;
		}

		/// <summary>
		/// Изменён выделенный соисполнитель.
		/// </summary>
		/// <param name="sender">Источник</param>
		/// <param name="e">Данные события</param>
		private void covenanteesGrid_SelectionChanged(object sender, System.EventArgs e)
		{
			// Ignored while binding is suspended during a data source swap.
			if(bindingSourceCovenantees.IsBindingSuspended)
				return;

			int covId = 0;

			bool selected = DataGridHasSelection(covenanteesGrid);

			// The change and remove buttons follow the selection, so they are disabled whenever no
			// contractor is selected.
			changeCovenanteesToolStripButton.Enabled = selected;
			removeCovenanteeToolStripButton.Enabled = selected;

			if(selected)
			{
				DataGridViewRow row = covenanteesGrid.SelectedRows[0];

				covId = (int)row.Cells[covenanteeIdColumn.Index].Value;

				// Refresh contacts tab
				string contacts = row.Cells[covenanteeContactsColumn.Name].Value.ToString();
				contactsTextBox.Text = contacts;
			}
			else
			{
				// With no selection, the media plan grid selection is cleared and
				// _currentCovenanteeId keeps its previous value.
				mediaplansGrid.SelectRow(-1);
				return;
			}

			// The media plan and trailer grids are reloaded on a contractor change only while the
			// unselect button is checked.
			if(unselectContractorBtn.Checked)
			{
				UpdateMediaPlanGrid();
				UpdateTrailersGrid();
			}

			_currentCovenanteeId = covId;
		}


		/// <summary>
		/// Нажата клавиша клавиатуры на таблице соисполнителей.
		/// </summary>
		/// <param name="sender">Источник</param>
		/// <param name="e">Данные события</param>
		private void covenanteesGrid_KeyDown(object sender, KeyEventArgs e)
		{
			// Only unmodified keys are handled, so Alt, Shift and Ctrl combinations go to the
			// grid's default behaviour. The button handlers are called with null arguments.
			if(!e.Alt && !e.Shift && !e.Control)
			{
				switch(e.KeyValue)
				{
					case 36: // Home
						SetCurrentGridRow(covenanteesGrid, 0);
						break;
					case 35: // End
						SetCurrentGridRow(covenanteesGrid, covenanteesGrid.Rows.Count);
						break;
					case 45: // Insert
						addCovenanteeToolStripButton_Click(null, null);
						break;
					case 46: // Del
						removeCovenanteeToolStripButton_Click(null, null);
						break;
					case 13: // Enter
						changeCovenanteeToolStripButton_Click(null, null);
						break;
				}
			}
		}

		/// <summary>
		/// Двойной клик по таблице соисполнителей.
		/// </summary>
		/// <param name="sender">Источник</param>
		/// <param name="e">Данные события</param>
		private void covenanteesGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			changeCovenanteeToolStripButton_Click(null, null);
		}

		/// <summary>
		/// Нажата кнопка "Создать соисполнителя".
		/// </summary>
		/// <param name="sender">Источник</param>
		/// <param name="e">Данные события</param>
		private void addCovenanteeToolStripButton_Click(object sender, EventArgs e)
		{
			Covenantee covenantee = new Covenantee();
			// ShowCovenanteeForm chooses the new-contractor path by checking IsNew on this
			// instance.
			ShowCovenanteeForm(covenantee);
		}

		/// <summary>
		/// Нажата кнопка "Изменить соисполнителя".
		/// </summary>
		/// <param name="sender">Источник</param>
		/// <param name="e">Данные события</param>
		private void changeCovenanteeToolStripButton_Click(object sender, EventArgs e)
		{
			// Does nothing when no contractor is selected.
			Covenantee covenantee = GetSelectedCovenantee();
			if(covenantee == null)
				return;

			ShowCovenanteeForm(covenantee);
		}

		/// <summary>
		/// Закрылась форма добавления/редактирования соисполнителя
		/// </summary>
		private void covenanteeForm_Closed(object sender, EventArgs e)
		{
			// Unsubscribing and removing the dictionary entry means the next open for this
			// contractor creates a new form. The form is disposed whatever its result.
			CovenanteeForm form = (CovenanteeForm)sender;
			form.Closed -= covenanteeForm_Closed;

			covenanteeFormsDictionary.Remove(form.Covenantee);

			if(form.DialogResult == DialogResult.OK)
			{
				// The grid is reloaded with the contractor's Id read after the form closes, which
				// keeps the edited or newly created row selected.
				UpdateCovenanteeGrid(form.Covenantee.Id);
				syncContext.AddSyncEvent(new SyncEvent(SyncEventType.ContractorSync));
			}
			form.Dispose();
		}

		/// <summary>
		/// Нажата кнопка "Удалить соисполнителя".
		/// </summary>
		/// <param name="sender">Источник</param>
		/// <param name="e">Данные события</param>
		private void removeCovenanteeToolStripButton_Click(object sender, EventArgs e)
		{
			Covenantee covenantee = GetSelectedCovenantee();
			if(covenantee == null)
				return;

			// Deletion is blocked while any media plans or accounts refer to the contractor. These
			// are checked in that order, each with its own error message.
			if(component.DataAccessor.GetMediaPlansCount(covenantee) > 0)
			{
				MessageBox.Show(Resources.Str_CannotDeleteCovenanteeWithMediaPlans, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if(component.DataAccessor.GetAccounts(covenantee).Count > 0)
			{
				MessageBox.Show(Resources.Str_CovenanteeDontRemove, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Проверим имеет ли пользователь права удалять мины и чужие соисполнители
			if(!component.CheckPermission(covenantee.ResponsibleManager == component.GetCurrentUser() ? RIGHTS.MP2PermissionsCovenanteeReadAndWriteAndDelete : RIGHTS.MP2PermissionsCovenanteeReadAndWrite, false))
				return;

			if(MessageBox.Show(String.Format(Resources.Str_CovenanteeRemoveConfirmation, covenantee.Name), Resources.Str_Confirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// The database delete comes first, then the log entry and the removal of the grid
				// row. The reload with -1 then selects the first row.
				component.DataAccessor.DeleteCovenantee(covenantee);
				WriteLog(String.Format("@ Delete contractor @ Contractor={0}({1})", covenantee.Id, covenantee.Name), Actions.DeleteMediaPlanOp);

				// т.к. id соисполнителей, как и мединаплан = уникальные, то просто удаляем. 
				covenanteesGrid.Rows.Remove(covenanteesGrid.SelectedRows[0]);
				syncContext.AddSyncEvent(new SyncEvent(SyncEventType.ContractorSync));
				UpdateCovenanteeGrid(-1);
			}
		}

		/// <summary>
		/// Фильтр контракторов изменён.
		/// </summary>
		/// <param name="sender">Источник</param>
		/// <param name="e">Данные события</param>
		private void contractorColumn_FilterChanged(object sender, EventArgs e)
		{
			// The clear-filters button is shown when at least one contractor column has an active
			// filter, and hidden when none does.
			clearContractorFiltersBtn.Visible = false;
			foreach(string columnName in ContractorColumns)
			{
				DataGridViewTextBoxColumnEx column = (DataGridViewTextBoxColumnEx)covenanteesGrid.Columns[columnName];
				if(column.IsFilter)
				{
					clearContractorFiltersBtn.Visible = true;
					break;
				}
			}
		}

		/// <summary>
		/// Нажата кнопка "Не выделять соисполнителя".
		/// </summary>
		/// <param name="sender">Источник</param>
		/// <param name="e">Данные события</param>
		private void unselectContractorBtn_Click(object sender, EventArgs e)
		{
			// The button's checked state decides whether later contractor selection changes reload
			// these grids, so both grids are rebuilt right away.
			unselectContractorBtn.Checked = !unselectContractorBtn.Checked;
			UpdateMediaPlanGrid();
			UpdateTrailersGrid();
		}

		/// <summary>
		/// Нажата кнопка "Фильтр по дате активности соисполнителя".
		/// </summary>
		/// <param name="sender">Источник</param>
		/// <param name="e">Данные события</param>
		private void lastActivityFilterButton_Click(object sender, System.EventArgs e)
		{
			// The new state is the inverse of the persisted one. Turning the filter on always asks
			// for an interval, and cancelling the dialog returns before anything changes.
			bool state = !LoadCovenanteeActivityFilterStateSettings();
			DataTable summaryTable;
			if(state)
			{
				Tuple<DateTime, DateTime> interval;
				interval = ShowCovenanteeActivityFilterFormDialog();
				if(interval == null)
				{
					return;
				}

				summaryTable = LoadCovenanteeByInterval(interval);
			}
			else
			{
				summaryTable = LoadCovenantee();
			}

			UpdateIconActivityFilterButton(state);

			bindingSourceCovenantees.SuspendBinding();

			bindingSourceCovenantees.DataSource = summaryTable;

			bindingSourceCovenantees.ResumeBinding();
			// The selection handler is called directly so the buttons and contacts match the
			// rebound table. The state is saved last, only after the table has been loaded.
			covenanteesGrid_SelectionChanged(this, null);
			SaveCovenanteeActivityFilterStateSettings(state);
		}

		/// <summary>
		/// Загрузка таблицы соисполнителей.
		/// </summary>
		private DataTable LoadCovenantee()
		{
			// Не даем пользователю выбирать не Его контрактор, если нет прав на "Просмотр всех соисполнителей"
			DataTable summaryTable = component.DataAccessor.CreateCovenanteeTableView(component.CheckPermission(RIGHTS.MP2PermissionsCovenanteeReadAll, true) ? null : component.GetCurrentUser());

			return summaryTable;
		}

		/// <summary>
		/// Загрузка таблицы соисполнителей с учетом фильтра активности.
		/// </summary>
		/// <param name="interval">Интервал фильтрации.</param>
		/// <returns>DataTable - таблица соисполнителей с заявленными критериями</returns>
		private DataTable LoadCovenanteeByInterval(Tuple<DateTime, DateTime> interval)
		{
			// Не даем пользователю выбирать не Его контрактор, если нет прав на "Просмотр всех соисполнителей"
			DataTable summaryTable = component.DataAccessor.CreateCovenanteeTableViewByActivity(interval.Item1, interval.Item2, component.CheckPermission(RIGHTS.MP2PermissionsCovenanteeReadAll, true) ? null : component.GetCurrentUser());

			return summaryTable;
		}

		/// <summary>
		/// Установка соответствующей иконки для кнопки "Фильтр активности по мединапланам соисполнителя".
		/// </summary>
		private void UpdateIconActivityFilterButton(bool state)
		{
			// A new Bitmap copy of the resource image is created on each call.
			lastActivityFilterButton.Image = state ? new Bitmap(Resources.filter_enabled) : new Bitmap(Resources.filter_disabled);
		}

		/// <summary>
		/// Cоздаёт и открывает форму для выбора параметров фильтрации по дате активности соисполнителя.
		/// </summary>
		/// <returns>Tuple{DateTime, DateTime} - данные фильтрации: (начало интервола, конец интервола).</returns>
		private Tuple<DateTime, DateTime> ShowCovenanteeActivityFilterFormDialog()
		{
			Tuple<DateTime, DateTime> result = null;

			// The pickers are pre-filled with the saved interval, or with today for both when
			// nothing valid is saved.
			Tuple<DateTime, DateTime> interval = LoadCovenanteeActivityFilterIntervalSettings();

			CovenanteeActivityFilterControl control = new CovenanteeActivityFilterControl();
			control.StartDatePicker.Value = interval == null? DateTime.Today: interval.Item1;
			control.EndDatePicker.Value = interval == null? DateTime.Today: interval.Item2;

			// The popup opens at the cursor and is flipped left or up if it would cross the right
			// or bottom edge of the primary screen. For example, with a width of 1920, a cursor X
			// of 1800 and a control width of 300, the sum 2100 exceeds 1920, so X becomes 1500.
			int locationX = Control.MousePosition.X;
			int locationY = Control.MousePosition.Y;
			Size size = new Size(control.Width, control.Height);
			if(locationX + size.Width > Screen.PrimaryScreen.Bounds.Width)
			{
				locationX = Control.MousePosition.X - size.Width;
			}
			if(locationY + size.Height > Screen.PrimaryScreen.Bounds.Height)
			{
				locationY = Control.MousePosition.Y - size.Height;
			}
			// The popup is borderless and topmost, and the control's accept and cancel buttons
			// handle Enter and Escape.
			PopupForm form = new PopupForm
			{
				FormBorderStyle = FormBorderStyle.None,
				ShowInTaskbar = false,
				StartPosition = FormStartPosition.Manual,
				TopMost = true,
				AcceptButton = control.AcceptButton,
				CancelButton = control.CancelButton,
				Location = new Point(locationX, locationY),
				Size = size
			};

			form.Controls.Add(control);

			form.Activate();
			// On OK the interval is saved to settings at once. Cancel returns null and leaves the
			// saved interval as it was.
			DialogResult dr = form.ShowDialog();
			if(dr == DialogResult.OK)
			{
				DateTime StartDate = control.StartDatePicker.Value;
				DateTime EndDate = control.EndDatePicker.Value;
				result = new Tuple<DateTime, DateTime>(StartDate, EndDate);
				SaveCovenanteeActivityFilterIntervalSettings(StartDate, EndDate);
			}
			form.Close();

			return result;
		}
		
		/// <summary>
		/// Загрузка состояния фильтра активности для тльдицы соисполнителей.
		/// </summary>
		/// <returns><c>true</c>, если фильтр активен, <c>false</c> - в противном случае.</returns>
		private bool LoadCovenanteeActivityFilterStateSettings()
		{
			// Save writes 1 or 0. An Int32 or Int64 equal to 1, or a true Boolean, counts as
			// enabled; anything else, including a missing value, counts as disabled.
			object rawResult = component.SettingsNode.GetValue(@"MediaPlannerControl\FilterData\CovenanteeActivityFilterInterval\Enabled");
			if(rawResult == null) return false;

			if(rawResult is Int32)
			{
				return (Int32)rawResult == 1;
			}
			else if(rawResult is Int64)
			{
				return (Int64)rawResult == 1;
			}
			else if(rawResult is Boolean)
			{
				return (Boolean)rawResult;
			}
			return false;
		}

		/// <summary>
		/// Сохранение состояния фильтра активности для тльдицы соисполнителей.
		/// </summary>
		/// <param name="state"><c>true</c>, если фильтр активен, <c>false</c> - в противном случае.</param>
		private void SaveCovenanteeActivityFilterStateSettings(bool state)
		{
			component.SettingsNode.SetValue(@"MediaPlannerControl\FilterData\CovenanteeActivityFilterInterval\Enabled", (state)? 1: 0);
		}

		/// <summary>
		/// Загрузка интервала фильтрации таблицы соисполнителей.
		/// </summary>
		/// <returns>Tuple{DateTime, DateTime} - интервал фильтрации: (начало, конец).</returns>
		private Tuple<DateTime, DateTime> LoadCovenanteeActivityFilterIntervalSettings()
		{
			// Values that are not strings count as missing. If either bound is missing or fails to
			// parse, null is returned, and callers fall back to the unfiltered table or to today.
			string StartDateStr = component.SettingsNode.GetValue(@"MediaPlannerControl\FilterData\CovenanteeActivityFilterInterval\StartDate") as string;
			string EndDateStr = component.SettingsNode.GetValue(@"MediaPlannerControl\FilterData\CovenanteeActivityFilterInterval\EndDate") as string;

			if(StartDateStr != null && EndDateStr != null)
			{
				DateTime StartDate;
				if(!DateTime.TryParse(StartDateStr, out StartDate)) return null;

				DateTime EndDate;
				if(!DateTime.TryParse(EndDateStr, out EndDate)) return null;

				return new Tuple<DateTime, DateTime>(StartDate, EndDate);
			}

			return null;
		}

		/// <summary>
		/// Сохранение интервала фильтрации таблицы соисполнителей.
		/// </summary>
		/// <param name="start">Начало интервола.</param>
		/// <param name="end">Конец интервола.</param>
		private void SaveCovenanteeActivityFilterIntervalSettings(DateTime start, DateTime end)
		{
			// The dates are stored with the short date pattern "d" of the current culture, so the
			// time of day is dropped. A start picked at 15:30 reloads as midnight of that day.
			component.SettingsNode.SetValue(@"MediaPlannerControl\FilterData\CovenanteeActivityFilterInterval\StartDate", start.ToString("d"));
			component.SettingsNode.SetValue(@"MediaPlannerControl\FilterData\CovenanteeActivityFilterInterval\EndDate", end.ToString("d"));
		}

		/// <summary>
		/// Обновление панели инструментов при смене селекта на форме медиапланов.
		/// </summary>
		/// <param name="sender">Источник</param>
		/// <param name="e">Данные события</param>
		private void MediaPlans_MetaDataChanged(object sender, EventArgs e)
		{
			// Debug.WriteLine is compiled only in builds where DEBUG is defined.
			Debug.WriteLine("MediaPlans_MetaDataChanged");
			RefreshMediaPlanToolbarButtons();
		}

		private void ChangeSelectedMediaPlan()
		{
			// The toolbar, accounts and payments are always refreshed. Trailers are refreshed only
			// when the unselect button is checked or the phonogram filter is on.
			RefreshMediaPlanToolbarButtons();
			if(unselectContractorBtn.Checked || phonogramsFilter)
				UpdateTrailersGrid();

			UpdateAccountsGrid();
			UpdatePaymentsGrid();
		}

		/// <summary>
		/// Отображение подсказки с информацией по количесву выходов мединапланов
		/// </summary>
		/// <param name="sender">Источник</param>
		/// <param name="e">Данные события</param>
		private void mideaplansGrid_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Only the transmitted-spots column and data rows are handled. The tooltip is rebuilt,
			// with a query, on every mouse move over such a cell.
			if(e.ColumnIndex != (int)MediaPlanColumns.TransmittedSpotsCount)
				return;

			if(e.RowIndex < 0)
				return;

			DataGridViewCell cell = mediaplansGrid[e.ColumnIndex, e.RowIndex];
			if(cell == null)
				return;
			// The media plan id is taken from the first column of the hovered row.
			int id = (int)mediaplansGrid[0, e.RowIndex].Value;
			MediaPlan plan = component.DataAccessor.GetMediaPlan(id);
			if(plan == null)
				return;
			// The batch counts positions per plan number for this plan into a table variable, then
			// fills spot_name from the phonogram linked to each plan number. Version 0 is used
			// before the Copyrigthed status and version 1 from it onward.
			string mp = "DECLARE @Spots TABLE(plan_num int, spots_cnt int, spot_name varchar(256)); ";
			mp += "insert @Spots(plan_num, spots_cnt) ";
			mp += $"SELECT plan_number as plan_num, count(plan_number) as spots_cnt from mp_positions where mediaplans_id={plan.Id} and version={(plan.Status < MediaPlanStatus.Copyrigthed ? 0 : 1)} group by plan_number ";
			mp += $"update @Spots set spot_name = (select Name from ph where id in (select ph_id from mp_phonograms where mediaplan_id={plan.Id} and plan_num = plan_number)) ";
			mp += "select *from @Spots";
			string tt = string.Empty;

			// An actual plan gets one schedule header followed by one line per plan number.
			if(plan.PlanType == MediaPlanType.Actual)
			{
				tt += $"{Resources.Str_Schedule}: {plan.Schedule.Name}\n";

				DataTable dt = component.DataAccessor.ExecuteQuery(mp);
				foreach(DataRow row in dt.Rows)
				{
					string spotName = !row.IsNull("spot_name") ? (string)row["spot_name"] : "";
					int spotsCnt = !row.IsNull("spots_cnt") ? (int)row["spots_cnt"] : 0;

					tt += $"{Resources.Str_Spot}: {spotName}, {Resources.Str_ReleasedCount}: {spotsCnt}\n";
				}
			}
			else
			{
				// Otherwise every query row is repeated under each schedule in ScheduleItems. Two
				// schedules and three plan numbers give two headers, six spot lines and a blank
				// line after each group.
				DataTable dt = component.DataAccessor.ExecuteQuery(mp);
				List<Phonogram> phonograms = component.DataAccessor.GetPhonograms(plan);

				foreach(KeyValuePair<int, List<Schedule>> pair in plan.ScheduleItems)
				{
					foreach(Schedule sched in pair.Value)
					{
						// A schedule with a negative id is shown under the federal schedule label.
						tt += $"{Resources.Str_Schedule}: {(sched.Id < 0 ? Resources.Str_FederalSchedule : sched.Name)}\n";
						foreach(DataRow row in dt.Rows)
						{
							int planNumber = !row.IsNull("plan_num") ? (int)row["plan_num"] : 0;
							Phonogram spot = phonograms.Find(ph => ph.PlanNumber == planNumber);
							string spotName = !row.IsNull("spot_name") ? (string)row["spot_name"] : "";
							if(spot != null)
							{
								// If the phonogram has a replacement for this schedule, the plan's
								// schedule is swapped in for a moment so spot.Text gives that
								// schedule's name. A clone taken beforehand is then put back.
								ReplacementSpot replacement = spot.SubstSpots.Find(replSpot => replSpot.SpotId == spot.Id && replSpot.ScheduleId == sched.Id);
								if(replacement != null)
								{
									var schedOld = (Schedule)spot.MediaPlan.Schedule.Clone();
									spot.MediaPlan.Schedule = sched;
									spotName = spot.Text;
									spot.MediaPlan.Schedule = schedOld;
								}
							}
							// If the query gave no name, the phonogram's text is used instead.
							if(String.IsNullOrEmpty(spotName) && spot != null)
								spotName = spot.Text;

							int spotsCnt = !row.IsNull("spots_cnt") ? (int)row["spots_cnt"] : 0;

							tt += $"{Resources.Str_Spot}: {spotName}, {Resources.Str_ReleasedCount}: {spotsCnt}\n";
						}
						tt += "\n";
					}
				}
			}
			cell.ToolTipText = tt;
		}

		private MediaPlan GetSelectedMediaPlan()
		{
			// Returns null when nothing is selected or binding is suspended. An id that cannot be
			// loaded shows an error, and null is still returned.
			if(mediaplansGrid.SelectedRows.Count < 1 || bindingSourceMediaPlans.IsBindingSuspended)
				return null;

			int id = (int)mediaplansGrid.SelectedRows[0].Cells[mediaPlanIdColumn.Name].Value;

			MediaPlan mediaPlan = component.DataAccessor.GetMediaPlan(id);
			if(mediaPlan == null)
				MessageBox.Show(Resources.Str_CantOpenSelectedMediaplan, Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);

			return mediaPlan;
		}

		/// <summary>
		/// Нажата кнопка "Создать мединаплан".
		/// </summary>
		private void addMediaPlanToolStripButton_Click(object sender, EventArgs e)
		{
			// Проверим, есть ли ценовые шкалы.
			if(component.DataAccessor.TatiffScaleCount() == 0)
			{
				// A media plan cannot be created until at least one tariff scale exists.
				MessageBox.Show(Resources.Str_NoTariffScales, Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			using(new HourGlassCursor()) 
			{
				// The new plan is owned by the current user and gets the selected contractor,
				// which is null when no contractor is selected.
				var mediaPlan = new MediaPlan(component.DataAccessor, true);
				mediaPlan.SetOwners(new User[] { GetCurrentUser() });
				mediaPlan.Covenantee = GetSelectedCovenantee();
				ShowMediaPlanForm(mediaPlan);
			}
		}

		/// <summary>
		/// Нажата кнопка "Изменить мединаплан".
		/// </summary>
		private void changeMediaPlanToolStripButton_Click(object sender, EventArgs e)
		{
			MediaPlan mediaPlan = GetSelectedMediaPlan();
			if(mediaPlan == null)
				return;

			// The plan is opened first and the log entry is written after OpenMediaPlan returns.
			OpenMediaPlan(mediaPlan);
			StringBuilder sb = new StringBuilder();

			sb.AppendFormat("@ Open mediaplan @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
			sb.AppendFormat("Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
			sb.AppendFormat("Network={0}({1}), ", mediaPlan.Network.Id, mediaPlan.Network.Name);
			sb.AppendFormat("Schedule={0}({1}), ", mediaPlan.Schedule.Id, mediaPlan.Schedule.Name);
			sb.AppendFormat("Type={0}, ", mediaPlan.PlanType);
			sb.AppendFormat("From={0}, ", mediaPlan.BeginDate.ToString());
			sb.AppendFormat("To={0}, ", mediaPlan.EndDate.ToString());
			sb.AppendFormat("Status={0}", mediaPlan.Status);

			WriteLog(sb.ToString(), Actions.OpenMediaPlanOp);
		}
	}
}
