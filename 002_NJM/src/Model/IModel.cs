/*
 * Defines the shared model for a grid of playable buttons arranged on pages within layouts, and
 * the contracts for managing layouts and driving players. INamedUnique supplies Id and Title, and
 * IButton, ILayoutInfo, ILayout, IPage and IPlayer all inherit it. Most IButton and IPage
 * properties carry PropertyItem, GroupForItem or ExtractProperties attributes, and the type-level
 * GroupForTab and Tab attributes place those groups on a tab; all of these use keys from
 * EditorResNames, looked up in Properties.Resources. The enums mostly carry
 * EnumDisplayNameAttribute keys into the same resources, so editors can show localized names.
 * IManager covers storage of layouts, groups and phonograms, while IPlayer combines player state
 * with the IPlayerControl commands.
 */
#define VISUALEDITOR
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using CommonAttributes.PropertyEditor;
using NetHelpers;

namespace NJM.Model
{
	/// <summary>
	/// Members take default numbering, so High is 0, Medium is 1 and Low is 2; reordering them
	/// changes the stored numbers.
	/// </summary>
	public enum GainLevels
	{
		High,
		Medium,
		Low
	}
	/// <summary>
	/// Base identity contract: every entity that a layout, page, button or player list refers to
	/// exposes an Id and a Title through it, and IManager uses it for player entries.
	/// </summary>
	public interface INamedUnique
	{
		/// <summary>
		/// Уникальный идентификатор.
		/// </summary>
		[DataMember]
		string Id { get; set; }
		/// <summary>
		/// Заголовок (имя).
		/// </summary>
		[DataMember]
		string Title { get; set; }
	}	
	/// <summary>
	/// Name of resource in xml with name, description and etc. for fabrics for editors and for creating UI.
	/// </summary>
	public static class EditorResNames
	{
		/*************************************************************
		 * 
		 * IPage and other
		 * 
		 *************************************************************/
		public const string TabCommon = "TabCommon";

		/// <summary>
		/// These group keys appear in GroupForTab attributes on IButton and IPage, each with
		/// TabCommon as its tab, and in GroupForItem attributes on their properties.
		/// </summary>
		public const string GroupCommon = "GroupCommon";
		public const string GroupBackTimer = "GroupBackTimer";
		public const string GroupTitleFontSettings = "GroupTitleFontSettings";
		public const string GroupCounterFontSettings = "GroupCounterFontSettings";
		public const string GroupButtonIconSettings = "GroupButtonIconSettings";

		/// <summary>
		/// IButton
		/// </summary>
		public const string Name = "Name";
		/// <summary>
		/// IPage.TimeStretch uses this key, while IButton.TimeStretch uses ButtonTimeStretch, so
		/// the two settings get separate resource entries.
		/// </summary>
		public const string TimeStretch = "TimeStretch";
		/// <summary>
		/// IPage
		/// </summary>
		public const string PageBackgroundColor = "PageBackgroundColor";
		/// <summary>
		/// Page-level keys; each one labels an IPage property through PropertyItem.
		/// </summary>
		public const string PageBackgroundImage = "PageBackgroundImage";
		public const string PageBackgroundStretch = "PageBackgroundStretch";
		public const string PageCurrentEffect = "PageCurrentEffect";
		public const string PageButtonsBackground = "PageButtonsBackground";
		public const string PageButtonsForeground = "PageButtonsForeground";
		/// <summary>
		/// PageWidth and PageHeight label IPage.GridWidth and GridHeight, so a key's name need not
		/// match the property it describes.
		/// </summary>
		public const string PageWidth = "PageWidth";
		public const string PageHeight = "PageHeight";
		public const string PageCornerRoundness = "PageCornerRoundness";
		public const string PageReadyForAir = "PageReadyForAir";
		/// <summary>
		/// IButton
		/// </summary>
		public const string ButtonTimeStretch = "ButtonTimeStretch";
		/// <summary>
		/// Button-level keys; each labels the IButton property with the matching suffix in its
		/// PropertyItem attribute.
		/// </summary>
		public const string ButtonType = "ButtonType";
		public const string ButtonLoop = "ButtonLoop";
		public const string ButtonBackColor = "ButtonBackColor";
		public const string ButtonLocationX = "ButtonLocationX";
		public const string ButtonLocationY = "ButtonLocationY";
		public const string ButtonWidth = "ButtonWidth";
		public const string ButtonHeight = "ButtonHeight";
		public const string ButtonFigureType = "ButtonFigureType";
		public const string ButtonFigureParameter = "ButtonFigureParameter";
		public const string ButtonIconPath = "ButtonIconPath";
		/// <summary>
		/// Unlike its neighbours, this key has no Button prefix; IButton.IconColor refers to it
		/// through the full Model.EditorResNames path.
		/// </summary>
		public const string IconColor = "IconColor";
		public const string ButtonHorizontalTextAlignment = "ButtonHorizontalTextAlignment";
		public const string ButtonVerticalTextAlignment = "ButtonVerticalTextAlignment";
		public const string ButtonIconStretch = "ButtonIconStretch";

