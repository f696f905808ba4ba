using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Asks whether to save the changes of the listed open editors: Yes, No or Cancel.
    /// </summary>
    public partial class SaveChangesDialog : Form
    {
        public SaveChangesDialog()
        {
            InitializeComponent();
        }

        public string Question
        {
            get { return questionLabel.Text; }
            set { questionLabel.Text = value; }
        }

        public object DataSource
        {
            get { return itemsListBox.DataSource; }
            set { itemsListBox.DataSource = value; }
        }

        public string ItemDisplayMember
        {
            get { return itemsListBox.DisplayMember; }
            set { itemsListBox.DisplayMember = value; }
        }
    }
}
