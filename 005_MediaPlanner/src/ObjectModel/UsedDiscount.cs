/*
 * Ties a discount definition to a media plan, together with a chosen value and an on/off flag. It
 * also exposes display strings for grids: the discount name, a localized yes/no for the flag, and
 * localized labels for the apply and combination types. Clone copies the discount definition and
 * shares the media plan.
 */
using System;
using System.ComponentModel;

namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Порядок функций - Discount, Value, MediaPlan, Enabled
	/// </summary>
	public class UsedDiscount : BusinessEntity, ICloneable
    {
		#region [ Data ]

		private MediaPlan mediaPlan;
		private DiscountValue discount;

		private double value;
		private bool enabled;
		private int mediaplanId;
		
        #endregion // Data

		#region [ Constructor / Destructor ]

		/// <summary>
		/// The starting value is read from DefaultValue, so a null discount fails here; enabled
		/// starts false.
		/// </summary>
		public UsedDiscount(DiscountValue discount)
		{
			this.discount = discount;
			value = discount.DefaultValue;
		}

		/// <summary>
		/// Discount stays null here, so Name, DiscountType and CombinationType can be read only
		/// after Discount is assigned.
		/// </summary>
		public UsedDiscount(int id)
			: base(id)
		{ }

		#endregion // Constructor / Destructor

		#region [ Properties ]

		[Browsable(false)]
		public DiscountValue Discount
		{
			get { return discount; }
			set { discount = value; }
		}

		public double Value
		{
			get { return value; }
			set { this.value = value; }
		}

		[Browsable(false)]
		public MediaPlan MediaPlan
		{
			get { return mediaPlan; }
			set { mediaPlan = value; }
		}

		[Browsable(false)]
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		#endregion // Properties

		#region [ Own properties ]
		
		public string Name
        {
            get { return discount.Name; }
        }
        
        public string UseDiscount
        {
            get
            {
                if (enabled)
                    return Properties.Resources.Str_Yes;
                return Properties.Resources.Str_No;
            }
        }

        /// <summary>
        /// Apply types other than Discount and Margin give an empty string, as do unmatched
        /// combination types below.
        /// </summary>
        public string DiscountType
        {
            get
            {
                switch (discount.Type.ApplyType)
                {
                    case DiscountApplyType.Discount:
                        return Properties.Resources.Str_Discount;
                    case DiscountApplyType.Margin:
                        return Properties.Resources.Str_Margin;
                }
                return "";
            }
        }
        
        public string CombinationType
        {
            get
            {
                switch (discount.DiscountCombinationType)
                {
                    case DiscountCombinationType.Addition:
                        return Properties.Resources.Str_Addition;
                    case DiscountCombinationType.Multiplication:
                        return Properties.Resources.Str_Multiplication;
                }
                return "";
            }
        }

		/// <summary>
		/// While MediaPlan is null the stored id is returned as set. Once a plan is attached, its
		/// Id wins and overwrites the stored field: set 5, then attach a plan with Id 7, and the
		/// getter returns 7.
		/// </summary>
		public int MediaplanId
		{
			get
			{
				if (MediaPlan != null)
					mediaplanId = MediaPlan.Id;
				return mediaplanId;
			}
			set { mediaplanId = value; }
		}

		#endregion // Own properties

		#region [ Methods ]

		#region ICloneable Members

		public object Clone()
		{
			// The media plan is shared by reference while the discount is cloned, so edits to the
			// copy's discount leave the source's untouched.
			var t = new UsedDiscount(Id) { MediaPlan = mediaPlan, Discount = (DiscountValue)discount.Clone(), Value = value, Enabled = enabled, MediaplanId = mediaplanId };
			// The source's Id is assigned to the cloned discount so both point at the same
			// discount record.
			t.Discount.Id = discount.Id;
			return t;
		}

		#endregion

		#endregion // Methods
	}
}
