using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using MediaPlanner.ObjectModel;
using System.Data.SqlClient;
using MediaPlanner.Collections;


namespace MediaPlanner.DataAccess
{
    /// <summary>
    /// Класс обеспечивает доступ к MS Sql
    /// по операциям, связанным с локальными и мультилокальными
    /// медиапланами
    /// </summary>
    public partial class MediaPlanDBAccessor : IDisposable
    {
        /// <summary>
        /// Применяются введенные в панели выбора расчета расписаний изменения
        /// </summary>
        /// <param name="idOfSelectedSchedules">Список идентификаторов выбранных расписаний</param>
        /// <param name="mediaPlan">Медиаплан</param>
        /// <returns>Возвращает true, если изменений не требуется или операции прошли успешно.
        /// Если запрос не затронул ни одной строки, ф-ия возвращает false</returns>
        public bool ChangeMediaplanSchedules(MediaPlan mediaPlan, List<string> idOfSelectedSchedules)
        {
            // The three lists below are compared by schedule id. With current schedules {3, 7} and
            // selection {"7", "9"}, deleteSchedules becomes {"3"} and addSchedules becomes {"9"}.
            List<string> deleteSchedules = new List<string>();
            List<string> addSchedules = new List<string>();
            // These are the schedules the plan holds now. A schedule with Id -1 is never put on
            // the delete list.
            List<Schedule> schedsToMerge = new List<Schedule>();

            //Если медиаплан - мультилокальный, то для него расписания надо получать из коллекции ScheduleItems
            //которая хранит расписания для каждой территории.

            if (mediaPlan.PlanType == MediaPlanType.MultiLocal)
            {
                // Each territory's schedules are added in turn. An id shared by several
                // territories is listed more than once, which only repeats it inside the SQL IN
                // list.
                foreach (var item in mediaPlan.ScheduleItems)
                    schedsToMerge.AddRange(item.Value);
            }
            else
                schedsToMerge.Add(mediaPlan.Schedule);

            //Состав расписаний заново сформированного медиаплана задается idOfSelectedSchedules
            //Нам необходимо узнать какие расписания требуется удалить из медиаплана.
            //Определяем перечень таких идентификаторов.
            foreach (var item in schedsToMerge)
                    if (item.Id != -1 && !idOfSelectedSchedules.Contains(item.Id.ToString()))
                        deleteSchedules.Add(item.Id.ToString());

            //Также определяем перечень расписаний, которые надо добавить к медиаплану.
            foreach (var schedId in idOfSelectedSchedules)
                if(!schedsToMerge.Exists(
                    delegate(Schedule sched)
                        {
                            // Every selected id must be integer text, because Convert.ToInt32
                            // throws FormatException otherwise.
                            return sched.Id == Convert.ToInt32(schedId);
                    }))
                    addSchedules.Add(schedId);


            //Если оба перечня идентификаторов пусты, то возвращаемся ни с чем
            if (deleteSchedules.Count == 0 && addSchedules.Count == 0)
                return true;

            //строка, содержащая в себе запятую
            string addSchedulesQueryPart = string.Join(",", addSchedules.Select(id => Convert.ToInt32(id).ToString()).ToArray());
            // Delete ids come from Id.ToString() and are already integer text. Add ids were
            // re-parsed above, so "007" becomes "7".
            string deleteSchedulesQueryPart = string.Join(",", deleteSchedules.ToArray());


            //Если есть расписания для удаления, формируем запрос
            string deleteClause = deleteSchedules.Count > 0 ?
                string.Format(
            @"

                --удаляем расписания
                delete from mp_mediaplan_scheds where mediaplan_id=@mpId and schedule_id in ({0})
                
                --удаляем свойства для требуемых расписаний
                delete from mp_position_replacement where position_id in (select id from mp_positions where mediaplans_id=@mpId) and schedules_id in ({0})

                declare @TmpSpotsId table(id int, spot_id int, new_spot_id int); 
                insert @TmpSpotsId(id, spot_id, new_spot_id) 
                select id, spot_id, new_spot_id from mp_replacement where new_spot_id in (select id from mp_phonograms where mediaplan_id=@mpId) and schedule_id in ({0})

                --если в мультилокальном медиаплане для удаляемого расписания существуют ролики для замены, удаляем их
                delete mp_replacement where id in (select id from @TmpSpotsId)

                -- нюанс для спонсорских прокатов
	            delete from mp_phonograms where mediaplan_id = @mpId and parent_id in (select new_spot_id from @TmpSpotsId) 

                delete from mp_phonograms where mediaplan_id = @mpId and id in (select new_spot_id from @TmpSpotsId)

            ", deleteSchedulesQueryPart) : "";

            //Если есть расписания для добавления, формируем запрос
            string addClause = addSchedules.Count > 0 ?
                string.Format(
            @"
                
                declare @mpType int
                set @mpType = {1}

                if @mpType = 1
                begin
                    --добавляем расписания
                    insert into mp_mediaplan_scheds (mediaplan_id, schedule_id) 
                    select @mpId, id as schedule_id from schedules where id in ({0})
                end

                --создаем свойства для требуемых расписаний
                insert into mp_position_replacement (position_id, schedules_id, release_date, placementMethod, released, is_bonus) 
                select mp_pos.id as position_id, scheds.id as schedules_id, mp_pos.release_date, mp_pos.placementMethod, mp_pos.released, mp_pos.is_bonus from mp_positions as mp_pos, schedules scheds  where mediaplans_id=@mpId and
                scheds.id in ({0})

            ",
                        addSchedulesQueryPart, (mediaPlan.PlanType == MediaPlanType.Local) ? 0 : 1) : "";

            //для локального медиаплана запрос
            string updateClauseForLocalMediaplan = addSchedules.Count > 0 && mediaPlan.PlanType == MediaPlanType.Local ?
                string.Format(
            @"
                 --для локального медиаплана обновляем текущее расписание
                 update mp_mediaplans set schedules_id = {0} where id = @mpId

            ", addSchedulesQueryPart) : "";

            // The batch runs the delete part, then the add part, then the local update. For local
            // plans (@mpType 0), mp_mediaplan_scheds is skipped and mp_mediaplans.schedules_id is
            // set instead. The add part cross-joins the plan's positions with the added schedules,
            // so 4 positions and 2 schedules give 8 mp_position_replacement rows. In the delete
            // part, @TmpSpotsId is filled before mp_replacement rows go, because the phonogram
            // deletes need those new_spot_id values afterwards. Sponsor phonograms whose parent_id
            // is one of those ids are removed before the parents.
            string deleteAndAddSchedulesSql = string.Format(@"
                declare @mpId int
                set @mpId = {0}
                {1}
                {2}
                {3}
            ", mediaPlan.Id, deleteClause, addClause, updateClauseForLocalMediaplan);

            // @mpId is declared inside the batch, so no parameters are passed.
            return this.SafeExecuteQuery(deleteAndAddSchedulesSql, new Dictionary<string, object>()) > 0;
        }

        /// <summary>
        /// Возвращает следующее имя для медиаплана
        /// </summary>
        /// <returns>Известное в данный момент наибольшее имя медиаплана, увеличенное на единицу</returns>
        public string GetNextMediaplanName()
        {
            const int MinName = 1;
            // Only names made of digits are counted. For names "5", "12" and "Plan A" the
            // result is "13". With no numeric name, MAX is NULL and ISNULL makes the result 1.
            DataTable tab = Select("SELECT ISNULL(MAX(CASE WHEN LTRIM(RTRIM(name)) NOT LIKE '%[^0-9]%' THEN CAST(name AS INT) END), 0) + 1 as gen_name FROM mp_mediaplans WHERE ISNUMERIC(name)=1");

            if (tab.Rows.Count == 0)
                return MinName.ToString();

            return tab.Rows[0]["gen_name"].ToString();
        }


        /// <summary>
        /// Получить следующее допустимый номер акта
        /// </summary>
        public string GetNextBillName()
        {
            const int MinNumber = 1;
            // This uses the same rule as GetNextMediaplanName, applied to bill numbers in
            // mp_accounts. For example, numbers "4" and "9" give "10".
            DataTable tab = Select("SELECT ISNULL(MAX(CASE WHEN LTRIM(RTRIM(number)) NOT LIKE '%[^0-9]%' THEN CAST(number AS INT) END), 0) + 1 as gen_name FROM mp_accounts WHERE ISNUMERIC(number)=1");

            if (tab.Rows.Count == 0)
                return MinNumber.ToString();

            return tab.Rows[0]["gen_name"].ToString();
        }


        /// <summary>
        /// Записать неактивное состояния медиаплана в БД
        /// </summary>
        /// <param name="activeMediaplan">Активное состояние медиаплана</param>
        /// <returns>true - операция успешна, иначе false</returns>
        public bool ResetActiveState(ActiveMediaplan activeMediaplan)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("mp_id", activeMediaplan.Id);

            // Removes this plan's open-plan row. The result is false when no row existed, for
            // example after the stale purge in UpdateActiveState already removed it.
            string sql = string.Format("delete from {0} where mp_id=@mp_id", RunningAppTable);

            return SafeExecuteQuery(sql, parameters) > 0;
        }


        /// <summary>
        /// Записать состояния медиаплана в БД
        /// </summary>
        /// <param name="activeMediaplan">Активное состояние медиаплана</param>
        /// <returns>true - операция успешна, иначе false</returns>
        public bool UpdateActiveState(ActiveMediaplan activeMediaplan)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("mp_id", activeMediaplan.Id);
            parameters.Add("owner", activeMediaplan.Owner);
            parameters.Add("last_time_active", activeMediaplan.ActiveTime);

            // This is a heartbeat. Rows older than twice UpdateTimeOffset are purged first, as
            // left by copies that stopped reporting. TimeSpan(0,0,x) reads the offset as seconds,
            // so 30 gives '00:01:00'. The purge runs before the upsert, so even this plan's own
            // stale row is written back. The update is keyed by mp_id only, so the last writer's
            // owner_name stays.
            string sql = string.Format(
            @"
                
                --check leak
                delete from {0} where (GETDATE() - last_time_active) > '{1}'

                if exists(select *from {0} where mp_id=@mp_id)
                begin
                    update {0} set last_time_active=@last_time_active, owner_name=@owner where mp_id=@mp_id
                end
                else
                begin
                    insert into {0} (mp_id, owner_name, last_time_active) values (@mp_id, @owner, @last_time_active)
                end
            ", RunningAppTable, new TimeSpan(0, 0, activeMediaplan.UpdateTimeOffset * 2));

            return SafeExecuteQuery(sql, parameters) > 0;
        }


        /// <summary>
        /// Сгенерировать событие синхронизации 
        /// </summary>
        /// <param name="activeMediaplan">Активное состояние медиаплана. не будет получать данное событие синхронизации</param>
        /// <param name="syncEvent">Событие синхронизации</param>
        /// <returns>true - операция успешна, иначе false</returns>
        public bool GenerateSyncEvent(ActiveMediaplan activeMediaplan, SyncEvent syncEvent)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("exclude_mp_id", activeMediaplan.Id);
            parameters.Add("sync_event_type", (int)syncEvent.SyncEventType);

            // Inserts one event row per open plan other than the sender's. When no other plan is
            // open, nothing is inserted and the result is false.
            string sql = string.Format(
            @"
                insert into {0} (mp_id, event_type, gen_evt_time) 
                select mp_id, @sync_event_type, GETDATE() as gen_evt_time from {1} where mp_id <> @exclude_mp_id
             ", SyncEventsTable, RunningAppTable);

            return SafeExecuteQuery(sql, parameters) > 0;
        }


        /// <summary>
        /// Получить порцию событий синхронизации
        /// </summary>
        /// <param name="activeMediaplan">Активное состояние медиаплана</param>
        public List<SyncEvent> GetSyncEvents(ActiveMediaplan activeMediaplan)
        {
            // Reading does not remove events. ResetSyncEventsAppear deletes them.
            return GetAllRows<SyncEvent>(SyncEventsTable, RowToSyncEvent, string.Format("mp_id = '{0}'", activeMediaplan.Id));
        }


        /// <summary>
        /// Конвертировать строку таблицы в SyncEvent
        /// </summary>
        SyncEvent RowToSyncEvent(DataRow row)
        {
            // Only event_type is carried over; mp_id and gen_evt_time are dropped. The integer is
            // cast to the enum without a range check.
            var eventType = (SyncEventType)Convert.ToInt32(row["event_type"]);
            var syncEvent = new SyncEvent(eventType);

            return syncEvent;
        }


        /// <summary>
        /// Обнулить события, требующие обработки
        /// </summary>
        public bool ResetSyncEventsAppear(ActiveMediaplan activeMediaplan)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("mp_id", activeMediaplan.Id);

            // Deletes every pending event for this plan. The result is false when none were
            // pending.
            string sql = string.Format("delete from {0} where mp_id=@mp_id", SyncEventsTable);

            return SafeExecuteQuery(sql, parameters) > 0;
        }
    }
}
