using System;
using System.IO;
using Solrovan;
using Solrovan.Sys;
namespace Tests.Camera
{
    class TempEnv : IConfiguration
    {
        static bool done;
        public static void Ensure() { lock (typeof(TempEnv)) { if (done) return; done = true; DebugLog.LogFile="/tmp/camdbg.log"; SolrovanEnvironment.ConfigurationImpl = new TempEnv(); SolrovanEnvironment.Init(); } }
        public int GetCurrentCulture() => 1033;
        public int CheckLicense(string l) => 0;
        public string GetCurrentRootPath() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "camtest")).FullName;
        public string GetExeName() => "";
        public string GetDumpsPath() => "";
        public string GetLogsPath() => "";
        public string GetSystemPath() => "";
        public string GetAppInfo() => "";
        public void SavePrivateParameters() { }
        public IValueContainer GetSettingsNode(Type t, string i) => null;
        public ISpfConfiguration GetSharedSettings() => null;
        public IValueContainerXmlSerialize CreateValueContainer(string r) => null;
    }
}
