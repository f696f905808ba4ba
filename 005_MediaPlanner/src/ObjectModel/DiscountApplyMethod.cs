/*
 * Maps the stored apply-method code to one of three fixed instances and to the localized title of
 * each. The constructor is private, so these three are the only instances and can be compared by
 * reference.
 */
using System;
using MediaPlanner.Properties;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// How a discount comes into a plan (mp_discount_values.apply_method): by itself (0), chosen by
	/// the manager (1) or not at all (2).
	/// </summary>
	public class DiscountApplyMethod
	{
		public static readonly DiscountApplyMethod Auto = new DiscountApplyMethod(0);
		public static readonly DiscountApplyMethod Manual = new DiscountApplyMethod(1);
		public static readonly DiscountApplyMethod NotApply = new DiscountApplyMethod(2);

		private readonly short value;

		private DiscountApplyMethod(short value)
		{
			this.value = value;
		}

		public short Value
		{
			get { return value; }
		}

		public string Title
		{
			get
			{
				switch (value)
				{
					case 0: return Resources.Str_DiscountApplyMethod_Auto;
					case 1: return Resources.Str_DiscountApplyMethod_Manual;
					// Only code 2 can reach this branch, since no other instance can be built.
					default: return Resources.Str_DiscountApplyMethod_NotApply;
				}
			}
		}

		public static DiscountApplyMethod FromValue(short value)
		{
			switch (value)
			{
				case 0: return Auto;
				case 1: return Manual;
				case 2: return NotApply;
				// Any other code, such as 3, is rejected rather than mapped to a default.
				default: throw new ArgumentException();
			}
		}

		public override string ToString()
		{
			return Title;
		}
	}
}
