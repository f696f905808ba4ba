using System.Windows.Forms;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Picks the version (layer) of a plan to copy: 0 the manager's request, 1 the traffic
    /// manager's release (MediaPlanForm.Versions).
    /// </summary>
    public partial class SelectVersion : Form
    {
        public SelectVersion()
        {
            InitializeComponent();
        }

        public int GetVersion()
        {
            return releaseRadioButton.Checked ? (int)MediaPlanForm.Versions.Traffic_Manager : (int)MediaPlanForm.Versions.Manager;
        }
    }
}
