/*
 * Shows two date pickers, set by default to today and one month ahead, and refuses OK while the
 * start is after the end.
 */
using System;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Asks for a period; Begin is not later than End when the dialog returns OK.
    /// </summary>
    public partial class DateRangeSelectForm : Form
    {
        public DateRangeSelectForm()
        {
            InitializeComponent();
            beginPicker.Value = DateTime.Today;
            endPicker.Value = DateTime.Today.AddMonths(1);
        }

        public DateTime Begin
        {
            // The time of day is stripped, so the check compares whole days: a begin and end on
            // the same day are accepted.
            get { return beginPicker.Value.Date; }
            set { beginPicker.Value = value; }
        }

        public DateTime End
        {
            get { return endPicker.Value.Date; }
            set { endPicker.Value = value; }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (Begin > End)
            {
                MessageBox.Show(Properties.Resources.Str_InvalidInputValue, Properties.Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
