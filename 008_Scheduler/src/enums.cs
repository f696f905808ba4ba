/*
 * Enumerations for the scheduler: a six-value Padez enumeration of grammatical cases, next-step
 * conditions, task states, time units and a queue-or-reject policy.
 */
using System.Collections.Generic;
using Solrovan.Helpers;
using Solrovan.Sys;

internal enum Padez
{
    Nominative = 0,
    Genitive = 1,
    Dative = 2,
    Accusative = 3,
    Instrumental = 4,
    Prepositional = 5,
}

namespace Scheduler
{
    internal enum NextStepCondition
    {
        Any= 0,
        Success = 1,
	    Fail= 2,
	}
	
	/// <summary>
	/// Each state carries a resource key that is resolved to its localized display text.
	/// </summary>
	internal enum TaskState
	{	
		[LocalizedDescriptionAttribute("txt_TaskState_Idle", typeof(Scheduler.Properties.Scheduler))]
		Idle = 0,
		[LocalizedDescriptionAttribute("txt_TaskState_Queued", typeof(Scheduler.Properties.Scheduler))]	
		Queued = 1,
		[LocalizedDescriptionAttribute("txt_TaskState_Running", typeof(Scheduler.Properties.Scheduler))]
		Running =2,
		[LocalizedDescriptionAttribute("txt_TaskState_Cancelled", typeof(Scheduler.Properties.Scheduler))]
		Cancelled = 3,
		[LocalizedDescriptionAttribute("txt_TaskState_Done", typeof(Scheduler.Properties.Scheduler))]
		Done=4,
	}
	
	/// <summary>
	/// The values start at 1, so default(TimeUnits), which is 0, is not a named member.
	/// </summary>
	public enum TimeUnits
	{
		Seconds = 1,
		Minutes=2,
		Hours=3
	}

    /// <summary>
    /// The members have no explicit values, so Queue is 0 and is the default.
    /// </summary>
    internal enum QueuePolicy
    {
        [D3API.PropertyGrid.LocalizedDescriptionAttribute("OvertaskAction_Queue", "Scheduler")]
        Queue,
        [D3API.PropertyGrid.LocalizedDescriptionAttribute("OvertaskAction_Reject", "Scheduler")]
        Reject
    }
}
