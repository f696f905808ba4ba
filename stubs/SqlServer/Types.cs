// SQL Server stand-in: the SQL Server data types the stand-in keeps for columns, variables and
// results, the conversions between them (T-SQL rules: '' is 0 or 1900-01-01) and the T-SQL
// functions that SQLite lacks, registered as SQLite functions.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// All four become datetime, which To stores to the millisecond: a date keeps a 00:00:00.000
    /// time, and datetime2 loses the digits past the third, unlike SQL Server's date and datetime2.
    /// </summary>
    class SqlType
    {
        public readonly string Name;
        public readonly int Scale;

        public SqlType(string name, int scale) { Name = name; Scale = scale; }

        /// <summary>The stand-in's type for a declared type name such as "smallint", "decimal(18,2)" or "nvarchar(50)".</summary>
        public static SqlType Of(string decl)
        {
            if (string.IsNullOrEmpty(decl)) return null;
            var m = Regex.Match(decl.Trim().ToLowerInvariant(), @"^(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+))?\s*\))?");
            string n = m.Groups[1].Value;
            switch (n)
            {
                case "int": case "integer": return new SqlType("int", 0);
                case "smallint": case "tinyint": case "bigint": case "bit": case "uniqueidentifier": return new SqlType(n, 0);
                case "float": case "real": case "double": return new SqlType("float", 0);
                case "datetime": case "date": case "smalldatetime": case "datetime2": return new SqlType("datetime", 0);
                case "money": case "smallmoney": return new SqlType("decimal", 4);
                case "decimal": case "numeric": return new SqlType("decimal", m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0);
                case "varbinary": case "binary": case "image": case "blob": return new SqlType("varbinary", 0);
                // The declared length is dropped, so a cast to nvarchar(5) keeps the whole string
                // here, where SQL Server cuts it to five characters; char and nchar values are not
                // padded with spaces either.
                case "nvarchar": case "varchar": case "nchar": case "char": case "text": case "ntext": case "xml": case "sysname": return new SqlType("nvarchar", 0);
                default: return null;
            }
        }

        public bool IsText { get { return Name == "nvarchar" || Name == "uniqueidentifier"; } }
        public bool IsInteger { get { return Name == "int" || Name == "smallint" || Name == "tinyint" || Name == "bigint" || Name == "bit"; } }
    }

    static class Conv
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly DateTime Base = new DateTime(1900, 1, 1);
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>The value converted to type t, in the form the stand-in stores: long for integers and
        /// bit, double for float, decimal, text for datetime and uniqueidentifier, string, byte[].</summary>
        public static object To(object v, SqlType t)
        {
            if (v == null || v is DBNull) return null;
            if (t == null) return Store(v);
            try
            {
                switch (t.Name)
                {
                    // No range is checked for these types: 300 cast to tinyint stays 300 here,
                    // where SQL Server raises an arithmetic overflow error.
                    case "tinyint": case "smallint": case "int": case "bigint":
                        if (v is string s)
                        {
                            s = s.Trim();
                            if (s == "") return 0L;
                            long l;
                            if (long.TryParse(s, NumberStyles.Integer, Inv, out l)) return l;
                            throw new FormatException();
                        }
                        if (v is bool) return (bool)v ? 1L : 0L;
                        if (v is double || v is float || v is decimal) return (long)Math.Truncate(Convert.ToDecimal(v, Inv));
                        return Convert.ToInt64(v, Inv);
                    case "bit":
                        if (v is string b)
                        {
                            b = b.Trim();
                            if (b.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
                            if (b.Equals("false", StringComparison.OrdinalIgnoreCase) || b == "") return 0L;
                            return decimal.Parse(b, Inv) != 0 ? 1L : 0L;
                        }
                        if (v is bool) return (bool)v ? 1L : 0L;
                        return Convert.ToDecimal(v, Inv) != 0 ? 1L : 0L;
                    case "float":
                        if (v is string f) return f.Trim() == "" ? 0.0 : double.Parse(f, Inv);
                        return Convert.ToDouble(v, Inv);
                    case "decimal":
                        // An empty string gives 0 here, where SQL Server fails to convert '' to
                        // decimal; precision is not checked, and Math.Round rounds halves to even,
                        // so 2.5 at scale 0 gives 2 here but 3 in SQL Server.
                        if (v is string d) return d.Trim() == "" ? 0m : Math.Round(decimal.Parse(d, NumberStyles.Float, Inv), t.Scale);
                        return Math.Round(Convert.ToDecimal(v, Inv), t.Scale);
                    case "datetime":
                        if (v is DateTime dt) return dt.ToString(DateFormat, Inv);
                        if (v is string ds) return ParseDate(ds).ToString(DateFormat, Inv);
                        return Base.AddDays(Convert.ToDouble(v, Inv)).ToString(DateFormat, Inv);
                    case "uniqueidentifier":
                        if (v is byte[] g) return new Guid(g).ToString();
                        return new Guid(v.ToString()).ToString();
                    case "varbinary":
                        if (v is byte[]) return v;
                        return Encoding.Unicode.GetBytes(Convert.ToString(To(v, new SqlType("nvarchar", 0)), Inv));
                    default:
                        if (v is string) return v;
                        if (v is byte[] bytes) return Encoding.Unicode.GetString(bytes);
                        if (v is bool) return (bool)v ? "1" : "0";
                        if (v is double) return ((double)v).ToString("R", Inv);
                        if (v is DateTime) return ((DateTime)v).ToString(DateFormat, Inv);
                        return Convert.ToString(v, Inv);
                }
            }
            catch (Exception e) when (!(e is SqlError))
            {
                throw new SqlError(245, "Conversion failed when converting the value '" + Convert.ToString(v, Inv) + "' to data type " + t.Name + ".");
            }
        }

        /// <summary>A value as SQLite takes it.</summary>
        public static object Store(object v)
        {
            if (v == null || v is DBNull) return null;
            if (v is bool) return (bool)v ? 1L : 0L;
            if (v is decimal || v is float) return Convert.ToDouble(v, Inv);
            if (v is DateTime) return ((DateTime)v).ToString(DateFormat, Inv);
            if (v is Guid) return v.ToString();
            if (v is int || v is short || v is byte) return Convert.ToInt64(v, Inv);
            return v;
        }

        /// <summary>A date string as T-SQL reads it: '' is 1900-01-01, a time alone falls on 1900-01-01.</summary>
        public static DateTime ParseDate(string s)
        {
            s = s.Trim();
            if (s == "") return Base;
            if (Regex.IsMatch(s, @"^\d{1,2}:\d{2}(:\d{2}(\.\d+)?)?$")) return Base + TimeSpan.Parse(s, Inv);
            if (Regex.IsMatch(s, @"^\d{8}$")) return DateTime.ParseExact(s, "yyyyMMdd", Inv);
            return DateTime.Parse(s, Inv, DateTimeStyles.AllowWhiteSpaces);
        }

        public static bool IsNumeric(object v)
        {
            if (v == null) return false;
            if (!(v is string s)) return !(v is byte[]);
            decimal d;
            return s.Trim() != "" && decimal.TryParse(s, NumberStyles.Float | NumberStyles.AllowCurrencySymbol, Inv, out d);
        }

        /// <summary>T-SQL's LIKE, case aside: % and _ and the character sets [abc], [a-z] and [^0-9].</summary>
        public static bool Like(string s, string pattern)
        {
            var re = new StringBuilder("^");
            for (int i = 0; i < pattern.Length; i++)
            {
                int end = pattern[i] == '[' && i + 2 < pattern.Length ? pattern.IndexOf(']', i + 2) : -1;
                if (end > 0)
                {
                    string set = pattern.Substring(i + 1, end - i - 1);
                    re.Append(set[0] == '^' ? "[^" + set.Substring(1).Replace("\\", "\\\\") + "]" : "[" + set.Replace("\\", "\\\\") + "]");
                    i = end;
                }
                else re.Append(pattern[i] == '%' ? ".*" : pattern[i] == '_' ? "." : Regex.Escape(pattern[i].ToString()));
            }
            return Regex.IsMatch(s, re.Append("$").ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        static bool registered;

        public static void RegisterFunctions()
        {
            if (registered) return;
            registered = true;
            foreach (var t in typeof(Conv).Assembly.GetTypes())
                if (t.IsSubclassOf(typeof(SqliteFunction))) SqliteFunction.RegisterFunction(t);
        }

        /// <summary>The text of the XML the path selects in a fragment (its nodes' outer XML for query()).</summary>
        public static string XmlQuery(string xml, string path, bool text)
        {
            if (string.IsNullOrEmpty(xml)) return "";
            var doc = new XmlDocument();
            doc.LoadXml("<_r>" + xml + "</_r>");
            if (path == ".") return text ? doc.DocumentElement.InnerText : xml;
            var sb = new StringBuilder();
            path = Regex.Replace(path, @"^\((.*)\)\[1\]$", "$1");
            // A node of .nodes() is the context of a relative path: query('id') selects its id children.
            XmlNode context = path.StartsWith("/") ? (XmlNode)doc : doc.DocumentElement.FirstChild ?? doc.DocumentElement;
            var nodes = context.SelectNodes(path.StartsWith("/") ? "/_r" + path : path);
            foreach (XmlNode n in nodes)
            {
                sb.Append(text ? n.InnerText : n.OuterXml);
                if (text) break;
            }
            return sb.ToString();
        }
    }

    /// <summary>The T-SQL functions as one SQLite function, tsql('name', args...).</summary>
    [SqliteFunction(Name = "tsql", Arguments = -1, FuncType = FunctionType.Scalar)]
    class TsqlFunction : SqliteFunction
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public override object Invoke(object[] args)
        {
            for (int i = 1; i < args.Length; i++) if (args[i] is DBNull) args[i] = null;
            switch ((string)args[0])
            {
                case "cast": return Conv.Store(Conv.To(args[1], SqlType.Of((string)args[2])));
                case "isnumeric": return Conv.IsNumeric(args[1]) ? 1L : 0L;
                case "like": return args[1] == null || args[2] == null ? null : (object)(Conv.Like(Convert.ToString(args[1], Inv), (string)args[2]) ? 1L : 0L);
                case "dateadd": return args[2] == null || args[3] == null ? null : DateAdd((string)args[1], Convert.ToDouble(args[2], Inv), Conv.ParseDate(Convert.ToString(args[3], Inv)));
                case "datesub":
                    if (args[1] == null || args[2] == null) return null;
                    if (!(args[2] is string)) return DateAdd("day", -Convert.ToDouble(args[2], Inv), Conv.ParseDate(Convert.ToString(args[1], Inv)));
                    var diff = Conv.ParseDate(Convert.ToString(args[1], Inv)) - Conv.ParseDate(Convert.ToString(args[2], Inv));
                    return new DateTime(1900, 1, 1).Add(diff).ToString(Conv.DateFormat, Inv);
                case "xquery": return args[1] == null ? null : Conv.XmlQuery((string)args[1], (string)args[2], false);
                case "xvalue": return args[1] == null ? null : Conv.Store(Conv.To(Conv.XmlQuery((string)args[1], (string)args[2], true), SqlType.Of((string)args[3])));
                default: throw new InvalidOperationException("no T-SQL function " + args[0]);
            }
        }

        static string DateAdd(string part, double n, DateTime d)
        {
            // n keeps its fraction for weeks, days and smaller parts here: 1.5 hours adds 90
            // minutes, where SQL Server's DATEADD drops the fraction and adds one hour.
            switch (part.ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": d = d.AddYears((int)n); break;
                case "month": case "mm": case "m": d = d.AddMonths((int)n); break;
                case "week": case "wk": case "ww": d = d.AddDays(7 * n); break;
                case "hour": case "hh": d = d.AddHours(n); break;
                case "minute": case "mi": case "n": d = d.AddMinutes(n); break;
                case "second": case "ss": case "s": d = d.AddSeconds(n); break;
                case "millisecond": case "ms": d = d.AddMilliseconds(n); break;
                // Every other part, quarter and unknown names included, adds days here; SQL Server
                // adds three months per quarter and raises an error for a part it does not know.
                default: d = d.AddDays(n); break;
            }
            return d.ToString(Conv.DateFormat, Inv);
        }
    }
}
