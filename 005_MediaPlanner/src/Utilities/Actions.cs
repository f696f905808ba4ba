using System;
using System.IO;

namespace MediaPlanner.Utilities
{
	/// <summary>
	/// Действия пользователя, которые пишутся в журнал (MediaPlannerControl.WriteLog). Names the
	/// files spell in two ways are aliases of one value.
	/// </summary>
	public enum Actions
	{
		LoginUser, ChangeUser, DebugMessage, ChangeSettings, Info, Add, Edit, Delete,
		CreateMediaplan, DeleteMediaPlan, OpenMediaPlanOp, CloseMediaPlan, MoveMediaPlanOp, MediaplanCopy,
		EditOtherMediaplan, ExtractOtherMediaplan, PackOtherMediaplan, MediaplanStateChanged, ChangeMediaplanStatus,
		ChangeMediaplanTariffScale, UpdateMediaplanDiscounts, ChangeTotalCost, ChangeCount, MP_EditVersion, MP_EditVersion2,
		Tariffication, Delete_RateSheduling, PhonogramAdd, ChangeSpot, RemoveTrailer, ReplaceSpotResult,
		EditSyponsoringSpot, EditInclusionSpot, EditSpotDuration, EditPositionAttribute, AddSpotToPosition,
		RemovePositionContent, MoveSpot, SavePlannedAdvertisingSchedule, Open_AdvertisingSchedule,
		Close_AdvertisingSchedule, PaymentRemove, DELETE_ACCOUNT, Cool, Successful,
		DeleteMediaPlanOp = DeleteMediaPlan,
		CHANGE_SPOT_PROPERTIES = ChangeSpot,
		ADD_SPOT_TO_BLOCK = AddSpotToPosition,
		REMOVE_SPOT_FROM_BLOCK = RemovePositionContent,
		MOVE_SPOT = MoveSpot,
		ADAPTER_SETTINGS_CHANGED = ChangeSettings
	}

	/// <summary>
	/// An action of the journal and whether it is written (MediaPlannerComponentSettings.LogbookActions).
	/// </summary>
	[Serializable]
	public class LogbookAction
	{
		public LogbookAction(Actions action, bool enabled)
		{
			Action = action;
			Enabled = enabled;
		}

		public Actions Action { get; set; }
		public bool Enabled { get; set; }

		/// <summary>
		/// True for an entry of the same action with the same Enabled flag.
		/// </summary>
		public bool ActionPredicate(LogbookAction other)
		{
			return other != null && other.Action == Action && other.Enabled == Enabled;
		}
	}

	/// <summary>
	/// Appends journal lines to MediaPlanner_yyyyMMdd.log in the journal folder.
	/// </summary>
	public class LogWriter
	{
		private readonly LogbookAction action;
		private readonly string path;

		public LogWriter(LogbookAction action, string path)
		{
			this.action = action;
			this.path = path;
		}

		public void WriteLog(string text)
		{
			DateTime now = DateTime.Now;
			string file = Path.Combine(path, "MediaPlanner_" + now.ToString("yyyyMMdd") + ".log");
			File.AppendAllText(file, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", now, action.Action, text, Environment.NewLine));
		}
	}
}
