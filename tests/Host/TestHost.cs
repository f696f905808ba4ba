using System;
using System.Threading;
using System.Windows.Forms;
using SolrovanHost;

namespace Tests.Host
{
    /// <summary>
    /// The host's environment for tests, set up as Main does, with the main thread being a UI
    /// thread of its own that runs a message loop (so "MAIN_THREAD" deliveries and MainThreadContext
    /// posts are worked off while a test waits).
    /// </summary>
    public static class TestHost
    {
        private static readonly Lazy<HostEnvironment> _environment = new Lazy<HostEnvironment>(Start);

        public static HostEnvironment Environment { get { return _environment.Value; } }

        public static Thread UiThread { get; private set; }

        private static HostEnvironment Start()
        {
            HostEnvironment env = null;
            using (var ready = new ManualResetEventSlim())
            {
                UiThread = new Thread(() =>
                {
                    var context = new WindowsFormsSynchronizationContext();
                    SynchronizationContext.SetSynchronizationContext(context);
                    env = SolrovanHost.Host.SetupEnvironment(context);
                    ready.Set();
                    Application.Run();
                }) { IsBackground = true, Name = "Test UI thread" };
                UiThread.SetApartmentState(ApartmentState.STA);
                UiThread.Start();
                ready.Wait();
            }
            return env;
        }

        /// <summary>
        /// Runs the function on the UI thread and returns its result.
        /// </summary>
        public static T OnUiThread<T>(Func<T> f)
        {
            T result = default(T);
            Environment.MainThreadContext.Send(_ => result = f(), null);
            return result;
        }
    }
}
