/*
 * Extension methods that read one value from an IValueContainer by path and convert it to a
 * requested type. A null from GetValue means the path is absent: the ref overloads then return
 * false and leave dst unchanged, and the default-taking overloads seed with the default and call
 * them, so absence yields the default. LoadTyped serves callers holding only a runtime Type by
 * invoking LoadGeneric<T> through reflection. LoadGeneric hands TimeSpan, DateTime, int and uint
 * to their dedicated readers and converts other types with Convert.ChangeType.
 */
using System;
using System.Reflection;

using Solrovan;

namespace D3API.Common.ValueContainer
{
    public static class VCLoader
    {
        private static MethodInfo loadMethod;
        
        public static object LoadTyped(Type t, IValueContainer cont, string path, object def)
        {
            if(loadMethod == null)
            {
                loadMethod = typeof(VCLoader).GetMethod("LoadGeneric", BindingFlags.Public | BindingFlags.Static);
            }
            // E.g. t = typeof(int) runs LoadGeneric<int>; exceptions thrown inside arrive wrapped
            // in TargetInvocationException.
            MethodInfo generic_concrete = loadMethod.MakeGenericMethod(new[] { t });
            return generic_concrete.Invoke(null, new[]{ cont, path, def });
        }

        public static object LoadGeneric<T>(IValueContainer cont, string path, object def)
        {
            var res = cont.GetValue(path);
            // Absent value: def is cast to T, so for a value-type T def must be a boxed T, not
            // null.
            if (res == null) return (T) def;

            Type rt = typeof (T);
            // Matched by simple type name; the dedicated readers handle long tick counts and
            // integer clamping.
            switch (rt.Name)
            {
                case "TimeSpan":
                    return Load(cont, path, (TimeSpan) def);
                case "DateTime":
                    return Load(cont, path, (DateTime) def);
                case "Int32":
                    return Load(cont, path, (int) def);
                case "UInt32":
                    return Load(cont, path, (uint) def);
            }
            // Any other T: e.g. a stored string "2.5" with T = double becomes 2.5, parsed with the
            // current culture; an unconvertible value throws.
            return (T) Convert.ChangeType(res, rt);
        }

        /// <summary>
        /// Typed read for a type named at the call, as in Load&lt;string&gt;(vc, "Name", null).
        /// </summary>
        public static T Load<T>(this IValueContainer cont, string path, T def)
        {
            return (T) LoadGeneric<T>(cont, path, def);
        }

        /// <summary>
        /// A value Convert.ToBoolean cannot convert, such as "abc", throws instead of returning
        /// false.
        /// </summary>
        public static bool Load(this IValueContainer cont, string path, ref bool dst)
        {
            var res = cont.GetValue(path);
            if (res == null) return false;
            dst = Convert.ToBoolean(res);
            return true;
        }
        public static bool Load(this IValueContainer cont, string path, ref TimeSpan dst)
        {
            var res = cont.GetValue(path);
            if (res == null) return false;
            // A long is taken as ticks, so 600000000 becomes one minute; anything else must
            // already be a TimeSpan or the cast throws.
            if (res.GetType() == typeof (long))
                dst = new TimeSpan(Convert.ToInt64(res));
            else
                dst = (TimeSpan) res;
            return true;
        }
        public static bool Load(this IValueContainer cont, string path, ref DateTime dst)
        {
            var res = cont.GetValue(path);
            if (res == null) return false;
            // A long is read as ticks; other values go through Convert.ToDateTime, which also
            // parses strings.
            if (res.GetType() == typeof (long))
                dst = new DateTime((long) res);
            else
                dst = Convert.ToDateTime(res);
            return true;
        }

