using System;
using System.Windows.Forms;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Команды, которым назначаются клавиши. MediaPlanForm puts types 10 to 15 (the positioning
	/// commands) into its "Position" submenu; AdvertisingScheduleForm takes HPos1..HBlock as one range.
	/// </summary>
	public enum ShortCutType
	{
		MP_ADD, MP_REMOVE, MP_PLAY_SPOTS, MP_ADD_LEFT, MP_RELEASE, MP_NO_RELEASE, MP_CLEAR_RELEASE,
		MP_ADD_BONUS, MP_REMOVE_BONUS, MP_CHANGE, MP_FIRST_POS, MP_SECOND_POS, MP_THIRD_POS, MP_LAST_POS,
		MP_CLOCKBOND_PLACEMENT, MP_UNBONDED_PLACEMENT, MP_OCC_PERCENT, MP_OCC_FREE_SEC, MP_OCC_BUSY_SEC,
		MP_OCC_FREE_STATE, MP_SELECT_ALL_SPOTS,
		HPos1, HPos2, HPos3, HPos4, HPos5, HBlock,
		AddSpot, Bonus, ChangeSelected, DefaultColor, DefaultComments, DefaultDirigible, DefaultEquivalent,
		DefaultGenerated, DefaultMarker, DefaultMarkerIfNotStrict, DefaultMoreComments, DefaultMoreValues,
		DefaultNotReleased, DefaultPosition, DefaultReleased, DefaultTime, DeleteSelected, DeleteSpot,
		EditPhonogram, EditSpot, Escape, First, Floating, HorizontalGridAddBlock,
		HorizontalGridBlockAdvertisement, HorizontalGridBlockDelete, HorizontalGridBlockMusic,
		HorizontalGridBlockNews, HorizontalGridBlockShow, HorizontalGridBlockUndefined, Last, MPAssignSpot,
		MPBackSlash, MPBlockSubst, MPCommercialEdit, MPCopyEvent, MPCopySpot, MPCutSpot, MPDot,
		MPHBlockEdit, MPMaskOn, MPMinus, MPPasteEvent, MPPasteSpot, MPPlaySpot, MPPlus, MPRedo, MPRefresh,
		MPRemoveEvent, MPSave, MPSpotProps, MPUnblockSubst, MPUndo, MPVBlockEdit, MontageComments, None,
		NotBonus, NotReleased, NotSigned, OnDemand, OnlyFilledRows, PayAccepted, PayAwaiting, PayOffered,
		PayWithAdvert, PayWithoutAdvert, Play, PlaySpot, Released, RemoveSpot, ResetSpotReleased, Second,
		SeparateMediaplan, Separator, SetSpotAsBonus, SetSpotAsNotBonus, SetSpotNotReleased,
		SetSpotReleased, ShowConflict, SpotCopy, SpotDelete, SpotEdit, SpotMove, SpotOpenMediaplan,
		SpotPlacementClockBound, SpotPlacementFirstInBlock, SpotPlacementLastInBlock,
		SpotPlacementSecondInBlock, SpotPlacementThirdInBlock, SpotPlacementUnbound, SpotProperties,
		SpotSelectMediaplan, Third, Trailer, VFGConflictsDisplay, VFGReducedDisplay,
	}

	/// <summary>
	/// A key assigned to a command (MediaPlannerComponentSettings.ShortCuts). The control copies it
	/// for each window that registers the command (ShortCutObjectId) and raises OnCallEvent when the
	/// key comes in that window.
	/// </summary>
	[Serializable]
	public class MpShortcut
	{
		public MpShortcut(ShortCutType type)
		{
			ShortCutType = type;
		}

		public ShortCutType ShortCutType { get; set; }
		public int ShortCutCode { get; set; }
		public Guid ShortCutObjectId { get; set; }

		/// <summary>The command's caption (Resources' Str_Shortcut_ and its name), else its name.</summary>
		public string Description
		{
			get { return Properties.Resources.ResourceManager.GetString("Str_Shortcut_" + ShortCutType, Properties.Resources.Culture) ?? ShortCutType.ToString(); }
		}

		/// <summary>The key as text, e.g. "Ctrl+S"; empty when no key is set.</summary>
		public string ShortCut
		{
			get { return ShortCutCode == 0 ? string.Empty : new KeysConverter().ConvertToString((Keys)ShortCutCode); }
		}

		[field: NonSerialized]
		public event EventHandler OnCallEvent;

		public void CallEvent()
		{
			if (OnCallEvent != null)
				OnCallEvent(this, EventArgs.Empty);
		}

		public MpShortcut CreateCopy()
		{
			return new MpShortcut(ShortCutType) { ShortCutCode = ShortCutCode, ShortCutObjectId = ShortCutObjectId };
		}

		/// <summary>
		/// True for a shortcut of the same command.
		/// </summary>
		public bool ShortcutByType(MpShortcut other)
		{
			return other != null && other.ShortCutType == ShortCutType;
		}
	}
}
