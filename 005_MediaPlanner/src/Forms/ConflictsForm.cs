using System.Collections.Generic;
using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Lists the conflicts (one line each) found in a media plan.
    /// </summary>
    public partial class ConflictsForm : Form
    {
        public ConflictsForm()
        {
            InitializeComponent();
        }

        public void UpdateConflicts(List<string> conflicts)
        {
            conflictsListBox.Items.Clear();
            foreach (string conflict in conflicts) conflictsListBox.Items.Add(conflict);
        }
    }
}
