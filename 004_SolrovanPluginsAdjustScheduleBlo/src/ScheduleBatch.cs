using System;
using System.Collections.Generic;

namespace Solrovan.Plugins.AdjustScheduleBlockSizes
{
    /// <summary>
    /// Batch of schedule for processing
    /// </summary>
    public class ScheduleBatch : ICloneable
    {
        /// <summary>
        /// Get or set the name of the batch
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Schedules to execute in this batch
        /// </summary>
        public List<string> Schedules { get; set; }

        /// <summary>
        /// Get or set processing setup for this batch
        /// </summary>
        public ProcessingSetup ProcSetup { get; set; }

        /// <summary>
        /// Make a copuy (clone) of a class
        /// </summary>
        /// <returns>New instance of clone object</returns>
        public object Clone()
        {
            // Copies the list and the setup so that editing the clone leaves the original
            // unchanged. A null Schedules or ProcSetup stays null in the clone.
            return new ScheduleBatch() { Name = Name, Schedules = Schedules == null ? null : new List<string>(Schedules), ProcSetup = ProcSetup == null ? null : ProcSetup.Clone() as ProcessingSetup };
        }
    }
}
