using System;
using System.Collections.Generic;
using MediaPlanner.Properties;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Day column of a tariff scale (mp_base_costs.day): any day (0), a weekday (1 = Monday ...
	/// 7 = Sunday) or one specific date (SpecificDayValue, the date in mp_base_costs.date).
	/// </summary>
	public class Day : IComparable<Day>
	{
		public const short SpecificDayValue = 8;

		public static readonly Day AnyDay = new Day(0, null);

		private readonly short value;
		private readonly DateTime? dateTime;

		private Day(short value, DateTime? dateTime)
		{
			this.value = value;
			this.dateTime = dateTime;
		}

		public short Value
		{
			get { return value; }
		}

		/// <summary>
		/// The date of a specific day; null for the others.
		/// </summary>
		public DateTime? DateTime
		{
			get { return dateTime; }
		}

		public static IEnumerable<Day> PredefinedDays
		{
			get
			{
				yield return AnyDay;
				for (short i = 1; i <= 7; i++)
					yield return FromValue(i);
			}
		}

		public static Day FromValue(short value)
		{
			if (value < 0 || value >= SpecificDayValue)
				throw new ArgumentOutOfRangeException("value");
			return value == 0 ? AnyDay : new Day(value, null);
		}

		public static Day FromDate(System.DateTime date)
		{
			return new Day(SpecificDayValue, date.Date);
		}

		public bool IsThatDate(System.DateTime date)
		{
			if (value == 0)
				return true;
			if (value == SpecificDayValue)
				return dateTime.Value == date.Date;
			return value == ((int)date.DayOfWeek + 6) % 7 + 1;
		}

		/// <summary>
		/// Specific dates (by date) come first, then the weekdays, then any day, so that the first
		/// matching cost of a sorted list is the most specific one.
		/// </summary>
		public int CompareTo(Day other)
		{
			int rank = Rank, otherRank = other.Rank;
			if (rank != otherRank)
				return rank.CompareTo(otherRank);
			return value == SpecificDayValue ? dateTime.Value.CompareTo(other.dateTime.Value) : value.CompareTo(other.value);
		}

		private int Rank
		{
			get { return value == SpecificDayValue ? 0 : value == 0 ? 2 : 1; }
		}

		public override bool Equals(object obj)
		{
			Day other = obj as Day;
			return other != null && other.value == value && other.dateTime == dateTime;
		}

		public override int GetHashCode()
		{
			return value ^ dateTime.GetHashCode();
		}

		public override string ToString()
		{
			if (value == 0)
				return Resources.Str_AnyDay;
			if (value == SpecificDayValue)
				return dateTime.Value.ToShortDateString();
			return Resources.ResourceManager.GetString("Str_" + (DayOfWeek)(value % 7), Resources.Culture);
		}
	}
}
