using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using MediaPlanner.DataAccess;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Медиаплан: an advertising campaign of a customer (row of mp_mediaplans). Its spots and owners
	/// are read from the database when first asked for.
	/// </summary>
	public class MediaPlan : BusinessEntity, IMediaPlan
	{
		private readonly MediaPlanDBAccessor db;
		private List<Phonogram> phonograms;
		private Dictionary<short, Phonogram> numberPhonogramsMap;
		private List<User> owners;
		private MediaPlanSettings settings = new MediaPlanSettings();

		/// <summary>
		/// A new plan; it starts today, as a stored plan without spots does.
		/// </summary>
		public MediaPlan(MediaPlanDBAccessor db, bool fullLoad) : this(db, -1, fullLoad)
		{
			BeginDate = DateTime.Today;
		}

		/// <summary>
		/// fullLoad tells whether the loader fills the referenced objects or only their ids.
		/// </summary>
		public MediaPlan(MediaPlanDBAccessor db, int id, bool fullLoad) : base(id)
		{
			this.db = db;
			Status = MediaPlanStatus.None;
			Schedule = new Schedule();
			Blocks = new MediaPlanBlock[0];
			UsedDiscounts = new List<UsedDiscount>();
			ScheduleItems = new Dictionary<int, List<Schedule>>();
		}

		public string Name { get; set; }
		public DateTime BeginDate { get; set; }
		public DateTime EndDate { get; set; }
		public DateTime ModifyDate { get; set; }
		public MediaPlanStatus Status { get; set; }
		public MediaPlanStatus? PrevStatus { get; set; }
		public Covenantee Covenantee { get; set; }
		/// <summary>The plan's schedule; id -1 for a multi-local plan.</summary>
		public Schedule Schedule { get; set; }
		public TariffScale TariffScale { get; set; }
		public User UserCreator { get; set; }
		public decimal? Cost { get; set; }
		public decimal? ReleasedCost { get; set; }
		public PaymentType Payment { get; set; }
		public int? ReservTerm { get; set; }
		public DateTime? ReservDateFrom { get; set; }
		public MediaPlanType PlanType { get; set; }
		public Network Network { get; set; }
		public string Description { get; set; }
		public Organization Organization { get; set; }
		public MediaPlanBlock[] Blocks { get; set; }
		public IEnumerable<UsedDiscount> UsedDiscounts { get; set; }
		/// <summary>Schedules of a multi-local plan by network id.</summary>
		public Dictionary<int, List<Schedule>> ScheduleItems { get; set; }

		public MediaPlanSettings Settings
		{
			get { return settings; }
			set { settings = value ?? new MediaPlanSettings(); }
		}

		IEnumerable<MediaPlanBlock> IMediaPlan.Blocks
		{
			get { return Blocks; }
		}

		public IEnumerable<Phonogram> Phonograms
		{
			get
			{
				LoadPhonograms();
				return phonograms;
			}
		}

		public Dictionary<short, Phonogram> NumberPhonogramsMap
		{
			get
			{
				LoadPhonograms();
				return numberPhonogramsMap;
			}
		}

		private void LoadPhonograms()
		{
			if (phonograms != null)
				return;
			phonograms = IsNew() || db == null ? new List<Phonogram>() : db.GetPhonograms(this);
			numberPhonogramsMap = new Dictionary<short, Phonogram>();
			foreach (Phonogram ph in phonograms)
				numberPhonogramsMap[ph.PlanNumber] = ph;
		}

		public void ReloadPhonograms()
		{
			phonograms = null;
			LoadPhonograms();
		}

		public IEnumerable<User> GetOwners()
		{
			if (owners == null)
				PrepareOwnersFromDb();
			return owners;
		}

		public void SetOwners(IEnumerable<User> users)
		{
			owners = new List<User>(users);
		}

		public void PrepareOwnersFromDb()
		{
			owners = IsNew() || db == null ? new List<User>() : db.OwnersGet(Id);
		}

		public bool ContainsOwner(int userId)
		{
			foreach (User user in GetOwners())
				if (user.Id == userId)
					return true;
			return false;
		}

		public bool ScheduleExists(int scheduleId)
		{
			if (Schedule != null && Schedule.Id == scheduleId)
				return true;
			foreach (List<Schedule> schedules in ScheduleItems.Values)
				if (schedules.Exists(s => s.Id == scheduleId))
					return true;
			return false;
		}

		public static byte[] SerializSettings(MediaPlanSettings settings)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, settings ?? new MediaPlanSettings());
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Settings that cannot be read give the defaults.
		/// </summary>
		public static MediaPlanSettings DeSerializSettings(byte[] data)
		{
			try
			{
				using (MemoryStream stream = new MemoryStream(data))
					return (MediaPlanSettings)new BinaryFormatter().Deserialize(stream);
			}
			catch (Exception)
			{
				return new MediaPlanSettings();
			}
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// Where the plan's editor stood when it was closed (mp_mediaplans.settings).
	/// </summary>
	[Serializable]
	public class MediaPlanSettings
	{
		public int CurrentRow { get; set; }
		public DateTime CurrentBlockDate { get; set; }
	}
}
