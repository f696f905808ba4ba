namespace MediaPlanner.ObjectModel
{
    /// <summary>
    /// Интерфейс представления колонки рекламного расписания
    /// </summary>
    public interface IAdvertisingGridColumn
    {
        /// <summary>
        /// Видимая
        /// </summary>
        bool Visible { get; set; }
        
        /// <summary>
        /// Порядок сортировки
        /// </summary>
        int SortOrder { get; set; }

        /// <summary>
        /// Column type given as a plain integer.
        /// </summary>
        int GridColumnTypeInt { get; }
    }
}
