using System;
using System.Collections.Generic;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Broadcast network (row of NETWORKS).
	/// </summary>
	public class Network : BusinessEntity
	{
		public Network()
		{
		}

		public Network(int id) : base(id)
		{
		}

		public string Name { get; set; }

		/// <summary>
		/// The active scale of this network that is marked default; failing that, the active one
		/// that began last. Null when the network has no active scale.
		/// </summary>
		public TariffScale GetCurrentTariffScale(List<TariffScale> scales)
		{
			TariffScale current = null;
			foreach (TariffScale scale in scales)
			{
				if (scale.Network == null || scale.Network.Id != Id || !scale.IsActive || scale.BeginDate > DateTime.Now)
					continue;
				if (current == null || (scale.DefaultScale && !current.DefaultScale) ||
					(scale.DefaultScale == current.DefaultScale && scale.BeginDate > current.BeginDate))
					current = scale;
			}
			return current;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
