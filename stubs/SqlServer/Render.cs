// SQL Server stand-in: renders the T-SQL of a parsed statement as SQLite SQL. Variables become bound
// parameters; T-SQL functions map to SQLite's or to the tsql() function of Types.cs; UPDATE/DELETE
// ... FROM ... JOIN are rewritten over the target's rowid; OUTPUT INSERTED/DELETED becomes RETURNING.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    partial class Engine
    {
        readonly List<object> args = new List<object>();

        static string Q(string name) { return "\"" + name.Replace("\"", "\"\"") + "\""; }

        string Bind(object value)
        {
            args.Add(value);
            return "@p" + (args.Count - 1);
        }

        static string LastName(ScalarExpression e)
        {
            var c = e as ColumnReferenceExpression;
            return c != null && c.MultiPartIdentifier != null ? c.MultiPartIdentifier.Identifiers.Last().Value : null;
        }

        static SqlType TypeOf(DataTypeReference t)
        {
            return t is XmlDataTypeReference ? SqlType.Of("xml") : SqlType.Of(TypeText(t));
        }

        static string TypeText(DataTypeReference t)
        {
            string name = t.Name.BaseIdentifier.Value;
            var p = (t as ParameterizedDataTypeReference)?.Parameters;
            return p != null && p.Count > 0 ? name + "(" + string.Join(",", p.Select(l => l is MaxLiteral ? "2147483647" : l.Value)) + ")" : name;
        }

        static string Decl(SqlType t)
        {
            switch (t.Name)
            {
                case "decimal": return "decimal(38," + t.Scale + ")";
                case "nvarchar": case "uniqueidentifier": return t.Name + " COLLATE NOCASE";
                default: return t.Name;
            }
        }

        string RenderCreateTable(string name, TableDefinition def, bool temp)
        {
            var cols = new List<string>();
            foreach (var c in def.ColumnDefinitions)
            {
                string col = Q(c.ColumnIdentifier.Value) + " ";
                if (c.IdentityOptions != null)
                    col += "INTEGER PRIMARY KEY AUTOINCREMENT";
                else
                {
                    var t = TypeOf(c.DataType);
                    col += TypeText(c.DataType) + (t != null && t.IsText ? " COLLATE NOCASE" : "");
                    foreach (var k in c.Constraints)
                    {
                        if (k is NullableConstraintDefinition n && !n.Nullable) col += " NOT NULL";
                        if (k is UniqueConstraintDefinition u) col += u.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE";
                    }
                }
                if (c.DefaultConstraint != null)
                {
                    SqlType dt;
                    string e = Expr(c.DefaultConstraint.Expression, out dt);
                    if (args.Count > 0) throw new SqlError(40000, "A default value takes no variables.");
                    col += " DEFAULT (" + e + ")";
                }
                cols.Add(col);
            }
            // Table-level PRIMARY KEY and UNIQUE constraints are all left out whenever any column
            // is an identity, while SQL Server keeps them.
            foreach (var k in def.TableConstraints.OfType<UniqueConstraintDefinition>())
                if (!def.ColumnDefinitions.Any(c => c.IdentityOptions != null))
                    cols.Add((k.IsPrimaryKey ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(", ", k.Columns.Select(c => Q(LastName(c.Column)))) + ")");
            return "CREATE " + (temp ? "TEMP " : "") + "TABLE " + Q(name) + " (" + string.Join(", ", cols) + ")";
        }

        string Ctes(WithCtesAndXmlNamespaces with)
        {
            if (with == null || with.CommonTableExpressions.Count == 0) return "";
            return "WITH " + string.Join(", ", with.CommonTableExpressions.Select(c =>
                Q(c.ExpressionName.Value) + (c.Columns.Count > 0 ? " (" + string.Join(", ", c.Columns.Select(i => Q(i.Value))) + ")" : "") +
                " AS (" + Query(c.QueryExpression) + ")")) + " ";
        }

        string RenderSelect(SelectStatement sel, out List<SqlType> types, out List<string> names)
        {
            return Ctes(sel.WithCtesAndXmlNamespaces) + Query(sel.QueryExpression, out types, out names);
        }

        string Query(QueryExpression q)
        {
            List<SqlType> t;
            List<string> n;
            return Query(q, out t, out n);
        }

        string Query(QueryExpression q, out List<SqlType> types, out List<string> names)
        {
            string sql;
            string limit = "";
            switch (q)
            {
                case QueryParenthesisExpression p:
                    return Query(p.QueryExpression, out types, out names);
                case BinaryQueryExpression b:
                    {
                        List<SqlType> t2;
                        List<string> n2;
                        string op = b.BinaryQueryExpressionType == BinaryQueryExpressionType.Union ? "UNION" : b.BinaryQueryExpressionType == BinaryQueryExpressionType.Except ? "EXCEPT" : "INTERSECT";
                        sql = Query(b.FirstQueryExpression, out types, out names) + " " + op + (b.All ? " ALL " : " ") + Query(b.SecondQueryExpression, out t2, out n2);
                        break;
                    }
                case QuerySpecification s:
                    {
                        types = new List<SqlType>();
                        names = new List<string>();
                        var cols = new List<string>();
                        foreach (var e in s.SelectElements)
                        {
                            switch (e)
                            {
                                case SelectStarExpression star:
                                    cols.Add(star.Qualifier != null ? Q(star.Qualifier.Identifiers.Last().Value) + ".*" : "*");
                                    types = null;
                                    names = null;
                                    break;
                                case SelectScalarExpression se:
                                    {
                                        SqlType t;
                                        string x = Expr(se.Expression, out t);
                                        string alias = se.ColumnName?.Value;
                                        cols.Add(alias != null ? x + " AS " + Q(alias) : x);
                                        types?.Add(t);
                                        names?.Add(alias ?? LastName(se.Expression) ?? "");
                                        break;
                                    }
                                case SelectSetVariable sv:
                                    {
                                        SqlType t;
                                        cols.Add(Expr(sv.Expression, out t));
                                        types?.Add(t);
                                        names?.Add("");
                                        break;
                                    }
                            }
                        }
                        sql = "SELECT " + (s.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + string.Join(", ", cols);
                        if (s.FromClause != null) sql += " FROM " + string.Join(", ", s.FromClause.TableReferences.Select(Table));
                        if (s.WhereClause != null) sql += " WHERE " + Bool(s.WhereClause.SearchCondition);
                        if (s.GroupByClause != null)
                            sql += " GROUP BY " + string.Join(", ", s.GroupByClause.GroupingSpecifications.Select(g => Expr(((ExpressionGroupingSpecification)g).Expression)));
                        if (s.HavingClause != null) sql += " HAVING " + Bool(s.HavingClause.SearchCondition);
                        // Only the TOP expression is used, so TOP (n) PERCENT takes n rows and
                        // WITH TIES adds no tied rows, unlike SQL Server. LIMIT is appended after
                        // any ORDER BY below.
                        if (s.TopRowFilter != null) limit = " LIMIT " + Expr(s.TopRowFilter.Expression);
                        break;
                    }
                default:
                    throw new SqlError(40000, "The SQL Server stand-in does not run " + q.GetType().Name + ".");
            }
            if (q.OrderByClause != null)
                sql += " ORDER BY " + string.Join(", ", q.OrderByClause.OrderByElements.Select(o => Expr(o.Expression) + (o.SortOrder == SortOrder.Descending ? " DESC" : "")));
            return sql + limit;
        }

        string TableName(TableReference t)
        {
            switch (t)
            {
                case NamedTableReference n: return n.SchemaObject.BaseIdentifier.Value;
                case VariableTableReference v: return v.Variable.Name;
                default: throw new SqlError(40000, "The SQL Server stand-in cannot write into " + t.GetType().Name + ".");
            }
        }

        string Table(TableReference t)
        {
            switch (t)
            {
                case NamedTableReference n:
                    // Only the base name is used: a schema or database prefix is dropped. So dbo.T
                    // and s.T both name one SQLite table, which SQL Server keeps apart; TableName
                    // above does the same for write targets.
                    return Q(n.SchemaObject.BaseIdentifier.Value) + (n.Alias != null ? " AS " + Q(n.Alias.Value) : "");
                case VariableTableReference v:
                    return Q(v.Variable.Name) + (v.Alias != null ? " AS " + Q(v.Alias.Value) : "");
                case QualifiedJoin j:
                    {
                        string kind = j.QualifiedJoinType == QualifiedJoinType.LeftOuter ? "LEFT JOIN" : j.QualifiedJoinType == QualifiedJoinType.RightOuter ? "RIGHT JOIN" : j.QualifiedJoinType == QualifiedJoinType.FullOuter ? "FULL JOIN" : "JOIN";
                        return Table(j.FirstTableReference) + " " + kind + " " + Table(j.SecondTableReference) + " ON " + Bool(j.SearchCondition);
                    }
                case UnqualifiedJoin u when u.UnqualifiedJoinType == UnqualifiedJoinType.CrossJoin:
                    return Table(u.FirstTableReference) + " CROSS JOIN " + Table(u.SecondTableReference);
                case JoinParenthesisTableReference p:
                    return "(" + Table(p.Join) + ")";
                case QueryDerivedTable d:
                    return "(" + Query(d.QueryExpression) + ") AS " + Q(d.Alias.Value);
                case VariableMethodCallTableReference m when m.MethodName.Value.Equals("nodes", StringComparison.OrdinalIgnoreCase):
                    return Nodes(m);
                default:
                    throw new SqlError(40000, "The SQL Server stand-in does not run " + t.GetType().Name + ".");
            }
        }

        /// <summary>xml.nodes(path) AS alias(column): the selected nodes, one row each, in a temporary table.</summary>
        string Nodes(VariableMethodCallTableReference m)
        {
            string xml = (string)Variable(m.Variable.Name).Value;
            string table = "_nodes" + ++tempCounter;
            string col = m.Columns.Count > 0 ? m.Columns[0].Value : "c";
            Sqlite("CREATE TEMP TABLE " + Q(table) + " (" + Q(col) + " xml)");
            batchTables.Add(table);
            if (!string.IsNullOrEmpty(xml))
            {
                var doc = new XmlDocument();
                try { doc.LoadXml(xml); }
                catch (XmlException e) { throw new SqlError(9436, "XML parsing: " + e.Message); }
                // The path is evaluated by XmlDocument.SelectNodes as XPath 1.0, not as SQL
                // Server's XQuery. Only paths that both languages read alike, such as /root/item,
                // select the same nodes.
                foreach (XmlNode node in doc.SelectNodes(((StringLiteral)m.Parameters[0]).Value))
                    Sqlite("INSERT INTO " + Q(table) + " VALUES (@p0)", new List<object> { node.OuterXml });
            }
            return Q(table) + " AS " + Q(m.Alias.Value);
        }

        string Expr(ScalarExpression e)
        {
            SqlType t;
            return Expr(e, out t);
        }

        string Expr(ScalarExpression e, out SqlType type)
        {
            type = null;
            switch (e)
            {
                case IntegerLiteral i: type = SqlType.Of("int"); return i.Value;
                case NumericLiteral n: type = SqlType.Of("decimal(38," + (n.Value.Contains(".") ? n.Value.Length - n.Value.IndexOf('.') - 1 : 0) + ")"); return n.Value;
                case MoneyLiteral m: type = SqlType.Of("money"); return m.Value.TrimStart('$');
                case StringLiteral s: type = SqlType.Of("nvarchar"); return "'" + s.Value.Replace("'", "''") + "'";
                case NullLiteral _: return "NULL";
                case BinaryLiteral b: type = SqlType.Of("varbinary"); return "X'" + b.Value.Substring(2) + "'";
                case VariableReference v:
                    {
                        var var = Variable(v.Name);
                        type = var.Type;
                        return Bind(var.Value);
                    }
                case GlobalVariableExpression g:
                    type = SqlType.Of("int");
                    switch (g.Name.ToUpperInvariant())
                    {
                        case "@@FETCH_STATUS": return Bind(fetchStatus);
                        case "@@ROWCOUNT": return Bind(rowCount);
                        case "@@TRANCOUNT": return Bind(tranCount);
                        // last_insert_rowid changes on any insert into a rowid table, even one
                        // without an identity column. SQL Server's @@IDENTITY changes only when an
                        // identity value is generated.
                        case "@@IDENTITY": type = SqlType.Of("decimal"); return "last_insert_rowid()";
                        // @@ERROR always gives 0 here, because any failure stops the run with an
                        // exception. SQL Server's gives the error number of the last statement.
                        case "@@ERROR": return "0";
                        default: throw new SqlError(40000, "The SQL Server stand-in has no " + g.Name + ".");
                    }
                case ColumnReferenceExpression c:
                    if (c.ColumnType == ColumnType.Wildcard) return "*";
                    {
                        var parts = c.MultiPartIdentifier.Identifiers.Select(i => i.Value).ToList();
                        // A name of three or four parts keeps only its last two, so db.dbo.T.col
                        // becomes "T"."col"; the database and schema parts are never checked, as
                        // SQL Server would check them.
                        if (parts.Count > 2) parts = parts.Skip(parts.Count - 2).ToList();
                        return string.Join(".", parts.Select(Q));
                    }
                case ParenthesisExpression p: return "(" + Expr(p.Expression, out type) + ")";
                case UnaryExpression u:
                    return (u.UnaryExpressionType == UnaryExpressionType.Negative ? "-" : u.UnaryExpressionType == UnaryExpressionType.BitwiseNot ? "~" : "+") + Expr(u.Expression, out type);
                case BinaryExpression b: return Binary(b, out type);
                case ScalarSubquery sq:
                    {
                        List<SqlType> ts;
                        List<string> ns;
                        string sql = "(" + Query(sq.QueryExpression, out ts, out ns) + ")";
                        type = ts != null && ts.Count > 0 ? ts[0] : null;
                        return sql;
                    }
                case SearchedCaseExpression sc:
                    return Case("CASE", sc.WhenClauses, w => Bool(((SearchedWhenClause)w).WhenExpression), sc.ElseExpression, out type);
                case SimpleCaseExpression sc2:
                    return Case("CASE " + Expr(sc2.InputExpression), sc2.WhenClauses, w => Expr(((SimpleWhenClause)w).WhenExpression), sc2.ElseExpression, out type);
                case CoalesceExpression co:
                    {
                        var parts = new List<string>();
                        foreach (var x in co.Expressions) { SqlType t; parts.Add(Expr(x, out t)); type = type ?? t; }
                        return "coalesce(" + string.Join(", ", parts) + ")";
                    }
                case NullIfExpression ni:
                    return "nullif(" + Expr(ni.FirstExpression, out type) + ", " + Expr(ni.SecondExpression) + ")";
                case CastCall cast:
                    type = TypeOf(cast.DataType);
                    return "tsql('cast', " + Expr(cast.Parameter) + ", '" + TypeText(cast.DataType) + "')";
                case ConvertCall conv:
                    type = TypeOf(conv.DataType);
                    return "tsql('cast', " + Expr(conv.Parameter) + ", '" + TypeText(conv.DataType) + "')";
                case ParameterlessCall pc when pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp:
                    type = SqlType.Of("datetime");
                    return Now;
                case FunctionCall f: return Function(f, out type);
                default:
                    throw new SqlError(40000, "The SQL Server stand-in does not run " + e.GetType().Name + ".");
            }
        }

        string Case<T>(string sql, IList<T> whens, Func<T, string> when, ScalarExpression otherwise, out SqlType type) where T : WhenClause
        {
            type = null;
            SqlType t;
            foreach (var w in whens)
            {
                sql += " WHEN " + when(w) + " THEN " + Expr(w.ThenExpression, out t);
                type = type ?? t;
            }
            if (otherwise != null) { sql += " ELSE " + Expr(otherwise, out t); type = type ?? t; }
            return sql + " END";
        }

        const string Now = "strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')";

        string Binary(BinaryExpression b, out SqlType type)
        {
            SqlType t1, t2;
            string a = Expr(b.FirstExpression, out t1), c = Expr(b.SecondExpression, out t2);
            bool d1 = t1?.Name == "datetime", d2 = t2?.Name == "datetime";
            switch (b.BinaryExpressionType)
            {
                case BinaryExpressionType.Add:
                    // Whenever either side is text, + becomes concatenation. So '1' + 2 gives '12'
                    // here, while SQL Server converts the text to int and gives 3.
                    if ((t1 != null && t1.IsText) || (t2 != null && t2.IsText)) { type = SqlType.Of("nvarchar"); return a + " || " + c; }
                    if (d1 || d2) { type = SqlType.Of("datetime"); return d1 ? "tsql('dateadd', 'day', " + c + ", " + a + ")" : "tsql('dateadd', 'day', " + a + ", " + c + ")"; }
                    break;
                case BinaryExpressionType.Subtract:
                    // A column's type is not known here: datesub tells a date from a number of days by its value.
                    if (d1 && (d2 || t2 == null)) { type = t1; return "tsql('datesub', " + a + ", " + c + ")"; }
                    if (d1) { type = t1; return "tsql('dateadd', 'day', -(" + c + "), " + a + ")"; }
                    break;
            }
            type = t1 == null ? t2 : t2 == null ? t1 : t1.Name == "float" || t2.Name == "float" ? SqlType.Of("float") : t1.Name == "decimal" ? t1 : t2.Name == "decimal" ? t2 : t1;
            string op;
            switch (b.BinaryExpressionType)
            {
                case BinaryExpressionType.Add: op = "+"; break;
                case BinaryExpressionType.Subtract: op = "-"; break;
                case BinaryExpressionType.Multiply: op = "*"; break;
                // SQLite gives NULL for a division or modulo by zero, where SQL Server raises a
                // divide-by-zero error.
                case BinaryExpressionType.Divide: op = "/"; break;
                case BinaryExpressionType.Modulo: op = "%"; break;
                case BinaryExpressionType.BitwiseAnd: op = "&"; break;
                case BinaryExpressionType.BitwiseOr: op = "|"; break;
                default: throw new SqlError(40000, "The SQL Server stand-in does not run the operator " + b.BinaryExpressionType + ".");
            }
            return a + " " + op + " " + c;
        }

        string Function(FunctionCall f, out SqlType type)
        {
            type = null;
            string name = f.FunctionName.Value.ToUpperInvariant();
            var ps = f.Parameters;
            if (f.CallTarget != null)
            {
                string target = f.CallTarget is MultiPartIdentifierCallTarget mp
                    ? string.Join(".", mp.MultiPartIdentifier.Identifiers.Select(i => Q(i.Value)))
                    : Expr(((ExpressionCallTarget)f.CallTarget).Expression);
                switch (name)
                {
                    case "QUERY": type = SqlType.Of("xml"); return "tsql('xquery', " + target + ", " + Expr(ps[0]) + ")";
                    case "VALUE":
                        type = SqlType.Of(((StringLiteral)ps[1]).Value);
                        return "tsql('xvalue', " + target + ", " + Expr(ps[0]) + ", " + Expr(ps[1]) + ")";
                    default: throw new SqlError(40000, "The SQL Server stand-in has no xml method " + f.FunctionName.Value + ".");
                }
            }
            string distinct = f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
            switch (name)
            {
                case "GETDATE": case "SYSDATETIME": type = SqlType.Of("datetime"); return Now;
                case "ISNULL":
                    {
                        SqlType t2;
                        string sql = "ifnull(" + Expr(ps[0], out type) + ", " + Expr(ps[1], out t2) + ")";
                        type = type ?? t2;
                        return sql;
                    }
                case "ISNUMERIC": type = SqlType.Of("int"); return "tsql('isnumeric', " + Expr(ps[0]) + ")";
                case "DATEADD":
                    type = SqlType.Of("datetime");
                    return "tsql('dateadd', '" + LastName(ps[0]) + "', " + Expr(ps[1]) + ", " + Expr(ps[2]) + ")";
                case "IDENT_CURRENT":
                    type = SqlType.Of("decimal(38,0)");
                    // The last identity given out; the seed 1 while none was, NULL for a table without identity.
                    return "(SELECT CASE WHEN s.seq IS NOT NULL THEN s.seq WHEN m.sql LIKE '%AUTOINCREMENT%' THEN 1 END FROM sqlite_master AS m LEFT JOIN sqlite_sequence AS s ON s.name = m.name WHERE m.type = 'table' AND m.name = " + Expr(ps[0]) + " COLLATE NOCASE)";
                // SCOPE_IDENTITY here is the connection's last inserted rowid, like @@IDENTITY
                // above. It therefore also changes on an insert into a table without an identity
                // column, where SQL Server's keeps the last identity of the current scope.
                case "SCOPE_IDENTITY": type = SqlType.Of("decimal(38,0)"); return "last_insert_rowid()";
                case "COUNT": type = SqlType.Of("int"); return "count(" + distinct + Expr(ps[0]) + ")";
                case "COUNT_BIG": type = SqlType.Of("bigint"); return "count(" + distinct + Expr(ps[0]) + ")";
                case "MAX": case "MIN": case "SUM": case "AVG":
                    {
                        string sql = name.ToLowerInvariant() + "(" + distinct + Expr(ps[0], out type) + ")";
                        // SQL Server's aggregate keeps the column's type (SUM of money is money); SQLite's has none.
                        type = type ?? DeclaredType(ps[0] as ColumnReferenceExpression);
                        return sql;
                    }
                case "LEN": type = SqlType.Of("int"); return "length(rtrim(" + Expr(ps[0]) + "))";
                // SQLite's substr counts a negative start from the end of the text. So
                // SUBSTRING('abcdef', -1, 4) gives 'f' here, but 'ab' in SQL Server, which counts
                // the positions before 1 against the length.
                case "SUBSTRING": type = SqlType.Of("nvarchar"); return "substr(" + string.Join(", ", ps.Select(Expr)) + ")";
                case "UPPER": case "LOWER": case "LTRIM": case "RTRIM": case "REPLACE": type = SqlType.Of("nvarchar"); break;
                case "ABS": case "ROUND": Expr(ps[0], out type); break;
            }
            return name.ToLowerInvariant() + "(" + distinct + string.Join(", ", ps.Select(Expr)) + ")";
        }

        string Bool(BooleanExpression b)
        {
            switch (b)
            {
                case BooleanComparisonExpression c:
                    {
                        SqlType t1, t2;
                        string l = Expr(c.FirstExpression, out t1), r = Expr(c.SecondExpression, out t2);
                        // T-SQL compares a datetime with a string literal as datetimes ('' is 1900-01-01).
                        if (t1?.Name == "datetime" && c.SecondExpression is StringLiteral s2) r = DateLiteral(s2.Value);
                        if (t2?.Name == "datetime" && c.FirstExpression is StringLiteral s1) l = DateLiteral(s1.Value);
                        string op;
                        switch (c.ComparisonType)
                        {
                            case BooleanComparisonType.Equals: op = "="; break;
                            case BooleanComparisonType.GreaterThan: op = ">"; break;
                            case BooleanComparisonType.LessThan: op = "<"; break;
                            case BooleanComparisonType.GreaterThanOrEqualTo: case BooleanComparisonType.NotLessThan: op = ">="; break;
                            case BooleanComparisonType.LessThanOrEqualTo: case BooleanComparisonType.NotGreaterThan: op = "<="; break;
                            default: op = "<>"; break;
                        }
                        return l + " " + op + " " + r;
                    }
                case BooleanBinaryExpression bb:
                    return Bool(bb.FirstExpression) + (bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? " AND " : " OR ") + Bool(bb.SecondExpression);
                case BooleanNotExpression n: return "NOT " + Bool(n.Expression);
                case BooleanParenthesisExpression p: return "(" + Bool(p.Expression) + ")";
                case BooleanIsNullExpression isn: return Expr(isn.Expression) + (isn.IsNot ? " IS NOT NULL" : " IS NULL");
                case InPredicate inp:
                    return Expr(inp.Expression) + (inp.NotDefined ? " NOT IN (" : " IN (") +
                        (inp.Subquery != null ? Query(inp.Subquery.QueryExpression) : string.Join(", ", inp.Values.Select(Expr))) + ")";
                case ExistsPredicate ex: return "EXISTS (" + Query(ex.Subquery.QueryExpression) + ")";
                case LikePredicate lk when lk.EscapeExpression == null && lk.SecondExpression is StringLiteral sl && sl.Value.Contains("["):
                    // SQLite's LIKE has no [ ] character sets.
                    return "tsql('like', " + Expr(lk.FirstExpression) + ", " + Expr(lk.SecondExpression) + ") = " + (lk.NotDefined ? "0" : "1");
                case LikePredicate lk:
                    return Expr(lk.FirstExpression) + (lk.NotDefined ? " NOT LIKE " : " LIKE ") + Expr(lk.SecondExpression) +
                        (lk.EscapeExpression != null ? " ESCAPE " + Expr(lk.EscapeExpression) : "");
                case BooleanTernaryExpression t:
                    return Expr(t.FirstExpression) + (t.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? " NOT BETWEEN " : " BETWEEN ") +
                        Expr(t.SecondExpression) + " AND " + Expr(t.ThirdExpression);
                default:
                    throw new SqlError(40000, "The SQL Server stand-in does not run " + b.GetType().Name + ".");
            }
        }

        static string DateLiteral(string s)
        {
            return "'" + Conv.ParseDate(s).ToString(Conv.DateFormat, CultureInfo.InvariantCulture) + "'";
        }

        string RenderInsert(InsertSpecification spec, WithCtesAndXmlNamespaces with)
        {
            string sql = Ctes(with) + "INSERT INTO " + Q(TableName(spec.Target));
            if (spec.Columns.Count > 0) sql += " (" + string.Join(", ", spec.Columns.Select(c => Q(LastName(c)))) + ")";
            switch (spec.InsertSource)
            {
                case ValuesInsertSource v when v.IsDefaultValues: sql += " DEFAULT VALUES"; break;
                case ValuesInsertSource v:
                    sql += " VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select(Expr)) + ")"));
                    break;
                case SelectInsertSource s: sql += " " + Query(s.Select); break;
                default: throw new SqlError(40000, "The SQL Server stand-in does not run INSERT ... EXEC.");
            }
            return sql;
        }

        /// <summary>The table that the target of UPDATE/DELETE ... FROM names, and the name it goes by in the FROM clause.</summary>
        static NamedTableReference FindTarget(TableReference t, string name)
        {
            switch (t)
            {
                case NamedTableReference n:
                    return (n.Alias != null ? n.Alias.Value : n.SchemaObject.BaseIdentifier.Value).Equals(name, StringComparison.OrdinalIgnoreCase) ? n : null;
                case QualifiedJoin j: return FindTarget(j.FirstTableReference, name) ?? FindTarget(j.SecondTableReference, name);
                case UnqualifiedJoin u: return FindTarget(u.FirstTableReference, name) ?? FindTarget(u.SecondTableReference, name);
                case JoinParenthesisTableReference p: return FindTarget(p.Join, name);
                default: return null;
            }
        }

        string Target(TableReference target, FromClause from, out string inner)
        {
            string name = TableName(target);
            inner = null;
            if (from == null) return name;
            foreach (var t in from.TableReferences)
            {
                var found = FindTarget(t, name);
                if (found != null)
                {
                    inner = name;
                    return found.SchemaObject.BaseIdentifier.Value;
                }
            }
            return name;
        }

        string RenderUpdate(UpdateSpecification u, WithCtesAndXmlNamespaces with)
        {
            string inner;
            string table = Target(u.Target, u.FromClause, out inner);
            string sql = Ctes(with) + "UPDATE " + Q(table) + " SET ";
            var sets = u.SetClauses.Cast<AssignmentSetClause>().ToList();
            if (sets.Any(s => s.Variable != null)) throw new SqlError(40000, "The SQL Server stand-in does not set variables in UPDATE.");
            if (inner == null)
            {
                sql += string.Join(", ", sets.Select(s => Q(LastName(s.Column)) + " = " + Expr(s.NewValue)));
                if (u.FromClause != null) sql += " FROM " + string.Join(", ", u.FromClause.TableReferences.Select(Table));
                return sql + (u.WhereClause != null ? " WHERE " + Bool(u.WhereClause.SearchCondition) : "");
            }
            // The target stands in the FROM clause: the new values are computed per target rowid.
            var values = sets.Select((s, i) => Expr(s.NewValue) + " AS _v" + i).ToList();
            string from = string.Join(", ", u.FromClause.TableReferences.Select(Table));
            string where = u.WhereClause != null ? " WHERE " + Bool(u.WhereClause.SearchCondition) : "";
            return sql + string.Join(", ", sets.Select((s, i) => Q(LastName(s.Column)) + " = _u._v" + i)) +
                " FROM (SELECT " + Q(inner) + ".rowid AS _rid, " + string.Join(", ", values) + " FROM " + from + where + ") AS _u WHERE " + Q(table) + ".rowid = _u._rid";
        }

        string RenderDelete(DeleteSpecification d, WithCtesAndXmlNamespaces with)
        {
            string inner;
            string table = Target(d.Target, d.FromClause, out inner);
            string sql = Ctes(with) + "DELETE FROM " + Q(table);
            if (d.FromClause == null)
                return sql + (d.WhereClause != null ? " WHERE " + Bool(d.WhereClause.SearchCondition) : "");
            string from = string.Join(", ", d.FromClause.TableReferences.Select(Table));
            if (inner == null) from = Q(table) + ", " + from;
            return sql + " WHERE rowid IN (SELECT " + Q(inner ?? table) + ".rowid FROM " + from +
                (d.WhereClause != null ? " WHERE " + Bool(d.WhereClause.SearchCondition) : "") + ")";
        }
    }
}
