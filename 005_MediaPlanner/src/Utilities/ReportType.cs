namespace MediaPlanner.Utilities
{
	/// <summary>
	/// Importance of a message passed to SendMessage. The files spell it several ways
	/// (MediaPlanMessageType, CallbackMessageType, MessageSource, ComponentMessageType, MessageType,
	/// ERROR_TYPE, ErrorMessages): those are alias usings of this type, and their member names
	/// aliases of its values. Error is 2, the number the other callers pass.
	/// </summary>
	public enum ReportType
	{
		Message = 0,
		Warning = 1,
		Error = 2,
		GuiLogger = 3,
		CannotPerformAction = Error,
		MediaPlannerComponent = Error,
		ERROR = Error,
		DefaultMessage = Message
	}
}
