using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MediaPlanner;
using MediaPlanner.DataAccess;
using Solrovan;
using SolrovanHost;
using Tests.Host;
using Tests.SqlServer;

namespace Tests.MediaPlanner
{
    // MediaPlannerControl as the host's shell opens it from its "Windows" menu (SetSite,
    // CreateChildWnd, SetWindowPosSize), with the host's media database pointed at a SQL Server
    // stand-in of its own; disposing closes the tab as the shell does and stops the stand-in.
    public sealed class MediaPlannerWindow : IDisposable
    {
        public readonly StandInDatabase Database = new StandInDatabase();
        public readonly List<Exception> Errors = new List<Exception>();
        public readonly ShellForm Shell;
        public readonly MediaPlannerControl Control;

        public MediaPlannerWindow()
        {
            HostEnvironment env = TestHost.Environment;
            // Each window starts as a new user's: no settings kept by an earlier test's window.
            foreach (string folder in new[] { "shared", System.IO.Path.Combine("users", env.Administration.CurrentUser.Login) })
            {
                string file = System.IO.Path.Combine(env.SettingsFolder, folder, typeof(MediaPlannerControl).FullName + ".xml");
                if (System.IO.File.Exists(file)) System.IO.File.Delete(file);
            }
            Solrovan.Sys.MdbEngine.Implementation = SolrovanEnvironment.MdbEngineImpl = new HostMdbEngine(Database.ConnectionString, null);
            Shell = Ui(() =>
            {
                Application.ThreadException += OnError;
                var shell = new ShellForm(env) { Width = 1300, Height = 850 };
                shell.Show();
                shell.OpenWindow(typeof(MediaPlannerControl));
                Application.DoEvents();
                return shell;
            });
            Control = Ui(() => Shell.Controls.OfType<TabControl>().Single().SelectedTab.Controls.OfType<MediaPlannerControl>().Single());
        }

        public MediaPlanDBAccessor Db { get { return Control.DataAccessor; } }

        void OnError(object sender, ThreadExceptionEventArgs e) { Errors.Add(e.Exception); }

        public T Ui<T>(Func<T> f) { return TestHost.OnUiThread(f); }

        public void Ui(Action a) { TestHost.OnUiThread(() => { a(); Application.DoEvents(); return 0; }); }

        // A private field of the control (or of a form), e.g. a toolbar button or a grid.
        public static T Field<T>(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        // Clicks the control's toolbar button or menu item of that field name on the UI thread.
        public void Click(string item) { Ui(() => Field<ToolStripItem>(Control, item).PerformClick()); }

        // Runs the action on the first form of that type the UI thread shows from now on, modal ones
        // included (message boxes are Mono's MessageBoxForm); the action closes it.
        public static void WhenShown<TForm>(Action<TForm> act) where TForm : Form { WhenShown(f => f is TForm, f => act((TForm)f)); }

        public static void WhenShown(Func<Form, bool> match, Action<Form> act)
        {
            TestHost.OnUiThread(() =>
            {
                var before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Visible && match(f));
                    if (form == null) return;
                    timer.Dispose();
                    act(form);
                    // A modal loop sees the form's DialogResult only with its next message.
                    if (form.IsHandleCreated && !form.IsDisposed) form.BeginInvoke(new Action(() => { }));
                };
                timer.Start();
                return 0;
            });
        }

        // Answers the next message box with that result.
        public static void AnswerMessageBox(DialogResult answer)
        {
            WhenShown(f => f.GetType().Name == "MessageBoxForm", f => { f.DialogResult = answer; });
        }

        public void Dispose()
        {
            try
            {
                Ui(() =>
                {
                    var tabs = Shell.Controls.OfType<TabControl>().Single();
                    foreach (TabPage page in tabs.TabPages.Cast<TabPage>().ToList())
                        if (!Shell.CloseTab(page))
                        {
                            page.Controls.OfType<MediaPlannerControl>().Single().Shutdown();
                            throw new InvalidOperationException("The window refused to close");
                        }
                    Shell.Dispose();
                    Application.ThreadException -= OnError;
                });
            }
            finally
            {
                Solrovan.Sys.MdbEngine.Implementation = SolrovanEnvironment.MdbEngineImpl = TestHost.Environment.MdbEngine;
                Database.Dispose();
            }
        }
    }
}
