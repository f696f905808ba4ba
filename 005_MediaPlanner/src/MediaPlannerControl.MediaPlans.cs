/*
 * Runs the media plan list of the plugin control and the actions started from it. It reloads the
 * plan grid while keeping the sort and the current plan, and opens one editor per plan in an
 * editable or read-only mode chosen from ownership and rights. It also deletes, copies, moves and
 * reports on plans, and adds, changes and removes payments. UpdateMediaPlanGrid is the central
 * refresh; its first call also starts a fifteen-minute timer that reverts plans whose reservation
 * term has run out. The fields currentMediaPlanId, selectedMediaplanId and openedMediaPlanForms
 * are shared by these handlers, so a reload re-selects the same plan and plans open in an editor
 * are left alone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Xml.Serialization;
using System.ComponentModel;

using Solrovan.Plugins;
using Solrovan.Sys;
using Solrovan.Events;
using Solrovan.Helpers;

using storm.controls;
using MediaPlanner.DataAccess;
using MediaPlanner.ObjectModel;
using MediaPlanner.Forms;
using MediaPlanner.Reports;

using MediaPlanner.Utilities;

// Что бы работали сервисы AppLog

namespace MediaPlanner
{
    /// <summary>
    /// Класс является базовым классом, для плагина MediaPlanner.dll. 
    /// Он предоставляет UI компонент плагин.
    /// </summary>
    public partial  class MediaPlannerControl : UserControl, IWindowPlugin
    {
        /// <summary>
        /// Reloads the plan table, then restores the previous sort and the previous current plan.
        /// The table is filtered by contractor when the contractor toggle is checked, and by the
        /// current user unless they hold the read-all right. When rows exist, the dependent grids
        /// refresh through the row selection; otherwise they are updated directly here.
        /// </summary>
        internal void UpdateMediaPlanGrid()
        {
            // Sort column and direction are read before the data source is replaced, so they can
            // be applied again to the new table below.
            SortOrder order = mediaplansGrid.SortOrder;
            DataGridViewColumn columnToSort = mediaplansGrid.SortedColumn;
            // With the toggle unchecked, null is passed as the contractor, so plans of every
            // contractor are loaded.
            int? contractor_id =
                unselectContractorBtn.Checked == false ?
                    null : this.GetSelectedCovenanteeId();

            // While binding is suspended, the SelectionChanged and CurrentChanged handlers return
            // early. currentMediaPlanId therefore still holds the id from before the reload when
            // the search below runs.
            bindingSourceMediaPlans.SuspendBinding ();
            bindingSourceMediaPlans.DataSource =
                component.DataAccessor.CreateMediaPlanTableView(
                    contractor_id,
                    (component.CheckPermission(RIGHTS.MediaPlan_CanReadingAllMediaPlans, true)) ?
                        null : component.GetCurrentUser());
            // The sort is applied again while binding is still suspended and before the previous
            // plan is looked up, so the index found below is that of the row shown.
            if (order != SortOrder.None && columnToSort != null)
                mediaplansGrid.Sort(columnToSort, ((order == SortOrder.Descending) ? ListSortDirection.Descending : ListSortDirection.Ascending));
            bindingSourceMediaPlans.ResumeBinding();

            // Row 0 is the fallback when no plan was current (-1) or when the old plan is not in
            // the new list.
            int firstrow = 0;

            if (currentMediaPlanId != -1)
                for (int i = 0; i < bindingSourceMediaPlans.Count; i++)
                {
                    // Each list item is a DataRowView of the table view, and its "Id" column is
                    // cast to int. The loop stops at the first match.
                    int id = (int)(bindingSourceMediaPlans.List[i] as DataRowView)["Id"];

                    if (id == currentMediaPlanId)
                    {
                        firstrow = i;
                        break;
                    }
                }

            if (bindingSourceMediaPlans.Count > 0)
            {
                // Setting Position moves the binding source's current item to the found row before
                // the grid row is selected.
                bindingSourceMediaPlans.Position = firstrow;
                mediaplansGrid.SelectRow(-1);
                mediaplansGrid.SelectRow(firstrow);
            }
            else
            {
                // An empty list produces no row selection that could refresh the account and
                // payment grids, so they are refreshed here.
                UpdateAccountsGrid();
                UpdatePaymentsGrid();
            }

            // Only the first call starts the reservation timer; later calls return at once while
            // it is enabled.
            UpdateMediaplanStates();
            RefreshMediaPlanToolbarButtons();

            // Adding an account string needs at least one selected plan row.
            addAccountStrBtn.Enabled = (mediaplansGrid.SelectedRows.Count > 0);
        }

        /// <summary>
        /// Picks the form mode, or returns null so that no form opens. A new plan needs a
        /// contractor and opens editable. An existing plan owned by the current user opens editable
        /// only with the edit-all right. Another user's plan opens editable with the read-only-all
        /// right, and read-only with the reading right. An owner without the edit-all right, or a
        /// non-owner with neither right, leaves readOnly null, and no form is made.
        /// </summary>
        private MediaPlanForm MakeMediaPlanForm(MediaPlan mediaPlan)
        {
            bool? readOnly = null;

            // A new plan without a contractor shows an error and returns null before any right is
            // checked.
            if (mediaPlan.IsNew())
            {
                if (mediaPlan.Covenantee == null)
                {
                    System.Windows.Forms.MessageBox.Show(Properties.Resources.Str_ContractorIsNull,
                        Properties.Resources.Str_Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return null;
                }

                readOnly = false;
            }
            else
            {
                if (mediaPlan.ContainsOwner(component.GetCurrentUser().Id))
                {
                    if (component.CheckPermission(RIGHTS.MediaPlan_CanEditAllMediaPlans, false))
                        readOnly = false;
                }
                else
                {
                    if (component.CheckPermission(RIGHTS.MediaPlan_CanReadOnlyAllMediaPlans, false, Properties.Resources.Str_MpOnlyForReading))
                        readOnly = false;
                    else
                    {
                        if (component.CheckPermission(RIGHTS.MediaPlan_CanReadingAllMediaPlans, false))
                            readOnly = true;
                    }
                }
            }

            // A null readOnly means that no branch granted access.
            if (readOnly.HasValue)
            {
                MediaPlanForm form = new MediaPlanForm(component, mediaPlan, readOnly.Value);
                return form;
            }

            return null;
        }

        /// <summary>
        /// Keeps at most one editor per plan. A plan already in openedMediaPlanForms has its form
        /// activated and restored to normal size. Otherwise a new plan first asks for its plan
        /// type, then a form is built, shown modelessly and registered.
        /// </summary>
        private void ShowMediaPlanForm(MediaPlan mediaPlan)
        {
            MediaPlanForm mpForm;

            if (openedMediaPlanForms.Contains(mediaPlan))
            {
                mpForm = (MediaPlanForm)openedMediaPlanForms[mediaPlan];
                mpForm.Activate();
                mpForm.WindowState = FormWindowState.Normal;
            }
            else
            {
                if (mediaPlan.IsNew())
                {
                    MediaPlanTypeForm mptForm = new MediaPlanTypeForm();

                    // Cancelling the type dialog returns before any form is built, so PlanType
                    // stays as it was.
                    if (DialogResult.OK != mptForm.ShowDialog())
                        return;

                    mediaPlan.PlanType = mptForm.SelectedMediaPlanType;
                }

                mpForm = MakeMediaPlanForm(mediaPlan);

                if (mpForm != null)
                {
                    // Phonogram durations are updated only when a form will actually be shown.
                    component.DataAccessor.UpdatePhonogramsDuration();

                    // The Closed handler is attached before Show, so it is in place even if the
                    // form closes while it is being shown.
                    mpForm.Closed += new EventHandler(mediaPlanForm_Closed);
                    mpForm.Show();

                    // A form that has already closed during Show is not added to
                    // openedMediaPlanForms and does not refresh the toolbar.
                    if (mpForm.IsFormClosed)
                        return;

                    openedMediaPlanForms.Add(mediaPlan, mpForm);
                    RefreshMediaPlanToolbarButtons();
                }
            }
        }

        /// <summary>
        /// The chosen contractor, network, schedule and date go to MoveMediaPlan only when the
        /// dialog returns OK; any other result changes nothing.
        /// </summary>
        public void MoveMediaPlanDialog(MediaPlan mediaPlan)
        {
            MoveMediaPlanForm dlg = new MoveMediaPlanForm(component, mediaPlan);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.MoveMediaPlan(mediaPlan,
                    dlg.Covenantee,
                    dlg.Network,
                    dlg.Schedule,
                    dlg.Date);
            }
        }

        /// <summary>
        /// Sets mplan.Cost to the sum of discounted tariff costs over every schedule in
        /// ScheduleItems. Each schedule is in turn made the plan's Schedule before GetCost runs,
        /// and the cloned original is put back afterwards. If any step throws, the error goes to
        /// SendException and Cost is not assigned.
        /// </summary>
        private void UpdateMediaplanCost(MediaPlan mplan)
        {
            try
            {
                decimal cost = 0.0m;
                // The clone lets the loop below overwrite mplan.Schedule and restore it at the
                // end.
                Schedule oldschedule = (Schedule)mplan.Schedule.Clone();

                MediaGrid mGrid = this.GetMediaGrid(mplan.Network);
                mGrid.ClearBlocks();

                MediaGridView mGridView = new MediaGridView(mGrid, mplan, null, mplan.BeginDate, mplan.EndDate, false);
                mGridView.MediaGridViewType = MediaGridView.MediaGridType.MediaplanGrid;

                Tariffication tariffication = new Tariffication(this);
                tariffication.UseDiscounts = true;

                tariffication.MediaPlan = mplan;
                tariffication.Discounts = tariffication.GetUsedDiscounts(mplan);

                List<TariffScale> tariffScales = this.DataAccessor.GetTariffScales(false);

                // A plan without a tariff scale takes its network's current scale from the loaded
                // list, or the tariffication's own lookup when that gives null. The scale is
                // stored on the plan for later calls.
                if (mplan.TariffScale == null)
                {
                    TariffScale tariffScale = mplan.Network.GetCurrentTariffScale(tariffScales);

                    if (tariffScale == null)
                        tariffScale = tariffication.GetTariffScale(mplan.Network);

                    mplan.TariffScale = tariffScale;
                }

                tariffication.SetupTariffScale(mplan.TariffScale);

                tariffication.MediaGridView = mGridView;

                // Example: with two keys holding 2 and 1 schedules, GetCost runs three times and
                // Cost becomes the sum of the three results. An empty ScheduleItems gives Cost 0.
                foreach (KeyValuePair<int, List<Schedule>> pair in mplan.ScheduleItems)
                {
                    foreach (Schedule schedule in pair.Value)
                    {
                        mplan.Schedule = schedule;
                        mGridView.SetVersionRange(0, 0);

                        cost += tariffication.GetCost(true);
                        tariffication.DiscardGrid();
                    }   
                }

                mplan.Cost = cost;
                mplan.Schedule = oldschedule;
            }
            catch (Exception ex)
            {
                this.SendException("Update mediaplan cost error", ex);
                return;
            }
        }

        /// <summary>
        /// The Enabled guard keeps the Tick handler from being attached a second time. A second
        /// attachment would run the check twice on every tick.
        /// </summary>
        private void UpdateMediaplanStates()
        {
            if (mpStateTimer.Enabled)
                return;

            // 15 × 60 × 1000 = 900000 ms, so the check repeats every fifteen minutes.
            mpStateTimer.Interval = 15 * 60 * 1000;

            mpStateTimer.Tick += new EventHandler(UpdateMediaplanStates_TimerTick);
            mpStateTimer.Start();

            // One check runs at once, so expired reservations are handled without waiting for the
            // first tick.
            this.UpdateMediaplanStates_TimerTick(null, EventArgs.Empty);
        }

        /// <summary>
        /// Progress step callback; userObject must be a List&lt;MediaPlan&gt;. For each plan it
        /// reports progress, gathers the schedules to store and passes them to
        /// AddMediaPlanSchedule. Progress is shown before loop is incremented, so three plans show
        /// 0, 1 and 2 of 3.
        /// </summary>
        private void progressDlg_OnCheckMediaplansStep(object sender, object userObject)
        {
            Progress progressDlg = (Progress)sender;

            // The cast gives null only for a null sender; a sender of another type throws instead.
            if (progressDlg == null)
                return;

            ProgressBar pbControl = progressDlg.ProgressLine;

            if (pbControl == null)
                return;

            List<MediaPlan> mediaPlans = (List<MediaPlan>)userObject;

            int loop = 0;

            foreach (MediaPlan mplan in mediaPlans)
            {
                Progress.SafeUpdateText(progressDlg, String.Format(Properties.Resources.Str_ProgressDone, loop.ToString(), mediaPlans.Count.ToString()));
                Progress.SafeUpdateStep(progressDlg, loop++);

                List<Schedule> schedules = new List<Schedule>();

                foreach (KeyValuePair<int, List<Schedule>> pair in mplan.ScheduleItems)
                {
                    foreach (Schedule schedule in pair.Value)
                    {
                        // Schedule items whose Id is -1 are not sent.
                        if (schedule.Id != -1)
                            schedules.Add(schedule);
                    }
                }

                // A Local plan also sends its own Schedule, after any items.
                if (mplan.PlanType == MediaPlanType.Local)
                    schedules.Add(mplan.Schedule);

                // A plan with nothing collected is skipped, but its progress step has already been
                // reported.
                if (schedules.Count == 0)
                    continue;

                this.component.DataAccessor.AddMediaPlanSchedule(mplan, schedules);
            }
        }

        /// <summary>
        /// Ignores changes during a reload. ChangeSelectedMediaPlan runs only when the selected
        /// plan's id differs from the last one seen, so re-selecting the same plan after a reload
        /// does no extra work. With no selection the id becomes -1, so the next plan selected
        /// always counts as a change.
        /// </summary>
        private void mediaplansGrid_SelectionChanged(object sender, EventArgs e)
        {
            if (bindingSourceMediaPlans.IsBindingSuspended)
                return;

            MediaPlan mediaPlan = this.GetSelectedMediaPlan();

            if (mediaPlan == null)
            {
                selectedMediaplanId = -1;
                return;
            }

            if (mediaPlan.Id == selectedMediaplanId)
                return;

            selectedMediaplanId = mediaPlan.Id;
            this.ChangeSelectedMediaPlan();
        }

        private void mediaplansGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
            char key = e.KeyChar;
        }

        /// <summary>
        /// Only plain keys are handled; with Ctrl, Alt or Shift held, nothing happens here. Ins,
        /// Del and Enter call the toolbar handlers with null arguments, so they act exactly like
        /// those buttons.
        /// </summary>
        private void mediaplansGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(e.Control || e.Alt || e.Shift))
            {
                switch (e.KeyValue)
                {
                    case 36: // Home
                        SetCurrentGridRow(mediaplansGrid, 0);
                        break;
                    case 35: // End
                        SetCurrentGridRow(mediaplansGrid, mediaplansGrid.Rows.Count);
                        break;
                    case 45: // Ins
                        this.addMediaPlanToolStripButton_Click(null, null);
                        break;
                    case 46: // Del
                        this.removeMediaplanToolStripButton_Click(null, null);
                        break;
                    case 13: // Enter
                        this.changeMediaPlanToolStripButton_Click(null, null);
                        break;
                }
            }
        }

        /// <summary>
        /// A double click on any cell, the header row included, runs the same handler as the change
        /// button.
        /// </summary>
        private void mediaplansGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            this.changeMediaPlanToolStripButton_Click(null, null);
        }

        /// <summary>
        /// Records the id of the current binding row, which UpdateMediaPlanGrid searches for after
        /// a reload; -1 means none. It is skipped while binding is suspended, so the reload cannot
        /// replace the stored id with a row of the new table.
        /// </summary>
        private void mediaPlansBindingSource_CurrentChanged(object sender, EventArgs e)
        {
            if (bindingSourceMediaPlans.IsBindingSuspended)
                return;

            DataRowView row = (DataRowView)bindingSourceMediaPlans.Current;

            if (row != null)
            {
                currentMediaPlanId = (int)row["Id"];
            }
            else
                currentMediaPlanId = -1;
        }

        /// <summary>
        /// Reverts expired reservations. Plans with reservation data are loaded through a new
        /// accessor. For each plan whose ReservDateFrom plus ReservTerm hours has passed, the
        /// status goes back to PrevStatus, the reservation fields are cleared and the plan is
        /// saved. Example: from 10:00 with a term of 24, a tick at 09:45 the next day does nothing,
        /// and one at 10:00 or later reverts the plan.
        /// </summary>
        private void UpdateMediaplanStates_TimerTick(object sender, EventArgs e)
        {
            MediaPlanDBAccessor accessor = new MediaPlanDBAccessor(this.component, this.DataAccessor.ConnectionString);
            List<MediaPlan> mediaPlans = accessor.GetMediaPlans("reserv_term is not null and reserv_from is not null");

            foreach (MediaPlan mediaPlan in mediaPlans)
            {
                if (mediaPlan == null)
                    continue;

                if (mediaPlan.ReservTerm == null && mediaPlan.ReservDateFrom == null)
                    continue;

                // A term of int.MaxValue is never compared with the clock, so such a reservation
                // is not reverted by this timer.
                if (mediaPlan.ReservTerm != int.MaxValue)
                {
                    DateTime mpTimeOut = mediaPlan.ReservDateFrom.Value.AddHours(Convert.ToDouble(mediaPlan.ReservTerm));

                    if (DateTime.Now >= mpTimeOut)
                    {

                        // A plan open in an editor is not changed under the form; it is checked
                        // again on the next tick.
                        if (!openedMediaPlanForms.Contains(mediaPlan))
                        {
                            // Если приход предварительной юетки клип отменяем видомость в грид сетке
                            if (mediaPlan.PrevStatus != null && mediaPlan.PrevStatus <= MediaPlanStatus.Preliminary)
                            {
                                // This block runs only when PrevStatus is at or below Preliminary.
                                // For higher previous statuses only the status fields change.
                                MediaGrid mediaGrid = this.component.GetMediaGrid(mediaPlan.Network);
                                mediaGrid.ClearBlocks();

                                MediaGridView mediaGridView = new MediaGridView(mediaGrid, mediaPlan, null, mediaPlan.BeginDate, mediaPlan.EndDate, false);
                                mediaGridView.DeleteVersion(1);
                                mediaGridView.SaveChanges(true);
                            }

                            // The entry is written before Status changes and uses PrevStatus, so
                            // it records the status that is being restored.
                            this.component.WriteLog("@ Change mediaplan status @ Mediaplan=" + mediaPlan.Id + "(" + mediaPlan.Name + "), " +
                                String.Format("Status={0}", mediaPlan.PrevStatus.Value.ToString()),
                                Actions.MediaplanStateChanged);

                            mediaPlan.Status = mediaPlan.PrevStatus.Value;

                            // ReservTerm, ReservDateFrom and PrevStatus are cleared together with
                            // the status restore and then saved in one UpdateMediaPlan call.
                            mediaPlan.ReservTerm = null;
                            mediaPlan.ReservDateFrom = null;
                            mediaPlan.PrevStatus = null;

                            accessor.UpdateMediaPlan(mediaPlan);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected plan after three checks: the right that matches ownership, no
        /// linked accounts, and the user's confirmation. An owner needs the edit-all right; anyone
        /// else needs the read-only-all right. After deletion the plan's phonograms are removed
        /// from its network grid and the list is reloaded.
        /// </summary>
        private void removeMediaplanToolStripButton_Click(object sender, EventArgs e)
        {
            MediaPlan mediaPlan = this.GetSelectedMediaPlan();

            if (mediaPlan == null)
                return;

            if (!component.CheckPermission(
                (mediaPlan.ContainsOwner(this.component.GetCurrentUser().Id)) ? RIGHTS.MediaPlan_CanEditAllMediaPlans : RIGHTS.MediaPlan_CanReadOnlyAllMediaPlans, false))
                return;

            // A plan with any account is never deleted; the message names the plan.
            if (component.DataAccessor.GetAccounts(mediaPlan).Count > 0)
            {
                System.Windows.Forms.MessageBox.Show(String.Format(Properties.Resources.Str_MediaPlanDontRemoveUsedAccounts, mediaPlan.Name));
                return;
            }

            if (System.Windows.Forms.MessageBox.Show(String.Format(Properties.Resources.Str_MediaPlanRemoveConfirmation, mediaPlan.Name),
                   Properties.Resources.Str_Confirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // The log text is built from the in-memory plan object, so it does not depend on the
            // database row that is deleted next.
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("@ Delete mediaplan @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
            sb.AppendFormat("Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
            sb.AppendFormat("Network={0}({1}), ", mediaPlan.Network.Id, mediaPlan.Network.Name);
            sb.AppendFormat("Schedule={0}({1}), ", mediaPlan.Schedule.Id, mediaPlan.Schedule.Name);
            sb.AppendFormat("Type={0}, ", mediaPlan.PlanType);
            sb.AppendFormat("From={0}, ", mediaPlan.BeginDate.ToString());
            sb.AppendFormat("To={0}, ", mediaPlan.EndDate.ToString());
            sb.AppendFormat("Status={0}", mediaPlan.Status);

            this.component.DataAccessor.DeleteMediaPlan(mediaPlan);
            this.WriteLog(sb.ToString(), Actions.DeleteMediaPlan);

            // Убрать с видомости
            this.component.GetMediaGrid(mediaPlan.Network).EliminateMediaPlanPhonograms(mediaPlan);

            // The grid row goes first; then the full reload and the selection refresh rebuild the
            // list and the dependent views.
            mediaplansGrid.Rows.Remove(mediaplansGrid.SelectedRows[0]);

            this.UpdateMediaPlanGrid();
            this.ChangeSelectedMediaPlan();
        }

        /// <summary>
        /// Refreshes only the selected plan's row in the bound DataTable. The payment handlers use
        /// it instead of a full reload. It does nothing when no plan is selected.
        /// </summary>
        private void RefreshCurrentMediaPlanRow()
        {
            MediaPlan mediaPlan = this.GetSelectedMediaPlan();
            if (mediaPlan == null)
                return;

            this.component.DataAccessor.RefreshMediaPlanRow((bindingSourceMediaPlans.DataSource as DataTable), mediaPlan.Id);
        }


        #region Payments

        /// <summary>
        /// Needs the Payment_Add right. On OK the payment and account grids and the current plan
        /// row are refreshed; on any other result nothing is reloaded. The using block disposes the
        /// modal form.
        /// </summary>
        private void addPaymentBtn_Click(object sender, EventArgs e)
        {
            if (!component.CheckPermission(RIGHTS.Payment_Add, false))
                return;

            using (PaymentForm pf = new PaymentForm(component, GetSelectedCovenantee()))
            {
                if (pf.ShowDialog() == DialogResult.OK)
                {
                    UpdatePaymentsGrid();
                    UpdateAccountsGrid();
                    RefreshCurrentMediaPlanRow();
                }
            }
        }

        /// <summary>
        /// Editing checks the same Payment_Add right. The first GetSelectedPayment call only
        /// returns early when no payment is selected; the second supplies the id that is passed to
        /// the form.
        /// </summary>
        private void changePaymentBtn_Click(object sender, EventArgs e)
        {
            if (GetSelectedPayment() == null)
                return;

            int id = this.GetSelectedPayment().Id;

            if (!component.CheckPermission(RIGHTS.Payment_Add, false))
                return;

            using (PaymentForm pf = new PaymentForm(component, GetSelectedCovenantee(), id))
            {
                if (pf.ShowDialog() == DialogResult.OK)
                {
                    UpdatePaymentsGrid();
                    UpdateAccountsGrid();
                    RefreshCurrentMediaPlanRow();
                }
            }
        }

        /// <summary>
        /// The payment is deleted before the log text is built, so the text comes from the
        /// in-memory object. The text also lists each media plan linked to the payment's account.
        /// </summary>
        private void removePaymentBtn_Click(object sender, EventArgs e)
        {
            if (!component.CheckPermission(RIGHTS.Payment_Add, false))
                return;

            if (System.Windows.Forms.MessageBox.Show(Properties.Resources.Str_PaymentRemoveConfirmation,
                Properties.Resources.Str_Confirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                MediaPlan mediaplan = GetSelectedMediaPlan();

                Payment payment = GetSelectedPayment();
                component.DataAccessor.DeletePayment(payment);

                StringBuilder sb = new StringBuilder();

                sb.Append("@ Delete payment ");
                sb.AppendFormat("Contractor={0}({1}), ", payment.Account.Covenantee.Id, payment.Account.Covenantee.Name);
                sb.AppendFormat("Account={0}({1}), ", payment.Account.Id, payment.Account.Number);
                sb.AppendFormat("Order={0}({1}), ", payment.Id, payment.OrderNumber);
                sb.AppendFormat("Date={0}, ", payment.PaymentDate);

                // Account links without a MediaPlan are left out of the log text.
                foreach (AccountMediaPlan amp in payment.Account.AccountMediaplans)
                {
                    if (amp.MediaPlan != null)
                        sb.AppendFormat("@ Mediaplan={0}({1}), ", amp.MediaPlan.Id, amp.MediaPlan.Name);
                }

                component.WriteLog(sb.ToString(), Actions.PaymentRemove);

                paymentGrid.Rows.Remove(paymentGrid.SelectedRows[0]);
                UpdatePaymentsGrid();
                UpdateAccountsGrid();
                RefreshCurrentMediaPlanRow();
            }
        }

        #endregion

        private void unselectMediaplanBtn_Click(object sender, EventArgs e)
        {
            ChangeSpotsFilterState(true);
        }

        private void filterBtn_Click(object sender, EventArgs e)
        {
            ChangePaymentsFilterState(true);
        }

        /// <summary>
        /// Clears the filter of each column named in ContractorColumns on the contractor grid. Each
        /// of these columns must be a DataGridViewTextBoxColumnEx, or the cast throws.
        /// </summary>
        private void clearContractorFiltersBtn_Click(object sender, EventArgs e)
        {
            foreach (string columnName in ContractorColumns)
            {
                DataGridViewTextBoxColumnEx ctrlColumn = (DataGridViewTextBoxColumnEx)covenanteesGrid.Columns[columnName];
                ctrlColumn.ClearFilter();
            }
        }

        #region Reports

        /// <summary>
        /// Builds the air certificate report for the selected plan with version 1 and hands it to
        /// ReportHelper. The plan's cache in the data accessor is cleared after the call returns.
        /// </summary>
        private void mediaPlanAirCertificateReportBtn_Click(object sender, EventArgs e)
        {
            MediaPlan mediaPlan = this.GetSelectedMediaPlan();

            if (mediaPlan == null)
                return;

            MediaPlanReportForm mediaPlanReportForm =
                new MediaPlanReportForm(component, mediaPlan, true);

            mediaPlanReportForm.SetTitle(AvailableReports.GetReportByType(ReportTypes.AirCertificate).Name);
            mediaPlanReportForm.SetVersion(1);

            ReportHelper.CallReport(this.component, ReportTypes.AirCertificate, mediaPlanReportForm, String.Empty, true);

            DataAccessor.ClearMediaPlanCache(mediaPlan.Id);
        }

        /// <summary>
        /// Same flow as the air certificate report, except that no version is set on the form.
        /// </summary>
        private void mediaPlanReportBtn_Click_1(object sender, EventArgs e)
        {
            MediaPlan mediaPlan = this.GetSelectedMediaPlan();

            if (mediaPlan == null)
                return;

            MediaPlanReportForm mediaPlanReportForm =
                new MediaPlanReportForm(component, mediaPlan, true);

            mediaPlanReportForm.SetTitle(AvailableReports.GetReportByType(ReportTypes.MediaPlan).Name);

            ReportHelper.CallReport(this.component, ReportTypes.MediaPlan, mediaPlanReportForm, String.Empty, true);

            DataAccessor.ClearMediaPlanCache(mediaPlan.Id);
        }

        #endregion


        /// <summary>
        /// The menu item's Tag must hold a SpotShowType; a Tag of another type makes the unboxing
        /// cast throw.
        /// </summary>
        private void SpotTypeToolStripItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            SpotShowType showType = (SpotShowType)item.Tag;
            addTrailer(showType);
            
        }

        /// <summary>
        /// Needs the edit-own right first, then the right that matches ownership, before the owner
        /// editor opens. Afterwards the userName column of every table row with the plan's id is
        /// rewritten from the plan's managers, so the grid shows the owners without a reload.
        /// </summary>
        private void editMpOwnersButton_Click(object sender, EventArgs e)
        {
            MediaPlan mp = GetSelectedMediaPlan();

            if (mp == null)
                return;

            if (!component.CheckPermission(RIGHTS.MediaPlan_CanEditOwnMediaPlans, false))
                return;

            if (component.CheckPermission(
                (mp.ContainsOwner(component.GetCurrentUser().Id)) ? RIGHTS.MediaPlan_CanEditAllMediaPlans : RIGHTS.MediaPlan_CanReadOnlyAllMediaPlans, false))
                MediaPlanForm.ShowEditorMpOwners(mp, this.DataAccessor, this, true);

            // Expects the grid's DataSource to be a BindingSource over a DataTable; otherwise the
            // row text is left unchanged.
            DataTable t = (mediaplansGrid.DataSource as BindingSource).DataSource as DataTable;

            if (t == null)
                return;

            foreach (DataRow r in t.Rows)
            {
                if ((int)r["id"] == mp.Id)
                    r["userName"] = MediaPlanForm.MediaplanManagersToString(mp);
            }
        }

        private void moveMediaPlanButton_Click(object sender, EventArgs e)
        {
            MediaPlan mediaPlan = this.GetSelectedMediaPlan();
            if (mediaPlan == null)
                return;

            this.MoveMediaPlanDialog(mediaPlan);
        }

        /// <summary>
        /// Copies the selected plan after confirmation. A plan at HaveAccount or above asks for a
        /// layer version; otherwise version 0 is used. A MultiLocal plan lets the user pick a
        /// subset of schedules. The grid reloads and a log entry is written only when CopyMediaPlan
        /// reports success.
        /// </summary>
        private void copyMediaplanButton_Click(object sender, EventArgs e)
        {
            MediaPlan mediaPlan = this.GetSelectedMediaPlan();

            if (mediaPlan == null)
                return;

            if (System.Windows.Forms.MessageBox.Show(this, Properties.Resources.Str_ConfirmCopyMediaPlan,
                Properties.Resources.Str_Confirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
                return;

            int versionId = 0;  
            
            if (mediaPlan.Status >= MediaPlanStatus.HaveAccount)
            {              
                SelectVersion s = new SelectVersion();                        
                if (DialogResult.Cancel == s.ShowDialog())
                    return;
                versionId = s.GetVersion();                            
            }

            // For plans that are not MultiLocal, the list is only the plan's own schedule id. For
            // MultiLocal plans it becomes a comma-joined list; for example, ids 4, 7 and 9 give
            // "4,7,9".
            string schedules = mediaPlan.Schedule.Id.ToString();
            
            if (mediaPlan.PlanType == MediaPlanType.MultiLocal)
            {
                // The original items are kept so that the temporary subset set below can be undone
                // once the cost has been recomputed for it.
                Dictionary<int, List<Schedule>> oldSchedules = mediaPlan.ScheduleItems;
                SelectSchedulesForm form = new SelectSchedulesForm(mediaPlan.ScheduleItems);

                if (DialogResult.OK != form.ShowDialog())
                    return;

                mediaPlan.ScheduleItems = form.ChekedSchedules;
                schedules = string.Join(",", form.CheckedSchedulesId.ToArray ());
                
                this.UpdateMediaplanCost(mediaPlan); // Так как при копировании проверяется равенство стоимости графиков
                mediaPlan.ScheduleItems = oldSchedules;
            }
       
            string name = mediaPlan.Name;

            if (this.Settings.DisableEqualsMediaPlanNameCheck && !this.component.Settings.MediaplanNameAutoGenerate)
            {
                EditStringItemForm form = new EditStringItemForm(name);
                form.OnCheckString += new CheckString(EditStringForm_OnCheckString);
                form.Text = Properties.Resources.Str_EditMediaplanName;

                if (DialogResult.OK != form.ShowDialog())
                    return;

                name = form.StringName;
            }
            else if (this.component.Settings.MediaplanNameAutoGenerate)
            {
                name = this.component.DataAccessor.GetNextMediaplanName();
            }

            if (this.component.DataAccessor.CopyMediaPlan(mediaPlan, name, schedules, versionId))
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendFormat("@ Copy mediaplan @ MediaplanSrc={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
                // CopyMediaPlan returns only a success flag here, so -1 is logged as the
                // destination id.
                sb.AppendFormat("@ MediaplanDst={0}({1}), ", -1, name);
                sb.AppendFormat("@ Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
                sb.AppendFormat("@ Schedules={0}, ", schedules);
                sb.AppendFormat("@ Layer={0} ", versionId);

                this.WriteLog(sb.ToString(), Actions.MediaplanCopy);

                this.UpdateMediaPlanGrid();
            }
        }

    }
}
