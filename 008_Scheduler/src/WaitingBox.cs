using System;
using System.Windows.Forms;
using Solrovan.Sys;

namespace Scheduler
{
    public partial class WaitingBox : Form
    {
        /// <summary>
        /// Set by CloseWait; a box that is not shown yet closes as soon as it loads.
        /// </summary>
        private volatile bool closeRequested;
        private System.Threading.CancellationTokenSource cancelTokenSource;
        /// <summary>
        /// Set only by close(), so FormClosing can tell a programmatic close apart from the user
        /// closing the window.
        /// </summary>
        private bool UserCanCloseForm;

        public WaitingBox(string msg, System.Threading.CancellationTokenSource cts)
        {
            cancelTokenSource = cts;
            InitializeComponent();
            if (!string.IsNullOrEmpty(msg))
                textWaitingMessage.Text = msg;
        }

        private void WaitingBox_Load(object sender, EventArgs e)
        {
            // Without a token source there is nothing to cancel, so the button is hidden.
            if (cancelTokenSource == null)
                btnCancel.Visible = false; 
            if (closeRequested)
                BeginInvoke((Action)close);
        }

        public void CloseWait()
        {
            // Calling Close from another thread is not allowed in Windows Forms, so the call is
            // posted through the form itself once its window exists.
            closeRequested = true;
            if (IsHandleCreated)
                BeginInvoke((Action)close);
        }

        private void close()
        {
            UserCanCloseForm = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (cancelTokenSource != null)
            {
                cancelTokenSource.Cancel();
            }
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        private void WaitingBox_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close while a token source exists becomes a cancel request and the form stays
            // open until CloseWait is called.
            if (cancelTokenSource != null && !UserCanCloseForm)
            {
                cancelTokenSource.Cancel();
                e.Cancel = true;
            }
        }

        private void WaitingBox_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

    }
}
