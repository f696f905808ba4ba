namespace MediaPlanner
{
    /// <summary>
    /// Column indexes of the media plans grid, in the order MediaPlannerControl.Designer adds them.
    /// </summary>
    public enum MediaPlanColumns
    {
        TransmittedSpotsCount = 17
    }
}
