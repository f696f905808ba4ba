using System;
using System.Drawing;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Payment against an account (row of mp_payments).
	/// </summary>
	public class Payment : BusinessEntity
	{
		public Payment()
		{
		}

		public Payment(int id) : base(id)
		{
		}

		public Account Account { get; set; }
		public DateTime PaymentDate { get; set; }
		public decimal Price { get; set; }
		public string OrderNumber { get; set; }
		public bool Barter { get; set; }
	}

	/// <summary>
	/// Way of payment of a plan (row of mp_payment_types); its id is the plan's payment_way.
	/// </summary>
	public class PaymentType : BusinessEntity
	{
		public PaymentType()
		{
		}

		public PaymentType(int id) : base(id)
		{
		}

		public PaymentType(string name, Color color)
		{
			Name = name;
			Color = color;
		}

		public string Name { get; set; }
		public Color Color { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
