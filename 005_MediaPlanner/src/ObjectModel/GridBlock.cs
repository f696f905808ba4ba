using System;
using System.Collections.Generic;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Block of the station's clock grid on one day (grid_blocks/play_blocks) with the spots placed
	/// in it. AcceptChanges marks the spots as saved; RejectChanges puts back the saved ones.
	/// </summary>
	public class GridBlock : BusinessEntity
	{
		private readonly ReferenceSet<Phonogram> phonograms = new ReferenceSet<Phonogram>();
		private List<ReferenceSet<Phonogram>.ReferenceItem> saved = new List<ReferenceSet<Phonogram>.ReferenceItem>();

		public GridBlock(int id) : base(id)
		{
		}

		public ReferenceSet<Phonogram> Phonograms
		{
			get { return phonograms; }
		}

		/// <summary>Day of the block.</summary>
		public DateTime Date { get; set; }
		public int Hour { get; set; }
		/// <summary>Start within the hour, ms.</summary>
		public int Offset { get; set; }
		/// <summary>Length, ms.</summary>
		public int Duration { get; set; }
		public int RunTime { get; set; }
		public GridBlockType Type { get; set; }
		public string Name { get; set; }
		public Clock Clock { get; set; }

		/// <summary>Start within the day.</summary>
		public TimeSpan DayOffset
		{
			get { return TimeSpan.FromHours(Hour) + TimeSpan.FromMilliseconds(Offset); }
		}

		/// <summary>Start of the block.</summary>
		public DateTime DateTime
		{
			get { return Date.Date + DayOffset; }
		}

		public DateTime GetBeginTime()
		{
			return DateTime;
		}

		public void AcceptChanges()
		{
			phonograms.ClearRemovedItems();
			saved = new List<ReferenceSet<Phonogram>.ReferenceItem>(phonograms);
		}

		public void RejectChanges()
		{
			phonograms.Clear();
			foreach (ReferenceSet<Phonogram>.ReferenceItem item in saved)
				phonograms.Add(item);
			phonograms.ClearRemovedItems();
		}

		/// <summary>
		/// The later of two blocks; a null one loses.
		/// </summary>
		public static GridBlock Max(GridBlock block1, GridBlock block2)
		{
			if ((object)block1 == null)
				return block2;
			if ((object)block2 == null)
				return block1;
			return block2.DateTime > block1.DateTime ? block2 : block1;
		}

		/// <summary>
		/// Blocks compare by their start; a null block is neither earlier nor later.
		/// </summary>
		public static bool operator <(GridBlock block1, GridBlock block2)
		{
			return (object)block1 != null && (object)block2 != null && block1.DateTime < block2.DateTime;
		}

		public static bool operator >(GridBlock block1, GridBlock block2)
		{
			return block2 < block1;
		}

		/// <summary>
		/// A clock's block keeps its grid_blocks id in every hour and on every day the clock
		/// stands, so a block of the grid is its id at its start.
		/// </summary>
		public override bool Equals(object obj)
		{
			var block = obj as GridBlock;
			return base.Equals(obj) && (IsNew() || block.DateTime == DateTime);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() ^ DateTime.GetHashCode();
		}

		public override string ToString()
		{
			return DateTime.ToString();
		}
	}
}
