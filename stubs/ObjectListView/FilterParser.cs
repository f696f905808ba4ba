// Stand-in for JesseJohnston's ObjectListView (its filter expressions), which no registry serves; written
// from MediaPlanner's calls: turns a filter string such as  Network.Name == "First"  into a test of an item.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace JesseJohnston
{
    internal static class PropertyPath
    {
        /// <summary>The value at a dotted property path; null when a step on the way is null.</summary>
        public static object GetValue(object item, string path)
        {
            object value = item;
            foreach (string name in path.Split('.'))
            {
                if (value == null)
                    return null;
                PropertyInfo property = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null)
                    throw new ArgumentException("Unknown property in filter or sort: " + path);
                value = property.GetValue(value, null);
            }
            return value;
        }
    }

    internal class FilterParser
    {
        private enum Kind { Name, Literal, Operator, End }

        private struct Token
        {
            public Kind Kind;
            public string Text;
            public object Value;
        }

        private readonly List<Token> tokens = new List<Token>();
        private int next;

        public FilterParser(string expression)
        {
            Tokenize(expression);
        }

        public Func<object, bool> Parse()
        {
            Func<object, object> expr = ParseOr();
            if (Peek.Kind != Kind.End)
                throw new FormatException("Unexpected '" + Peek.Text + "' in filter");
            return item => IsTrue(expr(item));
        }

        private Token Peek { get { return tokens[next]; } }

        private bool Accept(params string[] words)
        {
            if (Peek.Kind != Kind.Operator && Peek.Kind != Kind.Name)
                return false;
            foreach (string word in words)
                if (string.Equals(Peek.Text, word, StringComparison.OrdinalIgnoreCase))
                {
                    next++;
                    return true;
                }
            return false;
        }

        private Func<object, object> ParseOr()
        {
            Func<object, object> left = ParseAnd();
            while (Accept("||", "OR"))
            {
                Func<object, object> l = left, right = ParseAnd();
                left = item => IsTrue(l(item)) || IsTrue(right(item));
            }
            return left;
        }

        private Func<object, object> ParseAnd()
        {
            Func<object, object> left = ParseNot();
            while (Accept("&&", "AND"))
            {
                Func<object, object> l = left, right = ParseNot();
                left = item => IsTrue(l(item)) && IsTrue(right(item));
            }
            return left;
        }

        private Func<object, object> ParseNot()
        {
            if (Accept("!", "NOT"))
            {
                Func<object, object> operand = ParseNot();
                return item => !IsTrue(operand(item));
            }
            return ParseComparison();
        }

        private Func<object, object> ParseComparison()
        {
            Func<object, object> left = ParseOperand();
            if (Accept("LIKE"))
            {
                Func<object, object> pattern = ParseOperand();
                return item => IsLike(left(item), pattern(item));
            }
            if (Peek.Kind != Kind.Operator || Peek.Text == ")" || Peek.Text == "&&" || Peek.Text == "||")
                return left;
            string op = tokens[next++].Text;
            Func<object, object> right = ParseOperand();
            switch (op)
            {
                case "==": case "=": return item => AreEqual(left(item), right(item));
                case "!=": case "<>": return item => !AreEqual(left(item), right(item));
                case "<": return item => Order(left(item), right(item)) < 0;
                case "<=": return item => Order(left(item), right(item)) <= 0;
                case ">": return item => Order(left(item), right(item)) > 0;
                case ">=": return item => Order(left(item), right(item)) >= 0;
            }
            throw new FormatException("Unknown operator '" + op + "' in filter");
        }

        private Func<object, object> ParseOperand()
        {
            Token t = tokens[next];
            if (t.Kind == Kind.Operator && t.Text == "(")
            {
                next++;
                Func<object, object> inner = ParseOr();
                if (!Accept(")"))
                    throw new FormatException("Missing ')' in filter");
                return inner;
            }
            next++;
            if (t.Kind == Kind.Literal)
                return item => t.Value;
            if (t.Kind == Kind.Name)
            {
                switch (t.Text.ToLowerInvariant())
                {
                    case "true": return item => true;
                    case "false": return item => false;
                    case "null": return item => null;
                }
                string path = t.Text.Trim('[', ']');
                return item => PropertyPath.GetValue(item, path);
            }
            throw new FormatException("Unexpected '" + t.Text + "' in filter");
        }

        /// <summary>Text matching with % or * for any run of characters, ignoring case.</summary>
        private static bool IsLike(object value, object pattern)
        {
            if (value == null || pattern == null)
                return false;
            string regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern.ToString()).Replace("%", ".*").Replace(@"\*", ".*") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(value.ToString(), regex,
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
        }

        private static bool IsTrue(object value)
        {
            return value is bool && (bool)value;
        }

        /// <summary>Brings a literal to the type of the value it is compared with.</summary>
        private static object Coerce(object value, object other)
        {
            if (value == null || other == null || value.GetType() == other.GetType())
                return value;
            Type type = other.GetType();
            try
            {
                if (type.IsEnum)
                    return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value);
                if (value is IConvertible && other is IConvertible)
                    return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException) { }
            catch (InvalidCastException) { }
            catch (ArgumentException) { }
            return value.ToString();
        }

        private static bool AreEqual(object left, object right)
        {
            right = Coerce(right, left);
            left = Coerce(left, right);
            return Equals(left, right);
        }

        private static int Order(object left, object right)
        {
            right = Coerce(right, left);
            left = Coerce(left, right);
            return ObjectListView.ValueComparer.Instance.Compare(left, right);
        }

        private void Tokenize(string s)
        {
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '"' || c == '\'')
                {
                    var text = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= s.Length)
                            throw new FormatException("Unclosed string in filter");
                        if (s[i] == '\\' && c == '"' && i + 1 < s.Length)
                        {
                            text.Append(s[i + 1]);
                            i += 2;
                        }
                        else if (s[i] == c && i + 1 < s.Length && s[i + 1] == c)
                        {
                            text.Append(c);
                            i += 2;
                        }
                        else if (s[i] == c)
                        {
                            i++;
                            break;
                        }
                        else
                        {
                            text.Append(s[i++]);
                        }
                    }
                    tokens.Add(new Token { Kind = Kind.Literal, Text = text.ToString(), Value = text.ToString() });
                }
                else if (char.IsDigit(c) || (c == '-' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    int start = i++;
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.'))
                        i++;
                    string text = s.Substring(start, i - start);
                    object value = text.Contains(".") ? (object)decimal.Parse(text, CultureInfo.InvariantCulture) : long.Parse(text, CultureInfo.InvariantCulture);
                    tokens.Add(new Token { Kind = Kind.Literal, Text = text, Value = value });
                }
                else if (char.IsLetter(c) || c == '_' || c == '[')
                {
                    int start = i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.' || s[i] == '[' || s[i] == ']'))
                        i++;
                    tokens.Add(new Token { Kind = Kind.Name, Text = s.Substring(start, i - start) });
                }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                    string op = two == "==" || two == "!=" || two == "<>" || two == "<=" || two == ">=" || two == "&&" || two == "||" ? two : c.ToString();
                    if ("=!<>()&|".IndexOf(op[0]) < 0)
                        throw new FormatException("Unexpected '" + c + "' in filter");
                    tokens.Add(new Token { Kind = Kind.Operator, Text = op });
                    i += op.Length;
                }
            }
            tokens.Add(new Token { Kind = Kind.End, Text = "" });
        }
    }
}
