/*
 * Saves the edited media plan, launches its reports, and drives the planning grid's keyboard
 * navigation, keyboard selection and context menu for MediaPlanForm. TrySaveData is the central
 * path: it validates the form, recalculates costs against the needed grid version range, writes
 * the plan, phonograms, grid changes, discounts and owners through component.DataAccessor, and
 * logs each change via component.WriteLog. The grid handlers share the SelectionStart anchor, the
 * tariffication objects and mediaGridView with the rest of the form. Keyboard selection, the
 * context menu and GetSelectionOrActiveCells all fall back to the active cell when nothing is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Solrovan.Sys;
using MediaPlanner.ObjectModel;
using ErrorMessages = MediaPlanner.Utilities.ReportType;
using MediaPlanner.Properties;
using MediaPlanner.Reports;
using MediaPlanner.Utilities;

namespace MediaPlanner.Forms
{
	public partial class MediaPlanForm : Form, IMediaPlanEditor, IEditForm
	{
		/// <summary>
		/// Returns false without saving when the tariff scale is missing, validation fails, or the
		/// name check rejects the name; otherwise it saves and returns true. Plans whose status was
		/// Blocked or Closed at load only get their status written.
		/// </summary>
		public bool TrySaveData()
		{
			// Unsaved plans (Id == -1) take a generated name when auto-generation is on;
			// everything else uses the text box. The generated name is fetched before any check
			// below, so it is requested even when the save is later rejected.
			var mediaplanName = 
				(component.Settings.MediaplanNameAutoGenerate && mediaPlan.Id == -1) ? 
				component.DataAccessor.GetNextMediaplanName() : 
				mediaplanNameTextBox.Text;


			// Main plans store a clone of the selected schedule, so later edits to the combo box
			// item do not reach the saved plan; other plan types get a new Schedule with Id -1.
			Schedule schedule =
				(mediaPlan.PlanType == MediaPlanType.Main) ?
				(Schedule) ((Schedule) schedulesComboBox.SelectedItem).Clone() :
				new Schedule(-1);

			if (mediaPlan.TariffScale == null)
			{
				return false;
			}

			if (!ValidateData())
			{
				return false;
			}

            // ------- Параметр: проверка уникальности имени медиаплана ---------------
            if (component.Settings.DisableEqualsMediaPlanNameCheck
                && component.DataAccessor.MediaplanNameExists(mediaPlan.Id, mediaplanName))
            {
                // The duplicate-name query runs only when the DisableEqualsMediaPlanNameCheck
                // setting is true, and it passes the plan's own Id along with the name.
                MessageBox.Show(
                    Resources.Str_EqualsMediaPlanName,
                    Resources.Str_Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }

			// Status changes are logged only for plans already stored and only when the status
			// differs from initialStatus. Reserved plans also log the reservation term, with 0
			// written when ReservTerm is null.
			if (!mediaPlan.IsNew() && mediaPlan.Status != initialStatus)
			{
				if (mediaPlan.Status == MediaPlanStatus.Reserved)
				{
					component.WriteLog(string.Format(
						@"@ Change mediaplan status @ Mediaplan={0}({1}), Status={2}, Info={3}",
						mediaPlan.Id,
						mediaPlan.Name,
						mediaPlan.Status.ToString(),
						string.Format("Reserved for:{0}hour(s)",mediaPlan.ReservTerm ?? 0)),
						Actions.ChangeMediaplanStatus);
				}
				else
				{
					component.WriteLog(string.Format(
						@"@ Change mediaplan status @ Mediaplan={0}({1}), Status={2}",
						mediaPlan.Id,
						mediaPlan.Name,
						mediaPlan.Status.ToString()),
						Actions.ChangeMediaplanStatus);
				}

			}

			// A plan loaded as Blocked or Closed persists only its recomputed status and returns
			// early. Its name, description, cost, phonograms and grid changes are not written on
			// this path.
			if (initialStatus == MediaPlanStatus.Blocked ||
				initialStatus == MediaPlanStatus.Closed)
			{
				mediaPlan.Status = GetCurrentStatus();
				component.DataAccessor.UpdateMediaPlan(mediaPlan);
				return true;
			}

			mediaPlan.Name = mediaplanName;
			mediaPlan.ModifyDate = DateTime.Now;
			mediaPlan.Description = commentEdit.Text.Trim();

			if (mediaPlan.UserCreator == null)
			{
				mediaPlan.UserCreator = component.GetCurrentUser();
			}

			// The status is set before the cost blocks below because they compare it against
			// Checked.
			mediaPlan.Status =  GetCurrentStatus();

			// Если статус выше либо равен проверенному,
			// значит, все позиции должны быть не Арриным, а проверенными
			// В таком случае придется обновить закэшированные данные медиаплана
			if (mediaPlan.Status >= MediaPlanStatus.Checked && TariffScaleValuesContains)
			{
				// Discarding both grids clears earlier trimming before the discounts and the
				// version range change, so the released cost is computed from fresh data.
				tariffication.DiscardGrid();
				pureTariffication.DiscardGrid();
				
				tariffication.Discounts = (Tariffication.UsedDiscountsList) discountsSource.DataSource;
				pureTariffication.Discounts = tariffication.Discounts;

				// Здесь мы пересчитываем данные как будто бы текущего со статусом не выше проверенного
				mediaGridView.SetVersionRange(1, 1);

				// пересчитаем поля стоимости
				UpdateCost();
				// Example: a Main plan with status Checked stores the pure tariffication cost
				// without discounts as ReleasedCost; a multi-schedule plan sums all schedules for
				// version 1.
				mediaPlan.ReleasedCost = 
					(mediaPlan.PlanType == MediaPlanType.Main)
					? (decimal?) pureTariffication.GetCost(false)
					: GetAllSchedulesCost(1);
			}

			// Если отсмотренные версии у медиаплана и у матрицы не совпадают,
			// значит пользователь выбрал отображение медиаплана для другой версии
			if (mediaGridView.FromVersion != 0 || mediaGridView.ToVersion != 0)
			{
				// The version range is 1..1 whenever the block above ran, so this block also
				// restores the grid to version 0 and recomputes the cost. Any other non-zero range
				// set by the user is reset the same way.
				if (TariffScaleValuesContains)
				{
					// Удаляем предыдущие усечения матрицы
					tariffication.DiscardGrid();
					pureTariffication.DiscardGrid();

					// Устанавливаем соответсвующие данные для матрицы
					tariffication.MediaGridView = mediaGridView;
					pureTariffication.MediaGridView = mediaGridView;

					// Устанавливаем версии
					tariffication.CountReleasedOnly = true;
					pureTariffication.CountReleasedOnly = true;

					// И возвращаем исходную версию матрицы обратно
					mediaGridView.SetVersionRange(0, 0);

					// И обновляем данные о стоимости
					UpdateCost();
				}
			}

			if (TariffScaleValuesContains)
			{
				// Main plans take the form's cost field as it stands after the recalculations
				// above; other plans total every schedule at version 0. Without tariff values,
				// Cost is left unchanged.
				mediaPlan.Cost = 
					mediaPlan.PlanType == MediaPlanType.Main 
					? this.cost 
					: GetAllSchedulesCost(0);	// Иначе мы найдем общую цену для всех версий
			}
			// Schedule must be assigned here because the log text below reads
			// mediaPlan.Schedule.Id and Name.
			mediaPlan.Schedule = schedule;
			// Payment is filled here only when empty, so AddMediaPlan gets a value. It is
			// overwritten unconditionally from the combo box near the end.
			if (mediaPlan.Payment == null)
			{
				mediaPlan.Payment = (PaymentType) paymentWay.SelectedItem;
			}

			SaveCurrentLocation();

			//Добавляем запись в лог событий
			StringBuilder sb = new StringBuilder();
			// Covenantee and Network are dereferenced directly, so both must be set before saving.
			// The shared text is appended to both the create and the update log entries.
			sb.AppendFormat(@"Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
			sb.AppendFormat(@"Network={0}({1}), ", mediaPlan.Network.Id, mediaPlan.Network.Name);
			sb.AppendFormat(@"Schedule={0}({1}), ", mediaPlan.Schedule.Id, mediaPlan.Schedule.Name);
			sb.AppendFormat(@"Type={0}, ", mediaPlan.PlanType);
			sb.AppendFormat(@"From={0}, ", mediaPlan.BeginDate.ToString());
			sb.AppendFormat(@"To={0}, ", mediaPlan.EndDate.ToString());
			sb.AppendFormat(@"Status={0}", mediaPlan.Status);

			if (mediaPlan.IsNew())
			{
				// AddMediaPlan returns the new Id. The linked local schedules are stored only when
				// that Id is positive and the plan has schedule items.
				mediaPlan.Id = component.DataAccessor.AddMediaPlan(mediaPlan);

				// Если это сводной план, то надо еще сохранить синхронизированные локальные плана
				if (mediaPlan.Id > 0 && mediaPlan.PlanType == MediaPlanType.MultiLocal && mediaPlan.ScheduleItems.Count > 0)
				{
					component.DataAccessor.AddMediaPlanSchedule(mediaPlan);
				}

				StringBuilder res = new StringBuilder();
				res.AppendFormat(@"@ Create mediaplan @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
				res.Append(sb.ToString());
				component.WriteLog(res.ToString(), Actions.CreateMediaplan);
			}
			else
			{
				// Existing plans are updated first. Their schedule items are written separately
				// for multi-local plans with at least one item.
				component.DataAccessor.UpdateMediaPlan(mediaPlan);

				// Если это сводной план, то надо еще сохранить синхронизированные локальные плана
				if (mediaPlan.PlanType == MediaPlanType.MultiLocal && mediaPlan.ScheduleItems.Count > 0)
				{
					component.DataAccessor.UpdateMediaPlanSchedules(mediaPlan);
				}

				StringBuilder res = new StringBuilder();
				res.AppendFormat(@"@ Update mediaplan @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
				res.Append(sb.ToString());
				component.WriteLog(res.ToString(), Actions.CreateMediaplan);
			}

			// Перед сохранением табличного представления мы должны сохранить список изменяемых
			// фонограмм, чтобы потом поставить им обратные ссылки на медиаплан
			foreach (Phonogram phonogram in phonograms.ReferenceSet.RemovedValues)
			{
				// Each removed phonogram is deleted, and its spots are removed from the grid's
				// current version only, not from other versions.
				component.DataAccessor.DeletePhonogram(phonogram);
				component.DataAccessor.RemoveAllSpotFromVersion(phonogram, mediaGridView.CurrentVersion);
			}

			foreach (Phonogram phonogram in phonograms.ReferenceSet.Items)
			{
				// PlanNumber is saved and restored around the update, so the in-memory value stays
				// as it was whatever the data call does to it.
				short oldPlanNumber = phonogram.PlanNumber;

				component.DataAccessor.UpdatePhonogram(phonogram);

				phonogram.PlanNumber = oldPlanNumber;
			}

			// Grid changes are saved after the phonogram updates so that the spots reference
			// phonograms already written.
			mediaGridView.SaveChanges(true);

			// Removed items are cleared only after the deletes and the grid save, so a later save
			// does not delete them again.
			phonograms.ReferenceSet.ClearRemovedItems();

			Tariffication.UsedDiscountsList discounts = (Tariffication.UsedDiscountsList)discountsSource.DataSource;
			// One log entry is written per discount, including unchanged ones, before the whole
			// list is written by Update.
			foreach (UsedDiscount usedDiscount in discounts)
			{
			    StringBuilder sbTemp = new StringBuilder();
			    sbTemp.AppendFormat(@"@ Change discount @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
			    sbTemp.AppendFormat(@"Discount={0}({1}), Value={2}, Enable={3}", usedDiscount.Id, usedDiscount.Name, usedDiscount.Value, usedDiscount.Enabled);
				component.WriteLog(sbTemp.ToString(), Actions.UpdateMediaplanDiscounts);
			}
			discounts.Update(component);

			// Назначаем связь с медиапланом сразу для всех фонограмм
			foreach (Phonogram phonogram in phonograms.ReferenceSet.Items)
			{
				// The back-reference is set for every phonogram at once, after the plan has its
				// Id. New plans therefore link to the Id returned by AddMediaPlan.
				phonogram.MediaPlan = mediaPlan;
			}
		
			// Reservation fields are kept only while the status is Reserved; any other status
			// clears the term, start date and previous status.
			if (mediaPlan.Status != MediaPlanStatus.Reserved)
			{
				mediaPlan.ReservTerm = null;
				mediaPlan.ReservDateFrom = null;
				mediaPlan.PrevStatus = null;
			}
			mediaPlan.Payment = (PaymentType)paymentWay.SelectedItem;

			Organization organization = (Organization)payersList.SelectedItem;
			// A payer entry with an Id of 0 or below is stored as no organization.
			mediaPlan.Organization = (organization.Id > 0) ? organization : null;

			// The second UpdateMediaPlan persists the values set after the first write: payment,
			// organization, cleared reservation fields and refreshed dates.
			component.DataAccessor.RefreshMediaPlanDates(mediaPlan);

			component.DataAccessor.UpdateMediaPlan(mediaPlan);
			component.DataAccessor.OwnersSave(mediaPlan.Id, MediaPlan.GetOwners());
            // #253521: сохраняем исправленное имя медиаплана 
			mediaplanNameTextBox.Text = mediaplanName;
			return true;
		}

		private void beginPeriodPicker_ValueChanged(object sender, EventArgs e)
		{
			// Changing the start date clears the error marks on both date pickers, since a period
			// error can be flagged on either one.
			errorProvider.SetError(beginPeriodPicker, string.Empty);
			errorProvider.SetError(endPeriodPicker, string.Empty);
		}

		/// <summary>
		/// Unsubscribes the form's handlers and disposes the grid view, trailer helper and lock
		/// editor, skipping any that is null. The toolbar is then refreshed now that this editor is
		/// closed.
		/// </summary>
		private void MediaPlanForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			UnRegisterShortcutEvents(component);

			if (mediaGridView != null)
			{
				mediaGridView.Dispose();
			}
			if (decrementTrailes != null)
			{
				decrementTrailes.Dispose();
			}
			if (lockEditor != null)
			{
				lockEditor.OnError -= lockEditor_OnError;
				lockEditor.Dispose();
			}
			verticalViewGrid.OnCursorPositionChangedEvent -= OnVerticalGridCursorPositionChanged;

			component.RefreshMediaPlanToolbarButtons();

			tb_managers.ButtonAction.Click -= ManagersButton_Click;
		}

		private void MediaPlanForm_Shown(object sender, EventArgs e)
		{
		}
		
		private void showVersions_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Switching the shown version adjusts the add parameters and recalculates the cost for
			// that version.
			AdjustAddParameters();
			UpdateCost();
		}

		private void PrintGridReport()
		{
			// Passes the grid view, the picked period and the current occupation mode to the
			// schedule report, so the report matches what the grid shows.
			ScheduleReportForm form = new ScheduleReportForm(component);
			form.SeletedMediaGridView(mediaGridView, beginPeriodPicker.Value, endPeriodPicker.Value);
			form.BlockOccupationType = mediaGridView.BlockOccupationType;

			ReportHelper.CallReport(component, ReportTypes.Schedule, form, string.Empty, true);
		}
		
		private void PrintAirCertificate()
		{
			// The air certificate is built from stored data, so an unsaved plan only gets a
			// message.
			if (mediaPlan.Id == -1)
			{
				MessageBox.Show(Resources.Str_MediaplanNotSaved);
				return;
			}

			MediaPlanReportForm form = new MediaPlanReportForm(component, mediaPlan, false);
			form.SetPeriod(beginPeriodPicker.Value, endPeriodPicker.Value);
			form.SetVersion(showVersions.SelectedIndex);
			form.SetTitle(AvailableReports.GetReportByType(ReportTypes.AirCertificate).Name);

			ReportHelper.CallReport(component, ReportTypes.AirCertificate, form, string.Empty, true);
		}

		private void PrintMediaPlanReport()
		{
			// The report is built for the version chosen in showVersions and includes the form's
			// phonogram set.
			MediaPlanReportForm form = new MediaPlanReportForm(component, mediaPlan, false);
			form.SetPhonograms(phonograms);
			form.SetVersion(showVersions.SelectedIndex);
			form.SetTitle(AvailableReports.GetReportByType(ReportTypes.MediaPlan).Name);

			// An unsaved plan has nothing in storage, so the report gets the live grid, the period
			// and the current discounts directly.
			if (mediaPlan.Id == -1)
			{
				form.SetMediaGrid(mediaGridView);
				form.SetPeriod(beginPeriodPicker.Value, endPeriodPicker.Value);
				form.SetDiscounts((Tariffication.UsedDiscountsList) discountsSource.DataSource);
			}

			ReportHelper.CallReport(component, ReportTypes.MediaPlan, form, string.Empty, true);
			if (mediaPlan.Id == -1)
			{
				// Only unsaved plans re-run the period-change handler once the report has been
				// called.
				changePeriodButton_Click(null, null);
			}
		}

		private void planningGrid_KeyDown(object sender, KeyEventArgs e)
		{
			// Arrow, Home, End, PageUp and PageDown move the active cell within the mapped rows
			// and columns. Shifted arrows extend the selection, and every other key goes to the
			// shortcut handler.
			switch (e.KeyData)
			{
				case Keys.Up:
					// нажат ctrl + стрелка вверх
					if (e.Control)
					{
						planningGrid.ActiveCell =
							new storm.controls.planningGrid.CellLocation(0, planningGrid.ActiveCell.Column);
					}
					// Moves up one row only when a cell is active and it is not already on row 0.
					if ((planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty) &&
					    (planningGrid.ActiveCell.Row > 0))
					{
						planningGrid.ActiveCell =
							new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row - 1,
								planningGrid.ActiveCell.Column);
					}
					break;
				case Keys.Left:
					if (planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty)
					{
						if (planningGrid.ActiveCell.Column > 0)
						{
							planningGrid.ActiveCell =
								new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row,
									planningGrid.ActiveCell.Column - 1);
						}

					}
					break;
				case Keys.Right:
					if (planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty)
					{
						// The upper bound comes from ColumnMapping.Count, the number of visible
						// columns, so Right stops at the last one.
						if (planningGrid.ActiveCell.Column < planningGrid.ColumnMapping.Count - 1)
						{
							planningGrid.ActiveCell =
								new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row,
									planningGrid.ActiveCell.Column + 1);
						}
					}
					break;
				case Keys.Down:
					if (planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty)
					{
						if (planningGrid.ActiveCell.Row < planningGrid.RowMapping.Count - 1)
						{
							planningGrid.ActiveCell =
								new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row + 1,
									planningGrid.ActiveCell.Column);
						}
					}
					break;
				case Keys.Home:
					if (planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty)
					{
						planningGrid.ActiveCell =
							new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row,
								0);
					}
					break;
				case Keys.End:
					if (planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty)
					{
						planningGrid.ActiveCell =
							new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row,
								planningGrid.ColumnMapping.Count - 1);
					}
					break;
				case Keys.PageUp:
					if (planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty)
					{
						// PageUp moves ten rows up but stops at row 0. Example: on row 7 the
						// target would be -3, so row 0 is used.
						if (planningGrid.ActiveCell.Row - 10 >= 0)
						{
							planningGrid.ActiveCell =
								new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row - 10,
									planningGrid.ActiveCell.Column);

						}
						else
						{
							planningGrid.ActiveCell =
								new storm.controls.planningGrid.CellLocation(0,
									planningGrid.ActiveCell.Column);
						}
					}
					break;
				case Keys.PageDown:
					if (planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty)
					{
						// PageDown moves ten rows when more than eleven rows remain from the top
						// through the current one; otherwise it goes to the last row. Example:
						// with 15 rows, row 3 moves to 13, and row 4 moves to row 14.
						if (planningGrid.RowMapping.Count > (planningGrid.ActiveCell.Row + 1) + 10)
						{
							planningGrid.ActiveCell =
								new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row + 10,
									planningGrid.ActiveCell.Column);
						}
						else
						{
							planningGrid.ActiveCell =
								new storm.controls.planningGrid.CellLocation(planningGrid.RowMapping.Count - 1, planningGrid.ActiveCell.Column);
								
						}
					}
					break;

				
				// The combined flags equal Control+Insert, so Ctrl+Insert copies the same way
				// Ctrl+C does.
				case Keys.Control | Keys.Space | Keys.Back | Keys.LButton | Keys.MButton:
				case Keys.Control | Keys.C:
					SpotsCopy();
					break;
				case Keys.V | Keys.Control:
				// The combined flags equal Shift+Insert, so both Ctrl+V and Shift+Insert paste and
				// overwrite what is in the target blocks.
				case Keys.Space | Keys.Back | Keys.LButton | Keys.MButton | Keys.Shift:
					SpotsPaste(GridBlocksXmlFormat.AppendType.Rewrite);
					break;

				// The flags equal Shift+Up. The first shifted move records the starting cell in
				// SelectionStart, and each later move reselects the rectangle from that anchor to
				// the new cell.
				case Keys.MButton | Keys.RButton | Keys.Space | Keys.Shift:
					if (planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty)
					{
						if (planningGrid.ActiveCell.Row > 0)
						{
							var nextCell = new storm.controls.planningGrid.CellLocation(
								planningGrid.ActiveCell.Row - 1, planningGrid.ActiveCell.Column);

							if (SelectionStart == storm.controls.planningGrid.CellLocation.Empty)
							{
								SelectionStart = new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row, planningGrid.ActiveCell.Column);
							}
							planningGrid.Selection.Clear();
							planningGrid.Selection.SelectRect(SelectionStart, nextCell);
							
							planningGrid.ActiveCell = nextCell;
						}
					}
					break;

				// The flags equal Shift+Down; it extends the anchored selection one row down, up
				// to the last mapped row.
				case Keys.Back | Keys.Space | Keys.Shift:
					if (planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty)
					{
						if (planningGrid.ActiveCell.Row < planningGrid.RowMapping.Count - 1)
						{
							var nextCell = new storm.controls.planningGrid.CellLocation(
								planningGrid.ActiveCell.Row + 1, planningGrid.ActiveCell.Column);

							if (SelectionStart == storm.controls.planningGrid.CellLocation.Empty)
							{
								SelectionStart = new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row, planningGrid.ActiveCell.Column);
							}
							planningGrid.Selection.Clear();
							planningGrid.Selection.SelectRect(SelectionStart, nextCell);

							planningGrid.ActiveCell = nextCell;
						}
					}
					break;

				// The flags equal Shift+Left; it extends the anchored selection one column left,
				// stopping at column 0.
				case Keys.LButton | Keys.Space | Keys.MButton | Keys.Shift:
					if (planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty)
					{
						if (planningGrid.ActiveCell.Column > 0)
						{
							var nextCell = new storm.controls.planningGrid.CellLocation(
								planningGrid.ActiveCell.Row, planningGrid.ActiveCell.Column - 1);

							if (SelectionStart == storm.controls.planningGrid.CellLocation.Empty)
							{
								SelectionStart = new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row, planningGrid.ActiveCell.Column);
							}
							planningGrid.Selection.Clear();
							planningGrid.Selection.SelectRect(SelectionStart, nextCell);
							
							planningGrid.ActiveCell = nextCell;
						}
					}
					break;

				// The flags equal Shift+Right; it extends the anchored selection one column right,
				// up to the last mapped column.
				case Keys.LButton | Keys.RButton | Keys.Space | Keys.MButton | Keys.Shift:
					if (planningGrid.ActiveCell != storm.controls.planningGrid.CellLocation.Empty)
					{
						if (planningGrid.ActiveCell.Column < planningGrid.ColumnMapping.Count - 1)
						{
							var nextCell = new storm.controls.planningGrid.CellLocation(
								planningGrid.ActiveCell.Row, planningGrid.ActiveCell.Column + 1);

							if (SelectionStart == storm.controls.planningGrid.CellLocation.Empty)
							{
								SelectionStart = new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row, planningGrid.ActiveCell.Column);
							}
							planningGrid.Selection.Clear();
							planningGrid.Selection.SelectRect(SelectionStart, nextCell);

							planningGrid.ActiveCell = nextCell;
						}
					}
					break;

				default:
					// Every unhandled key is passed as a shortcut code for this form. The cost is
					// recalculated afterwards because a shortcut may change spots.
					component.CallShortcutEvent(ShortcutId, (int)e.KeyData);
					UpdateCost();
					break;
			}

			// Сбрасываем выделение ячеек с помощью клавиатуры
			if (!e.Shift && (e.KeyData != Keys.Left &&
				e.KeyData != Keys.Right &&
				e.KeyData != Keys.Up &&
				e.KeyData != Keys.Down))
			{
				// The selection and its anchor are dropped after any key without Shift, Control or
				// Alt other than a plain arrow. Shift moves therefore keep extending from the same
				// anchor.
				if (!e.Control && !e.Alt)
				{
					planningGrid.Selection.Clear();
					SelectionStart = storm.controls.planningGrid.CellLocation.Empty;
				}
			}
		}

		private void planningGrid_KeyUp(object sender, KeyEventArgs e)
		{
		}

		private void planningGrid_KeyPress(object sender, KeyPressEventArgs e)
		{
		}


		private void tariffScaleComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void tariffScaleComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
		}

		private void changeTariffScaleBtn_Click(object sender, EventArgs e)
		{
			TryChangeTariffScale();
		}

		private void TryChangeTariffScale()
		{
			// Nothing changes if the dialog is closed with anything but OK.
			ChangeTariffScale changeScaleFormObject = new ChangeTariffScale(component, mediaPlan);
			if (DialogResult.OK != changeScaleFormObject.ShowDialog())
			{
				return;
			}

			var newTariffScale = changeScaleFormObject.GetSelectedScale();

			// The log entry is written only when the chosen scale differs by Id; the scale is
			// applied and costs refreshed either way. mediaPlan.TariffScale must be non-null here.
			if (mediaPlan.TariffScale.Id != newTariffScale.Id)
			{
				component.WriteLog(string.Format(@"@ Change tariff scale @ Mediaplan={0}({1}), TariffScale={2}({3})", mediaPlan.Id, mediaPlan.Name, newTariffScale.Id, newTariffScale.Name), Actions.ChangeMediaplanTariffScale);
			}

			SetTariffScale(changeScaleFormObject.GetSelectedScale());
			// Both grids are discarded after the new scale is set so that they are rebuilt with
			// its prices. The cost timer recalculates later instead of right away.
			tariffication.DiscardGrid();
			pureTariffication.DiscardGrid();
			costTimer.Start();

			planningGrid.RefreshData();

			DateTime startDate = beginPeriodPicker.Value.Date;
			DateTime finishDate = endPeriodPicker.Value.Date;
			// The grid period is reapplied from the pickers' dates, without time of day, so the
			// grid reloads against the new scale.
			mediaGridView.SetPeriod(startDate, finishDate, true);
			UpdateMediaPlanPeriod();
		}
		
		#region Пересчет занятого времени для заполнености газона
		
		private void ChangeBlockOccupation()
		{
			// The handler can run before the grid view exists, so it does nothing then.
			if (mediaGridView == null)
			{
				return;
			}
			
			// The checkbox takes priority over the radio buttons. When none of the listed ones is
			// checked, the occupied percentage mode is used.
			if (occupationCalcCheckBox.Checked)
			{
				mediaGridView.BlockOccupationType = storm.controls.planningGrid.BlockOccupationType.CheckedOnly;
			}
			else if (occupiedSecondsRadioButton.Checked)
			{
				mediaGridView.BlockOccupationType = storm.controls.planningGrid.BlockOccupationType.OccupiedTime;
			}
			else if (freeSecondsRadioButton.Checked)
			{
				mediaGridView.BlockOccupationType = storm.controls.planningGrid.BlockOccupationType.FreeTime;
			}
			else
			{
				mediaGridView.BlockOccupationType =
					storm.controls.planningGrid.BlockOccupationType.OccupiedPercentTime;
			}
			// Re-running the active-cell handler refreshes the displayed occupation for the
			// current cell under the new mode.
			planningGrid_ActiveCellChanged(null, null);
		}

		private void occupationCalcCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			ChangeBlockOccupation();
		}


		#endregion

		private void trailersGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// A double-click on a trailer row runs the same code as the change-trailer toolbar
			// button.
			changeTrailerToolStripButton_Click(null, null);
		}

		private void TryArrangePhonograms()
		{
			// The arrange form is created once and reused, so the channel passed to it is the one
			// selected at first use.
			if (phonogramArrangeForm == null)
			{
				phonogramArrangeForm = new ArrangeLostPhonogramsForm(component, (int?)channelsComboBox.SelectedValue);
			}
			// Resetting to Cancel means the reused form starts each showing from Cancel rather
			// than from the previous result.
			phonogramArrangeForm.DialogResult = DialogResult.Cancel;
			if (phonogramArrangeForm.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}

			// SetNotReleased returns here without rearranging the blocks.
			if (phonogramArrangeForm.ArrangeType == PhonogramArrangeType.SetNotReleased)
			{
				return;
			}

			List<string> listLogMessages = new List<string>();

			// Пытаемся расставить фонограммы
			mediaGridView.ArrangeInvalidBlocks(phonogramArrangeForm.ArrangeType, ref listLogMessages);

			foreach (string s in listLogMessages)
			{
				// Each message collected during arranging is sent to the user as a default
				// message.
				component.SendMessage(ErrorMessages.DefaultMessage, s);
			}
		}

		private void showAirButton_CheckedChanged(object sender, EventArgs e)
		{
			mediaGridView.ShowAir = showAirButton.Checked;
		}

		private void planningGrid_ShowingContextMenu(object sender, EventArgs e)
		{
			// A read-only grid and a grid with no active cell leave the menu items as they are.
			if (planningGrid.ReadOnly)
			{
				return;
			}

			if (planningGrid.ActiveCell == storm.controls.planningGrid.CellLocation.Empty)
			{
				return;
			}

			// Определяем наличие спотов в выделенных ячейках
			// Если их нет, то и некоторые пункты код подновлению будут недоступны
			bool anySpotsInBlocks = false;
			// The selected cells are checked, or only the active cell when nothing is selected.
			List<storm.controls.planningGrid.CellLocation> cellsList =
				new List<storm.controls.planningGrid.CellLocation>(planningGrid.Selection.Cells);
			if (cellsList.Count == 0)
			{
				cellsList.Add(new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row, planningGrid.ActiveCell.Column));
			}
			foreach (storm.controls.planningGrid.CellLocation cell in cellsList)
			{
				// Screen positions are translated through the column and row mappings into grid
				// view coordinates before looking up the block.
				int column = planningGrid.ColumnMapping[cell.Column];
				int row = planningGrid.RowMapping[cell.Row];

				GridBlock gb = mediaGridView.GetBlock(column, row);
				if (gb != null)
				{
					ReferenceSet<Phonogram> phonograms = gb.Phonograms;
					// Only spots belonging to this plan and to the version shown in showVersions
					// count. The first match ends the search.
					ReferenceSet<Phonogram>.ReferenceItem referenceItem =
						phonograms.FindReference(ph =>
							ph.Value.MediaPlan.Id == this.MediaPlan.Id &&
							ph.Version == showVersions.SelectedIndex);

					if (referenceItem != null)
					{
						anySpotsInBlocks = true;
						break;
					}
				}
			}


			CopySpots.Enabled = anySpotsInBlocks;

			// Перебираем все пункты контекстного меню грида
			for (int c = 0; c != planningGrid.ContextMenu.Items.Count; c++)
			{
				var menuItem = planningGrid.ContextMenu.Items[c];
				{
					if (menuItem == null)
					{
						continue;
					}

					// Items without a Tag are judged by name: Paste depends on the copy buffer
					// holding spots, and all others need spots in the cells.
					MpShortcut shortcut = (MpShortcut)menuItem.Tag;

					if (shortcut == null)
					{
						switch (menuItem.Name)
						{
							case "Paste":
								menuItem.Enabled = GridBlocksBuffer.IsContainsSpots();
								break;
							default:
								menuItem.Enabled = anySpotsInBlocks;
								break;
						}
					}
					else
					{
						switch (shortcut.ShortCutType)
						{
							case ShortCutType.Trailer:
								// Trailer commands need at least one selected trailer row.
								menuItem.Enabled = trailersGrid.SelectedRows.Count != 0;
	                            break;
							case ShortCutType.DefaultNotReleased:
							case ShortCutType.DefaultColor:
							case ShortCutType.DefaultDirigible:
							case ShortCutType.DefaultMarker:
							case ShortCutType.DefaultReleased:
							case ShortCutType.MontageComments:
							case ShortCutType.DefaultTime:
							case ShortCutType.DefaultPosition:
							case ShortCutType.DefaultMarkerIfNotStrict:
							case ShortCutType.DefaultMoreComments:
							case ShortCutType.DefaultMoreValues:
							case ShortCutType.DefaultComments:
							case ShortCutType.EditPhonogram:
							case ShortCutType.DefaultEquivalent:
							case ShortCutType.DefaultGenerated:
								menuItem.Enabled = anySpotsInBlocks;
								break;
							case ShortCutType.EditSpot:
							case ShortCutType.DeleteSelected:
								// Editing and deleting spots also need the move/delete permission.
								// Shortcut types not listed in this switch keep their current
								// Enabled state.
								menuItem.Enabled = anySpotsInBlocks 
									&& component.CheckPermission(RIGHTS.FUNC_MOVE_DELETE_SPOT, true);
								break;

						}
					}
				}
			}
		}

		private void planningGrid_PerformingMouseAction(object sender, storm.controls.planningGrid.MouseActionEventArgs e)
		{
			// Starting a new mouse selection drops the keyboard anchor, so the next Shift+arrow
			// starts from the active cell.
			if (e.Action == storm.controls.planningGrid.BaseGridMouseActions.NewSelection)
			{
				SelectionStart = storm.controls.planningGrid.CellLocation.Empty;
			}
		}

		private void planningGrid_PerformingClickAction(object sender, storm.controls.planningGrid.ClickActionEventArgs e)
		{
			// Both released-state actions are handled here and marked Handled, so the grid does no
			// default processing for them.
			if (e.Action == SpecialClickActions.SetReleasedPhonograms)
			{
				SetReleasedPhonograms();
				e.Handled = true;
				return;
			}
			if (e.Action == SpecialClickActions.SetNotReleasedPhonograms)
			{
				SetNotReleasedPhonograms();
				e.Handled = true;
				return;
			}
		}

		private IEnumerable<storm.controls.planningGrid.CellLocation> GetSelectionOrActiveCells()
		{
			// Returns the selected cells, or a single-cell list holding the active cell when
			// nothing is selected, which is the same fallback the context menu uses.
			return
				planningGrid.Selection.Cells.
				Any() ? planningGrid.Selection.Cells :
				new[] {new storm.controls.planningGrid.CellLocation(planningGrid.ActiveCell.Row, planningGrid.ActiveCell.Column)};
		}
		}
}
