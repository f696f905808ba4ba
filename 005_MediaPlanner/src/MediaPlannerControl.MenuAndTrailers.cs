#define TRACE_PLUGIN_PROGRESS
#define DEBUG
#define TEST_SERVER
#define TRACE_VERBOSE
#define TRACE
#define USE_NEW_EXTERNAL_DATA
#undef ENABLE_TARIFF_SCALE_DEBUG
#define TRACE_POSITIONING_TRAILERS
#define ALLOW_CHANGE_DATE
#define SHOW_TRAILER_STATUS
#undef ENABLE_OPTIMAL_TRAILERS
#undef DEBUG_INITIAL_INTERSECTING_REPORT
#define ENABLE_ADVERTISING_SCHEDULE_GRIDS

using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using Solrovan.Plugins;
using Solrovan.Helpers;
using NetHelpers.Localized;
using System.Xml.Serialization;
using Solrovan.Sys;
using MediaPlanner.ObjectModel;
using MediaPlanner.Utilities;
using MediaPlanner.Forms;
using JesseJohnston;

namespace MediaPlanner
{
	#region приложение-плагин

	public partial class MediaPlannerControl : UserControl, IWindowPlugin
	{
		public void RefreshMediaPlanToolbarButtons()
		{
			var mediaPlan = GetSelectedMediaPlan();
			var mpLocked = mediaPlan != null && LockEditor.IsObjectLocked(component.DataAccessor, string.Format("{0}_{1}", mediaPlan.Name, mediaPlan.Id));
			var mpOpened = mediaPlan != null && openedMediaPlanForms.Contains(mediaPlan);
			addMediaplanToolStripButton.Enabled = GetSelectedCovenanteeId().HasValue;
			changeMediaplanToolStripButton.Enabled = mediaPlan != null;
			removeMediaplanToolStripButton.Enabled = mediaPlan != null && !mpOpened;
			newMediaPlanBillToolStripButton.Enabled = mediaPlan != null;
			mediaPlanAirCertificateReportBtn.Enabled = mediaPlan != null;
			mediaPlanReportToolStripBtn.Enabled = mediaPlan != null;
			moveMediaPlanButton.Enabled = mediaPlan != null && !mpLocked;
			editMpOwnersButton.Enabled = mediaPlan != null && !mpLocked;
			copyMediaplanButton.Enabled = mediaPlan != null;

			addScheduleMenuItem.Enabled = mediaPlan != null && !mpOpened && mediaPlan.PlanType == MediaPlanType.MultiLocal && !mpLocked;
			extractScheduleMenuItem.Enabled = mediaPlan != null && !mpOpened && mediaPlan.PlanType == MediaPlanType.MultiLocal && !mpLocked;
			mpTransformMenuItem.Enabled = mediaPlan != null && !mpOpened && !mpLocked;
			ChangeSchedulesMenuItem.Enabled = mediaPlan != null && !mpOpened && mediaPlan.PlanType == MediaPlanType.MultiLocal && !mpLocked;
			UpdateTrailersGridSelection();
		}

		private void popupMenuButton_Click(object sender, EventArgs e)
		{
			Point menuPoint = new Point(popupMenuButton.Right, popupMenuButton.Top);
			popupMenuStrip.Show(PointToScreen(menuPoint));
		}

		#region Options

		private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (OptionsForm d = new OptionsForm(component, OptionType.Common))
			{
				if (d.ShowDialog() == DialogResult.OK)
				{
					UpdateReports();
					UpdateSpotTypesDropDown();
				}
			}
		}

