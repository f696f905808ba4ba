using System;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Discount of a tariff scale with its range (row of mp_discount_values).
	/// </summary>
	public class DiscountValue : BusinessEntity, ICloneable
	{
		private int typeId = -1;

		public DiscountValue()
		{
			ApplyMethod = DiscountApplyMethod.Manual;
		}

		public DiscountValue(int id) : base(id)
		{
			ApplyMethod = DiscountApplyMethod.Manual;
		}

		public string Name { get; set; }
		public TariffScale TariffScale { get; set; }
		public double DefaultValue { get; set; }
		public double MinValue { get; set; }
		public double MaxValue { get; set; }
		public DiscountApplyMethod ApplyMethod { get; set; }
		public DiscountType Type { get; set; }
		public DiscountCombinationType DiscountCombinationType { get; set; }

		/// <summary>
		/// Id of the type; the one set here while Type is not loaded.
		/// </summary>
		public int TypeId
		{
			get { return Type == null ? typeId : Type.Id; }
			set { typeId = value; }
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