		/// <summary>
		/// Labels IButton.StartType, whose choices come from StartTypeEnum.
		/// </summary>
		public const string ButtonStartType = "ButtonStartType";

		/// <summary>
		/// ZoneText_Postfix and ZoneIcon_Postfix go to ExtractProperties on IButton.ZoneText and
		/// ZoneIcon, and ZoneTextGroup and ZoneIconGroup are the groups those extracted settings
		/// are placed in.
		/// </summary>
		public const string ZoneSettings = "ZoneSettings";
		public const string ZoneLocationX = "ZoneLocationX";
		public const string ZoneLocationY = "ZoneLocationY";
		public const string ZoneWidthRelative = "ZoneWidthRelative";
		public const string ZoneHeightRelative = "ZoneHeightRelative";
		public const string ZoneText_Postfix = "ZoneText";
		public const string ZoneIcon_Postfix = "ZoneIcon";
		public const string ZoneTextGroup = "ZoneTextGroup";
		public const string ZoneIconGroup = "ZoneIconGroup";

		/// <summary>
		/// For IButton и IPage
		/// </summary>
		public const string FontFamily = "FontFamily";
		public const string FontSize = "FontSize";
		public const string FontBold = "FontBold";
		public const string FontItalic = "FontItalic";

		/// <summary>
		/// Passed to ExtractProperties on IPage.ButtonTextFont and ButtonCounterFont, so the two
		/// FontInfo values of a page get their settings extracted under different postfixes.
		/// </summary>
		public const string Postfix_Buttons = "Postfix_Buttons";
		public const string Postfix_Counter = "Postfix_Counter";


		/// <summary>
		/// The four back-timer keys label IButton properties that carry Order values 100 to 103, so
		/// they sort together in that sequence.
		/// </summary>
		public const string BackTimerEnabled = "BackTimerEnabled";
		public const string BackTimerMaxValue = "BackTimerMaxValue";
		public const string BackTimerLastSeconds = "BackTimerLastSeconds";
		public const string BackTimerFontSize = "BackTimerFontSize";

		/// <summary>
		/// Labels IButton.PrerollMode, ordered 104 so it follows the back-timer settings.
		/// </summary>
		public const string PrerollMode = "PrerollMode";

		//Tabs
		public const string PropsTabButtons = "PropsTabButtons_ResName";
		/// <summary>
		/// These tab values end in _ResName, unlike the constant names, so anything looking up the
		/// resource uses the string value, not the identifier.
		/// </summary>
		public const string PropsTabUserButtons = "PropsTabUserButtons_ResName";
		public const string PropsTabFader = "PropsTabFader_ResName";
		public const string PropsTabCommon = "PropsTabCommon_ResName";
		public const string PropsTabPlayback = "PropsTabPlayback_ResName";
		
		//Groups
		public const string PropsGroupCommon = "PropsGroupCommon";
		/// <summary>
		/// Property-sheet group keys; PropsGroupCommonForCommon and PropsGroupCommonForPlayback are
		/// separate entries for the Common and Playback tabs.
		/// </summary>
		public const string PropsGroupUserButtons = "PropsGroupUserButtons";
		public const string PropsGroupFader = "PropsGroupFader";

		public const string PropsGroupCommonForCommon = "PropsGroupCommonForCommon";
		public const string PropsGroupCommonForPlayback = "PropsGroupCommonForPlayback";

		public const string PropsGroupHeader = "PropsGroupHeader";

		public const string PropsGroupIcons = "PropsGroupIcons";


