/*
 * Opens the issue-reporting window from a menu action and connects it to the host application. Do
 * runs ShowIssuesWindow inside a try that logs any exception, so failures never reach the caller.
 * The window's data provider is built from the host's schedule folders, its dump, log and system
 * paths, and the application info. It also gets two callbacks that store and load per-user
 * credentials in the plugin's user settings, with the password kept as SecurityLogic ciphertext.
 * The settings node comes from the plugin site given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using Solrovan.Actions;
using Solrovan.AirSchedule;
using Solrovan.Plugins.IssueCreator.Properties;
using Solrovan.Sys;
using Telemetry.BL.RemoteIssueCreator.DjinDataProvider;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.BL.RemoteIssueCreator.ViewModels;
using Telemetry.BL.RemoteIssueCreator.Views;
using Telemetry.Utils.PresentationUtils;

namespace Solrovan.Plugins.IssueCreator.Extenders
{
    internal class IssueCreatorAction : IAction
    {
        private readonly IPluginSitePersist _pluginSitePersist;

        #region C-tor

        public IssueCreatorAction(IPluginSitePersist plugin_site_persist)
        {
            _pluginSitePersist = plugin_site_persist;
        }
        #endregion

        #region IAction
        private readonly ActDescr _desc = new ActDescr("IssueCreator", Resources.ActionHistory, Resources.ActionDescription);

        /// <summary>
        /// The action is offered for any target and arguments.
        /// </summary>
        public bool CanDo(object target, object arguments)
        {
           return true;
        }

        public void Do(object target, object arguments)
        {
           try
           {
              ShowIssuesWindow();
           }
           catch (Exception ex )
           {
              // The exception is logged and swallowed, so a failing provider or missing dependency
              // leaves the menu command doing nothing instead of raising to the host.
              DebugLog.DoDbgLog("MAIN", "IssueCreator", ex.ToString(), EVT_LOG_TYPE.EVT_ERROR);
           }
        }

        // Apart from Do, so that where WPF is missing (Mono) the failure to load its types comes
        // from this call, inside Do's try, and is logged there.
        private void ShowIssuesWindow()
        {
              var provider  = GetDataProvider();
              var viewModel = new IssuesViewModel(null, provider, Resources.IssueServiceAddress);
              Window window = new MvvmWindow(new IssuesView(), viewModel);
              // The window is handed to the view model only after MvvmWindow is built, because
              // MvvmWindow's constructor takes that view model.
              viewModel.MainWindow = window;
              window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
              // Show is non-modal, so Do returns while the window stays open.
              window.Show();

        }

        private IDjinDataProvider GetDataProvider()
        {
            // Schedule folders are copied into the provider's own ScheduleInfo type and sorted by
            // name; for example, folders B then A come out as A, B.
            List<Telemetry.BL.RemoteIssueCreator.ObjectModel.ScheduleInfo> schedules = 
               SolrovanEnvironment.ScheduleManagerImpl.GetScheduleFolders(true).Select(x=> new Telemetry.BL.RemoteIssueCreator.ObjectModel.ScheduleInfo {Path = x.Path, ScheduleName = x.Name}).OrderBy(x=>x.ScheduleName).ToList();

            var dumpPath = SolrovanEnvironment.ConfigurationImpl.GetDumpsPath();
            var logPath = SolrovanEnvironment.ConfigurationImpl.GetLogsPath();
            var systemPath = SolrovanEnvironment.ConfigurationImpl.GetSystemPath();
            // This sets the UI culture of the calling thread, so resource lookups made on it
            // afterwards, including those of the window built next, use the configured culture.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(SolrovanEnvironment.ConfigurationImpl.GetCurrentCulture());

            // The two settings methods are passed as delegates, and the provider decides when to
            // call them.
            return new DjinDataProvider(schedules,
                                        dumpPath,
                                        logPath,
                                        systemPath,
                                        GetAppInfo(),
                                        SaveUserInfoToSettings,
                                        GetUserInfoFromSettings);
        }

        private AppInfo GetAppInfo()
        {
           var appInfoTxt = SolrovanEnvironment.ConfigurationImpl.GetAppInfo();
            var fields = appInfoTxt.Split(new[] {"\r\n", "\r", "\n"}, StringSplitOptions.None);
            return new AppInfo
                   {
                      RootPath = SolrovanEnvironment.ConfigurationImpl.GetCurrentRootPath(),
                      AppName = SolrovanEnvironment.ConfigurationImpl.GetExeName(),
                      LicenceInfo = fields[1],
                      WorkStation = Environment.MachineName,
                      AppVersion = fields[0],
                   };
        }
        private Tuple<string, string> GetUserInfoFromSettings()
        {
            string login = SolrovanEnvironment.AdministrationImpl.CurrentUser.Login;
            var settingsNode = (IValueContainerEditable) _pluginSitePersist.GetSettingsNode(SettingsScope.User);
            // Keys are scoped by the current host user's login; for example, user op1 reads
            // user_infos\op1\login and user_infos\op1\password.
            var last_login = settingsNode.GetValue(string.Format("user_infos\\{0}\\login", login)) as string;
            var last_password = settingsNode.GetValue(string.Format("user_infos\\{0}\\password", login)) as string;
            // When no password is stored, GetValue gives null, which DecryptString returns as null
            // instead of throwing.
            return new Tuple<string, string>(last_login, SecurityLogic.DecryptString(last_password,  SecurityLogic.ClientKey, SecurityLogic.ClientIv));
        }

        private void SaveUserInfoToSettings(Tuple<string, string> user_info)
        {
            string login = SolrovanEnvironment.AdministrationImpl.CurrentUser.Login;
            var  settingsNode = (IValueContainerEditable) _pluginSitePersist.GetSettingsNode(SettingsScope.User);

            // A null or empty login clears both stored values.
            if (string.IsNullOrEmpty(user_info.Item1))
            {
               settingsNode.DeleteValue(string.Format("user_infos\\{0}\\login", login));
               settingsNode.DeleteValue(string.Format("user_infos\\{0}\\password", login));
            }
            else
            {
               settingsNode.SetValue(string.Format("user_infos\\{0}\\login", login), user_info.Item1);
               // A null password removes only the stored password and keeps the login; any other
               // password is stored as Base64 ciphertext.
               if (user_info.Item2 == null)
                  settingsNode.DeleteValue(string.Format("user_infos\\{0}\\password", login));
               else
                  settingsNode.SetValue(string.Format("user_infos\\{0}\\password", login), SecurityLogic.EncryptString(user_info.Item2, SecurityLogic.ClientKey, SecurityLogic.ClientIv));
            }
        }

        public IActionDescription Info
        {
            get
            {
                return _desc;
            }
        }
        #endregion
    }
}
