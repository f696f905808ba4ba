using System;
using System.Collections.Generic;
using System.IO;

namespace Solrovan.Sys
{
    /// <summary>
    /// Severity of a debug-log record. Several names of one level are kept for the callers that
    /// use them.
    /// </summary>
    public enum EVT_LOG_TYPE
    {
        EVTLOG_NONE = 0,
        SIMPLE = EVTLOG_NONE,
        DBG_LOG = 1,
        DEBUG = DBG_LOG,
        Development = DBG_LOG,
        EVT_LOG_1 = 2,
        evlInformation = EVT_LOG_1,
        CONNECT = EVT_LOG_1,
        EVTLOG_WARNING = 3,
        EVT_LOG_WARNING = EVTLOG_WARNING,
        EVT_WRN = EVTLOG_WARNING,
        LOGLVL_WARN = EVTLOG_WARNING,
        Warning = EVTLOG_WARNING,
        EVTLOG_ERROR = 4,
        EVT_LOG_ERROR = EVTLOG_ERROR,
        EVT_ERROR = EVTLOG_ERROR,
        EVT_ERR = EVTLOG_ERROR,
        ERROR = EVTLOG_ERROR,
        LOG_ERROR = EVTLOG_ERROR,
        evlError = EVTLOG_ERROR,
        LOG_SELF_TEST_ERROR = EVTLOG_ERROR,
    }

    /// <summary>
    /// The engine's debug log: records go to the console and, once the host names one, to a file.
    /// </summary>
    public static class DebugLog
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<string, string> Sources = new Dictionary<string, string>();

        /// <summary>
        /// The file the host appends records to; null writes to the console only.
        /// </summary>
        public static string LogFile;

        public static void Register(string source, string name, bool enabled)
        {
            lock (Sync)
            {
                if (enabled) Sources[source] = name;
                else Sources.Remove(source);
            }
        }

        public static void DoDbgLog(string source, string subject, string text, EVT_LOG_TYPE type)
        {
            string line = String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}: {4}", DateTime.Now, (EVT_LOG_TYPE)(int)type, source, subject, text);
            lock (Sync)
            {
                Console.Error.WriteLine(line);
                if (!String.IsNullOrEmpty(LogFile))
                    File.AppendAllText(LogFile, line + Environment.NewLine);
            }
        }
    }

    public interface IDataTreeTable
    {
    }
}
