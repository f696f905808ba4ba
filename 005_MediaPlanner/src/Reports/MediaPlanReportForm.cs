/*
 * Collects media-plan report parameters in a modal dialog and turns the plan's grid into the XML
 * tables and field values a report template requests. The constructors set up a Tariffication and
 * bind the chosen plan, detaching combo handlers while filling the existing-plan lists so setup
 * triggers no reloads. UpdateCurrentMediaPlan is the shared resync point: it rebuilds or reuses
 * the MediaGridView for the plan's dates and points the Tariffication at the same plan and view.
 * GetTable stretches the plan to the picker dates, walks the grid month by month, then restores an
 * existing plan's stored dates; GetValue answers single template fields. Checkbox choices persist
 * through the component's settings node.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Security;

using storm.controls.planningGrid;
using MediaPlanner.ObjectModel;
using MediaPlanner.Reports;

namespace MediaPlanner.Reports
{
    /// <summary>
    /// Dialog that serves both as the report's parameter source (IReportParams: field values, XML
    /// tables, the modal dialog) and as the IMediaPlanEditor handed to MediaGridView, which gets
    /// block costs from it through the shared Tariffication. The IMediaPlanEditor setters let a
    /// host push phonograms, a grid view, discounts, period, version and title into it; SetVersion
    /// needs a grid view to exist, because its handler uses one.
    /// </summary>
    public class MediaPlanReportForm : Form, IReportParams, IMediaPlanEditor
    {
        /// <summary>
        /// Win32 call that returns the current user's default locale identifier (LCID) as an
        /// integer.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetUserDefaultLCID();

        /// <summary>
        /// Kind of plan being reported: the second constructor picks NewPlan when the passed plan's
        /// Id is -1 and OldPlan otherwise. OldPlan loads covenantees and plans from DataAccessor
        /// and makes GetValue read the combo selections; NewPlan shows only the plan's own
        /// covenantee, reads CurrentMediaPlan directly and skips date restoration after GetTable.
        /// </summary>
        public enum MediaPlanType
        {
            NewPlan,
            OldPlan
        };

        private IContainer components;
        private GroupBox groupBox1;
        private DateTimePicker endDatePicker;
        private Label label1;
        private Label label2;
        private DateTimePicker beginDatePicker;
        private GroupBox covenanteeGroupBox;
        private ComboBox covenanteeComboBox;
        private Label covenanteeNameLabel;
        private GroupBox mediaPlanGroupBox;
        private ComboBox mediaPlanComboBox;
        private Label mediaPlanLabel;
        private Button acceptButton;
        /// <summary>
        /// Version choice: index 0 gives the range Request..Request, index 1 Release..Release and
        /// index 2 Request..Release, as mapped in every SetVersionRange call; the raw index is also
        /// passed on as the version number to DataAccessor and the phonogram counts, and compared
        /// with each reference's Version.
        /// </summary>
        private ComboBox showVersions;
        private Label label4;
        private CheckBox addDiscountsCheckBox;
        private CheckBox addRollInfoCheckBox;
        private Button cancelBtn;
        /// <summary>
        /// Shows the wrong-order period error next to endDatePicker when Accept is pressed.
        /// </summary>
        private ErrorProvider eP;
        /// <summary>
        /// When checked, GetTable leaves out day columns that hold no trailers in any grid row (see
        /// RowSetIsEmpty); UpdateWindowParams and SetUnloadAppType can disable and clear it.
        /// </summary>
        private CheckBox viewEmptyRows;
        /// <summary>
        /// When checked, GetTable leaves out grid rows with no trailers in the current month slice,
        /// and the fullgrid pass skips rows holding no phonogram of this plan in the selected
        /// version within the period.
        /// </summary>
        private CheckBox viewEmptyCells;
        /// <summary>
        /// Lists each ReportApplication's ApplicationName; SetUnloadAppType selects the one for the
        /// current template, and SaveSettings compares the selection with the excel type's name.
        /// </summary>
        private ComboBox UnloadListTypes;
        private Label outputLabel;
        private GroupBox groupBox2;
        /// <summary>
        /// Filled by FillSchedulesList from the plan's schedules; its selection is read through the
        /// Schedule property.
        /// </summary>
        private ComboBox schedulesComboBox;
        private Label label3;

        /// <summary>
        /// Путь, куда сохранять отчеты.
        /// </summary>
        public string PathToSaveReports { get; set; }
        /// <summary>
        /// Currently selected schedule, or null while the combo has no selection, as during
        /// construction before FillSchedulesList has run. Several GetTable and counting paths read
        /// Schedule.Id and so need a selection.
        /// </summary>
        public Schedule Schedule { get { return (Schedule)this.schedulesComboBox.SelectedItem; } }

        /// <summary>
        /// Orders base costs by Hour ascending; GetTable sorts each show type's costs with it so
        /// the first entry has the lowest hour and supplies the tariff type shown.
        /// </summary>
        static Comparison<BaseCost> my = delegate(BaseCost baseCost1, BaseCost baseCost2)
        {
            return baseCost1.Hour.CompareTo(baseCost2.Hour);
        };

        /// <summary>
        /// Stays OldPlan when only the single-argument constructor is used.
        /// </summary>
        private MediaPlanType CurrentMediaPlanType = MediaPlanType.OldPlan;
        private MediaPlannerControl CurrentComponent = null;
        private MediaPlan CurrentMediaPlan = null;
        private Tariffication CurrentTariffication = null;
        private MediaGridView CurrentMediaGridView = null;
        /// <summary>
        /// When false, picking another plan only refreshes and locks the schedule list; when true,
        /// the picked plan becomes CurrentMediaPlan through UpdateCurrentMediaPlan.
        /// </summary>
        private bool IsAllowToChangePlan = false;
        /// <summary>
        /// Phonograms pushed by SetPhonograms; while null, the roll-info table iterates
        /// plan.Phonograms instead.
        /// </summary>
        private IList<Phonogram> Phonograms = null;
        private CultureInfo localCulture = null;
        /// <summary>
        /// Set from the template's show_only_month field; when true, the load and date-change
        /// handlers keep both pickers inside one calendar month.
        /// </summary>
        private bool ShowOneMonthOnly = false;
        /// <summary>
        /// Plan dates captured by the second constructor before GetTable overwrites them with the
        /// picker range; RestoreMediaPlanDateTime writes them back.
        /// </summary>
        private DateTime TempBeginDate;
        private DateTime TempEndDate;
        /// <summary>
        /// Settings keys are built as SettingsPath, a backslash and one SettingsThing entry, e.g.
        /// MediaPlanReportForm\AddDiscount. Index 0 maps to discounts, 1 to roll info, 2 to empty
        /// cells and 3 to empty rows in both LoadSettings and SaveSettings.
        /// </summary>
        private string SettingsPath = "MediaPlanReportForm";
        private string[] SettingsThing = new string[] { "AddDiscount", "AddRollInfo", "ViewEmptyCells", "ViewEmptyRows" };
        /// <summary>
        /// Position attributes for the selected schedule, plan and version, loaded by the first
        /// GetValue call that finds this null with a plan selected, then reused by later calls to
        /// count released and not released positions.
        /// </summary>
        private List<PositionAttribute> positions;
        /// <summary>
        /// Filled by OnDialogLoad only in one-month mode; otherwise it stays empty and
        /// GetScheduleUserName falls back to the schedule's own name.
        /// </summary>
        private List<Schedule> AllSchedulesList = new List<Schedule>();

        #region Constructors and other initialize
        /// <summary>
        /// Builds the controls first, since everything below writes to them. The Tariffication
        /// created here is shared with the grid view and is repointed by UpdateCurrentMediaPlan and
        /// SetMediaGrid. No plan is bound yet, so CurrentMediaPlan and CurrentMediaGridView stay
        /// null until the second constructor or the setters run.
        /// </summary>
        public MediaPlanReportForm(MediaPlannerControl component)
        {
            InitializeComponent();

            CurrentComponent = component;
            CurrentTariffication = new Tariffication(component);
            // Discounts are included in tariffication from the start; which discounts apply is set
            // later via SetDiscounts or UpdateCurrentMediaPlan.
            CurrentTariffication.UseDiscounts = true;

            // Name is shown and Id is the value member for both lists, so bound Covenantee and
            // MediaPlan objects need those properties.
            covenanteeComboBox.DisplayMember = "Name";
            covenanteeComboBox.ValueMember = "Id";
            mediaPlanComboBox.DisplayMember = "Name";
            mediaPlanComboBox.ValueMember = "Id";

            // One entry per report application, by name; SetUnloadAppType later selects among
            // these strings.
            foreach (ReportApplication app in Applications.GetApplications())
                UnloadListTypes.Items.Add(app.ApplicationName);

            // Must run before any call reads showVersions.SelectedIndex, which
            // UpdateCurrentMediaPlan does in the second constructor; it leaves index 0 selected.
            FillLocaleVersions();
            // Stored checkbox states override the designer defaults; keys that are missing leave a
            // box as it is.
            LoadSettings();

            if (localCulture == null)
            {
                // Falls back to the user's locale. localCulture formats the money columns with "F".
                localCulture = CultureInfo.CurrentCulture;
            }
        }

        /// <summary>
        /// Binds a given plan to the dialog; allowToChangePlan decides whether the covenantee and
        /// plan lists can be used.
        /// </summary>
        public MediaPlanReportForm(MediaPlannerControl component, MediaPlan mediaPlan, bool allowToChangePlan)
            : this(component)
        {
            // A plan Id of -1 selects NewPlan; this flag steers every later branch of the form.
            CurrentMediaPlanType = mediaPlan.Id == -1 ? MediaPlanType.NewPlan : MediaPlanType.OldPlan;
            IsAllowToChangePlan = allowToChangePlan;
            // Запомним, что пользователь выбирал реальный интервал плана
            TempBeginDate = mediaPlan.BeginDate;
            TempEndDate = mediaPlan.EndDate;
            // Runs while the schedule combo is still empty, so Schedule is null and the plan keeps
            // its own schedule; the first grid view is built here for the plan's dates.
            UpdateCurrentMediaPlan(mediaPlan);

            // The lists are filled either way; disabling only stops the user from picking another
            // covenantee or plan.
            covenanteeComboBox.Enabled = allowToChangePlan;
            mediaPlanComboBox.Enabled = allowToChangePlan;

            if (CurrentMediaPlanType == MediaPlanType.OldPlan)
            {
                // Existing plan: the covenantee list holds every covenantee returned by
                // DataAccessor so the plan's own one can be selected.
                List<Covenantee> clist = CurrentComponent.DataAccessor.GetCovenantees();

                // чтобы не делать из-за этого запросы к БД
                this.covenanteeComboBox.SelectedIndexChanged -= new EventHandler(covenanteeComboBox_SelectedIndexChanged);

                this.covenanteeComboBox.DataSource = clist;
                this.covenanteeComboBox.SelectedItem = CurrentMediaPlan.Covenantee;

                // Reattached only after the selection is set, so later user changes still reload
                // the plan list.
                this.covenanteeComboBox.SelectedIndexChanged += new EventHandler(covenanteeComboBox_SelectedIndexChanged);

                // чтобы не делать из-за этого запросы к БД
                this.mediaPlanComboBox.SelectedIndexChanged -= new EventHandler(mediaPlanComboBox_SelectedIndexChanged);

                // Plans of the plan's covenantee; the plan handler is detached while binding and
                // selecting, so no UpdateCurrentMediaPlan or schedule refill runs from here.
                List<MediaPlan> mplist = CurrentComponent.DataAccessor.GetMediaPlans(CurrentMediaPlan.Covenantee);
                this.mediaPlanComboBox.DataSource = mplist;

                // Looks up the loaded list's copy of the current plan by Id; that copy, not the
                // passed object, supplies the schedule list.
                MediaPlan mp = mplist.Find(delegate(MediaPlan mp2) { return mp2.Id == CurrentMediaPlan.Id; });
                this.mediaPlanComboBox.SelectedItem = mediaPlan;
                this.mediaPlanComboBox.SelectedIndexChanged += new EventHandler(mediaPlanComboBox_SelectedIndexChanged);
                // Fills the schedule combo and selects its first entry; the schedule handler wired
                // by the designer has an empty body, so no further refresh follows.
                FillSchedulesList(mp);
            }
            else if (CurrentMediaPlanType == MediaPlanType.NewPlan)
            {
                // New plan: only its covenantee is added, through Items rather than a data source,
                // and no covenantee list is queried.
                this.covenanteeComboBox.Items.Add(CurrentMediaPlan.Covenantee);
                // The handler is still attached, so this selection runs
                // covenanteeComboBox_SelectedIndexChanged: if the new plan is not in the loaded
                // list and the plan combo has no data source, the plan itself is added and
                // selected, which in turn fills the schedule list through
                // mediaPlanComboBox_SelectedIndexChanged.
                this.covenanteeComboBox.SelectedItem = CurrentMediaPlan.Covenantee;
            }
        }

        /// <summary>
        /// Этот метод загружает сохраненные в настройках значения.
        /// </summary>
        private void LoadSettings()
        {
            // Reads four flags under SettingsPath; SaveSettings stores them as 1 or 0, and
            // Convert.ToBoolean turns a nonzero value into true. With no settings node the
            // designer defaults remain.
            ExternalSettings settings = CurrentComponent.SettingsNode;

            if (settings != null)
            {
                // Записать значения в контролы, соответствующие видам отчетов.
                object value;

                value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, SettingsThing[0]));
                if (value != null) addDiscountsCheckBox.Checked = Convert.ToBoolean(value);

                value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, SettingsThing[1]));
                if (value != null) addRollInfoCheckBox.Checked = Convert.ToBoolean(value); 

                value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, SettingsThing[2]));
                if (value != null) viewEmptyCells.Checked = Convert.ToBoolean(value); 

                value = settings.GetValue(string.Format("{0}\\{1}", SettingsPath, SettingsThing[3]));
                if (value != null) viewEmptyRows.Checked = Convert.ToBoolean(value); 
            }
        }

        /// <summary>
        /// Сохраняем настройки.
        /// </summary>
        private void SaveSettings()
        {
            // Writes the checkbox flags as integers 1 or 0 under the same keys LoadSettings reads;
            // nothing is stored when the component has no settings node.
            ExternalSettings settings = CurrentComponent.SettingsNode;
            if (settings == null) { return; }

            settings.SetValue(string.Format("{0}\\{1}", SettingsPath, SettingsThing[0]), Convert.ToInt32(addDiscountsCheckBox.Checked));
            settings.SetValue(string.Format("{0}\\{1}", SettingsPath, SettingsThing[1]), Convert.ToInt32(addRollInfoCheckBox.Checked));

            // The two hide-empty flags are stored only when the chosen output is not excel,
            // because SetUnloadAppType forces both off for that output and saving them would
            // replace the stored choice with false.
            if ((string)UnloadListTypes.SelectedItem != ApplicationTypes.excel.ToString())
            {
                settings.SetValue(string.Format("{0}\\{1}", SettingsPath, SettingsThing[2]), Convert.ToInt32(viewEmptyCells.Checked));
                settings.SetValue(string.Format("{0}\\{1}", SettingsPath, SettingsThing[3]), Convert.ToInt32(viewEmptyRows.Checked));
            }
            
        }

        /// <summary>
        /// Resyncs the form with newPlan. planIsNotChanged is true only when a plan was already
        /// current and has the same Id, so the first call and any switch to another plan count as
        /// changed.
        /// </summary>
        private void UpdateCurrentMediaPlan(MediaPlan newPlan)
        {
            bool planIsNotChanged = CurrentMediaPlan != null && CurrentMediaPlan.Id == newPlan.Id;
            CurrentMediaPlan = newPlan;

            // A selected schedule overrides the plan's own schedule; during construction nothing
            // is selected and the plan keeps its schedule.
            if (Schedule != null)
            {
                CurrentMediaPlan.Schedule = Schedule;
            }

            MediaGrid grid = CurrentComponent.GetMediaGrid(CurrentMediaPlan.Network);

            // A new view is built when none exists, the plan changed, or the plan's dates no
            // longer match the view's Begin and End. Example: GetTable moves the same plan's
            // BeginDate to the picker date, so the view is rebuilt to start there; restoring the
            // dates rebuilds it again.
            if (CurrentMediaGridView == null || !planIsNotChanged || (CurrentMediaGridView != null && (CurrentMediaGridView.Begin != CurrentMediaPlan.BeginDate || CurrentMediaGridView.End != CurrentMediaPlan.EndDate)))
            {
                CurrentMediaGridView = new MediaGridView(grid, CurrentMediaPlan, this, CurrentMediaPlan.BeginDate, CurrentMediaPlan.EndDate, false);
            }

            CurrentMediaGridView.MediaGridViewType = MediaGridView.MediaGridType.MediaplanGrid;
            // Index 1 makes Release current; index 0 and the combined index 2 both make Request
            // current.
            CurrentMediaGridView.CurrentVersion = (showVersions.SelectedIndex == 1) ? (int)MediaGridView.Version.Release : (int)MediaGridView.Version.Request;
            // устанавливаем нужный интервал для отображения роликов
            CurrentMediaGridView.SetVersionRange((showVersions.SelectedIndex == 1) ? (int)MediaGridView.Version.Release : (int)MediaGridView.Version.Request,
                                                 (showVersions.SelectedIndex == 0) ? (int)MediaGridView.Version.Request : (int)MediaGridView.Version.Release);

            // The Tariffication must follow the same plan and view, since GetBlockCost and the
            // bonus count go through it.
            CurrentTariffication.MediaPlan = CurrentMediaPlan;
            CurrentTariffication.MediaGridView = CurrentMediaGridView;
            CurrentTariffication.Discounts = CurrentMediaPlan.UsedDiscounts;
            CurrentTariffication.SetupTariffScale(CurrentMediaPlan.TariffScale);

            // Used discounts are recalculated only when the plan changed; a refresh of the same
            // plan keeps the discounts already on it.
            if (planIsNotChanged == false)
            {
                CurrentMediaPlan.UsedDiscounts = CurrentTariffication.GetUsedDiscounts(CurrentMediaPlan);
            }

            // Setting the pickers raises the period handlers, which in one-month mode can move the
            // other picker to stay within one month.
            beginDatePicker.Value = CurrentMediaPlan.BeginDate;
            endDatePicker.Value = CurrentMediaPlan.EndDate;
        }

        private void FillLocaleVersions()
        {
            // The handler is detached while the items are added and index 0 is chosen, because
            // CurrentMediaGridView is still null in the constructor and OnVersionChanged
            // dereferences it.
            showVersions.SelectedIndexChanged -= new EventHandler(this.OnVersionChanged);
            showVersions.Items.Add(Properties.Resources.Str_ManagerVersion);
            showVersions.Items.Add(Properties.Resources.Str_TrafficManagerVersion);
            showVersions.Items.Add(Properties.Resources.Str_BothVersion);

            showVersions.SelectedIndex = 0;
            showVersions.SelectedIndexChanged += new EventHandler(this.OnVersionChanged);
        }

        #endregion // Constructors

        #region IReportParams Members

        /// <summary>
        /// Returns false for every report.
        /// </summary>
        public bool IsDevided { get { return false; } }

        /// <summary>
        /// Обновляет поля формы параметров, в зависимости от текущего отчета.
        /// </summary>
        public void UpdateWindowParams(Report report)
        {
            // Reads the template's tractt:field variables and enables option controls from them: a
            // value of "1" enables a box, anything else disables and unchecks it. Fields absent
            // from the template leave controls unchanged, and unknown keys are ignored.
            XmlDocument template = report.XSLTTemplate;

            System.Collections.Generic.Dictionary<string, string> dict = new Dictionary<string, string>();
            ReportHelper.GetVars(template.ChildNodes, "tractt:field", ref dict);

            foreach (KeyValuePair<string, string> pair in dict)
            {
                switch (pair.Key)
                {
                    case "can_hide_strings":
                        // can_hide_strings governs viewEmptyCells, while can_hide_columns below
                        // governs viewEmptyRows.
                        viewEmptyCells.Enabled = (pair.Value == "1");
                        if (viewEmptyCells.Enabled == false)
                        {
                            viewEmptyCells.Checked = false;
                        }
                        break;

                    case "can_hide_columns":
                        viewEmptyRows.Enabled = (pair.Value == "1");
                        if (viewEmptyRows.Enabled == false)
                        {
                            viewEmptyRows.Checked = false;
                        }
                        break;

                    case "show_discounts":
                        addDiscountsCheckBox.Enabled = (pair.Value == "1");
                        if (addDiscountsCheckBox.Enabled == false)
                        {
                            addDiscountsCheckBox.Checked = false;
                        }
                        break;

                    case "show_only_month":
                        // Only stores the flag; OnDialogLoad and the period handlers act on it
                        // later.
                        ShowOneMonthOnly = (pair.Value == "1");
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the string for one template field key, or null for an unknown key or when a
        /// guarded case finds nothing. OldPlan reads covenantee and plan from the combo boxes;
        /// NewPlan reads CurrentMediaPlan. Dates come from the pickers, formatted with
        /// ToShortDateString.
        /// </summary>
        public string GetValue(string key)
        {
            DateTime begin = this.beginDatePicker.Value;
            DateTime end = this.endDatePicker.Value;

            int totalReleased = 0;
            int totalNonReleased = 0;
            int total = 0;
            // Position totals are computed on every OldPlan call, whatever the key; in the NewPlan
            // branch they stay 0, so total-phonograms and the other total keys return "0".
            if (CurrentMediaPlanType == MediaPlanType.OldPlan)
            {
                Covenantee cov = (Covenantee)this.covenanteeComboBox.SelectedItem;
                MediaPlan plan = (MediaPlan)this.mediaPlanComboBox.SelectedItem;

                if (plan != null && positions == null)
                {
                    positions = CurrentComponent.DataAccessor.GetPositions(Schedule.Id, plan.Id, this.showVersions.SelectedIndex);
                }

                // Positions with Released null count in neither total. Example: Released values
                // true, true, false, null give totalReleased 2, totalNonReleased 1 and total 3.
                foreach (PositionAttribute position in positions)
                {
                    if (position.Released != null)
                    {
                        if (position.Released.Value)
                        {
                            totalReleased++;
                        }
                        else
                        {
                            totalNonReleased++;
                        }
                    }
                }

                total = totalReleased + totalNonReleased;

                switch (key)
                {
                    case "brand":
                        if (Schedule != null)
                        {
                            return Schedule.Name;
                        }
                        break;
                    case "manager":
                        if (plan != null)
                        {
                            return cov.ResponsibleManager.FullName;
                        }
                        break;

                    case "order-num":
                        if (plan != null)
                        {
                            // SecurityElement.Escape replaces the XML special characters in the
                            // name, since the value is placed into XML.
                            return SecurityElement.Escape(plan.Name);
                        }
                        break;

                    case "covenantee":
                        if (cov != null)
                        {
                            return cov.Name;
                        }
                        break;

                    // Falls back to the first organization DataAccessor lists for the covenantee
                    // when the plan has none; returns null if that list is empty or null.
                    case "payer":
                        if (plan != null && plan.Organization != null)
                        {
                            return plan.Organization.Name;
                        }
                        else
                        {
                            List<Organization> orgs = CurrentComponent.DataAccessor.GetOrganizations(cov);
                            if (orgs != null && orgs.Count > 0)
                            {
                                return orgs[0].Name;
                            }
                        }
                        break;

                    case "from-date":
                        return begin.ToShortDateString();

                    case "to-date":
                        return end.ToShortDateString();

                    case "released-count":
                        // The end argument is midnight after the end date, e.g. an end date on the
                        // 5th passes the 6th at 00:00; the version argument is the showVersions
                        // index, while sum-released-count below passes 1.
                        int released = MediaGridView.GetPhonogramsCount(plan, CurrentComponent, begin.Date, end.Date.AddDays(1), showVersions.SelectedIndex);
                        return released.ToString();
                        
                    case "sum-released-count":
                        int sumreleased = MediaGridView.GetPhonogramsCount(plan, CurrentComponent, begin.Date, end.Date.AddDays(1), 1);
                        return sumreleased.ToString();

                    case "bonus-count":
                        // CountReleasedOnly is switched on just for this call and back off
                        // afterwards, so other Tariffication users see it off.
                        CurrentTariffication.CountReleasedOnly = true;
                        int bonus = CurrentTariffication.GetBonusCount();
                        CurrentTariffication.CountReleasedOnly = false;
                        return bonus.ToString();

                    case "image-path":
                        return GetImagePath();

                    case "schedule":
                        if (Schedule != null)
                        {
                            return Schedule.Name;
                        }
                        return string.Empty;

                    case "network":
                        if (plan != null)
                        {
                            return SecurityElement.Escape(plan.Network.Name);
                        }
                        return string.Empty;

                    case "schedule_user_name":
                        if (Schedule != null)
                        {
                            return Schedule.UserName;
                        }
                        return string.Empty;

                    case "media-plan":
                        if (plan != null)
                        {
                            return SecurityElement.Escape(plan.Name);
                        }
                        return string.Empty;

                    case "total-phonograms":
                        return total.ToString();

                    case "total-released":
                        return totalReleased.ToString();

                    case "total-not-released":
                        return totalNonReleased.ToString();

                    case "releases-cost":
                        // A null ReleasedCost counts as 0; "N2" uses group separators and two
                        // decimals in the current culture, e.g. 1234.5 becomes 1,234.50 under
                        // en-US, unlike the "F" format used for the table money.
                        decimal rlscost = plan.ReleasedCost.GetValueOrDefault();
                        return rlscost.ToString("N2");

                    // Echoes the option checkboxes back to the template as "1" or "0".
                    case "can_hide_strings":
                        return Convert.ToInt32(viewEmptyCells.Checked).ToString();

                    case "can_hide_columns":
                        return Convert.ToInt32(viewEmptyRows.Checked).ToString();

                    case "show_discounts":
                        return Convert.ToInt32(addDiscountsCheckBox.Checked).ToString();

                    case "description":
                        if (plan != null)
                            return plan.Description;
                        else
                            return "";

                    case "show_only_month":
                        return Convert.ToInt32(ShowOneMonthOnly).ToString();
                }
            }
            else
            {
                // New plan: the same keys as above, but every value comes from CurrentMediaPlan
                // instead of the combo boxes.
                switch (key)
                {
                    case "brand":
                        if (Schedule != null)
                        {
                            return Schedule.Name;
                        }
                        break;
                    case "manager":
                        if (CurrentMediaPlan != null && CurrentMediaPlan.Schedule != null)
                        {
                            return CurrentMediaPlan.Covenantee.ResponsibleManager.FullName;
                        }
                        break;

                    case "order-num":
                        if (CurrentMediaPlan != null)
                        {
                            return SecurityElement.Escape(CurrentMediaPlan.Name);
                        }
                        break;

                    case "covenantee":
                        if (CurrentMediaPlan != null && CurrentMediaPlan.Covenantee != null)
                        {
                            return CurrentMediaPlan.Covenantee.Name;
                        }
                        break;

                    case "payer":
                        if (CurrentMediaPlan != null && CurrentMediaPlan.Organization != null)
                        {
                            return CurrentMediaPlan.Organization.Name;
                        }
                        else
                        {
                            List<Organization> orgs = CurrentComponent.DataAccessor.GetOrganizations(CurrentMediaPlan.Covenantee);
                            if (orgs != null && orgs.Count > 0)
                            {
                                return orgs[0].Name;
                            }
                        }
                        break;

                    case "from-date":
                        return begin.ToShortDateString();

                    case "to-date":
                        return end.ToShortDateString();

                    case "released-count":
                        int released = MediaGridView.GetPhonogramsCount(CurrentMediaPlan, CurrentComponent, begin.Date, end.Date.AddDays(1), showVersions.SelectedIndex);
                        return released.ToString();

                    case "sum-released-count":
                        int sumreleased = MediaGridView.GetPhonogramsCount(CurrentMediaPlan, CurrentComponent, begin.Date, end.Date.AddDays(1), 1);
                        return sumreleased.ToString();

                    case "bonus-count":
                        CurrentTariffication.CountReleasedOnly = true;
                        int bonus = CurrentTariffication.GetBonusCount();
                        CurrentTariffication.CountReleasedOnly = false;
                        return bonus.ToString();

                    case "image-path":
                        return GetImagePath();

                    case "schedule":
                        if (Schedule != null)
                        {
                            return Schedule.Name;
                        }
                        return string.Empty;

                    case "network":
                        if (CurrentMediaPlan != null)
                        {
                            return SecurityElement.Escape(CurrentMediaPlan.Network.Name);
                        }
                        return string.Empty;

                    case "schedule_user_name":
                        if (Schedule != null)
                        {
                            return Schedule.UserName;
                        }
                        return string.Empty;

                    case "media-plan":
                        if (CurrentMediaPlan != null)
                        {
                            return SecurityElement.Escape(CurrentMediaPlan.Name);
                        }
                        return string.Empty;

                    case "total-phonograms":
                        return total.ToString();

                    case "total-released":
                        return totalReleased.ToString();

                    case "total-not-released":
                        return totalNonReleased.ToString();

                    case "releases-cost":
                        decimal rlscost = CurrentMediaPlan.ReleasedCost.GetValueOrDefault();
                        return rlscost.ToString("N2");

                    case "can_hide_strings":
                        return Convert.ToInt32(viewEmptyCells.Checked).ToString();

                    case "can_hide_columns":
                        return Convert.ToInt32(viewEmptyRows.Checked).ToString();

                    case "show_discounts":
                        return Convert.ToInt32(addDiscountsCheckBox.Checked).ToString();

                    case "description":
                        if (CurrentMediaPlan!=null)
                            return CurrentMediaPlan.Description;
                        else
                            return "";

                    case "show_only_month":
                        return Convert.ToInt32(ShowOneMonthOnly).ToString();

                    default:
                        break;
                }
            }
            // Reached through a break or an unmatched key.
            return null;
        }

        public string ReportName
        {
            // Name built from the dialog title, covenantee name and plan name joined by
            // underscores, e.g. Title_Covenantee_Plan.
            get { return string.Format("{0}_{1}_{2}",Text, CurrentMediaPlan.Covenantee.Name, CurrentMediaPlan.Name); }
        }

        #region Дополнительные функции

        /// <summary>
        /// Returns the folder holding the executing assembly; on an exception it writes the message
        /// to debug output and returns an empty string.
        /// </summary>
        private string GetImagePath()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            if (assembly != null)
            {
                try
                {
                    string path = assembly.Location;
                    return System.IO.Path.GetDirectoryName(path);
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Creates an element with a single attribute, not yet attached anywhere; e.g. ("month",
        /// "value", "3") yields &lt;month value="3"/&gt; for the caller to append.
        /// </summary>
        private XmlNode CreateAttributedElement(XmlDocument doc, string sElemName, string sAttrName, string sAttrValue)
        {
            XmlNode elem = doc.CreateNode(XmlNodeType.Element, sElemName, string.Empty);
            XmlAttribute attr = doc.CreateAttribute(sAttrName);
            attr.Value = sAttrValue;

            elem.Attributes.Append(attr);
            return elem;
        }

        /// <summary>
        /// Tells whether grid column iColumn holds no trailers in any row. A null Rows list returns
        /// false, so the column is kept; the scan stops early once the row or column index passes
        /// the view's counts. GetTable uses it with viewEmptyRows to drop day columns.
        /// </summary>
        private bool RowSetIsEmpty(MediaGridView mediaPlanEditor, int iColumn)
        {
            IList<MediaPlanRow> rows = mediaPlanEditor.Rows;

            if (rows == null) return false;
            for (int i = 0; i != rows.Count; ++i)
            {
                if (mediaPlanEditor.RowsCount <= i || mediaPlanEditor.ColumnsCount <= iColumn) break;
                MediaBlockInfo block = mediaPlanEditor.GetMediaBlock(i, iColumn);

                if (block != null)
                {
                    IList<TrailerInfo> trailers = block.Trailers;

                    if (trailers != null && trailers.Count > 0) return false;
                }
            }

            return true;
        }

        /// <param name="iDays">количество столбцов для одного месяца</param>
        private bool CellsSetIsEmpty(MediaGridView mediaPlanEditor, int iRow, int iDays, int iBeginCell)
        {
            // Tells whether row iRow holds no trailers in columns iBeginCell through iBeginCell +
            // iDays - 1. Example: iBeginCell 29 and iDays 2 check columns 29 and 30. A null row
            // list or out-of-range row returns false so the row is kept; iDays 0 checks nothing
            // and returns true.
            IList<MediaPlanRow> rows = mediaPlanEditor.Rows;

            if (rows == null) return false;
            if ((rows.Count == 0) || (rows.Count <= iRow)) return false;

            // движемся по столбцам. + iBeginCell потому что поднекоторым параметрам часть ячеек рисовать нельзя
            for (int i = iDays + iBeginCell, j = iBeginCell; i != j; ++j)
            {
                if (mediaPlanEditor.RowsCount <= iRow || mediaPlanEditor.ColumnsCount <= j) break;
                MediaBlockInfo block = mediaPlanEditor.GetMediaBlock(iRow, j);

                if (block != null)
                {
                    IList<TrailerInfo> trailers = block.Trailers;

                    if (trailers != null && trailers.Count > 0) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Получить количество дней в месяце для печати отчета.
        /// </summary>
        private int GetAllowDays(DateTime beginDate, DateTime endDate)
        {
            // Counts days from beginDate to the earlier of endDate and the last day of beginDate's
            // month, inclusive. Same month, days 3 to 10: 8. Begin on day 30 of a 31-day month
            // with end in a later month: day becomes the 31st, not after endDate, so 31 - 30 + 1 =
            // 2. endDate.Day is returned only when that last day falls after an endDate in another
            // month, i.e. when end precedes begin.
            int allowDays = 0;

            if (beginDate.Year == endDate.Year && beginDate.Month == endDate.Month)
            {
                allowDays = (endDate.Day - beginDate.Day) + 1;
            }
            else
            {
                int days = DateTime.DaysInMonth(beginDate.Year, beginDate.Month);
                DateTime day = beginDate.AddDays(days - beginDate.Day);
                allowDays = ((day <= endDate) ? (days - beginDate.Day) + 1 : endDate.Day);
            }

            return allowDays;
        }

        #endregion Private functions

        /// <summary>
        /// Builds the report XML for the picker period and returns it under an empty-string key. It
        /// writes the picker dates into the plan and resyncs, so the view is rebuilt for that range
        /// and the loops address its columns from 0 at the begin date. Tables follow in order: the
        /// monthly grid, aircertif and fullgrid, inforoll (attached only with roll info), then
        /// Discounts and discounts-grid (only with discounts).
        /// </summary>
        public Dictionary<string, XmlDocument> GetTable()
        {
            XmlDocument doc = null;
            DateTime beginDate = this.beginDatePicker.Value;
            DateTime endDate = this.endDatePicker.Value;

            Covenantee cov = (Covenantee)this.covenanteeComboBox.SelectedItem;
            // With no covenantee selected, the plan's own covenantee is used for the aircertif
            // rows.
            if (cov == null) cov = CurrentMediaPlan.Covenantee;
            
            MediaPlan plan = CurrentMediaPlan;

            if (plan == null) return null;

            // The picker range replaces the plan's dates until RestoreMediaPlanDateTime; for a new
            // plan the picker dates remain on it.
            if (beginDate != plan.BeginDate || endDate != plan.EndDate)
            {
                plan.BeginDate = beginDate;
                plan.EndDate = endDate;
            }

            // With changed dates this rebuilds the grid view for the picker range and refreshes
            // the Tariffication, which the row costs below read.
            this.UpdateCurrentMediaPlan(plan);

            #region Формирование xml-файла для отчета
            doc = new XmlDocument();

            // Root element, prefixed tractt in the report-template namespace; each table is a
            // tractt:report-data child, the first one, without a tableName, holding the monthly
            // grid.
            XmlElement tractDataElem = doc.CreateElement("tractt", "tract-data", "urn:www.tract.ru:solrovan2:report-template");

            doc.AppendChild(tractDataElem);

            // элемент таблицы
            XmlElement table = doc.CreateElement("tractt:report-data", string.Empty);
            tractDataElem.AppendChild(table);

            // Existing plans re-read the tariff scale and reapply the version range before the
            // grid is read.
            if (CurrentMediaPlanType == MediaPlanType.OldPlan)
            {
                CurrentTariffication.SetupTariffScale(plan.TariffScale);
                // устанавливаем нужный интервал для отображения роликов
                CurrentMediaGridView.SetVersionRange((showVersions.SelectedIndex == 1) ? (int)MediaGridView.Version.Release : (int)MediaGridView.Version.Request,
                                                     (showVersions.SelectedIndex == 0) ? (int)MediaGridView.Version.Request : (int)MediaGridView.Version.Release);
            }

            if (CurrentMediaGridView.CurrentVersion != showVersions.SelectedIndex)
            {
                CurrentMediaGridView.SetVersionRange((showVersions.SelectedIndex == 1) ? (int)MediaGridView.Version.Release : (int)MediaGridView.Version.Request,
                                                     (showVersions.SelectedIndex == 0) ? (int)MediaGridView.Version.Request : (int)MediaGridView.Version.Release);
            }

            // Inclusive day count of the picker range: the 30th of a 31-day month to the 5th of
            // the next is 6 days apart, giving 7; equal dates take the second branch and give 1.
            int number = (DateTime.Compare(endDatePicker.Value, beginDatePicker.Value) > 0) ?
                         (endDatePicker.Value - beginDatePicker.Value).Days + 1 : -(beginDatePicker.Value - endDatePicker.Value).Days + 1;

            int columns = (CurrentMediaGridView.ColumnsCount < number) ? CurrentMediaGridView.ColumnsCount : number;

            Decimal total = 0;

            DateTime time = beginDatePicker.Value;
            DateTime end = endDatePicker.Value;
            // Summed percentage from GetDiscount, applied to every row's one-second cost and total
            // below.
            decimal discount = GetDiscount();


            // Processes one month slice per pass: allowDays is the slice length and offset the
            // grid column of its first day. Example: begin on the 30th of a 31-day month and end
            // on the 2nd: first slice 2 days at offset 0, then the 1st to the 2nd, 2 days at
            // offset 2, after which time passes end.
            for (int offset = 0; time <= end;)
            {
                int allowDays = GetAllowDays(time, end);
                // GetAllowDays gives at least one day while time <= end; stopping at zero or less
                // keeps the loop from ever running without advancing.
                if (allowDays <= 0) break;

                // A new year element is made for every month slice, so two months of the same year
                // give two year elements, each holding one month.
                XmlNode year = CreateAttributedElement(doc, "year", "value", time.Year.ToString());
                XmlNode month = CreateAttributedElement(doc, "month", "value", time.Month.ToString());
                XmlNode header = doc.CreateNode(XmlNodeType.Element, "row", "urn:www.tract.ru:solrovan2:report-template");

                // Header row: the time label, one day column per slice day unless empty columns
                // are hidden, then the fixed summary columns; data rows skip the same days so
                // cells line up.
                header.AppendChild(ReportHelper.CreateColumn(doc, "time", Properties.Resources.Str_TimeDate));
                for (int i = 0; i != allowDays; ++i)
                {
                    if(viewEmptyRows.Checked == false || !RowSetIsEmpty(CurrentMediaGridView, (i+offset)))
                    header.AppendChild(ReportHelper.CreateColumn(doc, "day", time.AddDays(i).ToShortDateString()));
                }

                header.AppendChild(ReportHelper.CreateColumn(doc, "translation-count", Properties.Resources.Str_TranslationCount));
                header.AppendChild(ReportHelper.CreateColumn(doc, "durations", Properties.Resources.Str_TrailersDuration));
                header.AppendChild(ReportHelper.CreateColumn(doc, "translation-price", Properties.Resources.Str_TranslationPrice));
                header.AppendChild(ReportHelper.CreateColumn(doc, "total", Properties.Resources.Str_Total));
                header.AppendChild(ReportHelper.CreateColumn(doc, "nds", Properties.Resources.Str_VAT));
                header.AppendChild(ReportHelper.CreateColumn(doc, "total-with-nds", Properties.Resources.Str_TotalWithVAT));
                header.AppendChild(ReportHelper.CreateColumn(doc, "one-sec-cost", Properties.Resources.Str_OneSecondCost));
                header.AppendChild(ReportHelper.CreateColumn(doc, "discount-one-sec-cost", Properties.Resources.Str_DiscountSecondCost));
                header.AppendChild(ReportHelper.CreateColumn(doc, "discount-total", Properties.Resources.Str_DiscountTotal));

                month.AppendChild(header);

                // Each grid row becomes a data row unless empty rows are hidden and it has no
                // trailers in this slice.
                for (int row = 0; row != CurrentMediaGridView.Rows.Count; ++row)
                {
                    if (CurrentMediaGridView.RowsCount <= row) break;
                    if (viewEmptyCells.Checked == false || !CellsSetIsEmpty(CurrentMediaGridView, row, allowDays, offset))
                    {
                        XmlNode rowData = doc.CreateNode(XmlNodeType.Element, "row", "urn:www.tract.ru:solrovan2:report-template");
                        rowData.AppendChild(ReportHelper.CreateColumn(doc, "time", GetTimePeriod(row)));

                        // Per-row accumulators; scalecost ends up holding the base cost matched
                        // for the last phonogram that had one, and stays 0 if none matched.
                        decimal totalRow = 0;
                        int totalSec = 0;
                        Decimal translCount = 0;
                        decimal vat = 0;
                        decimal totalprice = 0;
                        decimal scalecost = 0;

                        

                        for (int col = 0; col != allowDays; ++col)
                        {
                            if (CurrentMediaGridView.RowsCount <= row || CurrentMediaGridView.ColumnsCount <= (col + offset)) break;
                            // Same column filter as the header, so the cell count matches the day
                            // headers.
                            if (viewEmptyRows.Checked == false || !RowSetIsEmpty(CurrentMediaGridView, (col + offset)))
                            {
                                string duration = string.Empty;
                                string pNumbers = string.Empty;

                                // GetBlock takes column first, then row; a cell with no block
                                // still gets an empty day element and adds its GetCost.
                                GridBlock block = CurrentMediaGridView.GetBlock(col + offset, row);
                                if (block != null)
                                {
                                    IList<Phonogram> phonograms = CurrentMediaGridView.GetPhonograms(block, false);

                                    for (int i = 0; i != phonograms.Count; ++i)
                                    {
                                        Phonogram phonogram = phonograms[i];
                                        if(phonogram != null) {

                                            // Base cost entry from the phonogram's own plan scale
                                            // that matches its show type, the block's hour and the
                                            // block's day.
                                            BaseCost cost = phonogram.MediaPlan.TariffScale.BaseCosts.Find(delegate(BaseCost baseCost) { 
                                                return (baseCost.ShowType == phonogram.Type
                                                    && baseCost.Hour == block.Hour
                                                    && baseCost.Day.IsThatDate(block.Date));
                                            });
                                            if (cost != null) scalecost = cost.Cost;

                                            // Uses the replacement spot for the selected schedule
                                            // when one is marked LocalSpotUsed, otherwise the
                                            // phonogram itself; the duration comes from that spot,
                                            // while the number stays the plan phonogram's.
                                            Phonogram currSpot = phonogram.SubstSpots.Find(delegate(ReplacementSpot replSpot) { return (replSpot.ScheduleId == Schedule.Id && replSpot.LocalSpotUsed); }) != null ? phonogram.SubstSpots.Find(delegate(ReplacementSpot replSpot) { return (replSpot.ScheduleId == Schedule.Id && replSpot.LocalSpotUsed); }).Spot : phonogram;

                                            // Builds comma-joined lists: phonograms numbered 3 and
                                            // 7 lasting 20 and 30 seconds give pNumbers "3,7",
                                            // duration "20,30" and totalSec 50.
                                            pNumbers += phonogram.PlanNumber.ToString();
                                            duration += currSpot.Duration.ToString();
                                            totalSec += currSpot.Duration;
                                            if (i != (phonograms.Count - 1))
                                            {
                                                pNumbers += ",";
                                                duration += ",";
                                            }
                                        }
                                    }

                                    // Counts every entry in the block's phonogram list as an
                                    // output.
                                    translCount += phonograms.Count;
                                }

                                

                                // The day element carries the durations in its duration attribute
                                // and the plan numbers as text; both are empty for a cell with no
                                // block.
                                XmlNode durationNode = CreateAttributedElement(doc, "day", "duration", duration);
                                durationNode.InnerText = pNumbers;

                                rowData.AppendChild(durationNode);
                                totalRow += CurrentMediaGridView.GetCost(row, (col + offset));
                            }
                        }
                        #region Отчет по тарификации
                        // VAT is the row total times VatCoeff when VAT is enabled in settings,
                        // otherwise 0.
                        if (CurrentComponent.Settings.VatEnabled)
                            vat = totalRow * CurrentComponent.VatCoeff;
                        else
                            vat = 0;
                        

                        totalprice = totalRow + vat;

                        // Zero outputs print "-" rather than 0 for count and average price.
                        rowData.AppendChild(ReportHelper.CreateColumn(doc, "translation-count", translCount == 0 ? "-" : translCount.ToString()));
                        rowData.AppendChild(ReportHelper.CreateColumn(doc, "durations", totalSec.ToString()));

                        decimal pph = 0;
                        //Средняя цена одного выхода
                        if (translCount > 0)
                        {
                            pph = totalRow / translCount;
                        }

                        // Average price per output: a row total of 300 over 3 outputs gives
                        // 100.00, formatted with "F" in localCulture.
                        rowData.AppendChild(ReportHelper.CreateColumn(doc, "translation-price", translCount == 0 ? "-" : pph.ToString("F", localCulture)));
                        rowData.AppendChild(ReportHelper.CreateColumn(doc, "total", totalRow.ToString("F", localCulture)));
                        rowData.AppendChild(ReportHelper.CreateColumn(doc, "nds", vat.ToString("F", localCulture)));
                        rowData.AppendChild(ReportHelper.CreateColumn(doc, "total-with-nds", totalprice.ToString("F", localCulture)));
                        // The one-second cost uses three decimals through string.Format without an
                        // explicit culture; the discounted value removes the summed discount
                        // percent, e.g. 2.5 at 10% gives 2.250.
                        rowData.AppendChild(ReportHelper.CreateColumn(doc, "one-sec-cost", string.Format("{0:0.000}", scalecost)));
                        rowData.AppendChild(ReportHelper.CreateColumn(doc, "discount-one-sec-cost", string.Format("{0:0.000}", scalecost - (scalecost * discount / 100))));
                        // Row total less the summed discount percent: 1000 at 15% gives 850.00.
                        decimal discountTotal = totalRow - (totalRow * discount / 100);
                        rowData.AppendChild(ReportHelper.CreateColumn(doc, "discount-total", discountTotal.ToString("F", localCulture)));

                        #endregion

                        month.AppendChild(rowData);

                        // Only rows actually written add to the grand total used in the Discounts
                        // table.
                        total += totalRow;
                    }
                }

                // Advance the grid column offset and the date by the same slice length so the next
                // month starts on the following column.
                offset += allowDays;

                year.AppendChild(month);
                table.AppendChild(year);

                time = time.AddDays(allowDays);
            }
            
            #region Отчет по сертификату
            // Certificate section: aircertif receives one item per reference to this plan in the
            // selected version within the period, and fullgrid lists the rows of the first column
            // where any block is written.
            if (plan != null && (this.CurrentMediaGridView) != null)
                {
                    table = doc.CreateElement("tractt:report-data", string.Empty);
                    table.SetAttribute("tableName", "aircertif");
                    tractDataElem.AppendChild(table);


                    XmlElement alltable = doc.CreateElement("tractt:report-data", string.Empty);
                    alltable.SetAttribute("tableName", "fullgrid");
                    tractDataElem.AppendChild(alltable);

                    // flag ends the outer column loop after the first column that wrote at least
                    // one fullgrid item.
                    bool flag = false;
                    
                     GridBlock block = null;

                     for (int j = 0; j != CurrentMediaGridView.ColumnsCount; ++j)
                        {
                           
                            for (int i = 0; i != CurrentMediaGridView.RowsCount; ++i)
                            {
                                if (CurrentMediaGridView.HasBlock(j, i) == true)
                                {
                                    
                                    block = this.CurrentMediaGridView.GetBlock(j, i);

                                        if (block == null)
                                        {
                                            // A cell that reports a block but returns none borrows
                                            // the first block further right in the same row.
                                            block = TryToGetBlockInNextColumn(j + 1, i);
                                        }
                                

                                if (block != null)
                                {
                                    // With empty cells hidden, a row is kept only if some block in
                                    // it falls inside the period and holds a reference to this
                                    // plan in the selected version.
                                    if (this.viewEmptyCells.Checked)
                                    {
                                        int releasedCount = 0;
                                        for (int col = 0; col != CurrentMediaGridView.ColumnsCount; ++col)
                                        {
                                            if (this.CurrentMediaGridView.HasBlock(col, i))
                                            {
                                                GridBlock block2 = this.CurrentMediaGridView.GetBlock(col, i);
                                                if (block2 != null)
                                                {
                                                    // Upper bound is the last second of the end date:
                                                    // endDate at midnight plus one day minus one second
                                                    // gives 23:59:59 that day.
                                                    if ((block2.DateTime < beginDate) || (block2.DateTime > endDate.AddDays(1.0).AddSeconds(-1.0)))
                                                    {
                                                        continue;
                                                    }
                                                    foreach (ReferenceSet<Phonogram>.ReferenceItem item in block2.Phonograms)
                                                    {
                                                        Phonogram value = item.Value;
                                                        if ((value != null) && (value.MediaPlan == plan) && (item.Version == this.showVersions.SelectedIndex))
                                                        {
                                                            releasedCount++;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (releasedCount == 0)
                                            continue;

                                    }


                                    XmlNode item2 = doc.CreateNode(XmlNodeType.Element, "item", "urn:www.tract.ru:solrovan2:report-template");
                                    item2.AppendChild(ReportHelper.CreateColumn(doc, "time", block.DateTime.ToShortTimeString()));
                                    item2.AppendChild(ReportHelper.CreateColumn(doc, "timePeriod", GetTimePeriod(i)));
                                    alltable.AppendChild(item2);
                        
                                    flag = true;
                                }
                            }
                        }
                        if (flag)
                            break;
                }

                        // Second pass over every cell: each reference to this plan in the selected
                        // version whose block lies in the period becomes one aircertif item.
                        for (int j = 0; j != CurrentMediaGridView.ColumnsCount; ++j)
                        {
                            for (int i = 0; i != CurrentMediaGridView.RowsCount; ++i)
                            {
                                if (CurrentMediaGridView.HasBlock(j, i) == true)
                                {
                                    
                                   block = this.CurrentMediaGridView.GetBlock(j, i);
                
                                GridBlock item = block;
                                if (item != null)
                                {
                                    if ((item.DateTime >= beginDate) && (item.DateTime <= endDate.AddDays(1.0).AddSeconds(-1.0)))
                                    {
                                        string timePeriod = this.GetTimePeriod(i);
                                        foreach (ReferenceSet<Phonogram>.ReferenceItem item2 in item.Phonograms)
                                        {
                                            Phonogram value = item2.Value;
                                            if ((value != null) && (value.MediaPlan == plan) && (item2.Version == this.showVersions.SelectedIndex))
                                            {
                                                // As in the grid, a local replacement for the
                                                // selected schedule stands in for the phonogram;
                                                // without one phonogram2 is the phonogram itself.
                                                Phonogram phonogram2 = value.SubstSpots.Find(delegate(ReplacementSpot
                                                    replSpot) { return (replSpot.ScheduleId == Schedule.Id) && replSpot.LocalSpotUsed; }) != null ? value.SubstSpots.Find(delegate(ReplacementSpot replSpot) { return (replSpot.ScheduleId == Schedule.Id) && replSpot.LocalSpotUsed; }).Spot : value;
                                                // Copies the plan number onto the spot used, so
                                                // rollNumber shows the plan phonogram's number.
                                                phonogram2.PlanNumber = value.PlanNumber;
                                                // Position attributes come from the reference, keyed
                                                // by the Id of the spot's CurrentSchedule.
                                                PositionAttribute positionAttr = item2[phonogram2.CurrentSchedule.Id];
                                                bool? released = positionAttr.Released;
                                                DateTime? releaseDate = positionAttr.ReleaseDate;
                                                XmlNode item3 = doc.CreateNode(XmlNodeType.Element, "item", "urn:www.tract.ru:solrovan2:report-template");
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "planDate", item.DateTime.ToShortDateString() + " " + item.DateTime.ToLongTimeString()));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "blockType", Convert.ToInt32(item.Type).ToString()));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "day", item.DateTime.Day.ToString()));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "month", item.DateTime.Month.ToString()));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "time", item.DateTime.ToShortTimeString()));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "roll", SecurityElement.Escape(phonogram2.Text)));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "rollNumber", phonogram2.PlanNumber.ToString()));
                                                // rollID prefers DDB_ID and falls back to the plan
                                                // number, as roll-id in AppentRollInfo does.
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "rollID", phonogram2.DDB_ID.HasValue ? phonogram2.DDB_ID.ToString() : phonogram2.PlanNumber.ToString()));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "rollRuntime", phonogram2.Duration.ToString()));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "rollPlacementName", Utils.PlacementMethodToString(positionAttr.Placement)));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "rollPlacementType", Convert.ToInt32(positionAttr.Placement).ToString()));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "bonus", positionAttr.Bonus.HasValue ? Convert.ToInt32(positionAttr.Bonus.Value).ToString() : "0"));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "covenantee", cov.Name));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "mediaplan", SecurityElement.Escape(plan.Name)));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "network", SecurityElement.Escape(plan.Network.Name)));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "schedule", SecurityElement.Escape(plan.Schedule.Name)));
                                                // released is "null" when unset, otherwise
                                                // Boolean.ToString gives True or False; releasedDate
                                                // carries only the time of day.
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "released", !released.HasValue ? "null" : released.ToString()));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "releasedDate", !releaseDate.HasValue ? "" : releaseDate.Value.ToLongTimeString()));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "releaseType", phonogram2.Type.ToString()));
                                                item3.AppendChild(ReportHelper.CreateColumn(doc, "timePeriod", timePeriod));
                                                table.AppendChild(item3);
                                            }
                                        }
                                        
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                // The inforoll table is always filled but is attached to the document only when
                // roll info is checked.
                table = doc.CreateElement("tractt:report-data", string.Empty);
                table.SetAttribute("tableName", "inforoll");

                if (addRollInfoCheckBox.Checked)
                    tractDataElem.AppendChild(table);

                // -1 stands for no selected schedule here and in AppentRollInfo.
                int selectedSchedId = (Schedule != null ? Schedule.Id : -1);
                // Uses the phonograms pushed through SetPhonograms when present, otherwise the
                // plan's own phonograms.
                IEnumerable<Phonogram> phonList = (Phonograms == null) ? new BindingSet<Phonogram>(plan.Phonograms) : Phonograms;
                foreach (Phonogram ph in phonList)
                {
                    List<ReplacementSpot> list = ph.SubstSpots;
                    // Replacements marked used for the selected schedule; each yields its own roll
                    // item, with the plan phonogram passed as federalSpot.
                    List<ReplacementSpot> localSpots = list.FindAll(delegate(ReplacementSpot spot)
                    {
                        return (spot.ScheduleId == selectedSchedId) && spot.LocalSpotUsed;
                    });

                    if (localSpots.Count == 0)
                    {
                        // нет региональных роликов, запишем значения основного
                        AppentRollInfo(CurrentMediaGridView, doc, table, null, ph, selectedSchedId);
                    }

                    // Each local spot item keeps the plan phonogram's number and release count but
                    // shows the local spot's own id, name, length and type.
                    foreach (ReplacementSpot replSpot in localSpots)
                    {
                        AppentRollInfo(CurrentMediaGridView, doc, table, ph, replSpot.Spot, replSpot.ScheduleId);
                    }
                }
                #endregion
            

            decimal totalNoDiscounts = 0;

            // Discount table rows in order: the plain amount, one row per enabled typed discount,
            // the total with the capped combined discount, then the VAT rows when VAT is enabled.
            if (addDiscountsCheckBox.Checked)
            {
                // элемент таблицы скидок
                table = doc.CreateElement("tractt:report-data", string.Empty);
                XmlAttribute attr = doc.CreateAttribute("tableName");
                attr.Value = "Discounts";
                table.Attributes.Append(attr);
                tractDataElem.AppendChild(table);

                XmlElement item = null;

                item = doc.CreateElement("item", "urn:www.tract.ru:solrovan2:report-template");
                item.AppendChild(ReportHelper.CreateColumn(doc, "discount-name", Properties.Resources.Str_Amount));
                item.AppendChild(ReportHelper.CreateColumn(doc, "discount-value", 0.ToString()));
                item.AppendChild(ReportHelper.CreateColumn(doc, "total", total.ToString("F", localCulture)));
                table.AppendChild(item);

                List<DiscountValue> discountValues = Tariffication.UsedDiscountToDiscountValue(CurrentTariffication.Discounts);
                // Combined discount as a percent: a combined factor of 0.85 from
                // GetCmnDiscountValue gives 15.
                Decimal cmnDiscount = (1 - Tariffication.GetCmnDiscountValue(discountValues)) * 100;

                foreach (UsedDiscount ud in CurrentTariffication.Discounts)
                {
                    // Disabled discounts and those without a type are left out of the list.
                    if (ud.Enabled && ud.Discount.Type != null)
                    {
                        decimal discountVal = (decimal)ud.Value;
                        // ApplyType 0 lowers the total and other types raise it: total 1000 with
                        // value 10 gives 900.00 for type 0 and 1100.00 otherwise.
                        decimal calcDis = ((int)ud.Discount.Type.ApplyType == 0 ? -discountVal : discountVal);

                        item = doc.CreateElement("discount-item", "urn:www.tract.ru:solrovan2:report-template");
                        item.AppendChild(ReportHelper.CreateColumn(doc, "discount-type", Convert.ToInt32(ud.Discount.Type.ApplyType).ToString()));
                        item.AppendChild(ReportHelper.CreateColumn(doc, "discount-name", ud.Discount.Name));
                        item.AppendChild(ReportHelper.CreateColumn(doc, "discount-value", ud.Value.ToString("F", localCulture)));
                        item.AppendChild(ReportHelper.CreateColumn(doc, "discount-combination-type", Convert.ToInt32(ud.Discount.DiscountCombinationType).ToString()));
                        item.AppendChild(ReportHelper.CreateColumn(doc, "total", (total * (100 + calcDis) / 100).ToString("F", localCulture)));
                        table.AppendChild(item);
                    }
                }

                item = doc.CreateElement("item", "urn:www.tract.ru:solrovan2:report-template");

                item.AppendChild(ReportHelper.CreateColumn(doc, "discount-name", Properties.Resources.Str_TotalWithMaxDiscount));
                // Combined discount capped at the scale's MaxDiscountPercent: combined 15 with a
                // cap of 10 gives 10, so total 1000 becomes 900.00.
                Decimal maxDiscount = Math.Min(cmnDiscount, plan.TariffScale.MaxDiscountPercent);
                totalNoDiscounts = total - (total * maxDiscount / 100);
                item.AppendChild(ReportHelper.CreateColumn(doc, "discount-value", maxDiscount.ToString("F", localCulture)));
                item.AppendChild(ReportHelper.CreateColumn(doc, "total", totalNoDiscounts.ToString("F", localCulture)));
                table.AppendChild(item);

                // VAT rows: the total without VAT, the VAT amount and their sum; with VatCoeff
                // 0.18, 900 gives 162.00 and 1062.00.
                if (CurrentComponent.Settings.VatEnabled)
                {
                    item = doc.CreateElement("item", "urn:www.tract.ru:solrovan2:report-template");
                    item.AppendChild(ReportHelper.CreateColumn(doc, "discount-name", Properties.Resources.Str_TotalWithoutVAT));
                    item.AppendChild(ReportHelper.CreateColumn(doc, "discount-value", 0.ToString()));
                    item.AppendChild(ReportHelper.CreateColumn(doc, "total", totalNoDiscounts.ToString("F", localCulture)));
                    table.AppendChild(item);

                    item = doc.CreateElement("item", "urn:www.tract.ru:solrovan2:report-template");
                    item.AppendChild(ReportHelper.CreateColumn(doc, "discount-name", string.Format("{0} {1}%", Properties.Resources.Str_VAT, CurrentComponent.Settings.VatValue)));
                    item.AppendChild(ReportHelper.CreateColumn(doc, "discount-value", CurrentComponent.Settings.VatValue.ToString()));
                    Decimal vatValue = totalNoDiscounts * CurrentComponent.VatCoeff;
                    item.AppendChild(ReportHelper.CreateColumn(doc, "total", (vatValue).ToString("F", localCulture)));
                    table.AppendChild(item);

                    item = doc.CreateElement("item", "urn:www.tract.ru:solrovan2:report-template");
                    item.AppendChild(ReportHelper.CreateColumn(doc, "discount-name", Properties.Resources.Str_TotalWithVAT));
                    item.AppendChild(ReportHelper.CreateColumn(doc, "discount-value", " - "));
                    Decimal totalAndVatValue = totalNoDiscounts * (1 + CurrentComponent.VatCoeff);
                    item.AppendChild(ReportHelper.CreateColumn(doc, "total", totalAndVatValue.ToString("F", localCulture)));
                    table.AppendChild(item);
                }

                // discounts-grid: one tariff-type-item per show type, with the tariff type of its
                // lowest-hour cost, the step scale when that type is ForStepping, and its costs
                // grouped by hour.
                XmlElement ttypetable = doc.CreateElement("tractt:report-data", string.Empty);
                ttypetable.SetAttribute("tableName", "discounts-grid");
                tractDataElem.AppendChild(ttypetable);

                List<BaseCost> baseCosts = CurrentMediaPlan.TariffScale.BaseCosts;

                foreach (SpotShowType showType in CurrentComponent.SpotShowTypes)
                {
                    item = doc.CreateElement("tariff-type-item", "urn:www.tract.ru:solrovan2:report-template");

                    item.AppendChild(ReportHelper.CreateColumn(doc, "show-type-id", showType.ShowType.ToString()));
                    item.AppendChild(ReportHelper.CreateColumn(doc, "show-type-name", showType.ToString()));
                    ttypetable.AppendChild(item);

                    List<BaseCost> costsList = baseCosts.FindAll(delegate(BaseCost x) { return x.ShowType == showType; });
                    costsList.Sort(my);

                    // A show type without base costs gets only its id and name, with no tariff
                    // type and no hour groups.
                    if (costsList.Count > 0)
                    {
                        BaseCost cost = costsList[0];
                        item.AppendChild(ReportHelper.CreateColumn(doc, "scale-type-id", cost.TariffType.Value.ToString()));
                        item.AppendChild(ReportHelper.CreateColumn(doc, "scale-type-name", cost.TariffType.ToString()));

                        if (cost.TariffType == TariffScaleType.ForStepping)
                        {
                            // Получаем список участков шаговой шкалы
                            List<StepTariffingItem> stepItems = CurrentComponent.DataAccessor.GetStepTariffingList(CurrentMediaPlan.TariffScale.Id);
                            // Step scale items come from DataAccessor for the plan's tariff scale,
                            // each written as min duration, max duration and ratio.
                            XmlNode stepScaleNode = doc.CreateNode(XmlNodeType.Element, "step-scale", string.Empty);
                            foreach (StepTariffingItem scaleItem in stepItems)
                            {
                                XmlNode scaleItemNode = doc.CreateNode(XmlNodeType.Element, "scale-item", string.Empty);
                                scaleItemNode.AppendChild(ReportHelper.CreateColumn(doc, "min-duration", scaleItem.MinDuration.ToString()));
                                scaleItemNode.AppendChild(ReportHelper.CreateColumn(doc, "max-duration", scaleItem.MaxDuration.ToString()));
                                scaleItemNode.AppendChild(ReportHelper.CreateColumn(doc, "ratio", scaleItem.Ratio.ToString()));
                                stepScaleNode.AppendChild(scaleItemNode);
                            }
                            item.AppendChild(stepScaleNode);
                        }
                    }
                    // Хэш объекты базовой стоимости по часу 
                    Dictionary<int, List<BaseCost>> dictionary = new Dictionary<int, List<BaseCost>>();
                    foreach(BaseCost cost in costsList) 
                    {
                        if(!dictionary.ContainsKey(cost.Hour))
                            dictionary[cost.Hour] = new List<BaseCost>();
                        dictionary[cost.Hour].Add(cost);
                    }
                    // Each hour group becomes an hour element whose day children carry the date
                    // (empty when the day has none), the day kind in a type attribute and the
                    // cost.
                    foreach (KeyValuePair<int, List<BaseCost>> pair in dictionary)
                    {
                        XmlNode costsByHourNode = CreateAttributedElement(doc, "hour", "value", pair.Key.ToString());
                        foreach(BaseCost cost in pair.Value) 
                        {
                            XmlNode costNode = CreateAttributedElement(doc, "day", "value", cost.Day.DateTime.HasValue ? cost.Day.DateTime.Value.ToShortDateString() : "");
                            XmlAttribute typeAttr = doc.CreateAttribute("type");
                            typeAttr.Value = cost.Day.Value.ToString();
                            costNode.Attributes.Append(typeAttr);
                            costNode.AppendChild(ReportHelper.CreateColumn(doc, "cost", cost.Cost.ToString()));
                            costsByHourNode.AppendChild(costNode);
                        }
                        item.AppendChild(costsByHourNode);
                    }
        
                }
            }

            // Puts the stored dates back on an existing plan, which rebuilds the grid view and
            // resets the pickers to those dates.
            RestoreMediaPlanDateTime();

            return new Dictionary<string, XmlDocument>() { { string.Empty, doc} };
        }

        /// <summary>
        /// Adds up the percentages of discounts with no type or with ShowInReport set, whether
        /// enabled or not: values 5 and 10 give 15. This plain sum is what the grid rows subtract;
        /// the Discounts table uses the combined value instead.
        /// </summary>
        private decimal GetDiscount()
        {
            decimal discount = 0;

            foreach (UsedDiscount usedDiscount in CurrentTariffication.Discounts)
            {
                if (usedDiscount.Discount.Type == null || usedDiscount.Discount.Type.ShowInReport)
                    discount += (decimal)usedDiscount.Value;
            }
            return discount;
        }

        /// <summary>
        /// Appends one inforoll item for spot ph. federalSpot is null for a plan phonogram and set
        /// for a local replacement, in which case the number and release count come from
        /// federalSpot. sheduleId limits the scheme list to that schedule, or is -1 for all.
        /// </summary>
        private void AppentRollInfo(MediaGridView mediaPlanEditor, XmlDocument doc, XmlElement table, Phonogram federalSpot, Phonogram ph, int sheduleId)
        {
            XmlElement item = doc.CreateElement("item", "urn:www.tract.ru:solrovan2:report-template");

            item.AppendChild(ReportHelper.CreateColumn(doc, "roll-id", ph.DDB_ID.HasValue ? ph.DDB_ID.ToString() : ph.PlanNumber.ToString()));
            item.AppendChild(ReportHelper.CreateColumn(doc, "roll-number", federalSpot != null ? federalSpot.PlanNumber.ToString() : ph.PlanNumber.ToString()));
            item.AppendChild(ReportHelper.CreateColumn(doc, "roll-name", SecurityElement.Escape(ph.Text)));
            item.AppendChild(ReportHelper.CreateColumn(doc, "roll-idnumber", ph.ID_Number));
            item.AppendChild(ReportHelper.CreateColumn(doc, "roll-length", ph.Duration.ToString()));
            item.AppendChild(ReportHelper.CreateColumn(doc, "roll-type", ph.Type.ToString()));
            // roll-count counts the federal spot's placements when ph is a replacement, so a local
            // spot reports its plan phonogram's count.
            item.AppendChild(ReportHelper.CreateColumn(doc, "roll-count", federalSpot != null ? GetReleasedSpotsCount(mediaPlanEditor, federalSpot).ToString() : GetReleasedSpotsCount(mediaPlanEditor, ph).ToString()));

            string schemes = string.Empty;
            string usernames = string.Empty;
            
            Schedule planSched = ph.MediaPlan.Schedule;
            if (planSched.Id == -1) // "все графики"
            {
                // For an all-schedules plan, names are gathered from ScheduleItems with a trailing
                // semicolon each: with schedules A, B and C and a replacement for B, sheduleId -1
                // gives "A;C;"; a given sheduleId lists only the matching schedule.
                foreach (KeyValuePair<int, List<Schedule>> keyvalue in ph.MediaPlan.ScheduleItems)
                {
                    // оставляем не "все графики"
                    foreach (Schedule sched in keyvalue.Value)
                    {
                        if (sched.Id != -1)
                        {
                            if (sheduleId != -1 && sheduleId == sched.Id)
                            {
                                schemes += string.Format("{0};", sched.Name);
                                usernames += string.Format("{0};", GetScheduleUserName(sched));
                                break;
                            }
                            else if (sheduleId == -1)
                            {
                            // Если это заменяющий, проверяем график КО и план сетки.
                            if (ph.SubstSpots.Exists(delegate(ReplacementSpot replSpot) { return replSpot.ScheduleId == sched.Id; }) == false)
                            {
                                schemes += string.Format("{0};", sched.Name);
                                usernames += string.Format("{0};", GetScheduleUserName(sched));
                            }
                        }
                    }
                }
            }
        }
            else
            {
                // A plan bound to one schedule reports that schedule's name and user name.
                schemes = planSched.Name;
                usernames += GetScheduleUserName(planSched);
            }

            item.AppendChild(ReportHelper.CreateColumn(doc, "roll-scheme", schemes));
            item.AppendChild(ReportHelper.CreateColumn(doc, "roll-scheme-user-name", usernames));

            table.AppendChild(item);

        }
        #endregion

        #region IMediaPlanEditor Members
        public Phonogram GetPhonogram(int number)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Block cost for the grid view, taken from the shared Tariffication with its second
        /// argument false.
        /// </summary>
        public decimal GetBlockCost(GridBlock block)
        {
            return CurrentTariffication.GetBlockCost(block, false);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Reloads plans for the newly chosen covenantee. If the current plan is among them, the
        /// list is bound and that plan selected; otherwise the list is rebound only if one was
        /// bound before.
        /// </summary>
        private void covenanteeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Covenantee cov = (Covenantee)this.covenanteeComboBox.SelectedItem;
            List<MediaPlan> mplist = CurrentComponent.DataAccessor.GetMediaPlans(cov);

            foreach (MediaPlan mp in mplist)
            {
                if (mp.Id == CurrentMediaPlan.Id)
                {
                    this.mediaPlanComboBox.DataSource = mplist;
                    this.mediaPlanComboBox.SelectedItem = mp;
                    return;
                }
            }

            // attempt to restore (otherwise exception will be thrown)
            if (this.mediaPlanComboBox.DataSource != null)
            {
                this.mediaPlanComboBox.DataSource = mplist;
            }
            else if (CurrentMediaPlanType == MediaPlanType.NewPlan)
            {
                // New plan with an unbound list: the plan itself becomes the only item, and
                // selecting it can raise the plan handler, which fills the schedules.
                this.mediaPlanComboBox.Items.Add(CurrentMediaPlan);
                this.mediaPlanComboBox.SelectedItem = CurrentMediaPlan;
            }
        }

        /// <summary>
        /// Refreshes schedules for the picked plan first, so that when changes are allowed
        /// UpdateCurrentMediaPlan sees the new list's first schedule through Schedule.
        /// </summary>
        private void mediaPlanComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            MediaPlan plan = (MediaPlan)this.mediaPlanComboBox.SelectedItem;
            if (plan == null) return;

            FillSchedulesList(plan);

            // Locked mode keeps the current plan's schedule selected and disables the schedule
            // list.
            if (IsAllowToChangePlan == false)
            {
                schedulesComboBox.SelectedItem = CurrentMediaPlan.Schedule;
                schedulesComboBox.Enabled = false;
            }
            else
            {
                UpdateCurrentMediaPlan(plan);
            }
        }

        private void acceptButton_Click(object sender, EventArgs e)
        {
            // Settings are saved before the date check, so they persist even if the dialog stays
            // open.
            SaveSettings();

            // A begin date after the end date shows the error and leaves the dialog open; equal
            // dates pass.
            if (beginDatePicker.Value > endDatePicker.Value)
            {
                eP.SetError(endDatePicker, Properties.Resources.Str_DatesPeriodIsIncorrect);
                return;
            }
            else
            {
                if (CurrentMediaPlanType == MediaPlanType.NewPlan)
                {
                    // A new plan's view is set to the picker dates here; existing plans get the
                    // picker range only inside GetTable.
                    CurrentMediaGridView.SetPeriod(beginDatePicker.Value.Date, endDatePicker.Value.Date, false);
                }
                CurrentMediaGridView.SetVersionRange((showVersions.SelectedIndex == 1) ? (int)MediaGridView.Version.Release : (int)MediaGridView.Version.Request,
                                                     (showVersions.SelectedIndex == 0) ? (int)MediaGridView.Version.Request : (int)MediaGridView.Version.Release);
                // Setting DialogResult closes the modal dialog with OK.
                DialogResult = DialogResult.OK;
            }
        }

        #endregion

        #region IMediaPlanEditor Members
        /// <summary>
        /// Устанавливает список выходов.
        /// </summary>
        public void SetPhonograms(IList<Phonogram> phonograms)
        {
            // Stored for the roll-info table only; null falls back to the plan's phonograms.
            Phonograms = phonograms;


        }

        public void SetPeriod(DateTime from, DateTime to)
        {
            // End is set before begin. In one-month mode, setting end may move begin to the first
            // of end's month, then setting begin moves end to the last day of begin's month when
            // their months differ; so from and to in different months end up as from and the end
            // of from's month.
            this.endDatePicker.Value = to;
            this.beginDatePicker.Value = from;
        }


        /// <summary>
        /// устанавливает сетку,состояние которой надо экспортировать
        /// </summary>
        public void SetMediaGrid(MediaGridView mediaGridView)
        {
            // Replaces the view used for export and points the Tariffication at it;
            // UpdateCurrentMediaPlan later replaces it again if the plan or dates differ from the
            // view's.
            CurrentMediaGridView = mediaGridView;
            CurrentTariffication.MediaGridView = mediaGridView;
            

        }

        public void SetDiscounts(IEnumerable<UsedDiscount> discounts)
        {
            // These discounts feed GetDiscount and the Discounts table until
            // UpdateCurrentMediaPlan assigns the plan's used discounts.
            CurrentTariffication.Discounts = discounts;
        }

        public void SetVersion(int version)
        {
            // Raises OnVersionChanged when the index changes, which needs CurrentMediaGridView to
            // be set.
            showVersions.SelectedIndex = version;
        }

        #endregion

        #region IReportParams Members

        DialogResult IReportParams.ShowDialog()
        {
            // Shows the dialog modally through Form.ShowDialog.
            return ShowDialog();
        }

        #endregion

        #region IMediaPlanEditor Members

        /// <summary>
        /// Установить заголовок.
        /// </summary>
        /// <param name="title"></param>
        public void SetTitle(string title)
        {
            // Text must be set first, because SetUnloadAppType finds the report template by this
            // title.
            this.Text = title;
            SetUnloadAppType();
        }

        #endregion

        #region Дополнительные функции Word отчета
        private void SetUnloadAppType()
        {
            // Takes the first template whose Name equals the dialog title; an excel output
            // disables and clears both hide-empty boxes, and its application name is selected in
            // the output list. With no match nothing changes.
            List<ReportTemplate> templates = CurrentComponent.DataAccessor.GetReportTemplates();
            foreach (ReportTemplate template in templates)
            {
                if (template.Name != this.Text)
                    continue;

                viewEmptyCells.Enabled = (template.ActiveApplication.ApplicationType != ApplicationTypes.excel);
                viewEmptyRows.Enabled = (template.ActiveApplication.ApplicationType != ApplicationTypes.excel);

                if (template.ActiveApplication.ApplicationType == ApplicationTypes.excel)
                {
                    viewEmptyCells.Checked = viewEmptyRows.Checked = false;
                }

                UnloadListTypes.SelectedItem = template.ActiveApplication.ApplicationName;
                break;
            }
        }

        /// <summary>
        /// Counts grid placements of phonogram within the current plan in the selected version.
        /// Each reference is first mapped to its replacement for the selected schedule, used or
        /// not. Two spots match when both have the same DDB_ID, or when both lack DDB_ID and share
        /// Id; one with and one without never match.
        /// </summary>
        private int GetReleasedSpotsCount(MediaGridView gridView, Phonogram phonogram)
        {
            int releasedSpots = 0;
            for (int i = 0; i != gridView.Rows.Count; ++i)
            {
                for (int j = 0; j != gridView.ColumnsCount; ++j)
                {
                    GridBlock block = gridView.GetBlock(j, i);
                    if (block != null)
                    {
                        foreach (ReferenceSet<Phonogram>.ReferenceItem ph in block.Phonograms)
                        {
                            if (ph != null && ph.Value != null)
                            {
                                ReplacementSpot currID = ph.Value.SubstSpots.Find(delegate(ReplacementSpot replSpot) { return replSpot.ScheduleId == Schedule.Id; });
                                Phonogram realID = currID != null ? currID.Spot : ph.Value;
                                if (CurrentMediaPlan.Id == realID.MediaPlan.Id)
                                {
                                    if (realID.DDB_ID != null && phonogram.DDB_ID != null &&
                                        realID.DDB_ID.GetValueOrDefault() == phonogram.DDB_ID.GetValueOrDefault())
                                    {
                                        if( ph.Version == showVersions.SelectedIndex)
                                            releasedSpots += 1;
                                    }
                                    else if (realID.DDB_ID == null && phonogram.DDB_ID == null && realID.Id == phonogram.Id)
                                    {
                                        if (ph.Version == showVersions.SelectedIndex)
                                            releasedSpots += 1;
                                    }
                                    
                                }
                            }
                        }
                    }
                }
            }
            return releasedSpots;
        }

        /// <summary>
        /// Обработчик события загрузки диалога
        /// </summary>
        private void OnDialogLoad(object sender, EventArgs e)
        {
            // Only one-month mode acts on load: the end picker moves to the last day of begin's
            // month, e.g. a begin on the 10th of a 30-day month sets end to the 30th, and all
            // schedules are loaded for GetScheduleUserName.
            if (ShowOneMonthOnly == false)
            {
                return;
            }

            DateTime begin = beginDatePicker.Value;
            int days =  DateTime.DaysInMonth(begin.Year, beginDatePicker.Value.Month);
            endDatePicker.Value = new DateTime(beginDatePicker.Value.Year, beginDatePicker.Value.Month, days);

            AllSchedulesList = CurrentComponent.DataAccessor.GetSchedules();
        }

        private void FillSchedulesList(MediaPlan plan)
        {
            // Builds the schedule list for the plan's network from ScheduleItems.
            List<Schedule> list = new List<Schedule>();

            if (plan.ScheduleItems.ContainsKey(plan.Network.Id))
            {
                list = plan.ScheduleItems[plan.Network.Id];
            }

            // MultiLocal plans get a placeholder schedule named " ---- " at the top, which index 0
            // then selects.
            if (plan.PlanType == MediaPlanner.ObjectModel.MediaPlanType.MultiLocal)
            {
                // Создать графику для отсутствующего графика.
                Schedule schedule = new Schedule();
                schedule.Name = " ---- ";
                list.Insert(0, schedule);
            }

            // With no schedules found, the plan's own schedule is the only entry.
            if (list.Count == 0)
            {
                list.Add(plan.Schedule);
            }

            // Display and value members are set before the data source so the list binds with
            // them.
            schedulesComboBox.ValueMember = "Id";
            schedulesComboBox.DisplayMember = "Name";
            schedulesComboBox.DataSource = list;
            schedulesComboBox.SelectedIndex = 0;
        }

        private void OnScheduleIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Изменили значение даты начала показа
        /// </summary>
        private void OnPeriodBeginChanged(object sender, EventArgs e)
        {
            // One-month mode: when begin leaves end's month, end moves to the last day of begin's
            // month; the resulting end change finds both in one month and does nothing.
            if (ShowOneMonthOnly == false)
            {
                return;
            }

            if (beginDatePicker.Value.Year != endDatePicker.Value.Year || beginDatePicker.Value.Month != endDatePicker.Value.Month)
            {
                int days = DateTime.DaysInMonth(beginDatePicker.Value.Year, beginDatePicker.Value.Month);
                endDatePicker.Value = new DateTime(beginDatePicker.Value.Year, beginDatePicker.Value.Month, days);
            }
        }

        /// <summary>
        /// Изменили значение даты окончания показа
        /// </summary>
        private void OnPeriodEndChanged(object sender, EventArgs e)
        {
            // One-month mode: when end leaves begin's month, begin moves to the first of end's
            // month, which leaves both in one month for the begin handler.
            if (ShowOneMonthOnly == false)
            {
                return;
            }

            if (beginDatePicker.Value.Year != endDatePicker.Value.Year || beginDatePicker.Value.Month != endDatePicker.Value.Month)
            {
                
                beginDatePicker.Value = new DateTime(endDatePicker.Value.Year, endDatePicker.Value.Month, 1);
            }
        }

        /// <summary>
        /// Picks a display user name: the schedule's own UserName, else the UserName of the
        /// matching entry in AllSchedulesList, else that entry's Name, else the schedule's Name
        /// when no entry matches. A null schedule gives an empty string.
        /// </summary>
        private string GetScheduleUserName(Schedule selSched)
        {
            if (selSched == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(selSched.UserName) == false)
            {
                return selSched.UserName;
            }

            Schedule fromAllSched = AllSchedulesList.Find(delegate(Schedule curSched) { return curSched.Id == selSched.Id; });
            if (fromAllSched == null)
            {
                return selSched.Name;
            }

            if (string.IsNullOrEmpty(fromAllSched.UserName) == false)
            {
                return fromAllSched.UserName;
            }

            return fromAllSched.Name;
        }
        /// <summary>
        /// Восстановить настоящие граничные даты плана.
        /// </summary>
        private void RestoreMediaPlanDateTime()
        {
            // New plans keep the picker dates written by GetTable.
            if (CurrentMediaPlanType == MediaPlanType.NewPlan)
            {
                return;
            }

            CurrentMediaPlan.BeginDate = this.TempBeginDate;
            CurrentMediaPlan.EndDate = this.TempEndDate;
            // The restored dates differ from the view's range, so this rebuilds the view and sets
            // the pickers back to the plan's dates.
            UpdateCurrentMediaPlan(CurrentMediaPlan);
        }

        /// <summary>
        /// Returns the first block at or after column in the given row, or null once the columns
        /// run out.
        /// </summary>
        private MediaPlanner.ObjectModel.GridBlock TryToGetBlockInNextColumn(int column, int row)
        {
            while ((column < CurrentMediaGridView.ColumnsCount))
            {
                MediaPlanner.ObjectModel.GridBlock b = CurrentMediaGridView.GetBlock(column, row);
                if ((b != null))
                {
                    return b;
                }
                column = (column + 1);
            }

            return null;
        }

        /// <summary>
        /// Formats a row's time span as From - To. To loses its whole days, so a To of one full day
        /// prints as 00:00:00, e.g. "23:00:00 - 00:00:00"; a row index past the list gives an empty
        /// string.
        /// </summary>
        private string GetTimePeriod(int rowNum)
        {
            if (rowNum >= CurrentMediaGridView.Rows.Count)
            {
                return "";
            }

            TimeSpan gridTimeFrom = CurrentMediaGridView.Rows[rowNum].From;
            TimeSpan gridTimeTo = CurrentMediaGridView.Rows[rowNum].To - new TimeSpan(CurrentMediaGridView.Rows[rowNum].To.Days, 0, 0, 0);

            return String.Format("{0} - {1}", gridTimeFrom.ToString(), gridTimeTo.ToString());
        }
        # endregion

        #region OnVersionChange

        /// <summary>
        /// Applies the new version choice to the view: index 1 sets Release as current version and
        /// range, index 0 sets Request for both, and index 2 makes Request current with the range
        /// Request to Release.
        /// </summary>
        private void OnVersionChanged(object sender, EventArgs e)
        {
            CurrentMediaGridView.CurrentVersion = (showVersions.SelectedIndex == 1) ? (int)MediaGridView.Version.Release : (int)MediaGridView.Version.Request;
            CurrentMediaGridView.SetVersionRange((showVersions.SelectedIndex == 1) ? (int)MediaGridView.Version.Release : (int)MediaGridView.Version.Request,
                                                 (showVersions.SelectedIndex == 0) ? (int)MediaGridView.Version.Request : (int)MediaGridView.Version.Release);
        }
        #endregion
    
  

    #region Component Designer generated code
/// <summary>
/// Disposes the designer container, which holds the ErrorProvider, before the base form cleanup.
/// </summary>
protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MediaPlanReportForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.endDatePicker = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.beginDatePicker = new System.Windows.Forms.DateTimePicker();
            this.covenanteeGroupBox = new System.Windows.Forms.GroupBox();
            this.covenanteeComboBox = new System.Windows.Forms.ComboBox();
            this.covenanteeNameLabel = new System.Windows.Forms.Label();
            this.mediaPlanGroupBox = new System.Windows.Forms.GroupBox();
            this.mediaPlanComboBox = new System.Windows.Forms.ComboBox();
            this.mediaPlanLabel = new System.Windows.Forms.Label();
            this.acceptButton = new System.Windows.Forms.Button();
            this.showVersions = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.addDiscountsCheckBox = new System.Windows.Forms.CheckBox();
            this.addRollInfoCheckBox = new System.Windows.Forms.CheckBox();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.eP = new System.Windows.Forms.ErrorProvider(this.components);
            this.UnloadListTypes = new System.Windows.Forms.ComboBox();
            this.outputLabel = new System.Windows.Forms.Label();
            this.viewEmptyCells = new System.Windows.Forms.CheckBox();
            this.viewEmptyRows = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.schedulesComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.covenanteeGroupBox.SuspendLayout();
            this.mediaPlanGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.eP)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.endDatePicker);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.beginDatePicker);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // endDatePicker
            // 
            this.endDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            resources.ApplyResources(this.endDatePicker, "endDatePicker");
            this.endDatePicker.Name = "endDatePicker";
            this.endDatePicker.Value = new System.DateTime(2007, 11, 5, 0, 0, 0, 0);
            this.endDatePicker.ValueChanged += new System.EventHandler(this.OnPeriodEndChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // beginDatePicker
            // 
            this.beginDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            resources.ApplyResources(this.beginDatePicker, "beginDatePicker");
            this.beginDatePicker.Name = "beginDatePicker";
            this.beginDatePicker.Value = new System.DateTime(2007, 10, 30, 0, 0, 0, 0);
            this.beginDatePicker.ValueChanged += new System.EventHandler(this.OnPeriodBeginChanged);
            // 
            // covenanteeGroupBox
            // 
            resources.ApplyResources(this.covenanteeGroupBox, "covenanteeGroupBox");
            this.covenanteeGroupBox.Controls.Add(this.covenanteeComboBox);
            this.covenanteeGroupBox.Controls.Add(this.covenanteeNameLabel);
            this.covenanteeGroupBox.Name = "covenanteeGroupBox";
            this.covenanteeGroupBox.TabStop = false;
            // 
            // covenanteeComboBox
            // 
            resources.ApplyResources(this.covenanteeComboBox, "covenanteeComboBox");
            this.covenanteeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.covenanteeComboBox.FormattingEnabled = true;
            this.covenanteeComboBox.Name = "covenanteeComboBox";
            this.covenanteeComboBox.SelectedIndexChanged += new System.EventHandler(this.covenanteeComboBox_SelectedIndexChanged);
            // 
            // covenanteeNameLabel
            // 
            resources.ApplyResources(this.covenanteeNameLabel, "covenanteeNameLabel");
            this.covenanteeNameLabel.Name = "covenanteeNameLabel";
            // 
            // mediaPlanGroupBox
            // 
            resources.ApplyResources(this.mediaPlanGroupBox, "mediaPlanGroupBox");
            this.mediaPlanGroupBox.Controls.Add(this.mediaPlanComboBox);
            this.mediaPlanGroupBox.Controls.Add(this.mediaPlanLabel);
            this.mediaPlanGroupBox.Name = "mediaPlanGroupBox";
            this.mediaPlanGroupBox.TabStop = false;
            // 
            // mediaPlanComboBox
            // 
            resources.ApplyResources(this.mediaPlanComboBox, "mediaPlanComboBox");
            this.mediaPlanComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mediaPlanComboBox.FormattingEnabled = true;
            this.mediaPlanComboBox.Name = "mediaPlanComboBox";
            this.mediaPlanComboBox.SelectedIndexChanged += new System.EventHandler(this.mediaPlanComboBox_SelectedIndexChanged);
            // 
            // mediaPlanLabel
            // 
            resources.ApplyResources(this.mediaPlanLabel, "mediaPlanLabel");
            this.mediaPlanLabel.Name = "mediaPlanLabel";
            // 
            // acceptButton
            // 
            resources.ApplyResources(this.acceptButton, "acceptButton");
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.UseVisualStyleBackColor = true;
            this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
            // 
            // showVersions
            // 
            resources.ApplyResources(this.showVersions, "showVersions");
            this.showVersions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.showVersions.FormattingEnabled = true;
            this.showVersions.Name = "showVersions";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // addDiscountsCheckBox
            // 
            resources.ApplyResources(this.addDiscountsCheckBox, "addDiscountsCheckBox");
            this.addDiscountsCheckBox.Name = "addDiscountsCheckBox";
            this.addDiscountsCheckBox.UseVisualStyleBackColor = true;
            // 
            // addRollInfoCheckBox
            // 
            resources.ApplyResources(this.addRollInfoCheckBox, "addRollInfoCheckBox");
            this.addRollInfoCheckBox.Name = "addRollInfoCheckBox";
            this.addRollInfoCheckBox.UseVisualStyleBackColor = true;
            // 
            // cancelBtn
            // 
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // eP
            // 
            this.eP.ContainerControl = this;
            // 
            // UnloadListTypes
            // 
            resources.ApplyResources(this.UnloadListTypes, "UnloadListTypes");
            this.UnloadListTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UnloadListTypes.FormattingEnabled = true;
            this.UnloadListTypes.Name = "UnloadListTypes";
            // 
            // outputLabel
            // 
            resources.ApplyResources(this.outputLabel, "outputLabel");
            this.outputLabel.Name = "outputLabel";
            // 
            // viewEmptyCells
            // 
            resources.ApplyResources(this.viewEmptyCells, "viewEmptyCells");
            this.viewEmptyCells.Name = "viewEmptyCells";
            this.viewEmptyCells.UseVisualStyleBackColor = true;
            // 
            // viewEmptyRows
            // 
            resources.ApplyResources(this.viewEmptyRows, "viewEmptyRows");
            this.viewEmptyRows.Name = "viewEmptyRows";
            this.viewEmptyRows.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.schedulesComboBox);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // schedulesComboBox
            // 
            resources.ApplyResources(this.schedulesComboBox, "schedulesComboBox");
            this.schedulesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.schedulesComboBox.FormattingEnabled = true;
            this.schedulesComboBox.Name = "schedulesComboBox";
            this.schedulesComboBox.SelectedIndexChanged += new System.EventHandler(this.OnScheduleIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.viewEmptyRows);
            this.Controls.Add(this.viewEmptyCells);
            this.Controls.Add(this.UnloadListTypes);
            this.Controls.Add(this.outputLabel);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.addRollInfoCheckBox);
            this.Controls.Add(this.addDiscountsCheckBox);
            this.Controls.Add(this.showVersions);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.mediaPlanGroupBox);
            this.Controls.Add(this.acceptButton);
            this.Controls.Add(this.covenanteeGroupBox);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MediaPlanReportForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.OnDialogLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.covenanteeGroupBox.ResumeLayout(false);
            this.covenanteeGroupBox.PerformLayout();
            this.mediaPlanGroupBox.ResumeLayout(false);
            this.mediaPlanGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.eP)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion

    
    }
}
