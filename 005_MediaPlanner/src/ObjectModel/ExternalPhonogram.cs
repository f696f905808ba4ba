using System.Collections.Generic;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Recording of the host's media database (row of ph) used as an item of a spot.
	/// </summary>
	public class ExternalPhonogram : IPhonogramItem
	{
		private readonly int id;
		private int? duration;

		public ExternalPhonogram(int id)
		{
			this.id = id;
		}

		public int Id
		{
			get { return id; }
		}

		public int DDB_ID { get; set; }
		public string Name { get; set; }
		public string FileName { get; set; }
		public string ID_Number { get; set; }
		public string Category { get; set; }
		public string Cast { get; set; }
		public string Voice { get; set; }
		public string Activity { get; set; }
		public bool RemovedFlag { get; set; }
		public int PlannedDuration { get; set; }
		public int SampleSize { get; set; }
		public int Frequency { get; set; }
		public int PhStart { get; set; }
		public int PhStop { get; set; }
		public int PhStartThis { get; set; }
		public int PhStartNext { get; set; }

		/// <summary>
		/// Text of a spoken item; empty for a recording.
		/// </summary>
		public virtual string Text { get; set; }

		/// <summary>
		/// Seconds; unless set, the span from start to stop mark at the recording's sample rate.
		/// </summary>
		public virtual int Duration
		{
			get
			{
				if (duration.HasValue)
					return duration.Value;
				return Frequency > 0 ? (PhStop - PhStart) / Frequency : 0;
			}
			set { duration = value; }
		}

		public virtual Dictionary<string, object> GetParameters()
		{
			return new Dictionary<string, object> { { "ph_id", Id } };
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// Attribute of the media database (row of ATTRIBS) with the values met.
	/// </summary>
	public class PhonogramAttribute : BusinessEntity
	{
		private readonly List<PhonogramAttributeValue> values = new List<PhonogramAttributeValue>();

		public PhonogramAttribute(int id) : base(id)
		{
		}

		public string Name { get; set; }

		public List<PhonogramAttributeValue> Values
		{
			get { return values; }
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// Value of an attribute (row of ATTRIB_VALS).
	/// </summary>
	public class PhonogramAttributeValue
	{
		private readonly int id;
		private readonly PhonogramAttribute attribute;

		public PhonogramAttributeValue(int id, PhonogramAttribute attribute)
		{
			this.id = id;
			this.attribute = attribute;
		}

		public int Id
		{
			get { return id; }
		}

		public PhonogramAttribute Attribute
		{
			get { return attribute; }
		}

		public string Text { get; set; }

		public override string ToString()
		{
			return Text;
		}
	}
}
