using System;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Placement of a plan's spot in a block (row of mp_positions).
	/// </summary>
	public class Position : BusinessEntity
	{
		public Position(int id) : base(id)
		{
		}

		public short BlockNumber { get; set; }
		public DateTime Date { get; set; }
		public bool First { get; set; }
		public MediaPlan MediaPlan { get; set; }
		public short PlanNumber { get; set; }
		public bool? Released { get; set; }
		public DateTime? ReleaseDate { get; set; }
		public User User { get; set; }
		public int Version { get; set; }
	}

	/// <summary>
	/// Attributes of a placement in one schedule (row of mp_position_replacement). Bonus reads false
	/// when it was never set.
	/// </summary>
	public class PositionAttribute
	{
		private bool? bonus = false;

		public PositionAttribute()
		{
			// Not saved yet: SaveBlocks inserts attributes with a negative id and updates the others.
			Id = -1;
			Placement = TrailerPlacementMethod.Unbound;
		}

		public PositionAttribute(int id) : this()
		{
			Id = id;
		}

		public PositionAttribute(PositionAttribute copy)
		{
			Id = copy.Id;
			PositionId = copy.PositionId;
			ScheduleId = copy.ScheduleId;
			ApplyAttributes(copy);
		}

		public int Id { get; set; }
		public int PositionId { get; set; }
		public int ScheduleId { get; set; }
		public TrailerPlacementMethod Placement { get; set; }
		public bool? Released { get; set; }
		public DateTime? ReleaseDate { get; set; }

		public bool? Bonus
		{
			get { return bonus ?? false; }
			set { bonus = value; }
		}

		/// <summary>
		/// Takes the placement, bonus and release state of another attribute; ids stay.
		/// </summary>
		public void ApplyAttributes(PositionAttribute other)
		{
			Placement = other.Placement;
			bonus = other.bonus;
			Released = other.Released;
			ReleaseDate = other.ReleaseDate;
		}
	}

	/// <summary>
	/// Spots of a plan in one grid block.
	/// </summary>
	public class MediaPlanBlock
	{
		public GridBlock GridBlock { get; set; }
		public MediaPlan MediaPlan { get; set; }
		public User User { get; set; }
		public int PositionId { get; set; }
		public DateTime Date { get; set; }
		public bool First { get; set; }
		public ReferenceSet<Phonogram> Phonograms { get; set; }
	}
}
