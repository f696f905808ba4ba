using System.IO;
using System.Text;

namespace MediaPlanner.Reports
{
    /// <summary>
    /// Makes a report name usable as a file name on any system: characters that are invalid in
    /// file names here or on Windows are replaced.
    /// </summary>
    internal static class PathSanitizer
    {
        private const string WindowsInvalid = "\\/:*?\"<>|";

        public static string SanitizeFilename(string name, char replacement)
        {
            var result = new StringBuilder(name ?? string.Empty);
            var invalid = Path.GetInvalidFileNameChars();
            for (int i = 0; i < result.Length; i++)
                if (result[i] < ' ' || WindowsInvalid.IndexOf(result[i]) >= 0 || System.Array.IndexOf(invalid, result[i]) >= 0)
                    result[i] = replacement;
            return result.ToString().Trim();
        }
    }
}
