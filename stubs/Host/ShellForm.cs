// Stands in for the host application's shell window: a main menu with the actions of the
// [Extender("MainMenu")] plug-ins, and a "Windows" menu that opens window plug-ins in tabs.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Solrovan.Actions;
using Solrovan.Plugins;
using Solrovan.Sys;

namespace SolrovanHost
{
    public class ShellForm : Form
    {
        public const string MainMenuPoint = "MainMenu";

        private readonly HostEnvironment _env;
        private readonly MenuStrip _menu = new MenuStrip();
        private readonly ToolStripMenuItem _actionsMenu = new ToolStripMenuItem("Actions");
        private readonly ToolStripMenuItem _windowsMenu = new ToolStripMenuItem("Windows");
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        private IExtensionPoint _mainMenu;
        private IExtenderSet _mainMenuExtenders;

        public ShellForm(HostEnvironment env)
        {
            _env = env;
            Text = "Solrovan (host stand-in)";
            Width = 1000;
            Height = 700;
            _menu.Items.Add(_actionsMenu);
            _menu.Items.Add(_windowsMenu);
            Controls.Add(_tabs);
            Controls.Add(_menu);
            MainMenuStrip = _menu;
            FillActionsMenu();
            FillWindowsMenu();
        }

        /// <summary>
        /// One item per action of each main-menu extender for the target "Extenders".
        /// </summary>
        private void FillActionsMenu()
        {
            _mainMenu = _env.PluginManager.DefineExtensionPoint(MainMenuPoint, typeof(IActionExtender));
            _mainMenuExtenders = _mainMenu.CreateExtenders(MainMenuPoint);
            foreach (IActionExtender ext in _mainMenuExtenders.OfType<IActionExtender>())
            {
                foreach (IAction action in ext.GetActionsFor("Extenders"))
                {
                    IAction a = action;
                    _actionsMenu.DropDownItems.Add(a.Info.Title, null, (s, e) => RunAction(a));
                }
            }
            if (_actionsMenu.DropDownItems.Count == 0)
                _actionsMenu.DropDownItems.Add(new ToolStripMenuItem("(no actions in the build)") { Enabled = false });
        }

        private void RunAction(IAction action)
        {
            try
            {
                if (action.CanDo(null, null))
                    action.Do(null, null);
            }
            catch (Exception e)
            {
                DebugLog.DoDbgLog("HOST", "Action failed: " + action.Info.Title, e.ToString(), EVT_LOG_TYPE.EVT_ERR);
                MessageBox.Show(this, e.Message, action.Info.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void FillWindowsMenu()
        {
            foreach (Type t in _env.PluginManager.WindowPluginTypes)
            {
                Type type = t;
                _windowsMenu.DropDownItems.Add(Caption(type), null, (s, e) => OpenWindow(type));
            }
            if (_windowsMenu.DropDownItems.Count == 0)
                _windowsMenu.DropDownItems.Add(new ToolStripMenuItem("(no windows in the build)") { Enabled = false });
            _windowsMenu.DropDownItems.Add(new ToolStripSeparator());
            _windowsMenu.DropDownItems.Add("Close tab", null, (s, e) => { if (_tabs.SelectedTab != null) CloseTab(_tabs.SelectedTab); });
        }

        /// <summary>
        /// The type's LocalizedDisplayName, else its name.
        /// </summary>
        public static string Caption(Type type)
        {
            try
            {
                var a = type.GetCustomAttributes(typeof(DisplayNameAttribute), true).Cast<DisplayNameAttribute>().FirstOrDefault();
                if (a != null && !String.IsNullOrEmpty(a.DisplayName)) return a.DisplayName;
            }
            catch (Exception e)
            {
                DebugLog.DoDbgLog("HOST", "No caption for " + type, e.Message, EVT_LOG_TYPE.EVT_WRN);
            }
            return type.Name;
        }

        private class WindowTab
        {
            public IWindowPlugin Window;
            public PluginSite Site;
        }

        /// <summary>
        /// Creates the window plug-in through the plug-in manager and hosts it in a new tab.
        /// </summary>
        public void OpenWindow(Type type)
        {
            var page = new TabPage(Caption(type));
            try
            {
                var site = new PluginSite(_env, type);
                var window = (IWindowPlugin)_env.PluginManager.CreatePlugin(type, site);
                page.Tag = new WindowTab { Window = window, Site = site };
                _tabs.TabPages.Add(page);
                _tabs.SelectedTab = page;
                if (!window.CreateChildWnd(page))
                {
                    _tabs.TabPages.Remove(page);
                    PluginManager.ShutdownPlugin(window, site);
                    return;
                }
                window.SetWindowPosSize(0, 0, page.ClientSize.Width, page.ClientSize.Height);
                page.Resize += (s, e) => window.SetWindowPosSize(0, 0, page.ClientSize.Width, page.ClientSize.Height);
            }
            catch (Exception e)
            {
                _tabs.TabPages.Remove(page);
                DebugLog.DoDbgLog("HOST", "Cannot open window " + type, e.ToString(), EVT_LOG_TYPE.EVT_ERR);
                MessageBox.Show(this, e.Message, Caption(type), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// False when the window refuses to close.
        /// </summary>
        public bool CloseTab(TabPage page)
        {
            var tab = page.Tag as WindowTab;
            if (tab != null)
            {
                if (!tab.Window.CanDestroyWindow()) return false;
                tab.Window.DestroyWindow();
                PluginManager.ShutdownPlugin(tab.Window, tab.Site);
            }
            ActiveControl = _tabs; // else Mono moves the focus from the removed page into the empty TabControl, which throws
            _tabs.TabPages.Remove(page);
            return true;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            foreach (TabPage page in _tabs.TabPages.Cast<TabPage>().ToList())
            {
                if (!CloseTab(page))
                {
                    e.Cancel = true;
                    return;
                }
            }
            _mainMenu.Shutdown();
            base.OnFormClosing(e);
        }
    }
}
