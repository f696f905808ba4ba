/*
 * Holds the state for the media planner's settings dialog, a Windows Forms window whose many
 * designer-created controls are spread over tab pages. The constructor builds those controls
 * first, then keeps the planner control and the settings object it exposes. It also prepares an
 * empty map that will tie integer settings to their editing controls, and chooses the window title
 * from the requested option type. The remaining fields hold the current selections and lists of
 * planning data. Lists and selections start empty or null, and nothing in the constructor fills
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using recordid = System.Int32;
using storm.controls;
using storm.controls.planningGrid;
using Wintellect.PowerCollections;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Форма для изменения настроек MediaPlannerControl.
    /// </summary>
    /// <remarks>
    /// Порядок действий при добавлении новой настройки:
    /// добавить соответствующий аттрибут в класс MediaPlannerComponentSettings, 
    /// добавить соотвествующий контрол на одну из страниц формы. если это обычный 
    /// Int-параметр, то инициализации и применения не требуется, иначе
    /// проинициализировать его в OptionsForm_Load, применить в OkButton_Click, в
    /// аргументах метода. чтобы привязать контрол определенным типам - норм.
    /// </remarks>
    public partial class OptionsForm : Form
    {
        /// <summary>
        /// Assigned exactly once, in the constructor, so the null initializer never survives
        /// construction. The constructor dereferences the argument through component.Settings, so
        /// passing null throws a NullReferenceException before the form is usable.
        /// </summary>
        private readonly MediaPlannerControl component = null;

        /// <summary>
        /// Bindable collection of report templates. It stays null until something assigns it, so
        /// code reading it must allow for null.
        /// </summary>
        private BindingList<ReportTemplate> reportTemplates = null;
        /// <summary>
        /// The report template currently being worked on. Null means no template is selected.
        /// </summary>
        private ReportTemplate curReportTemplate = null;

        /// <summary>
        /// Both fields can be null, so the settings type is a reference type. After construction,
        /// settings points at the very object returned by component.Settings, not a copy, so any
        /// change made through it is seen by the control at once. tempSettings is a second,
        /// separate reference that starts null and is not set in the constructor.
        /// </summary>
        private MediaPlannerComponentSettings settings = null,
                                        tempSettings = null;

        /// <summary>
        /// Maps each integer setting to one pair made of a checkable group box and its text box.
        /// Because the setting is the key, a setting can map to only one pair. Calling Add with an
        /// existing setting throws ArgumentException, while the indexer replaces the pair. The
        /// constructor creates the dictionary empty, one per form instance.
        /// </summary>
        private Dictionary<Setting<int>, Pair<CheckableGroupBox, TextBox>>
        settingsBindings = null;

        /// <summary>
        /// The display item currently chosen for editing. Null when nothing is selected.
        /// </summary>
        private DisplayItem currentDisplayItem = null;

        /// <summary>
        /// The mouse action item currently chosen. Null when nothing is selected.
        /// </summary>
        MouseActionItem currentMouseActionItem = null;

        /// <summary>
        /// Created when the form is constructed, so it is never null. A BindingList raises
        /// ListChanged events when items are added or removed, which lets data-bound grids follow
        /// changes without rebinding.
        /// </summary>
        BindingList<PhonogramAttributeInfo> attributesList = 
            new BindingList<PhonogramAttributeInfo>();

        /// <summary>
        /// Region items. The list is created empty at construction, so it can be enumerated safely
        /// before anything is loaded.
        /// </summary>
        List<RegionItem> PresetsList=new List<RegionItem>();

        /// <summary>
        /// Networks, created empty at construction.
        /// </summary>
        List<Network> Networks = new List<Network>();

        /// <summary>
        /// Spot show types, created empty at construction.
        /// </summary>
        List<SpotShowType> SpotShowTypesList = new List<SpotShowType>();

        #region types

        /// <summary>
        /// Holds the OnlyPeriod default only until the constructor runs. The constructor always
        /// overwrites it with the optionType argument.
        /// </summary>
        OptionType CurrentOption=OptionType.OnlyPeriod;
            
        #endregion types

        private MouseActionItemDetail savedClick;

        private IContainer components;
        private TabControl optionsTabControl;
        private TabPage generalOptionsTabPage;
        private TabPage templatesTabPage;
        private Button cancelButton;
        private Button okButton;
        private CheckBox simplifiedStateControlСheckBox;
        private SplitContainer splitContainer1;
        private TextBox currencyNameTextBox;
        private Label currencyNameLabel;
        private OpenFileDialog openFileDialog;
        private ErrorProvider errorProvider;
        private TabPage colorsPage;
        private GroupBox groupBox1;
        private ColorDialog colorDialog;
        private ListBox elementsListBox;
        private Button useDefaultsButton;
        private Label elementsLabel;
        private Label backColorLabel;
        private ColorComboBox backColorComboBox;
        private Label foreColorLabel;
        private ColorComboBox foreColorComboBox;
        private Button customForeColorButton;
        private Button customBackColorButton;
        private Label label1;
        private TextBox defaultPhonogramDuration;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private TabPage ViewTabPage;
        private GroupBox groupBox2;
        private CheckBox ApprovedCheckBox;
        private CheckBox BlockedCheckBox;
        private CheckBox ClosedCheckBox;
        private CheckBox NoneCheckBox;
        private CheckBox ReservedCheckBox;
        private CheckBox agreedCheckBox;
        private CheckBox OnAirCheckBox;
        private GroupBox groupBox3;
        private Label label4;
        private TextBox defaultDirectInclusionDurationTextBox;
        private Label label6;
        private TextBox defaultDurationInnerPhonogramTextBox;
        private GroupBox fontGroupBox;
        private CheckBox boldCheckBox;
        private CheckBox italicCheckBox;
        private CheckBox underlineCheckBox;
        private TabPage mousePage;
        private Label label7;
        private ListBox mouseActionsListBox;
        private Label clickSensorLabel;
        private ListBox mouseClicksListBox;
        private Button removeMouseClickButton;
        private Timer doubleClickTimer;
        private TabPage attrConflictPage;
        private Label attrListLabel;
        private DataGridViewEx dataGridViewEx1;
        private BindingSource attrSource;
        private TabPage possibleConflicts;
        private Label label8;
        private DataGridViewTextBoxColumnEx dataGridViewTextBoxColumnEx1;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private DataGridViewEx dataGridViewEx2;
        private DataGridView dataGridPossibleConflicts;
        private DataGridViewTextBoxColumnEx ConflictType;
        private DataGridViewCheckBoxColumn Impossible;
        private DataGridViewTextBoxColumn Conflict;
        private CheckBox useStaticSpotsInBlock;
        private TabPage logSettingsPage;
        private CheckBox EnableLogWriter;
        private GroupBox cashbookBox;
        private Label label9;
        private TextBox CacheBookPath;
        private Button SetLogPathBtn;
        private FolderBrowserDialog FolderBrowser;
        private Label label10;
        private DataGridView ActionsDataGrid;
        private DataGridViewTextBoxColumn Action;
        private DataGridViewTextBoxColumnEx ActionName;
        private DataGridViewCheckBoxColumn Checked;
        private TabPage keyboardPage;
        private Label shortCutsLabel;
        private DataGridView ShortcutsDataGrid;
        private DataGridViewTextBoxColumn ShortCutAction;
        private DataGridViewTextBoxColumn ShortCutType;
        private DataGridViewTextBoxColumn ShortCutObjectId;
        private DataGridViewTextBoxColumn Shortcut;
        private DataGridViewTextBoxColumn ShortCutCode;
        private ComboBox SpotsViewStyleList;
        private Label label11;
        private TabPage presetEditorPage;
        private Label label12;
        private TreeView RegionsTreeView;
        private ContextMenuStrip PresetEditContextMenu;
        private ToolStripMenuItem AddRegionMenuItem;
        private ToolStripMenuItem RemoveRegionMenuItem;
        private Label SchedulesLabel;
        private CheckedListBox AvailableSchedules;
        private Button InsertScheduleBtn;
        private Button RemoveScheduleBtn;
        private Label label13;
        private ComboBox NetworksList;
        private TabPage paymentWayTabPage;
        private TextBox SpotsType;
        private Label label14;
        private Button RemoveSpotType;
        private Button AddSpotType;
        private Label label15;
        private CheckableGroupBox nonrepeatableIntervalCheckableGroupBox;
        private Label nonrepeatableIntervalLabel;
        private TextBox nonrepeatableIntervalTextBox;
        private CheckableGroupBox lengthControlOverflowCheckableGroupBox;
        private Label lengthControlOverflowLabel;
        private TextBox lengthControlOverflowTextBox;
        private DataGridViewTextBoxColumnEx attrNameColumn;
        private DataGridViewCheckBoxColumn checkConflictColumn;
        private CheckBox oneClientConflictCheck;
        private ComboBox severalSpotsInBlockList;
        private Label label16;
        private CheckBox voiceRepeatCheckBox;
        private NumericUpDown HorizontalGridScale;
        private Label label17;
        private ComboBox emptyPhLabelsList;
        private Label label19;
        private TabPage staticBlockOffsetPage;
        private DataGridView SheduleServiceDataGrid;
        private Label label20;
        private DataGridViewTextBoxColumn NetworkName;
        private DataGridViewTextBoxColumn StaticOffsetValue;
        private DataGridViewTextBoxColumn NetworkId;
        private DataGridView PaymentTypesDataGridView;
        private BindingSource PaymentTypesBindingSource;
        private CheckBox disableEqualsMpNameСheckBox;
        private CheckBox disallowAddSpotToOverflowBlockCheck;
        private Panel panel2;
        private DataGridView reportTemplatesGrid;
        private DataGridViewTextBoxColumn reportTemplateNameColumn;
        private DataGridViewComboBoxColumn reportTemplateApplicationColumn;
        private DataGridViewCheckBoxColumn IsActive;
        private DataGridViewTextBoxColumn reportTemplateIdColumn;
        private DataGridViewTextBoxColumn ActiveApplication;
        private DataGridViewTextBoxColumn ReportType;
        private DataGridViewTextBoxColumn TemplateStatus;
        private Panel panel1;
        private Button EditReportButton;
        private Button RemoveReport;
        private Button AddNewReport;
        private Button pasteFileButton;
        private Button pasteClipboardButton;
        private TabControl reportTemplateTabControl;
        private TabPage xmlTemplateTabPage;
        private TextBox xmlTemplateTextBox;
        private TabPage xsltTemplateTabPage;
        private TextBox xsltTemplateTextBox;
        private DataGridViewColoredColumn PaymentTypeColumn;
        private DataGridViewButtonColumn SetColorButtonColumn;
        private DataGridViewTextBoxColumn ColorTypeColumn;
        private GroupBox groupBox4;
        private CheckBox ApprovedForReadingCheckBox;
        private CheckBox OnAirForReadingCheckBox;
        private CheckBox ReservedForReadingCheckBox;
        private CheckBox BlockedForReadingCheckBox;
        private TabPage reportSaveParamsPage;
        private Button SelectCatalogButton;
        private TextBox ReportCatalogTextBox;
        private Label ReportSaveCatalogLabel;
        private GroupBox groupBox5;
        private RadioButton createNewReportRadioButton;
        private RadioButton askReportRadioButton;
        private RadioButton overrideReportRadioButton;
        private CheckBox openReportCheckBox;
        private CheckableGroupBox notEmptyBlockOverflowCheckableGroupBox;
        private Label notEmptyBlocklengthControlOverflowLabel;
        private TextBox notEmptyBlockOverflowLenghtTextBox;
        private CheckBox AutoNameGenerateCheckBox;
        private Label label2;
        private TextBox defaultPeridDelayForBillTextBox;
        private TabPage spotTypesPage;
        private ToolStrip toolStrip1;
        private ToolStripButton addSpotTypeButton;
        private ToolStripButton editSpotTypeButton;
        private ToolStripButton removeSpotTypeButton;
        private DataGridView SpotTypesDataGridView;
        private DataGridViewTextBoxColumn Id;
        private DataGridViewTextBoxColumn SpotTypeName;
        private GroupBox groupBox6;
        private CheckBox ApprovedForBalanceCheckBox;
        private CheckBox OnAirForBalanceCheckBox;
        private CheckBox ReservedForBalanceCheckBox;
        private CheckBox BlockedForBalanceCheckBox;
        private CheckBox ClosedForBalanceCheckBox;
        private CheckBox AgreedForBalanceCheckBox;
        private CheckBox NoneForBalanceCheckBox;
        private CheckBox BillAutoNameGenerateCheckBox;
        private TabPage accountingTabPage;
        private GroupBox groupBox7;
        private TextBox vatValueTextBox;
        private Label label3;
        private CheckBox vatEnableCheckBox;
        private CheckBox ExtInfoForOccupationTimeCheckBox;

        /// <summary>
        /// Инициализация экземпляра OptionsForm.
        /// </summary>
        /// <param name="component">Компонент, для которого открывать форму. Должен быть проинициализирован.</param>
        /// <param name="optionType">The option type.</param>
        public OptionsForm(MediaPlannerControl component, OptionType optionType)
        {
            // Must run first: it creates every designer control field, and until then each of
            // those fields is null. Setting Text afterwards also ensures the title chosen below
            // replaces any title assigned by the designer code, instead of being overwritten by
            // it.
            this.InitializeComponent();
            // Stores the control the dialog edits. Only this reference is kept; no settings data
            // is copied here.
            this.component = component;
            // Captures a reference, not a snapshot. If component.Settings later returns a
            // different object, this field still points at the one read here.
            this.settings = component.Settings;

            // Starts empty. Bindings are added after construction, so looking up any setting right
            // after the constructor finds nothing.
            this.settingsBindings = 
                new
                Dictionary<Setting<int>, Pair<CheckableGroupBox, TextBox>>();

            // Records which set of options the dialog was opened for, replacing the OnlyPeriod
            // field default.
            CurrentOption = optionType;
            // Chooses the title from the stored option type. If the argument was
            // OptionType.OnlyPeriod, the title is the local-options resource string. Any other
            // value gets the common-options string, so only OnlyPeriod leads to the local title.
            this.Text = CurrentOption == OptionType.OnlyPeriod?Properties.Resources.Str_LocalOptions:Properties.Resources.Str_CommonOptions;
            
        }

    }
}
