/*
 * Copies, splits and converts media plans in the database by formatting plan and schedule ids into
 * multi-statement T-SQL batches and running each one through SafeExecuteQuery. It also clears the
 * plan cache, lists locks and counts positions per plan. CopyMediaPlan and GoForExtractSchedule
 * both insert a new mp_mediaplans row and take its id from SCOPE_IDENTITY. They then walk the
 * source plan's mp_phonograms and mp_positions with cursors, copying each row and moving the
 * mp_replacement and mp_position_replacement links to the new ids. The Transform methods and
 * AddScheduleToMultilocalMediaplan change a plan's type (1 for multilocal, 0 for local) or its
 * schedule set in place, and each schedule-id list formatted into SQL text first passes through
 * ToIdList.
 */
using System.Data;
using System;
using System.Collections.Generic;
using NetHelpers;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Common;
using System.Globalization;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;

namespace MediaPlanner.DataAccess
{
    public partial class MediaPlanDBAccessor : IDisposable
    {
        public bool CopyMediaPlan(MediaPlan mediaPlan, string newMediaplanName, string copyScheds, int version)
        {
            // In the spot cursor, a copied type 1 spot with no ph_id and no parent becomes
            // @baseSponsorSpotId, and later type 1 children with plan_number 0 are re-parented to
            // it, so a base must be fetched before its children. Replacements are carried by
            // count. For an original spot, where no row names it as new_spot_id, its rows are
            // duplicated with spot_id set to the copy. When the local spot it maps to is reached,
            // two rows name it (the original and the duplicate), and the newer one by id is
            // pointed at the local copy.
            string q = string.Format(@"
                    --1. создание нового медиаплана из старого 
                    insert into mp_mediaplans (users_id, tariff_scales_id, covenantees_id, schedules_id, name, begin_date, 
		                    end_date, modify_date, cost, releasedCost, status, payment_way, reserv_term, reserv_from, prev_status, type, 
		                    network_id, preset_data, description, settings, organization_id)  select users_id, tariff_scales_id, covenantees_id, schedules_id, @newMpName, begin_date, 
		                    end_date, modify_date, @cost, @releasedCost, 1, payment_way, reserv_term, reserv_from, prev_status, type, 
		                    network_id, preset_data, description, settings, organization_id from mp_mediaplans where id = @oldMpId

                    declare @mpId int
                    set @mpId = SCOPE_IDENTITY()

                    -- 2. копирование расписаний из старого мультилокального медиаплана
                    if @mpType = 1
                    begin
						insert into mp_mediaplan_scheds (mediaplan_id, schedule_id) select @mpId, schedule_id from mp_mediaplan_scheds where mediaplan_id = @oldMpId and schedule_id in (-1, {0})
                    end

                    -- 3.
                    declare @baseSponsorSpotId int
                    declare @id int
                    declare @newPositionId int
                    DECLARE cur CURSOR READ_ONLY FAST_FORWARD FOR SELECT id FROM mp_phonograms where mediaplan_id = @oldMpId
                    OPEN cur

                    DECLARE @localSpots TABLE(id int)

                    FETCH NEXT FROM cur INTO @id
                    WHILE (@@FETCH_STATUS = 0)
                    BEGIN
	                    --скопировать ролик старого медиаплана в новый mp_phonograms
	                    insert into mp_phonograms (ph_id, mediaplan_id, covenantee_id, plan_number, type, text, duration, plan_number_pos, parent_id, placement_method, use_planned_duration)
	                    select ph_id, @mpId, covenantee_id, plan_number, type, text, duration, plan_number_pos, parent_id, placement_method, use_planned_duration 
	                    from mp_phonograms where id = @id

	                    set @newPositionId = SCOPE_IDENTITY()

                        --для спонсорских прокатов как обычно есть нюанс

                        --сохраняем основной идентификатор спонсорского проката
                        if exists(select *from mp_phonograms where id = @newPositionId and ph_id is NULL and type = 1 and parent_id is NULL)
                        begin
                            set @baseSponsorSpotId = @newPositionId
                        end

                        --устанавливаем основной идентификатор спонсорского проката для включающих в него прокатов
                        if exists(select *from mp_phonograms where id = @newPositionId and type = 1 and plan_number=0 and parent_id is not NULL)
                        begin
                            update mp_phonograms set parent_id = @baseSponsorSpotId where id = @newPositionId
                        end
                    	

	                    --копировать и обновить замены для мультилокальных медиапланов
	                    if (select COUNT(*) from mp_replacement where new_spot_id=@id and schedule_id in ({0})) = 0
                        begin
                    		insert into mp_replacement (schedule_id, spot_id, new_spot_id, used) 
                    		select schedule_id, @newPositionId, new_spot_id, used
                    		from mp_replacement where schedule_id in ({0}) and spot_id = @id
                    	end

                    	if (select COUNT(*) from mp_replacement where new_spot_id=@id and schedule_id in ({0})) = 2
                        begin
                    		update mp_replacement set new_spot_id=@newPositionId where id = (select Top 1 id from mp_replacement where new_spot_id=@id and schedule_id in ({0}) order by id desc)
                        end

	                    FETCH NEXT FROM cur INTO @id
                    END

                    CLOSE cur
                    DEALLOCATE cur

                    -- 3.

                    --временные таблицы
                    DECLARE @Positions TABLE(id int, mediaplans_id int, users_id int, date datetime, block_number smallint, plan_number smallint, 
                    first bit, release_date datetime, version int, type int, position int, placementMethod int, released_old bit, released bit, is_bonus bit);
                    
                    insert @Positions(id, mediaplans_id, users_id, date, block_number, plan_number, first, release_date, 
			                    version, type, position, placementMethod, released_old, released, is_bonus)
	                select id, mediaplans_id, users_id, date, block_number, plan_number, first, release_date, 
			                    version, type, position, placementMethod, released_old, released, is_bonus from mp_positions  where mediaplans_id = @oldMpId and version=@Version
			                    
			                    
					DECLARE @PositionReplacement TABLE(id int, position_id int, schedules_id int, release_date datetime, placementMethod int, released bit, is_bonus bit);
					
					insert @PositionReplacement(id, position_id, schedules_id, release_date, placementMethod, released, is_bonus)
                    select pr.id as id, pr.position_id as position_id, pr.schedules_id as schedules_id, pr.release_date as release_date, pr.placementMethod as placementMethod, pr.released as released, pr.is_bonus as is_bonus 
                    from mp_position_replacement as pr inner join @Positions as pos on pos.id=pr.position_id and pr.schedules_id in (-1, {0}) 

                    DECLARE cur CURSOR READ_ONLY FAST_FORWARD FOR SELECT id FROM @Positions

                    OPEN cur

                    FETCH NEXT FROM cur INTO @id
                    WHILE (@@FETCH_STATUS = 0)
                    BEGIN
	                    --копировать раскладку менеджера или траффика  извлекаемых расписаний  для нового медиаплана mp_positions
                        insert into mp_positions (mediaplans_id, users_id, date, block_number, plan_number, first, release_date, 
			                    version, type, position, placementMethod, released_old, released, is_bonus)
	                    select @mpId, users_id, date, block_number, plan_number, first, release_date, 
			                    0, type, position, placementMethod, released_old, released, is_bonus
	                    from @Positions where id = @id and version=@Version
                    	
	                    set @newPositionId = SCOPE_IDENTITY()
                    	
	                    --копируем замену в новый медиаплан
	                    insert into mp_position_replacement (position_id, schedules_id, release_date, placementMethod, released, is_bonus) 
	                    select @newPositionId, schedules_id, release_date, placementMethod, released, is_bonus from @PositionReplacement where position_id = @id

                        FETCH NEXT FROM cur INTO @id
                    END

                    CLOSE cur
                    DEALLOCATE cur
            ", ToIdList(copyScheds));

            // Parameter names match the @-variables in the batch; PlanType is converted to int so
            // the batch can compare @mpType with 1.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("oldMpId", mediaPlan.Id);
            parameters.Add("mpType", Convert.ToInt32(mediaPlan.PlanType));
            parameters.Add("newMpName", newMediaplanName);
            parameters.Add("cost", mediaPlan.Cost);
            parameters.Add("releasedCost", mediaPlan.ReleasedCost);
            parameters.Add("Version", version);

            // Returns true only when SafeExecuteQuery gives a positive value for the whole batch.
            return SafeExecuteQuery(q, parameters) > 0;
        }

        /// <summary>
        /// Normalises a comma-separated id string by parsing each trimmed part as an
        /// invariant-culture integer and joining the results. For example " 5, +12 ,-1" gives
        /// "5,12,-1". An empty or non-numeric part, including an empty input, makes int.Parse throw
        /// FormatException, and a value outside int throws OverflowException, so only integer
        /// literals reach the SQL text the callers build.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string part in ids.Split(','))
            {
                list.Add(int.Parse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }

            return string.Join(",", list.ToArray());
        }

        /// <summary>
        /// Overwrites the stored duration of every plan spot, in all plans, with the current
        /// duration of the ph row its ph_id points to; the inner join leaves spots with a null or
        /// unmatched ph_id unchanged.
        /// </summary>
        public void UpdatePhonogramsDuration()
        {
            string q = "UPDATE m SET m.duration = p.duration FROM mp_phonograms m JOIN ph p ON (m.ph_id = p.id)";
            Query(q);
        }


        /// <summary>
        /// Removes the id from mediaPlansCache before calling GetMediaPlan, so any entry held there
        /// is discarded first.
        /// </summary>
        public MediaPlan ReloadMediaPlan(int id)
        {
            mediaPlansCache.Remove(id);
            return GetMediaPlan(id);
        }

        /// <summary>
        /// Empties mediaPlansCache for every plan; the overload below drops a single id.
        /// </summary>
        public void ClearMediaPlanCache()
        {
            mediaPlansCache.Clear();
        }

        public void ClearMediaPlanCache(int mpId)
        {
            // Returns early when the id is not cached, so Remove is only called for a key that is
            // present.
            if (!mediaPlansCache.ContainsKey(mpId))
            {
                return;
            }

            mediaPlansCache.Remove(mpId);
        }
     
        /// <summary>
        /// Returns one entry per locked_objects row whose obj_name is in objNames. Before reading,
        /// it deletes those rows among them whose last_update is more than a minute old; the
        /// TimeSpan formats as 00:01:00 in the SQL. The names are joined into the IN list as they
        /// are, so each must already be a SQL string literal. An empty list gives an empty IN list,
        /// which SQL Server rejects.
        /// </summary>
        public List<LockedMediaplan> GetLockedMediaplans(List<string> objNames)
        {
            List<LockedMediaplan> lockedMediaplans = new List<LockedMediaplan>();

            // очищаем таблицу блокировок от устаревших записей
            ExecuteDeleteQuery("locked_objects", string.Format("(GETDATE() - last_update) > '{0}' and obj_name in ({1})", new TimeSpan(0, 0, 60), string.Join(",", objNames.ToArray())));

            // Reads the lock rows left for the same names; rows with any other obj_name are
            // neither cleaned up nor returned.
            DataTable lockedTable = Select(string.Format("select *from locked_objects where obj_name in ({0})", string.Join(",", objNames.ToArray())));

            foreach (DataRow drLockedObject in lockedTable.Rows)
            {
                // id медиаплана, который заблокирован
                int mpId = 0;
                string sModelName = (string)drLockedObject["obj_name"];
             
                // из данных obj_name получаем имя модели  и id заблокированного медиаплана
                try
                {
                    // obj_name is split at its last underscore into a name and a plan id:
                    // "Plan_42" gives Name "Plan" and Id 42, and a name with no underscore keeps
                    // the whole string with Id 0.
                    int index = sModelName.LastIndexOf('_');
                    if (index == -1)
                    {
                        index = sModelName.Length;
                    }

                    // When the underscore is the last character or is followed by non-digits, as
                    // in "Plan_" or "Plan_x", Convert.ToInt32 throws. The empty catch then skips
                    // the Substring below, leaving Id 0 and the unsplit name.
                    if (index != sModelName.Length)
                    {
                        mpId = Convert.ToInt32(sModelName.Substring(index + 1));
                    }

                    sModelName = sModelName.Substring(0, index);
                }
                catch (Exception)
                {

                }

                LockedMediaplan lockedMediaplan = new LockedMediaplan();
                lockedMediaplan.Id = mpId;
                // выставляется в менеджере
                lockedMediaplan.ScheduleId = 0;
                // ScheduleId stays 0 here; Owner is cast straight from owner_name, so a DBNull
                // value there would throw InvalidCastException.
                lockedMediaplan.Name = sModelName;
                lockedMediaplan.Owner = (string)drLockedObject["owner_name"];

                lockedMediaplans.Add(lockedMediaplan);
            }

            return lockedMediaplans;
        }

        /// <summary>
        /// Определяет количество прокатов для медиапланов (группирует по медиаплану)
        /// </summary>
        /// <param name="mediaplanIds"> List of mediaplans ids. </param>
        /// <returns> Mediaplan id - spots count mapping </returns>
        public Dictionary<int, int> GetSpotsCount(List<int> mediaplanIds, int version)
        {
            // Maps each requested plan id that has positions of the given version to its position
            // count; a plan with none is left out of the map rather than mapped to 0.
            Dictionary<int, int> spotsMap = new Dictionary<int,int>();
            // Ids and version are formatted straight into the query; an empty mediaplanIds list
            // gives an empty IN list, which SQL Server rejects.
            DataTable result = ExecuteQuery(string.Format("select mediaplans_id, count(*) as cnt from {0} where mediaplans_id in ({1}) and version = {2} group by mediaplans_id", PositionsTable, string.Join<Int32>(",", mediaplanIds.ToArray()), version));

            if (result.Rows.Count == 0)
            {
                return spotsMap;
            }

            foreach (DataRow row in result.Rows)
            {
                try
                {
                    int mediaplanId = Convert.ToInt32(row["mediaplans_id"]);
                    int cnt = Convert.ToInt32(row["cnt"]);

                    // A row whose values fail to convert, or whose id is already in the map, is
                    // dropped by the catch below while the loop goes on; group by should yield
                    // each id only once.
                    spotsMap.Add(mediaplanId, cnt);
                }
                catch
                {
                    continue;
                }
            }

            return spotsMap;
        }  
        
        /// <summary>
        /// Определяет количество прокатов для медиаплана
        /// </summary>
        /// <param name="mediaplanId"> Mediaplan id. </param>
        /// <returns> Spots count </returns>
        public int GetSpotsCount(int mediaplanId, int version)
        {
            int spotsCount = 0;

            // count(*) without group by returns exactly one row, so the guards below only apply to
            // an unexpected result, and a cnt that cannot be read leaves the result 0.
            DataTable result = ExecuteQuery(string.Format("select count(*) as cnt from {0} where mediaplans_id = {1} and version = {2}", PositionsTable, mediaplanId, version));

            if (result.Rows.Count == 0)
            {
                return spotsCount;
            }

            DataRow row = result.Rows[0];
            if (row == null)
            {
                return spotsCount;
            }

            try
            {
                spotsCount = Convert.ToInt32(row["cnt"]);
            }
            catch 
            {
            }

            return spotsCount;
        }

        /// <summary>
        /// Определяет количество прокатов для медиаплана
        /// </summary>
        /// <param name="mediaplanId">Mediaplan id.</param>
        /// <param name="planNumber">План. Plan.</param>
        /// <returns>Spots count</returns>
        public int GetSpotsCount(int mediaplanId, int planNumber, int version)
        {
            int spotsCount = 0;

            // Same as the overload above with an extra plan_number filter, so it counts the
            // positions of one plan number in one version and returns 0 on no result or an
            // unreadable count.
            DataTable result = ExecuteQuery(string.Format("select count(*) as cnt from {0} where mediaplans_id = {1} and plan_number = {2} and version = {3}", PositionsTable, mediaplanId, planNumber, version));

            if (result.Rows.Count == 0)
            {
                return spotsCount;
            }

            DataRow row = result.Rows[0];
            if (row == null)
            {
                return spotsCount;
            }

            try
            {
                spotsCount = Convert.ToInt32(row["cnt"]);
            }
            catch
            {
            }

            return spotsCount;
        }

        /// <summary>
        /// Извлекает заданные расписания из медиаплана в новый локальный
        /// Extracts given schedules from origin mediaplan and creates new local mediaplan from them
        /// </summary>
        /// <param name="mediaplanId">ID of mediaplan to extract schedule from.</param>
        /// <param name="extractScheds">Mediaplan schedule id of schedules to extract.</param>
        /// <returns>True if operation succesfull; otherwise false.</returns>
        public bool GoForExtractSchedule(int mediaplanId, string newMediaplanName, string extractScheds, bool extractToMultilocal)
        {
            // Moves the schedules in extractScheds out of the plan into a new plan. The new row
            // copies the old one but takes @scheduleId, @newMpName and @mpType, and keeps the old
            // status. The old plan's links for those schedules are moved to the new plan when it
            // is multilocal (@mpType = 1) and deleted when it is local. Every spot is then copied
            // with the sponsor re-parenting used in CopyMediaPlan, and the mp_replacement rows of
            // the extracted schedules are moved from the old spot ids to the copies on both the
            // spot_id and the new_spot_id side.
            string q = string.Format(@"
                    declare @oldMpId int
                    set @oldMpId = {0}

                    --1. создание нового медиаплана mp_mediaplans
                    insert into mp_mediaplans (users_id, tariff_scales_id, covenantees_id, schedules_id, name, begin_date, 
		                    end_date, modify_date, cost, releasedCost, status, payment_way, reserv_term, reserv_from, prev_status, type, 
		                    network_id, preset_data, description, settings, organization_id)  select users_id, tariff_scales_id, covenantees_id, @scheduleId, @newMpName, begin_date, 
		                    end_date, modify_date, cost, releasedCost, status, payment_way, reserv_term, reserv_from, prev_status, @mpType, 
		                    network_id, preset_data, description, settings, organization_id from mp_mediaplans where id = @oldMpId

                    declare @mpId int
                    set @mpId = SCOPE_IDENTITY()

                    -- 2. изменить идентификаторы медиаплана в извлекаемых расписаниях на идентификатор нового медиаплана mp_mediaplan_scheds
                    if @mpType = 1
                        begin
                            update mp_mediaplan_scheds set mediaplan_id = @mpId where mediaplan_id = @oldMpId and schedule_id in ({1})
                        end
                        else
                            delete from mp_mediaplan_scheds where mediaplan_id = @oldMpId and schedule_id in ({1})

                    -- 3.
                    declare @baseSponsorSpotId int
                    declare @id int
                    declare @newPositionId int
                    DECLARE cur CURSOR READ_ONLY FAST_FORWARD FOR SELECT id FROM mp_phonograms where mediaplan_id = @oldMpId
                    OPEN cur

                    DECLARE @localSpots TABLE(id int)

                    FETCH NEXT FROM cur INTO @id
                    WHILE (@@FETCH_STATUS = 0)
                    BEGIN
	                    --скопировать ролик старого медиаплана в новый mp_phonograms
	                    insert into mp_phonograms (ph_id, mediaplan_id, covenantee_id, plan_number, type, text, duration, plan_number_pos, parent_id, placement_method, use_planned_duration)
	                    select ph_id, @mpId, covenantee_id, plan_number, type, text, duration, plan_number_pos, parent_id, placement_method, use_planned_duration 
	                    from mp_phonograms where id = @id

	                    set @newPositionId = SCOPE_IDENTITY()

                        --для спонсорских прокатов как обычно есть нюанс

                        --сохраняем основной идентификатор спонсорского проката
                        if exists(select *from mp_phonograms where id = @newPositionId and ph_id is NULL and type = 1 and parent_id is NULL)
                        begin
                            set @baseSponsorSpotId = @newPositionId
                        end

                        --устанавливаем основной идентификатор спонсорского проката для включающих в него прокатов
                        if exists(select *from mp_phonograms where id = @newPositionId and type = 1 and plan_number=0 and parent_id is not NULL)
                        begin
                            update mp_phonograms set parent_id = @baseSponsorSpotId where id = @newPositionId
                        end
                    	
                        
                        --нужно удалять локальные прокаты, если расписание, для которого они были локализованы перенесли в отдельный медиаплан
                        if exists(select *from mp_replacement where new_spot_id=@id and schedule_id in ({1}))
                        begin
                            INSERT @localSpots(id) select @id
                        end

	                    --перевесить идентификатор (ссылку на замену) ролика старого медиаплана на ролик нового медиаплана
	                    update mp_replacement set spot_id = @newPositionId where spot_id = @id and schedule_id in ({1})
	                    update mp_replacement set new_spot_id = @newPositionId where new_spot_id = @id and schedule_id in ({1})

	                    FETCH NEXT FROM cur INTO @id
                    END

                    -- удаляем локальные прокаты, если расписание, для которого они были локализованы перенесли в отдельный медиаплан
                    delete from mp_phonograms where id in (select id from @localSpots)
                    delete from mp_phonograms where parent_id in (select id from @localSpots)

                    CLOSE cur
                    DEALLOCATE cur


                    -- 3.1 если мы конвертируем расписание мультилокального медиаплана в локальный медиаплан, то нужно позаботиться о заменах, если они есть
                    if @mpType = 0 AND exists(select *from mp_replacement where schedule_id in ({1}) and used=1 and new_spot_id in (select id from mp_phonograms where mediaplan_id=@mpId))
                    BEGIN 
                        
                       DECLARE cur CURSOR READ_ONLY FAST_FORWARD FOR SELECT new_spot_id from mp_replacement where schedule_id in ({1}) and used=1 and spot_id in (select id from mp_phonograms where mediaplan_id = @mpId)
                            OPEN cur
                            
		                        FETCH NEXT FROM cur INTO @id
                                WHILE (@@FETCH_STATUS = 0)
                                BEGIN

                                    declare @oldSpotId int
                                    select @oldSpotId=spot_id from mp_replacement where schedule_id in ({1}) and new_spot_id = @id
                                
		                            update mp_phonograms set plan_number = 
		                            (
				                            select plan_number from mp_phonograms where mediaplan_id=@mpId and id=@oldSpotId
		                            ) where id=@id
                        			
		                            delete from mp_replacement where schedule_id in ({1}) and spot_id = @oldSpotId
		                            delete from mp_phonograms where parent_id=@oldSpotId
		                            delete from mp_phonograms where id=@oldSpotId
                        			
		                            FETCH NEXT FROM cur INTO @id
                                END
                                            
                       CLOSE cur
                       DEALLOCATE cur

                    END



                    -- 4.
                     --временные таблицы
                    DECLARE @Positions TABLE(id int, mediaplans_id int, users_id int, date datetime, block_number smallint, plan_number smallint, 
                    first bit, release_date datetime, version int, type int, position int, placementMethod int, released_old bit, released bit, is_bonus bit);
                    
                    insert @Positions(id, mediaplans_id, users_id, date, block_number, plan_number, first, release_date, 
			                    version, type, position, placementMethod, released_old, released, is_bonus)
	                select id, mediaplans_id, users_id, date, block_number, plan_number, first, release_date, 
			                    version, type, position, placementMethod, released_old, released, is_bonus from mp_positions  where mediaplans_id = @oldMpId
			                    
			                    
					DECLARE @PositionReplacement TABLE(id int, position_id int, schedules_id int, release_date datetime, placementMethod int, released bit, is_bonus bit);
					
                    insert @PositionReplacement(id, position_id, schedules_id, release_date, placementMethod, released, is_bonus)
                    select pr.id as id, pr.position_id as position_id, pr.schedules_id as schedules_id, pr.release_date as release_date, pr.placementMethod as placementMethod, pr.released as released, pr.is_bonus as is_bonus 
                    from mp_position_replacement as pr inner join @Positions as pos on pos.id=pr.position_id and pr.schedules_id in (-1, {1}) 
  



                    DECLARE cur CURSOR READ_ONLY FAST_FORWARD FOR SELECT id FROM @Positions

                    OPEN cur

                    FETCH NEXT FROM cur INTO @id
                    WHILE (@@FETCH_STATUS = 0)
                    BEGIN

                
                        --копировать раскладку менеджера и траффика  извлекаемых расписаний  для нового медиаплана mp_positions
                        insert into mp_positions (mediaplans_id, users_id, date, block_number, plan_number, first, release_date, 
			                    version, type, position, placementMethod, released_old, released, is_bonus)
	                    select @mpId, users_id, date, block_number, plan_number, first, release_date, 
			                    version, type, position, placementMethod, released_old, released, is_bonus
	                    from @Positions where id = @id
                    	
	                    set @newPositionId = SCOPE_IDENTITY()
                    	
	                    --копируем замену в новый медиаплан
                        if @mpType = 0
                        begin
	                        insert into mp_position_replacement (position_id, schedules_id, release_date, placementMethod, released, is_bonus) 
	                        select @newPositionId, schedules_id, release_date, placementMethod, released, is_bonus from @PositionReplacement where position_id = @id and schedules_id in ({1})
                        end
                        else
                        begin
	                        insert into mp_position_replacement (position_id, schedules_id, release_date, placementMethod, released, is_bonus) 
	                        select @newPositionId, schedules_id, release_date, placementMethod, released, is_bonus from @PositionReplacement where position_id = @id and schedules_id in (-1, {1})
                        end

                        FETCH NEXT FROM cur INTO @id


                    END

                    CLOSE cur
                    DEALLOCATE cur

                     --удаляем извлеченные записи из старого медиаплана
	                delete from mp_position_replacement where position_id in (select id from @Positions) and schedules_id in ({1})
            ", mediaplanId, ToIdList(extractScheds));

            // Old spots that served as local replacements (new_spot_id) for an extracted schedule
            // are collected in @localSpots and deleted with their children after the cursor,
            // because their copies now belong to the new plan. For a local target, each used
            // replacement is then folded in: local copy 202 replacing original copy 201 with
            // plan_number 3 gets plan_number 3, and 201, its children and its replacement rows are
            // deleted.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("newMpName", newMediaplanName);
            // For a local target, the new plan's schedules_id takes extractScheds as passed in,
            // not the ToIdList form; for a multilocal target it is -1.
            parameters.Add("scheduleId", extractToMultilocal ? "-1" : extractScheds);
            // 1 for a multilocal target and 0 for a local one; this value picks the branches in
            // steps 2, 3.1 and 4 of the batch.
            parameters.Add("mpType", Convert.ToInt32(extractToMultilocal));

            // In step 4, positions of all versions are copied with their version kept, unlike
            // CopyMediaPlan. A local target gets only the extracted schedules' position
            // replacements, while a multilocal one also gets the -1 rows. Last, the extracted
            // schedules' replacement rows are deleted from the old plan's positions, which keep
            // their -1 rows.
            return SafeExecuteQuery(q, parameters) > 0;
        }

        /// <summary>
        /// Трансформирует мультилокальный медиаплан в локальный, очищая замены и сохраняя только одно расписание
        /// </summary>
        /// <param name="mediaplanId">Идентификатор медиаплана</param>
        /// <param name="transformToScheds">Преобразовать в данное расписание</param>
        /// <returns></returns>
        public bool TransformToLocalMediaplan(int mediaplanId, string transformToScheds)
        {
            // Turns the plan into a local plan of one schedule in place: it sets schedules_id and
            // type 0 and drops all schedule links. transformToScheds is formatted into a single
            // int assignment, so it must hold one id; "5,7" would make the batch fail to parse. If
            // replacements exist for that schedule, each parentless spot with plan_number 0 takes
            // the plan_number of the spot it replaces. Then every spot named as spot_id in
            // mp_replacement, under any schedule, is deleted with its children, and position
            // replacements of other schedules are removed.
            string q = string.Format(@"
                declare @mpId int
                set @mpId = {0}

                declare @schedId int
                set @schedId = {1}

                update mp_mediaplans set schedules_id = @schedId, type = 0 where id = @mpId

                delete from mp_mediaplan_scheds where mediaplan_id = @mpId

                if exists( select *from mp_replacement where schedule_id = @schedId and spot_id in (select id from mp_phonograms where mediaplan_id = @mpId))
                begin

	                declare @id int
	                declare cur cursor read_only fast_forward for select id from mp_phonograms where mediaplan_id = @mpId and plan_number = 0 and parent_id is NULL
	                open cur

	                fetch next from cur into @id
	                while (@@FETCH_STATUS = 0)
	                begin

	                update mp_phonograms set plan_number = (select plan_number from mp_phonograms where id = (select spot_id from mp_replacement where new_spot_id = @id)) where id = @id

	                fetch next from cur into @id
	                end

	                close cur
	                DEALLOCATE cur

                end

                -- нюанс для спонсорских прокатов
	            delete from mp_phonograms where mediaplan_id = @mpId and parent_id in (select spot_id from mp_replacement) 

                delete from mp_phonograms where mediaplan_id = @mpId and id in (select spot_id from mp_replacement) 
                delete from mp_position_replacement where position_id in (select id from mp_positions where mediaplans_id = @mpId) and schedules_id <> @schedId
            ", mediaplanId, ToIdList(transformToScheds));

            // No parameters are bound, because both ids are already in the batch text.
            return SafeExecuteQuery(q, new Dictionary<string, object>()) > 0;
        }

        /// <summary>
        /// Преобразует локальный медиаплан в мультилокальный
        /// </summary>
        /// <param name="mediaplanId"> Идентификатор медиаплана</param>
        /// <param name="transformToSched"> Расписание которое образовалось при смене типа локального медиаплана в мультилокальный</param>
        /// <returns></returns>
        public bool TransformToMultiLocalMediaplan(int mediaplanId, string transformToSched)
        {
            // Turns a local plan into a multilocal one: schedules_id becomes -1 and type 1, a link
            // to transformToSched is added, and each position replacement of that schedule is
            // duplicated as a -1 row. Like TransformToLocalMediaplan, its @schedId assignment
            // takes only a single id.
            string q = string.Format(@"
                declare @mpId int
                set @mpId = {0}

                declare @schedId int
                set @schedId = {1}

                update mp_mediaplans set schedules_id = -1, type = 1 where id = @mpId
                insert into mp_mediaplan_scheds (mediaplan_id, schedule_id) values(@mpId, @schedId)

	            insert into mp_position_replacement (position_id, schedules_id, release_date, placementMethod, released, is_bonus) 
	            select position_id, -1, release_date, placementMethod, released, is_bonus from mp_position_replacement where position_id in (select id from mp_positions where mediaplans_id=@mpId) and schedules_id in ({1})
            ", mediaplanId, ToIdList(transformToSched));

            return SafeExecuteQuery(q, new Dictionary<string, object>()) > 0;
        }

        /// <summary>
        /// Добавляет к существующему мультилокальному медиаплану расписание и копирует размещение с заданного расписания
        /// </summary>
        /// <param name="mediaplanId">Идентификатор медиаплана</param>
        /// <param name="scheduleId">Расписание, которое добавляем</param>
        /// <param name="cpy_schedule">Расписание с которого копируем размешение</param>
        /// <returns></returns>
        public bool AddScheduleToMultilocalMediaplan(int mediaplanId, int scheduleId, int cpy_schedule)
        {
            // Ids are bound as parameters, so the batch text stays fixed.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("mp_id", mediaplanId);
            parameters.Add("schedule_id", scheduleId);
            parameters.Add("cpy_schedule_id", cpy_schedule);

            // Links scheduleId to the plan, then gives it a copy of the cpy_schedule position
            // replacement rows of this plan's positions, with the same release data, placement and
            // bonus flags.
            string query = @"
                INSERT INTO mp_mediaplan_scheds(mediaplan_id, schedule_id) VALUES(@mp_id, @schedule_id)
                
                INSERT INTO mp_position_replacement (position_id, schedules_id, release_date, placementMethod, released, is_bonus) 
	            SELECT position_id, @schedule_id, release_date, placementMethod, released, is_bonus from mp_position_replacement where position_id in (select id from mp_positions where mediaplans_id=@mp_id) and schedules_id=@cpy_schedule_id
            ";

            return SafeExecuteQuery(query, parameters) > 0;
        }

        /// <summary>
        /// Получает ролики, между которыми нужно вставить вопросы
        /// </summary>
        /// <param name="mediaplanId">Mediaplan id</param>
        /// <returns>Question points</returns>
        public List<string> CheckQuestionSpots(int mediaplanId, int version)
        {
            // The batch collects the plan's schedules from mp_mediaplan_scheds, falling back to
            // the plan's own schedules_id when it has no links. It then gathers the ids of
            // positions with a replacement row in any of those schedules and returns, in date
            // order, the dates of this plan's positions of the given version that have none. {0}
            // is the version and {1} the plan id, and both temp tables are dropped at the end of
            // the batch.
            string q = string.Format("SELECT schedule_id into #SchedulesTable from mp_mediaplan_scheds where mediaplan_id={1} group by schedule_id\r\n" +
                                      "\r\nIF NOT EXISTS (SELECT * FROM #SchedulesTable)\r\nBEGIN\r\n" +
                                      "\t" +
                                      "INSERT into #SchedulesTable(schedule_id) values((SELECT schedules_id from mp_mediaplans where id={1}))\r\n" +
                                      "\tEND" +
                                      "\r\n" +
                                      "SELECT position_id into #PositionsTable from mp_position_replacement where schedules_id in (SELECT schedule_id from #SchedulesTable) group by position_id\r\n" +
                                      "SELECT date FROM mp_positions where version={0}  and mediaplans_id={1} and id not in (SELECT position_id from #PositionsTable)  order by date" +
                                      "\r\n\r\ndrop table #SchedulesTable" +
                                      "\r\ndrop table #PositionsTable", version, mediaplanId);

            List<string> result = new List<string>();

            // An empty result set gives an empty list.
            DataTable positionsToQuestions = ExecuteQuery(q);
            if (positionsToQuestions.Rows.Count == 0)
            {
                return result;
            }

            foreach (DataRow row in positionsToQuestions.Rows)
            {
                // Each date is prefixed with the Str_GridBlock resource and formatted by
                // string.Format under the current culture.
                result.Add(string.Format("{0} - {1}", Resources.Str_GridBlock, (DateTime)row["date"]));
            }

            return result;
        }
    }
}