		private void localSettingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (OptionsForm d = new OptionsForm(component, OptionType.Local))
			{
				if (d.ShowDialog() == DialogResult.OK)
					{
						UpdateReports();
					}
			}
		}

		#endregion Options

		#region Управление

		private void managersToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ManagersForm form = new ManagersForm(component);
			form.ShowDialog();
		}

		private void frequenciesMenuItem_Click(object sender, EventArgs e)
		{
			SchedulesForm form = new SchedulesForm(component);
			form.ShowDialog();
		}

		private void rateShedulesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (TariffScaleSelectForm f = new TariffScaleSelectForm(component))
			{
				f.ShowDialog();
			}
		}

		private void viewingGridsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (!component.CheckPermission(RIGHTS.ReadMediaplan, false))
				return;

			AdvertisingScheduleChangeForm selectForm = new AdvertisingScheduleChangeForm(this, null, null, DateTime.Now + TimeSpan.FromDays(1));
			if (DialogResult.OK != selectForm.ShowDialog())
				return;

			AdvertisingScheduleForm reportForm = new AdvertisingScheduleForm(this, selectForm.Network, selectForm.Schedule, selectForm.DateTime);
			reportForm.OnExtractScheduleFinish += AdvertisingSchedule_OnExtractScheduleFinish;
			reportForm.ShowDialog();
			reportForm.OnExtractScheduleFinish -= AdvertisingSchedule_OnExtractScheduleFinish;
		}

		/// <summary>
		/// Обновление содержимого окна таблиц медиапланов, фонограмм, отчетов и документов
		/// </summary>
		private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
		{
			UpdateCovenanteeGrid(-1);
			component.DataAccessor.ClearMediaPlanCache();
			UpdateMediaPlanGrid();
			UpdateTrailersGrid();
			UpdateAccountsGrid();
			UpdatePaymentsGrid();
			RefreshMediaPlanToolbarButtons();
		}

		/// <summary>
		/// Закрытие дня: экспорт/архивация отчетов(установочный + по факту), документов(счета+акты), медиапланов
		/// </summary>
		private void closeDayToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (openedMediaPlanForms.Count > 0)
			{
				MessageBox.Show(Properties.Resources.Str_OnCloseDayOpenedMediaPlansNotification, Properties.Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			new CloseDayForm(component).ShowDialog();
		}

		private void releaseControlMenuItem_Click(object sender, EventArgs e)
		{
			ReleasedForm form = new ReleasedForm(component);
			form.ShowDialog();
		}

		private void relocatingSpotsMenuItem_Click(object sender, EventArgs e)
		{
			ArrangeLostPhonogramsForm arrangeLostDlg = new ArrangeLostPhonogramsForm(this);
			if (DialogResult.OK != arrangeLostDlg.ShowDialog()) { return; }

			if (PhonogramArrangeType.None == arrangeLostDlg.ArrangeType) { return; }

			Schedule schedule = arrangeLostDlg.CurrentSchedule;
			if (null == schedule)
			{
				// Logging
				SendMessage(ReportType.Error, "Schedule is not selected");
				return;
			}

			List<MediaPlan> mediaPlans = this.DataAccessor.GetMediaPlans(schedule);

			// Show progress dialog
			Progress progressDlg = new Progress();
			progressDlg.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			progressDlg.CultureUI = System.Threading.Thread.CurrentThread.CurrentUICulture;
			progressDlg.Title = MediaPlanner.Properties.Resources.Str_RelocatingSpots;
			progressDlg.ProgressText = String.Format(Properties.Resources.Str_ProgressDone, "0", mediaPlans.Count.ToString());
			progressDlg.ProgressLine.Minimum = 0;
			progressDlg.ProgressLine.Maximum = mediaPlans.Count;
			progressDlg.ProgressLine.Step = 1;
			progressDlg.UserObject = new KeyValuePair<PhonogramArrangeType, List<MediaPlan>>(arrangeLostDlg.ArrangeType, mediaPlans);
			progressDlg.OnUpdateStep += new Progress.UpdateStep(progressDlg_OnUpdateStep);
			progressDlg.ShowDialog();

			List<string> listString = (List<string>)progressDlg.UserObject;
			foreach (var str in listString)
			{
				component.SendMessage(ReportType.Error, str);
			}
		}

		private void extractScheduleMenuItem_Click(object sender, EventArgs e)
		{
			MediaPlan mediaPlan = GetSelectedMediaPlan();
			if (null == mediaPlan) { return; }

			LockEditor locker = new LockEditor(this, string.Format("{0}_{1}", mediaPlan.Name, mediaPlan.Id));
			locker.OnError += lockEditor_OnError;
			locker.Lock();
			try
			{
				if (locker.ContainsError) { return; }
				ExtractSchedule selectForm = new ExtractSchedule(mediaPlan);
				selectForm.SetMultiSelectItems(true);
				selectForm.SetTitleAndButton(Properties.Resources.Str_ExtractSchedule, Properties.Resources.Str_Extract);
				if (DialogResult.OK != selectForm.ShowDialog()) return;

				string selectedSchedulesId = string.Join(",", selectForm.CheckedSchedulesId.ToArray());

				string mediaplanName = mediaPlan.Name;
				if (Settings.DisableEqualsMediaPlanNameCheck && !component.Settings.MediaplanNameAutoGenerate)
				{
					EditStringItemForm nameForm = new EditStringItemForm(mediaplanName);
					nameForm.OnCheckString += EditStringForm_OnCheckString;
					nameForm.Text = Properties.Resources.Str_EditMediaplanName;
					if (DialogResult.OK != nameForm.ShowDialog()) return;

					mediaplanName = nameForm.StringName;
				}
				else if (component.Settings.MediaplanNameAutoGenerate)
				{
					mediaplanName = component.DataAccessor.GetNextMediaplanName();
				}

				var res = component.DataAccessor.GoForExtractSchedule(mediaPlan.Id, mediaplanName, selectedSchedulesId, true);
				if (res)
				{
					// Logging
					StringBuilder sb = new StringBuilder();
					sb.AppendFormat("@ Extract schedule from mediaplan @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
					sb.AppendFormat("Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
					sb.AppendFormat("Network={0}({1}), ", mediaPlan.Network.Id, mediaPlan.Network.Name);
					sb.AppendFormat("Schedules={0}", selectedSchedulesId);
					component.WriteLog(sb.ToString(), Actions.ExtractOtherMediaplan);

					component.DataAccessor.ClearMediaPlanCache(mediaPlan.Id);
					UpdateMediaPlanGrid();
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str_CannotSchedulesExtract, Properties.Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			finally
			{
				locker.Unlock();
				RefreshMediaPlanToolbarButtons();
				locker.OnError -= lockEditor_OnError;
			}
		}

		private void AddScheduleMenuItem_Click(object sender, EventArgs e)
		{
			MediaPlan mediaPlan = GetSelectedMediaPlan();
			if (null == mediaPlan) return;

			LockEditor locker = new LockEditor(this, string.Format("{0}_{1}", mediaPlan.Name, mediaPlan.Id));
			locker.OnError += lockEditor_OnError;
			locker.Lock();
			try
			{
				if (locker.ContainsError) return;

				List<Schedule> wl = dataAccessor.GetSchedulesByNetwork(mediaPlan.Network);
				wl = wl.Where(x => !mediaPlan.ScheduleExists(x.Id)).ToList(); // сформировать список доступных для добавления расписаний
				if (wl.Count == 0)
				{
					MessageBox.Show(Properties.Resources.Str_NoAvailableSchedules, Properties.Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				SelectScheduleForm selectForm = new SelectScheduleForm(wl);
				if (DialogResult.OK != selectForm.ShowDialog()) return;

				Schedule parentSchedule = mediaPlan.ScheduleItems[mediaPlan.Network.Id].FirstOrDefault(x => x.Id != -1);
				Schedule addSchedule = selectForm.GetSelectedSchedule();
				if (!dataAccessor.AddScheduleToMultilocalMediaplan(mediaPlan.Id, addSchedule.Id, parentSchedule.Id))
				{
					MessageBox.Show(Properties.Resources.Str_ScheduleWasNotAdded, Properties.Resources.Str_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				component.DataAccessor.ClearMediaPlanCache(mediaPlan.Id);
				UpdateMediaPlanGrid();
			}
			finally
			{
				locker.Unlock();
				RefreshMediaPlanToolbarButtons();
				locker.OnError -= lockEditor_OnError;
			}
		}

		private void mpTransformMenuItem_Click(object sender, EventArgs e)
		{
			MediaPlan mediaPlan = GetSelectedMediaPlan();
			if (null == mediaPlan) { return; }

			LockEditor locker = new LockEditor(this, string.Format("{0}_{1}", mediaPlan.Name, mediaPlan.Id));
			locker.OnError += lockEditor_OnError;
			locker.Lock();
			try
			{
				if (locker.ContainsError) return;

				string selectedSchedulesId = string.Empty;
				if (mediaPlan.PlanType == MediaPlanType.MultiLocal)
				{
					ExtractSchedule selectForm = new ExtractSchedule(mediaPlan);
					selectForm.SetMultiSelectItems(false);
					selectForm.SetTitleAndButton(Properties.Resources.Str_TransformTitle, Properties.Resources.Str_Transform);
					if (DialogResult.OK != selectForm.ShowDialog()) return;
					selectedSchedulesId = string.Join(",", selectForm.CheckedSchedulesId.ToArray());
				}
				else
				{
					selectedSchedulesId = mediaPlan.Schedule.Id.ToString();
				}

				if (DialogResult.OK != MessageBox.Show(Properties.Resources.Str_TransformQuestion, Properties.Resources.Str_Alert, MessageBoxButtons.OKCancel, MessageBoxIcon.Information)) return;

				bool res = (mediaPlan.PlanType == MediaPlanType.MultiLocal) ?
					component.DataAccessor.TransformToLocalMediaplan(mediaPlan.Id, selectedSchedulesId) :
					component.DataAccessor.TransformToMultiLocalMediaplan(mediaPlan.Id, selectedSchedulesId);

				if (!res)
				{
					MessageBox.Show(Properties.Resources.Str_TransformationError, Properties.Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// Logging
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("@ Mediaplan transform @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
				sb.AppendFormat("Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
				sb.AppendFormat("Network={0}({1}), ", mediaPlan.Network.Id, mediaPlan.Network.Name);
				sb.AppendFormat("Schedules={0}, ", selectedSchedulesId);
				sb.AppendFormat("ToType={0}", (mediaPlan.PlanType == MediaPlanType.Local) ? MediaPlanType.MultiLocal.ToString() : MediaPlanType.Local.ToString());
				WriteLog(sb.ToString(), Actions.PackOtherMediaplan);

				component.DataAccessor.ClearMediaPlanCache(mediaPlan.Id);
				UpdateMediaPlanGrid();
			}
			finally
			{
				locker.Unlock();
				RefreshMediaPlanToolbarButtons();
				locker.OnError -= lockEditor_OnError;
			}
		}

		private void checkMediaplansMenuItem_Click(object sender, EventArgs e)
		{
			List<MediaPlan> mediaPlans = component.DataAccessor.GetMediaPlans();

			Progress progressDlg = new Progress();
			progressDlg.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			progressDlg.Title = "Проверка расписаний в медиапланах";
			progressDlg.ProgressText = String.Format(Properties.Resources.Str_ProgressDone, "0", mediaPlans.Count.ToString());
			progressDlg.ProgressLine.Minimum = 0;
			progressDlg.ProgressLine.Maximum = mediaPlans.Count;
			progressDlg.ProgressLine.Step = 1;
			progressDlg.UserObject = mediaPlans;
			progressDlg.OnUpdateStep += new Progress.UpdateStep(progressDlg_OnCheckMediaplansStep);
			progressDlg.ShowDialog();
		}

		private void ChangeSchedulesMenuItem_Click(object sender, EventArgs e)
		{
			MediaPlan mediaPlan = GetSelectedMediaPlan();
			if (null == mediaPlan) return;

			LockEditor locker = new LockEditor(this, string.Format("{0}_{1}", mediaPlan.Name, mediaPlan.Id));
			locker.OnError += lockEditor_OnError;
			locker.Lock();
			try
			{
				if (locker.ContainsError) return;
				List<Schedule> wl = component.DataAccessor.GetSchedulesByNetwork(mediaPlan.Network);
				ExtractSchedule selectForm = new ExtractSchedule(mediaPlan, wl);
				selectForm.SetMultiSelectItems(mediaPlan.PlanType == MediaPlanType.MultiLocal);
				selectForm.SetTitleAndButton(Properties.Resources.Str_ChangeMediaplanSchedules, Properties.Resources.Str_Edit);
				if (DialogResult.OK != selectForm.ShowDialog()) return;

				// Подтверждение: "Вы уверены, что хотите это сделать?"
				if (DialogResult.OK != MessageBox.Show(Properties.Resources.Str_TransformQuestion, Properties.Resources.Str_Alert, MessageBoxButtons.OKCancel, MessageBoxIcon.Information)) return;

				bool resSuccess = component.DataAccessor.ChangeMediaplanSchedules(mediaPlan, selectForm.CheckedSchedulesId);
				if (!resSuccess)
				{
					MessageBox.Show(Properties.Resources.Str_EditError, Properties.Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				List<string> lstScheduleId = new List<string>();
				if (mediaPlan.PlanType == MediaPlanType.MultiLocal)
				{
					foreach (var pair in mediaPlan.ScheduleItems)
					{
						foreach (var schedule in pair.Value)
						{
							lstScheduleId.Add(schedule.Id.ToString());
						}
					}
				}
				else
				{
					lstScheduleId.Add(mediaPlan.Schedule.Id.ToString());
				}

				// Logging
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("@ Edit schedules in mediaplan @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
				sb.AppendFormat("Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
				sb.AppendFormat("Network={0}({1}), ", mediaPlan.Network.Id, mediaPlan.Network.Name);
				sb.AppendFormat("Schedules={0}", string.Join(",", selectForm.CheckedSchedulesId.ToArray()));
				component.WriteLog(sb.ToString(), Actions.EditOtherMediaplan);

				component.DataAccessor.ClearMediaPlanCache(mediaPlan.Id);

				UpdateMediaPlanGrid();
			}
			finally
			{
				locker.Unlock();
				RefreshMediaPlanToolbarButtons();
				locker.OnError -= lockEditor_OnError;
			}
		}

		#endregion Управление

		#region Фонограммы

		private Phonogram GetSelectedTrailer()
		{
			if (trailersGrid.SelectedRows.Count > 0)
			{
				return (trailersGrid.SelectedRows[0].DataBoundItem as Phonogram);
			}

			return null;
		}

		/// <summary>Обновление списка фонограмм</summary>
		private void UpdateTrailersGrid()
		{
			MediaPlan mediaPlan = GetSelectedMediaPlan();
			if (mediaPlan == null)
			{
				trailersGrid.Rows.Clear();
				UpdateTrailersGridSelection();
				return;
			}

			int? covereeId = GetSelectedCovenanteeId();

			List<Phonogram> trailers;
			if (!phonogramsFilter)
			{
				covereeId = (covereeId.HasValue && unselectContractorBtn.Checked) ? covereeId : -1;
				trailers = new List<Phonogram>(
					component.DataAccessor.GetPhonograms(covereeId.Value)
					);
			}
			else
			{
				trailers = (mediaPlan != null) ? new List<Phonogram>(mediaPlan.Phonograms) : new List<Phonogram>();
			}

			int selectedRow = trailersGrid.GetFirstSelectedRowIndex();

			trailersBindingSource.DataSource = new ObjectListView(trailers);
			trailersGrid.SelectRow(selectedRow);
			UpdateTrailersGridSelection();

#if SHOW_TRAILER_STATUS
			CChecker.StartCheck(trailers);
#endif
#if TRACE_POSITIONING_TRAILERS
			Debug.WriteLine("CChecker.UpdateGridState = true");
#endif
		}

		private void UpdateTrailersGridSelection()
		{
			bool trailerSelected = trailersGrid.SelectedRows.Count > 0;
			addTrailerBtn.Enabled = mediaplansGrid.SelectedRows.Count > 0;
			editTrailerBtn.Enabled = trailerSelected;
			deleteTrailerBtn.Enabled = trailerSelected;
			playTrailerBtn.Enabled = trailerSelected;
			UpdatePlayBtnState();
		}

		internal bool addTrailer(SpotShowType spotShowType)
		{
			Covenantee covenantee = Getcovenantee();
			if (covenantee == null)
			{
				MessageBox.Show(Properties.Resources.Str_SelectCovenantee);
				return false;
			}
			if (spotShowType.SpotType == SpotType.CustomSpot || spotShowType.SpotType == SpotType.LongSpot)
			{
				MediaPlan mp = GetSelectedMediaPlan();
				if (mp != null && openedMediaPlanForms.Contains(mp))
				{
					MessageBox.Show(Properties.Resources.Str_TrailerNotAddMediaplanBlocked);
					return false;
				}

				LockEditor locker = (mp != null) ? new LockEditor(this, string.Format("{0}_{1}", mp.Name, mp.Id)) : null;
				if (locker != null && !locker.Lock() && locker.Error == LockEditor.ErrorType.UserLocked)
				{
					MessageBox.Show(string.Format("{0}\n{1}", locker.ErrorText, Properties.Resources.Str_MpOnlyForReading), Properties.Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				List<ExternalPhonogram> extPhonograms = component.DataAccessor.GetExternalPhonograms(this);
				short mediaPlanNumber = (short)(component.DataAccessor.GetMaxPlanNumber(mp) + 1);
				foreach (ExternalPhonogram extPhonogram in extPhonograms)
				{
					Phonogram phonogram = new Phonogram(component);
					ReferenceSet<IPhonogramItem>.ReferenceItem refItem =
					new ReferenceSet<IPhonogramItem>.ReferenceItem(extPhonogram, null, phonogram.InnerPhonograms.GetNewNumber());
					phonogram.InnerPhonograms.Add(refItem);
					phonogram.PlanNumber = (short)mediaPlanNumber++;
					phonogram.MediaPlan = mp;
					phonogram.CovenanteeID = covenantee.Id;
					phonogram.Type = spotShowType;
					component.DataAccessor.UpdatePhonogram(phonogram);
				}
				if (mp != null)
					mp = component.DataAccessor.ReloadMediaPlan(mp.Id);
				UpdateTrailersGrid();
				if (locker != null)
					locker.Unlock();
				return true;
			}
			else
			{
				Phonogram phonogramm = PhonogramInput.Get(component, spotShowType.SpotType);
				if (phonogramm != null)
				{
					MediaPlan mp = null;
					if (mediaplansGrid.SelectedRows.Count > 0)
					{
						int mdId = (int)mediaplansGrid.SelectedRows[0].Cells[mediaPlanIdColumn.Name].Value;
						mp = component.DataAccessor.GetMediaPlan(mdId);
					}
					phonogramm.MediaPlan = mp;
					phonogramm.CovenanteeID = covenantee.Id;
					phonogramm.PlanNumber = (short)(component.DataAccessor.GetMaxPlanNumber() + 1);
					component.DataAccessor.UpdatePhonogram(phonogramm);
					component.DataAccessor.ClearMediaPlanCache();
					UpdateTrailersGrid();
					return true;
				}
				return false;
			}
		}

		private void trailersGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// automatically increment is trailer number column
			var col = this.trailersGrid.Columns[e.ColumnIndex];
			if (col == this.trailerNumberColumn)
			{
				e.Value = e.RowIndex + 1;
			}
		}

		#endregion Фонограммы
	}

	#endregion приложение-плагин
}
