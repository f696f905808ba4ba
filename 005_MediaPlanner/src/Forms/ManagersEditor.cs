using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Checked list of users; the caller fills LBox and reads back the checked managers.
    /// </summary>
    public partial class ManagersEditor : Form
    {
        public ManagersEditor()
        {
            InitializeComponent();
        }

        public CheckedListBox LBox
        {
            get { return managersListBox; }
        }
    }
}
