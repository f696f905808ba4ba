/*
 * Produces absolute local paths, including one for the application's base directory.
 */
using System;

namespace D23Common
{
    public sealed class PathUtils
    {
        public static string GetStartFolder()
        {
            return NormalizePath(AppDomain.CurrentDomain.BaseDirectory);
        }
        public static string NormalizePath(string path)
        {
            // A relative input string makes new Uri throw UriFormatException.
            return System.IO.Path.GetFullPath(new Uri(path).LocalPath);
        }
    }
}
