namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Legal entity of a customer (row of mp_organizations).
	/// </summary>
	public class Organization : BusinessEntity
	{
		public Organization()
		{
		}

		public Organization(int id) : base(id)
		{
		}

		public string Name { get; set; }
		public Covenantee Covenantee { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// Named value of an organization (row of mp_organization_attributes).
	/// </summary>
	public class OrganizationAttribute : BusinessEntity
	{
		public OrganizationAttribute()
		{
		}

		public OrganizationAttribute(int id) : base(id)
		{
		}

		public string Name { get; set; }
		public string Value { get; set; }
		public Organization Organization { get; set; }
	}
}
