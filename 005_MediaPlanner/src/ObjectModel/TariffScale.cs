/*
 * A tariff scale for a network: its validity period, default and in-use flags, discount cap,
 * exchange rate and bonus spot limit, plus lists of discount values, base costs and media plans.
 * The three lists are created with the object and have no setters, so callers fill them in place.
 * IsActive is derived from EndDate and today's date. The bonus limit is stored as text, and
 * MaxBonusCount reads it either as a plain count or as a percentage, with
 * IsMaxBonusCountPercentage telling the two apart. DefaultScaleUsed and InUseString render the
 * flags as localized yes or no strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MediaPlanner.ObjectModel
{
    public class TariffScale : BusinessEntity
    {
        private string name;
        private Network network;
        private DateTime beginDate;
        private DateTime? endDate;
        private bool defaultScale;
        private decimal maxDiscountPercent;
        private decimal exchangeRate;
        private string maxBonusSpots;

        private readonly List<DiscountValue> discountValues = new List<DiscountValue>();
        private readonly List<BaseCost> baseCosts = new List<BaseCost>();
        private IList<MediaPlan> mediaPlans = new List<MediaPlan>();

        /// <summary>
        /// Starts valid from today with an exchange rate of 1. The id constructor does not run
        /// this, so it leaves BeginDate at default(DateTime) and the exchange rate at 0.
        /// </summary>
        public TariffScale()
        {
            beginDate = DateTime.Now.Date;
            endDate = null;
            defaultScale = false;
            exchangeRate = (decimal)1;
        }

        public TariffScale(int id)
            : base(id)
        {
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public DateTime BeginDate
        {
            get { return beginDate; }
            set { beginDate = value; }
        }

        public DateTime? EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }

        // Используется ли тарифная сетка в МП
        [Browsable(false)]
        public bool InUse
        {
            // Not derived here; it holds whatever a caller assigns.
            get;
            set;
        }

        // Является ли тарифная сетка сеткой по умолчанию
        [Browsable(false)]
        public bool DefaultScale
        {
            get { return defaultScale;}
            set { defaultScale = value; }
        }

        // Данная сетка является активной для привязки
        // (не установлена дата ее деактивации)
        [Browsable(false)]
        public bool IsActive
        {
            get
            {
                // A scale with no end date is always active. Otherwise it stays active up to and
                // including the end date: ending today means active, ending yesterday means
                // inactive.
                if (endDate == null)
                    return true;

                if (DateTime.Now.Date <= endDate.Value)
                    return true;

                return false;
            }
        }

        public Network Network
        {
            get { return network; }
            set { network = value; }
        }

        public List<BaseCost> BaseCosts
        {
            get { return baseCosts; }
        }

        public decimal MaxDiscountPercent
        {
            get { return maxDiscountPercent; }
            set { maxDiscountPercent = value; }
        }

        [Browsable(false)]
        public string MaxBonusSpots
        {
            get { return maxBonusSpots; }
            set { maxBonusSpots = value; }
        }

        [Browsable(false)]
        public int MaxBonusCount
        {
            get
            {
                // For example, null or an empty string gives 0, "10" gives 10, and "15%" gives 15
                // after its last character is cut off. Only the percentage branch catches parse
                // errors and returns 0; a plain value that is not a number lets Convert's
                // exception propagate.
                if (String.IsNullOrEmpty(maxBonusSpots))
                    return 0;
                
                if (!IsMaxBonusCountPercentage)
                    return Convert.ToInt32(maxBonusSpots);
                
                try
                {
                    return Convert.ToInt32(maxBonusSpots.Substring(0, maxBonusSpots.Length - 1));
                }
                catch (Exception e)
                {
                    return 0;
                }
            }
        }

        [Browsable(false)]
        public bool IsMaxBonusCountPercentage
        {
            get
            {
                // Looks for '%' anywhere in the text. maxBonusSpots must be non-null here;
                // MaxBonusCount checks that before calling this.
                return maxBonusSpots.Contains('%');
            }
        }

        public decimal ExchangeRate
        {
            get { return exchangeRate; }
            set { exchangeRate = value; }
        }
        
        [Browsable(false)]
        public List<DiscountValue> DiscountValues
        {
            get { return discountValues; }
        }

        [Browsable(false)]
        public IList<MediaPlan> MediaPlans
        {
            get { return mediaPlans; }
        }

        public string DefaultScaleUsed
        {
            get { return DefaultScale ? Properties.Resources.Str_Yes : Properties.Resources.Str_No; }
        }

        public string InUseString
        {
            get { return InUse ? Properties.Resources.Str_Yes : Properties.Resources.Str_No; }
        }
    }
}
