namespace MediaPlanner
{
    /// <summary>
    /// Интерфейс формы для открытия в контроле расписаний или фирм
    /// </summary>
    public interface IEditForm
    {
        /// <summary>
        /// Window caption of the form.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Closes the form, saving data if asked; the result reports whether it closed.
        /// </summary>
        bool Close(bool saveData);
    }
}