		//Items
		public const string SjmFaderPos = "SjmFaderPos";
		/// <summary>
		/// The SjmFaderPos constant above has the same name as the SjmFaderPos enum; inside
		/// EditorResNames the simple name resolves to the string constant, so the enum must be
		/// written with its namespace here.
		/// </summary>
		public const string BalanceDbSec = "BalanceDbSec";
		public const string RestartBtn = "RestartBtn";
		public const string FadeOutNextMs = "FadeOutNextMs";
		public const string FadeOutMs = "FadeOutMs";
		public const string ShowIconFader = "ShowIconFader";
		public const string ShowIconTs = "ShowIconTs";
		public const string ShowIconLoop = "ShowIconLoop";
		public const string ShowIconDrop = "ShowIconDrop";
		public const string ShowIconOver = "ShowIconOver";
		public const string ShowIconNoaudio = "ShowIconNoaudio";
		public const string ShowIconHavePrev = "ShowIconHavePrev";
		public const string ShowIconHaveNext = "ShowIconHaveNext";

	}	
	/// <summary>
	/// Values are fixed explicitly from 0 to 7, so stored numbers stay the same if members are
	/// reordered; each attribute names the resource key used as the display text.
	/// </summary>
	public enum StartTypeEnum
	{
		[EnumDisplayNameAttribute("ButtonStartTypeByPrev", typeof(Properties.Resources))]
		ByPrev = 0,
		[EnumDisplayNameAttribute("ButtonStartTypeImmediatelly", typeof(Properties.Resources))]
		Immediatelly = 1,
		[EnumDisplayNameAttribute("ButtonStartTypeFirstBeat", typeof(Properties.Resources))]
		FirstBeat = 2,
		[EnumDisplayNameAttribute("ButtonStartTypeFirstHalfBeat", typeof(Properties.Resources))]
		FirstHalfBeat = 3,
		[EnumDisplayNameAttribute("ButtonStartTypeFirstBeatOrHalfBeat", typeof(Properties.Resources))]
		FirstBeatOrHalfBeat = 4,
		[EnumDisplayNameAttribute("ButtonStartTypeAnyBeat", typeof(Properties.Resources))]
		AnyBeat = 5,
		[EnumDisplayNameAttribute("ButtonStartTypeAnyHalfBeat", typeof(Properties.Resources))]
		AnyHalfBeat = 6,
		[EnumDisplayNameAttribute("ButtonStartTypeAnyBeatOrHalfBeat", typeof(Properties.Resources))]
		AnyBeatOrHalfBeat = 7
	}

