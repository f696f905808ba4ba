namespace MediaPlanner
{
    public static class StringExtensions
    {
        /// <summary>string.Format with the string as the format.</summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
