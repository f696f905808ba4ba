// Stands in for the host application (the suite's shell and engine), which is not in the tree: the
// program's start. It sets up the engine services behind the SDK's facades, then runs the shell.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Solrovan;
using Solrovan.Email;
using Solrovan.Sys;

namespace SolrovanHost
{
    /// <summary>
    /// Main turns on WinForms visual styles and builds the environment. It runs the shell form
    /// while a camera service is held open, and calls Shutdown in a finally block. SetupEnvironment
    /// holds a lock on the Host type and builds one HostEnvironment, which later calls return
    /// unchanged whatever context they pass. When no context is given, it installs a
    /// WindowsFormsSynchronizationContext on the calling thread if that thread has none. It fills
    /// the SolrovanEnvironment and D23Environment slots before calling Init. HostEnvironment
    /// creates the data folder and builds the services from the settings, setting the log file path
    /// only once Configuration exists. It tracks opened settings files so that SaveSettings writes
    /// them, and its Shutdown stops the plug-ins before saving.
    /// </summary>
    public static class Host
    {
        private static HostEnvironment _environment;

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            HostEnvironment env = SetupEnvironment();
            try
            {
                using (CameraService.Open(env))
                using (var shell = new ShellForm(env))
                    Application.Run(shell);
            }
            finally
            {
                env.Shutdown();
            }
        }

        /// <summary>
        /// Sets up the environment once per process (SolrovanEnvironment.Init takes effect once):
        /// the engine services from Host.exe.config, filled into SolrovanEnvironment and
        /// D23Environment. main_thread_context is the UI thread's context; when null, the calling
        /// thread's WindowsFormsSynchronizationContext is used (made if missing). Later calls
        /// return the first environment.
        /// </summary>
        public static HostEnvironment SetupEnvironment(SynchronizationContext main_thread_context = null)
        {
            lock (typeof(Host))
            {
                if (_environment != null) return _environment;
                if (main_thread_context == null)
                {
                    main_thread_context = SynchronizationContext.Current as WindowsFormsSynchronizationContext;
                    if (main_thread_context == null)
                    {
                        main_thread_context = new WindowsFormsSynchronizationContext();
                        SynchronizationContext.SetSynchronizationContext(main_thread_context);
                    }
                }
                var env = new HostEnvironment(new HostSettings(), main_thread_context);

                SolrovanEnvironment.ConfigurationImpl = env.Configuration;
                SolrovanEnvironment.AdministrationImpl = env.Administration;
                SolrovanEnvironment.MdbEngineImpl = env.MdbEngine;
                SolrovanEnvironment.ScheduleManagerImpl = env.ScheduleManager;
                SolrovanEnvironment.PluginManagerImpl = env.PluginManager;
                SolrovanEnvironment.EmailSenderImpl = env.EmailSender;
                D23Environment.EventManagerImpl = env.EventServer;
                SolrovanEnvironment.Init();

                DebugLog.DoDbgLog("HOST", "Started", env.Configuration.GetAppInfo() + ", data folder " + env.DataFolder, EVT_LOG_TYPE.EVT_LOG_1);
                return _environment = env;
            }
        }
    }

    /// <summary>
    /// The engine services of one run of the host.
    /// </summary>
    public class HostEnvironment
    {
        private readonly List<SettingsFile> _settingsFiles = new List<SettingsFile>();

        public HostEnvironment(HostSettings settings, SynchronizationContext main_thread_context)
        {
            Settings = settings;
            DataFolder = Directory.CreateDirectory(settings.DataFolder).FullName;
            SettingsFolder = Path.Combine(DataFolder, "settings");
            MainThreadContext = main_thread_context;

            Configuration = new HostConfiguration(this, settings.GetInt("Culture", 1033));
            DebugLog.LogFile = Path.Combine(Configuration.GetLogsPath(), "Host.log");
            Administration = new HostAdministration(new HostUser
            {
                Login = settings["UserLogin"],
                FullName = settings["UserFullName"],
                DbId = settings.GetInt("UserDbId", 0),
            }, settings["UserPassword"], settings["UserRights"]);
            EventServer = new EventServer(main_thread_context);
            MdbEngine = new HostMdbEngine(settings["MdbConnectionString"], settings["OdbcConnectionString"]);
            ScheduleManager = new HostScheduleManager(settings["ScheduleFolders"], settings["DefaultSchedule"], DataFolder);
            EmailSender = new HostEmailSender(new SmtpParams
            {
                Host = settings["SmtpHost"],
                Port = (ushort)settings.GetInt("SmtpPort", 25),
                EnableSSL = settings.GetBool("SmtpSsl"),
                MailAddressFrom = settings["SmtpFrom"],
                MailAuthLogin = settings["SmtpLogin"],
                MailAuthPassword = settings["SmtpPassword"],
            });
            PluginManager = new PluginManager(this, main_thread_context, typeof(SolrovanEnvironment).Assembly);
        }

        public HostSettings Settings { get; }
        public string DataFolder { get; }
        public string SettingsFolder { get; }
        public SynchronizationContext MainThreadContext { get; }
        public HostConfiguration Configuration { get; }
        public HostAdministration Administration { get; }
        public EventServer EventServer { get; }
        public HostMdbEngine MdbEngine { get; }
        public HostScheduleManager ScheduleManager { get; }
        public HostEmailSender EmailSender { get; }
        public PluginManager PluginManager { get; }

        /// <summary>
        /// Loads a settings file, which SaveSettings writes back later.
        /// </summary>
        public SettingsFile OpenSettingsFile(string file_name)
        {
            var f = new SettingsFile(file_name);
            lock (_settingsFiles) _settingsFiles.Add(f);
            return f;
        }

        /// <summary>
        /// Saves a settings file and drops it from those SaveSettings writes.
        /// </summary>
        public void CloseSettingsFile(SettingsFile file)
        {
            file.Save();
            lock (_settingsFiles) _settingsFiles.Remove(file);
        }

        public void SaveSettings()
        {
            lock (_settingsFiles)
                foreach (SettingsFile f in _settingsFiles) f.Save();
        }

        public void Shutdown()
        {
            PluginManager.Shutdown();
            SaveSettings();
            DebugLog.DoDbgLog("HOST", "Stopped", "", EVT_LOG_TYPE.EVT_LOG_1);
        }
    }
}
