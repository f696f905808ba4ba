using System;

namespace Solrovan.Plugins.AdjustScheduleBlockSizes
{
    /// <summary>
    /// Schedule batch processing setup
    /// </summary>
    public class ProcessingSetup : ICloneable
    {
        /// <summary>
        /// Use bigger commer blocks from regional schedule to increase commercial blocks in main schedule
        /// </summary>
        public bool IncreaseCommBlkWithPauses { get; set; }

        /// <summary>
        /// Use modifications to the block planned size and start time in order to adjust main schedule blocks
        /// </summary>
        public bool ModifyBlockPlanSizes { get; set; }

        /// <summary>
        /// Get default UID
        /// </summary>
        public static string DefaultUID { get { return _uid; } }
        /// <summary>
        /// UID, Name and Desc read these static fields. Every instance reports the same values, and
        /// they cannot be set per batch.
        /// </summary>
        private static string _uid = "AdjustCommercialBlkSizes";

        /// <summary>
        /// Get default process name
        /// </summary>
        public static string DefaultName { get { return _name; } }
        private static string _name = "Adjust commercial block sizes";

        /// <summary>
        /// Get default process description
        /// </summary>
        public static string DefaultDesc { get { return _desc; } }
        /// <summary>
        /// Shown as the processing title in the editor when a batch has no processing setup yet.
        /// </summary>
        private static string _desc = "Adjust sizes of the commercial blocks in the main schedule using commerical blocks in the regional schedules.";

        /// <summary>
        /// Get unique ID for a type of processing, to change or extend application
        /// </summary>
        public string UID { get { return _uid; } }

        /// <summary>
        /// Get name of a type of processing, to assing user friendly type name to the instance of a class
        /// </summary>
        public string Name { get { return _name; } }

        /// <summary>
        /// Get description of a type of processing, to assing user friendly decription to the instance of a class
        /// </summary>
        public string Desc { get { return _desc; } }

        /// <summary>
        /// Main schedule, which blocks should be adjusting
        /// </summary>
        public string MainSchedule { get; set; }


        #region ICloneable Members

        /// <summary>
        /// Make a copuy (clone) of a class
        /// </summary>
        /// <returns>New instance of clone object</returns>
        public object Clone()
        {
            // this class is simple, only one level, so simple memberwise copy
            return this.MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// A time range paired with a processing setup. Clone is memberwise, which copies the DateTime
    /// values.
    /// </summary>
    public class ExecutionParams : ICloneable
    {
        public ExecutionParams()
        {
            // DateTime.Now is read twice, so To can be a few ticks later than From.
            this.From = DateTime.Now;
            this.To = DateTime.Now;
        }

        public DateTime From { get; set; }
        public DateTime To { get; set; }

        #region ICloneable Members

        /// <summary>
        /// Make a copuy (clone) of a class
        /// </summary>
        /// <returns>New instance of clone object</returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