	/// <summary>
	/// Only Rectangle is set explicitly; the rest count up by position, so TrapeciaLeft is 1 and
	/// TriangleLeft is 8. Inserting a member mid-list shifts every later value.
	/// </summary>
	public enum Figures
	{
		/// <summary>
		/// Прямоугольник.
		/// </summary>
		[EnumDisplayNameAttribute("Figures_Rectangle", typeof(Properties.Resources))]
		Rectangle = 0,
		[EnumDisplayNameAttribute("Figures_TrapeciaLeft", typeof(Properties.Resources))]
		TrapeciaLeft,
		[EnumDisplayNameAttribute("Figures_TrapeciaRight", typeof(Properties.Resources))]
		TrapeciaRight,
		[EnumDisplayNameAttribute("Figures_ArrowLeft", typeof(Properties.Resources))]
		ArrowLeft,
		[EnumDisplayNameAttribute("Figures_ArrowRight", typeof(Properties.Resources))]
		ArrowRight,
		[EnumDisplayNameAttribute("Figures_ArrowTop", typeof(Properties.Resources))]
		ArrowTop,
		[EnumDisplayNameAttribute("Figures_ArrowBottom", typeof(Properties.Resources))]
		ArrowBottom,
		[EnumDisplayNameAttribute("Figures_TriangleRight", typeof(Properties.Resources))]
		TriangleRight,
		[EnumDisplayNameAttribute("Figures_TriangleLeft", typeof(Properties.Resources))]
		TriangleLeft,
	};
	/// <summary>
	/// Left is 0, then Center 1, Right 2, Stretch 3 by position; used by
	/// IButton.HorizontalTextAlignment.
	/// </summary>
	public enum HorizontalAlignmentEnum
	{
		[EnumDisplayNameAttribute("HorizontalAlignmentEnum_Left", typeof(Properties.Resources))]
		Left = 0,
		[EnumDisplayNameAttribute("HorizontalAlignmentEnum_Center", typeof(Properties.Resources))]
		Center,
		[EnumDisplayNameAttribute("HorizontalAlignmentEnum_Right", typeof(Properties.Resources))]
		Right,
		[EnumDisplayNameAttribute("HorizontalAlignmentEnum_Stretch", typeof(Properties.Resources))]
		Stretch
	}
	/// <summary>
	/// Numbered like HorizontalAlignmentEnum: Top 0, Center 1, Bottom 2, Stretch 3; used by
	/// IButton.VerticalTextAlignment.
	/// </summary>
	public enum VerticalAlignmentEnum
	{
		[EnumDisplayNameAttribute("VerticalAlignmentEnum_Top", typeof(Properties.Resources))]
		Top = 0,
		[EnumDisplayNameAttribute("VerticalAlignmentEnum_Center", typeof(Properties.Resources))]
		Center,
		[EnumDisplayNameAttribute("VerticalAlignmentEnum_Bottom", typeof(Properties.Resources))]
		Bottom,
		[EnumDisplayNameAttribute("VerticalAlignmentEnum_Stretch", typeof(Properties.Resources))]
		Stretch
	}
	/// <summary>
	/// Shared by IButton.IconStretch and IPage.BackgroundStretch; Fill is 0, None 1, Uniform 2,
	/// UniformToFill 3.
	/// </summary>
	public enum PictStretch
	{
		/// <summary>
		/// Заполнить.
		/// </summary>
		[EnumDisplayNameAttribute("PictStretch_Fill", typeof(Properties.Resources))]
		Fill = 0,
		/// <summary>
		/// Без растяжения.
		/// </summary>
		[EnumDisplayNameAttribute("PictStretch_None", typeof(Properties.Resources))]
		None,
		/// <summary>
		/// Без обрезки.
		/// </summary>
		[EnumDisplayNameAttribute("PictStretch_Uniform", typeof(Properties.Resources))]
		Uniform,
		/// <summary>
		/// С обрезкой.
		/// </summary>
		[EnumDisplayNameAttribute("PictStretch_UniformToFill", typeof(Properties.Resources))]
		UniformToFill
	}
	/// <summary>
	/// Multiplying by one leaves the values at -1000, 0 and 1000, so the three named positions are
	/// the left end, centre and right end of that span.
	/// </summary>
	public enum SjmFaderPos
	{
		/// <summary>
		/// Left extreme position
		/// </summary>
		[EnumDisplayNameAttribute("SJM_FADER_POS_LEFT", typeof(Properties.Resources))]
		SJM_FADER_POS_LEFT = -1000 * 1,
		/// <summary>
		/// Central position
		/// </summary>
		[EnumDisplayNameAttribute("SJM_FADER_POS_CENTER", typeof(Properties.Resources))]
		SJM_FADER_POS_CENTER = 0,
		/// <summary>
		/// Right extreme position
		/// </summary>
		[EnumDisplayNameAttribute("SJM_FADER_POS_RIGHT", typeof(Properties.Resources))]
		SJM_FADER_POS_RIGHT = 1000 * 1
	};
	/// <summary>
	/// Unlike the other enums here, these members carry no display-name attributes; Off is 0, Waver
	/// 1, Bubbles 2. IPage.CurrentEffect returns this type.
	/// </summary>
	public enum VisualEffects
	{
		Off,
		Waver,
		Bubbles,
	}
	//Режим прероля
	public enum PrerollModes
	{
		/// <summary>
		/// Прероллим в любом случае до кнопки, до которой можно перейти
		/// </summary>
		[EnumDisplayNameAttribute("PREROLL_MODE_COMPLETE", typeof(Properties.Resources))]
		PREROLL_MODE_COMPLETE = 0,
		/// <summary>
		/// Прероллим до кнопки, до которой можно перейти, если нет кнопок или не готова ни одна, то до первой
		/// </summary>
		[EnumDisplayNameAttribute("PREROLL_MODE_CAN_COMPLETE", typeof(Properties.Resources))]
		PREROLL_MODE_CAN_COMPLETE = 1,
		/// <summary>
		/// Прероллим до кнопки, до которой можно перейти, и только если ни одна не готова, то не прероллим
		/// </summary>
		[EnumDisplayNameAttribute("PREROLL_MODE_NO_PREV", typeof(Properties.Resources))]
		PREROLL_MODE_NO_PREV = 2,
		/// <summary>
		/// Запускаем банк, после проигрывания разминаемся на прерол до первой готовой кнопки
		/// </summary>
		[EnumDisplayNameAttribute("PREROLL_MODE_NEVER", typeof(Properties.Resources))]
		PREROLL_MODE_NEVER = 3,
	};
	/// <summary>
	/// Five GroupForTab attributes place the common, icon, zone-text, zone-icon and back-timer
	/// groups on TabCommon, which the Tab attribute declares with its resource key.
	/// </summary>
	[GroupForTab(EditorResNames.GroupBackTimer, typeof(Properties.Resources), EditorResNames.TabCommon)]
	[GroupForTab(EditorResNames.ZoneTextGroup, typeof(Properties.Resources), EditorResNames.TabCommon)]
	[GroupForTab(EditorResNames.GroupButtonIconSettings, typeof(Properties.Resources), EditorResNames.TabCommon)]
	[GroupForTab(EditorResNames.GroupCommon, typeof(Properties.Resources), EditorResNames.TabCommon)]
	[GroupForTab(EditorResNames.ZoneIconGroup, typeof(Properties.Resources), EditorResNames.TabCommon)]
	[Tab(EditorResNames.TabCommon, typeof(Properties.Resources))]
	public interface IButton : INamedUnique, INotifyPropertyChanged
	{
		//ready play
		List<PlayingItem> PlayingItems { get; set; }
		/// <summary>
		/// PlayingItems, Duration, Sliderable and NextButtons carry no PropertyItem attribute,
		/// unlike most other members.
		/// </summary>
		float Duration { get; set; }

