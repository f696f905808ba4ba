using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tests.Host;

namespace Tests.Plugins
{
    /// <summary>
    /// Drives modal forms in a test as a user would: show (which opens a modal form) runs on the
    /// test host's UI thread, while a timer there performs the steps in turn; a step returns true
    /// once done. After 60 s, or when a step throws, the open forms are closed and Run fails.
    /// </summary>
    public static class UiSteps
    {
        public static void Run(Action show, params Func<bool>[] steps)
        {
            int done = 0;
            Exception error = null;
            TestHost.OnUiThread(() =>
            {
                DateTime deadline = DateTime.Now.AddSeconds(60);
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) =>
                    {
                        try
                        {
                            if (done < steps.Length && steps[done]()) done++;
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                        }
                        if (error != null || DateTime.Now > deadline)
                        {
                            timer.Stop();
                            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
                        }
                    };
                    timer.Start();
                    show();
                }
                return 0;
            });
            if (error != null) throw new Exception("A UI step failed", error);
            Xunit.Assert.Equal(steps.Length, done);
        }

        public static T Visible<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
        }

        public static Form VisibleMessageBox()
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Clicks from the message loop, so that a modal form the click opens leaves the timer free.
        /// </summary>
        public static bool Click(object form, string button)
        {
            var btn = Field<Button>(form, button);
            btn.BeginInvoke((Action)btn.PerformClick);
            return true;
        }
    }
}
