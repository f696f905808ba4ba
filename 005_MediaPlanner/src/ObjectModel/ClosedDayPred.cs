/*
 * Matches a ClosedDay with the same network id and exactly the same DateTime, time of day
 * included.
 */
using System;

namespace MediaPlanner.ObjectModel
{
	public class ClosedDayPred
	{
		int NetworkId;
		DateTime Day;

		public ClosedDayPred(int networkId, DateTime day)
		{
			NetworkId = networkId;
			Day = day;
		}

		public bool ContainsDay(ClosedDay closedDay)
		{
			return (closedDay.NetworkId == NetworkId && closedDay.Day == Day);
		}
	}
}
