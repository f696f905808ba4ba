/*
 * Holds one customer row with its contacts, agency, responsible manager and timestamps; it
 * displays as its name and clones shallowly.
 */
using System;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Заказчик (row of mp_covenantees).
	/// </summary>
	public class Covenantee : BusinessEntity, ICloneable
	{
		public Covenantee()
		{
		}

		public Covenantee(int id) : base(id)
		{
		}

		public string Name { get; set; }
		public string Contacts { get; set; }
		public string Agency { get; set; }
		public User ResponsibleManager { get; set; }
		public DateTime InsertionTime { get; set; }
		public DateTime ModificationTime { get; set; }

		public object Clone()
		{
			// MemberwiseClone copies the fields, so the original and the clone share one
			// ResponsibleManager object.
			return MemberwiseClone();
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
