/*
 * Maps rows of the organization, closed day, user and group, payment type, spot show type and step
 * tariffing tables to object model objects, and objects back to column-to-value dictionaries. Most
 * entities follow one pattern: a Get...Params method feeds ExecuteInsertQuery or
 * ExecuteUpdateQuery, a RowTo... converter is passed to GetAllRows or ConvertRows, and deletes and
 * updates filter by the object's Id. Users loaded by GetUser are kept in usersCache with their
 * groups until ClearUsersCache is called. The view methods return DataTables of covenantees and
 * mediaplans with extra columns appended; the mediaplan view also fills spot counts and owner
 * logins.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.DataAccess{
	public partial class MediaPlanDBAccessor:IDisposable	{
		/// <summary>
		/// The keys are the same column names that RowToStepTariffing reads back.
		/// </summary>
		private static Dictionary<string, object> GetStepTariffingScaleParams(StepTariffingItem stepTariffingItem){
			var pars=new Dictionary<string, object>{
				{"tariff_scales_id",stepTariffingItem.TariffScaleId},
				{"min_spot_duration",stepTariffingItem.MinDuration},
				{"max_spot_duration",stepTariffingItem.MaxDuration},
				{"ratio",stepTariffingItem.Ratio}
				};

			return pars;
		}
		/// <summary>
		/// The duration columns hold 16-bit integers, so the boxed value must be unboxed as Int16
		/// before widening to decimal; casting it straight to decimal throws InvalidCastException.
		/// A stored 30 becomes 30m.
		/// </summary>
		private StepTariffingItem RowToStepTariffing(DataRow row){
			int id=(int)row["id"];
			return new StepTariffingItem(id){
				TariffScaleId=(int)row["tariff_scales_id"],
				MinDuration=(decimal)(Int16)row["min_spot_duration"],
				MaxDuration=(decimal)(Int16)row["max_spot_duration"],
				Ratio=(decimal)row["ratio"]
				};
		}
		/// <summary>
		/// Returns the int that ExecuteInsertQuery gives for the row built from the name and
		/// covenantee id.
		/// </summary>
		public int AddOrganization(Organization org){
			return ExecuteInsertQuery(OrganizationsTable, GetOrganizationParams(org));
		}
		/// <summary>
		/// The filter is built from the Id alone, so the object must carry an Id that was loaded
		/// from the table.
		/// </summary>
		public void DeleteOrganization(Organization org){
			ExecuteDeleteQuery(OrganizationsTable, "id = " + org.Id);
		}
		public void UpdateOrganization(Organization org){
			ExecuteUpdateQuery(OrganizationsTable, "id = " + org.Id, GetOrganizationParams(org));
		}
		/// <summary>
		/// Each row calls GetCovenantee once, so a list of N organizations resolves N covenantees.
		/// </summary>
		public List<Organization> GetOrganizations(Covenantee covenantee){
			return GetAllRows(OrganizationsTable, RowToOrganization, "covenantees_id = " + covenantee.Id);
		}
		/// <summary>
		/// Unlike GetOrganizations, reads every organization and sets Covenantee to an object
		/// holding only its id, with no further lookup per row.
		/// </summary>
		public List<Organization> GetSimpleOrganizations(){
			return GetAllRows(OrganizationsTable, RowToOrganizationSimple);
		}
		/// <summary>
		/// Reads org.Covenantee.Id, so an organization without a Covenantee throws
		/// NullReferenceException here.
		/// </summary>
		private static Dictionary<string, object> GetOrganizationParams(Organization org){
			return new Dictionary<string, object>{
				{"name",org.Name},
				{"covenantees_id",org.Covenantee.Id}
				};
		}
		private Organization RowToOrganization(DataRow row){
			int id=(int)row["id"];
			return new Organization(id){
				Name=(string)row["name"],
				Covenantee=GetCovenantee((int)row["covenantees_id"])
				};
		}
		/// <summary>
		/// Only the id is set on the Covenantee; its other properties keep whatever the constructor
		/// gives them.
		/// </summary>
		private Organization RowToOrganizationSimple(DataRow row){
			int id=(int)row["id"];
			return new Organization(id){
				Name=(string)row["name"],
				Covenantee=new Covenantee((int)row["covenantees_id"])
				};
		}
		///<summary>
		/// Добавляет закрытый день в базу данных
		///</summary>
		///<param name="closedDay">
		/// Добавляемый закрытый день
		///</param>
		public void AddClosedDay(ClosedDay closedDay){
			// The batch has the form "if not exists(...) begin insert ... end", so a second call
			// for the same network and day inserts nothing. The trailing spaces keep the keywords
			// apart once the fragments are joined.
			string query=string.Format("if not exists(select *from {0} where closed_day=@closed_day and network_id=@network_id) ", ClosedDaysTable);
			query+="begin ";
			// shedule_id is always written as 0; only network_id and closed_day come from the
			// object, through the @network_id and @closed_day parameters.
			query+=string.Format("insert into {0} (network_id, closed_day, shedule_id) values(@network_id, @closed_day, 0) ", ClosedDaysTable);
			query+="end";
			SafeExecuteQuery(query, GetClosedDayParams(closedDay));
		}
		///<summary>
		/// Удаляет закрытый день из базы данных
		///</summary>
		///<param name="closedDay">
		/// Удаляемый закрытый день
		///</param>
		public void DeleteClosedDay(ClosedDay closedDay){
			// Deletes by Id, not by network and day, so the day should come from GetClosedDays,
			// where RowToClosedDay sets Id.
			ExecuteDeleteQuery(ClosedDaysTable, "id = " + closedDay.Id);
		}
		///<summary>
		/// Выдает список закрытых дней принадлежащих указанной сети
		///</summary>
		///<param name="networkId">
		/// Id сети в БД
		///</param>
		///<returns>
		/// Список закрытых дней, принадлежащих сети с указанным networkId
		///</returns>
		public List<ClosedDay> GetClosedDays(int networkId){
			return GetAllRows(ClosedDaysTable, RowToClosedDay, "network_id = "+networkId);
		}
		private static Dictionary<string, object> GetClosedDayParams(ClosedDay closedDay){
			return new Dictionary<string, object>{
				{"network_id",closedDay.NetworkId},
				{"closed_day",closedDay.Day}
				};
		}

		private ClosedDay RowToClosedDay(DataRow row){
			ClosedDay closedDay=new ClosedDay();
			closedDay.Id=(int)row["id"];
			closedDay.NetworkId=(int)row["network_id"];
			closedDay.Day=(DateTime)row["closed_day"];
			return closedDay;
		}
		///<summary>
		/// Очищает кэш юзеров
		///</summary>
		public void ClearUsersCache(){
			// After clearing, the next GetUser for any id queries the users table again and
			// reloads the user's groups.
			usersCache.Clear();
		}
		///<summary>
		/// Выдает пользователя по id
		///</summary>
		///<param name="id">
		/// Id пользователя в БД
		///</param>
		///<returns>
		/// Пользователь
		///</returns>
		public User GetUser(int id){
			// On a miss the user is read, given its groups and only then cached, so cached users
			// already carry their groups. If no row has that id, Rows[0] throws and nothing is
			// cached. Later calls with the same id return the cached entry without a query.
			if(!usersCache.ContainsKey(id)){
				DataTable users=Select("SELECT * FROM users WHERE id = "+id);
				User user=RowToUser(users.Rows[0]);
				FillUserGroups(user);
				usersCache.Add(id, user);
			}
			return usersCache[id];
		}
		///<summary>
		/// Выдает список пользователей
		///</summary>
		///<returns>
		/// Список пользователей
		///</returns>
		public List<User> GetUsers(){
			// Neither reads nor fills usersCache. Runs one group query per user, then keeps only
			// users for which BelongToPredefinedGroup is true. For example, three users cost one
			// users query plus three group queries.
			var users=GetAllRows(UsersTable, RowToUser);
			var selectedUsers=new List<User>();
			foreach(var user in users){
				FillUserGroups(user);
				if(user.BelongToPredefinedGroup()){
					selectedUsers.Add(user);
				}
			}
			return selectedUsers;
		}

		private void FillUserGroups(User user){
			var groups=GetGroupsOfUser(user);
			foreach(var gr in groups){
				user.AddToGroup(gr);
			}
		}

		/// <summary>
		/// description may be DBNull, which "as string" turns into null. The casts for login and
		/// fullname throw on DBNull.
		/// </summary>
		private static User RowToUser(DataRow row){
			int id=(int)row["id"];
			return new User(id){
				Login=(string)row["login"],
				FullName=(string)row["fullname"],
				Description=row["description"] as string
				};
		}
		///<summary>
		/// Выдает список групп, к которым принадлежит указанный пользователь
		///</summary>
		///<param name="user">
		/// Пользователь
		///</param>
		///<returns>
		/// Список групп
		///</returns>
		public List<UserGroup> GetGroupsOfUser(User user){
			// Selects only the three columns that RowToUserGroup reads. The CRLF and indentation
			// inside the text are plain whitespace to SQL.
			string query = 	"SELECT groups.id, groups.str_id, groups.name\r\n" +
						    "                  FROM groups INNER JOIN\r\n" +
						    "                       user_group ON groups.id = user_group.group_id\r\n" +
						    "                  WHERE user_group.user_id = " + user.Id;
			DataTable groups=Select(query);
			return ConvertRows(groups, RowToUserGroup);
		}

		/// <summary>
		/// str_id is optional: DBNull gives null and the one-argument constructor; otherwise
		/// surrounding spaces are trimmed, so "admin  " becomes "admin". name must not be null.
		/// </summary>
		private static UserGroup RowToUserGroup(DataRow row){
			int id=(int)row["id"];
			string str_id=row["str_id"] as string;
			
			UserGroup group = str_id==null?
				new UserGroup(id):
				new UserGroup(id, str_id.Trim());
			group.Name=(string)row["name"];
			return group;
		}
		///<summary>
		/// Устанавливает способы оплаты, поставляемые по умолчанию
		///</summary>
		public void SetDefaultPayments(){
			// Seeds only an empty table. If any payment type exists, nothing is added, even when
			// some of the five defaults are absent.
			List<PaymentType> payments=GetPaymentTypes();
			if(payments.Count > 0)
				return;
			// Names come from resources and colors from the default for each PaymentWay, five rows
			// in this order.
			AddPaymentType(new PaymentType(Properties.Resources.Str_Barter,Utils.GetPaymentTypeDefaultColor(PaymentWay.Barter)));
			AddPaymentType(new PaymentType(Properties.Resources.Str_Promo,Utils.GetPaymentTypeDefaultColor(PaymentWay.Promo)));
			AddPaymentType(new PaymentType(Properties.Resources.Str_Agency,Utils.GetPaymentTypeDefaultColor(PaymentWay.Agency)));
			AddPaymentType(new PaymentType(Properties.Resources.Str_DirectSale,Utils.GetPaymentTypeDefaultColor(PaymentWay.DirectSale)));
			AddPaymentType(new PaymentType(Properties.Resources.Str_RegionalSale,Utils.GetPaymentTypeDefaultColor(PaymentWay.RegionalSale)));
		}
		///<summary>
		/// Добавляет тип оплаты
		///</summary>
		///<param name="paymentType">
		/// Тип оплаты
		///</param>
		public int AddPaymentType(PaymentType paymentType){
			return ExecuteInsertQuery(PaymentTypesTable, GetPaymentTypeParams(paymentType));
		}
		///<summary>
		/// Обновляет данные типа оплаты
		///</summary>
		///<param name="paymentType">
		/// Обновляемый тип оплаты
		///</param>
		public void UpdatePaymentType(PaymentType paymentType){
			ExecuteUpdateQuery(PaymentTypesTable, "id = " + paymentType.Id, GetPaymentTypeParams(paymentType));
		}
		///<summary>
		/// Удаляет тип оплаты
		///</summary>
		///<param name="paymentType">
		/// Удаляемый тип оплаты
		///</param>
		public void DeletePaymentType(PaymentType paymentType){
			ExecuteDeleteQuery(PaymentTypesTable, "id = " + paymentType.Id);
		}
		///<summary>
		/// Выдает список типов оплаты из базы данных
		///</summary>
		///<returns>
		/// Список типов оплаты
		///</returns>
		public List<PaymentType> GetPaymentTypes(){
			return GetAllRows(PaymentTypesTable, RowToPaymentType);
		}
		/// <summary>
		/// Never returns null: when no row has this id, it returns a new, unsaved PaymentType named
		/// after DirectSale with a white color.
		/// </summary>
		public PaymentType GetPaymentType(Int16 id){
			var PaymentTypesList = GetAllRows(PaymentTypesTable, RowToPaymentType, string.Format("id={0}", id));
			return PaymentTypesList.Count==0 ? new PaymentType(Utils.PaymentWayToString(PaymentWay.DirectSale),System.Drawing.Color.White) : PaymentTypesList[0];
		}
		/// <summary>
		/// The color is stored as a signed ARGB int that RowToPaymentType turns back with FromArgb;
		/// for example Color.White is 0xFFFFFFFF and is stored as -1.
		/// </summary>
		private static Dictionary<string, object> GetPaymentTypeParams(PaymentType paymentType){
			return new Dictionary<string, object>{
				{"name",paymentType.Name},
				{"color",paymentType.Color.ToArgb()}
				};
		}
		///<summary>
		/// Преобразует строку таблицы в объект типа оплаты
		///</summary>
		///<param name="row">
		/// Строка в таблице типов оплаты
		///</param>
		///<returns>
		/// Тип оплаты
		///</returns>
		private static PaymentType RowToPaymentType(DataRow row){
			// id is a 16-bit column, hence the Int16 cast. A null color falls back to the default
			// of the PaymentWay whose numeric value equals the Id. Any exception in the color step
			// is swallowed and the constructor's color is kept; the id and name casts stay outside
			// the try.
			PaymentType paymentType=new PaymentType();
			paymentType.Id=(Int16)row["id"];
			paymentType.Name=(string)row["name"];
			try{
				if(!row.IsNull("color"))
					paymentType.Color=System.Drawing.Color.FromArgb((int)row["color"]);
				else{
					paymentType.Color=Utils.GetPaymentTypeDefaultColor((PaymentWay)paymentType.Id);
				}
			}
			catch{}
			return paymentType;
		}
		///<summary>
		/// Устанавливает способы показывания аудиосообщений, поставляемые по умолчанию
		///</summary>
		public void SetDefaultSpotTypes(){
			// Always reloads component.SpotShowTypes from the database first, and seeds the
			// defaults only when that list is empty. The component then gets the
			// DefaultSpotShowTypes list passed to AddSpotType; the return value of AddSpotType is
			// not used here.
			component.SpotShowTypes=GetSpotShowTypes();
			if(component.SpotShowTypes.Count>0)
				return;
			var spotShowTypes=SpotShowTypes.DefaultSpotShowTypes;
			foreach(var spotShowType in spotShowTypes){
				AddSpotType(spotShowType);
			}
			component.SpotShowTypes=spotShowTypes;
		}

		/// <summary>
		/// Matches on ShowType, not Id. Returns true only when at least one mp_phonograms row has
		/// that type; a null argument, no result row or a count that fails to convert all give
		/// false.
		/// </summary>
		public bool SpotTypeUsedInMediaplans(SpotShowType spotShowType){
			if(spotShowType==null) return false;
			var result=ExecuteQuery(string.Format("select count(*) as cnt from mp_phonograms where type = {0}",
												   spotShowType.ShowType));
			if(result.Rows.Count==0) return false;
			var row=result.Rows[0];
			if(row==null) return false;
			int cnt=0;
			try {
				cnt=Convert.ToInt32(row["cnt"]);
			} catch{
			}
			return cnt>0;
		}

		/// <summary>
		/// The same check as SpotTypeUsedInMediaplans, counted over the show_type column of
		/// BaseCostsTable.
		/// </summary>
		public bool SpotTypeUsedInBaseCosts(SpotShowType spotShowType){
			if(spotShowType==null) return false;
			var result=ExecuteQuery(string.Format("select count(*) as cnt from {0} where show_type = {1}", BaseCostsTable,
												   spotShowType.ShowType));
			if(result.Rows.Count==0) return false;
			var row=result.Rows[0];
			if(row==null) return false;
			int cnt=0;
			try {
				cnt=Convert.ToInt32(row["cnt"]);
			} catch{
			}
			return cnt>0;
		}

		///<summary>
		/// Добавляет способ показывания аудиосообщений
		///</summary>
		///<param name="spotShowType">
		/// Способ показывания аудиосообщений
		///</param>
		///<returns>
		/// id добавленного способа
		///</returns>
		public int AddSpotType(SpotShowType spotShowType){
			return ExecuteInsertQuery(SpotTypesTable, GetSpotShowTypeParams(spotShowType));
		}
		///<summary>
		/// Обновляет данные способа показывания аудиосообщений
		///</summary>
		///<param name="spotShowType">
		/// Обновляемый способ показывания аудиосообщений
		///</param>
		public void UpdateSpotType(SpotShowType spotShowType){
			ExecuteUpdateQuery(SpotTypesTable, "id = " + spotShowType.Id, GetSpotShowTypeParams(spotShowType));
		}
		///<summary>
		/// Удаляет способ показывания аудиосообщений
		///</summary>
		///<param name="spotShowType">
		/// Удаляемый тип способ показывания аудиосообщений
		///</param>
		public void DeleteSpotType(SpotShowType spotShowType){
			ExecuteDeleteQuery(SpotTypesTable, "id = " + spotShowType.Id);
		}
		///<summary>
		/// Выдает список способов показывания аудиосообщений
		///</summary>
		///<returns>
		/// Список способов показывания аудиосообщений
		///</returns>
		public List<SpotShowType> GetSpotShowTypes(){
			return GetAllRows(SpotTypesTable, RowToSpotShowType);
		}
		/// <summary>
		/// Writes ShowType, Name and SystemType; Id is not written, because updates locate the row
		/// by Id in their filter.
		/// </summary>
		private Dictionary<string, object> GetSpotShowTypeParams(SpotShowType spotShowType){
			return new Dictionary<string, object>{
				{"show_type",spotShowType.ShowType},
				{"name",spotShowType.Name},
				{"system_type",spotShowType.SystemType}
				};
		}
		///<summary>
		/// Преобразует строку таблицы в объект способа показывания аудиосообщений
		///</summary>
		///<param name="row">
		/// Строка в таблице показывания аудиосообщений
		///</param>
		///<returns>
		/// Способ показывания аудиосообщений
		///</returns>
		private SpotShowType RowToSpotShowType(DataRow row){
			// system_type goes through Convert.ToBoolean, so a numeric column gives true for any
			// non-zero value and false for 0.
			return new SpotShowType{
				Id=(int)row["id"],
				ShowType=(int)row["show_type"],
				Name=(string)row["name"],
				SystemType=Convert.ToBoolean(row["system_type"])
			};
		}
		///<summary>
		/// Выдает таблицу описывающую ковенантов, доступных указанному пользователю.
		///</summary>
		///<returns>
		/// Таблица
		///</returns>
		public DataTable CreateCovenanteeTableView(User user){
			// The inner join leaves out covenantees whose users_id matches no user. A null user
			// returns every covenantee; otherwise only those whose users_id is the user's id.
			string query = 
				@"SELECT mp_covenantees.id,
                         name,
                         contacts,
						 insertionTime, modificationTime,
                         users.id AS usersId,
                         users.login,
                         users.FullName AS userFullName
                         FROM mp_covenantees INNER JOIN
                         users ON mp_covenantees.users_id = users.id";
			// Stays null when there is no filter, and is passed to Select as it stands.
			Dictionary<string, object> parameters=null;
			if(user!=null){
				query+=" WHERE users.id = @userID";
				parameters=new Dictionary<string, object>();
				parameters["userID"]=user.Id;
			}
			
			DataTable covenantees=Select(query, parameters);
			// Organization1 to Organization3 are added empty and hold DBNull until the caller
			// fills them.
			covenantees.Columns.Add(new DataColumn("Organization1",typeof(string)));
			covenantees.Columns.Add(new DataColumn("Organization2",typeof(string)));
			covenantees.Columns.Add(new DataColumn("Organization3",typeof(string)));
			return covenantees;
		}
		///<summary>
		/// Выдает таблицу описывающую ковенантов, доступных указанному пользователю и имеющих медиапланы в искомом периоде планирования.
		///</summary>
		///<returns>
		/// Таблица
		///</returns>
		public DataTable CreateCovenanteeTableViewByActivity(DateTime start_interval, DateTime end_interval, User user=null){
			// Both bounds are cut to their date part before they are used as @begin and @end.
			Dictionary<string, object> parameters=
				new Dictionary<string, object>{{"begin",start_interval.Date},{"end", end_interval.Date}};
			// The three OR branches match a mediaplan that begins inside the interval, ends inside
			// it, or spans it. For 10 to 20 March, a plan from 1 to 31 March matches only the
			// third branch, and a plan from 1 to 5 March matches none.
			string query = 
				@"SELECT mp_covenantees.id, name, contacts, insertionTime, modificationTime,
                    users.id AS usersId, users.login, users.FullName AS userFullName
                FROM mp_covenantees 
			        INNER JOIN users ON mp_covenantees.users_id = users.id
		        WHERE mp_covenantees.id IN 
		        (
			        SELECT covenantees_id
			        FROM mp_mediaplans
			        WHERE 
				        (begin_date >= @begin AND begin_date <= @end)
				        OR 
				        (end_date >= @begin AND end_date <= @end)
				        OR
				        (begin_date <= @begin AND end_date >= @end)
		        )";

			// The query already has a WHERE clause, so the user filter is joined with AND.
			if(user!=null){
				query+=" AND users.id = @userID";
				parameters.Add("userID", user.Id);
			}

			DataTable covenantees=Select(query, parameters);
			covenantees.Columns.Add(new DataColumn("Organization1",typeof(string)));
			covenantees.Columns.Add(new DataColumn("Organization2",typeof(string)));
			covenantees.Columns.Add(new DataColumn("Organization3",typeof(string)));
			return covenantees;
		}
		///<summary>
		/// Выдает таблицу описывающую медиапланы, доступные указанному пользователю.
		///</summary>
		///<returns>
		/// Таблица
		///</returns>
		public DataTable  CreateMediaPlanTableView(int? covenantee_Id, User user){
			// A null covenantee id becomes -1, meaning no covenantee filter; passing -1 explicitly
			// also lists every covenantee.
			var covId=covenantee_Id ?? -1;
			string mediaplansQuery=string.Empty;
			var parameters=new Dictionary<string, object>();
			if(covId!=-1){
				// Selects the same columns as the query in the else branch; only the trailing
				// WHERE on covenantees_id differs. The left join to mp_owners_mediaplans can
				// repeat a plan once per owner, and DISTINCT merges those rows because no owner
				// column is selected.
				mediaplansQuery=
					@"SELECT Distinct mp_mediaplans.id,
                         mp_mediaplans.name,
                         mp_mediaplans.begin_date,
                         mp_mediaplans.end_date,
                         mp_mediaplans.modify_date,
                         mp_mediaplans.status as statusId,
						 mp_mediaplans.cost,
						 mp_mediaplans.releasedCost,
                         mp_mediaplans.payment_way as paymentWayId,
                         mp_mediaplans.type as mediaplanType,
                         mp_mediaplans.description,
                         mp_mediaplans.organization_id,
                         NETWORKS.name AS sheduleName,
						 users.fullname AS userName,
						 mp_covenantees.name AS covenantee,
                         mp_payment_types.name as PaymentName
                  FROM mp_mediaplans INNER JOIN
                       NETWORKS ON mp_mediaplans.network_id = NETWORKS.id LEFT OUTER JOIN users ON  
					   mp_mediaplans.users_id = users.id LEFT OUTER JOIN 
					   mp_covenantees on mp_covenantees.id = mp_mediaplans.covenantees_id LEFT OUTER JOIN
					   mp_payment_types on mp_payment_types.id = mp_mediaplans.payment_way LEFT OUTER JOIN
					   mp_owners_mediaplans on mp_owners_mediaplans.id_mediaplan = mp_mediaplans.id
                  WHERE mp_mediaplans.covenantees_id = @covenantees_id";
				parameters["covenantees_id"]=covId;
			}
			else {
				mediaplansQuery=
					@"SELECT Distinct mp_mediaplans.id,
                         mp_mediaplans.name,
                         mp_mediaplans.begin_date,
                         mp_mediaplans.end_date,
                         mp_mediaplans.modify_date,
                         mp_mediaplans.status as statusId,
						 mp_mediaplans.cost,
						 mp_mediaplans.releasedCost,
                         mp_mediaplans.payment_way as paymentWayId,
                         mp_mediaplans.type as mediaplanType,
                         mp_mediaplans.description,
                         mp_mediaplans.organization_id,
                         NETWORKS.name AS sheduleName,
						 users.fullname AS userName,
                         mp_covenantees.name AS covenantee,
                         mp_payment_types.name as PaymentName
                  FROM mp_mediaplans INNER JOIN
                       NETWORKS ON mp_mediaplans.network_id = NETWORKS.id LEFT OUTER JOIN users ON  
					   mp_mediaplans.users_id = users.id LEFT OUTER JOIN
                       mp_covenantees on mp_covenantees.id = mp_mediaplans.covenantees_id LEFT OUTER JOIN
					   mp_payment_types on mp_payment_types.id = mp_mediaplans.payment_way LEFT OUTER JOIN
					   mp_owners_mediaplans on mp_owners_mediaplans.id_mediaplan = mp_mediaplans.id";
			}
			// The user filter keeps only plans the user owns through mp_owners_mediaplans. It
			// starts with WHERE or AND depending on whether the covenantee branch already added a
			// WHERE clause.
			if(user!=null){
				if(covId==-1){
					mediaplansQuery+=" WHERE mp_owners_mediaplans.id_user = @userID";
				}
				else{
					mediaplansQuery+=" AND mp_owners_mediaplans.id_user = @userID";
				}
				parameters["userID"]=user.Id;
			}
			// The ORDER BY must be appended after every filter.
			mediaplansQuery+=" order by mp_mediaplans.name";
			var mediaplans=Select(mediaplansQuery, parameters);
			// Lets callers use Rows.Find by id; setting the key throws if the result holds two
			// rows with the same id.
			mediaplans.PrimaryKey=new DataColumn[]{mediaplans.Columns["id"]};
			mediaplans.Columns.Add(new DataColumn("status",typeof(string)));
			mediaplans.Columns.Add(new DataColumn("bills", typeof(string)));
			mediaplans.Columns.Add(new DataColumn("payments",typeof(decimal)));
			mediaplans.Columns.Add(new DataColumn("balance",typeof(decimal)));
			mediaplans.Columns.Add(new DataColumn("payment_way",typeof(string)));
			mediaplans.Columns.Add(new DataColumn("type",typeof(string)));
			mediaplans.Columns.Add(new DataColumn("mediaplan_type_id",typeof(int)));
			mediaplans.Columns.Add(new DataColumn("spots_count", typeof(decimal)));
			
			// Counts are fetched once for all rows; a plan with no entry gets 0.
			var spotsCount=GetSpotsCountForMediaplans(mediaplans.Rows);
			foreach(DataRow row in mediaplans.Rows){
				SetupMediaPlanRow(row);
				int mId=(int)row["id"];
				row["spots_count"]=(spotsCount.ContainsKey(mId)?spotsCount[mId]:0);
			}

			// Replaces userName with the logins of the plan's owners, joined with "; "; plans
			// without owners keep the full name selected from users.
			FillMediaplanOwners(mediaplans, "userName");
			return mediaplans;
		}

		/// <summary>
		/// Calls GetOwnersForMediaplans without ids, so owners are loaded for every mediaplan, not
		/// only for the rows in dt.
		/// </summary>
		private void FillMediaplanOwners(DataTable dt, string columnName){
			var owners=GetOwnersForMediaplans();
			foreach (DataRow row in dt.Rows){
				int id=(int)row["id"];
				User[] users;
				if(owners.TryGetValue(id, out users)){
					row[columnName]=string.Join("; ",users.Select(u=> u.Login));
				}
			}
		}
		/// <summary>
		/// With no ids there is no WHERE clause and every owner link is read. Given ids are joined
		/// into the IN list, so {3, 7} becomes "IN (3,7)". Rows are grouped by id_mediaplan into
		/// User objects without groups, which are not cached. A plan with no owners has no key in
		/// the result.
		/// </summary>
		public Dictionary<int, User[]> GetOwnersForMediaplans(params int[] ids){
			StringBuilder queryBuilder=new StringBuilder();
			queryBuilder.AppendLine("Select");
			queryBuilder.AppendLine("users.*");
			queryBuilder.AppendLine(", mp_owners_mediaplans.id_mediaplan");
			queryBuilder.AppendLine("FROM mp_owners_mediaplans JOIN users on users.id = mp_owners_mediaplans.id_user");
			if(ids!=null && ids.Any()){
				queryBuilder.AppendLine(string.Format("where mp_owners_mediaplans.id_mediaplan IN ({0})", string.Join(",",ids)));
			}
			var result=Select(queryBuilder.ToString());
			var retval = new Dictionary<int, User[]>();
			foreach(var mediaplanOwners in result.Rows.Cast<DataRow>().GroupBy(m=> (int)m["id_mediaplan"])){
				retval[mediaplanOwners.Key]=mediaplanOwners.Select(RowToUser).ToArray();
			}
			return retval;
		}

		/// <summary>
		/// Copies only keys that dst lacks, so on a shared key the value already in dst wins. dst
		/// {1:5} with arr {1:2, 4:3} gives {1:5, 4:3}.
		/// </summary>
		private void ConcatDicts(Dictionary<int, int> dst, Dictionary<int, int> arr){
			foreach(var dstPair in arr){
				if(!dst.ContainsKey(dstPair.Key)){
					dst[dstPair.Key]=dstPair.Value;
				}
			}
		}

		private List<int> GetMediaplansId(DataRowCollection collection){
			List<int> result=new List<int>(collection.Count);
			foreach(DataRow row in collection){
				result.Add((int)row["id"]);
			}
			return result;
		}
		/// <summary>
		/// Returns an empty dictionary without any query when there are no rows. Otherwise it asks
		/// GetSpotsCount twice, with 0 and with 1, and merges the results; for a plan present in
		/// both, the count from the call with 1 is kept, not the sum.
		/// </summary>
		private Dictionary<int,int> GetSpotsCountForMediaplans(DataRowCollection collection){
			List<int> mediaplansId=GetMediaplansId(collection);
			if(mediaplansId.Count==0) return new Dictionary<int, int>();
			var phonogramsSpotsCount=GetSpotsCount(mediaplansId,0);
			var plannersSpotsCount=GetSpotsCount(mediaplansId,1);
			ConcatDicts(plannersSpotsCount, phonogramsSpotsCount);
			return plannersSpotsCount;
		}
	}
}
