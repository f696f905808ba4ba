/*
 * Maps media plans, schedules, networks, tariff scales and step tariffing items between in-memory
 * objects and database rows. Writes build a dictionary of column name to value with a Get...Params
 * helper and pass it to ExecuteInsertQuery, ExecuteUpdateQuery or ExecuteMultiInsertQuery. Reads
 * run Select or GetAllRows and turn each row into an object with a RowTo... converter. Loaded
 * media plans are registered in mediaPlansCache, and tariff scales looked up by id are kept in
 * tariffScaleCache; both caches are shared with the rest of the accessor. Schedule and network
 * lists pass a permission filter after loading, but lookups by id and a plan's linked schedules
 * skip that filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MediaPlanner.ObjectModel;
using MediaPlanner.Collections;
using System.Drawing;
using Solrovan.Sys;


namespace MediaPlanner.DataAccess
{
	/// <summary>
	/// Класс используется для работы с медиапланами
	/// </summary>
	public partial class MediaPlanDBAccessor : IDisposable
	{
        #region MediaPlan Access methods


        /// <summary>
        /// Преобразует объект медиаплан в словарь соответствия полей таблицы и их значений
        /// </summary>
        private static Dictionary<string, object> GetMediaPlanParams(MediaPlan mediaPlan)
		{
			// Keys are the column names of the media plan table. Covenantee, Schedule,
			// TariffScale, UserCreator, Payment and Network must be set, because their Id is read
			// directly. Only Organization may be null, and then the column gets a null value.
			Dictionary<string, object> values = new Dictionary<string, object>();

			values.Add("name", mediaPlan.Name);
			values.Add("begin_date", mediaPlan.BeginDate);
			values.Add("end_date", mediaPlan.EndDate);
			values.Add("modify_date", mediaPlan.ModifyDate);
			values.Add("status", mediaPlan.Status);
			values.Add("covenantees_id", mediaPlan.Covenantee.Id);
			values.Add("schedules_id", mediaPlan.Schedule.Id);
			values.Add("tariff_scales_id", mediaPlan.TariffScale.Id);
			values.Add("users_id", mediaPlan.UserCreator.Id);
			values.Add("cost", mediaPlan.Cost);
			values.Add("releasedCost", mediaPlan.ReleasedCost);
            values.Add("payment_way", mediaPlan.Payment.Id);
            values.Add("reserv_term", mediaPlan.ReservTerm);
            values.Add("reserv_from", mediaPlan.ReservDateFrom);
            values.Add("prev_status", mediaPlan.PrevStatus);
            values.Add("type", (int)mediaPlan.PlanType);
            values.Add("network_id", mediaPlan.Network.Id);
            values.Add("description", mediaPlan.Description);
            // Settings are stored as the result of MediaPlan.SerializSettings, and the row readers
            // turn the byte[] column back with DeSerializSettings, so the two must stay symmetric.
            values.Add("settings", MediaPlan.SerializSettings(mediaPlan.Settings));
            values.Add("organization_id", mediaPlan.Organization == null ? (int?)null : mediaPlan.Organization.Id);
			return values;
		}



		/// <summary>
		/// Преобразует строку таблицы в объект медиаплан
		/// </summary>
		private MediaPlan RowToMediaPlan(DataRow row)
		{
			// Full load: each related object (covenantee, schedule, tariff scale, user, payment,
			// network, organization) is fetched through its own Get... call, so a single row can
			// cost several further lookups.
			int id = (int)row["id"];

			MediaPlan mediaPlan = new MediaPlan(this, id, true);

			// The plan is put into mediaPlansCache under its id before any field is filled, so it
			// is already cached while the nested lookups below run, including GetUsedDiscounts,
			// which receives the plan itself.
			mediaPlansCache[id] = mediaPlan;

			mediaPlan.Name = (string)row["name"];
			mediaPlan.BeginDate = (DateTime)row["begin_date"];
			mediaPlan.EndDate = (DateTime)row["end_date"];
			mediaPlan.ModifyDate = (DateTime)row["modify_date"];
			// Status is unboxed as Int16 and then converted to the enum; the unboxing cast must
			// match the column's stored type exactly, or it throws InvalidCastException. The same
			// holds for the int cast of "type" below.
			mediaPlan.Status = (MediaPlanStatus)(Int16)row["status"];

			mediaPlan.Covenantee = GetCovenantee((int)row["covenantees_id"]);
			mediaPlan.Schedule = GetSchedule((int)row["schedules_id"]);
            mediaPlan.TariffScale = GetTariffScale((int)row["tariff_scales_id"]);
			mediaPlan.UserCreator = GetUser((int)row["users_id"]);
			if (!row.IsNull("cost"))
				mediaPlan.Cost = (decimal)row["cost"];
			if (!row.IsNull("releasedCost"))
				mediaPlan.ReleasedCost = (decimal)row["releasedCost"];
            if (!row.IsNull("payment_way"))
                mediaPlan.Payment = GetPaymentType((Int16)row["payment_way"]);
            if(!row.IsNull("reserv_term"))
                mediaPlan.ReservTerm = (int)row["reserv_term"];
            if (!row.IsNull("reserv_from"))
                mediaPlan.ReservDateFrom = (DateTime)row["reserv_from"];
            if (!row.IsNull("prev_status"))
                mediaPlan.PrevStatus = (MediaPlanStatus?)(Int16?)row["prev_status"];
            if (!row.IsNull("settings"))
                mediaPlan.Settings = ObjectModel.MediaPlan.DeSerializSettings((byte[])row["settings"]);
            mediaPlan.PlanType = (MediaPlanType)(int)row["type"];
            // Blocks starts as an empty array rather than null; blocks are not read from this row.
            mediaPlan.Blocks = new MediaPlanBlock[0];
			mediaPlan.UsedDiscounts = GetUsedDiscounts(mediaPlan);
            mediaPlan.Network = GetNetwork((int)row["network_id"]);
            mediaPlan.ScheduleItems = new Dictionary<int, List<Schedule>>();
            // ScheduleItems is keyed by network id and holds one entry here, the plan's own
            // network with the schedules linked to it in the link table. Network must therefore be
            // assigned before this line.
            mediaPlan.ScheduleItems.Add(mediaPlan.Network.Id, GetMediaplanSchedules(mediaPlan.Id));
            if (!row.IsNull("description"))
                mediaPlan.Description = (string)row["description"];
            if (!row.IsNull("organization_id"))
                mediaPlan.Organization = GetOrganization(Convert.ToInt32(row["organization_id"]));
			return mediaPlan;
		}

        /// <summary>
        /// Light load: related objects are built from their ids only with no further queries, and
        /// UsedDiscounts and ScheduleItems are not filled. The third constructor argument is false
        /// here and true in the full loaders.
        /// </summary>
        private MediaPlan RowToSimpleMediaPlan(DataRow row)
        {
            int id = (int)row["id"];

            MediaPlan mediaPlan = new MediaPlan(this, id, false);

            mediaPlansCache[id] = mediaPlan;

            mediaPlan.Name = (string)row["name"];
            mediaPlan.BeginDate = (DateTime)row["begin_date"];
            mediaPlan.EndDate = (DateTime)row["end_date"];
            mediaPlan.ModifyDate = (DateTime)row["modify_date"];
            mediaPlan.Status = (MediaPlanStatus)(Int16)row["status"];

            mediaPlan.Covenantee = new Covenantee((int)row["covenantees_id"]);
            mediaPlan.Schedule = new Schedule((int)row["schedules_id"]);
            mediaPlan.TariffScale = new TariffScale((int)row["tariff_scales_id"]);
            mediaPlan.UserCreator = new User((int)row["users_id"]);
            if (!row.IsNull("cost"))
                mediaPlan.Cost = (decimal)row["cost"];
            if (!row.IsNull("releasedCost"))
                mediaPlan.ReleasedCost = (decimal)row["releasedCost"];
            if (!row.IsNull("payment_way"))
                mediaPlan.Payment = new PaymentType((Int16)row["payment_way"]);
            if (!row.IsNull("reserv_term"))
                mediaPlan.ReservTerm = (int)row["reserv_term"];
            if (!row.IsNull("reserv_from"))
                mediaPlan.ReservDateFrom = (DateTime)row["reserv_from"];
            if (!row.IsNull("prev_status"))
                mediaPlan.PrevStatus = (MediaPlanStatus?)(Int16?)row["prev_status"];
            if (!row.IsNull("settings"))
                mediaPlan.Settings = MediaPlan.DeSerializSettings((byte[])row["settings"]);
            mediaPlan.PlanType = (MediaPlanType)(int)row["type"];
            mediaPlan.Blocks = new MediaPlanBlock[0];
            mediaPlan.Network = new Network((int)row["network_id"]);
            if (!row.IsNull("description"))
                mediaPlan.Description = (string)row["description"];
            if(!row.IsNull("organization_id"))
                mediaPlan.Organization = new Organization((int)row["organization_id"]);
            return mediaPlan;
        }

        /// <summary>
        /// Конверирует строчку таблицы в объект класса MediaPlan
        /// </summary>
        /// <param name="row">Строка таблицы</param>
        private MediaPlan RowToMediaPlan2(DataRow row, 
                                          List<Network> networksList,
                                          List<Schedule> schedulesList,
                                          List<Covenantee> covenanteeList,
                                          List<TariffScale> tariffScaleList,
                                          List<PaymentType> paymentTypeList,
                                          List<UsedDiscount> usedDiscountList)
        {
            // Same mapping as RowToMediaPlan, but covenantee, schedule, tariff scale, payment type
            // and network are resolved from preloaded lists instead of one query each. List.Find
            // returns null when no element has the id. The user, used discounts, linked schedules
            // and organization are still queried per row.
            MediaPlan mediaPlan;
            int id = (int)row["id"];

            mediaPlan = new MediaPlan(this, id, true);

            mediaPlansCache[id] = mediaPlan;

            mediaPlan.Name = (string)row["name"];
            mediaPlan.BeginDate = (DateTime)row["begin_date"];
            mediaPlan.EndDate = (DateTime)row["end_date"];
            mediaPlan.ModifyDate = (DateTime)row["modify_date"];
            mediaPlan.Status = (MediaPlanStatus)(Int16)row["status"];

            Int32 covenanteeId = (Int32)row["covenantees_id"];
            mediaPlan.Covenantee = covenanteeList.Find(delegate(Covenantee covenantee)
            {
                return covenantee.Id == covenanteeId;
            }); 

            #region проверка расписания
            int scheduleId = (int)row["schedules_id"];
            // A negative schedule id yields an empty Schedule without searching the list, the same
            // rule GetSchedule applies.
            if (scheduleId < 0)
            {
                mediaPlan.Schedule = new Schedule(); 
            }
            else
                mediaPlan.Schedule = schedulesList.Find(delegate(Schedule schedule)
                                    {
                                        return schedule.Id == scheduleId;
                                    }); 
           #endregion
            
            mediaPlan.TariffScale = tariffScaleList.Find(delegate(TariffScale tariffScale)
            {
                return tariffScale.Id == (int)row["tariff_scales_id"];
            });
            mediaPlan.UserCreator = GetUser((int)row["users_id"]);
            if (!row.IsNull("cost"))
                mediaPlan.Cost = (decimal)row["cost"];
            if (!row.IsNull("releasedCost"))
                mediaPlan.ReleasedCost = (decimal)row["releasedCost"];
            // If the payment type list is empty, a new PaymentType named after
            // PaymentWay.DirectSale with a white colour is used, whatever id the row holds.
            // Otherwise the type is matched by id, with the column unboxed as Int16.
            if (!row.IsNull("payment_way"))
                mediaPlan.Payment = paymentTypeList.Count != 0 ? paymentTypeList.Find(delegate(PaymentType paymentType)
                { 
                    return paymentType.Id == (Int16)row["payment_way"];    
                }) : new PaymentType(Utils.PaymentWayToString(PaymentWay.DirectSale), Color.White);
            if (!row.IsNull("reserv_term"))
                mediaPlan.ReservTerm = (int)row["reserv_term"];
            if (!row.IsNull("reserv_from"))
                mediaPlan.ReservDateFrom = (DateTime)row["reserv_from"];
            if (!row.IsNull("prev_status"))
                mediaPlan.PrevStatus = (MediaPlanStatus?)(Int16?)row["prev_status"];
            if (!row.IsNull("settings"))
                mediaPlan.Settings = MediaPlan.DeSerializSettings((byte[])row["settings"]);
            mediaPlan.PlanType = (MediaPlanType)(int)row["type"];
            mediaPlan.Blocks = new MediaPlanBlock[0];
            mediaPlan.UsedDiscounts = GetUsedDiscounts(mediaPlan);
            // networksList must contain the row's network, because its Id becomes the
            // ScheduleItems key two lines below.
            mediaPlan.Network = networksList.Find(delegate(Network net)
            {
                return net.Id == (int)row["network_id"];
            });
            mediaPlan.ScheduleItems = new Dictionary<int, List<Schedule>>();
            mediaPlan.ScheduleItems.Add(mediaPlan.Network.Id, GetMediaplanSchedules(mediaPlan.Id));
            if (!row.IsNull("description"))
                mediaPlan.Description = (string)row["description"];
            if (!row.IsNull("organization_id"))
                mediaPlan.Organization = GetOrganization(Convert.ToInt32(row["organization_id"]));
            return mediaPlan;
        }

		/// <summary>
		/// Проверяет используется ли вид оплаты в медиапланах
		/// </summary>
		/// <param name="paymentType">Вид оплаты</param>
		public bool IsPaymentTypeUsed(PaymentType paymentType)
		{
			// True when at least one media plan row refers to the payment type's id in
			// payment_way.
			DataTable table = Select(string.Format("SELECT id FROM {0} WHERE payment_way={1}", MediaPlansTable, paymentType.Id));
			return table.Rows.Count > 0;
		}

        /// <summary>
        /// Проверка того, что есть ли медиаплан с таким именем
        /// </summary>
        /// <param name="mpId">Идентификатор проверяемого медиаплана</param>
        /// <param name="name">Имя медиаплана</param>
        /// <returns></returns>
        public bool MediaplanNameExists(int mpId, string name)
        {
            // Worked example: mpId 5 and name " Spring " send @id = 5 and @name = "spring". The
            // row with id 5 is excluded, so a plan keeping its own name does not count as a clash.
            // The stored name is compared as the database holds it.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("id", mpId);
            parameters.Add("name", name.ToLower().Trim());
            DataTable table = Select(string.Format("SELECT id FROM {0} WHERE id <> @id and name = @name", MediaPlansTable), parameters);
            return table.Rows.Count > 0;
        }



        /// <summary>
        /// Inserts one link row per schedule of the plan's current network, read from ScheduleItems
        /// under Network.Id. That entry must exist or the dictionary lookup throws.
        /// </summary>
        public int AddMediaPlanSchedule(MediaPlan plan)
        {
            return ExecuteMultiInsertQuery(MediaplanSchedulesTable, GetMediaplanSchedulesParams(plan, plan.ScheduleItems[plan.Network.Id]));
        }

        public int AddMediaPlanSchedule(MediaPlan plan, List<Schedule> schedules)
        {
            return ExecuteMultiInsertQuery(MediaplanSchedulesTable, GetMediaplanSchedulesParams(plan, schedules));
        }

        /// <summary>
        /// Syncs the link table with the plan's schedules for its current network by comparing ids.
        /// Worked example: database {1, 2, 3} and object {2, 3, 4} give one delete for 1 and one
        /// insert for 4. Deletes run one query per schedule, inserts run as a single multi-row
        /// insert, and nothing is inserted when there is nothing to add.
        /// </summary>
        public void UpdateMediaPlanSchedules(MediaPlan plan)
        {
            List<Schedule> dbSchedules = GetMediaplanSchedules(plan.Id);
            List<Schedule> objSchedules = plan.ScheduleItems[plan.Network.Id];
            List<Schedule> objToAdd = new List<Schedule>();
            List<Schedule> objToDelete = new List<Schedule>();

            foreach (Schedule schedule in objSchedules)
                if (!dbSchedules.Exists(delegate(Schedule comp)
                {
                    return comp.Id == schedule.Id;
                }))
                    objToAdd.Add(schedule);

            foreach (Schedule schedule in dbSchedules)
                if (!objSchedules.Exists(delegate(Schedule comp)
                {
                    return comp.Id == schedule.Id;
                }))
                    objToDelete.Add(schedule);

            foreach (Schedule schedule in objToDelete)
                DeleteMediaPlanSchedules(plan, schedule);

            if (objToAdd.Count == 0)
                return;
            ExecuteMultiInsertQuery(MediaplanSchedulesTable, GetMediaplanSchedulesParams(plan, objToAdd));
        }

        /// <summary>
        /// Removes every schedule link of the plan, across all networks.
        /// </summary>
        public void DeleteMediaPlanSchedules(MediaPlan mediaPlan)
		{
            ExecuteDeleteQuery(MediaplanSchedulesTable, "mediaplan_id = " + mediaPlan.Id);
		}

        public void DeleteMediaPlanSchedules(MediaPlan mediaPlan, Schedule schedule)
        {
            ExecuteDeleteQuery(MediaplanSchedulesTable, string.Format("mediaplan_id = {0} and schedule_id = {1}", mediaPlan.Id, schedule.Id));
		}

        /// <summary>
        /// Builds one (mediaplan_id, schedule_id) dictionary per schedule. An empty list gives an
        /// empty result.
        /// </summary>
        private static List<Dictionary<string, object>> GetMediaplanSchedulesParams(MediaPlan mediaPlan, List<Schedule> schedules)
		{
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (Schedule schedule in schedules)
            {
                Dictionary<string, object> values = new Dictionary<string, object>(); 
                values.Add("mediaplan_id", mediaPlan.Id);
                values.Add("schedule_id", schedule.Id);
                list.Add(values);
            }
            return list;
		}

        public List<Schedule> GetMediaplanSchedules(int mediaplanId)
        {
            // In the format string {0} is the link table and {1} the schedules table. The subquery
            // picks the schedule ids linked to the plan, and the outer query returns their full
            // schedule rows.
            string query = string.Format(@"select *from {1} where id in (select schedule_id from {0} where mediaplan_id={2})", 
                MediaplanSchedulesTable, SchedulesTable, mediaplanId);
            Fun<DataRow, Schedule> selector = RowToMediaPlanSchedule;
            // The result is not passed through CheckAvailableSchedules, so a plan's linked
            // schedules are returned whatever the user's permissions.
            return GetAllRows<Schedule>(selector, query);
        }
      
        /// <summary>
        /// Maps the same columns in the same way as RowToSchedule. A null user_name becomes an
        /// empty string, and a null disabled value stays null.
        /// </summary>
        private Schedule RowToMediaPlanSchedule(DataRow row)
        {
            int id = (int)row["id"];
            Schedule schedule = new Schedule(id) {
                Name = (string)row["name"],
                Path = (string)row["path"],
                UserName = (row.IsNull("user_name")) ? string.Empty : (string)row["user_name"],
                Disabled = (row.IsNull("disabled")) ? (int?)null : (Int32?)row["disabled"]
            };

            return schedule;
		}

        public Schedule GetSchedule(int id)
        {
            // A negative id returns an empty Schedule without querying. Otherwise exactly one row
            // is expected, since the first row of the result is read.
            if (id < 0)
                return new Schedule();
            DataTable table = Select("SELECT * " +
                                     "FROM schedules " +
                                     "WHERE id = " + id);
            return RowToSchedule(table.Rows[0]);
        }

        public List<Schedule> GetSchedules()
        {
            Fun<DataRow, Schedule> selector = RowToSchedule;
            // Loads every schedule, then drops those the current user has no permission for.
            return CheckAvailableSchedules(GetAllRows<Schedule>(SchedulesTable, selector));
        }

        /// <summary>
        /// Преобразует строчку таблицы schedules в объект класса Schedule
        /// </summary>
        private static Schedule RowToSchedule(DataRow row)
        {
            int id = (int)row["id"];
            Schedule schedule = new Schedule(id) { 
                Name = (string)row["name"],
                Path = (string)row["path"],
                UserName = (row.IsNull("user_name")) ? string.Empty : (string)row["user_name"], 
                Disabled = (row.IsNull("disabled")) ? (int?)null : (Int32?)row["disabled"]
            };

            return schedule;
        }

        /// <summary>
        /// Only schedules whose network_id equals the network's id, filtered by permission in the
        /// same way.
        /// </summary>
        public List<Schedule> GetSchedulesByNetwork(Network network)
        {
            Fun<DataRow, Schedule> selector = RowToSchedule;
            return CheckAvailableSchedules(GetAllRows<Schedule>(SchedulesTable, selector, string.Format("network_id={0}", network.Id)));
        }

        private List<Schedule> CheckAvailableSchedules(List<Schedule> schedules)
        {
            // The schedule path may hold a {ROOT} placeholder, which is replaced with the current
            // root path before the permission check. The list is filtered in place and the same
            // instance is returned.
            schedules.RemoveAll(delegate(Schedule scheds)
            {
                string path = scheds.Path.Replace("{ROOT}",Configuration.GetCurrentRootPath());
                return !Administration.CheckPermission(RIGHTS.NONE, path, "Schedule");
            });
            return schedules;
        }

        public Network GetNetwork(int id)
        {
            DataTable table = Select("SELECT * " +
                                     "FROM " + GridsListTable +
                                     " WHERE id = " + id);
            return RowToNetwork(table.Rows[0]);
        }

        public Network GetNetworkBySchedule(Schedule schedule)
        {
            // The network is found through the schedule's network_id in a single query, with the
            // schedule id sent as a parameter.
            DataTable table = Select("SELECT * FROM " + GridsListTable +
                                     " WHERE id = (SELECT network_id FROM " + SchedulesTable + " WHERE id = @id)",
                                     new Dictionary<string, object> { { "id", schedule.Id } });
            return RowToNetwork(table.Rows[0]);
        }

        public List<Network> GetNetworks()
        {
            Fun<DataRow, Network> selector = RowToNetwork;
            // Each network is checked by permission with its id as text, and networks that fail
            // the check are removed from the returned list.
            return CheckAvailableNetworks(GetAllRows<Network>(GridsListTable, selector));
        }

        private static Network RowToNetwork(DataRow row)
        {
            int id = (int)row["id"]; 
            return new Network(id) 
            {
                Name = (string)row["name"]
            } ;
        }

        private List<Network> CheckAvailableNetworks( List<Network> networks)
        {
            networks.RemoveAll(delegate(Network network)
            {
                return !Administration.CheckPermission(RIGHTS.NONE, network.Id.ToString(), "Network");
            });
            return networks;
        }

		/// <summary>
		/// Добавляет информацию о ценовой сетке в талицу mp_tariff_scales
		/// </summary>
		/// <param name="tariffScale">Ценовая сетка</param>
		public int AddTariffScale(TariffScale tariffScale)
		{
			// Returns the value given back by ExecuteInsertQuery for the new row.
			return ExecuteInsertQuery(TariffScalesTable, GetTariffScaleParams(tariffScale));
		}

		/// <summary>
		/// Удаляет информацию о ценовой сетке из таблицы mp_tariff_scales
		/// </summary>
		/// <param name="tariffScale">Ценовая сетка</param>
		public void DeleteTariffScale(TariffScale tariffScale)
		{
			ExecuteDeleteQuery(TariffScalesTable, "id = " + tariffScale.Id);
		}

		/// <summary>
		/// Обновляет информацию о ценовой сетке в таблице mp_tariff_scales
		/// </summary>
		/// <param name="tariffScale">Ценовая сетка</param>
		public void UpdateTariffScale(TariffScale tariffScale)
		{
			// tariffScaleCache is not touched here, so an entry cached earlier under this id stays
			// as it was until ClearTatiffScaleCache runs.
			ExecuteUpdateQuery(TariffScalesTable, "id = " + tariffScale.Id, GetTariffScaleParams(tariffScale));
		}

		/// <summary>
		/// Возвращает ценовую сетку по идентификатору
		/// </summary>
		/// <param name="id">Идентификатор</param>
		/// <returns>Ценовая сетка</returns>
		public TariffScale GetTariffScale(int id)
		{
			// The first request for an id queries the table and caches the result, and later
			// requests return that same instance. Only scales with a non-null network_id are
			// found, and the first row of the result is read.
			if (!tariffScaleCache.ContainsKey(id))
			{
				DataTable table = Select("SELECT * " +
								" FROM " + TariffScalesTable +
								" WHERE network_id is not NULL and " +
                                    "id = " + id);

				tariffScaleCache.Add(id, RowToTariffScale(table.Rows[0]));
			}

			return tariffScaleCache[id];
		}

        public int CheckTariffScaleCountByName(String name)
        {
            // A null name returns 0 without a query; otherwise the result is the number of rows
            // whose name equals the argument.
            if(name == null) return 0;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("name", name);
            DataTable table = Select("SELECT * " + " FROM " + TariffScalesTable + " WHERE name = @name", parameters);
            if (table != null)
                return table.Rows.Count;
            return 0;
        }

		/// <summary>
		/// Возвращает список ценовых сеток из базы
		/// </summary>
		/// <returns>Список ценовых сеток</returns>
		public List<TariffScale> GetTariffScales(bool check_in_used = false)
		{
            // Only scales bound to a network are listed. With check_in_used set, IsTariffScaleUsed
            // is called for every scale to fill InUse.
            return GetAllRows<TariffScale>(TariffScalesTable, delegate(DataRow r) { return RowToTariffScale(r, check_in_used); }, "network_id is not NULL");
		}

        /// <summary>
        /// Возвращает список ценовых сеток определённой сетки из базы
        /// </summary>
        /// <returns>Список ценовых сеток</returns>
        public List<TariffScale> GetTariffScales(Network network, bool check_in_used = false)
        {
            return GetAllRows<TariffScale>(TariffScalesTable, delegate(DataRow r) { return RowToTariffScale(r, check_in_used); }, "network_id = " + network.Id);
        }

		/// <summary>
		/// type and schedules_id are always written as 0. The exchange rate is stored as a whole
		/// number of hundredths. Worked example: 1.235 becomes 123.5, and decimal.Round rounds a
		/// midpoint to the even neighbour, so 124 is stored and RowToTariffScale reads it back as
		/// 1.24.
		/// </summary>
		private static Dictionary<string, object> GetTariffScaleParams(TariffScale tariffScale)
		{
            return new Dictionary<string, object>()
            {
                { "name", tariffScale.Name },
                { "begin_date", tariffScale.BeginDate },
                { "end_date", tariffScale.EndDate },
                { "type", 0 },
                { "max_persent", tariffScale.MaxDiscountPercent },
                { "exchange", decimal.Round(tariffScale.ExchangeRate * 100) },
                { "network_id", tariffScale.Network.Id },
                { "schedules_id", 0 },
                { "default_scale", tariffScale.DefaultScale },
                { "max_bonus_spots", tariffScale.MaxBonusSpots }
            } ;
		}

        /// <summary>
        /// GetNetwork runs for every row, so each scale carries a full Network object. A null
        /// end_date stays null, and a null max_bonus_spots becomes an empty string.
        /// </summary>
        private TariffScale RowToTariffScale(DataRow row, bool check_in_used = false)
		{
			int id = (int)row["id"];
			TariffScale tariffScale = new TariffScale(id);

			tariffScale.Name = (row.IsNull("name")) ? "" : (string)row["name"];
            tariffScale.Network = GetNetwork((int)row["network_id"]);
			tariffScale.BeginDate = (DateTime)row["begin_date"];
			tariffScale.EndDate = (row.IsNull("end_date")) ? (DateTime?)null : (DateTime)row["end_date"];
			tariffScale.MaxDiscountPercent = (short)row["max_persent"];
			tariffScale.ExchangeRate = ((int)row["exchange"]) / 100m;
            tariffScale.DefaultScale = (bool)row["default_scale"];
            tariffScale.MaxBonusSpots = (row.IsNull("max_bonus_spots")) ? "" : (string)row["max_bonus_spots"];

            if(check_in_used)
                tariffScale.InUse = IsTariffScaleUsed(tariffScale);

            // A scale with a null or empty name is given its begin date in short date form as its
            // display name. This name exists only in memory; the column is left empty.
            if (string.IsNullOrEmpty(tariffScale.Name))
                tariffScale.Name = tariffScale.BeginDate.ToShortDateString();

			return tariffScale;
		}

		/// <summary>
		/// Возвращает количество ценовых сеток
		/// </summary>
        /// <returns>Количество ценовых сеток</returns>
        public int TatiffScaleCount()
        {
            // Counts every row in the table, including scales without a network, which
            // GetTariffScales leaves out.
            return Convert.ToInt32(SelectScalar("SELECT COUNT(*) FROM " + TariffScalesTable, null));
        }

		/// <summary>
		/// Очищает кеш ценовых сеток
		/// </summary>
		public void ClearTatiffScaleCache()
		{
			// Empties the cache, so the next GetTariffScale call for any id goes back to the
			// database.
			tariffScaleCache.Clear();
		}


        public int AddStepTariffingScale(StepTariffingItem stepTariffingItem)
        {
            return ExecuteInsertQuery(StepTariffingTable, GetStepTariffingScaleParams(stepTariffingItem));
        }

        /// <summary>
        /// Removes all step tariffing items of the scale; the int overload below does the same by
        /// id, and the item overload removes one row by its own id.
        /// </summary>
        public void DeleteStepTariffingScale(TariffScale tariffScale)
        {
            ExecuteDeleteQuery(StepTariffingTable, "tariff_scales_id = " + tariffScale.Id);
        }

        public void DeleteStepTariffingScale(int tariffScaleId)
        {
            ExecuteDeleteQuery(StepTariffingTable, "tariff_scales_id = " + tariffScaleId);
        }

        public void DeleteStepTariffingScale(StepTariffingItem stepTariffingItem)
        {
            ExecuteDeleteQuery(StepTariffingTable, "id = " + stepTariffingItem.Id);
        }

        public void UpdateStepTariffingScale(StepTariffingItem stepTariffingItem)
        {
            ExecuteUpdateQuery(StepTariffingTable, "id = " + stepTariffingItem.Id, GetStepTariffingScaleParams(stepTariffingItem));
        }

        public List<StepTariffingItem> GetStepTariffingList(int tariffScaleId)
        {
            // Filters step tariffing rows by their owning tariff scale id and maps each row with
            // RowToStepTariffing.
            string filter = string.Format("tariff_scales_id = {0}", tariffScaleId);
		    return GetAllRows<StepTariffingItem>(StepTariffingTable, RowToStepTariffing, filter);
        }
        #endregion
    }
}
