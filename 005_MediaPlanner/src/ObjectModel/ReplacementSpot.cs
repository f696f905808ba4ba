using System;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Spot that replaces a spot of a multi-local plan in one schedule (row of mp_replacement).
	/// </summary>
	public class ReplacementSpot : ICloneable
	{
		public int Id { get; set; }
		public int ScheduleId { get; set; }
		public int SpotId { get; set; }
		public Phonogram Spot { get; set; }
		public bool LocalSpotUsed { get; set; }

		/// <summary>
		/// Id of the replacing spot, 0 when there is none.
		/// </summary>
		public int NewSpotId
		{
			get { return Spot == null ? 0 : Spot.Id; }
		}

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	/// <summary>
	/// Plan being edited elsewhere (row of locked_objects).
	/// </summary>
	public class LockedMediaplan
	{
		public int Id { get; set; }
		public int ScheduleId { get; set; }
		public string Name { get; set; }
		public string Owner { get; set; }
	}
}
