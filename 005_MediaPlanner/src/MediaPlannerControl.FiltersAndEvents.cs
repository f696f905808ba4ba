/*
 * Wires up the media planner control's grids, reports, filters and event handlers, and runs two
 * batch passes over media plans. InitCtrls builds the designer controls and makes each grid
 * re-bind when its BindingSource gets a new list. It also hides columns whose header starts with
 * "~", registers one report form per report type, and hooks the filter, user-change and date-timer
 * events. The Load handler, which runs again on every user change while a connection string
 * exists, refreshes the contractor grid, reports, media plans, filter buttons and spot-type menu.
 * Two progress-dialog step handlers take a list of plans through UserObject and save each plan
 * through a MediaGridView; progressDlg_OnUpdateStep also hands its list of invalid blocks back the
 * same way.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using System.Linq;

using Solrovan.Helpers;
using Solrovan.Sys;
using Solrovan.Plugins;
using MediaPlanner.ObjectModel;
using MediaPlanner.Utilities;
using MediaPlanner.DataAccess;
using Solrovan.Events;

using File = System.IO.File;
using storm.controls;

namespace MediaPlanner
{
    public partial class MediaPlannerControl : UserControl, IDisposable, IWindowPlugin, IEventEndPoint
    {
        #region Methods

        #region Private

        /// <summary>
        /// Does nothing without a SettingsNode; otherwise stores the grid's filter as Base64 under
        /// "&lt;grid name&gt;\FilterData" (e.g. "mediaplansGrid\FilterData"), writing an empty
        /// string for a null filter so any older value is overwritten.
        /// </summary>
        public void SaveFilterState(DataGridViewEx gridEx)
		{
            if (SettingsNode != null)
            {
				string name = gridEx.Name;
				byte[] data = gridEx.GetBinaryFromFilter();
                SettingsNode.SetValue(string.Format("{0}\\{1}", name, "FilterData"), 
					data != null ? Convert.ToBase64String(data) : "");
			}
		}

        /// <summary>
        /// Unsubscribes itself and removes the plan from openedMediaPlanForms first, so the plan no
        /// longer counts as open whatever the dialog result. The grid row is refreshed only on OK
        /// and only when the plan's contractor is the one currently selected; the form is disposed
        /// in every case.
        /// </summary>
        private void mediaPlanForm_Closed(object sender, EventArgs e)
        {
            var form = (Forms.MediaPlanForm)sender;
            form.Closed -= mediaPlanForm_Closed;
            openedMediaPlanForms.Remove(form.MediaPlan);
            if (form.DialogResult == DialogResult.OK)
            {
                if (form.MediaPlan.Covenantee == this.GetSelectedCovenantee())
                {
                    // The row for this id is refreshed in the DataTable behind the binding source,
                    // then found by its "id" column so the selection moves onto it, and
                    // ResetCurrentItem makes bound controls redraw it.
                    component.DataAccessor.RefreshMediaPlanRow(
                        (DataTable) bindingSourceMediaPlans.DataSource,
                        form.MediaPlan.Id);

                    int pos = bindingSourceMediaPlans.Find("id", form.MediaPlan.Id);
                    bindingSourceMediaPlans.Position = pos;
                    bindingSourceMediaPlans.ResetCurrentItem();

                    UpdateTrailersGrid();
                }
            }
            form.Dispose();

            // logging
            var sb = new StringBuilder();
            // Network and Schedule are optional and are left out of the log line when null, e.g.
            // "@ Close mediaplan @ Mediaplan=12(name), Contractor=3(name), Type=..., From=...,
            // To=..., Status=...".
            sb.AppendFormat("@ Close mediaplan @ Mediaplan={0}({1}), ", form.MediaPlan.Id, form.MediaPlan.Name);
            sb.AppendFormat("Contractor={0}({1}), ", form.MediaPlan.Covenantee.Id, form.MediaPlan.Covenantee.Name);
            if (form.MediaPlan.Network != null) sb.AppendFormat("Network={0}({1}), ", form.MediaPlan.Network.Id, form.MediaPlan.Network.Name);
            if (form.MediaPlan.Schedule != null) sb.AppendFormat("Schedule={0}({1}), ", form.MediaPlan.Schedule.Id, form.MediaPlan.Schedule.Name);
            sb.AppendFormat("Type={0}, ", form.MediaPlan.PlanType);
            sb.AppendFormat("From={0}, ", form.MediaPlan.BeginDate);
            sb.AppendFormat("To={0}, ", form.MediaPlan.EndDate);
            sb.AppendFormat("Status={0}", form.MediaPlan.Status);
            WriteLog(sb.ToString(), Actions.CloseMediaPlan);
        }
        #endregion Private

        #region Default constructors

		#region InitCtrls
        /// <summary>
        /// Order matters: every later step reads designer fields created by InitializeComponent,
        /// and RefreshCurrentDate needs dateChangeTimer to exist before it is called.
        /// </summary>
        void InitCtrls()
		{
			this.InitializeComponent();

            // Mono's DataGridView maps its columns to the list only when its own DataSource is
            // set, so a grid is bound again each time its BindingSource gets a new list.
            foreach (DataGridView grid in new DataGridView[] { mediaplansGrid, covenanteesGrid, trailersGrid, accountsGrid, paymentGrid })
            {
                DataGridView boundGrid = grid;
                BindingSource source = (BindingSource)grid.DataSource;
                source.DataSourceChanged += (sender, e) => { boundGrid.DataSource = null; boundGrid.DataSource = source; };
            }

            // All four sources share one handler, which on any change hides "~" columns in the
            // grids returned by GetGrids.
            this.bindingSourceAccounts.DataSourceChanged += ChangeVisibleColumnsOnDataSourceChanged;
            this.bindingSourcePayments.DataSourceChanged += ChangeVisibleColumnsOnDataSourceChanged;
            this.bindingSourceMediaPlans.DataSourceChanged += ChangeVisibleColumnsOnDataSourceChanged;
            this.bindingSourceCovenantees.DataSourceChanged += ChangeVisibleColumnsOnDataSourceChanged;

            // The "~" prefix marks columns that ChangeVisibleColumnsOnDataSourceChanged hides, so
            // changing one of these headers changes whether that column is shown.
            mediaPlanIdColumn.HeaderText = "~mediaPlanIdColumn"; 
            covenanteeIdColumn.HeaderText  = "~covenanteeIdColumn"; 
            ResponsibleManagerIdColumn.HeaderText  = "~ResponsibleManagerIdColumn"; 
            trailerIdColumn.HeaderText  = "~trailerIdColumn"; 
            CovenanteeID.HeaderText  = "~CovenanteeID"; 
            mediaPlanNamePropertyColumn.HeaderText  = "~mediaPlanNamePropertyColumn"; 
            phMediaPlanColumn.HeaderText = "~phMediaPlanColumn"; 
            phInnerPhonogramsColumn.HeaderText = "~phInnerPhonogramsColumn"; 
            phDDB_IDColumn.HeaderText  = "~phDDB_IDColumn"; 
            phID_NumberColumn.HeaderText  = "~phID_NumberColumn"; 
            accountIdColumn.HeaderText  = "~accountIdColumn"; 
            mediaplan_id.HeaderText  = "~mediaplan_id"; 
            organization_id.HeaderText  = "~organization_id"; 
            paymentIdColumn.HeaderText  = "~paymentIdColumn"; 

			dataAccessor = new MediaPlanDBAccessor(this);
            
			trailersGrid.Columns["CovenanteeColumn"].Visible = true;

            ( (DataGridViewTextBoxColumnEx) mediaplansGrid.Columns["mediaPlanStatusColumn"]).FilterType = FilterType.LessOrEqual;
            this.reports = new Dictionary<MediaPlanner.ObjectModel.ReportTypes, MediaPlanner.Reports.IReportParams>();

            // Обработчик на изменение даты
            this.dateChangeTimer = new System.Windows.Forms.Timer();
            // RefreshCurrentDate re-arms the timer with the time to the next midnight, so each
            // tick schedules the next one.
            this.dateChangeTimer.Tick += new EventHandler((sender, e) => this.RefreshCurrentDate());

            // Dictionary.Add throws on a duplicate key, so each report type can be registered only
            // once; AirCertificate and MediaPlan each get their own MediaPlanReportForm instance.
            reports.Add(ReportTypes.AirCertificate, new MediaPlanner.Reports.MediaPlanReportForm(component));
            reports.Add(ReportTypes.RequestOnAccount, new MediaPlanner.Reports.RequestOnAccountReportForm(component));
            reports.Add(ReportTypes.CovenanteeBalance, new MediaPlanner.Reports.CovenanteeBalansReportForm(component));
            reports.Add(ReportTypes.Technical, new MediaPlanner.Reports.TechnicalReportForm(component));

            // Акты по размещениям
            reports.Add(ReportTypes.MediaPlan, new MediaPlanner.Reports.MediaPlanReportForm(component));
            reports.Add(ReportTypes.Schedule, new MediaPlanner.Reports.ScheduleReportForm(component));

            // Таблицы
            reports.Add(ReportTypes.OrdersForPeriod, 
				new Reports.ExtendedReport(component, ReportTypes.OrdersForPeriod));
            reports.Add(ReportTypes.PlaceForPeriod, 
				new Reports.ExtendedReport(component, ReportTypes.PlaceForPeriod));
            reports.Add(ReportTypes.PlaylistForPeriod, 
				new Reports.ExtendedReport(component, ReportTypes.PlaylistForPeriod));
            reports.Add(ReportTypes.CustomReport, 
				new Reports.ExtendedReport(component, ReportTypes.CustomReport));

            RefreshCurrentDate();

            component.UserChanged += component_UserChanged;
			openedMediaPlanForms = new ListDictionary();

			// Both start off; phonogramsFilter is not set here and is only flipped by
			// ChangeSpotsFilterState.
			paymentsFilter = false;
			accountsFilter = false;

            DataGridViewTextBoxColumnEx column;
            // Every name in ContractorColumns and MediaplanGridColumns must name a
            // DataGridViewTextBoxColumnEx in its grid, otherwise the cast or the subscription
            // throws.
            foreach (var columnName in this.ContractorColumns)
            {
                column = ((DataGridViewTextBoxColumnEx)covenanteesGrid.Columns[columnName]);
                column.FilterUsed += contractorColumn_FilterChanged;
            }
            DataGridViewTextBoxColumnEx mediaplanColumn;
            foreach (var columnName in this.MediaplanGridColumns)
            {
                mediaplanColumn = ((DataGridViewTextBoxColumnEx)mediaplansGrid.Columns[columnName]);
                mediaplanColumn.FilterUsed += column_FilterChanged;
            }

            this.bindingSourceMediaPlans.CurrencyManager.MetaDataChanged += MediaPlans_MetaDataChanged;

            // The ContentChecker is created only once, for trailersGrid.
            if (this.CChecker == null)
            {
                this.CChecker = new ContentChecker(this.trailersGrid);
            }
        }
		#endregion InitCtrls

        /// <summary>
        /// Only hides columns and never shows them; columns that are not
        /// DataGridViewTextBoxColumnEx are left alone.
        /// </summary>
        private void ChangeVisibleColumnsOnDataSourceChanged(object sender, EventArgs eventArgs)
        {
            foreach (var datagridView in this.GetGrids())
            {
                foreach (var column in datagridView.Columns)
                {
                    var extendedColumn = column as DataGridViewTextBoxColumnEx;
                    if (extendedColumn != null)
                    {
                        if (extendedColumn.HeaderText.StartsWith("~"))
                        {
                            extendedColumn.Visible = false;
                        }
                    }
                }
            }
        }

        //for changing visible columns depends on language
        private IEnumerable<DataGridView> GetGrids()
        {
            // Yields just these three grids, so the "~" handler does not touch columns in
            // accountsGrid or paymentGrid.
            yield return this.mediaplansGrid;
            yield return this.covenanteesGrid;
            yield return this.trailersGrid;
        }

        /// <summary>
		/// Обновить текущую дату
		/// </summary>
        void RefreshCurrentDate()
        {
            // The interval runs from now to the next midnight: at 22:30:00 the difference is 1.5 h
            // = 5,400,000 ms. It never exceeds 86,400,000, so the int cast fits.
            var now = DateTime.Now;
            var nextDay = now.AddDays(1);
            var tommorrow = nextDay.Date;

            this.dateTimeLabel.Text = Properties.Resources.Str_Today + ": " + DateTime.Now.ToLongDateString();

            // Установить таймер на обновление даты
            // Конца следующего шага
            var diff = tommorrow - now;
            // Дистанция до наступления нового дня
            var milis = (int) diff.TotalMilliseconds; 
            // If the difference is not positive, a full day (86,400,000 ms) is used so the timer
            // still gets a valid interval.
            if (milis <= 0)
            {
                milis = 1000 * 60 * 60 * 24;
            }

            // Stopping before setting Interval and starting again makes the countdown begin from
            // now.
            this.dateChangeTimer.Stop();
            this.dateChangeTimer.Interval = milis;
            this.dateChangeTimer.Start();
        }

        /// <summary>
        /// True only when at least one row is selected and the first selected row has cells.
        /// </summary>
        private static bool DataGridHasSelection(DataGridView grid)
        {
            return (grid.SelectedRows.Count != 0 && grid.SelectedRows[0].Cells.Count != 0);
        }

        /// <summary>
        /// Обновить кнопки вызова отчетов
        /// </summary>
        void UpdateReports()
        {
            // Clears the menu and adds one item per template, skipping RequestOnAccount,
            // AirCertificate and MediaPlan. Custom reports show the template name and the others
            // show the name AvailableReports gives their type.
            reportsToolStripMenuItem.DropDownItems.Clear();
            var reports = component.DataAccessor.GetReportTemplates();
        
            // Создать кнопки элементов
            foreach (var data in reports)
            {
                if (data.ReportType != MediaPlanner.ObjectModel.ReportTypes.RequestOnAccount &&
                    data.ReportType != MediaPlanner.ObjectModel.ReportTypes.AirCertificate &&
                    data.ReportType != MediaPlanner.ObjectModel.ReportTypes.MediaPlan)
                {
                    ToolStripItem newItem = new ToolStripMenuItem();
                    newItem.Tag = data;
                    newItem.Name = data.Name;
                    newItem.Text = data.ReportType == MediaPlanner.ObjectModel.ReportTypes.CustomReport
                        ? data.Name
                        : MediaPlanner.ObjectModel.AvailableReports.GetReportByType(data.ReportType).Name;
                    // Copies the loop variable so each item's click handler generates its own
                    // template.
                    var catchToClosure = data;
                    newItem.Click += (sender, e) => GenerateReport(catchToClosure);
                    reportsToolStripMenuItem.DropDownItems.Add(newItem);
                }
            }

            // Enabled depends on the template count, not the item count, so the menu stays enabled
            // even when every template was of a skipped type.
            reportsToolStripMenuItem.Enabled = reports.Count > 0;
        }

		/// <summary>
		/// Flips phonogramsFilter; the button's checked state and tooltip follow it. The spot grid
		/// reloads only when reloadSpots is true, so callers passing false must reload it
		/// themselves.
		/// </summary>
		void ChangeSpotsFilterState(bool reloadSpots)
		{
			phonogramsFilter = !phonogramsFilter;
			unselectMediaplanBtn.Checked = phonogramsFilter;
			unselectMediaplanBtn.ToolTipText = unselectMediaplanBtn.Checked
                                                ? Properties.Resources.Str_ShowWithoutMediaplan
                                                : Properties.Resources.Str_ShowWithMediaplan;
			if (reloadSpots)
			{
				UpdateTrailersGrid();
			}
		}

		private void OnDataAccessorChange()
		{
			// -1 is the same value OnSyncEventsAppear passes when no contractor is selected.
			UpdateCovenanteeGrid(-1);
			UpdateReports();
		}

		private void AdvertisingSchedule_OnExtractScheduleFinish()
		{
			UpdateMediaPlanGrid();
		}

		private void UpdateAttributes()
		{
			component.DataAccessor.CreateAttribute("Activity", 
				"ACTIVITY", (int) AttributeType.Covenantee);
		}

        /// <summary>
        /// With no stored templates, every available report is added once per application.
        /// Otherwise a report type missing from the database is added for every application, and an
        /// existing one gets files only for applications whose ApplicationType is not yet in its
        /// ReportApplications. Example: a new type with 3 applications gives 3 AddReportTemplate
        /// calls.
        /// </summary>
        private void CreateReportsIfNotExists()
        {
            var templates = AvailableReports.GetReports();
			var listApps = Applications.GetApplications();
            var listTemplates = this.DataAccessor.GetReportTemplates();
            if (listTemplates.Count != 0)
            {
                // Нужно добавить новые отчеты
                foreach (var template in templates)
                {
                    // Templates are matched by ReportType only, and Find returns the first stored
                    // template of that type.
                    var newTemplate = listTemplates.Find(curTempl => curTempl.ReportType == template.ReportType);
                    if (newTemplate == null)
                    {
						foreach (var application in listApps)
						{
							this.DataAccessor.AddReportTemplate(template, Reports.ReportTemplateFiles.Fill(template, application));
						}
                        // Skips the per-application check, since the template was just added for
                        // every application.
                        continue;
                    }

					foreach (var application in listApps)
					{
						if (!newTemplate.ReportApplications.Exists(
							curApp => curApp.ApplicationType == application.ApplicationType))
						{
							this.DataAccessor.AddReportTemplate(newTemplate, Reports.ReportTemplateFiles.Fill(newTemplate, application));
						}
					}
                }

                return;
            }

            // Надо добавить все
            foreach (var template in templates)
            {
				foreach (var application in listApps)
				{
					this.DataAccessor.AddReportTemplate(template, Reports.ReportTemplateFiles.Fill(template, application));
				}
            }
        }

        /// <summary>
        /// Обновить информацию о текущих размещениях
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="userObject"></param>
        void progressDlg_OnUpdateStep(object sender, object userObject)
        {
            var progressDlg = (Forms.Progress) sender;
            if (progressDlg == null)
            {
                return;
            }

            var progress = progressDlg.ProgressLine;
            if (progress == null)
            {
                return;
            }

            // userObject must be a boxed KeyValuePair of arrange type and plan list, or the
            // unboxing cast throws. A null list returns without touching UserObject.
            var pair = (KeyValuePair<PhonogramArrangeType,List<MediaPlanner.ObjectModel.MediaPlan>>) userObject;
            var alType = pair.Key;
            var data = pair.Value;
            if (data == null)
            {
                return;
            }

			// One list, passed by ref, collects invalid blocks from every plan and is handed back
			// through UserObject after the loop.
			var invalidBlocks = new List<string>();
            Forms.Progress.SafeUpdateMaximum(progressDlg, data.Count);
            for (int i = 0; i < data.Count; i++)
            {
                var md = data[ i];
                if (md != null)
                {
                    var grid = GetMediaGrid( md.Network);

                    grid.ClearBlocks();
                    var mgv = new MediaGridView(grid, md, null, md.BeginDate, md.EndDate, false);
					mgv.ArrangeInvalidBlocks(alType, ref invalidBlocks);
                    // Steps are 1-based: the 3rd of 10 plans shows "3" and "10" in the text and
                    // sets step 3. Null plans are skipped without moving the progress bar.
                    var stepIndex = i + 1;
                    Forms.Progress.SafeUpdateText(progressDlg, String.Format(Properties.Resources.Str_ProgressDone, stepIndex.ToString(),
                                                                             data.Count.ToString()));
                    Forms.Progress.SafeUpdateStep(progressDlg, stepIndex);
                    // The grid changes are saved before the plan itself is updated through the
                    // data accessor.
                    mgv.SaveChanges(true);
                    component.DataAccessor.UpdateMediaPlan(md);
                }
            }

            progressDlg.UserObject = invalidBlocks;
        }

		void UpdateStep( ProgressBar progress, int step)
		{
			// ProgressBar.Value throws ArgumentOutOfRangeException if step lies outside
			// Minimum..Maximum.
			progress.Value = step;
		}

        /// <summary>
        /// Validates a new media plan name. Returns false silently when no plan is selected. It
        /// also returns false, after showing an error, when the name equals the current one
        /// (case-sensitive ==) or MediaplanNameExists reports it for this plan's id.
        /// </summary>
        private bool EditStringForm_OnCheckString(object parent, string sString)
        {
            var mediaplan = GetSelectedMediaPlan();
            if (mediaplan == null)
            {
                return false;
            }

            if (sString == mediaplan.Name ||
                component.DataAccessor.MediaplanNameExists(mediaplan.Id, sString))
            {
                MessageBox.Show(Properties.Resources.Str_EqualsMediaPlanName, Properties.Resources.Str_Error,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        void FilesControlMenuItem_Click(object sender, System.EventArgs e)
        {
            var settingsForm = new Forms.SetPeriodFilesControl(component);
            settingsForm.ShowDialog();
        }

        /// <summary>
        /// Only ContractorSync events are handled, each reloading the contractor grid and keeping
        /// the selected id or passing -1. Several such events in one list reload it once per event;
        /// other types are ignored.
        /// </summary>
        private void OnSyncEventsAppear( List<SyncEvent> syncEvents)
        {
            foreach (var e in syncEvents)
            {
                switch (e.SyncEventType)
                {
                    case SyncEventType.ContractorSync:
                        var selCovId = GetSelectedCovenanteeId();
                        UpdateCovenanteeGrid(selCovId.HasValue ? selCovId.Value : -1);

                        break;
				}
            }
        }

        private void UpdateSpotTypesDropDown()
        {
            // Clearing first keeps repeated loads from duplicating items; each item carries its
            // spot type in Tag for SpotTypeToolStripItemClick.
            this.addTrailerBtn.DropDownItems.Clear();
            foreach (var spotShowType in SpotShowTypes)
            {
                var item = new ToolStripMenuItem();
                item.Text = spotShowType.Name;
                item.Tag = spotShowType;
                item.Click += SpotTypeToolStripItemClick;
                this.addTrailerBtn.DropDownItems.Add(item);
            }
        }
        #endregion Default constructors

        #region Event handlers
        /// <summary>
        /// Also called from component_UserChanged, so a new GridSettings is built on each load.
        /// Calling the selection handler directly syncs the dependent grids; media plans reload
        /// only while unselectContractorBtn is unchecked. The filter handlers run with a null
        /// sender to set the clear-filter button.
        /// </summary>
        private void MediaPlannerControl_Load(object sender, System.EventArgs e)
		{
            OnDataAccessorChange();
            gridSettings = new GridSettings(component, this);

            covenanteesGrid_SelectionChanged(covenanteesGrid, EventArgs.Empty);

            if (!unselectContractorBtn.Checked)
            {
                UpdateMediaPlanGrid();
            }
            contractorColumn_FilterChanged(null, EventArgs.Empty);
            column_FilterChanged(null, EventArgs.Empty);
            UpdateSpotTypesDropDown();
        }

        /// <summary>
        /// Stops on a failed add-account permission check or when no contractors exist. On OK it
        /// refreshes accounts, payments and the current media plan row; the using block disposes
        /// the form either way.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            if (!component.CheckPermission(RIGHTS.RIGHT_IS_ADD_ACCOUNT, false))
            {
                return;
            }

            if (component.DataAccessor.GetCovenantees().Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str_CovenanteeNotCreated);
                return;
            }

            var covenantee = GetSelectedCovenantee();
            var mediaplan = GetSelectedMediaPlan();
            using (var accountForm = new Forms.BillForm(component, covenantee, mediaplan, null, this))
            {
                if (accountForm.ShowDialog() == DialogResult.OK)
                {
                    UpdateAccountsGrid();
                    UpdatePaymentsGrid();
                    this.RefreshCurrentMediaPlanRow();
                }
            }
        }

        /// <summary>
        /// User changes are ignored until a data accessor exists with a non-empty connection
        /// string; after that the whole Load sequence runs again.
        /// </summary>
        private void component_UserChanged(object sender, EventArgs e)
        {
            if (this.dataAccessor == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.dataAccessor.ConnectionString))
            {
                return;
            }

            this.MediaPlannerControl_Load(sender, e);
        }
        #endregion Event handlers

        private void clearFiltersBtn_Click(object sender, EventArgs e)
        {
            DataGridViewTextBoxColumnEx column;
            foreach (var columnName in this.MediaplanGridColumns)
            {
                column = ((DataGridViewTextBoxColumnEx)mediaplansGrid.Columns[columnName]);
                column.ClearFilter();
            }
        }

        private void column_FilterChanged(object sender, EventArgs e)
        {
            // Hides the button, then shows it on the first filtered media plan column and stops;
            // no filtered column leaves it hidden.
            this.clearFiltersBtn.Visible = false; // Hide and recheck after all
            DataGridViewTextBoxColumnEx column;
            foreach (var columnName in this.MediaplanGridColumns)
            {
                column = ((DataGridViewTextBoxColumnEx)mediaplansGrid.Columns[columnName]);
                if (column.IsFilter)
                {
                    clearFiltersBtn.Visible = true;
                    return;
                }
            }
        }

        private void lockEditor_OnError(object sender, EventArgs e)
		{
			var lock_ = (LockEditor) sender;
            // Shows the LockEditor's error text on a second line under the generic message.
            MessageBox.Show(
                string.Format("{0}\n{1}", Properties.Resources.Str_OperationCantComplete, lock_.ErrorText),
                Properties.Resources.Str_Alert, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

        /// <summary>
        /// Ссылочная целостность
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoReferentialIntegrity(object sender, EventArgs e)
        {
            // Counts mp_positions rows with no grid_block_id and does nothing when there are none.
            // The unboxing cast needs the provider to return the count as an Int32.
            var posCount = (int)this.DataAccessor.SelectScalar("SELECT count(*) from mp_positions where grid_block_id is NULL", null);
            if (posCount == 0)
            {
                return;
            }

            // Any result but Cancel continues; the plans are loaded for the selected dates with
            // the time parts dropped.
            var selForm = new MediaPlanner.Forms.DateRangeSelectForm();
            if (DialogResult.Cancel == selForm.ShowDialog())
            {
                return;
            }

            var datas = this.DataAccessor.GetSimpleMediaPlans(selForm.Begin.Date, selForm.End.Date);

            // The plan list travels to OnReferentialIntegrityStep through UserObject, and
            // ShowDialog blocks until that work ends. The media plan cache is cleared afterwards,
            // whether the run finished or was cancelled.
            var progressDlg = new Forms.Progress();
            progressDlg.Culture = Thread.CurrentThread.CurrentCulture;
            progressDlg.CultureUI = Thread.CurrentThread.CurrentUICulture;
            progressDlg.Title = "Привязка роликов к блоку";
            progressDlg.ProgressText = "Прогресс выполнения операции...";
            progressDlg.ProgressLine.Minimum = 0;
            progressDlg.ProgressLine.Maximum = datas.Count;
            progressDlg.ProgressLine.Step = 1;
            progressDlg.UserObject = datas;
            progressDlg.OnUpdateStep += OnReferentialIntegrityStep;
            progressDlg.ShowDialog();

            this.DataAccessor.ClearMediaPlanCache();
        }

        void OnReferentialIntegrityStep(object sender, object userObject)
        {
            var progressDlg = (Forms.Progress)sender;
            if (progressDlg == null)
            {
                return;
            }

            Network currentNetwork = null;
            var plans = (List<MediaPlanner.ObjectModel.MediaPlan>)userObject;
            for (int i = 0; i < plans.Count; i++)
            {
                // Cancel is checked before each plan, so plans saved earlier in the run stay
                // saved.
                if (progressDlg.IsProgressCancel)
                {
                    return;
                }

                var plan = plans[i];
                // The network is fetched again only when the id differs from the previous plan's:
                // networks 1,1,2,1 cost three fetches.
                if (currentNetwork == null || currentNetwork.Id != plan.Network.Id)
                {
                    currentNetwork = this.DataAccessor.GetNetwork(plan.Network.Id);
                }
                var grid = GetMediaGrid(currentNetwork);
                grid.SpotSimpleLoad = true;
                var mgv = new MediaGridView(grid, plan, null, plan.BeginDate, plan.EndDate, false);
                // Every block is marked modified so SaveChanges(false) writes the whole plan back.
                mgv.SetAllModified();
                mgv.SaveChanges(false);

                // Reports the zero-based index i, so the first plan shows 0 of Count.
                Forms.Progress.SafeUpdateText(progressDlg, String.Format(Properties.Resources.Str_ProgressDone, i.ToString(), plans.Count.ToString()));
                Forms.Progress.SafeUpdateStep(progressDlg, i);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The unsubscription runs on every call, whatever disposing is, so the component stops
            // calling back into this control; base.Dispose runs last.
            component.UserChanged -= component_UserChanged;
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Methods
    }
}