		/// <summary>
		/// Allow interpolation of timeline.
		/// </summary>
		[PropertyItem(EditorResNames.ButtonTimeStretch, typeof(Properties.Resources))]
		[GroupForItem(EditorResNames.GroupCommon)]
		bool? TimeStretch { get; set; }
		/// <summary>
		/// Attribute order does not matter: some members list GroupForItem first and some
		/// PropertyItem first.
		/// </summary>
		[PropertyItem(EditorResNames.ButtonType, typeof(Properties.Resources))]
		[GroupForItem(EditorResNames.GroupCommon)]
		ButtonTypes ButtonType { get; set; }
		[PropertyItem(EditorResNames.ButtonLoop, typeof(Properties.Resources))]
		[GroupForItem(EditorResNames.GroupCommon)]
		bool Loop { get; set; }
		/// <summary>
		/// Get-only, so implementations compute or fix this value rather than accept it from
		/// callers.
		/// </summary>
		bool Sliderable { get;}
		/// <summary>
		/// EditorId names a specific editor factory for this color; colors here are held as uint
		/// values, as are IconColor and the page colors.
		/// </summary>
		[PropertyItem(EditorResNames.ButtonBackColor, typeof(Properties.Resources), EditorId = "NjmModuleColorEditorFactory")]
		[GroupForItem(EditorResNames.GroupCommon)]
		uint BackColor { get; set; }
		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.ButtonHorizontalTextAlignment, typeof(Properties.Resources))]
		HorizontalAlignmentEnum HorizontalTextAlignment { get; set; }
		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.ButtonVerticalTextAlignment, typeof(Properties.Resources))]
		VerticalAlignmentEnum VerticalTextAlignment { get; set; }
		/// <summary>
		/// IconStretch sits in the icon-settings group with IconPath and IconColor, not in the
		/// common group.
		/// </summary>
		[GroupForItem(EditorResNames.GroupButtonIconSettings)]
		[PropertyItem(EditorResNames.ButtonIconStretch, typeof(Properties.Resources))]
		PictStretch IconStretch { get; set; }
		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.ButtonStartType, typeof(Properties.Resources))]
		StartTypeEnum StartType { get; set; }
		/// <summary>
		/// LocationX and LocationY are uint, so a position can never be negative, while Width and
		/// Height are double.
		/// </summary>
		[PropertyItem(EditorResNames.ButtonLocationX, typeof(Properties.Resources))]
		[GroupForItem(EditorResNames.GroupCommon)]
		uint LocationX { get; set; }
		[PropertyItem(EditorResNames.ButtonLocationY, typeof(Properties.Resources))]
		[GroupForItem(EditorResNames.GroupCommon)]
		uint LocationY { get; set; }
		[PropertyItem(EditorResNames.ButtonWidth, typeof(Properties.Resources))]
		[GroupForItem(EditorResNames.GroupCommon)]
		double Width { get; set; }
		[PropertyItem(EditorResNames.ButtonHeight, typeof(Properties.Resources))]
		[GroupForItem(EditorResNames.GroupCommon)]
		double Height { get; set; }
		/// <summary>
		/// FigureType picks a shape from Figures, and FigureParameter is a separate double with its
		/// own editor entry.
		/// </summary>
		[PropertyItem(EditorResNames.ButtonFigureType, typeof(Properties.Resources))]
		[GroupForItem(EditorResNames.GroupCommon)]
		Figures FigureType { get; set; }
		[PropertyItem(EditorResNames.ButtonFigureParameter, typeof(Properties.Resources))]
		[GroupForItem(EditorResNames.GroupCommon)]
		double FigureParameter { get; set; }
		/// <summary>
		/// EditorId here selects a vector-icon editor factory instead of the default editor for a
		/// string.
		/// </summary>
		[PropertyItem(EditorResNames.ButtonIconPath, typeof(Properties.Resources), EditorId = "NjmModuleVectorIconsEditorFactory")]
		[GroupForItem(EditorResNames.GroupButtonIconSettings)]
		string IconPath { get;  set; }
		[GroupForItem(EditorResNames.GroupButtonIconSettings)]
		[PropertyItem(Model.EditorResNames.IconColor, typeof(Properties.Resources), EditorId = "NjmModuleColorEditorFactory")]
		uint IconColor { get; set; }

		/// <summary>
		/// Get-only list of ButtonLink entries: callers change its contents, but cannot replace the
		/// list itself.
		/// </summary>
		IList<ButtonLink> NextButtons { get; }

		/// <summary>
		/// ExtractProperties with the ZoneIcon postfix and ContextGui usage places the
		/// CommonZoneSettings members in ZoneIconGroup; the getter-only property means the settings
		/// object is edited in place.
		/// </summary>
		[GroupForItem(EditorResNames.ZoneIconGroup)]
		[ExtractProperties(EditorResNames.ZoneIcon_Postfix, typeof(Properties.Resources), UsageContextEnum.ContextGui)]
		CommonZoneSettings ZoneIcon { get; }

		/// <summary>
		/// Same pattern as ZoneIcon, using the ZoneText postfix and ZoneTextGroup, so text and icon
		/// zones keep separate settings of the same type.
		/// </summary>
		[GroupForItem(EditorResNames.ZoneTextGroup)]
		[ExtractProperties(EditorResNames.ZoneText_Postfix, typeof(Properties.Resources), UsageContextEnum.ContextGui)]
		CommonZoneSettings ZoneText { get; }

		/// <summary>
		/// Order values 100 to 103 fix the sequence of the back-timer fields within GroupBackTimer.
		/// </summary>
		[GroupForItem(EditorResNames.GroupBackTimer)]
		[PropertyItem(EditorResNames.BackTimerEnabled, typeof(Properties.Resources), Order = 100)]
		bool BackTimerEnabled { get; set; }

		[GroupForItem(EditorResNames.GroupBackTimer)]
		[PropertyItem(EditorResNames.BackTimerMaxValue, typeof(Properties.Resources), Order = 101)]
		float BackTimerMaxValue { get; set; }

		[GroupForItem(EditorResNames.GroupBackTimer)]
		[PropertyItem(EditorResNames.BackTimerLastSeconds, typeof(Properties.Resources), Order = 102)]
		float BackTimerLastSeconds { get; set; }

		[GroupForItem(EditorResNames.GroupBackTimer)]
		[PropertyItem(EditorResNames.BackTimerFontSize, typeof(Properties.Resources), Order = 103)]
		float BackTimerFontSize { get; set; }

		/// <summary>
		/// PrerollMode sits in GroupCommon yet carries Order 104; its choices and their meanings
		/// are described on PrerollModes.
		/// </summary>
		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.PrerollMode, typeof(Properties.Resources), Order = 104)]
		PrerollModes PrerollMode { get; set; }
	}
	/// <summary>
	/// Summary view of a layout without its pages; IManager.GetLayouts and ChangeLayouts and
	/// IPlayer.Data deal in this type.
	/// </summary>
	public interface ILayoutInfo : INamedUnique
	{
		/// <summary>
		/// A layout-level flag; IPage has its own ReadyForAir for each page.
		/// </summary>
		bool ReadyForAir { get; set; }

		IEnumerable<string> LayoutGroups { get; set; }

		/// <summary>
		/// для определения ошибок
		/// </summary>
		byte[] TmStamp { get; set; }
	}
	/// <summary>
	/// INamedUnique is already inherited through ILayoutInfo, so naming it again adds no members;
	/// one Id and Title implementation serves both.
	/// </summary>
	public interface ILayout : ILayoutInfo, INamedUnique, INotifyPropertyChanged
	{
		/// <summary>
		/// Settable List, so a layout's pages can be swapped as a whole or edited in place.
		/// </summary>
		List<IPage> Pages { get; set; }
	}

	/// <summary>
	/// Declares TabCommon and places the common, title-font and counter-font groups on it for the
	/// page editor.
	/// </summary>
	[GroupForTab(EditorResNames.GroupCounterFontSettings, typeof(Properties.Resources), EditorResNames.TabCommon)]
	[Tab(EditorResNames.TabCommon, typeof(Properties.Resources))]
	[GroupForTab(EditorResNames.GroupCommon, typeof(Properties.Resources), EditorResNames.TabCommon)]
	[GroupForTab(EditorResNames.GroupTitleFontSettings, typeof(Properties.Resources), EditorResNames.TabCommon)]
	public interface IPage : INamedUnique, INotifyPropertyChanged
	{
		/// <summary>
		/// Buttons has no editor attributes and is typed as IEnumerable, so the page exposes its
		/// buttons for reading or whole replacement only.
		/// </summary>
		IEnumerable<IButton> Buttons { get; set; }

		[PropertyItem(EditorResNames.PageReadyForAir, typeof(Properties.Resources))]
		[GroupForItem(EditorResNames.GroupCommon)]
		bool ReadyForAir { get; set; }

		/// <summary>
		/// Grid size is uint, paired with the uint button locations on IButton.
		/// </summary>
		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.PageWidth, typeof(Properties.Resources))]
		uint GridWidth { get; set; }

		[PropertyItem(EditorResNames.PageHeight, typeof(Properties.Resources))]
		[GroupForItem(EditorResNames.GroupCommon)]
		uint GridHeight { get; set; }

		/// <summary>
		/// Here TimeStretch is a plain bool, while IButton.TimeStretch is bool? and can also be
		/// null.
		/// </summary>
		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.TimeStretch, typeof(Properties.Resources))]
		bool TimeStretch { get;  set; }

		/// <summary>
		/// ButtonBackColor and ButtonTextColor are page-wide button colors, separate from
		/// IButton.BackColor.
		/// </summary>
		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.PageButtonsBackground, typeof(Properties.Resources), EditorId = "NjmModuleColorEditorFactory")]
		uint ButtonBackColor { get;  set; }

		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.PageButtonsForeground, typeof(Properties.Resources), EditorId = "NjmModuleColorEditorFactory")]
		uint ButtonTextColor { get;  set; }

		/// <summary>
		/// Two FontInfo values, for button titles and counters, are split into separate groups by
		/// their distinct postfixes.
		/// </summary>
		[GroupForItem(EditorResNames.GroupTitleFontSettings)]
		[ExtractProperties(Model.EditorResNames.Postfix_Buttons, typeof(Properties.Resources), UsageContextEnum.ContextGui)]
		FontInfo ButtonTextFont { get; set; }

		[GroupForItem(EditorResNames.GroupCounterFontSettings)]
		[ExtractProperties(Model.EditorResNames.Postfix_Counter, typeof(Properties.Resources), UsageContextEnum.ContextGui)]
		FontInfo ButtonCounterFont { get; set; }

		/// <summary>
		/// Buttons3d, Buttons3dDepth, the margins and BackgroundGradient carry no editor
		/// attributes.
		/// </summary>
		bool Buttons3d { get; set; }

		int Buttons3dDepth { get; set; }

		/// <summary>
		/// Corner roundness is an int labelled by PageCornerRoundness.
		/// </summary>
		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(Model.EditorResNames.PageCornerRoundness, typeof(Properties.Resources))]
		int ButtonsCornerRound { get; set; }
		int MarginTop { get; set; }
		int MarginLeft { get; set; }
		int MarginBottom { get; set; }
		int MarginRight { get; set; }	

		/// <summary>
		/// Typed as object, so any gradient value can be stored and readers must check its actual
		/// type.
		/// </summary>
		object BackgroundGradient { get; set; }

		//Расширения

		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.PageBackgroundImage, typeof(Properties.Resources), EditorId = "OpenFileDialogEditor")]
		string BackgroundImage { get; set; }

		/// <summary>
		/// BackgroundColor is a uint like the other colors and uses the same color editor factory.
		/// </summary>
		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.PageBackgroundColor, typeof(Properties.Resources), EditorId = "NjmModuleColorEditorFactory")]
		uint BackgroundColor { get; set; }
		/// <summary>
		/// Get-only, so callers cannot assign the effect through this interface even though it
		/// carries PropertyItem.
		/// </summary>
		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.PageCurrentEffect, typeof(Properties.Resources))]
		VisualEffects CurrentEffect { get; }
		[GroupForItem(EditorResNames.GroupCommon)]
		[PropertyItem(EditorResNames.PageBackgroundStretch, typeof(Properties.Resources))]
		PictStretch BackgroundStretch { get; set; }		
			
	}

	/// <summary>
	/// Storage and catalogue service: layouts are saved and loaded, groups and layout summaries are
	/// listed, changed and deleted, and phonograms are added to or edited on buttons.
	/// </summary>
	public interface IManager
	{
		IEnumerable<INamedUnique> AvailablePlayers { get; }

		/// <summary>
		/// Takes one of the entries from AvailablePlayers and returns the matching IPlayer.
		/// </summary>
		IPlayer GetPlayer(INamedUnique player_info);

		string SaveLayout(ILayout layout);
		ILayout LoadLayout(string id);
		IEnumerable<GroupInfo> GetGroups();
		INamedUnique SelectMdbItem();
		IEnumerable<GroupInfo> ChangeGroups(IEnumerable<GroupInfo> groups);	//return value for views, model
		void DeleteGroups(IEnumerable<string> groups);
		/// <summary>
		/// uids defaults to null, so callers may omit it.
		/// </summary>
		IEnumerable<ILayoutInfo> GetLayouts(string[] uids = null);
		IEnumerable<ILayoutInfo> ChangeLayouts(IEnumerable<ILayoutInfo> layouts);	//return value for views, model
		void DeleteLayouts(IEnumerable<string> layouts);
		/// <summary>
		/// AddPhonogram and EditPhonogram both take a button and return an IButton; EditPhonogram
		/// also names the phonogram to edit by string id.
		/// </summary>
		IButton AddPhonogram(IButton btn);
		IButton EditPhonogram(IButton btn, string edit_ph_id);

		/// <summary>
		/// Returns a long for the layout named by layout_id.
		/// </summary>
		long GetLastModificationTime(string layout_id);
		/// <summary>
		/// Device names come back as strings, the same type as IPlayer.AirDevice and PFLDevice.
		/// </summary>
		string[] GetAvailableDevices();
	}

	/// <summary>
	/// Combines identity, the IPlayerControl commands, StateDescription from IRemoteObject and
	/// change notification, which also arrives through IRemoteObject.
	/// </summary>
	public interface IPlayer : INamedUnique, IPlayerControl, IRemoteObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Layout summaries, read-only through this interface.
		/// </summary>
		IEnumerable<ILayoutInfo> Data { get; }

		ILayout CurrentLayout { get; set; }
		/// <summary>
		/// The current page is held by Id string, while the current layout is held as a full
		/// ILayout.
		/// </summary>
		string CurrentPageId { get; set; }
		IPlayingState PlayingButtons { get; set; }
		/// <summary>
		/// SliderPosition is settable here and also has its own command,
		/// IPlayerControl.SetSliderPosition, both using float.
		/// </summary>
		float SliderPosition { get; set; }
		bool NeedToRefresh { get; set; }
		/// <summary>
		/// IsPFL is a flag next to two separate device names, AirDevice and PFLDevice.
		/// </summary>
		bool IsPFL { get; set; }
		string AirDevice { get; set; }
		string PFLDevice { get; set; }
	}

	/// <summary>
	/// Commands that mostly address targets by Id string; LoadLayout instead takes a whole ILayout,
	/// while SetLayout takes its Id.
	/// </summary>
	public interface IPlayerControl
	{
		void RefreshCurrentLayout();
		void ClickButton(string button_id);
		void Stop();
		void SetLayout(string layout_id);
		void LoadLayout(ILayout layout);
		void SetPage(string page_id);
		void SetSliderPosition(float pos);

		/// <summary>
		/// Player settings are read and written as one SjmPlayerSettings object.
		/// </summary>
		SjmPlayerSettings GetSjmPlayerSettings();
		void SetSjmPlayerSettings(SjmPlayerSettings settings);
	}

	/// <summary>
	/// GetRemotePlayerState returns void, so it hands back no state through the call itself.
	/// </summary>
	public interface IPlayerGetter
	{
		void GetRemotePlayerState(string instance_id);
	}

	/// <summary>
	/// Receives a whole IPlayer rather than single fields.
	/// </summary>
	public interface IPlayerSetter
	{
		void SetRemotePlayerState(IPlayer player);
	}


	/// <summary>
	/// Read-only text state, with change notification from INotifyPropertyChanged.
	/// </summary>
	public interface IRemoteObject : INotifyPropertyChanged
	{
		string StateDescription { get; }
	}

	/// <summary>
	/// Each member is marked DataMember; position and duration are floats, as is IButton.Duration.
	/// </summary>
	public interface IPlayingButton : INotifyPropertyChanged
	{
		[DataMember]
		string ButtonId { get; set; }
		[DataMember]
		float PlayPosition { get; set; }
		[DataMember]
		float PlayDuration { get; set; }
		[DataMember]
		ButtonStates State { get; set; }
	}
}
