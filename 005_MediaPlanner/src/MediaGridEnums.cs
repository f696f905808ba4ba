using System.Windows.Forms;

using MediaPlanner.ObjectModel;
using MediaPlanner.ObjectModel.GridCells;
using MediaPlanner.Properties;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Selection;
using storm.controls.planningGrid;
using MediaPlanner.Collections;

namespace MediaPlanner
{
    public enum MediaGridStatusFilterMode
    {
        /// <summary>
        /// Filter modes for plan statuses shown in the grid.
        /// </summary>
        None, Others, All,
    }

    /// <summary>
    /// The numeric values are fixed explicitly, so stored values keep their meaning.
    /// </summary>
    public enum ReportSaveType { CreateNewReport = 0, OverrideReport = 1, SendQuestionReport = 2 };

    /// <summary>
    /// Actions for phonograms when their placement must be arranged again. None and
    /// SetNotReleased leave them as they are, as DoNothig does.
    /// </summary>
    public enum PhonogramArrangeType { DoNothig ,Delete, MoveNearest, MoveForward, None = DoNothig, SetNotReleased = DoNothig }
}
