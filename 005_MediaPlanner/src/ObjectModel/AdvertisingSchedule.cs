using System.Windows.Forms;

using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;
using MediaPlanner.ObjectModel.GridCells;
using SourceGrid.Cells;
using storm.controls.planningGrid;

namespace MediaPlanner.ObjectModel
{
    /// <summary>
    /// Интерфейс рекламного расписания, включая все необходимые действия над не с расписанием
    /// </summary>
    public interface IAdvertisingScheduleEditor
    {
        /// <summary>
        /// Access to the planner control, grid, selected plan, network and schedule currently in
        /// use.
        /// </summary>
        MediaPlannerControl GetMediaPlannerControl();

        AdvertisingGridView GetAdvertisingGridView();

        MediaPlan GetSelectedMediaPlan();

        /// <summary>
        /// Возвращает сеть в текущем контексте
        /// </summary>
        Network GetCurrentNetwork();

        Schedule GetCurrentSchedule();

        /// <summary>
        /// Отдает ячейку горизонтальной таблицы
        /// </summary>
        ICell GetHorizontalCell(int row);

        /// <summary>
        /// Получить контроллер содержимого ячеек рекламного расписания
        /// </summary>
        AdvertisingGridContentChecker GetContentChecker();

        /// <summary>
        /// Tells whether the plan with this id is locked.
        /// </summary>
        bool IsObjectLocked(int mediaplanId);
    }

    /// <summary>
    /// Asks the current context to refresh.
    /// </summary>
    public delegate void UpdateContext();
}
