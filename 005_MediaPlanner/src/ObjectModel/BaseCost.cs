namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Cost of one hour of one day for one show type in a tariff scale (row of mp_base_costs).
	/// </summary>
	public class BaseCost : BusinessEntity
	{
		public BaseCost()
		{
		}

		public BaseCost(int id) : base(id)
		{
		}

		public decimal Cost { get; set; }
		public Day Day { get; set; }
		public int Hour { get; set; }
		public SpotShowType ShowType { get; set; }
		public int SpotDuration { get; set; }
		public TariffScale TariffScale { get; set; }
		public TariffScaleType TariffType { get; set; }
	}
}
