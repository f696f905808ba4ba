// Stands in for the host application: its settings, read from Host.exe.config (appSettings) and
// nothing else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SolrovanHost
{
    public class HostSettings
    {
        private readonly Dictionary<string, string> _settings;

        /// <summary>
        /// The folder of Host.exe.config; relative paths in the settings start from it.
        /// </summary>
        public string BaseFolder { get; }

        /// <summary>
        /// Host.exe.config in the program's folder (for tests, the folder of the test assembly,
        /// where the build copies it).
        /// </summary>
        public HostSettings() : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe.config")) { }

        public HostSettings(string config_file)
        {
            BaseFolder = Path.GetDirectoryName(Path.GetFullPath(config_file));
            _settings = XDocument.Load(config_file).Root.Elements("appSettings").Elements("add")
                .ToDictionary(a => (string)a.Attribute("key"), a => (string)a.Attribute("value"));
        }

        public string this[string key]
        {
            get { return _settings.TryGetValue(key, out string v) ? v ?? "" : ""; }
        }

        public int GetInt(string key, int def)
        {
            return Int32.TryParse(this[key], out int v) ? v : def;
        }

        public bool GetBool(string key)
        {
            return Boolean.TryParse(this[key], out bool v) && v;
        }

        /// <summary>
        /// A path from the settings, made absolute from the given folder.
        /// </summary>
        public static string FullPath(string folder, string path)
        {
            return Path.GetFullPath(Path.Combine(folder, path));
        }

        public string DataFolder
        {
            get { return FullPath(BaseFolder, String.IsNullOrEmpty(this["DataFolder"]) ? "data" : this["DataFolder"]); }
        }
    }
}
