/*
 * Dialog that reads a decimal base cost from a text box. OK closes with DialogResult.OK only when
 * the text parses; otherwise an error icon appears beside the box, and any edit clears it.
 */
using System;
using System.Windows.Forms;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
    public partial class BaseCostEnterForm : Form
    {
        public BaseCostEnterForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Parses the text again on every read, using the current culture, and yields 0 for
        /// unparsable text.
        /// </summary>
        public decimal Value
        {
            get
            {
                decimal result;
                if (!decimal.TryParse(baseCostTextBox.Text, out result))
                {
                    return 0;
                }
                return result;
            }
        }


        private void okButton_Click(object sender, EventArgs e)
        {
            if(!ValidateForm())
            {
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private bool ValidateForm()
        {
            decimal result;
            if(!decimal.TryParse(baseCostTextBox.Text, out result))
            {
                errorProvider.SetIconAlignment(baseCostTextBox, ErrorIconAlignment.MiddleLeft);
                // A padding of -20 moves the icon 20 pixels toward the text box, onto its left
                // end.
                errorProvider.SetIconPadding(baseCostTextBox, -20);
                errorProvider.SetError(baseCostTextBox, Resources.Str_InvalidInputValue);
                return false;
            }
            return true;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void baseCostTextBox_TextChanged(object sender, EventArgs e)
        {
            // Removes the error icon as soon as the user starts correcting the text.
            errorProvider.Clear();
        }
    }
}
