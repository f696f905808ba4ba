using System;
using System.Collections.Generic;
using MediaPlanner.ObjectModel;

namespace MediaPlanner
{
	/// <summary>
	/// Границы статусов медиапланов, чьи ролики MediaGrid читает в расписание: from Agreed through
	/// Closed (the MediaPlanStatus values).
	/// </summary>
	public enum MediaPlanState
	{
		Agreed = MediaPlanStatus.Agreed,
		Printed = MediaPlanStatus.Closed
	}

	/// <summary>
	/// Тип атрибута в таблице ATTRIBS (1 is the phonograms' internal attribute).
	/// </summary>
	public enum AttributeType
	{
		Covenantee = 2
	}

	/// <summary>
	/// A day of a broadcast grid (grid_days): a week day (8 weekdays, 9 weekend, 0 any) in a week,
	/// or a day of a month.
	/// </summary>
	public class GridDay
	{
		public int Id { get; set; }
		public int GridId { get; set; }
		public int? WeekDay { get; set; }
		public int? MonthNum { get; set; }
		public int? MonthDay { get; set; }
		public WeekType Week { get; set; }
	}

	/// <summary>
	/// Which block types MediaGridView shows, and whether empty rows and columns are hidden.
	/// </summary>
	public class MediaGridFilterSet
	{
		private readonly Dictionary<GridBlockType, bool> types = new Dictionary<GridBlockType, bool>();
		private bool hideEmptyRows;
		private bool hideEmptyColumns;

		public event EventHandler FiltersChanged;

		public bool this[GridBlockType type]
		{
			get { return Contains(type); }
			set { types[type] = value; OnFiltersChanged(); }
		}

		public bool Contains(GridBlockType type)
		{
			bool shown;
			return types.TryGetValue(type, out shown) && shown;
		}

		public bool HideEmptyRows
		{
			get { return hideEmptyRows; }
			set { hideEmptyRows = value; OnFiltersChanged(); }
		}

		public bool HideEmptyColumns
		{
			get { return hideEmptyColumns; }
			set { hideEmptyColumns = value; OnFiltersChanged(); }
		}

		/// <summary>
		/// Takes every setting of the other set, and raises FiltersChanged once.
		/// </summary>
		public void AddRange(MediaGridFilterSet other)
		{
			foreach (KeyValuePair<GridBlockType, bool> pair in other.types)
				types[pair.Key] = pair.Value;
			hideEmptyRows = other.hideEmptyRows;
			hideEmptyColumns = other.hideEmptyColumns;
			OnFiltersChanged();
		}

		private void OnFiltersChanged()
		{
			if (FiltersChanged != null)
				FiltersChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// A spot's place and per-schedule attributes, kept by MediaGridView to put them back after a rebuild.
	/// </summary>
	public class RecycleSpotData
	{
		public RecycleSpotData(int row, int column, ReferenceSet<Phonogram>.ReferenceItem item)
		{
			Row = row;
			Column = column;
			Id = item.Id;
			Spot = item.Value;
			Version = item.Version;
			Parameters = new Dictionary<int, PositionAttribute>();
			foreach (int schedule in item.Parameters)
				Parameters[schedule] = item[schedule];
		}

		public int Row { get; private set; }
		public int Column { get; private set; }
		public int Id { get; private set; }
		public Phonogram Spot { get; private set; }
		public int Version { get; private set; }
		public IDictionary<int, PositionAttribute> Parameters { get; private set; }
	}

	/// <summary>
	/// MediaGridView.MetadataChanged after the shown version range changed.
	/// </summary>
	public class UpdateVersionEventArgs : EventArgs
	{
		public UpdateVersionEventArgs(int from, int to)
		{
			From = from;
			To = to;
		}

		public int From { get; private set; }
		public int To { get; private set; }
	}
}
