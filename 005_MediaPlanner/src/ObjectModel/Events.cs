/*
 * Declares delegates that report newly appeared sync events and the end of a conflict check.
 */
using System.Collections.Generic;

namespace MediaPlanner.ObjectModel
{
    public delegate void SyncEventsAppear(List<SyncEvent> syncEvents);
}

namespace MediaPlanner.ObjectModel.GridCells
{
    public delegate void CheckConflictDone();
}
