/*
 * Builds the data views of media plans, trailers and file-control spots, and writes rows through
 * SQL text generated from parameter dictionaries. The media plan view runs one filtered query and
 * adds computed columns. Schedule names and spot counts are fetched for all rows in a batch, while
 * SetupMediaPlanRow runs one payments query per row. The insert, update and delete helpers clear
 * mediaPlansCache whenever they target the media plans table. In those helpers, a key starting
 * with "::" is written into the SQL as literal text and removed from the caller's dictionary, and
 * any other key becomes an @name parameter. The position batches expect the caller to bind @_sXML
 * to XML holding /positions/position elements.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Diagnostics;
using MediaPlanner.ObjectModel;
using MediaPlanMessageType = MediaPlanner.Utilities.ReportType;
using System.Security.Cryptography;

namespace MediaPlanner.DataAccess
{
    public partial class MediaPlanDBAccessor : IDisposable
    {
        /// <summary>
        /// Returns one row per media plan of the given network whose status lies numerically
        /// between Planning and Issued inclusive. A plan matches the schedule if schedules_id
        /// equals it or if mp_mediaplan_scheds links the two. The date test keeps a plan that
        /// covers the whole range, contains beginDate, or starts on or after beginDate and before
        /// endDate. Example with the range Jan 10–Jan 20: a plan from Jan 15 to Feb 1 passes the
        /// third branch, and a plan from Jan 1 to Jan 12 passes the second. A plan starting on Jan
        /// 20 passes none of the three.
        /// </summary>
        public DataTable CreateMediaPlanTableView(Network network, Schedule schedule, DateTime beginDate, DateTime endDate)
        {
            var sql =  "SELECT mp_mediaplans.id,\r\n                         mp_mediaplans.name,\r\n                         mp_mediaplans.begin_date,\r\n                         mp_mediaplans.end_date,\r\n                         mp_mediaplans.modify_date,\r\n                         mp_mediaplans.status as statusId,\r\n\t\t\t\t\t\t mp_mediaplans.cost,\r\n\t\t\t\t\t\t mp_mediaplans.releasedCost,\r\n                         mp_mediaplans.payment_way as paymentWayId,\r\n                         mp_mediaplans.type as mediaplanType,\r\n                         mp_mediaplans.description,\r\n                         mp_mediaplans.organization_id,\r\n                         NETWORKS.name AS sheduleName,\r\n\t\t\t\t\t\t users.fullname AS userName,\r\n\t\t\t\t\t\t mp_covenantees.name AS covenantee,\r\n                         mp_payment_types.name as PaymentName,\r\n                         mp_payment_types.color as PaymentColor\r\n                  FROM mp_mediaplans INNER JOIN\r\n                       NETWORKS ON mp_mediaplans.network_id = @network_id and mp_mediaplans.network_id = NETWORKS.id and mp_mediaplans.status >= @begin_status and mp_mediaplans.status <= @end_status\r\n                       and (mp_mediaplans.schedules_id=@schedule_id or @schedule_id in (select schedule_id from mp_mediaplan_scheds where mediaplan_id=mp_mediaplans.id))\r\n                       LEFT OUTER JOIN users ON  \r\n\t\t\t\t\t   mp_mediaplans.users_id = users.id LEFT OUTER JOIN \r\n\t\t\t\t\t   mp_covenantees on mp_covenantees.id = mp_mediaplans.covenantees_id LEFT OUTER JOIN\r\n\t\t\t\t\t   mp_payment_types on mp_payment_types.id = mp_mediaplans.payment_way WHERE   \r\n                       (mp_mediaplans.begin_date <= @begin_date AND @end_date <= mp_mediaplans.end_date) OR\r\n                       (mp_mediaplans.begin_date <= @begin_date AND @begin_date <= mp_mediaplans.end_date) OR\r\n                       (mp_mediaplans.begin_date >= @begin_date AND mp_mediaplans.begin_date < @end_date) order by mp_mediaplans.name";

            var parameters = new Dictionary<string, object>();
            parameters["network_id"] = network.Id;
            parameters["schedule_id"] = schedule.Id;
            // Only the date parts are passed, so the time of day in the arguments has no effect on
            // the overlap test.
            parameters["begin_date"] = beginDate.Date;
            parameters["end_date"] = endDate.Date;
            parameters["begin_status"] = MediaPlanStatus.Planning;
            parameters["end_status"] = MediaPlanStatus.Issued;
            var resultTable = Select(sql, parameters);
            // The key on id lets RefreshMediaPlanRow locate rows with Rows.Find.
            resultTable.PrimaryKey = new[] { resultTable.Columns["id"] };

            // These columns do not come from the query, so they stay DBNull until the loop below
            // and SetupMediaPlanRow fill them.
            resultTable.Columns.Add(new DataColumn("status", typeof(string)));
            resultTable.Columns.Add(new DataColumn("bills", typeof(string)));
            resultTable.Columns.Add(new DataColumn("payments", typeof(decimal)));
            resultTable.Columns.Add(new DataColumn("balance", typeof(decimal)));
            resultTable.Columns.Add(new DataColumn("payment_way", typeof(string)));
            resultTable.Columns.Add(new DataColumn("type", typeof(string)));
            resultTable.Columns.Add(new DataColumn("mediaplan_type_id", typeof(int)));
            resultTable.Columns.Add(new DataColumn("status_i", typeof(decimal)));
            resultTable.Columns.Add(new DataColumn("spots_count", typeof(decimal)));
            resultTable.Columns.Add(new DataColumn("schedules_text_list", typeof(string)));
            resultTable.Columns.Add(new DataColumn("editor_name", typeof(string)));

            // Only non-Short plans need their linked schedules looked up, because a Short plan
            // always shows the requested schedule's name.
            var mp_to_get_scheds = new List<string>();
            foreach (DataRow row in resultTable.Rows)
            {
                var mp_type = (MediaPlanType)((int)row["mediaplanType"]);
                if (mp_type != MediaPlanType.Short)
                {
                    mp_to_get_scheds.Add(row["id"].ToString());
                }
            }

            // Both lookups run once for the whole table instead of once per row, and both results
            // are keyed by plan id.
            var mp_to_scheds = GetMediaplansSchedules(mp_to_get_scheds);
            var mp_spots_count = GetSpotsCountForMediaplans(resultTable.Rows);
            foreach (DataRow row in resultTable.Rows)
            {
                SetupMediaPlanRow(row);
                var mp_id = (int)row["id"];
                // A plan that is missing from the count dictionary gets 0 spots.
                row["spots_count"] = mp_spots_count.ContainsKey(mp_id) ? mp_spots_count[mp_id] : 0;
                var mp_type = (MediaPlanType)((int)row["mediaplanType"]);
                try
                {
                    // A non-Short plan with no mp_mediaplan_scheds rows is absent from
                    // mp_to_scheds, so the indexer throws. The catch below then falls back to the
                    // requested schedule name. Example: plan 7 linked to schedules "A" and "B"
                    // shows "A; B".
                    row["schedules_text_list"] = (mp_type == MediaPlanType.Short) ? schedule.Name : string.Join("; ", mp_to_scheds[mp_id].ToArray());
                }
                catch (Exception)
                {
                    row["schedules_text_list"] = schedule.Name;
                }

            }
            // Called after every row has been set up, with the name of the column that holds the
            // user's full name.
            FillMediaplanOwners(resultTable, "userName");


            return resultTable;
        }

        /// <summary>
        /// Maps each plan id to the distinct names of its linked schedules, in the order the rows
        /// arrive. Plans with no links are absent from the result. The ids are written into the IN
        /// list as text.
        /// </summary>
        private Dictionary<int, List<String>> GetMediaplansSchedules(List<String> mediaplanIds)
        {
            var mediaplan_to_schedule = new Dictionary<int, List<String>>();
            // An empty list returns before querying, because "in ()" is not valid SQL.
            if (mediaplanIds.Count == 0)
            {
                return mediaplan_to_schedule;
            }
            var sql = string.Format("select {0}.mediaplan_id as mp_id, {1}.name as sched_name from {0}, {1} where {0}.schedule_id = {1}.id and {0}.mediaplan_id in ({2})", MediaplanSchedulesTable, SchedulesTable, string.Join(",", mediaplanIds.ToArray()));
            var res = Select(sql);
            foreach(DataRow row in res.Rows)
            {
                var mp_id = (int)row["mp_id"];
                var sc_name = (string)row["sched_name"];
                if (!mediaplan_to_schedule.ContainsKey(mp_id))
                {
                    mediaplan_to_schedule.Add(mp_id, new List<string>());
                }
                // Several link rows that resolve to the same schedule name produce only one entry
                // for that plan.
                if (!mediaplan_to_schedule[mp_id].Contains(sc_name))
                {
                    mediaplan_to_schedule[mp_id].Add(sc_name);
                }
            }
            return mediaplan_to_schedule;
        }

        /// <summary>
        /// Loads a single plan by id, using the same joins as the view query but without the
        /// network, schedule, status or date filters. The network name comes back as channelName,
        /// not sheduleName. PaymentColor and the columns added after mediaplan_type_id in the view
        /// are not produced here. Rows[0] assumes the plan exists; if no row matches, it throws.
        /// </summary>
        private DataRow CreateMediaPlanRow(int mediaPlanId)
        {
            var sql = "SELECT mp_mediaplans.id,\r\n                         mp_mediaplans.name,\r\n                         mp_mediaplans.begin_date,\r\n                         mp_mediaplans.end_date,\r\n                         mp_mediaplans.modify_date,\r\n                         mp_mediaplans.status as statusId,\r\n\t\t\t\t\t\t mp_mediaplans.cost,\r\n\t\t\t\t\t\t mp_mediaplans.releasedCost,\r\n                         mp_mediaplans.payment_way as paymentWayId,\r\n                         mp_mediaplans.type as mediaplanType,\r\n                         mp_mediaplans.description,\r\n                         mp_mediaplans.organization_id,\r\n                         networks.name AS channelName,\r\n\t\t\t\t\t\t users.fullname AS userName,\r\n\t\t\t\t\t\t mp_covenantees.name AS covenantee,\r\n                         mp_payment_types.name as PaymentName\r\n                  FROM mp_mediaplans INNER JOIN\r\n                       networks ON mp_mediaplans.network_id = networks.id LEFT OUTER JOIN users ON  \r\n\t\t\t\t\t   mp_mediaplans.users_id = users.id LEFT OUTER JOIN \r\n\t\t\t\t\t   mp_covenantees on mp_covenantees.id = mp_mediaplans.covenantees_id LEFT OUTER JOIN\r\n\t\t\t\t\t   mp_payment_types on mp_payment_types.id = mp_mediaplans.payment_way\r\n                  WHERE mp_mediaplans.id = " + mediaPlanId;

            var dt = Select(sql);
            dt.PrimaryKey = new DataColumn[] { dt.Columns["id"] };
            dt.Columns.Add(new DataColumn("status", typeof(string)));
            dt.Columns.Add(new DataColumn("bills", typeof(string)));
            dt.Columns.Add(new DataColumn("payments", typeof(decimal)));
            dt.Columns.Add(new DataColumn("balance", typeof(decimal)));
            dt.Columns.Add(new DataColumn("payment_way", typeof(string)));
            dt.Columns.Add(new DataColumn("type", typeof(string)));
            dt.Columns.Add(new DataColumn("mediaplan_type_id", typeof(int)));
            var row = dt.Rows[0];
            SetupMediaPlanRow(row);

            return row;
        }

        /// <summary>
        /// Reloads one plan into a table built by CreateMediaPlanTableView, which needs a primary
        /// key for Find. A plan that is not yet in the table is imported as a new row. That new
        /// row's extra view columns, such as spots_count and schedules_text_list, stay empty.
        /// </summary>
        public void RefreshMediaPlanRow(DataTable dt, int mediaPlanId)
        {
            var dataRow = dt.Rows.Find(mediaPlanId);
            var newRow = CreateMediaPlanRow(mediaPlanId);
            if (dataRow == null)
            {
                dt.ImportRow(newRow);
                return;
            }
            // Values below are copied by column name, so columns missing from newRow keep their
            // current values in the existing row.
            foreach (DataColumn column in newRow.Table.Columns)
            {
                // Because the single-row query names the network column channelName, the view's
                // sheduleName is not refreshed. The same applies to spots_count and
                // schedules_text_list.
                if (dataRow.Table.Columns.Contains(column.ColumnName))
                {
                    dataRow[column.ColumnName] = newRow[column];
                }
            }
        }

        /// <summary>
        /// Fills the display columns of one plan row: status text, the account numbers, total
        /// payments, balance, payment way and type. It issues one payments query for each call.
        /// </summary>
        private void SetupMediaPlanRow(DataRow row)
        {
            var parameters = new Dictionary<string, object>();
            // statusId is unboxed as short, so the status column must come back as a smallint; any
            // other stored type makes this cast throw.
            row["status"] = Utils.MediaPlanStatusToString((MediaPlanStatus)((short)row["statusId"]));

            parameters["mediaplan_id"] = row["id"];
            // Returns one row per account number linked to the plan, summing that account's
            // payments. An account with no payments has a null sum.
            var table = Select("select mp_accounts.number, Sum(mp_payments.price) sum FROM mp_accounts LEFT JOIN mp_payments ON  \r\n\t\t\t\t\tmp_accounts.id = mp_payments.account_id \r\n\t\t\t\t\tLEFT JOIN mp_account_mediaplans ON mp_accounts.id = mp_account_mediaplans.account_id\r\n\t\t\t\t\tWHERE mp_account_mediaplans.mediaplan_id = @mediaplan_id GROUP BY number", parameters);
            var accounts = new StringBuilder();
            // sum stays null when no account has any payments, and then the payments column is
            // left DBNull.
            decimal? sum = null;

            foreach (DataRow t in table.Rows)
            {
                if (accounts.Length > 0)
                {
                    accounts.Append(", ");
                }

                accounts.Append((string)t[0]);

                if (!t.IsNull("sum"))
                {
                    // Example: accounts A with 100, B with no payments and C with 50 give bills
                    // "A, B, C" and payments 150.
                    sum = (sum.HasValue ? sum.Value : 0) + (decimal)t["sum"];
                }
            }
            row["bills"] = accounts.ToString();

            if (sum.HasValue)
            {
                row["payments"] = sum;
            }

            // The released cost takes precedence over the planned cost. When both are null, cost
            // counts as zero in the balance.
            decimal? cost = null;

            if (!row.IsNull("releasedCost"))
            {
                cost = (decimal?)row["releasedCost"];
            }
            else if (!row.IsNull("cost"))
            {
                cost = (decimal?)row["cost"];
            }

            // Balance is payments minus cost. Example: payments of 150 against a releasedCost of
            // 200 gives -50. With no payments and a cost of 80, it gives -80.
            row["balance"] = (sum.HasValue ? sum.Value : 0.0m) - (cost.HasValue ? cost.Value : 0.0m);
            
            // A plan with no joined payment type shows the DirectSale name.
            row["payment_way"] = (!row.IsNull("PaymentName")) ? (string)row["PaymentName"] : (Utils.PaymentWayToString(MediaPlanner.ObjectModel.PaymentWay.DirectSale));
            // A null type is treated as enum value 0 both for the text and for the stored type id.
            row["type"] = Utils.MediaplanTypeToString((MediaPlanType)((!row.IsNull("mediaplanType")) ? ((int)row["mediaplanType"]) : (0)));
            row["mediaplan_type_id"] = (MediaPlanType)((!row.IsNull("mediaplanType")) ? ((int)row["mediaplanType"]) : (0));
        }
        /// <summary>
        /// Base phonogram select that callers extend with their own joins and WHERE clause, so the
        /// returned text must end right after the FROM table.
        /// </summary>
        private static String GetTrailersSelectCmd()
        {
            return "SELECT mp_phonograms.id,\r\n                         mp_phonograms.ph_id,\r\n                         mp_phonograms.plan_number,\r\n                         mp_phonograms.type,\r\n                         mp_phonograms.text,\r\n                         mp_phonograms.duration,\r\n                         mp_phonograms.plan_number_pos\r\n                  FROM mp_phonograms";
        }

        /// <summary>
        /// Returns the phonograms of every media plan belonging to the covenantee. The id is
        /// written into the SQL as text.
        /// </summary>
        public DataTable CreateTrailersTableViewForCovenantee(int covenanteeId)
        {
            var sqlV1 = GetTrailersSelectCmd() + " INNER JOIN mp_mediaplans ON mp_phonograms.mediaplan_id = mp_mediaplans.id\r\n                  WHERE mp_mediaplans.covenantees_id = " + covenanteeId;


            return Select(sqlV1);
        }

        /// <summary>
        /// Lists the spots of plans that overlap [begin, end], with both ends inclusive. Example: a
        /// plan from Jan 5 to Jan 10 matches a range starting on Jan 10. The inner joins drop spots
        /// that have no PH row or no covenantee. The left join keeps plans without a schedule and
        /// gives them a null sch_name. Ordering by ph_id puts every row for the same file next to
        /// each other.
        /// </summary>
        public DataTable GetFilesControl(DateTime begin, DateTime end)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("@begin", begin.Date);
            parameters.Add("@end", end.Date);
            var sql = @"SELECT mp_mediaplans.covenantees_id, mp_covenantees.name AS covenantees_name, mp_mediaplans.begin_date, mp_mediaplans.end_date, mp_mediaplans.id, mp_mediaplans.schedules_id, 
                  mp_phonograms.ph_id, mp_phonograms.id AS spot_id, PH.ID_Number, PH.DDB_ID, PH.Name AS ph_name, PH.FileName AS ph_filename, PH.Duration AS ph_duration, mp_mediaplans.id AS mp_id, 
                  mp_mediaplans.name AS mp_name, mp_mediaplans.status AS mp_status, mp_mediaplans.description AS mp_description, PH.SmplSize, PH.Freq, PH.Ph_Start, PH.Ph_Stop, PH.StartNext, PH.StartThis, 
                  mp_phonograms.duration AS mp_duration, PH.Deleted AS ph_deleted, SCHEDULES.name AS sch_name
FROM     mp_mediaplans INNER JOIN
                  mp_phonograms ON mp_mediaplans.id = mp_phonograms.mediaplan_id INNER JOIN
                  PH ON mp_phonograms.ph_id = PH.id INNER JOIN
                  mp_covenantees ON mp_mediaplans.covenantees_id = mp_covenantees.id LEFT OUTER JOIN
                  SCHEDULES ON mp_mediaplans.schedules_id = SCHEDULES.id
WHERE  mp_mediaplans.begin_date <= @end AND mp_mediaplans.end_date >= @begin ORDER BY mp_phonograms.ph_id;";
            var data = Select(sql, parameters);
            return data;
        }


        /// <summary>
        /// Inserts several rows in one statement inside a transaction and returns GetLastIdentity,
        /// read on the same connection and transaction. It returns -1 if the connection cannot be
        /// opened. On an error it rolls back, sends an error message and returns 0.
        /// </summary>
        public int ExecuteMultiInsertQuery(string tableName, List<Dictionary<string, object>> parameters)
        {
            if (tableName == MediaPlansTable)
            {
                // The cache is cleared before the attempt, so it is emptied even when the insert
                // then fails.
                mediaPlansCache.Clear();
            }
            var sql = BuildMultiInsertQuery(tableName, parameters);
            SqlTransaction trans = null;
            using (var conn = CreateConnection())
            {
                try
                {
                    if (!OpenConnection(conn)) return -1;
                    trans = conn.BeginTransaction();
                    ExecuteMultiQuery(sql, trans, conn, parameters);
                    var id = GetLastIdentity(trans, conn);
                    trans.Commit();
                    return id;

                }
                catch (Exception exc)
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                    string msg = string.Format("An error with the database (ExecuteMultiInsertQuery): {0}\n{1}\n", exc.Message, exc.StackTrace);
                    component.CallbackTable.SendMessage(MediaPlanMessageType.Error, msg);
                    return 0;
                }
                finally
                {
                    CloseConnection(conn);
                }
            }
        }

        /// <summary>
        /// Inserts one row and returns GetLastIdentity from the same transaction. It returns -1
        /// when the connection cannot be opened and 0 after a rolled-back error. openConnection
        /// controls both the open and the close, so a false value skips both.
        /// </summary>
        public int ExecuteInsertQuery(string tableName, Dictionary<string, object> parameters, bool openConnection)
        {
            if (tableName == MediaPlansTable)
            {
                mediaPlansCache.Clear();
            }
            // This call removes the "::" keys from the caller's dictionary. The parameters used by
            // ExecuteQuery, and those listed in the error message, are only the ones left.
            var sql = BuildInsertQuery(tableName, parameters);
            Debug.WriteLine(sql);
            SqlTransaction trans = null;
            using (var conn = CreateConnection())
            {
                try
                {
                    if (openConnection && !OpenConnection(conn)) return -1;
                    trans = conn.BeginTransaction();
                    ExecuteQuery(sql, trans, conn, parameters);
                    var id = GetLastIdentity(trans, conn);
                    trans.Commit();
                    return id;

                }
                catch (Exception exc)
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                    // The error message carries the SQL and every remaining key=value pair, so the
                    // failing statement can be reproduced from the message.
                    var par = "";
                    foreach (var p in parameters)
                    {
                        par += string.Format("{0}={1};", p.Key, p.Value);
                    }
                    string msg = string.Format("An error with the database: {0}\n{1}\n{2}\n{3}", exc.Message, exc.StackTrace, sql, par);
                    component.CallbackTable.SendMessage(MediaPlanMessageType.Error, msg);
                    return 0;
                }
                finally
                {
                    if (openConnection) CloseConnection(conn);
                }
            }
        }

        /// <summary>
        /// Same as the three-argument overload, with the connection opened and closed by the call.
        /// </summary>
        public int ExecuteInsertQuery(string tableName, Dictionary<string, object> parameters)
        {
            return ExecuteInsertQuery(tableName, parameters, true);
        }

        /// <summary>
        /// The filter becomes the WHERE clause exactly as given, and the statement runs without
        /// parameters. The result of SafeExecuteQuery is ignored here.
        /// </summary>
        public void ExecuteDeleteQuery(string tableName, string filter)
        {
            if (tableName == MediaPlansTable)
            {
                mediaPlansCache.Clear();
            }
            var sql = BuildDeleteQuery(tableName, filter);
            Debug.WriteLine(sql);
            SafeExecuteQuery(sql, new Dictionary<string, object>());
        }

        /// <summary>
        /// Returns whatever SafeExecuteQuery returns for the generated UPDATE.
        /// </summary>
        public int ExecuteUpdateQuery(string tableName, string filter, Dictionary<string, object> parameters)
        {
            if (tableName == MediaPlansTable)
            {
                mediaPlansCache.Clear();
            }
            var sql = BuildUpdateQuery(tableName, filter, parameters);
            Debug.WriteLine(sql);
            return SafeExecuteQuery(sql, parameters);
        }

        private static string BuildInsertQuery(string tableName, IDictionary<string, object> parameters)
        {
            var sb = new StringBuilder();
            sb.Append(string.Format("INSERT INTO {0}", tableName));
            var column_names = new List<string>();
            var column_values = new List<string>();
            var to_variable = new List<string>();
            foreach (var par in parameters)
            {
                if (par.Key.StartsWith("::"))
                {
                    column_names.Add(par.Key.Substring(2));
                    column_values.Add(par.Value.ToString());
                    to_variable.Add(par.Key);
                    continue;
                }
                column_names.Add(par.Key);
                column_values.Add("@" + par.Key);
            }
            // Removal happens after the loop, because changing a dictionary while it is being
            // enumerated throws.
            foreach (var k in to_variable)
            {
                parameters.Remove(k);
            }
            sb.Append("(" + string.Join(",", column_names.ToArray()) + ")");
            sb.Append(" VALUES ");
            sb.Append("(" + string.Join(",", column_values.ToArray()) + ")");
            return sb.ToString();
        }

        private static string BuildMultiInsertQuery(string tableName, List<Dictionary<string, object>> parameters)
        {
            var sb = new StringBuilder();
            sb.Append(string.Format("INSERT INTO {0}", tableName));
            var column_names = new List<string>();
            var union = new List<string>();
            var row = 0;
            foreach (var pack in parameters)
            {
                // Column names are taken from the first dictionary, while column_names is still
                // shorter than it.
                var is_first = column_names.Count < pack.Count;
                var values = new List<string>();
                foreach (var par in pack)
                {
                    if (is_first)
                    {
                        column_names.Add(par.Key);
                    }
                    // The row index suffix keeps the same key distinct across rows, for example
                    // @a_0 and @a_1.
                    values.Add(string.Format("@{0}_{1}", par.Key, row));
                }
                union.Add(" SELECT " + string.Join(",", values.ToArray()));
                row++;
            }
            sb.Append("(" + string.Join(",", column_names.ToArray()) + ")");
            sb.Append(string.Join(" UNION ", union.ToArray()));
            return sb.ToString();
        }

        private static string BuildUpdateQuery(string tableName, string filter, IDictionary<string, object> parameters)
        {
            var sb = new StringBuilder();
            sb.Append(string.Format("UPDATE {0} SET ", tableName));
            var set = new List<string>();
            var to_variable = new List<string>();
            foreach (var par in parameters)
            {

                if (par.Key.StartsWith("::"))
                {
                    set.Add(string.Format("{0} = {1}", par.Key.Substring(2), par.Value));
                    to_variable.Add(par.Key);
                    continue;
                }
                set.Add(string.Format("{0} = @{0}", par.Key));
            }
            foreach (var k in to_variable)
            {
                parameters.Remove(k);
            }
            sb.Append(string.Join(",", set.ToArray()));
            // The filter is appended verbatim, so an empty filter leaves a bare WHERE.
            sb.Append(" WHERE " + filter);
            return sb.ToString();
        }

        private static string BuildDeleteQuery(string tableName, string filter)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("DELETE FROM {0} WHERE {1}", tableName, filter);
            return sb.ToString();
        }

        public DataTable BindArrayUpdate(string procedureName, string procType, string sXmlData)
        {
            var table = new DataTable();
            using (var conn = CreateConnection())
            {
                try
                {
                    if (!OpenConnection(conn)) return table;
                    using (var DataAdapter = new SqlDataAdapter(procedureName, conn))
                    {
                        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                        DataAdapter.SelectCommand.Parameters.AddWithValue("@Type", procType);
                        DataAdapter.SelectCommand.Parameters.AddWithValue("@sXML", sXmlData);
                        DataAdapter.Fill(table);
                    }
                    return table;

                }
                catch (Exception e)
                {
                    var sbExp = new StringBuilder();
                    sbExp.AppendFormat("Database error. \nMessage {0}, \nStackTrace: {1}", e.Message, e.StackTrace);
                    sbExp.AppendFormat("\nProcName:{0}", procedureName);
                    sbExp.AppendFormat("\nProcType:{0}", procType);
                    sbExp.AppendFormat("\nData:{0}", sXmlData);
                    component.CallbackTable.SendMessage(MediaPlanMessageType.Error, sbExp.ToString());
                    return table;
                }
                finally
                {
                    CloseConnection(conn);
                }
            }
        }

        public static string GetMpPositionsInsertQuery()
        {
            var query = @"

                DECLARE @sXML XML
                set @sXML = @_sXML

                DECLARE @tmpTable TABLE
                (
                id int,
                date datetime,
                block_number smallint,
                plan_number smallint,
                version int,
                type int, 
                position int,
                grid_block_id int
                );

                ;WITH XmlData AS 
                (
                    SELECT
	                   List.Id.query('mediaplans_id').value('.', 'int') as mediaplans_id,
	                   List.Id.query('users_id').value('.', 'int') as users_id,
	                   List.Id.query('date').value('.', 'datetime') as date,
	                   List.Id.query('block_number').value('.', 'smallint') as block_number,
	                   List.Id.query('plan_number').value('.', 'smallint') as plan_number,
	                   List.Id.query('first').value('.', 'bit') as first,
	                   List.Id.query('version').value('.', 'int') as version,
	                   List.Id.query('type').value('.', 'int') as type,
	                   List.Id.query('position').value('.', 'int') as position,
	                   List.Id.query('placementMethod').value('.', 'int') as placementMethod,
	                   List.Id.query('is_bonus').value('.', 'bit') as is_bonus,
                       List.Id.query('grid_block_id').value('.', 'int') as grid_block_id
                    FROM 
                        @sXML.nodes('/positions/position') AS List(Id)
                )
                INSERT INTO mp_positions(mediaplans_id, users_id, date, block_number, plan_number, first, version, type, position, placementMethod, is_bonus, grid_block_id)
                OUTPUT INSERTED.id, INSERTED.date, INSERTED.block_number, INSERTED.plan_number, INSERTED.version, INSERTED.type, INSERTED.position, INSERTED.grid_block_id INTO @tmpTable
                SELECT DISTINCT mediaplans_id, users_id, date, block_number, plan_number, first, version, type, position, placementMethod, is_bonus, grid_block_id FROM XmlData;

                SELECT *FROM @tmpTable;
            ";

            return query;
        }

        public static string GetMpPositionsUpdateQuery()
        {
            var query = @"
                    DECLARE @sXML XML
                    set @sXML = @_sXML

                    DECLARE @tmpTable TABLE
                    (
                    id int,
                    date datetime,
                    block_number smallint,
                    plan_number smallint,
                    version int,
                    type int, 
                    position int,
                    grid_block_id int
                    );

                    ;WITH XmlData AS 
                    (
                        SELECT
	                       List.Id.query('id').value('.', 'int') as id,
	                       List.Id.query('mediaplans_id').value('.', 'int') as mediaplans_id,
	                       List.Id.query('users_id').value('.', 'int') as users_id,
	                       List.Id.query('date').value('.', 'datetime') as date,
	                       List.Id.query('block_number').value('.', 'smallint') as block_number,
	                       List.Id.query('plan_number').value('.', 'smallint') as plan_number,
	                       List.Id.query('version').value('.', 'int') as version,
	                       List.Id.query('type').value('.', 'int') as type,
	                       List.Id.query('position').value('.', 'int') as position,
                           List.Id.query('grid_block_id').value('.', 'int') as grid_block_id
                        FROM 
                            @sXML.nodes('/positions/position') AS List(Id)
                    )
                    UPDATE mp_positions SET 
	                       mp_positions.mediaplans_id = XmlData.mediaplans_id,
	                       mp_positions.users_id = XmlData.users_id,
	                       mp_positions.date = XmlData.date,
	                       mp_positions.block_number = XmlData.block_number,
	                       mp_positions.plan_number = XmlData.plan_number,
	                       mp_positions.version = XmlData.version,
	                       mp_positions.type = XmlData.type,
	                       mp_positions.position = XmlData.position,
                           mp_positions.grid_block_id = XmlData.grid_block_id
                    FROM   mp_positions INNER JOIN XmlData ON mp_positions.id = XmlData.id;

                    SELECT *FROM @tmpTable;
                 ";

            return query;
        }

        public static string GetMpPositionsDeleteQuery()
        {
            var query = @" 
                    DECLARE @sXML XML
                    set @sXML = @_sXML

                    DECLARE @tmpTable TABLE
                    (
                    id int,
                    date datetime,
                    block_number smallint,
                    plan_number smallint,
                    version int,
                    type int, 
                    position int,
                    grid_block_id int
                    );

                    ;WITH XmlData AS 
                    (
                        SELECT
	                       List.Id.query('id').value('.', 'int') as id
                        FROM 
                            @sXML.nodes('/positions/position') AS List(Id)
                    )
                    DELETE mp_positions FROM mp_positions JOIN XmlData ON mp_positions.id = XmlData.id;

                    SELECT *FROM @tmpTable;
            ";
            return query;
        }

        /// <summary>
        /// Batch that inserts distinct replacement rows from the XML into mp_position_replacement.
        /// The CASE expressions turn an empty release_date into NULL and map a released value of
        /// "0" or "1" to a bit, with any other value becoming NULL. The final SELECT joins the
        /// inserted rows to mp_positions to add each position's version. Any replacement whose
        /// position_id has no mp_positions row is therefore left out of the result.
        /// </summary>
        public static string GetMpPositionsReplacementInsertQuery()
        {
            string query = @"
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
                    INSERT mp_position_replacement(position_id, schedules_id, release_date, placementMethod, released, is_bonus)
                    OUTPUT INSERTED.id, INSERTED.position_id, INSERTED.schedules_id INTO @tmpTable
                    SELECT DISTINCT position_id, schedules_id, release_date, placementMethod, released, is_bonus FROM XmlData;

                    SELECT tmp.*, pos.version as version FROM @tmpTable tmp inner join mp_positions pos on pos.id = tmp.position_id;
                ";

            return query;
        }
    }
}
