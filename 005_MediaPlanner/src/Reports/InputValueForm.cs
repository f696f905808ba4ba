using System.Windows.Forms;

namespace MediaPlanner.Reports
{
    /// <summary>
    /// Asks the user for a report field that the parameter form does not supply.
    /// </summary>
    public partial class InputValueForm : Form
    {
        public InputValueForm()
        {
            InitializeComponent();
        }

        public string SetCaption
        {
            set { captionLabel.Text = value; }
        }

        /// <summary>Shows the form and returns what was typed.</summary>
        public string GetValue
        {
            get
            {
                ShowDialog();
                return valueTextBox.Text;
            }
        }
    }
}
