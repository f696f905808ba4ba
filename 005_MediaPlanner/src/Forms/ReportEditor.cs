/*
 * Takes a report name, trims it, and accepts it on OK only if it is non-empty and, when it differs
 * from the starting name, matches no template name ignoring case. The caller reads ReportName
 * after an OK result.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Names a new custom report or renames one; the name must not be empty nor another
    /// template's name.
    /// </summary>
    public partial class ReportEditor : Form
    {
        private readonly BindingList<ReportTemplate> templates;
        private readonly string oldName;

        /// <summary>
        /// A new report starts from an empty name, so every existing template name is refused.
        /// </summary>
        public ReportEditor(BindingList<ReportTemplate> templates) : this(string.Empty, templates) { }

        public ReportEditor(string reportName, BindingList<ReportTemplate> templates)
        {
            InitializeComponent();
            this.templates = templates;
            oldName = reportName;
            nameTextBox.Text = reportName;
        }

        public string ReportName
        {
            get { return nameTextBox.Text.Trim(); }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (ReportName.Length == 0)
            {
                MessageBox.Show(Resources.Str_EmptyInputValue, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The starting name is compared exactly but templates ignoring case, so changing
            // "Sales" to "sales" matches the report's own template and is refused; a null list
            // skips the check.
            if (templates != null && ReportName != oldName)
                foreach (ReportTemplate template in templates)
                    if (string.Equals(template.Name, ReportName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        MessageBox.Show(Resources.Str_CantRenameReport, Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
            DialogResult = DialogResult.OK;
        }
    }
}
