/*
 * Shared name strings: the contract namespace and contract names for DataContract attributes, as
 * CommonNjmPlayer uses DataContractNamespace and PlayerName.
 */
namespace NJM.Model {
	/// <summary>Константы для имен свойств. Используются в частности - GetName</summary>
	public static class ConstName {
		/// <summary>
		/// Changing this value moves only the contracts that reference this constant, not those
		/// that spell the namespace out as a literal.
		/// </summary>
		public const string DataContractNamespace = "solrovan.ru/factorylib";
		public const string ButtonName = "IButton";
		public const string DataName = "IData";
		public const string LayoutName = "ILayout";
		public const string PageName = "IPage";
		public const string PlayerName = "IPlayer";
		public const string PlayingButtonName = "IPlayingButton";
		public const string PlayingStateName = "IPlayingState";
		public const string ManagerName = "IManager";
		public const string ZoneSettingsName = "IZoneSettings";
		public const string D2ReciverName = "SJMEMC";
		public const string OBJID_SJM = "OBJID_SJM"; 
		public const string D3RecieverName = "NjmPlayer";
	}
}