        private static UInt32 To32(object res, bool unsigned)
        {
            if (res.GetType() == typeof(long))
            {
                long l = (long)res;
                // Longs are clamped: below Int32.MinValue gives 0x80000000, other negatives keep
                // their two's-complement bits (-1 gives 0xFFFFFFFF, which the int reader turns
                // back into -1), and above UInt32.MaxValue gives UInt32.MaxValue.
                if(l < 0)
                    if(l < Int32.MinValue)
                        return 0x80000000;
                    else
                        return (UInt32)(int)l;
                else
                    if(l > UInt32.MaxValue)
                        return UInt32.MaxValue;
                    else
                        return Convert.ToUInt32(l);
            }
            if(res.GetType() == typeof(UInt32))
                return (UInt32)res;
            if(res.GetType() == typeof(int))
                return (UInt32)(int)res;
            try {
                // Other types: the unsigned path rejects negatives, so "-5" fails and yields 0,
                // while the signed path turns "-5" into 0xFFFFFFFB, which the int reader reads as
                // -5.
                return unsigned
                    ? Convert.ToUInt32(res)
                    : (UInt32)Convert.ToInt32(res);
            }
            catch(Exception)
            {
                // Any conversion failure gives 0, and the calling reader still returns true.
                return 0;
            }
        }

        public static bool Load(this IValueContainer cont, string path, ref int dst)
        {
            var res = cont.GetValue(path);
            if (res == null) return false;
            dst = (int)To32(res, false);
            return true;
        }
        public static bool Load(this IValueContainer cont, string path, ref UInt32 dst)
        {
            var res = cont.GetValue(path);
            if (res == null) return false;
            dst = To32(res, true);
            return true;
        }
        public static bool Load(this IValueContainer cont, string path, ref Int64 dst)
        {
            var res = cont.GetValue(path);
            if (res == null) return false;
            // Unlike the int and uint readers, Int64 and double conversion failures throw.
            dst = Convert.ToInt64(res);
            return true;
        }
        public static bool Load(this IValueContainer cont, string path, ref double dst)
        {
            var res = cont.GetValue(path);
            if (res == null) return false;
            dst = Convert.ToDouble(res);
            return true;
        }
        public static bool Load(this IValueContainer cont, string path, ref string dst)
        {
            var res = cont.GetValue(path);
            if (res == null) return false;
            dst = res.ToString();
            return true;
        }

        /// <summary>
        /// Throws ArgumentException for a non-enum T before reading anything. The stored value's
        /// text is parsed case-insensitively, so a name in any casing or a numeric string is
        /// accepted; a parse failure returns false and leaves dst unchanged.
        /// </summary>
        public static bool LoadEnum<T>(IValueContainer cont, string path, ref T dst) where T : struct
        {
            if (!typeof(T).IsEnum)
                throw new ArgumentException("T must be an enumerated type");
            var res = cont.GetValue(path);
            if (res == null) return false;
            try
            {
                dst = (T)Enum.Parse(typeof(T), res.ToString(), true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }



        public static bool Load(this IValueContainer cont, string path, bool def)
        {
            bool res = def;
            Load(cont, path, ref res);
            return res;
        }
        public static TimeSpan Load(this IValueContainer cont, string path, TimeSpan def)
        {
            TimeSpan res = def;
            Load(cont, path, ref res);
            return res;
        }
        public static DateTime Load(this IValueContainer cont, string path, DateTime def)
        {
            DateTime res = def;
            Load(cont, path, ref res);
            return res;
        }
        public static string Load(this IValueContainer cont, string path, string def)
        {
            string res = def;
            Load(cont, path, ref res);
            return res;
        }
        public static int Load(this IValueContainer cont, string path, int def)
        {
            int res = def;
            Load(cont, path, ref res);
            return res;
        }
        public static UInt32 Load(this IValueContainer cont, string path, UInt32 def)
        {
            UInt32 res = def;
            Load(cont, path, ref res);
            return res;
        }
        public static Int64 Load(this IValueContainer cont, string path, Int64 def)
        {
            Int64 res = def;
            Load(cont, path, ref res);
            return res;
        }
        public static double Load(this IValueContainer cont, string path, double def)
        {
            double res = def;
            Load(cont, path, ref res);
            return res;
        }

        /// <summary>
        /// Returns def both when the path is absent and when the text does not parse as a T.
        /// </summary>
        public static T LoadEnum<T>(IValueContainer cont, string path, T def) where T : struct
        {
            T res = def;
            LoadEnum(cont, path, ref res);
            return res;
        }
    }
}
