/*
 * Holds one session's identity for activity tracking: a new Guid per instance, a settable owner
 * and refresh offset, and a live timestamp.
 */
using System;

namespace MediaPlanner.ObjectModel
{
	public class ActiveMediaplan
	{
        private Guid id = Guid.NewGuid();

        public ActiveMediaplan()
        {}

        public Guid Id 
        {
            get { return this.id;}
        }

        public DateTime ActiveTime
        {
            // Nothing is stored here, so each read returns the current local time.
            get { return DateTime.Now; }
        }

        public int UpdateTimeOffset { get; set; }

        public string Owner { get; set; }
    }
}
