/*
 * Runs a caller-supplied step on a background thread while a modal window shows its text and bar,
 * then closes the window from the UI thread when the step ends. The caller subscribes to
 * OnUpdateStep and sets UserObject, and if needed the cultures and ShowCancelButton, then shows
 * the form. The step reports progress through the static helpers, which marshal to the UI thread,
 * and polls IsProgressCancel.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Modal progress window: once shown it runs OnUpdateStep on a worker thread (with the given
    /// cultures) and closes itself when the step returns. The worker updates the window only
    /// through the Safe* helpers and may hand a result back in UserObject.
    /// </summary>
    public partial class Progress : Form
    {
        public delegate void UpdateStep(object sender, object userObject);

        public event UpdateStep OnUpdateStep;

        private Thread worker;

        public Progress()
        {
            InitializeComponent();
            // Defaults the worker cultures to those of the creating thread, so formatting in the
            // step matches the UI unless the caller changes them before showing.
            Culture = Thread.CurrentThread.CurrentCulture;
            CultureUI = Thread.CurrentThread.CurrentUICulture;
        }

        public CultureInfo Culture { get; set; }
        public CultureInfo CultureUI { get; set; }
        public object UserObject { get; set; }
        public bool IsProgressCancel { get; private set; }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string ProgressText
        {
            get { return progressLabel.Text; }
            set { progressLabel.Text = value; }
        }

        public ProgressBar ProgressLine
        {
            get { return progressBar; }
        }

        public bool ShowCancelButton
        {
            get { return cancelButton.Visible; }
            set { cancelButton.Visible = value; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starting here means the step begins only once the window is visible; IsBackground
            // keeps an unfinished step from holding the process open at exit.
            worker = new Thread(Run) { IsBackground = true, CurrentCulture = Culture, CurrentUICulture = CultureUI, Name = "ProgressWorker" };
            worker.Start();
        }

        private void Run()
        {
            try
            {
                if (OnUpdateStep != null) OnUpdateStep(this, UserObject);
            }
            finally
            {
                // The finally closes the window even when the step throws, since ControlBox is off
                // and nothing else closes it; BeginInvoke posts Close without making the worker
                // wait, and the handle check skips it when there is no handle.
                if (IsHandleCreated) BeginInvoke((MethodInvoker)Close);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Only raises a flag: the step must read IsProgressCancel and stop itself; disabling
            // the button shows the request was taken.
            IsProgressCancel = true;
            cancelButton.Enabled = false;
        }

        public static void SafeUpdateText(Progress progress, string text)
        {
            if (progress.InvokeRequired)
                progress.Invoke(new OnUpdateProgressTextCallback(SafeUpdateText), progress, text);
            else
                progress.ProgressText = text;
        }

        public static void SafeUpdateStep(Progress progress, int step)
        {
            UpdateBar(progress.progressBar, step);
        }

        public static void SafeUpdateMaximum(Progress progress, int maximum)
        {
            SetMaximum(progress.progressBar, maximum);
        }

        private static void UpdateBar(ProgressBar bar, int step)
        {
            if (bar.InvokeRequired)
                bar.Invoke(new OnUpdateStateCallback(UpdateBar), bar, step);
            else
                bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, step));
        }

        private static void SetMaximum(ProgressBar bar, int maximum)
        {
            if (bar.InvokeRequired)
                bar.Invoke(new OnUpdateProgressMaximumCallback(SetMaximum), bar, maximum);
            else
                bar.Maximum = maximum;
        }
    }
}
