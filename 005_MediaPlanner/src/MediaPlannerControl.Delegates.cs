/*
 * Declares a private delegate type taking a progress bar and an integer step.
 */
using Solrovan.Plugins;
using System.Windows.Forms;

namespace MediaPlanner
{
	public partial class MediaPlannerControl : UserControl, IWindowPlugin
	{
		private delegate void OnUpdateStateCallback(ProgressBar progress, int step);
	}
}
