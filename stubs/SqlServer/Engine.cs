// SQL Server stand-in: runs a T-SQL batch, parsed with Microsoft.SqlServer.TransactSql.ScriptDom,
// on SQLite (Mono.Data.Sqlite). Variables, control flow and cursors run here; each query or data
// statement is rendered for SQLite (Render.cs) with the variables bound as parameters. Table
// variables, #temp tables and the rows of xml .nodes() are SQLite temporary tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    class Var
    {
        public SqlType Type;
        public object Value;
    }

    class Cursor
    {
        public SelectStatement Select;
        public List<object[]> Rows;
        public int Position;
    }

    class Result
    {
        public string[] Names;
        public SqlType[] Types;
        public List<object[]> Rows = new List<object[]>();
    }

    class NullSink : IResultSink
    {
        public void ResultSet(string[] names, SqlType[] types, List<object[]> rows) { }
        public void RowCount(int curCmd, long count) { }
    }

    partial class Engine : IDisposable
    {
        readonly SqliteConnection db;
        readonly IResultSink sink;
        readonly Dictionary<string, Cursor> cursors = new Dictionary<string, Cursor>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, Var> vars;
        readonly List<string> batchTables = new List<string>();
        static readonly bool trace = Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_TRACE") == "1";
        int tranCount, fetchStatus = -1, tempCounter;
        long rowCount;

        public Engine(string dbPath, IResultSink sink)
        {
            Conv.RegisterFunctions();
            this.sink = sink ?? new NullSink();
            db = new SqliteConnection("Data Source=" + dbPath + ";Version=3");
            db.Open();
            Sqlite("PRAGMA busy_timeout=30000");
            Sqlite("CREATE TABLE IF NOT EXISTS _identity_types (tbl text COLLATE NOCASE, col text COLLATE NOCASE, type text)");
            using (var r = new SqliteCommand("SELECT tbl, col, type FROM _identity_types", db).ExecuteReader())
                while (r.Read()) identityTypes[r.GetString(0) + "." + r.GetString(1)] = SqlType.Of(r.GetString(2));
        }

        /// <summary>Identity columns of another type than int: SQLite's are INTEGER, their SQL Server type is kept here.</summary>
        readonly Dictionary<string, SqlType> identityTypes = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);

        public void Dispose()
        {
            if (tranCount > 0) Sqlite("ROLLBACK");
            db.Dispose();
        }

        public void Reset()
        {
            Rollback();
            cursors.Clear();
            var temp = new List<string>();
            using (var r = new SqliteCommand("SELECT name FROM sqlite_temp_master WHERE type = 'table'", db).ExecuteReader())
                while (r.Read()) temp.Add(r.GetString(0));
            foreach (var t in temp) Sqlite("DROP TABLE temp." + Q(t));
        }

        public void Begin() { if (tranCount++ == 0) Sqlite("BEGIN IMMEDIATE"); }
        /// <summary>
        /// A COMMIT with no open transaction does nothing here, where SQL Server raises an error; a
        /// nested COMMIT only lowers the count, as in SQL Server.
        /// </summary>
        public void Commit() { if (tranCount > 0 && --tranCount == 0) Sqlite("COMMIT"); }
        /// <summary>
        /// A ROLLBACK with no open transaction is ignored here, while SQL Server raises an error.
        /// </summary>
        public void Rollback() { if (tranCount > 0) { tranCount = 0; Sqlite("ROLLBACK"); } }

        /// <summary>Runs a batch; the parameters of an RPC call are its first variables.</summary>
        public void Execute(string sql, List<Param> parameters)
        {
            vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
            args.Clear();
            foreach (var p in parameters)
                vars[p.Name] = new Var { Type = p.Type, Value = Conv.To(p.Value, p.Type) };
            IList<ParseError> errors;
            // The parser starts with QUOTED_IDENTIFIER off, so "name" is read as a string literal,
            // while SQL Server clients usually run with it on and read it as an identifier.
            var script = (TSqlScript)new TSql160Parser(false).Parse(new StringReader(sql), out errors);
            if (errors.Count > 0)
                throw new SqlError(102, errors[0].Message + " (line " + errors[0].Line + ")");
            try
            {
                // Variables carry over from one batch to the next here, and a RETURN, caught
                // below, ends the whole script. In SQL Server a variable lives in one batch, and
                // RETURN leaves only its own batch.
                foreach (var batch in script.Batches)
                    foreach (var s in batch.Statements)
                        Run(s);
            }
            catch (Return) { }
            catch (SqliteException e)
            {
                string m = e.Message.Replace("\r", " ").Replace("\n", " ");
                int i = m.IndexOf("no such table: ", StringComparison.Ordinal);
                if (i >= 0) throw new SqlError(208, "Invalid object name '" + m.Substring(i + 15).Trim() + "'.");
                i = m.IndexOf("no such column: ", StringComparison.Ordinal);
                if (i >= 0) throw new SqlError(207, "Invalid column name '" + m.Substring(i + 16).Trim() + "'.");
                // Errors other than a missing table or column keep SQLite's message under number
                // 50000. A key or NOT NULL violation therefore does not carry SQL Server's own
                // error number.
                throw new SqlError(50000, m);
            }
            finally
            {
                foreach (var t in batchTables) Sqlite("DROP TABLE IF EXISTS temp." + Q(t));
                batchTables.Clear();
            }
        }

        class Return : Exception { }

        void Run(TSqlStatement s)
        {
            switch (s)
            {
                case SelectStatement sel: RunSelect(sel); break;
                case InsertStatement ins: RunInsert(ins); break;
                case UpdateStatement upd: Output(RenderUpdate(upd.UpdateSpecification, upd.WithCtesAndXmlNamespaces), upd.UpdateSpecification, "INSERTED", 0xC5); break;
                case DeleteStatement del: Output(RenderDelete(del.DeleteSpecification, del.WithCtesAndXmlNamespaces), del.DeleteSpecification, "DELETED", 0xC4); break;
                case DeclareVariableStatement dv:
                    foreach (var d in dv.Declarations)
                    {
                        var t = TypeOf(d.DataType);
                        // Declaring a variable that already exists, as a parameter or earlier in
                        // the script, is allowed here and keeps its value unless the declaration
                        // sets one. SQL Server rejects a second declaration of a name in the same
                        // batch.
                        if (!vars.ContainsKey(d.VariableName.Value) || d.Value != null)
                            vars[d.VariableName.Value] = new Var { Type = t, Value = d.Value == null ? null : Eval(d.Value, t) };
                    }
                    break;
                case DeclareTableVariableStatement dt:
                    {
                        string name = dt.Body.VariableName.Value;
                        Sqlite("DROP TABLE IF EXISTS temp." + Q(name));
                        Sqlite(RenderCreateTable(name, dt.Body.Definition, true));
                        batchTables.Add(name);
                        break;
                    }
                case SetVariableStatement sv:
                    {
                        var v = Variable(sv.Variable.Name);
                        object value = Eval(sv.Expression, v.Type);
                        if (sv.AssignmentKind == AssignmentKind.AddEquals) value = Eval(new BinaryExpression { FirstExpression = sv.Variable, SecondExpression = sv.Expression, BinaryExpressionType = BinaryExpressionType.Add }, v.Type);
                        v.Value = value;
                        break;
                    }
                case IfStatement ifs:
                    if (Test(ifs.Predicate)) Run(ifs.ThenStatement);
                    else if (ifs.ElseStatement != null) Run(ifs.ElseStatement);
                    break;
                case WhileStatement ws:
                    while (Test(ws.Predicate)) Run(ws.Statement);
                    break;
                case BeginEndBlockStatement be:
                    foreach (var x in be.StatementList.Statements) Run(x);
                    break;
                case DeclareCursorStatement dc:
                    cursors[dc.Name.Value] = new Cursor { Select = dc.CursorDefinition.Select };
                    break;
                case OpenCursorStatement oc:
                    {
                        var c = CursorOf(oc.Cursor);
                        // OPEN reads all rows at once, so later changes to the tables don't show
                        // in the fetches. Opening a cursor that is already open just reads it
                        // again, where SQL Server raises an error.
                        c.Rows = Query(c.Select).Rows;
                        c.Position = 0;
                        break;
                    }
                case FetchCursorStatement fc:
                    {
                        var c = CursorOf(fc.Cursor);
                        if (c.Rows == null) throw new SqlError(16917, "Cursor is not open.");
                        if (c.Position < c.Rows.Count)
                        {
                            var row = c.Rows[c.Position++];
                            // Only as many columns as there are INTO variables are assigned. SQL
                            // Server requires the two counts to match and raises an error
                            // otherwise.
                            for (int i = 0; i < fc.IntoVariables.Count; i++)
                            {
                                var v = Variable(fc.IntoVariables[i].Name);
                                v.Value = Conv.To(row[i], v.Type);
                            }
                            fetchStatus = 0;
                        }
                        else fetchStatus = -1;
                        break;
                    }
                // Closing a cursor that is not open passes silently here; SQL Server raises an
                // error.
                case CloseCursorStatement cc: CursorOf(cc.Cursor).Rows = null; break;
                case DeallocateCursorStatement dc2: cursors.Remove(dc2.Cursor.Name.Value); break;
                case CreateTableStatement ct:
                    {
                        string name = ct.SchemaObjectName.BaseIdentifier.Value;
                        Sqlite(RenderCreateTable(name, ct.Definition, name.StartsWith("#")));
                        foreach (var c in ct.Definition.ColumnDefinitions)
                        {
                            var t = TypeOf(c.DataType);
                            if (c.IdentityOptions == null || t.Name == "int") continue;
                            Sqlite("INSERT INTO _identity_types VALUES (@p0, @p1, @p2)", new List<object> { name, c.ColumnIdentifier.Value, t.Name });
                            identityTypes[name + "." + c.ColumnIdentifier.Value] = t;
                        }
                        break;
                    }
                case DropTableStatement dt2:
                    foreach (var o in dt2.Objects)
                        Sqlite("DROP TABLE " + (dt2.IsIfExists ? "IF EXISTS " : "") + (o.BaseIdentifier.Value.StartsWith("#") ? "temp." : "") + Q(o.BaseIdentifier.Value));
                    break;
                case BeginTransactionStatement _: Begin(); break;
                case CommitTransactionStatement _: Commit(); break;
                case RollbackTransactionStatement _: Rollback(); break;
                case ReturnStatement _: throw new Return();
                case PredicateSetStatement _: case SetOnOffStatement _: case SetCommandStatement _:
                case SetTransactionIsolationLevelStatement _: case PrintStatement _:
                    break; // session options: SQLite has no counterpart, the stand-in keeps SQL Server's defaults
                default:
                    throw new SqlError(40000, "The SQL Server stand-in does not run " + s.GetType().Name + ".");
            }
        }

        Cursor CursorOf(CursorId id)
        {
            Cursor c;
            if (!cursors.TryGetValue(id.Name.Value, out c)) throw new SqlError(16916, "A cursor with the name '" + id.Name.Value + "' does not exist.");
            return c;
        }

        Var Variable(string name)
        {
            Var v;
            if (!vars.TryGetValue(name, out v)) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
            return v;
        }

        void RunSelect(SelectStatement sel)
        {
            var spec = sel.QueryExpression as QuerySpecification;
            if (spec != null && spec.SelectElements.Count > 0 && spec.SelectElements.All(e => e is SelectSetVariable))
            {
                var result = Query(sel);
                if (result.Rows.Count > 0)
                {
                    var last = result.Rows[result.Rows.Count - 1];
                    for (int i = 0; i < spec.SelectElements.Count; i++)
                    {
                        var v = Variable(((SelectSetVariable)spec.SelectElements[i]).Variable.Name);
                        v.Value = Conv.To(last[i], v.Type);
                    }
                }
                rowCount = result.Rows.Count;
                return;
            }
            var res = Query(sel);
            rowCount = res.Rows.Count;
            if (sel.Into != null)
            {
                string name = sel.Into.BaseIdentifier.Value;
                bool temp = name.StartsWith("#");
                var cols = res.Names.Select((n, i) => Q(n) + " " + Decl(res.Types[i]));
                Sqlite("CREATE " + (temp ? "TEMP " : "") + "TABLE " + Q(name) + " (" + string.Join(", ", cols) + ")");
                InsertRows(name, res);
                sink.RowCount(0xC3, res.Rows.Count);
                return;
            }
            sink.ResultSet(res.Names, res.Types, res.Rows);
        }

        void InsertRows(string table, Result res)
        {
            foreach (var row in res.Rows)
            {
                var args = new List<object>();
                var marks = row.Select(v => { args.Add(v); return "@p" + (args.Count - 1); });
                Sqlite("INSERT INTO " + Q(table) + " VALUES (" + string.Join(", ", marks) + ")", args);
            }
        }

        void RunInsert(InsertStatement ins)
        {
            Output(RenderInsert(ins.InsertSpecification, ins.WithCtesAndXmlNamespaces), ins.InsertSpecification, "INSERTED", 0xC3);
        }

        /// <summary>Runs a data statement; its OUTPUT columns (of the rows as SQLite's RETURNING gives them) go to the client or INTO a table.</summary>
        void Output(string sql, DataModificationSpecification spec, string rows, int curCmd)
        {
            var output = spec.OutputIntoClause != null ? spec.OutputIntoClause.SelectColumns : spec.OutputClause?.SelectColumns;
            if (output == null)
            {
                Modify(sql, curCmd);
                return;
            }
            var columns = output.Select(e => (ColumnReferenceExpression)((SelectScalarExpression)e).Expression).ToList();
            if (columns.Any(c => c.MultiPartIdentifier.Identifiers.Count != 2 || !c.MultiPartIdentifier.Identifiers[0].Value.Equals(rows, StringComparison.OrdinalIgnoreCase)))
                throw new SqlError(40000, "The SQL Server stand-in outputs only " + rows + " columns here.");
            sql += " RETURNING " + string.Join(", ", columns.Select(c => Q(LastName(c))));
            var res = Read(sql, null, output.Select(e => ((SelectScalarExpression)e).ColumnName?.Value ?? LastName(((SelectScalarExpression)e).Expression)).ToList());
            rowCount = res.Rows.Count;
            if (spec.OutputIntoClause != null)
            {
                var into = spec.OutputIntoClause;
                string target = TableName(into.IntoTable);
                foreach (var row in res.Rows)
                {
                    var args = new List<object>();
                    var marks = row.Select(v => { args.Add(v); return "@p" + (args.Count - 1); });
                    string cols = into.IntoTableColumns.Count > 0 ? " (" + string.Join(", ", into.IntoTableColumns.Select(c => Q(LastName(c)))) + ")" : "";
                    Sqlite("INSERT INTO " + Q(target) + cols + " VALUES (" + string.Join(", ", marks) + ")", args);
                }
            }
            else sink.ResultSet(res.Names, res.Types, res.Rows);
            sink.RowCount(curCmd, res.Rows.Count);
        }

        void Modify(string sql, int curCmd)
        {
            using (var cmd = Command(sql))
                rowCount = cmd.ExecuteNonQuery();
            sink.RowCount(curCmd, rowCount);
        }

        bool Test(BooleanExpression b)
        {
            return Convert.ToInt64(Scalar("SELECT CASE WHEN " + Bool(b) + " THEN 1 ELSE 0 END")) == 1;
        }

        object Eval(ScalarExpression e, SqlType t)
        {
            SqlType et;
            string sql = "SELECT " + Expr(e, out et);
            return Conv.To(Scalar(sql), t ?? et);
        }

        object Scalar(string sql)
        {
            using (var cmd = Command(sql))
            {
                var v = cmd.ExecuteScalar();
                return v is DBNull ? null : v;
            }
        }

        Result Query(SelectStatement sel)
        {
            List<SqlType> types;
            List<string> names;
            string sql = RenderSelect(sel, out types, out names);
            return Read(sql, types, names);
        }

        /// <summary>Reads a query's rows; each column's SQL Server type is the one the query declares
        /// (CAST, a variable, a function), else the table column's declared type, else the values' kind.</summary>
        Result Read(string sql, List<SqlType> types, List<string> names)
        {
            var res = new Result();
            using (var cmd = Command(sql))
            using (var r = cmd.ExecuteReader())
            {
                int n = r.FieldCount;
                res.Names = new string[n];
                res.Types = new SqlType[n];
                for (int i = 0; i < n; i++)
                {
                    res.Names[i] = names != null && names.Count == n && names[i] != null ? names[i] : r.GetName(i);
                    res.Types[i] = types != null && types.Count == n && types[i] != null ? types[i] : SqlType.Of(r.GetDataTypeName(i));
                }
                if (identityTypes.Count > 0 && Enumerable.Range(0, n).Any(i => r.GetDataTypeName(i) == "INTEGER"))
                    foreach (System.Data.DataRow col in r.GetSchemaTable().Rows)
                    {
                        SqlType t;
                        int i = (int)col["ColumnOrdinal"];
                        if (r.GetDataTypeName(i) == "INTEGER" && identityTypes.TryGetValue(col["BaseTableName"] + "." + col["BaseColumnName"], out t)) res.Types[i] = t;
                    }
                while (r.Read())
                {
                    var row = new object[n];
                    for (int i = 0; i < n; i++)
                    {
                        object v;
                        try { v = r.GetValue(i); }
                        catch (FormatException) { v = r.GetString(i); }
                        if (v is byte[] b && res.Types[i] != null && res.Types[i].Name != "varbinary") v = System.Text.Encoding.UTF8.GetString(b);
                        row[i] = v is DBNull ? null : v;
                    }
                    res.Rows.Add(row);
                }
            }
            for (int i = 0; i < res.Names.Length; i++)
            {
                if (res.Types[i] != null) continue;
                var first = res.Rows.Select(row => row[i]).FirstOrDefault(v => v != null);
                // A text in the stored date format is a datetime (MIN/MAX of a datetime column).
                bool date = first is string s && s.Length == Conv.DateFormat.Length && DateTime.TryParseExact(s, Conv.DateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime _);
                res.Types[i] = SqlType.Of(first is long ? "int" : first is double ? "float" : first is byte[] ? "varbinary" : date ? "datetime" : "nvarchar");
            }
            foreach (var row in res.Rows)
                for (int i = 0; i < row.Length; i++) row[i] = Conv.To(row[i], res.Types[i]);
            return res;
        }

        /// <summary>The declared type of a column named with its table (table.column), else null.</summary>
        SqlType DeclaredType(ColumnReferenceExpression c)
        {
            var ids = c?.MultiPartIdentifier?.Identifiers;
            if (ids == null || ids.Count < 2) return null;
            using (var cmd = new SqliteCommand("SELECT type FROM pragma_table_info(@t) WHERE name = @c COLLATE NOCASE", db))
            {
                cmd.Parameters.AddWithValue("@t", ids[ids.Count - 2].Value);
                cmd.Parameters.AddWithValue("@c", ids[ids.Count - 1].Value);
                return SqlType.Of(cmd.ExecuteScalar() as string);
            }
        }

        void Sqlite(string sql, List<object> args = null)
        {
            using (var cmd = new SqliteCommand(sql, db))
            {
                if (args != null)
                    for (int i = 0; i < args.Count; i++) cmd.Parameters.AddWithValue("@p" + i, Conv.Store(args[i]));
                cmd.ExecuteNonQuery();
            }
        }

        SqliteCommand Command(string sql)
        {
            if (trace) Console.Error.WriteLine(sql);
            var cmd = new SqliteCommand(sql, db);
            for (int i = 0; i < args.Count; i++) cmd.Parameters.AddWithValue("@p" + i, Conv.Store(args[i]));
            args.Clear();
            return cmd;
        }

        /// <summary>Applies a schema script to the database.</summary>
        public void Apply(string script)
        {
            Execute(script, new List<Param>());
        }
    }
}
