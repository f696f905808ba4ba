using System;
using System.Collections;

namespace Solrovan.AirSchedule
{
    public interface IScheduleManager
    {
        IScheduleFolder[] GetScheduleFolders(bool only_user_available);
        IScheduleFolder GetDefaultSchedule();
        IScheduleFolder GetScheduleFolder(string schedule_folder);
    }

    public interface IScheduleInfo
    {
        string Name { get; }
        string Path { get; }
    }

    public interface IScheduleFolder : IScheduleInfo
    {
        /// <summary>
        /// The shared copy of the day's schedule.
        /// </summary>
        ISchedule OpenSchedule(DateTime date);
        /// <summary>
        /// A private copy for editing; null when it cannot be opened.
        /// </summary>
        ISchedule OpenScheduleExclusive(DateTime date);
    }

    public interface ISchedule : IDisposable
    {
        DateTime Date { get; }
        bool ReadOnly { get; }
        /// <summary>
        /// The blocks in time order, as IScheduleBlock.
        /// </summary>
        IEnumerable Blocks { get; }
        void SaveTo(IValueContainer dst, ISerializeOptions options);
        void UpdateTimeValues(bool ignore_wrong_state);
    }

    public static class ScheduleBlockTypes
    {
        public const int COMMERCIAL = 1;
    }

    public interface IScheduleBlock
    {
        /// <summary>
        /// One of ScheduleBlockTypes.
        /// </summary>
        int Type { get; set; }
        /// <summary>
        /// Start time in the day.
        /// </summary>
        int Time { get; set; }
        /// <summary>
        /// Planned size.
        /// </summary>
        int Size { get; set; }
        /// <summary>
        /// Sum of the element sizes.
        /// </summary>
        int RealSize { get; }
        string Name { get; set; }
        string FileName { get; }
        IEnumerable Elements { get; }
    }

    public interface IScheduleBlockEditable
    {
        bool BeginEdit(FileEditInfo edit_info);
        void EndEdit();
        void CancelEdit();
        bool IsEdit();
        /// <summary>
        /// Inserts before the element with before_elem_id; 0 inserts at the start.
        /// </summary>
        void InsertElement(IMediaElem elem, uint before_elem_id, uint in_block_id);
        void RemoveElement(uint mediaElemId);
    }
}
