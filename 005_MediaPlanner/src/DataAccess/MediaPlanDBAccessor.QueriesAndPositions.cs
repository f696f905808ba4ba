/*
 * Reads and writes media plan positions and their per-schedule attribute rows
 * (mp_position_replacement) in SQL Server. Every database call opens a connection from
 * CreateConnection, checks OpenConnection, and closes the connection in a finally block. Failures
 * are reported through the component's callbacks and come back as an empty table, -1, 0 or null
 * instead of an exception. Batch updates and deletes send many positions as one XML document bound
 * to @_sXML, which the query text shreds; the rows they touched come back joined with their
 * position's version. Reads build a WHERE clause and map rows through GetAllRows and ConvertRows.
 * MoveMediaPlan changes the in-memory plan, runs one flagged batch in a transaction, and clears
 * mediaPlansCache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using MediaPlanner.Collections;
using MediaPlanner.ObjectModel;
using MediaPlanner.Utilities;
using NetHelpers;

namespace MediaPlanner.DataAccess
{
    public partial class MediaPlanDBAccessor : IDisposable
    {
        public static string GetMpPositionsReplacementUpdateQuery()
        {
            // In the released CASE, only the texts '0' and '1' map to a bit. Any other value,
            // including a missing element, becomes NULL, so the column stays nullable as
            // RowToPositionAttribute expects.
            const string queryText = @"
                    DECLARE @sXML XML
                    set @sXML = @_sXML

                    DECLARE @tmpTable TABLE
                    (
                    id int,
                    position_id int,
                    schedules_id int
                    );

                    ;WITH XmlData AS
                    (
                        SELECT
	                       List.Id.query('id').value('.', 'int') as id,
	                       List.Id.query('position_id').value('.', 'int') as position_id,
	                       List.Id.query('schedules_id').value('.', 'int') as schedules_id,
	                        CAST(
                                 CASE 
                                      WHEN List.Id.query('release_date').value('.', 'datetime') = ''
                                         THEN NULL 
                                      ELSE List.Id.query('release_date').value('.', 'datetime')
                                 END as datetime
                               ) as release_date,
	                       List.Id.query('placementMethod').value('.', 'int') as placementMethod,
	                       CAST(
                                 CASE 
                                      WHEN List.Id.query('released').value('.', 'varchar')  = '0'
                                        THEN 0 
                                      WHEN List.Id.query('released').value('.', 'varchar')  = '1'
										THEN 1
									  ELSE NULL
                                 END as bit
                               ) as released,
	                       List.Id.query('is_bonus').value('.', 'bit') as is_bonus
                        FROM 
                            @sXML.nodes('/positions/position') AS List(Id)
                    )
                    UPDATE	mp_position_replacement  SET 
		                    mp_position_replacement.position_id = XmlData.position_id,
		                    mp_position_replacement.schedules_id = XmlData.schedules_id,
		                    mp_position_replacement.release_date = XmlData.release_date,
		                    mp_position_replacement.placementMethod = XmlData.placementMethod,
		                    mp_position_replacement.released = XmlData.released,
		                    mp_position_replacement.is_bonus = XmlData.is_bonus 
                    OUTPUT inserted.id, inserted.position_id, inserted.schedules_id INTO @tmpTable
                    FROM	mp_position_replacement INNER JOIN XmlData ON mp_position_replacement.id = XmlData.id;
                    
                    SELECT tmp.*, pos.version as version FROM @tmpTable tmp inner join mp_positions pos on pos.id = tmp.position_id;
            ";

            return queryText;
        }

        /// <summary>
        /// Returns T-SQL that treats the XML as the full set of schedules to keep for each listed
        /// position. For every position_id in the XML, it deletes the replacement rows whose
        /// schedules_id is not listed for that same position. Example: the XML lists position 5
        /// with schedules 1 and 2, and the table holds (5,1), (5,2) and (5,3); only (5,3) is
        /// deleted. Positions that do not appear in the XML keep all their rows. The deleted rows
        /// are returned with their position's version.
        /// </summary>
        public static string GetMpPositionsReplacementDeleteQuery()
        {
            const string queryText = @"
                    DECLARE @sXML XML
                    set @sXML = @_sXML

                    DECLARE @tmpTable TABLE
                    (
                    id int,
                    position_id int,
                    schedules_id int
                    );

                    ;WITH XmlData AS 
                    (
                        SELECT
	                       List.Id.query('position_id').value('.', 'int') as position_id,
	                       List.Id.query('schedules_id').value('.', 'int') as schedules_id
                        FROM 
                            @sXML.nodes('/positions/position') AS List(Id)
                    )
                    delete mp_position_replacement OUTPUT deleted.id, deleted.position_id, deleted.schedules_id INTO @tmpTable FROM mp_position_replacement JOIN XmlData ON 
                    mp_position_replacement.position_id = XmlData.position_id AND 
                    mp_position_replacement.schedules_id not in (select x.schedules_id from XmlData x where mp_position_replacement.position_id = x.position_id);
                    
                    SELECT tmp.*, pos.version as version FROM @tmpTable tmp inner join mp_positions pos on pos.id = tmp.position_id;
            ";
            return queryText;
        }

        public DataTable BindArrayUpdate(string query, string sXmlData)
        {
            var dTable = new DataTable();
            if (string.IsNullOrEmpty(sXmlData))
            {
                return dTable;
            }
            SqlTransaction transaction = null;
            using (var dbConnection = CreateConnection())
            {
                try
                {
                    // A connection that fails to open also yields the empty table, and no message
                    // is sent from here.
                    if (!OpenConnection(dbConnection))
                        return dTable;

                    // SQL Server's xml type methods require these SET options, with
                    // NUMERIC_ROUNDABORT OFF and the others ON, so they are prepended to the
                    // caller's text. DATEFORMAT ymd fixes how date strings are read. Because query
                    // is reassigned here, the error report shows the prefixed text.
                    query = @"SET NUMERIC_ROUNDABORT OFF
                          SET ANSI_NULLS, ANSI_PADDING, ANSI_WARNINGS, ARITHABORT, CONCAT_NULL_YIELDS_NULL, QUOTED_IDENTIFIER ON 
                          SET DATEFORMAT ymd " + query;

                    transaction = dbConnection.BeginTransaction();
                    using (var dtAdapter = new SqlDataAdapter(query, dbConnection))
                    {
                        dtAdapter.SelectCommand.Transaction = transaction;
                        dtAdapter.SelectCommand.CommandTimeout = 0; //set no timeout   
                        // The whole XML document travels as a single parameter, so the statement
                        // count does not grow with the number of positions.
                        dtAdapter.SelectCommand.Parameters.AddWithValue("@_sXML", sXmlData);
                        dtAdapter.Fill(dTable);
                    }
                    transaction.Commit();
                    return dTable;
                }
                catch (Exception exc)
                {
                    if (transaction != null)
                        transaction.Rollback();

                    StringBuilder strBuilder = new StringBuilder();
                    strBuilder.AppendFormat("Database error. \nMessage {0}, \nStackTrace: {1}", exc.Message, exc.StackTrace);
                    strBuilder.AppendFormat("\nQuery:{0}", query);
                    strBuilder.AppendFormat("\nData:{0}", sXmlData);

                    component.CallbackTable.SendMessage(ReportType.Error, strBuilder.ToString());
                    return dTable;
                }
                finally
                {
                    CloseConnection(dbConnection);
                }
            }
        }

        /// <summary>
        /// Runs one non-query inside its own transaction. It returns the affected row count, -1
        /// when the connection cannot be opened, and 0 after a rollback caused by an exception. A 0
        /// can therefore mean either a failure or that no rows were affected.
        /// </summary>
        private int SafeExecuteQuery(string queryText, Dictionary<string, object> parameters)
        {
            SqlTransaction transaction = null;
            using (var dbConnection = CreateConnection())
            {
                try
                {
                    if (!OpenConnection(dbConnection))
                        return -1;

                    transaction = dbConnection.BeginTransaction();
                    int rowCount = ExecuteQuery(queryText, transaction, dbConnection, parameters);
                    transaction.Commit();
                    return rowCount;
                }
                catch (Exception ex)
                {
                    if (transaction != null)
                        transaction.Rollback();
                    component.CallbackTable.SendMessage(ReportType.Error, "Database error: " + ex.Message + "\n" + ex.StackTrace);
                    return 0;
                }
                finally
                {
                    CloseConnection(dbConnection);
                }
            }
        }

        private int GetLastIdentity(SqlTransaction transaction, SqlConnection dbConnection)
        {
            // @@IDENTITY gives the last identity issued in this session, not another session's. An
            // insert into a table without identity yields NULL, and int.Parse of its empty text throws.
            const string query = "select @@IDENTITY";
            using (var cmd = new SqlCommand(query, dbConnection))
            {
                cmd.Transaction = transaction;
                int id = int.Parse(cmd.ExecuteScalar().ToString());
                return id;
            }
        }

        /// <summary>
        /// Binds each dictionary entry by its key as the parameter name. A null value becomes
        /// DBNull.Value so that SQL receives NULL. The dictionary itself must not be null, because
        /// the foreach would throw. The command runs on the caller's connection and transaction, so
        /// committing or rolling back is left to the caller.
        /// </summary>
        private int ExecuteQuery(string queryText, SqlTransaction transaction, SqlConnection dbConnection, Dictionary<string, object> parameters)
        {
            int rowCount;
            using (var cmd = new SqlCommand(queryText, dbConnection))
            {
                foreach (var keyValue in parameters)
                    cmd.Parameters.AddWithValue(keyValue.Key, keyValue.Value ?? DBNull.Value);
                cmd.Transaction = transaction;
                rowCount = cmd.ExecuteNonQuery();
            }
            return rowCount;
        }

        private int ExecuteMultiQuery(string queryText, SqlTransaction transaction, SqlConnection dbConnection, List<Dictionary<string, object>> parameters)
        {
            int rowCount;
            using (var cmd = new SqlCommand(queryText, dbConnection))
            {
                var index = 0;
                foreach (Dictionary<string, object> row in parameters)
                {
                    foreach (var keyValue in row)
                        cmd.Parameters.AddWithValue(string.Format("@{0}_{1}", keyValue.Key, index), keyValue.Value ?? DBNull.Value);
                    index++;
                }
                cmd.Transaction = transaction;
                rowCount = cmd.ExecuteNonQuery();
            }
            return rowCount;
        }

        /// <summary>
        /// Despite its name, this runs a SELECT through Select without parameters and returns the
        /// result table.
        /// </summary>
        public DataTable ExecuteQuery(string queryText)
        {
            return Select(queryText, null);
        }

        /// <summary>
        /// Runs without a transaction and returns the affected row count. It returns -1 when the
        /// connection fails or an exception is reported. ADO.NET also returns -1 for statements
        /// other than INSERT, UPDATE and DELETE, so -1 does not by itself mean an error.
        /// </summary>
        public int ExecuteNonQuery(string queryText)
        {
            using (var dbConnection = CreateConnection())
            {
                try
                {
                    if (!OpenConnection(dbConnection))
                        return -1;

                    var dbCommand = new SqlCommand(queryText, dbConnection);
                    return dbCommand.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    component.CallbackTable.SendMessage(ReportType.Error, "Database error: " + ex.Message + "\n" + ex.StackTrace);
                    return -1;
                }
                finally
                {
                    CloseConnection(dbConnection);
                }
            }
        }

        public DataTable Select(string selectQueryText)
        {
            return Select(selectQueryText, null);
        }

        /// <summary>
        /// Same as ExecuteNonQuery, but the row count is discarded and a failure shows only as the
        /// reported error.
        /// </summary>
        public void Query(string queryText)
        {
            using (var dbConnection = CreateConnection())
            {
                try
                {
                    if (!OpenConnection(dbConnection))
                        return;

                    var dbCommand = new SqlCommand(queryText, dbConnection);
                    dbCommand.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    component.CallbackTable.SendMessage(ReportType.Error, "Database error: " + ex.Message + "\n" + ex.StackTrace);
                }
                finally
                {
                    CloseConnection(dbConnection);
                }
            }
        }

        /// <summary>
        /// Fills a table from the query. Parameter values are passed as given, with no
        /// null-to-DBNull conversion as in ExecuteQuery. Errors go to component.SendMessage as
        /// ReportType.Message with the message text only, and an empty table is returned.
        /// </summary>
        public DataTable Select(string selectQueryText, Dictionary<string, object> parameters)
        {
            var result = new DataTable();

            using (var dbConnection = CreateConnection())
            {
                // The open check sits outside the try, so only the adapter's work is caught here.
                if (!OpenConnection(dbConnection))
                    return result;

                try
                {
                    using (var dbAdapter = new SqlDataAdapter(selectQueryText, dbConnection))
                    {
                        if (parameters != null)
                        {
                            foreach (var keyValue in parameters)
                                dbAdapter.SelectCommand.Parameters.AddWithValue(keyValue.Key, keyValue.Value);
                        }
                        dbAdapter.Fill(result);
                    }
                }
                catch (Exception ex)
                {
                    component.SendMessage(ReportType.Message, ex.Message);
                    return result;
                }
                finally
                {
                    CloseConnection(dbConnection);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first column of the first row. It returns null when the connection fails, on
        /// an exception, when the value is DBNull, or when ExecuteScalar finds no row, and the
        /// caller cannot tell these cases apart.
        /// </summary>
        public object SelectScalar(string queryText, Dictionary<string, object> parameters)
        {
            using (var dbConnection = CreateConnection())
            {
                try
                {
                    if (!OpenConnection(dbConnection))
                        return null;

                    var dbCommand = new SqlCommand(queryText, dbConnection);
                    if (parameters != null)
                        foreach (var keyValue in parameters)
                            dbCommand.Parameters.AddWithValue(keyValue.Key, keyValue.Value);

                    var value = dbCommand.ExecuteScalar();
                    return value == DBNull.Value ? null : value;
                }
                catch (Exception ex)
                {
                    component.CallbackTable.SendMessage(ReportType.Error, "Database error: " + ex.Message + "\n" + ex.StackTrace);
                    return null;
                }
                finally
                {
                    CloseConnection(dbConnection);
                }
            }
        }

        /// <summary>
        /// Builds "SELECT * FROM" plus the table name and maps every row through fromRow.
        /// </summary>
        private List<T> GetAllRows<T>(string tableName, Fun<DataRow, T> fromRow)
        {
            return ConvertRows(Select("SELECT * FROM " + tableName), fromRow);
        }

        /// <summary>
        /// The filter text is appended after WHERE exactly as given, so callers must pass
        /// well-formed SQL.
        /// </summary>
        private List<T> GetAllRows<T>(string tableName, Fun<DataRow, T> fromRow, string filter)
        {
            return ConvertRows(Select("SELECT * FROM " + tableName + " WHERE " + filter), fromRow);
        }

        /// <summary>
        /// Runs a complete query supplied by the caller rather than building one from a table name.
        /// </summary>
        private List<T> GetAllRows<T>(Fun<DataRow, T> fromRow, string query)
        {
            return ConvertRows(Select(query), fromRow);
        }

        /// <summary>
        /// Produces one item per row, in table order. Since Select returns an empty table on
        /// failure, a failed read shows up here as an empty list.
        /// </summary>
        private static List<T> ConvertRows<T>(DataTable table, Fun<DataRow, T> fromRow)
        {
            var vector = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                vector.Add(fromRow(row));
            }
            return vector;
        }

        /// <summary>
        /// The methods in this file create and dispose a connection on each call, so this Dispose
        /// releases nothing.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The direct casts require exact column types: int for id, mediaplans_id, users_id and
        /// version; smallint for block_number and plan_number; bit for first. A NULL in any of
        /// these throws InvalidCastException. Only released and release_date may be NULL. The media
        /// plan and user are resolved for each row through GetMediaPlan and GetUser.
        /// </summary>
        private Position RowToPosition(DataRow row)
        {
            var id = (int) row["id"];
            var position = new Position(id);
            position.BlockNumber = (short) row["block_number"];
            position.Date = (DateTime) row["date"];
            position.First = (bool) row["first"];
            position.MediaPlan = GetMediaPlan((int) row["mediaplans_id"]);
            position.PlanNumber = (short) row["plan_number"];
            object released = row["released"];
            position.Released = released is DBNull ? null : (bool?)released;
            position.ReleaseDate = row["release_date"] != DBNull.Value ? (DateTime?)row["release_date"] : null;
            position.User = GetUser((int) row["users_id"]);
            position.Version = (int) row["version"];
            return position;
        }

        /// <summary>
        /// placementMethod is unboxed straight into TrailerPlacementMethod, so the column must hold
        /// an int. is_bonus and released map NULL to a null bool?.
        /// </summary>
        private PositionAttribute RowToPositionAttribute(DataRow row)
        {
            var id = (int) row["id"];
            var positionattribute = new PositionAttribute(id);
            positionattribute.PositionId = (int) row["position_id"];
            positionattribute.ScheduleId = (int) row["schedules_id"];
            positionattribute.Placement = (TrailerPlacementMethod) row["placementMethod"];
            object isbonus = row["is_bonus"];
            positionattribute.Bonus = isbonus is DBNull ? null : (bool?)isbonus;
            object released = row["released"];
            positionattribute.Released = released is DBNull ? null : (bool?)released;
            positionattribute.ReleaseDate = row["release_date"] != DBNull.Value ? (DateTime?)row["release_date"] : null;
            return positionattribute;
        }

        public List<Position> GetPositions(MediaPlan mediaPlan)
        {
            // The plan id is concatenated into the filter, giving text such as "mediaplans_id =
            // 42".
            return GetAllRows(PositionsTable, RowToPosition, "mediaplans_id = " +  mediaPlan.Id);
        }

        public List<PositionAttribute> GetPositions(int schedule_id)
        {
            return GetAllRows(PositionReplacementTable, RowToPositionAttribute, string.Format("schedules_id = {0}", schedule_id));
        }

        /// <summary>
        /// Получить все PositionAttribute по расписанию и версии БД
        /// </summary>
        public List<PositionAttribute> GetPositions(int schedule_id, int version)
        {
            // A version of 2 drops the version condition and keeps every position. Example:
            // schedule 10 with version 1 gives "schedules_id = 10 and position_id in (select id
            // from mp_positions where version=1)", while version 2 gives the same clause without
            // "where version=1".
            var sql = version != 2
                          ? string.Format("schedules_id = {0} and position_id in (select id from mp_positions where version={1})"
                                          , schedule_id, version)
                          : string.Format("schedules_id = {0} and position_id in (select id from mp_positions)", schedule_id);

            return GetAllRows(PositionReplacementTable, RowToPositionAttribute, sql);
        }

        public List<PositionAttribute> GetPositions(int schedule_id, int mediaplan_id, int version)
        {
            // Follows the same version rule as the overload above, but also restricts positions to
            // the given media plan.
            var sql = version != 2
                          ? string.Format("schedules_id = {0} and position_id in (select id from mp_positions where mediaplans_id={1} and version={2})"
                                          , schedule_id, mediaplan_id, version)
                          : string.Format("schedules_id = {0} and position_id in (select id from mp_positions where mediaplans_id={1})"
                                                      , schedule_id, mediaplan_id);
            return GetAllRows(PositionReplacementTable, RowToPositionAttribute, sql);
        }

        public List<Position> GetBasePositions()
        {
            return GetAllRows(PositionsTable, RowToPosition);
        }

        public List<Position> GetBasePositions(int version)
        {
            // Returns only positions whose version column equals the argument; no value is treated
            // specially here.
            return GetAllRows(PositionsTable, RowToPosition, string.Format("version = {0}", version));
        }

        /// <summary>
        /// Accepts a comma-separated id list and keeps only the parts that parse as integers,
        /// re-formatted with the invariant culture. Example: "12, x, 7" becomes "id in (12,7)". A
        /// null string or one with no valid ids returns an empty list without querying the
        /// database.
        /// </summary>
        public List<Position> GetBasePositions(string positonIds)
        {
            var safeIds = new List<string>();
            foreach (var part in (positonIds ?? string.Empty).Split(','))
            {
                int value;
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    safeIds.Add(value.ToString(CultureInfo.InvariantCulture));
            }
            if (safeIds.Count == 0)
                return new List<Position>();
            return GetAllRows(PositionsTable, RowToPosition, string.Format("id in ({0})", string.Join(",", safeIds)));
        }

        /// <summary>
        /// Returns attribute rows for positions dated between begDate and endDate, both ends
        /// inclusive, that belong to media plans of the given network. The rows are grouped by
        /// position id. Positions without attribute rows get no key. A failed Select yields an
        /// empty dictionary.
        /// </summary>
        public Dictionary<int, List<PositionAttribute>> GetPositionsAttribute(int networkId, DateTime begDate, DateTime endDate)
        {
            var result = new Dictionary<int, List<PositionAttribute>>();
            var dbParameters = new Dictionary<string, object>();
            dbParameters.Add("beginDate", begDate);
            dbParameters.Add("endDate", endDate);
            dbParameters.Add("netId", networkId);
            // The parameter keys are bound without a leading @, while the SQL text refers to
            // @netId, @beginDate and @endDate.
            var dtTable = Select(@"
                DECLARE @Mediadlans TABLE(id int)
		
                INSERT @Mediadlans (id)
                select id from mp_mediaplans where network_id=@netId

                DECLARE @Positions TABLE(id int)

                INSERT @Positions (id)
                select id from mp_positions where date >= @beginDate and date <= @endDate and mediaplans_id in (select id from @Mediadlans)

                SELECT pr.* from mp_position_replacement as pr inner join @Positions as pos on pos.id = pr.position_id", dbParameters);
            foreach (DataRow dRow in dtTable.Rows)
            {
                var tmppos = RowToPositionAttribute(dRow);
                var posId = tmppos.PositionId;
                if (!result.ContainsKey(posId))
                    result.Add(posId, new List<PositionAttribute>());
                result[posId].Add(tmppos);
            }
            return result;
        }

        public Organization GetOrganization(int id)
        {
            // The id is concatenated into the query. The result is null when no row is found;
            // otherwise the first row is mapped.
            DataTable table = Select("SELECT * FROM mp_organizations WHERE id = " + id);
            if (table.Rows.Count == 0)
                return null;
            return RowToOrganization(table.Rows[0]);
        }

        /// <summary>
        /// Moves a media plan to a new schedule, network, start date or contractor. Each change is
        /// applied only when it differs from the plan's current value. The in-memory plan is
        /// updated first, then one batch runs in a transaction through SafeExecuteQuery. The plan
        /// keeps its new values whatever that call returns.
        /// </summary>
        public void MoveMediaPlan(MediaPlan mediaPlan, Covenantee covenantee, Network network, Schedule schedule, DateTime mp_date_time)
        {
            // Each block is guarded by its own flag, so a single batch applies any mix of changes,
            // and all of them commit or roll back together. The schedule block also deletes the
            // plan's mp_mediaplan_scheds rows and moves its positions' replacement rows from the
            // old schedule to the new one.
            var query = @"
                    if @change_schedule = 1
                    begin
                        DELETE from mp_mediaplan_scheds where mediaplan_id=@mp_id
	                    UPDATE mp_position_replacement SET schedules_id=@new_schedule_id WHERE schedules_id=@old_schedule_id and position_id in (select id from mp_positions WHERE mediaplans_id=@mp_id)
	                    UPDATE mp_mediaplans SET schedules_id=@new_schedule_id WHERE id=@mp_id
                    end

                    if @change_network = 1
                    begin
	                    UPDATE mp_mediaplans SET network_id=@network_id WHERE id=@mp_id
                    end

                    if @change_date = 1
                    begin
	                    UPDATE mp_mediaplans SET  begin_date=@begin_date, end_date=@end_date WHERE id=@mp_id
	                    UPDATE mp_positions SET date=DATEADD(day, @date_offset, date) WHERE mediaplans_id=@mp_id
                    end

                    if @change_contractor = 1
                    begin
	                    UPDATE mp_mediaplans SET covenantees_id=@contractor_id WHERE id=@mp_id
	                    UPDATE mp_phonograms SET covenantee_id=@contractor_id WHERE mediaplan_id=@mp_id
                    end";

            var dbParameters = new Dictionary<string, object>();

            // Every parameter is bound with a default even when its block will be skipped, because
            // the batch text refers to all of them.
            dbParameters.Add("mp_id", mediaPlan.Id);
            dbParameters.Add("change_schedule", 0);
            dbParameters.Add("change_network", 0);
            dbParameters.Add("change_date", 0);
            dbParameters.Add("change_contractor", 0);
            // The old schedule id is read here, before mediaPlan.Schedule is replaced below; the
            // UPDATE needs it to find the rows to move.
            dbParameters.Add("old_schedule_id", mediaPlan.Schedule.Id);
            dbParameters.Add("new_schedule_id", schedule.Id);
            dbParameters.Add("network_id", network.Id);
            dbParameters.Add("begin_date", mediaPlan.BeginDate);
            dbParameters.Add("end_date", mediaPlan.EndDate);
            dbParameters.Add("date_offset", 0);
            dbParameters.Add("contractor_id", covenantee.Id);

            // A schedule change is applied only to ONAIR plans. For other plan types a different
            // schedule is ignored.
            if (mediaPlan.PlanType == MediaPlanType.ONAIR && schedule.Id != mediaPlan.Schedule.Id)
            {
                dbParameters["change_schedule"] = 1;
                mediaPlan.Schedule = schedule;
            }

            if (network.Id != mediaPlan.Network.Id)
            {
                dbParameters["change_network"] = 1;
                mediaPlan.Network = network;
            }

            if (mp_date_time != mediaPlan.BeginDate)
            {
                // diff is taken before BeginDate is overwritten. The end date moves by the full
                // TimeSpan, but positions move by diff.Days only. Example: a begin date moved from
                // 1 March 10:00 to 4 March 08:00 gives a diff of 2 days 22 hours, so the end date
                // gains 2d22h while position dates gain 2 days.
                TimeSpan diff = mp_date_time - mediaPlan.BeginDate;
                mediaPlan.BeginDate = mp_date_time;
                mediaPlan.EndDate = mediaPlan.EndDate.Add(diff);
                dbParameters["change_date"] = 1;
                dbParameters["begin_date"] = mediaPlan.BeginDate;
                dbParameters["end_date"] = mediaPlan.EndDate;
                dbParameters["date_offset"] = diff.Days;
            }

            if (covenantee.Id != mediaPlan.Covenantee.Id)
            {
                dbParameters["change_contractor"] = 1;
                mediaPlan.Covenantee = covenantee;
            }

            SafeExecuteQuery(query, dbParameters);
            // The cache is cleared even when the batch failed, so later reads of media plans fetch
            // fresh data from the database.
            mediaPlansCache.Clear();
        }
    }
}
