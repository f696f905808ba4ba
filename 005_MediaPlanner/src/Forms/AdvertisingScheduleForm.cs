/*
 * Edits the advertising schedule of one network and one schedule day by day, and implements
 * IAdvertisingScheduleEditor so helper objects can read back the component, grid view, network,
 * schedule, horizontal cells, content checker and mediaplan locks. The constructor stores its
 * inputs and seeds the date range without raising events. OnFormLoad then builds the grids for
 * that date and raises DateTimeChanged by hand. Later date moves go through the CurrentDate
 * setter: the DateTimeChanging handler saves pending edits, shifts the date range, stops the
 * conflict thread and rebuilds, and the DateTimeChanged handler refreshes the label and may start
 * a new conflict thread. OnFormClosed undoes the load-time wiring, stops the timer and thread,
 * saves the layout and logs the close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MediaPlanner;
using MediaPlanner.ObjectModel;
using MediaPlanner.ObjectModel.GridCells;
using SourceGrid;
using storm.controls;
using storm.controls.planningGrid;
using WindowState = System.Windows.Forms.FormWindowState;
using Cell = SourceGrid.Cells.Cell;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Timer = System.Windows.Forms.Timer;

namespace MediaPlanner.Forms
{  
    public partial class AdvertisingScheduleForm : Form, IAdvertisingScheduleEditor
    {
        #region Private members

        /// <summary>
        /// Grid model read by the day checker, both on the UI thread and on DayCheckerThread,
        /// through GetBlock, IsDayClosed and RowsCount; it is also returned by
        /// GetAdvertisingGridView.
        /// </summary>
        private AdvertisingGridView advertisingGridView;
        private MediaPlannerControl CurrentComponent;
        private Network AdvertisingNetwork;
        private Schedule AdvertisingSchedule;
        /// <summary>
        /// Start of the loaded date range. All three dates start equal in the constructor, and only
        /// AdvertisingScheduleForm_DateTimeChanging moves them afterwards.
        /// </summary>
        private DateTime AdvertisingDateBegin;
        private DateTime currentDate;
        private DateTime AdvertisingDateEnd;
        /// <summary>
        /// Taken from the component setting MediaPlanDefaultPeriodView in the constructor.
        /// </summary>
        private int DaysCount;
        private bool ContainsChanges;
        /// <summary>
        /// Set to true in the constructor.
        /// </summary>
        private bool OnlySelectedMediaplanSpots;
        /// <summary>
        /// Phonogram sets keyed by an int id; it is created empty in the constructor.
        /// </summary>
        private Dictionary<int, BindingSet<Phonogram>> MediaplanSpots;
        private ToolStripMenuItem CopyHGSpots;
        private ToolStripMenuItem PasteWithAppend;
        private ToolStripMenuItem PasteWithRewrite;
        private ToolStripMenuItem CopyVGSpots;
        private ToolStripMenuItem PasteVGSpots;
        private ToolStripMenuItem SpotProperty;
        private ToolStripMenuItem OpenMediaplanItem;
        private ToolStripMenuItem SelectMediaplanItem;
        private GridSettings gridSettings;
        /// <summary>
        /// Created with this form as its editor; conflict results come back through
        /// OnCheckSpotsConflictDone.
        /// </summary>
        private AdvertisingGridContentChecker verticalGridChecker;
        /// <summary>
        /// Lowest-priority thread that runs CloseDayChecker. StartDayChecker replaces the reference
        /// on each run, and AbortDayChecker stops it on date changes and on close.
        /// </summary>
        private Thread DayCheckerThread;
        /// <summary>
        /// Created in the constructor, but it gets its Tick handler only in OnFormLoad;
        /// OnFormClosed stops it, unhooks it and disposes it.
        /// </summary>
        private Timer TooltipTimer;
        /// <summary>
        /// Built for the current component. Its OnError handler is attached in OnFormLoad and
        /// detached in OnFormClosed.
        /// </summary>
        private MultiLockEditor MultiLockEditorObject;
        private bool RebuildProcessData;
        private ReferenceSet<Phonogram>.ReferenceItem tmpSpotRef;
        private bool justChecking;

        /// <summary>
        /// Определяет количество дополнительных строк горизонтальной сетки
        /// </summary>
        private const int StaticHorizGridRows = 3;
        /// <summary>
        /// Определяет количество дополнительных колонок горизонтальной сетки
        /// </summary>
        private const int StaticHorizGridCols = 3;
        /// <summary>
        /// Определяет количество дополнительных строк вертикальной сетки
        /// </summary>
        private const int StaticVerticalGridRows = 3;
        /// <summary>
        /// Определяет количество дополнительных колонок вертикальной сетки
        /// </summary>
        private const int StaticVerticalGridAdditionCols = 3;
        /// <summary>
        /// Определяет не участвующую в просмотре нижнюю строку сеток 
        /// </summary>
        private const int BottomEmptyRow = 1;
        /// <summary>
        /// ID объекта для сохранения настроек (размер, положение окна)
        /// </summary>
        private string SettingsPath = "AdvertisingScheduleForm";
        /// <summary>
        /// Фильтр для колонки списка медиапланов
        /// </summary>
        private ExternalStatusFilter MediaplanGridFilter = new ExternalStatusFilter();
        /// <summary>
        /// Список доступных типов оплаты
        /// </summary>
        private List<PaymentType> PaymentTypes = new List<PaymentType>();

        /// <summary>
        /// Список медиапланов, которые заблокированы для редактирования
        /// </summary>
        private List<LockedMediaplan> readOnlyMediaplansId = new List<LockedMediaplan>();

        /// <summary>
        /// Загруженные медиапланы по их ID
        /// </summary>
        private Dictionary<int, MediaPlan> LoadedMediaplans = new Dictionary<int, MediaPlan>();

        /// <summary>
        /// Позиция вызова контекстного меню
        /// </summary>
        private Point ContextMenuPosition = Point.Empty;

        #region Менеджер комбинаций клавиш на форме
        /// <summary>
        /// ID действия "Закрыть форму" (Esc)
        /// </summary>
        private Guid ShortcutId = Guid.NewGuid();
        #endregion

        #region UI Events
        /// <summary>
        /// Очередь эвентов, сработавших в процессе обработки других эвентов, когда форма заблокирована.
        /// </summary>
        private Queue<UiEvents> uiEventsQueue = new Queue<UiEvents>();
        #endregion


        /// <summary>
        /// Состояния кнопок в меню вертикальной сетки
        /// </summary>
        private Dictionary<MenuItemsAvailableState, List<object>> menuItemsAvailable = new Dictionary<MenuItemsAvailableState, List<object>>();
        /// <summary>
        /// Mediaplan grid columns that get a FilterUsed handler in OnFormLoad and are checked in
        /// OnMediaplanListColumnFilterUsed. Each name must match a DataGridViewTextBoxColumnEx in
        /// AdvertisingMediaplansGrid, because both loops cast and dereference the column without
        /// checks.
        /// </summary>
        private string[] MediaplanColumns = new string[] {"mediaplanNameColumn2", "Balance", "User", "mediaPlanStatusColumn"};
        #endregion

        #region Form controls

        private IContainer components;
        private SplitContainer MainContainer;
        private SplitContainer LeftSplitContainer;
        private SplitContainer RightSplitContainer;
        private DataGridViewEx SpotsGrid;
        private ToolStrip SpotsToolStrip;
        private ToolStripLabel toolStripLabel2;
        private ToolStripButton removeTrailerToolStripButton;
        private ToolStripButton createSpotCopyToolStripButton;
        private ToolStripButton changeTrailerToolStripButton;
        private ToolStripDropDownButton addTrailerBtn;
        private ToolStripMenuItem addTrailerMenuItem1;
        private ToolStripMenuItem addTrailerMenuItem2;
        private ToolStripMenuItem addTrailerMenuItem3;
        private ToolStripButton playTrailerToolStripButton;
        private ToolStrip MediaplanToolStrip;
        private ToolStripLabel mediaplanToolStripLabel;
        private ToolStripLabel mediaplanFilterLabel;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton mediaPlanAirCertificateReportBtn;
        private ToolStripButton mediaPlanReportToolStripBtn;
        private ToolStripButton changeMediaplanToolStripButton;
        private ToolStripButton clearFiltersBtn;
        private DataGridViewEx AdvertisingMediaplansGrid;
        private PlanningGrid planningGrid1;
        private BindingSource MediaPlansBindingSource;
        private BindingSource SpotsGridBindingSource;
        private ToolStrip GridsToolStrip;
        private ToolStripButton advertisingBlocksBtn;
        private ToolStripButton newsBlocksBtn;
        private ToolStripButton showBlocksBtn;
        private ToolStripButton musicBlocksBtn;
        private ToolStripButton untypedBlocksBtn;
        private ToolStripButton onlyFilledRowsBtn;
        private ToolStripButton showConflictButton;
        private System.Windows.Forms.TextBox NetworkNameTextbox;
        private System.Windows.Forms.TextBox ScheduleNameTextbox;
        private System.Windows.Forms.Button ChangeScheduleBtn;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button SettingsButton;
        private System.Windows.Forms.Button prevDateBtn;
        private System.Windows.Forms.Button nextDateBtn;
        private System.Windows.Forms.Button SaveAndExitBtn;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Button ApplyBtn;
        /// <summary>
        /// Source of the cells returned by GetHorizontalCell.
        /// </summary>
        private SourceGrid.Grid HorizontalGrid;
        private SourceGrid.Grid VerticalGrid;
        private ContextMenuStrip HorizontalGridContextMenu;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton BlockOccupationBtn;
        private ToolStripButton BlockFreeSecondsOccupationBtn;
        private ToolStripButton BlockFillSecondsOccupationBtn;
        private System.Windows.Forms.Label CurrentDateLabel;
        private GridContextMenu mediaplansContextMenu;
        private GridContextMenu spotsContextMenu;
        private ContextMenuStrip HorizontalGridSmallContextMenu;
        private ContextMenuStrip VerticalGridContextMenu;
        private ToolStripButton armourMpBtnFilter;
        private ToolStripButton approveMpBtnFilter;
        private ToolStripButton airMpBtnFilter;
        private ToolStripButton blockedMpBtnFilter;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton addSpotToVerticalGrid;
        private ToolStripButton removeSpotFromVerticalGrid;
        private ToolStripButton playSpotInVerticalGrid;
        private ToolStripButton openSpotPropertiesOnVerticalGrid;
        private ToolStripButton openMediaplanForSpotOnVerticalGrid;
        private ContextMenuStrip MainFormMenu;
        private ToolStripMenuItem SettingsToolStripMenuItem;
        private ToolStripMenuItem ConflictsToolStripMenuItem;
        private ToolStripMenuItem CloseDayToolStripMenuItem;
        private ToolStripMenuItem ControlPanelsToolStripMenuItem;
        private ToolStripMenuItem StatusFiltersToolStripMenuItem;
        private ToolStripMenuItem BlockFiltersToolStripMenuItem;
        private ListView ConflictsList;
        private DataGridViewTextBoxColumnEx trailerNumberColumn;
        private DataGridViewTextBoxColumn trailersDbId;
        private DataGridViewTextBoxColumn PlanIdentifier;
        private DataGridViewTextBoxColumnEx trailerTextColumn;
        private DataGridViewTextBoxColumnEx trailerLengthColumn;
        private DataGridViewTextBoxColumnEx trailerTypeColumn;
        private DataGridViewTextBoxColumn PlaceWay;
        private DataGridViewImagedComboBox SpotLinkType;
        private DataGridViewTextBoxColumn userAttrActivity;
        private DataGridViewTextBoxColumn userAttrVoice;
        private DataGridViewTextBoxColumn spotsCount;
        private DataGridViewTextBoxColumn mediaPlanColum;
        private DataGridViewTextBoxColumn externalPhsColumn;
        private DataGridViewTextBoxColumn mediaPlanNameColumn;
        private ToolStripButton filterSpotsButton;
        private ToolStripButton changeFederalSpot;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton mediaPlanExtractScheduleBtn;
        private DataGridViewTextBoxColumn mediaPlanIdColumn;
        private DataGridViewTextBoxColumnEx mediaplanNameColumn2;
        private DataGridViewTextBoxColumnEx mediaPlanStatusColumn;
        private DataGridViewColoredColumn PaymentWay;
        private DataGridViewTextBoxColumn spotExists;
        private DataGridViewTextBoxColumnEx Covenantee;
        private DataGridViewTextBoxColumnEx Balance;
        private DataGridViewTextBoxColumnEx User;
        private DataGridViewTextBoxColumnEx description;
        private DataGridViewImagedColumn MediaplanType;
        private DataGridViewTextBoxColumn Schedules;
        private DataGridViewTextBoxColumn Editor;
        private DataGridViewTextBoxColumn mediaplanTypeId;
        private DataGridViewTextBoxColumn mediaplanStatusId;
        private DataGridViewTextBoxColumn paymentWayId;
        private DataGridViewTextBoxColumn PaymentColor;
        private Timer updateUITimer;

        #endregion

        #region WinAPI

        /// <summary>
        /// Imports user32 ReleaseCapture, which releases mouse capture held by a window of the
        /// calling thread.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Imports user32 SendMessage, which delivers a window message synchronously and returns
        /// the handler's result.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        #endregion

        #region Events Definition

        /// <summary>
        /// Изменение даты в форме
        /// </summary>
        public event ChangeDateTime DateTimeChanged;

        /// <summary>
        /// Изменение даты в форме
        /// </summary>
        public event ChangeDateTime DateTimeChanging;

        /// <summary>
        /// Event for catch on extract schedule finish
        /// </summary>
        public event ExtractScheduleFinish OnExtractScheduleFinish;
        #endregion

        #region Properties

        /// <summary>
        /// Текущая дата формы
        /// </summary>
        private DateTime CurrentDate
        {
            // Returns the backing field. The constructor writes that field directly so that no
            // change events fire.
            get { return currentDate; }
            set
            {
                // With no DateTimeChanging subscriber the new value is dropped, not stored. This
                // is the case once OnFormClosed has unsubscribed, so after that setting the date
                // does nothing.
                if (this.DateTimeChanging == null)
                    return;

                // A subscriber that returns false vetoes the change, for example when saving
                // pending edits fails, and the form stays on the old date.
                if (!this.DateTimeChanging(value))
                    return;

                // The value is stored only after the changing handler has run, so inside that
                // handler CurrentDate still returns the old date, which the handler uses for its
                // direction test.
                currentDate = value;

                if (this.DateTimeChanged == null)
                    return;

                // Raised only after the field holds the new date, so listeners read the new value.
                this.DateTimeChanged(currentDate);
            }
        }

        #endregion

        #region IAdvertisingScheduleEditor

        public MediaPlannerControl GetMediaPlannerControl()
        {
            return CurrentComponent;
        }

        public AdvertisingGridView GetAdvertisingGridView()
        {
            return advertisingGridView;
        }

        public Network GetCurrentNetwork()
        {
            return AdvertisingNetwork;
        }

        public Schedule GetCurrentSchedule()
        {
            return AdvertisingSchedule;
        }

        public SourceGrid.Cells.ICell GetHorizontalCell(int row)
        {
            // Always reads column index StaticHorizGridCols (3) of the requested row.
            return HorizontalGrid[row, StaticHorizGridCols];
        }

        public AdvertisingGridContentChecker GetContentChecker()
        {
            return verticalGridChecker;
        }

        public bool IsObjectLocked(int mediaplanId)
        {
            // Linear search by Id over the locked list; it returns false when the list is empty.
            return readOnlyMediaplansId.Exists(lockObj => lockObj.Id == mediaplanId);
        }

        #endregion

        #region Ctor
        /// <summary>
        /// Create advertising schedule form for specified component by network and schedule
        /// </summary>
        /// <param name="component">Media planner component reference</param>
        /// <param name="net">Network for editing</param>
        /// <param name="sched">Schedule for editing</param>
        /// <param name="dateTime">First day for show</param>
        public AdvertisingScheduleForm(MediaPlannerControl component, Network net, Schedule sched, DateTime dateTime)
        {
            // Designer controls must exist before any field setup or event wiring touches them.
            this.InitializeComponent();
            // Both date handlers are attached here, so the CurrentDate setter works from
            // construction until OnFormClosed detaches them.
            this.DateTimeChanged += this.AdvertisingScheduleForm_DateTimeChanged;
            this.DateTimeChanging += this.AdvertisingScheduleForm_DateTimeChanging;

            this.CurrentComponent = component;
            this.AdvertisingNetwork = net;
            this.AdvertisingSchedule = sched;

            // Writes the field, not the property, so DateTimeChanging does not save or rebuild
            // before the form has loaded; begin and end start collapsed onto this one day.
            this.currentDate = this.AdvertisingDateBegin = this.AdvertisingDateEnd = dateTime;
            this.DaysCount = this.CurrentComponent.Settings.MediaPlanDefaultPeriodView;

            this.IndicateChanges(false);

            this.OnlySelectedMediaplanSpots = true;
            this.MediaplanSpots = new Dictionary<int, BindingSet<Phonogram>>();

            // Passes this form as the editor, so the checker reads grid and lock state back
            // through the IAdvertisingScheduleEditor methods.
            this.verticalGridChecker = new AdvertisingGridContentChecker(this);
            this.verticalGridChecker.OnCheckConflictDone += new CheckConflictDone(this.OnCheckSpotsConflictDone);

            // No Tick handler is attached here; OnFormLoad adds it once the vertical grid tooltip
            // is set up.
            this.TooltipTimer = new Timer();
            this.MultiLockEditorObject = new MultiLockEditor(this.CurrentComponent);
        }
        #endregion

        #region Events Code

        /// <summary>
        /// Runs once when the form loads. It wires lock errors, restores layout and column sources,
        /// loads payment types, builds the grids for CurrentDate, fills both context menus, hooks
        /// the column filters and shortcuts, and then announces the date. Placement methods,
        /// tooltip, conflict list and spot types are set up afterwards, and the open is logged.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            // Обрабатываем события отказа блокирования.
            this.MultiLockEditorObject.OnError += MultiLockEditorObjectError;

            // Загрузка позиции окна
            this.LoadLayout();

            // Подгружаем image pair для дерева размещений
            this.SetImageCollectionForListView();

            // PaymentColor
            PaymentColor.DataPropertyName = "PaymentColor";

            // MediaplanType
            this.MediaplanType.ImageIdDataSource = "mediaplanTypeId";
            // Only mediaplan type id 1 gets an image here; the image id is read from the
            // mediaplanTypeId data column.
            this.MediaplanType.ImagePairs = new List<ImageViewPair>();
            this.MediaplanType.ImagePairs.Add(new ImageViewPair(1, MediaPlanner.Properties.Resources.A));

            // Grid settings
            this.gridSettings = new GridSettings(this.CurrentComponent, this);
            // Список типов оплаты
            PaymentTypes = CurrentComponent.DataAccessor.GetPaymentTypes();

            //
            // Filling dynamic form elements and other final form initializing routines
            //
            this.RebuildFormAndUpdateData(CurrentDate);
            // The context menus are filled after the grids have been built for the current date.
            this.FillHorizontaGridContextMenu();
            this.FillVerticalGridContextMenu();

            // Форма мед-плана
            DataGridViewTextBoxColumnEx column;
            // Hooks the filter event of each listed column, so using any of these filters updates
            // the visibility of clearFiltersBtn.
            foreach (string colName in MediaplanColumns)
            {
                column = (DataGridViewTextBoxColumnEx)AdvertisingMediaplansGrid.Columns[colName];
                column.FilterUsed += this.OnMediaplanListColumnFilterUsed;
            }

            // Настраиваем комбинации клавиш
            this.RegisterShortcutEvents(CurrentComponent);

            // Raises DateTimeChanged directly instead of assigning CurrentDate, so the changing
            // handler does not save or rebuild again after the rebuild above. Only the label and
            // the day checker run.
            if (this.DateTimeChanged != null)
            {
                this.DateTimeChanged(CurrentDate);
            }

            // Тип спот-ссылки
            SpotLinkType.DisplayMember = "Name";
            // Cells store the TrailerPlacementMethod value and show the localized Name; there are
            // six choices.
            SpotLinkType.ValueMember = "Method";
            SpotLinkType.DataSource = new List<PlacementMethod>(
                   new PlacementMethod[]
	            {
	                new PlacementMethod(TrailerPlacementMethod.ClockBound, MediaPlanner.Properties.Resources.Str_ClockBound),
	                new PlacementMethod(TrailerPlacementMethod.Unbound, MediaPlanner.Properties.Resources.Str_Unbound),
	                new PlacementMethod(TrailerPlacementMethod.FirstInBlock, MediaPlanner.Properties.Resources.Str_FirstInBlock),
	                new PlacementMethod(TrailerPlacementMethod.SecondInBlock, MediaPlanner.Properties.Resources.Str_SecondInBlock),
	                new PlacementMethod(TrailerPlacementMethod.ThirdInBlock, MediaPlanner.Properties.Resources.Str_ThirdInBlock),
	                new PlacementMethod(TrailerPlacementMethod.LastInBlock, MediaPlanner.Properties.Resources.Str_LastInBlock),
	            }
                );
            // Five image pairs with ids 1 to 5 are registered for the link type column.
            SpotLinkType.ImagePairs = new List<ImageViewPair>();
            SpotLinkType.ImagePairs.Add(new ImageViewPair(1, MediaPlanner.Properties.Resources.C_0));
            SpotLinkType.ImagePairs.Add(new ImageViewPair(2, MediaPlanner.Properties.Resources.C_1));
            SpotLinkType.ImagePairs.Add(new ImageViewPair(3, MediaPlanner.Properties.Resources.C_2));
            SpotLinkType.ImagePairs.Add(new ImageViewPair(4, MediaPlanner.Properties.Resources.C_3));
            SpotLinkType.ImagePairs.Add(new ImageViewPair(5, MediaPlanner.Properties.Resources.C_4)); 
            
            // Подсказка на вертикальной сетке
            this.VerticalGrid.ToolTip.ToolTipTitle = MediaPlanner.Properties.Resources.Str_SpotTooltipTitle;
            this.VerticalGrid.ToolTip.ToolTipIcon = ToolTipIcon.Info;
            this.VerticalGrid.ToolTip.IsBalloon = false;
            // Attached here and detached in OnFormClosed, so tooltip ticks are handled only while
            // the form is open.
            this.TooltipTimer.Tick += OnTooltipTimerTick;

            ConflictsList.View = View.Details;

            // The id column is renamed with a "~" prefix and hidden.
            this.mediaPlanIdColumn.Name = "~mediaPlanIdColumn";
            this.mediaPlanIdColumn.Visible = false;

            // Runs after both context menus are filled in the lines above.
            this.FillAvailableMenuItemsState();

            this.UpdateSpotTypesDropDown();

            #region Write log
            // Open log entry with the network and schedule ids and names and the current date;
            // OnFormClosed writes the matching close entry.
            StringBuilder logText = new StringBuilder();
            logText.Append("@ Open advertising schedule ");
            logText.AppendFormat("@ Network={0}({1}), ", AdvertisingNetwork.Id, AdvertisingNetwork.Name);
            logText.AppendFormat("Schedule={0}({1}), ", AdvertisingSchedule.Id, AdvertisingSchedule.Name);
            logText.AppendFormat("Date={0}", currentDate.ToShortDateString());
            this.CurrentComponent.WriteLog(logText.ToString(), Utilities.Actions.Open_AdvertisingSchedule);
            #endregion

        }
        /// <summary>
        /// Rebuilds the add-spot drop-down with one item per SpotShowType of the component and
        /// keeps the type in the item's Tag. Clearing first prevents duplicates on repeat calls,
        /// and it also removes any items the designer placed there.
        /// </summary>
        private void UpdateSpotTypesDropDown()
        {
            addTrailerBtn.DropDownItems.Clear();

            foreach (SpotShowType type in CurrentComponent.SpotShowTypes)
            {
                var newItem = new ToolStripMenuItem();
                newItem.Text = type.Name;
                newItem.Tag = type;
                newItem.Click += SpotTypeToolStripItemClick;

                addTrailerBtn.DropDownItems.Add(newItem);
            }
        }
        private void SpotTypeToolStripItemClick(object sender, EventArgs e)
        {
            // The sender is always one of the items built in UpdateSpotTypesDropDown, whose Tag
            // holds the SpotShowType.
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            SpotShowType type = (SpotShowType)item.Tag;

            this.AddTrailer(type);
        }

        /// <summary>
        /// The parameter shadows the field, and CurrentDate still holds the old date here.
        /// Returning false makes the setter keep the old date.
        /// </summary>
        private bool AdvertisingScheduleForm_DateTimeChanging(DateTime currentDate)
        {
            // Pending edits are saved before anything moves; if saving fails, the date change is
            // refused.
            if (!this.DoSaveChanges(CommitedOperations.ThirdOperation))
                return false;

            // Moving back sets the begin to the new date and pulls the end back one day. From
            // begin = end = 10th to the 9th, both become the 9th.
            if (currentDate < CurrentDate)
            {
                AdvertisingDateBegin = currentDate;
                AdvertisingDateEnd -= TimeSpan.FromDays(1);
            }

            // Moving forward pushes the begin one day and sets the end to the new date. From begin
            // = end = 10th to the 13th, the range becomes 11th..13th. The same date enters neither
            // branch, but the form still rebuilds.
            if (currentDate > CurrentDate)
            {
                AdvertisingDateBegin += TimeSpan.FromDays(1);
                AdvertisingDateEnd = currentDate;
            }

            // Stops the checker for the old date before advertisingGridView is rebuilt, so the
            // thread does not walk blocks that are being replaced.
            AbortDayChecker();

            // Rebuilds with the new date before the setter stores it in the field.
            this.RebuildFormAndUpdateData(currentDate);

            return true;
        }

        /// <summary>
        /// Runs after the field is updated and also once from OnFormLoad.
        /// </summary>
        private bool AdvertisingScheduleForm_DateTimeChanged(DateTime currentDate)
        {
            this.CurrentDateLabel.Text = currentDate.ToShortDateString();
            UpdateClosedDayButtonTitle();

            return true;
        }

        #region Conflict checkThread
        /// <summary>
        /// The thread is not marked as background, so it is a foreground thread and runs at lowest
        /// priority.
        /// </summary>
        private void CreateDayCheckerThread()
        {
            DayCheckerThread = new Thread(CloseDayChecker);
            DayCheckerThread.Name = "ConflictDayCheckerThread";
            DayCheckerThread.Priority = ThreadPriority.Lowest;
            DayCheckerThread.Start();

        }

        /// <summary>
        /// Tries to stop any running check before the reference is replaced by a new thread.
        /// </summary>
        private void StartDayChecker()
        {
            AbortDayChecker();
            CreateDayCheckerThread();
        }

        private void AbortDayChecker()
        {
            // Aborts only when the state is exactly Running. A thread that is unstarted, finished,
            // or blocked in a wait or sleep is left alone.
            if ((DayCheckerThread != null) && (DayCheckerThread.ThreadState == ThreadState.Running))
            {
                DayCheckerThread.Abort();
            }
        }

        /// <summary>
        /// Despite its name it sets no text. When the grid has a first block and that day is not
        /// closed, it starts the background conflict check; with no block or a closed day it does
        /// nothing.
        /// </summary>
        private void UpdateClosedDayButtonTitle()
        {
            // A null block means the grid has no content at that position, and no check is
            // started.
            GridBlock firstBlock = this.advertisingGridView.GetBlock(0, 0);

            if (firstBlock == null)
            {
                return;
            }

            bool isDayClosed = this.advertisingGridView.IsDayClosed(firstBlock);

            if (isDayClosed) return;

            StartDayChecker();
        }

        /// <summary>
        /// Thread body. It walks every grid row, checks the block at column 0 of that row, skips
        /// rows without a block, and returns at the first block that has conflicts, so later rows
        /// are left unchecked.
        /// </summary>
        private void CloseDayChecker()
        {
            for (int rowsCount = 0; rowsCount < this.advertisingGridView.RowsCount; rowsCount++)
            {
                GridBlock gBlock = this.advertisingGridView.GetBlock(0, rowsCount);
                if (gBlock == null)
                {
                    continue;
                }


                GridBlockConflicts conflicts = new GridBlockConflicts(gBlock);
                // Runs on DayCheckerThread, not the UI thread, and calls back into this form as
                // the editor.
                conflicts.CheckConflicts(this, true);

                if (conflicts.ConflictExists())
                {
                    return;
                }
            }
        }

        private void SetButtonBgrConflictColor(System.Windows.Forms.Button btn)
        {
            btn.BackColor = Color.OrangeRed;
        }

        #endregion
        #endregion

        #region Обработчики управляющих кнопок
        /// <summary>
        /// Вызываем при закрытии формы. Снимаем блокировки, отписываемся от событий и сохраняем настройки формы
        /// </summary>
        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // Everything runs in one try, so if a step throws, the later steps are skipped and
            // only the message is passed to CurrentComponent.SendMessage.
            try
            {
                // Mediaplan locks are released first, before any other teardown can throw.
                this.UnlockMediaplans();

                this.MultiLockEditorObject.OnError -= MultiLockEditorObjectError;

                this.TooltipTimer.Stop();
                this.TooltipTimer.Tick -= OnTooltipTimerTick;
                this.TooltipTimer.Dispose();

                // Stops a running conflict check so it does not keep reading the grid after the
                // form is gone.
                this.AbortDayChecker();

                this.UnRegisterVerticalGridEvents();
                this.UnRegisterHorizontalGridEvents();
                this.UnRegisterShortcutEvents(CurrentComponent);
                //
                // Контекстное меню горизонтальной сетки
                //
                for (int i = 0; i < HorizontalGridContextMenu.Items.Count; i++)
                {
                    // The as-cast skips separators and other non-menu items in the horizontal grid
                    // menu.
                    ToolStripMenuItem menuItem = HorizontalGridContextMenu.Items[i] as ToolStripMenuItem;
                    if (menuItem != null)
                    {
                        menuItem.Click -= this.CallEvent;
                    }
                }
                this.CopyHGSpots.Click -= CopySpots_Click;
                this.PasteWithAppend.Click -= PasteWithAppend_Click;
                this.PasteWithRewrite.Click -= PasteWithRewrite_Click;

                //
                // Контекстное меню вертикальной сетки
                //
                this.CopyVGSpots.Click -= CopyVGSpots_Click;
                this.PasteVGSpots.Click -= PasteVGSpots_Click;
                this.SpotProperty.Click -= SpotProperty_Click;
                this.OpenMediaplanItem.Click -= OpenMediaplanItem_Click;
                this.SelectMediaplanItem.Click -= SelectMediaplan_Click;

                // After this the CurrentDate setter finds no DateTimeChanging subscriber and
                // ignores new dates.
                this.DateTimeChanged -= this.AdvertisingScheduleForm_DateTimeChanged;
                this.DateTimeChanging -= this.AdvertisingScheduleForm_DateTimeChanging;

                // Saves the window layout under SettingsPath, mirroring LoadLayout in OnFormLoad.
                this.SaveLayout();

                #region Write log
                StringBuilder logText = new StringBuilder();
                logText.Append("@ Close advertising schedule ");
                logText.AppendFormat("@ Network={0}({1}), ", AdvertisingNetwork.Id, AdvertisingNetwork.Name);
                logText.AppendFormat("Schedule={0}({1}), ", AdvertisingSchedule.Id, AdvertisingSchedule.Name);
                logText.AppendFormat("Date={0}", currentDate.ToShortDateString());
                this.CurrentComponent.WriteLog(logText.ToString(), Utilities.Actions.Close_AdvertisingSchedule);
                #endregion
            }
            catch (Exception ex)
            {
                // Close-time errors go to the component as a message instead of propagating out of
                // the Closed event.
                CurrentComponent.SendMessage(2, ex.Message);
            }
        }
        #endregion

        #region Mediaplans grid events
        // Показываем кнопку сброса фильтров, если в списке медиапланов установлен хотя бы один фильтр.
        private void OnMediaplanListColumnFilterUsed(object sender, EventArgs e)
        {
            // The button is hidden first and shown again only if some listed column still has an
            // active filter, so clearing the last filter hides it.
            clearFiltersBtn.Visible = false;
            foreach (string colName in MediaplanColumns)
            {
                DataGridViewTextBoxColumnEx column = (DataGridViewTextBoxColumnEx)AdvertisingMediaplansGrid.Columns[colName];
                if (column.IsFilter)
                {
                    // Stops at the first filtered column, since one filter is enough to show the
                    // button.
                    clearFiltersBtn.Visible = true;
                    return;
                }
            }
            
        }
        #endregion
    }
}
