using System;
using System.Collections.Generic;
using MediaPlanner.Collections;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Base costs of a tariff scale by hour (rows) and day (columns), as TarificationControl edits them.
	/// Removing a column raises ValueRemoved for each cost in it, then ColumnRemoved.
	/// </summary>
	public class BaseCostsTable
	{
		private readonly List<int> rows = new List<int>();
		private readonly List<Day> columns = new List<Day>();
		private readonly Dictionary<Day, Dictionary<int, BaseCost>> values = new Dictionary<Day, Dictionary<int, BaseCost>>();

		public event ItemEventHandler<Day> ColumnAdded;
		public event ItemEventHandler<Day> ColumnRemoved;
		public event ItemEventHandler<BaseCost> ValueRemoved;

		public IEnumerable<int> Rows { get { return rows; } }
		public IEnumerable<Day> Columns { get { return columns.ToArray(); } }
		public int ColumnCount { get { return columns.Count; } }

		public void AddRow(int hour)
		{
			if (!rows.Contains(hour))
				rows.Add(hour);
		}

		public bool ContainsColumn(Day day)
		{
			return columns.Contains(day);
		}

		/// <summary>A day already in the table is not added again.</summary>
		public void AddColumn(Day day)
		{
			if (ContainsColumn(day))
				return;
			columns.Add(day);
			values[day] = new Dictionary<int, BaseCost>();
			if (ColumnAdded != null)
				ColumnAdded(this, new ItemEventArgs<Day>(day));
		}

		public void RemoveColumn(Day day)
		{
			int index = columns.IndexOf(day);
			if (index < 0)
				return;
			Day removed = columns[index];
			columns.RemoveAt(index);
			foreach (BaseCost cost in values[removed].Values)
				if (ValueRemoved != null)
					ValueRemoved(this, new ItemEventArgs<BaseCost>(cost));
			values.Remove(removed);
			if (ColumnRemoved != null)
				ColumnRemoved(this, new ItemEventArgs<Day>(removed));
		}

		/// <summary>The cost at an hour and day, null when none; setting null clears the cell.</summary>
		public BaseCost this[int hour, Day day]
		{
			get
			{
				Dictionary<int, BaseCost> column;
				BaseCost cost;
				return values.TryGetValue(day, out column) && column.TryGetValue(hour, out cost) ? cost : null;
			}
			set
			{
				AddColumn(day);
				if (value == null)
					values[day].Remove(hour);
				else
					values[day][hour] = value;
			}
		}
	}

	/// <summary>
	/// A named set of schedules of a network (MediaPlannerComponentSettings.RegionItems).
	/// </summary>
	[Serializable]
	public class RegionItem
	{
		public RegionItem(int networkId, string name)
		{
			NetworkId = networkId;
			Name = name;
		}

		public int NetworkId { get; set; }
		public string Name { get; set; }
		public List<Schedule> ScheduleItems { get; set; }
	}
}
