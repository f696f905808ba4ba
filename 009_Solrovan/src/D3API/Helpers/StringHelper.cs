using System;
using System.Text.RegularExpressions;

namespace D3API.Helpers
{
    public static class StringHelper
    {
        private static readonly Regex Placeholder = new Regex(@"%([A-Za-z0-9_]+)(?::([^%]*))?%");

        /// <summary>
        /// Replaces each placeholder %NAME% or %NAME:fmt% with what the replacer returns for the
        /// bare name and the format (null when none is given).
        /// </summary>
        public static string Replace(string template, Func<string, string, string> replacer)
        {
            if (string.IsNullOrEmpty(template)) return template;
            return Placeholder.Replace(template, m =>
                replacer(m.Groups[1].Value, m.Groups[2].Success ? m.Groups[2].Value : null));
        }
    }
}
