// Stand-in for the outside Telemetry library (RemoteIssueCreator: the issue window and its data
// provider). Only what IssueCreator calls; the issue service client and its WPF views are not
// rebuilt here (Mono has no WPF).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telemetry.BL.RemoteIssueCreator.DjinDataProvider;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;

namespace Telemetry.BL.RemoteIssueCreator.ObjectModel
{
    /// <summary>
    /// A schedule folder to attach to an issue.
    /// </summary>
    public class ScheduleInfo
    {
        public string Path { get; set; }
        public string ScheduleName { get; set; }
    }

    /// <summary>
    /// The application an issue is filed for.
    /// </summary>
    public class AppInfo
    {
        public string RootPath { get; set; }
        public string AppName { get; set; }
        public string LicenceInfo { get; set; }
        public string WorkStation { get; set; }
        public string AppVersion { get; set; }
    }
}

namespace Telemetry.BL.RemoteIssueCreator.DjinDataProvider
{
    /// <summary>
    /// What the issue window reads from the host application.
    /// </summary>
    public interface IDjinDataProvider
    {
        List<ScheduleInfo> Schedules { get; }
        string DumpPath { get; }
        string LogPath { get; }
        string SystemPath { get; }
        AppInfo AppInfo { get; }
        void SaveUserInfo(Tuple<string, string> login_password);
        Tuple<string, string> LoadUserInfo();
    }

    public class DjinDataProvider : IDjinDataProvider
    {
        private readonly Action<Tuple<string, string>> _saveUserInfo;
        private readonly Func<Tuple<string, string>> _loadUserInfo;

        public DjinDataProvider(List<ScheduleInfo> schedules, string dump_path, string log_path, string system_path,
            AppInfo app_info, Action<Tuple<string, string>> save_user_info, Func<Tuple<string, string>> load_user_info)
        {
            Schedules = schedules;
            DumpPath = dump_path;
            LogPath = log_path;
            SystemPath = system_path;
            AppInfo = app_info;
            _saveUserInfo = save_user_info;
            _loadUserInfo = load_user_info;
        }

        public List<ScheduleInfo> Schedules { get; private set; }
        public string DumpPath { get; private set; }
        public string LogPath { get; private set; }
        public string SystemPath { get; private set; }
        public AppInfo AppInfo { get; private set; }

        public void SaveUserInfo(Tuple<string, string> login_password)
        {
            _saveUserInfo(login_password);
        }

        public Tuple<string, string> LoadUserInfo()
        {
            return _loadUserInfo();
        }
    }
}

namespace Telemetry.BL.RemoteIssueCreator.ViewModels
{
    /// <summary>
    /// The issue window's model: the host data and the issue service's address.
    /// </summary>
    public class IssuesViewModel
    {
        public IssuesViewModel(object parent, IDjinDataProvider provider, string service_address)
        {
            Parent = parent;
            Provider = provider;
            ServiceAddress = service_address;
        }

        public object Parent { get; private set; }
        public IDjinDataProvider Provider { get; private set; }
        public string ServiceAddress { get; private set; }
        public Window MainWindow { get; set; }
    }
}

namespace Telemetry.BL.RemoteIssueCreator.Views
{
    /// <summary>
    /// The issue view (empty here).
    /// </summary>
    public class IssuesView : UserControl
    {
    }
}

namespace Telemetry.Utils.PresentationUtils
{
    /// <summary>
    /// A window that shows a view bound to its view model.
    /// </summary>
    public class MvvmWindow : Window
    {
        public MvvmWindow(object view, object view_model)
        {
            Content = view;
            DataContext = view_model;
        }
    }
}
