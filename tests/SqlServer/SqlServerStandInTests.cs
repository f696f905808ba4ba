/*
 * Runs the media planner's SQL against a local database through System.Data.SqlClient. Batch lifts
 * the verbatim SQL string that follows a method name in a DataAccess source file, so the tests run
 * exactly the text the data layer sends. Select fills a DataTable, and InsertPlan adds one plan,
 * both inside the caller's transaction. Every test builds its own database through the field
 * initializer, and Dispose tears it down. Tables therefore start empty, and identities start at 1,
 * which the asserted ids rely on.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;
using SqlServerStandIn;
using Xunit;

namespace Tests.SqlServer
{
    // The SQL Server stand-in on a free loopback port, with the shipped scripts, reached through
    // System.Data.SqlClient with the statements that MediaPlanner's DataAccess sends (the batches
    // are read from its source).
    public class SqlServerStandInTests : IDisposable
    {
        /// <summary>
        /// Root of the source tree; Batch reads DataAccess files below it.
        /// </summary>
        static readonly string Root = StandInDatabase.Root;
        readonly StandInDatabase database = new StandInDatabase();
        string connectionString { get { return database.ConnectionString; } }

        public void Dispose()
        {
            database.Dispose();
        }

        /// <summary>The verbatim SQL text that follows the method's name in a DataAccess file.</summary>
        static string Batch(string file, string method)
        {
            // Finds the method name, then the first @" after it; the SQL starts two characters
            // later. If the name is absent, IndexOf is given -1 as a start and throws.
            string src = File.ReadAllText(Path.Combine(Root, "005_MediaPlanner", "src", "DataAccess", file));
            int start = src.IndexOf("@\"", src.IndexOf(method, StringComparison.Ordinal), StringComparison.Ordinal) + 2;
            int end = start;
            while (src[end] != '"' || src[end + 1] == '"') end += src[end] == '"' ? 2 : 1;
            return src.Substring(start, end - start).Replace("\"\"", "\"");
        }

        DataTable Select(SqlConnection conn, SqlTransaction tran, string sql, params object[] nameValues)
        {
            var table = new DataTable();
            using (var adapter = new SqlDataAdapter(sql, conn))
            {
                // The command must carry the connection's open transaction; null is passed for
                // reads after commit.
                adapter.SelectCommand.Transaction = tran;
                for (int i = 0; i < nameValues.Length; i += 2)
                    adapter.SelectCommand.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1]);
                adapter.Fill(table);
            }
            return table;
        }

        int InsertPlan(SqlConnection conn, SqlTransaction tran, string name)
        {
            // Fills every column with fixed values. The server sets modify_date, and prev_status
            // stays NULL, as the first test checks.
            using (var cmd = new SqlCommand("INSERT INTO mp_mediaplans(name,begin_date,end_date,status,schedules_id,users_id,cost,type,network_id,settings,modify_date) VALUES (@name,@begin_date,@end_date,@status,@schedules_id,@users_id,@cost,@type,@network_id,@settings,GETDATE())", conn, tran))
            {
                cmd.Parameters.AddWithValue("@name", name);
                cmd.Parameters.AddWithValue("@begin_date", new DateTime(2024, 3, 1));
                cmd.Parameters.AddWithValue("@end_date", new DateTime(2024, 3, 31));
                cmd.Parameters.AddWithValue("@status", (short)1);
                cmd.Parameters.AddWithValue("@schedules_id", 1);
                cmd.Parameters.AddWithValue("@users_id", 1);
                cmd.Parameters.AddWithValue("@cost", 1234.5m);
                cmd.Parameters.AddWithValue("@type", 0);
                cmd.Parameters.AddWithValue("@network_id", 1);
                cmd.Parameters.AddWithValue("@settings", new byte[] { 1, 2, 3 });
                Assert.Equal(1, cmd.ExecuteNonQuery());
            }
            // the table's last identity
            using (var cmd = new SqlCommand("select IDENT_CURRENT(@tableName)", conn, tran))
            {
                cmd.Parameters.AddWithValue("@tableName", "mp_mediaplans");
                // IDENT_CURRENT returns a decimal, so it is turned into text and parsed to int.
                return int.Parse(cmd.ExecuteScalar().ToString());
            }
        }

        [Fact]
        public void InsertInTransaction_IdentCurrentAndTypedReadBack()
        {
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                var tran = conn.BeginTransaction();
                int id = InsertPlan(conn, tran, "Spring");
                tran.Commit();

                // The typed casts check that each column comes back as the matching .NET type:
                // short for status, decimal for cost, byte[] for settings.
                var row = Select(conn, null, "SELECT * FROM MP_MEDIAPLANS WHERE id = " + id).Rows[0];
                Assert.Equal(1, id);
                Assert.Equal("Spring", (string)row["name"]);
                Assert.Equal(new DateTime(2024, 3, 1), (DateTime)row["begin_date"]);
                Assert.Equal((short)1, (short)row["status"]);
                Assert.Equal(1234.5m, (decimal)row["cost"]);
                Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])row["settings"]);
                Assert.True(row.IsNull("prev_status"));
                // GetActualDbVersion: the start check of the plug-in
                var version = Select(conn, null, "select top 1 veri from components where name = 'MediaPlannerComponent'  order by veri desc");
                Assert.True((int)version.Rows[0]["veri"] >= 220);
            }
        }

        [Fact]
        public void XmlPositionsBatch_InsertsAndGivesBackTheNewIds()
        {
            // The second position has an empty grid_block_id, which the batch returns as 0, and
            // is_bonus 1, which is stored as true.
            string xml = "<positions>" +
                "<position><mediaplans_id>1</mediaplans_id><users_id>1</users_id><date>2024-03-02 06:15:00</date><block_number>1</block_number><plan_number>1</plan_number><first>1</first><version>0</version><type>1</type><position>0</position><placementMethod>0</placementMethod><is_bonus>0</is_bonus><grid_block_id>1</grid_block_id></position>" +
                "<position><mediaplans_id>1</mediaplans_id><users_id>1</users_id><date>2024-03-03 07:15:00</date><block_number>2</block_number><plan_number>1</plan_number><first>0</first><version>0</version><type>1</type><position>1</position><placementMethod>0</placementMethod><is_bonus>1</is_bonus><grid_block_id></grid_block_id></position>" +
                "</positions>";
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // MediaPlanDBAccessor.BindArrayUpdate
                var tran = conn.BeginTransaction();
                // The SET options precede the batch exactly as the data layer sends them.
                // DATEFORMAT ymd makes the XML dates parse as year-month-day.
                var added = Select(conn, tran, @"SET NUMERIC_ROUNDABORT OFF
                          SET ANSI_NULLS, ANSI_PADDING, ANSI_WARNINGS, ARITHABORT, CONCAT_NULL_YIELDS_NULL, QUOTED_IDENTIFIER ON 
                          SET DATEFORMAT ymd " + Batch("MediaPlanDBAccessor.TableViewsAndQueryBuilding.cs", "GetMpPositionsInsertQuery"), "@_sXML", xml);
                tran.Commit();

                // The batch itself returns the inserted rows, so the new ids 1 and 2 and the
                // converted values are read from its result.
                Assert.Equal(new[] { 1, 2 }, new[] { (int)added.Rows[0]["id"], (int)added.Rows[1]["id"] });
                Assert.Equal(new DateTime(2024, 3, 3, 7, 15, 0), (DateTime)added.Rows[1]["date"]);
                Assert.Equal((short)2, (short)added.Rows[1]["block_number"]);
                Assert.Equal(0, (int)added.Rows[1]["grid_block_id"]);
                var stored = Select(conn, null, "SELECT is_bonus, first FROM mp_positions ORDER BY id");
                Assert.Equal(new[] { false, true }, new[] { (bool)stored.Rows[0]["is_bonus"], (bool)stored.Rows[1]["is_bonus"] });
            }
        }

        [Fact]
        public void CopyMediaPlanBatch_CopiesSpotsPositionsAndTheirScheduleAttributes()
        {
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                var tran = conn.BeginTransaction();
                int plan = InsertPlan(conn, tran, "Summer");
                // Seeds two spots and two positions, with versions 0 and 1, each with a
                // replacement row; the ids 1 and 2 assume empty tables.
                new SqlCommand("INSERT INTO mp_phonograms(ph_id, mediaplan_id, type, plan_number) VALUES (1, " + plan + ", 0, 1), (2, " + plan + ", 0, 2);" +
                    "INSERT INTO mp_positions(mediaplans_id, users_id, date, block_number, plan_number, version) VALUES (" + plan + ", 1, '2024-03-04 06:15:00.000', 1, 1, 0), (" + plan + ", 1, '2024-03-04 07:15:00.000', 1, 2, 1);" +
                    "INSERT INTO mp_position_replacement(position_id, schedules_id, placementMethod) VALUES (1, 1, 2), (2, 1, 2)", conn, tran).ExecuteNonQuery();

                // The copy batch is a format string whose single placeholder is filled with "1".
                var copy = new SqlCommand(string.Format(Batch("MediaPlanDBAccessor.CopyAndExtract.cs", "CopyMediaPlan("), "1"), conn, tran);
                copy.Parameters.AddWithValue("oldMpId", plan);
                copy.Parameters.AddWithValue("mpType", 0);
                copy.Parameters.AddWithValue("newMpName", "Summer copy");
                copy.Parameters.AddWithValue("cost", 10m);
                copy.Parameters.AddWithValue("releasedCost", 0m);
                copy.Parameters.AddWithValue("Version", 0);
                Assert.True(copy.ExecuteNonQuery() > 0);
                tran.Commit();

                // The copied plan gets the next identity, plan + 1, because the table started
                // empty.
                var spots = Select(conn, null, "SELECT plan_number FROM mp_phonograms WHERE mediaplan_id = @id ORDER BY plan_number", "@id", plan + 1);
                Assert.Equal(2, spots.Rows.Count);
                var positions = Select(conn, null, "SELECT p.id, p.date, r.schedules_id, r.placementMethod FROM mp_positions p JOIN mp_position_replacement r ON r.position_id = p.id WHERE p.mediaplans_id = @id", "@id", plan + 1);
                // Of the two seeded positions, only the version 0 one at 06:15 is copied, together
                // with its replacement row's placementMethod of 2.
                Assert.Equal(1, positions.Rows.Count);
                Assert.Equal(new DateTime(2024, 3, 4, 6, 15, 0), (DateTime)positions.Rows[0]["date"]);
                Assert.Equal(2, (int)positions.Rows[0]["placementMethod"]);
            }
        }

        [Fact]
        public void FailingStatement_RaisesSqlExceptionAndTheTransactionRollsBack()
        {
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                var tran = conn.BeginTransaction();
                InsertPlan(conn, tran, "Autumn");
                // Number 208 is SQL Server's invalid object name error, raised as a SqlException.
                var e = Assert.Throws<SqlException>(() => new SqlCommand("select *from mp_no_such_table", conn, tran).ExecuteNonQuery());
                Assert.Equal(208, e.Number);
                tran.Rollback();

                // Rolling back undoes the insert made before the failing statement, so the table
                // reads empty.
                Assert.Equal(0, Select(conn, null, "SELECT * FROM mp_mediaplans").Rows.Count);
            }
        }
    }
}
