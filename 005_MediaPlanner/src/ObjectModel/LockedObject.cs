/*
 * Holds the id, name, owner and lock start text of a locked object as public fields.
 */
namespace MediaPlanner.ObjectModel
{
    /// <summary>
    /// Заблокированный объект
    /// </summary>
    public struct LockedObject
    {
        public int Id;
        public string Name;
        public string Owner;
        public string BeginDateLocked;
    }
}
