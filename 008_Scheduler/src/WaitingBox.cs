using System;
using System.Windows.Forms;
using Solrovan.Sys;

namespace Scheduler
{
    public partial class WaitingBox : Form
    {
        /// <summary>
        /// Captured on the creating thread so CloseWait can marshal back to it.
        /// </summary>
        private System.Windows.Threading.Dispatcher uiDispatcher;
        private System.Threading.CancellationTokenSource cancelTokenSource;
        /// <summary>
        /// Set only by close(), so FormClosing can tell a programmatic close apart from the user
        /// closing the window.
        /// </summary>
        private bool UserCanCloseForm;

        public WaitingBox(string msg, System.Threading.CancellationTokenSource cts)
        {
            cancelTokenSource = cts;
            uiDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            InitializeComponent();
            if (!string.IsNullOrEmpty(msg))
                textWaitingMessage.Text = msg;
        }

        private void WaitingBox_Load(object sender, EventArgs e)
        {
            // Without a token source there is nothing to cancel, so the button is hidden.
            if (cancelTokenSource == null)
                btnCancel.Visible = false; 
        }

        public void CloseWait()
        {
            // Calling Close from another thread is not allowed in Windows Forms, so such calls are
            // posted to the UI dispatcher.
            if (System.Windows.Threading.Dispatcher.CurrentDispatcher == this.uiDispatcher)
            {
                close();
                return;
            }

            this.uiDispatcher.BeginInvoke((Action)(() =>
            {
                close();
                return;
            }));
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
