/*
 * Nests a three-valued Versions enum inside the partial MediaPlanForm class.
 */
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using storm.controls.planningGrid;
using storm.controls;
	
namespace MediaPlanner.Forms
{
    public partial class MediaPlanForm : Form, IMediaPlanEditor, IEditForm
    {
			public enum Versions {
				Manager = 0,
				Traffic_Manager = 1,
				/// <summary>
				/// Both is its own value, 2, not a bitwise combination of the other two.
				/// </summary>
				Both = 2
			}
    }
}
