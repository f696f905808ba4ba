/*
 * Host services for plug-ins: configuration paths, license checks and settings nodes, the current
 * user and permission checks, and access to the media database engine. A permission check takes a
 * RIGHTS code plus either a resource id and type or a media element. The database engine plays,
 * edits and browses items through a GUI owner window handle. It builds connection strings by
 * DB_STR_TYPE and finds elements by id, by number and version, or by request string.
 */
using System.Collections.Generic;
using Solrovan.AirSchedule;
using System;
using Solrovan.Plugins;

namespace Solrovan.Sys
{
    public enum DB_STR_TYPE
    {
        DB_STR_TYPE_ODBC,
        DB_STR_TYPE_ADO_NET,
        /// <summary>
        /// The media database, as an ADO.NET connection string.
        /// </summary>
        DB_STR_TYPE_MDB,
    }

    public interface IConfiguration
	{
		int GetCurrentCulture();
		int CheckLicense(string license);
		string GetCurrentRootPath();
        string GetExeName();
		string GetDumpsPath();
		string GetLogsPath();
		string GetSystemPath();
		string GetAppInfo();
		void SavePrivateParameters();

		IValueContainer GetSettingsNode(Type type, string instance_id);
        ISpfConfiguration GetSharedSettings();
		IValueContainerXmlSerialize CreateValueContainer(string root_name);
	}

    public interface ISpfConfiguration
    {
        IValueContainer GetSharedSettings();
        IScheduleInfo GetScheduleInfoById(uint id);
    }

	public interface IUser
	{
		String Login { get; set; }
		String FullName { get; set; }
		String Description { get; set; }
		Int32 DbId { get; set; }
		Boolean Disabled { get; set; }
	}
	
	public interface IAdministration
	{
		Boolean TurnedOn { get; }
		IUser CurrentUser { get; }
		bool WindowsAuthentication { get; }
		bool Logon(string user_nname, string password);
		bool CheckPermission (RIGHTS operationCode, String  resource_id, String resource_type);

		bool CheckDbPermission(RIGHTS operationCode, IMediaElem target_elem);
	}

	/// <summary>
	/// Flags combine bitwise, so FixedMediaType | MultipleSelection gives 3.
	/// </summary>
	[Flags]
	public enum BrowseDbFlags { 
		None = 0,
		FixedMediaType = 1,
		MultipleSelection = 2
	}

	public interface IMdbEngine
	{
		Boolean TurnedOn { get; }
		Boolean IsConnected { get; }

		bool PlayDbItem(Int32 gui_owner_hwnd, Int32 db_id);
		bool EditDbItem(Int32 gui_owner_hwnd, Int32 db_id);

		/// <summary>
		/// dst_array is passed by ref, so the method can replace the array itself rather than fill
		/// one of a length the caller chose.
		/// </summary>
		bool BrowseForDbItems(Int32 gui_owner_hwnd, MediaType type, ref Int32[] dst_array);
		bool BrowseForDbCategories(Int32 gui_owner_hwnd, MediaType		default_type, ref MediaType selected_type, ref String[] dst_array);
		/// <summary>
		/// This overload adds BrowseDbFlags and a default_array, which is passed by value, next to
		/// the ref selected type and ref destination array of the shorter form.
		/// </summary>
		bool BrowseForDbCategories(Int32 gui_owner_hwnd, BrowseDbFlags	flags, MediaType default_type, ref MediaType	selected_type, String[] default_array, ref String[] dst_array);


		String GetDbConnectionString(DB_STR_TYPE db_str_type);
		IMediaElem CreateNewMediaElem();
		bool EditMediaElemProp(Int32 gui_owner_hwnd, IMediaElem elem);
		IMediaElem CreateMediaElemFromFile(String file_name);

		IMediaElem MdbGetById(UInt32 id);
		IMediaElem MdbInsert(IMediaElem source);

		IMediaElem FindElemByDbId(UInt32 db_id);
		/// <summary>
		/// version is nullable, so a caller can pass null when no version is given.
		/// </summary>
		UInt32 FindElemIdByIdNumber(String ib_number, UInt32? version, MediaType type);
		List<UInt32> GetIdsByRequest(String req);
		List<IMediaElem> GetMediaElemsByRequest(String req);

		IList<DbAttributeInfo> GetAttributes();
		
		IDataTreeTable GetDataTreeTable();

		IEnumerable<Solrovan.Sys.MdbComponentInfo> GetMdbComponents();
		
		void DoCategoryAutodelete();
	}
}
