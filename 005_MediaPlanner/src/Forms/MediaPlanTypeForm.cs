using System.Windows.Forms;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Asks the type of a new media plan: local (one schedule) or multi-local (several).
    /// </summary>
    public partial class MediaPlanTypeForm : Form
    {
        public MediaPlanTypeForm()
        {
            InitializeComponent();
        }

        public MediaPlanType SelectedMediaPlanType
        {
            get { return multiLocalRadioButton.Checked ? MediaPlanType.MultiLocal : MediaPlanType.Local; }
        }
    }
}
