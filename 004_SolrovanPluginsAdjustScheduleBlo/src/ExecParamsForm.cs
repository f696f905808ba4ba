using System;
using System.Windows.Forms;

namespace Solrovan.Plugins.AdjustScheduleBlockSizes
{
    /// <summary>
    /// Asks for the date range of a run
    /// </summary>
    public partial class ExecParamsForm : Form
    {
        /// <summary>
        /// Edits the given parameters in place; they are written only on OK.
        /// </summary>
        public ExecParamsForm(ExecutionParams exec_params)
        {
            InitializeComponent();
            Params = exec_params;
        }

        /// <summary>
        /// Get the parameters that this form edits
        /// </summary>
        public ExecutionParams Params { get; private set; }


        #region Form events


        private void ExecParamsForm_Load(object sender, EventArgs e)
        {
            FromPicker.Value = Params.From.Date;
            ToPicker.Value = Params.To.Date;
        }

        private void ExecParamsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // save only for ok
            if (DialogResult == DialogResult.OK)
            {
                Params.From = FromPicker.Value.Date;
                Params.To = ToPicker.Value.Date;
            }
        }

        private void ExecParamsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // validate only when ok
            if (DialogResult == DialogResult.Cancel)
                return;

            if (FromPicker.Value.Date > ToPicker.Value.Date)
            {
                MessageBox.Show("The first date must not be later than the last date.", "Cannot Start Processing");
                e.Cancel = true;
            }
        }


        #endregion
    }
}
