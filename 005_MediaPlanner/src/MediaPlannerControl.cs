/*
 * Manages the bills and payments panes of the media planner window, plus helpers that read the
 * selected contractor and media plan. Toolbar buttons, key presses and double-clicks on the
 * accounts and payments grids all go to a few handlers. Each handler reads the selected row's id,
 * checks the user's rights through component, loads or changes data through
 * component.DataAccessor, and then rebuilds the grids. A grid is rebuilt by binding a fresh
 * DataTable to its BindingSource. The accountsFilter and paymentsFilter flags link the grids: when
 * set, accounts follow the selected media plan and payments follow the selected account. Users
 * without the CONTROLL_USERS right only see rows whose media plan they are listed as an owner of.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using System.Linq;

using MediaPlanner.ObjectModel;
using MediaPlanner.DataAccess;
using MediaPlanner.Forms;
using MediaPlanner.Reports;
using MediaPlanner.Utilities;

using Solrovan.Plugins;
using Solrovan.Sys;
using Solrovan.Events;
using Solrovan.Helpers;
using System.Threading;
using System.Security.Principal;
using System.Xml.XPath;
using System.Drawing.Imaging;
using D3API;

using storm.controls;

using NetHelpers;
using NetHelpers.Localized;

namespace MediaPlanner
{
    [LocalizedDescription("PluginDescription_Str", typeof(MediaPlanner.Properties.Resources))]
    [LocalizedDisplayName("PluginName_Str", typeof(MediaPlanner.Properties.Resources))]
    [LocalizedHelpURI("url_Mediaplaner_help", typeof(MediaPlanner.Properties.Resources))]
    [LocalizedCategory("PlanningCategory_Str", typeof(MediaPlanner.Properties.Resources))]
    [ResourceImage("MediaplannerIcon", typeof(MediaPlanner.Properties.Resources))]
    public partial class MediaPlannerControl : UserControl, IWindowPlugin, IConfigMember, IConfigPart, IEventEndPoint
    {
        /// <summary>
        /// When true, the accounts grid shows only the bills of the selected media plan instead of
        /// all bills.
        /// </summary>
        private bool accountsFilter;
        /// <summary>
        /// When true, the payments grid shows only the payments of the selected account, and it
        /// reloads whenever the account selection changes.
        /// </summary>
        private bool paymentsFilter;

        private int currentMediaPlanId;
        
        private EventHandler kt;

        private EventHandler ku;
        
        private MediaPlannerComponentSettings settings;

        private MediaPlanner.DataAccess.MediaPlanDBAccessor dataAccessor;
        private int userId;

        private IPluginSite PluginSite;

        private IEventServerConnection EventSubscription;

        private int _currentCovenanteeId;

        private int selectedMediaplanId;

        private ContentChecker CChecker;

        readonly private MediaPlannerControl component;
                
        private ListDictionary openedMediaPlanForms = new ListDictionary();

        private Dictionary<ReportTypes, IReportParams> reports = new Dictionary<ReportTypes, IReportParams>();

        private SyncContext syncContext;

        private bool phonogramsFilter;

        private GridSettings gridSettings;
        private System.Windows.Forms.Timer dateChangeTimer;
        private System.ComponentModel.IContainer components;
        private SplitContainer topBottomSplitContainer;
        private Splitter splitter2;
        private ContextMenuStrip popupMenuStrip;
        private ToolStripMenuItem viewingGridsToolStripMenuItem;
        private ToolStripMenuItem rateShedulesToolStripMenuItem;
        private ToolStripMenuItem managersToolStripMenuItem;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem reportsToolStripMenuItem;
        private Button popupMenuButton;
        private Panel topPanel;
        private Label dateTimeLabel;
        private TabControl trailersTabControl;
        private TabPage paymentsTabPage;
        private TabPage trailersTabPage;
        private DataGridViewEx trailersGrid;
        private GroupBox contactInfoBox;
        private Panel counterpartiesPanel;
        private ToolStrip covenanteesToolStrip;
        private ToolStripLabel covenanteeToolStripLabel;
        private ToolStripButton removeCovenanteeToolStripButton;
        private ToolStripButton changeCovenanteesToolStripButton;
        private ToolStripButton addCovenanteeToolStripButton;
        private Panel mediaplansPanel;
        private ToolStrip mediaplanToolStrip;
        private ToolStripLabel mediaplanToolStripLabel;
        private ToolStripButton removeMediaplanToolStripButton;
        private ToolStripButton changeMediaplanToolStripButton;
        private ToolStripButton addMediaplanToolStripButton;
        private Splitter splitter1;
        private DataGridViewEx covenanteesGrid;
        private DataGridViewEx accountsGrid;
        private TextBox contactsTextBox;
        private ToolTip toolTip;
        private DataGridViewEx mediaplansGrid;
        private ToolStripButton newMediaPlanBillToolStripButton;
        private ToolStripLabel covenanteeFilteredLabel;
        private ToolStripLabel mediaplanFilterLabel;
        private SplitContainer splitContainer1;
        private DataGridViewEx paymentGrid;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem closeDayToolStripMenuItem;
        private ToolStrip toolStrip1;
        private ToolStripLabel trailersFilterLabel;
        private ToolStripButton playTrailerBtn;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton deleteTrailerBtn;
        private ToolStripDropDownButton addTrailerBtn;
        private ToolStripMenuItem addTrailerMenuItem1;
        private ToolStripMenuItem addTrailerMenuItem2;
        private ToolStripMenuItem addTrailerMenuItem3;
        private ToolStripButton editTrailerBtn;
        private ToolStripLabel toolStripLabel1;
        private ToolStripButton unselectMediaplanBtn;
        private ToolStrip toolStrip3;
        private ToolStripButton accountsFilterStrBtn;
        private ToolStripLabel toolStripLabel6;
        private ToolStripButton removeAccountStrBtn;
        private ToolStripButton changeAccountStrBtn;
        private ToolStripButton addAccountStrBtn;
        private ToolStripLabel toolStripLabel7;
        private ToolStrip toolStrip2;
        private ToolStripButton paymentFilterStrToolStripBtn;
        private ToolStripLabel toolStripLabel3;
        private ToolStripButton removePaymentStrBtn;
        private ToolStripButton changePaymentStrBtn;
        private ToolStripButton addPaymentStrBtn;
        private ToolStripLabel toolStripLabel4;
        private ToolStripButton toolStripButton1;
        private ToolStripLabel toolStripLabel2;
        private ToolStripButton toolStripButton7;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton toolStripButton8;
        private ToolStripButton toolStripButton9;
        private ToolStripDropDownButton toolStripDropDownButton2;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripButton toolStripButton10;
        private ToolStripLabel toolStripLabel5;
        private BindingSource bindingSourceMediaPlans;
        private BindingSource trailersBindingSource;
        private BindingSource bindingSourceCovenantees;
        private BindingSource bindingSourceAccounts;
        private BindingSource bindingSourcePayments;
        private ToolStripButton clearFiltersBtn;
        private ToolStripButton ReporttoolStripButton;
        private GridContextMenu gridContextMenu1;
        private GridContextMenu gridContextMenu2;
        private GridContextMenu gridContextMenu3;
        private GridContextMenu gridContextMenu4;
        private GridContextMenu gridContextMenu5;
        private ToolStripButton mediaPlanAirCertificateReportBtn;
        private ToolStripButton mediaPlanReportToolStripBtn;
        private ToolStripButton moveMediaPlanButton;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton copyMediaplanButton;
        private ToolStripMenuItem refreshToolStripMenuItem;
        private ToolStripMenuItem localSettingsToolStripMenuItem;
        private ToolStripMenuItem releaseControlMenuItem;
        private ToolStripMenuItem relocatingSpotsMenuItem;
        private DataGridViewTextBoxColumnEx paymentIdColumn;
        private DataGridViewTextBoxColumnEx accountNumber;
        private DataGridViewTextBoxColumnEx payment_date;
        private DataGridViewTextBoxColumnEx price;
        private DataGridViewTextBoxColumnEx order_number;
        private DataGridViewTextBoxColumn trailerIdColumn;
        private DataGridViewTextBoxColumn CovenanteeID;
        private DataGridViewTextBoxColumnEx CovenanteeColumn;
        private DataGridViewTextBoxColumnEx trailerNumberColumn;
        private DataGridViewTextBoxColumnEx trailerNameColumn;
        private DataGridViewTextBoxColumn mediaPlanNamePropertyColumn;
        private DataGridViewTextBoxColumnEx trailerTypeColumn;
        private DataGridViewTextBoxColumn phMediaPlanColumn;
        private DataGridViewTextBoxColumn phInnerPhonogramsColumn;
        private DataGridViewTextBoxColumnEx phDurationColumn;
        private DataGridViewTextBoxColumn MediaPlanName;
        private DataGridViewTextBoxColumn phDDB_IDColumn;
        private DataGridViewTextBoxColumn phID_NumberColumn;
        private DataGridViewTextBoxColumnEx phCategoryColumn;
        private DataGridViewTextBoxColumnEx phCastColumn;
        private DataGridViewTextBoxColumnEx phVoiceColumn;
        private ToolStripMenuItem checkMediaplansMenuItem;
        private ToolStripMenuItem extractScheduleMenuItem;
        private ToolStripMenuItem mpTransformMenuItem;
        private ToolStripButton clearContractorFiltersBtn;
        private ToolStripMenuItem FilesControlMenuItem;
        private ToolStripButton unselectContractorBtn;
        private ToolStripMenuItem frequencesMenuItem;
        private ToolStripMenuItem ChangeSchedulesMenuItem;
        private DataGridViewTextBoxColumn covenanteeIdColumn;
        private DataGridViewTextBoxColumnEx covenanteeNameColumn;
        private DataGridViewTextBoxColumn ResponsibleManagerIdColumn;
        private DataGridViewTextBoxColumnEx responsibleManagerColumn;
        private DataGridViewTextBoxColumnEx covenanteeContactsColumn;
        private DataGridViewTextBoxColumnEx InsertionTime;
        private DataGridViewTextBoxColumnEx ModificationTime;
        private DataGridViewTextBoxColumnEx Organization1;
        private DataGridViewTextBoxColumnEx Organization2;
        private DataGridViewTextBoxColumnEx Organization3;
        private DataGridViewTextBoxColumnEx accountIdColumn;
        private DataGridViewTextBoxColumnEx billNumberColumn;
        private DataGridViewTextBoxColumnEx billArtificialPersonColumn;
        private DataGridViewTextBoxColumn acountsMPColumn;
        private DataGridViewTextBoxColumnEx billDateColumn;
        private DataGridViewTextBoxColumnEx billAmountColumn;
        private DataGridViewTextBoxColumnEx paymentsAmountColumn;
        private DataGridViewTextBoxColumnEx mediaplan_id;
        private DataGridViewTextBoxColumn organization_id;
        private ToolStripButton editMpOwnersButton;
        private ToolStripSeparator toolStripSeparator1;
        private DataGridViewTextBoxColumn mediaPlanIdColumn;
        private DataGridViewTextBoxColumnEx mediaplanNameColumn;
        private DataGridViewTextBoxColumnEx dateBeginColumn;
        private DataGridViewTextBoxColumnEx dateEndColumn;
        private DataGridViewTextBoxColumnEx dateModificationColumn;
        private DataGridViewTextBoxColumnEx mediaPlanFrequencyColumn;
        private DataGridViewTextBoxColumnEx mediaPlanStatusColumn;
        private DataGridViewTextBoxColumnEx mediaPlanCostColumn;
        private DataGridViewTextBoxColumnEx ReleasedCost;
        private DataGridViewTextBoxColumnEx Bills;
        private DataGridViewTextBoxColumnEx Payments;
        private DataGridViewTextBoxColumnEx PaymentWay;
        private DataGridViewTextBoxColumnEx Covenantee;
        private DataGridViewTextBoxColumnEx Balance;
        private DataGridViewTextBoxColumnEx User;
        private DataGridViewTextBoxColumnEx MediaplanType;
        private DataGridViewTextBoxColumnEx description;
        private DataGridViewTextBoxColumnEx spots_count;
        private ToolStripMenuItem addScheduleMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton lastActivityFilterButton;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem ReferentialIntegrityToolStripMenuItem;
        
       /// <summary>
       /// Win32 SetParent, which places the window given by child under the window handle newParent
       /// and returns the previous parent handle.
       /// </summary>
       [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr child, IntPtr newParent);


        /// <summary>
        /// Deletes the selected bill only if it has no payments and the user confirms. It then
        /// writes one log line for each media plan the bill was linked to and rebuilds the three
        /// dependent views.
        /// </summary>
        private void removeBillButton_Click(object sender, EventArgs e)
        {
            Account currentAccount = GetSelectedAccount();

            if (currentAccount == null)
                return;

            if (!component.CheckPermission(RIGHTS.BILLS_ACCESS))
                return;

            // A bill that already has payments is refused with a message showing its number.
            // Nothing is deleted and nothing is logged.
            if (component.DataAccessor.GetPayments(currentAccount).Count > 0)
            {
                MessageBox.Show(string.Format(MediaPlanner.Properties.Resources.Str_AccountDontRemoveUsedPayments, currentAccount.Number));
                return;
            }

            if (DialogResult.Yes == MessageBox.Show(MediaPlanner.Properties.Resources.Str_AccountRemoveConfirmation, 
                                                    MediaPlanner.Properties.Resources.Str_Confirmation, 
                                                    MessageBoxButtons.YesNo, 
                                                    MessageBoxIcon.Question))
            {
                // The account object was loaded before the delete, so its AccountMediaplans and
                // fields are still there for the log lines that follow.
                component.DataAccessor.DeleteAccount(currentAccount);
                
                //WriteLog
                StringBuilder message;
                // A bill spread over two media plans gives two log entries, each naming its own
                // plan and contractor, with the same account id and number.
                foreach (AccountMediaPlan amp in currentAccount.AccountMediaplans)
                {
                    message = new StringBuilder();
                    message.AppendFormat("@ Delete bill @ Mediaplan={0}({1}), ",
                        amp.MediaPlan.Id,
                        amp.MediaPlan.Name);
                    message.AppendFormat("Contractor={0}({1}), ",
                        amp.MediaPlan.Covenantee.Id,
                        amp.MediaPlan.Covenantee.Name); 
                    message.AppendFormat("Account={0}({1}), ",
                        currentAccount.Id,
                        currentAccount.Number);
                    
                    if (currentAccount.Date != null)
                        message.AppendFormat("Date={0}", currentAccount.Date);

                    component.WriteLog(message.ToString() , Actions.DELETE_ACCOUNT);
                }

                // The grid row is removed at once, and the rebind that follows reloads the table
                // from the data source.
                accountsGrid.Rows.Remove(accountsGrid.SelectedRows[0]);

                UpdateAccountsGrid();
                UpdatePaymentsGrid();
                // Removing a bill changes the totals of its media plan, so the selected media
                // plan's row is refreshed too.
                RefreshCurrentMediaPlanRow();
            }
        }

        /// <summary>
        /// Opens the bill editor for the selected account after the BILLS_ACCESS check. All three
        /// views refresh only when the dialog returns OK.
        /// </summary>
        private void changeBillButton_Click(object sender, EventArgs e)
        {
            Account currentAccount = GetSelectedAccount();

            if (currentAccount == null)
                return;

            if (!component.CheckPermission(RIGHTS.BILLS_ACCESS))
                return;

            using (HourGlassCursor hScope = new HourGlassCursor())
            using (var form = new BillForm(component, currentAccount, this))            
            {
                // The hourglass scope is disposed early so the normal cursor shows while the modal
                // dialog is open. The using block still disposes it again at the end.
                hScope.Dispose(); //Change cursor

                if (DialogResult.OK == form.ShowDialog())
                {
                    UpdateAccountsGrid();
                    UpdatePaymentsGrid(); //Project balance can be changed
                    RefreshCurrentMediaPlanRow(); 
                }
            }
       }

        /// <summary>
        /// Creates a new bill for the selected media plan. The hourglass stays on while the plan is
        /// looked up and the permission is checked, and is released just before the dialog opens.
        /// </summary>
        private void newMediaPlanBillToolStripButton_Click(object sender, EventArgs e)
        {
            using (HourGlassCursor hScope = new HourGlassCursor())
            {
                MediaPlan mediaPlan = GetSelectedMediaPlan();
                if (mediaPlan != null)
                {
                    // Returning here leaves both using blocks, so the cursor is restored even when
                    // the right is missing.
                    if (!component.CheckPermission(RIGHTS.BILLS_ACCESS))
                        return;

                    using (var form = new BillForm(component, mediaPlan, this))
                    {
                        hScope.Dispose(); //Change cursor
                        if (DialogResult.OK == form.ShowDialog())
                        {
                            // Only the accounts grid is rebuilt after a new bill; payments and the
                            // media plan row are left as they are.
                            UpdateAccountsGrid();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enabling rule for the bill actions: edit, delete, the request report and adding a
        /// payment all need a selected bill row.
        /// </summary>
        private void UpdateAccountsGridSelection()
        {
            bool selected =  accountsGrid.SelectedRows.Count > 0;

            changeAccountStrBtn.Enabled = selected;
            removeAccountStrBtn.Enabled = selected;
            ReporttoolStripButton.Enabled = selected;
            addPaymentStrBtn.Enabled = (accountsGrid.SelectedRows.Count > 0);
        }

        /// <summary>
        /// Returns the account for the first selected row, loaded fresh from DataAccessor by the id
        /// in accountIdColumn. Returns null when no row is selected or the id cell is still empty.
        /// </summary>
        private Account GetSelectedAccount()
        {
            if (accountsGrid.SelectedRows.Count < 1)
                return null;

            // Mono raises SelectionChanged while it rebinds the grid, before the row's cells hold
            // their values.
            object id = accountsGrid.SelectedRows[0].Cells[accountIdColumn.Name].Value;
            if (id == null)
                return null;
            return component.DataAccessor.GetAccount((int)id);
        }       
        
        /// <summary>
        /// Rebuilds the accounts grid. It starts from an empty table, requested with id -1, and
        /// only replaces it when there is something to show.
        /// </summary>
        private void UpdateAccountsGrid()
        {
            GetSelectedCovenanteeId();

            DataTable accounts = component.DataAccessor.CreateAccountsTableView(-1L);//No rows display

            if (!accountsFilter)
            {
                // Unfiltered: every account is loaded, then rows are trimmed to the user's own
                // media plans unless the user holds CONTROLL_USERS.
                accounts = component.DataAccessor.CreateAccountsTableView();
                
                //Приходится делать фильтрацию по Клиентам,т.к. в accounts нету поля клиента.
                if (!component.CheckPermission(RIGHTS.CONTROLL_USERS, isInform: true))
                    FilterPaymentsAccountsByUser(accounts, "mediaplan_id");
            }
            else
            {
                // Filtered: only the selected media plan's accounts are loaded, with no owner
                // trimming. With no media plan selected, the grid stays bound to the empty table.
                MediaPlan selectedMediaPlan = GetSelectedMediaPlan();
                if (selectedMediaPlan != null)  
                    accounts = component.DataAccessor.CreateAccountsTableView(selectedMediaPlan);
            }
            
            this.bindingSourceAccounts.DataSource = accounts;

            UpdateAccountsGridSelection();
        }

        /// <summary>
        /// Keeps the bill buttons in step with the selection. Payments are reloaded only when they
        /// are filtered by account, because otherwise they don't depend on which bill is selected.
        /// </summary>
        private void accountsGrid_SelectionChanged(object sender, EventArgs e)
        {
            UpdateAccountsGridSelection();
            
            if (paymentsFilter)
                UpdatePaymentsGrid(); //Update payments
        }

     
        /// <summary>
        /// Paints an overdue, underpaid bill in the conflict colour. Example with a delay of 10
        /// days and a bill dated the 1st: on the 11th nothing changes, because 11 &lt;= 1 + 10. On
        /// the 12th, a bill of 1000 with 500 paid is painted, and one with 1000 paid is not.
        /// </summary>
        private void accountsGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var grid = (DataGridView)sender;

            if (grid.Rows.Count <= e.RowIndex)
                return;
            
            // A delay of zero turns the highlighting off completely.
            if (Settings.DefaultPeridDelayForBill == 0)
                return;

            // Check for order date
            object orderDateObject = grid.Rows[e.RowIndex].Cells["billDateColumn"].Value;
            string orderDateString = orderDateObject.ToString();
            // Bills without a date are never highlighted.
            if (string.IsNullOrEmpty(orderDateString))
                return;

            DateTime orderDate = Convert.ToDateTime(orderDateObject);

            // Check if current date is more than order sending date + delay
            DateTime currentDate = DateTime.Now;

            // Only the date parts are compared, so a bill turns overdue at the start of the day
            // after the deadline, whatever the time of day.
            if (currentDate.Date <= orderDate.AddDays(Settings.DefaultPeridDelayForBill).Date)
                return;

            // Check if actual payment is less than order amount
            decimal orderActualPayment = (decimal) grid.Rows[e.RowIndex].Cells["paymentsAmountColumn"].Value;
            decimal orderAmount = (decimal) grid.Rows[e.RowIndex].Cells["billAmountColumn"].Value;

            // Paying the full amount or more clears the highlight.
            if (orderActualPayment >= orderAmount)
                return;

            e.CellStyle.BackColor = component.Settings.ConflictColor;
        }

        /// <summary>
        /// Keyboard shortcuts for the accounts grid. Keys pressed with Ctrl, Alt or Shift are
        /// ignored here so the grid keeps its default handling for them.
        /// </summary>
        private void accountsGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control || e.Alt || e.Shift) return;

            switch (e.KeyValue)
            {
                //If [Home] is Pressed, we select first row
                case (int)Keys.Home:
                    SetCurrentGridRow(accountsGrid, 0);
                    break;
                //If [End] is Pressed we select last row
                case (int)Keys.End:
                    // End passes the grid's row count to SetCurrentGridRow.
                    SetCurrentGridRow(accountsGrid, accountsGrid.Rows.Count);
                    break;
                case (int)Keys.Insert:
                    // Insert, Delete and Enter reuse the toolbar handlers. Those handlers don't
                    // read sender or e, so null is passed for both.
                    button1_Click(null, null);
                    break;
                case (int)Keys.Delete:
                    removeBillButton_Click(null, null);
                    break;
                case (int)Keys.Enter:
                    changeBillButton_Click(null, null);
                    break;
            }
        }

        private void accountsGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            changeBillButton_Click(null, null);
        }

        /// <summary>
        /// The filter button toggles the accounts filter and reloads the grid in one step.
        /// </summary>
        private void acountFilterStrBtn_Click(object sender, EventArgs e)
        {
            ChangeAccountsFilterState(true);
        }


        /// <summary>
        /// Flips accountsFilter and mirrors it on the toolbar button's Checked state. With
        /// reloadAccounts false, only the flag and the button change and the grid keeps its current
        /// rows.
        /// </summary>
        private void ChangeAccountsFilterState(bool reloadAccounts)
        {
            accountsFilter = !accountsFilter;
            accountsFilterStrBtn.Checked = accountsFilter;
            if (reloadAccounts)
                UpdateAccountsGrid();
        }

        /// <summary>
        /// Opens the request-on-account report for the selected bill, passing its id to the report
        /// form. With no bill selected, nothing happens.
        /// </summary>
        private void ReporttoolStripButton_Click(object sender, EventArgs e)
        {
            Account a = GetSelectedAccount();
            if (a == null)
                return;
            
            ReportHelper.CallReport(this.component, ReportTypes.RequestOnAccount,
                new RequestOnAccountReportForm(this.component, a.Id), string.Empty, true);
        }

   
        /// <summary>
        /// Same shortcut scheme as the accounts grid: keys with modifiers are ignored, Home and End
        /// move the current row, and Insert, Delete and Enter add, remove and edit a payment.
        /// </summary>
        private void paymentGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control || e.Alt || e.Shift) return;

            switch (e.KeyValue)
            {
                    //If [Home] is Pressed, we select first row
                case (int)Keys.Home:
                    SetCurrentGridRow(paymentGrid, 0);
                    break;
                    //If [End] is Pressed we select last row
                case (int)Keys.End:
                    SetCurrentGridRow(paymentGrid, paymentGrid.Rows.Count);
                    break;
                case (int)Keys.Insert:
                    addPaymentBtn_Click(null, null);
                    break;
                case (int)Keys.Delete:
                    removePaymentBtn_Click(null, null);
                    break;
                case (int)Keys.Enter:
                    changePaymentBtn_Click(null, null);
                    break;
            }
        }

        private void paymentGrid_SelectionChanged(object sender, EventArgs e)
        {
            UpdatePaymentsGridSelection();
        }

        private void paymentGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            changePaymentBtn_Click(null, null);
        }

        /// <summary>
        /// Edit and delete of a payment need a selected row. Adding a payment depends on the
        /// accounts grid, not this one.
        /// </summary>
        private void UpdatePaymentsGridSelection()
        {
            bool selected = paymentGrid.SelectedRows.Count > 0;

            this.changePaymentStrBtn.Enabled = selected;
            this.removePaymentStrBtn.Enabled = selected;            
        }       
       
        /// <summary>
        /// Rebuilds the payments grid. When filtered, the payments are limited to the selected
        /// account, and a null id is passed when no account is selected.
        /// </summary>
        private void UpdatePaymentsGrid()
        {
            int? currentAccountId = null;
            if (paymentsFilter)
            {
                Account currentAccount = GetSelectedAccount();
                if (currentAccount != null)
                    currentAccountId = currentAccount.Id;
                else
                    currentAccountId = null;
               
            }

            // The selected row position is read before rebinding and restored afterwards with
            // SelectRow. Selection is therefore kept by index, not by payment, and can land on a
            // different payment if rows move.
            int selectedID = paymentGrid.GetFirstSelectedRowIndex();

            DataTable payments = null;
            if (paymentsFilter)
            {                
                payments = component.DataAccessor.CreatePaymentsTableView(currentAccountId);
            }
            else
            {               
                payments = component.DataAccessor.CreatePaymentsTableView();
            }

            //Приходится делать фильтрацию по Клиентам,т.к. в payments нету поля клиента.
            if (!component.CheckPermission(RIGHTS.CONTROLL_USERS, isInform: true))
                FilterPaymentsAccountsByUser(payments, "mediaplan_id");

            bindingSourcePayments.DataSource = payments;
           
            paymentGrid.SelectRow(selectedID);
           
            UpdatePaymentsGridSelection();            
        }

        /// <summary>
        /// Removes rows of table whose media plan has a list of owners that does not include the
        /// current user. Example with owners {7: [3, 5]}: for user 4, rows of plan 7 are removed.
        /// For user 5 they are kept. Rows of plan 9, which has no entry, are always kept. Rows with
        /// a null media plan id are always kept.
        /// </summary>
        private void FilterPaymentsAccountsByUser(DataTable table, string mediaplan_column_name)
        {

            var mediaplansOwners = component.dataAccessor.GetOwnersForMediaplans();
            var currentUser = GetCurrentUser();

            //Для обхода по grid нужен индекс
            for (int i = table.Rows.Count - 1; i >= 0; i--)
            {
                var row = table.Rows[i];
                //item может быть <<null>> если пользователю <<всем>> не доступен какой-то ресурс в связи с чем row запрошенный с сервера становится <<null>>
                if (!row.IsNull(mediaplan_column_name))
                {
                    int mediaplanId = (int)row[mediaplan_column_name];
                    MediaPlanner.ObjectModel.User[] users;
                    if (mediaplansOwners.TryGetValue(mediaplanId, out users))
                    {
                        // All is true for an empty owner array, so a plan listed with no owners is
                        // hidden from every user this filter runs for.
                        if (users.All(c => c.Id != currentUser.Id))
                            //Запись users.All(c => c.Id != currentUser.Id) означает, что пользователь, просматривающий план медиаразмещения, не является ответственным для данного плана медиаразмещения
                            table.Rows.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the payment for the first selected row, loaded fresh by id. Unlike
        /// GetSelectedAccount, the id cell is cast straight to int with no check for an empty
        /// value.
        /// </summary>
        private Payment GetSelectedPayment()
        {
            if (paymentGrid.SelectedRows.Count < 1)
                return null;

            int id = (int)paymentGrid.SelectedRows[0].Cells[paymentIdColumn.Name].Value;

            return component.DataAccessor.GetPayment(id);
        }

        /// <summary>
        /// Flips paymentsFilter and the Checked state of its toolbar button. The grid is reloaded
        /// only when reloadPayments is true.
        /// </summary>
        private void ChangePaymentsFilterState(bool reloadPayments)
        {
            paymentsFilter = !paymentsFilter;
            paymentFilterStrToolStripBtn.Checked = paymentsFilter ;
            if (reloadPayments)
                UpdatePaymentsGrid();
        }


        /// <summary>
        /// Id of the first selected contractor row, or null when nothing is selected. It is read
        /// from covenanteeIdColumn without going to the database.
        /// </summary>
        private int? GetSelectedCovenanteeId()
        {
            if (this.covenanteesGrid.SelectedRows.Count < 1)
                return null;

            int id = (int)this.covenanteesGrid.SelectedRows[0].Cells[this.covenanteeIdColumn.Name].Value;
            return id;
        }


        /// <summary>
        /// Same lookup as GetSelectedCovenanteeId, but it returns the full contractor loaded from
        /// DataAccessor.
        /// </summary>
        private Covenantee GetSelectedCovenantee()
        {
            if (this.covenanteesGrid.SelectedRows.Count < 1)
                return null;

            int id = (int)this.covenanteesGrid.SelectedRows[0].Cells[this.covenanteeIdColumn.Name].Value;

            return this.component.DataAccessor.GetCovenantee(id);
        }

        /// <summary>
        /// Linear search for the row index of a contractor id. It compares the first cell of each
        /// row, not the named id column, and returns -1 when no row matches.
        /// </summary>
        private int GetCovenanteeGridItemById(int covId)
        {
            for (int i = 0; i < this.covenanteesGrid.Rows.Count; i++)
            {
                int id = (int)this.covenanteesGrid.Rows[i].Cells[0].Value;
                if (id == covId)
                    return i;
            }

            return -1;
        }
    }
}
