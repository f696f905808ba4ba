/*
 * Marks one day as closed for a network; the second constructor stores its scheduleId argument as
 * NetworkId and leaves Id at 0.
 */
using System;

namespace MediaPlanner.ObjectModel
{
	public class ClosedDay
	{
		private int id;
		private int networkId;
		private DateTime day;

		public ClosedDay()
		{
		}

		public ClosedDay(int scheduleId, DateTime day)
		{
			this.networkId = scheduleId;
			this.day = day;
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		public int NetworkId
		{
			get { return networkId; }
			set { networkId = value; }
		}

		public DateTime Day
		{
			get { return day; }
			set { day = value; }
		}
	}
}
