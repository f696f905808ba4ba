namespace MediaPlanner.Forms
{
    public partial class ArrangeLostPhonogramsForm
    {
        /// <summary>
        /// Opens the form for every network (the control's menu command).
        /// </summary>
        public ArrangeLostPhonogramsForm(MediaPlannerControl component) : this(component, null) { }
    }
}
