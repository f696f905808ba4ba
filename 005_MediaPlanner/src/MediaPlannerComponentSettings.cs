/*
 * Builds a settings object whose constructor fills in every default. Load starts from a fresh
 * instance and overwrites each read-write property, public or private, from one of two stores
 * chosen by IsLocal. Local values are BinaryFormatter bytes kept as base64 strings under
 * "Settings/<name>" in the ExternalSettings node. All others are database settings looked up by
 * property name. Save walks the same property list, writes each value to the store it was read
 * from, and then raises Changed. The static Statuses array supplies the keys of every status
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using D3API.Common.Generic;
using MediaPlanner.DataAccess;
using MediaPlanner.ObjectModel;
using MediaPlanner.Utilities;
using storm.controls.planningGrid;

namespace MediaPlanner
{
	/// <summary>
	/// Настройки компонента. Load reads each property by its name: the view of one user (colours,
	/// styles, mouse buttons, columns, report folder, journal) from the plug-in's settings node,
	/// the rest, shared by all users, from mp_settings. Save writes them back the same way and
	/// raises Changed. A value that is not stored, or cannot be read, keeps its default.
	/// </summary>
	public class MediaPlannerComponentSettings
	{
		/// <summary>
		/// Key prefix in the settings node, so FullCellColor is stored as "Settings/FullCellColor".
		/// </summary>
		private const string NodePath = "Settings/";

		/// <summary>
		/// Fixes which statuses appear as keys in every map built by StatusMap; a status missing
		/// here never gets a key.
		/// </summary>
		private static readonly MediaPlanStatus[] Statuses = { MediaPlanStatus.None, MediaPlanStatus.Agreed,
			MediaPlanStatus.Reserved, MediaPlanStatus.Approved, MediaPlanStatus.ToAir, MediaPlanStatus.Blocked, MediaPlanStatus.Closed };

		/// <summary>
		/// Names stored per user even though they match none of the suffixes IsLocal checks; a new
		/// property that is neither listed here nor suffixed goes to the shared store.
		/// </summary>
		private static readonly HashSet<string> LocalNames = new HashSet<string> { "HorizontalGridScaleValue",
			"AdvertisingVerticalGridCellWidth", "MediaPlanDefaultPeriodView", "AlphaIdentifierCheck", "CascadeMediaplanSelection",
			"OccupationTimeExtendedInfo", "ActiveDoubleClickAction", "ShortCuts", "ReportCatalog", "AutoOpenReport",
			"ReportSaveType", "LogbookEnableCheck", "LogbookPath" };

		/// <summary>
		/// Raised only by Save, after every property has been written.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Load always starts from this constructor, so every value here is what a property keeps
		/// when nothing is stored for it or the stored value cannot be read.
		/// </summary>
		public MediaPlannerComponentSettings()
		{
			FullCellColor = Color.LightCoral;
			FullCellOutlineColor = Color.DarkRed;
			PartialCellColor = Color.LightGreen;
			WeekendCellColor = Color.MistyRose;
			ClosedDayCellColor = Color.LightGray;
			// Taken from the Default getters, so the start value matches what those getters
			// return.
			EmptyCellColor = DefaultEmptyCellColor;
			DisabledCellColor = DefaultDisabledCellColor;
			ConflictColor = DefaultConflictColor;
			ConflictVerticalSectionColor = Color.Red;
			ConflictVerticalSectionBackColor = Color.MistyRose;
			CommaColor = Color.Black;
			ManagerVersionColor = Color.LightYellow;
			TrafficManagerVersionColor = Color.LightCyan;
			FirstInBlockCellColor = Color.Gold;
			SecondInBlockCellColor = Color.Khaki;
			ThirdInBlockkCellColor = Color.PaleGoldenrod;
			LastInBlockCellColor = Color.Orange;
			HGPartialCellColor = DefaultHGPartialCellColor;
			HGFullCellColor = DefaultHGFullCellColor;
			HGOverflowCellColor = DefaultHGOverflowCellColor;
			OnAirMpStyle = DefaultOnAirMpStyle;
			ApprovedMpStyle = DefaultApprovedMpStyle;
			ReservedMpStyle = DefaultReservedMpStyle;
			BlockedMpStyle = DefaultBlockedMpStyle;
			MpReadOnlyStyle = DefaultMpReadOnlyStyle;
			DefaultTrailerStyle = new PlanningGridTrailerStyle(Color.Black, null, null, null);
			ReleasedTrailerStyle = new PlanningGridTrailerStyle(Color.DarkGreen, null, null, null);
			NotReleasedTrailerStyle = new PlanningGridTrailerStyle(Color.Red, null, null, null);
			BonusReleaseStyle = new PlanningGridTrailerStyle(Color.Blue, null, true, null);
			MediaPlanSpotsInTimeStateStyle = new PlanningGridTrailerStyle(Color.Black, true, null, null);
			// Each binding list starts with one entry, which is just a left click for new
			// selections.
			NewSelectionButtons = Buttons(new MouseButtonInfo { Button = MouseButtons.Left });
			AddSelectionButtons = Buttons(new MouseButtonInfo { Button = MouseButtons.Left, CtrlKey = true });
			BeginDragDropButtons = Buttons(new MouseButtonInfo { Button = MouseButtons.Left, ShiftKey = true });
			AddTrailerButtons = Clicks(new MouseClickInfo(true, MouseButtons.Left, Keys.None));
			ContextMenuButtons = Clicks(new MouseClickInfo(false, MouseButtons.Right, Keys.None));
			// Empty lists: neither phonogram release action has a click bound by default.
			SetPhonogramReleasedClick = Clicks();
			SetPhonogramNotReleasedClick = Clicks();
			HorizontalGridColumns = new List<AdvertisingHorizontalGridColumn> {
				new AdvertisingHorizontalGridColumn(HorizontalGridColumn.TimeColumn, true),
				new AdvertisingHorizontalGridColumn(HorizontalGridColumn.TypeColumn, true),
				new AdvertisingHorizontalGridColumn(HorizontalGridColumn.DurationColumn, true),
				new AdvertisingHorizontalGridColumn(HorizontalGridColumn.FreeTimeColumn, true) };
			VerticalGridColumns = new List<AdvertisingVerticalGridColumn> {
				new AdvertisingVerticalGridColumn(VerticalGridColumn.FreeTimeColumn, true),
				new AdvertisingVerticalGridColumn(VerticalGridColumn.OccupationTimeColumn, true) };
			// All four operations start enabled.
			CommitedOperationGroup = new ImmutableList<CommitedOperation>(new[] {
				new CommitedOperation(CommitedOperations.FirstOperation, true), new CommitedOperation(CommitedOperations.SecondOperation, true),
				new CommitedOperation(CommitedOperations.ThirdOperation, true), new CommitedOperation(CommitedOperations.FourthOperation, true) });
			ActiveDoubleClickAction = DoubleClickActions.SpotPropertyAction;
			// MediaPlanForm's grid commands, for its context menu; keys are set in the options.
			ShortCuts = new ImmutableList<MpShortcut>(Enumerable.Range(0, (int)ShortCutType.MP_SELECT_ALL_SPOTS + 1).Select(t => new MpShortcut((ShortCutType)t)));
			HorizontalGridScaleValue = 1f;
			AdvertisingVerticalGridCellWidth = 60;
			MediaPlanDefaultPeriodView = 1;
			// Resolves to a "MediaPlanner" folder under the user's Personal folder.
			ReportCatalog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MediaPlanner");
			ReportSaveType = ReportSaveType.SendQuestionReport;
			LogbookPath = AppDomain.CurrentDomain.BaseDirectory;
			// Enum.GetValues yields one element per enum name, so Distinct keeps enum names that
			// share a value from producing duplicate actions.
			LogbookActions = new ImmutableList<LogbookAction>(((Actions[])Enum.GetValues(typeof(Actions))).Distinct().Select(a => new LogbookAction(a, true)));

			// Same idea: NoConflict is skipped and a value already added is not added twice, so
			// each conflict appears once and starts visible.
			List<ConflictValue> conflicts = new List<ConflictValue>();
			foreach (Conflicts conflict in Enum.GetValues(typeof(Conflicts)))
				if (conflict != Conflicts.NoConflict && !conflicts.Exists(c => c.Conflict == conflict))
					conflicts.Add(new ConflictValue(conflict, true));
			VisibleConflicts = new ImmutableList<ConflictValue>(conflicts);
			ClosedDayPossibleConflicts = new ImmutableList<ConflictValue>(conflicts);
			CheckedAttributesConflicts = new ImmutableList<int>();
			StaticSpotsInBlock = new ImmutableList<StaticBlock>();
			RegionItems = new ImmutableList<RegionItem>();
			// These checks start disabled with value 0 until a stored Setting<int> replaces them.
			LengthOverflowCheck = new Setting<int>(false, 0);
			NotEmptyBlockOverflowLenghtCheck = new Setting<int>(false, 0);
			VoiceRepeatCheck = new Setting<int>(false, 0);
			SeveralSpotsInBlock = SeveralSpotsInBlockState.AllowWithConflict;
			// Marks every status true; the next two calls mark only the statuses they list.
			MediaPlanStatuses = StatusMap(Statuses);
			MediaPlanReadOnlyStatuses = StatusMap(MediaPlanStatus.ToAir, MediaPlanStatus.Blocked, MediaPlanStatus.Closed);
			MediaPlanCalculateBalanceStatuses = StatusMap(MediaPlanStatus.Approved, MediaPlanStatus.ToAir, MediaPlanStatus.Blocked, MediaPlanStatus.Closed);
			// At millisecond scale, 30000 is 30 seconds and 60000 is one minute.
			DefaultPhonogramDuration = 30000;
			DefaultInnerPhonogramDuration = 30000;
			DefaultDirectInclusionDuration = 60000;
			DefaultPeridDelayForBill = 5;
			CurrencyName = "руб.";
			VatValue = 20f;
			// Stays DateTime.MinValue until a stored value replaces it.
			LastClosedDay = DateTime.MinValue;
		}

		#region [ View of one user ]

		/// <summary>
		/// Every name ending in "Color" is stored per user by IsLocal.
		/// </summary>
		public Color FullCellColor { get; set; }
		public Color FullCellOutlineColor { get; set; }
		public Color PartialCellColor { get; set; }
		public Color WeekendCellColor { get; set; }
		public Color ClosedDayCellColor { get; set; }
		public Color EmptyCellColor { get; set; }
		public Color DisabledCellColor { get; set; }
		public Color ConflictColor { get; set; }
		public Color ConflictVerticalSectionColor { get; set; }
		public Color ConflictVerticalSectionBackColor { get; set; }
		public Color CommaColor { get; set; }
		public Color ManagerVersionColor { get; set; }
		public Color TrafficManagerVersionColor { get; set; }
		public Color FirstInBlockCellColor { get; set; }
		public Color SecondInBlockCellColor { get; set; }
		/// <summary>
		/// The stored key is the exact property name, so renaming this property orphans values
		/// already saved under it.
		/// </summary>
		public Color ThirdInBlockkCellColor { get; set; }
		public Color LastInBlockCellColor { get; set; }
		public Color HGPartialCellColor { get; set; }
		public Color HGFullCellColor { get; set; }
		public Color HGOverflowCellColor { get; set; }
		/// <summary>
		/// Names ending in "Style" are stored per user.
		/// </summary>
		public PlanningGridTrailerStyle OnAirMpStyle { get; set; }
		public PlanningGridTrailerStyle ApprovedMpStyle { get; set; }
		public PlanningGridTrailerStyle ReservedMpStyle { get; set; }
		public PlanningGridTrailerStyle BlockedMpStyle { get; set; }
		public PlanningGridTrailerStyle MpReadOnlyStyle { get; set; }
		public PlanningGridTrailerStyle DefaultTrailerStyle { get; set; }
		public PlanningGridTrailerStyle ReleasedTrailerStyle { get; set; }
		public PlanningGridTrailerStyle NotReleasedTrailerStyle { get; set; }
		public PlanningGridTrailerStyle BonusReleaseStyle { get; set; }
		public PlanningGridTrailerStyle MediaPlanSpotsInTimeStateStyle { get; set; }
		/// <summary>
		/// Names ending in "Buttons" or "Click" are stored per user.
		/// </summary>
		public ImmutableList<MouseButtonInfo> NewSelectionButtons { get; set; }
		public ImmutableList<MouseButtonInfo> AddSelectionButtons { get; set; }
		public ImmutableList<MouseButtonInfo> BeginDragDropButtons { get; set; }
		public ImmutableList<MouseClickInfo> AddTrailerButtons { get; set; }
		public ImmutableList<MouseClickInfo> ContextMenuButtons { get; set; }
		public ImmutableList<MouseClickInfo> SetPhonogramReleasedClick { get; set; }
		public ImmutableList<MouseClickInfo> SetPhonogramNotReleasedClick { get; set; }
		/// <summary>
		/// Although private, these column lists are included by StoredProperties (it asks for
		/// NonPublic too). They end in "Columns", so they are stored per user. Callers reach them
		/// only through the Get…ByType methods.
		/// </summary>
		private List<AdvertisingHorizontalGridColumn> HorizontalGridColumns { get; set; }
		private List<AdvertisingVerticalGridColumn> VerticalGridColumns { get; set; }
		/// <summary>
		/// Ends in none of the local suffixes and is not in LocalNames, so Load and Save use the
		/// shared database store for it.
		/// </summary>
		public ImmutableList<CommitedOperation> CommitedOperationGroup { get; set; }
		/// <summary>
		/// Private, but listed in LocalNames, so it is still persisted per user; other code goes
		/// through GetActiveDoubleClickAction and SetActiveDoubleClickAction.
		/// </summary>
		private DoubleClickActions ActiveDoubleClickAction { get; set; }
		public ImmutableList<MpShortcut> ShortCuts { get; set; }
		public float HorizontalGridScaleValue { get; set; }
		public int AdvertisingVerticalGridCellWidth { get; set; }
		/// <summary>Days shown at once in the schedule.</summary>
		public int MediaPlanDefaultPeriodView { get; set; }
		/// <summary>Spots are named by letters instead of numbers.</summary>
		public bool AlphaIdentifierCheck { get; set; }
		public bool CascadeMediaplanSelection { get; set; }
		public bool OccupationTimeExtendedInfo { get; set; }
		public string ReportCatalog { get; set; }
		public bool AutoOpenReport { get; set; }
		public ReportSaveType ReportSaveType { get; set; }
		public bool LogbookEnableCheck { get; set; }
		public string LogbookPath { get; set; }

		/// <summary>
		/// Getter-only, so StoredProperties skips these and they are never stored; each style
		/// getter returns a new object on every call.
		/// </summary>
		public Color DefaultEmptyCellColor { get { return Color.White; } }
		public Color DefaultDisabledCellColor { get { return Color.Gainsboro; } }
		public Color DefaultConflictColor { get { return Color.Salmon; } }
		public Color DefaultHGPartialCellColor { get { return Color.PaleGreen; } }
		public Color DefaultHGFullCellColor { get { return Color.Khaki; } }
		public Color DefaultHGOverflowCellColor { get { return Color.LightCoral; } }
		public PlanningGridTrailerStyle DefaultOnAirMpStyle { get { return new PlanningGridTrailerStyle(Color.DarkGreen, true, null, null); } }
		public PlanningGridTrailerStyle DefaultApprovedMpStyle { get { return new PlanningGridTrailerStyle(Color.Blue, null, null, null); } }
		public PlanningGridTrailerStyle DefaultReservedMpStyle { get { return new PlanningGridTrailerStyle(Color.DarkOrange, null, null, null); } }
		public PlanningGridTrailerStyle DefaultBlockedMpStyle { get { return new PlanningGridTrailerStyle(Color.Gray, null, true, null); } }
		public PlanningGridTrailerStyle DefaultMpReadOnlyStyle { get { return new PlanningGridTrailerStyle(Color.WhiteSmoke, null, null, null); } }

		#endregion

		#region [ Shared ]

		/// <summary>
		/// Shared values are written as Setting&lt;object&gt;; Load accepts one only when the
		/// stored value is an instance of this property's type.
		/// </summary>
		public ImmutableList<LogbookAction> LogbookActions { get; set; }
		public ImmutableList<ConflictValue> VisibleConflicts { get; set; }
		public ImmutableList<ConflictValue> ClosedDayPossibleConflicts { get; set; }
		/// <summary>Ids of the attributes whose equal values in one block are a conflict.</summary>
		public ImmutableList<int> CheckedAttributesConflicts { get; set; }
		public ImmutableList<StaticBlock> StaticSpotsInBlock { get; set; }
		public ImmutableList<RegionItem> RegionItems { get; set; }
		/// <summary>Seconds a block may run over.</summary>
		public Setting<int> LengthOverflowCheck { get; set; }
		/// <summary>
		/// Like every Setting&lt;int&gt; property, this goes through the typed
		/// GetSetting&lt;int&gt; path rather than the object path.
		/// </summary>
		public Setting<int> NotEmptyBlockOverflowLenghtCheck { get; set; }
		/// <summary>Seconds between two spots of one performer.</summary>
		public Setting<int> VoiceRepeatCheck { get; set; }
		public SeveralSpotsInBlockState SeveralSpotsInBlock { get; set; }
		/// <summary>
		/// Stored as a plain object, so on load any value implementing
		/// IDictionary&lt;MediaPlanStatus, bool&gt; is accepted.
		/// </summary>
		public IDictionary<MediaPlanStatus, bool> MediaPlanStatuses { get; set; }
		public IDictionary<MediaPlanStatus, bool> MediaPlanReadOnlyStatuses { get; set; }
		public IDictionary<MediaPlanStatus, bool> MediaPlanCalculateBalanceStatuses { get; set; }
		/// <summary>
		/// These flags start false, because the constructor leaves them unset.
		/// </summary>
		public bool UseStaticSpotsInBlockCheck { get; set; }
		public bool DisallowAddSpotToOverflowBlock { get; set; }
		public bool OneClientConflictCheck { get; set; }
		public bool PhLabelsExists { get; set; }
		public bool SimplifiedMediaPlanStateCheck { get; set; }
		public bool MediaplanNameAutoGenerate { get; set; }
		public bool BillNameAutoGenerate { get; set; }
		public bool DisableEqualsMediaPlanNameCheck { get; set; }
		/// <summary>Milliseconds.</summary>
		public int DefaultPhonogramDuration { get; set; }
		public int DefaultInnerPhonogramDuration { get; set; }
		public int DefaultDirectInclusionDuration { get; set; }
		/// <summary>Days a bill may wait for payment.</summary>
		public int DefaultPeridDelayForBill { get; set; }
		public string CurrencyName { get; set; }
		public bool VatEnabled { get; set; }
		/// <summary>Percent.</summary>
		public float VatValue { get; set; }
		public DateTime LastClosedDay { get; set; }

		#endregion

		/// <summary>
		/// List.Find returns null when no column has this type; the default list covers only the
		/// time, type, duration and free-time columns.
		/// </summary>
		public AdvertisingHorizontalGridColumn GetHorizontalGridColumnByType(HorizontalGridColumn type)
		{
			return HorizontalGridColumns.Find(c => c.GridColumnType == type);
		}

		public AdvertisingVerticalGridColumn GetVerticalGridColumnByType(VerticalGridColumn type)
		{
			return VerticalGridColumns.Find(c => c.GridColumnType == type);
		}

		/// <summary>
		/// Linear scan that returns the first operation of the given type, or null when none
		/// matches.
		/// </summary>
		public CommitedOperation GetCommitedOperationByType(CommitedOperations type)
		{
			foreach (CommitedOperation operation in CommitedOperationGroup)
				if (operation.CommitedOperations == type)
					return operation;
			return null;
		}

		/// <summary>
		/// The property is private, so these two methods are the only outside access to it.
		/// </summary>
		public DoubleClickActions GetActiveDoubleClickAction()
		{
			return ActiveDoubleClickAction;
		}

		public void SetActiveDoubleClickAction(DoubleClickActions action)
		{
			ActiveDoubleClickAction = action;
		}

		/// <summary>
		/// Each property is loaded inside its own try, so a single unreadable value leaves that one
		/// default in place and does not stop the rest.
		/// </summary>
		public static MediaPlannerComponentSettings Load(MediaPlanDBAccessor db, ExternalSettings node)
		{
			MediaPlannerComponentSettings settings = new MediaPlannerComponentSettings();
			foreach (PropertyInfo property in StoredProperties())
			{
				try
				{
					if (IsLocal(property))
					{
						// A missing node value, or one that is not a string, becomes null and is
						// skipped by the next check.
						string text = node.GetValue(NodePath + property.Name) as string;
						// Bad base64, a failed deserialization, or an object of the wrong type for
						// SetValue all throw into the catch below.
						if (!string.IsNullOrEmpty(text))
							property.SetValue(settings, Deserialize(Convert.FromBase64String(text)), null);
					}
					else if (property.PropertyType == typeof(Setting<int>))
					{
						// The loaded Enabled and Value are copied into a new Setting<int> rather
						// than assigning the returned object.
						Setting<int> setting = db.GetSetting<int>(property.Name);
						if (setting != null)
							property.SetValue(settings, new Setting<int>(setting.Enabled, setting.Value), null);
					}
					else
					{
						Setting<object> setting = db.GetSetting<object>(property.Name);
						// IsInstanceOfType is false for null, so a stored null never overwrites a
						// default; for example, a stored boxed bool is accepted for a bool
						// property.
						if (setting != null && property.PropertyType.IsInstanceOfType(setting.Value))
							property.SetValue(settings, setting.Value, null);
					}
				}
				catch (Exception)
				{
					// Not stored yet, or stored by another version: the default stays.
				}
			}
			return settings;
		}

		/// <summary>
		/// There is no try here: if a node or database write throws, the loop stops, earlier writes
		/// stay, and Changed is not raised.
		/// </summary>
		public void Save(MediaPlanDBAccessor db, ExternalSettings node)
		{
			foreach (PropertyInfo property in StoredProperties())
			{
				object value = property.GetValue(this, null);
				if (IsLocal(property))
				{
					// Serialize and then base64-encode, the exact reverse of the Load path.
					node.SetValue(NodePath + property.Name, Convert.ToBase64String(Serialize(value)));
				}
				else if (value is Setting<int>)
				{
					Setting<int> setting = (Setting<int>)value;
					// Keeps both the Enabled flag and the Value of the check.
					db.UpdateSetting(new Setting<int>(-1, property.Name) { Enabled = setting.Enabled, Value = setting.Value });
				}
				else
				{
					// Every other shared value is always saved with Enabled set to true.
					db.UpdateSetting(new Setting<object>(-1, property.Name) { Enabled = true, Value = value });
				}
			}
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}

		/// <summary>
		/// CanRead &amp;&amp; CanWrite drops the getter-only Default properties; private
		/// auto-properties pass the filter, so they are stored too.
		/// </summary>
		private static IEnumerable<PropertyInfo> StoredProperties()
		{
			foreach (PropertyInfo property in typeof(MediaPlannerComponentSettings).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (property.CanRead && property.CanWrite)
					yield return property;
		}

		/// <summary>
		/// For example, "HGFullCellColor" ends in "Color" and is stored locally, while "VatValue"
		/// matches nothing and is not listed, so it goes to the database.
		/// </summary>
		private static bool IsLocal(PropertyInfo property)
		{
			string name = property.Name;
			return LocalNames.Contains(name) || name.EndsWith("Color") || name.EndsWith("Style") ||
				name.EndsWith("Buttons") || name.EndsWith("Click") || name.EndsWith("Columns");
		}

		/// <summary>
		/// Values written this way must be of serializable types, or BinaryFormatter throws.
		/// </summary>
		private static byte[] Serialize(object value)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, value);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Returns an object of the type that was serialized; Load's SetValue throws if it does not
		/// match the property's type.
		/// </summary>
		private static object Deserialize(byte[] data)
		{
			using (MemoryStream stream = new MemoryStream(data))
				return new BinaryFormatter().Deserialize(stream);
		}

		/// <summary>
		/// Wraps the params array, so calling with no arguments gives an empty list.
		/// </summary>
		private static ImmutableList<MouseButtonInfo> Buttons(params MouseButtonInfo[] buttons)
		{
			return new ImmutableList<MouseButtonInfo>(buttons);
		}

		private static ImmutableList<MouseClickInfo> Clicks(params MouseClickInfo[] clicks)
		{
			return new ImmutableList<MouseClickInfo>(clicks);
		}

		/// <summary>
		/// Statuses supplies the keys, so the map always has all seven. For example,
		/// StatusMap(ToAir, Blocked, Closed) maps None, Agreed, Reserved and Approved to false and
		/// those three to true. A marked status missing from Statuses is ignored.
		/// </summary>
		private static IDictionary<MediaPlanStatus, bool> StatusMap(params MediaPlanStatus[] marked)
		{
			Dictionary<MediaPlanStatus, bool> map = new Dictionary<MediaPlanStatus, bool>();
			foreach (MediaPlanStatus status in Statuses)
				map[status] = Array.IndexOf(marked, status) >= 0;
			return map;
		}
	}
}
