namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Kind of discount (row of mp_discount_types). The ids of SpecialDiscounts are the system
	/// kinds.
	/// </summary>
	public class DiscountType : BusinessEntity
	{
		public DiscountType()
		{
			ApplyMethod = DiscountApplyMethod.Manual;
			ApplyType = DiscountApplyType.Discount;
		}

		public DiscountType(int id) : base(id)
		{
			ApplyMethod = DiscountApplyMethod.Manual;
			ApplyType = DiscountApplyType.Discount;
		}

		public string Name { get; set; }
		public DiscountApplyMethod ApplyMethod { get; set; }
		public DiscountApplyType ApplyType { get; set; }

		/// <summary>
		/// The name shown to the user: the stored one.
		/// </summary>
		public string LocalizeName
		{
			get { return Name; }
		}

		/// <summary>
		/// Placement surcharges (first, second, third, last place) are shown per spot, not among the
		/// plan's discounts of a report.
		/// </summary>
		public bool ShowInReport
		{
			get
			{
				SpecialDiscounts kind = (SpecialDiscounts)Id;
				return kind != SpecialDiscounts.FirstPlace && kind != SpecialDiscounts.SecondPlace &&
					kind != SpecialDiscounts.ThirdPlace && kind != SpecialDiscounts.LastPlace;
			}
		}

		public override string ToString()
		{
			return LocalizeName;
		}
	}
}
