/*
 * Computes the cost and the spot counts of a media plan from a tariff scale and the discounts in
 * use, and loads those scales, discounts and base costs through the control's DataAccessor. Spot
 * prices come from GetBlockInfo and GetSpotCost, which find a base cost by show type, hour and day
 * and add placement surcharges. Per-day results are cached in days and summed into running totals,
 * which Ensure fills lazily for each date of the plan. Setters and the Discard methods reset that
 * cache, and GetCost applies the common discount multiplier only on output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using MediaPlanner.ObjectModel;
using MediaPlannerObjectModel = MediaPlanner.ObjectModel;
using System.Collections;
using System.Linq;
using Wintellect.PowerCollections;

namespace MediaPlanner
{
	internal class Tariffication
	{
		/// <summary>
		/// Cache of per-day results, keyed by date; the running totals below are always the sum of
		/// the entries here.
		/// </summary>
		private readonly Dictionary<DateTime, DayInfo> days = new Dictionary<DateTime, DayInfo>();

		private MediaPlannerControl component;
		
		private IGridView mediaGridView;
		private MediaPlannerObjectModel.MediaPlan mediaPlan;
		private IEnumerable<UsedDiscount> discounts;

		private int phonogramsCount;
		private int bonusCount;
		private bool countReleasedOnly;
		/// <summary>
		/// cost leaves out bonus spots, while fullCost includes them.
		/// </summary>
		private decimal cost;
		private decimal fullCost;
		/// <summary>
		/// Set once Ensure has filled the totals; any Discard call clears it so that the next read
		/// recomputes them.
		/// </summary>
		private bool actual;
		private bool useDiscounts = false;
		private Dictionary<MediaPlanner.ObjectModel.SpecialDiscounts, MediaPlanner.ObjectModel.UsedDiscount> specialUsedDiscounts = null;

		public Tariffication(MediaPlannerControl component)
		{
			this.component = component;
		}

		public int PhonogramsCount
		{
			get
			{
				Ensure();
				return phonogramsCount; 
			}
		}

		public int BonusCount
		{
			get
			{
				Ensure();
				return bonusCount; 
			}
		}

		public bool UseDiscounts
		{
			get { return useDiscounts; }
			// Changing this drops the cached totals, because placement surcharges that depend on
			// it are stored in them.
			set
			{
				if (useDiscounts == value)
					return;
				useDiscounts = value;
				DiscardGrid();
			}
		}

		public void DiscardGrid()
		{
			// Drops every cached day and zeroes the totals, so the next Ensure recomputes the
			// whole plan range.
			phonogramsCount = 0;
			bonusCount = 0;
			cost = new decimal(0);
			fullCost = new decimal(0);
			days.Clear();
			actual = false;
		}

		public void DiscardDay(DateTime date)
		{
			// Takes one day's share out of the totals and forgets that day, so the next Ensure
			// recomputes only that date and adds it back.
			DayInfo day;
			if (days.TryGetValue(date, out day))
			{
				phonogramsCount -= day.PhonogramsCount;
				bonusCount -= day.BonusCount;
				cost -= day.Cost;
				fullCost -= day.FullCost;
				days.Remove(date);
			}
			actual = false;
		}

		public void SetupTariffScale(MediaPlanner.ObjectModel.TariffScale tariffScale)
		{
			// The scale passed in has its DiscountValues and BaseCosts replaced with fresh rows
			// from the database.
			DiscardGrid();
			LoadDiscountValues(tariffScale);
			LoadBaseCosts(tariffScale);
		}

		public MediaPlanner.ObjectModel.TariffScale GetTariffScale(MediaPlanner.ObjectModel.Network network)
		{
			Dictionary<String, object> param = new Dictionary<string, object>();
			param["networkID"] = network.Id;
			// Picks the scale with the latest begin_date for the network; null when the network
			// has none.
			DataTable tables = component.DataAccessor.Select(@"select top 1 * from mp_tariff_scales 
				where network_id = @networkID order by begin_date desc", param);

			if (tables.Rows.Count == 0)
				return null;

			MediaPlanner.ObjectModel.TariffScale tariffScale = RowToTariffScale(tables.Rows[0], network);
			LoadDiscountValues(tariffScale);
			LoadBaseCosts(tariffScale);

			return tariffScale;
		}

		public bool TariffScaleExists(MediaPlanner.ObjectModel.Network network)
		{
			Dictionary<String, object> param = new Dictionary<string, object>();
			param["networkID"] = network.Id;
			DataTable tables = component.DataAccessor.Select(@"select top 1 id from mp_tariff_scales 
				where network_id = @networkID order by begin_date desc", param);

			return tables.Rows.Count > 0;
		}

		public IGridView MediaGridView
		{
			get { return mediaGridView; }
			set
			{
				if (Object.ReferenceEquals(mediaGridView, value))
					return;
				mediaGridView = value;
				DiscardGrid();
			}
		}

		public MediaPlanner.ObjectModel.MediaPlan MediaPlan
		{
			get
			{
				return mediaPlan;
			}
			set
			{
				mediaPlan = value; 
			}
		}

		public IEnumerable<UsedDiscount> Discounts
		{
			get
			{
				return discounts;
			}
			set
			{
				if (Object.ReferenceEquals(discounts, value))
					return;
				discounts = value;
				// Dropping the special-discount map makes SpecialUsedDiscounts rebuild it from the
				// new list on next use.
				specialUsedDiscounts = null;
				DiscardGrid();
			}
		}

		public bool CountReleasedOnly
		{
			get { return countReleasedOnly; }
			set
			{
				if (countReleasedOnly == value)
					return;
				countReleasedOnly = value;
				DiscardGrid();
			}
		}

		private DayInfo GetDayInfo(DateTime date)
		{
			// With no tariff scale or no discount list the day counts as zero spots and zero cost.
			if (MediaPlan.TariffScale == null || discounts == null)
				return new DayInfo(new decimal(0), new decimal(0), 0, 0);

            decimal d = new decimal(0);
            decimal fd = new decimal(0);
            int bonusCount = 0;
            int phonogramCount = 0;
            
            // GridBlockList is disposed after the day's blocks have been summed.
            using (GridBlockList list = mediaGridView.MediaGrid[date])
            {
                foreach (GridBlock gridBlock in list)
                {
                    DayInfo blockInfo = GetBlockInfo(gridBlock);
                    d += blockInfo.Cost;
                    fd += blockInfo.FullCost;
                    phonogramCount += blockInfo.PhonogramsCount;
                    bonusCount += blockInfo.BonusCount;
                }
            }

            return new DayInfo(d, fd, bonusCount, phonogramCount);
		}

		/// <summary>
		/// Turns the combined multiplier into a percentage off, caps it at MaxDiscountPercent and
		/// takes it off sum. Example: a multiplier of 0.855 gives 14.5%, so with a cap of 12 a sum
		/// of 1000 becomes 880. A multiplier above 1 gives a negative percentage, which raises sum.
		/// </summary>
		private decimal ApplyDiscounts(decimal sum)
		{
			if (mediaGridView == null || discounts == null || this.MediaPlan.TariffScale == null)
				return sum;

			List<DiscountValue> discountValues = UsedDiscountToDiscountValue(this.discounts);
			decimal value = (1 - GetCmnDiscountValue(discountValues)) * 100;

			value = Math.Min(value, this.MediaPlan.TariffScale.MaxDiscountPercent);
			sum -= sum * value / 100;

			return sum;
		}

		public static List<DiscountValue> UsedDiscountToDiscountValue(IEnumerable<UsedDiscount> usedDiscounts)
		{
			List<DiscountValue> discounts = new List<DiscountValue>();
			foreach (UsedDiscount ud in usedDiscounts)
			{
				// Only enabled discounts that have a type take part. DefaultValue is overwritten
				// with the chosen Value on the clone, not on ud.Discount itself.
				if (ud.Discount.Type != null && ud.Enabled)
				{
					DiscountValue dv = (DiscountValue)ud.Discount.Clone();
					dv.DefaultValue = ud.Value;
					discounts.Add(dv);
				}
			}
			return discounts;
		}

		/// <summary>
		/// Builds one cost multiplier. Additive discounts are summed first, ToPlus ones negated,
		/// and the sum becomes a factor; multiplicative ones then scale that factor. Example: an
		/// additive ToPlus 10 gives 1 - 0.10 = 0.9, and a multiplicative ToPlus 5 gives 0.9 * 0.95
		/// = 0.855. An empty list gives 1.
		/// </summary>
		public static decimal GetCmnDiscountValue(List<DiscountValue> discounts)
		{

			decimal disc = new decimal(0);
			// Discounts whose type id is in this fixed set are left out of the common multiplier.
			int[] spec_discounts = new int[] {2, 6, 7, 8};
			IEnumerable<DiscountValue> firstDiscounts = discounts.Where(delegate (DiscountValue x) { return !spec_discounts.Contains(x.Type.Id); });
			IEnumerable<DiscountValue> addDiscounts = firstDiscounts.Where(delegate(DiscountValue x) { return x.DiscountCombinationType == DiscountCombinationType.Addition;});

			foreach (DiscountValue dv in addDiscounts)
			{
				decimal v = (decimal)dv.DefaultValue;
				disc += (dv.Type.ApplyType == DiscountApplyType.ToPlus) ? -v : v;
			}
			disc = (disc / 100) + 1;

			IEnumerable<DiscountValue> multDiscounts = firstDiscounts.Where(delegate(DiscountValue x) { return x.DiscountCombinationType == DiscountCombinationType.Multiplication;});
			foreach (DiscountValue dv in multDiscounts)
			{
				decimal v = (decimal)dv.DefaultValue / 100;
				disc *= (dv.Type.ApplyType == DiscountApplyType.ToPlus) ? (1 - v) : (1 + v);
			}

			return disc;
		}

		/// <summary>
		/// Computes only the plan dates missing from days, so after DiscardDay just that date is
		/// recalculated.
		/// </summary>
		public void Ensure()
		{
			if (actual)
				return;

			// actual is set before the loop runs. With no grid view the totals are zeroed and no
			// days are cached.
			actual = true;
			if (mediaGridView == null)
			{
				cost = new decimal(0);
				fullCost = new decimal(0);
				bonusCount = 0;
				phonogramsCount = 0;
				return;
			}

			DateTime beginDate = MediaPlan.BeginDate;
			DateTime endDate = MediaPlan.EndDate;
			foreach (DateTime date in Utils.EachDay(beginDate, endDate))
			{
				if (!days.ContainsKey(date))
				{
					DayInfo dayInfo = GetDayInfo(date);
					cost += dayInfo.Cost;
					fullCost += dayInfo.FullCost;
					bonusCount += dayInfo.BonusCount;
					phonogramsCount += dayInfo.PhonogramsCount;
					days[date] = dayInfo;
				}
			}
		}

        /// <summary>
        /// Built from Discounts at first use and keyed by discount type id. Assigning new
        /// Discounts clears it so that it is rebuilt on next use.
        /// </summary>
        private Dictionary<MediaPlanner.ObjectModel.SpecialDiscounts, MediaPlanner.ObjectModel.UsedDiscount> SpecialUsedDiscounts
        {
            get 
            {
                // Later discounts with the same type id overwrite earlier ones in the map.
                if (specialUsedDiscounts == null)
                {
                    specialUsedDiscounts = new Dictionary<SpecialDiscounts, UsedDiscount>();

                    foreach (MediaPlanner.ObjectModel.UsedDiscount ud in this.Discounts)
                    {
                        if (ud.Discount.Type != null)
                            specialUsedDiscounts[(MediaPlanner.ObjectModel.SpecialDiscounts)ud.Discount.Type.Id] = ud; 
                    }
                }

                return specialUsedDiscounts; 
            }
        }
        
        /// <summary>
        /// Sums one block's spots. The result holds cost without bonuses, cost with bonuses, the
        /// bonus count and the spot count.
        /// </summary>
        private DayInfo GetBlockInfo(GridBlock block)
		{
			if (MediaPlan.TariffScale == null)
				return new DayInfo(new decimal(0), new decimal(0), 0, 0);

			decimal value = new decimal(0);
			decimal fullValue = new decimal(0);
			int phonogramsCount = 0;
			int bonusCount = 0;
			int phonogramsCountInActiveSchedules = 0;
			foreach (ReferenceSet<Phonogram>.ReferenceItem phRef in block.Phonograms)
			{
				// Spots from another grid version or another media plan are ignored.
				if (phRef.Version != mediaGridView.CurrentVersion)
					continue;
				if (phRef.Value.MediaPlan != MediaPlan)
					continue;
				Phonogram ph = phRef.Value;
				// The plan's own schedule takes precedence over the phonogram's current schedule.
				// A spot with no attribute for that schedule gets a default PositionAttribute.
				int scheduleId = mediaPlan.Schedule != null ? mediaPlan.Schedule.Id : ph.CurrentSchedule.Id;
				PositionAttribute positionAttribute = phRef.ContainsParam(scheduleId) ? phRef[scheduleId] : new PositionAttribute();
				// A DBNull Released means the release state is unknown. Such spots are still
				// counted when only released spots are wanted.
				bool? released = (object)positionAttribute.Released != DBNull.Value ? positionAttribute.Released : null;
				// Bonus must have a value here, because .Value on an empty nullable throws.
				bool bonus = positionAttribute.Bonus.Value;
				// With CountReleasedOnly set, spots explicitly marked unreleased add nothing to
				// the cost or to either count.
				if (countReleasedOnly && released.HasValue && !released.Value)
				{
					phonogramsCountInActiveSchedules++;
					continue;
				}
				if (bonus)
					bonusCount++;

				// List.Find returns the first match, so with BaseCosts sorted by Day the earliest
				// matching day entry wins.
				MediaPlanner.ObjectModel.BaseCost baseCost = MediaPlan.TariffScale.BaseCosts.Find(delegate(MediaPlanner.ObjectModel.BaseCost bc)
                {
                    return bc.ShowType == ph.Type && bc.Hour == block.Hour && bc.Day.IsThatDate(block.Date);
                });
				if (baseCost != null)
				{
					decimal temp = 0;
					// ForPlacement is a flat price, PerSecond multiplies by the duration, and
					// ForStepping multiplies by a ratio for the duration band. Any other type
					// leaves temp at 0.
					if (baseCost.TariffType == TariffScaleType.ForPlacement)
						temp = baseCost.Cost;
					else if (baseCost.TariffType == TariffScaleType.PerSecond)
						temp = (decimal)mediaGridView.GetPhonogramsDuration(new[] { ph }, ph.UsePlannedDuration) * baseCost.Cost;
					else if (baseCost.TariffType == TariffScaleType.ForStepping)
						temp = baseCost.Cost * GetStepTariffingRatio(MediaPlan.TariffScale.Id, mediaGridView.GetPhonogramsDuration(new[] { ph }, ph.UsePlannedDuration));
                    temp = temp + GetSpecialDiscountsGrowth(temp, positionAttribute);
					// PerSecond results are divided by 1000 and rounded to hundredths, using
					// Math.Round's default round-half-to-even. Example: 12345 becomes 1234.5, then
					// 1234, then 12.34.
					decimal tariff = (baseCost.TariffType == TariffScaleType.PerSecond) ? Math.Round(temp / 10) / 100 : temp;
					fullValue += tariff;
					// Bonus spots count only toward fullValue. A spot with no matching base cost
					// is still counted, at zero cost.
					if (!bonus)
						value += tariff;
				}
				phonogramsCount++;
				phonogramsCountInActiveSchedules++;
			}
			return new DayInfo(value, fullValue, bonusCount, phonogramsCount);
		}

        /// <summary>
        /// Returns the extra amount a placement surcharge adds to base_growth. It is zero when
        /// UseDiscounts is off or when the placement has no enabled entry.
        /// </summary>
        private decimal GetSpecialDiscountsGrowth(decimal base_growth, PositionAttribute attr)
        {
            if (!this.UseDiscounts || SpecialUsedDiscounts == null)
                return 0;
            
            if (attr.Placement == TrailerPlacementMethod.FirstInBlock)
            {
                return this.GetSpecialDiscountGrowth(base_growth, SpecialDiscounts.FirstPlace);
            }

            if (attr.Placement == TrailerPlacementMethod.SecondInBlock)
            {
                return this.GetSpecialDiscountGrowth(base_growth, SpecialDiscounts.SecondPlace);
            }

            if (attr.Placement == TrailerPlacementMethod.ThirdInBlock)
            {
                return this.GetSpecialDiscountGrowth(base_growth, SpecialDiscounts.ThirdPlace);
            }

            if (attr.Placement == TrailerPlacementMethod.LastInBlock && SpecialUsedDiscounts.ContainsKey(SpecialDiscounts.LastPlace))
            {
                return this.GetSpecialDiscountGrowth(base_growth, SpecialDiscounts.LastPlace);
            }

            return 0; 
        }

        private decimal GetSpecialDiscountGrowth(decimal base_growth, SpecialDiscounts discount_type)
        {
            if (!SpecialUsedDiscounts.ContainsKey(discount_type))
                return 0; 

            UsedDiscount ud = SpecialUsedDiscounts[discount_type];
            if (!ud.Enabled)
            {
                return 0;
            }

            // ud.Value is a percentage of the base. Example: a base of 1000 and a Value of 20 add
            // 200.
            return base_growth * (decimal)ud.Value / 100; 
        }

		/// <summary>
		/// Prices one spot the same way GetBlockInfo does. Bonus spots are priced in full, the
		/// common discounts are not applied, and an unreleased spot costs 0 when CountReleasedOnly
		/// is set.
		/// </summary>
		public decimal GetSpotCost(GridBlock block, ReferenceSet<Phonogram>.ReferenceItem phRef)
		{
			decimal value = 0.0m;
			if (MediaPlan.TariffScale == null)
				return value;
			if (phRef.Version != mediaGridView.CurrentVersion)
				return value;
			if (phRef.Value.MediaPlan != MediaPlan)
				return value;

			Phonogram ph = phRef.Value;
			int scheduleId = mediaPlan.Schedule != null ? mediaPlan.Schedule.Id : ph.CurrentSchedule.Id;
			PositionAttribute positionAttribute = phRef.ContainsParam(scheduleId) ? phRef[scheduleId] : new PositionAttribute();
			bool? released = (object)positionAttribute.Released != DBNull.Value ? positionAttribute.Released : null;
			if (countReleasedOnly && released.HasValue && !released.Value)
				return value;

			MediaPlanner.ObjectModel.BaseCost baseCost = MediaPlan.TariffScale.BaseCosts.Find(delegate(MediaPlanner.ObjectModel.BaseCost bc)
            {
                return bc.ShowType == ph.Type && bc.Hour == block.Hour && bc.Day.IsThatDate(block.Date);
            });

			if (baseCost != null)
			{
				decimal temp = 0;
				if (baseCost.TariffType == TariffScaleType.ForPlacement)
					temp = baseCost.Cost;
				else if (baseCost.TariffType == TariffScaleType.PerSecond)
					temp = (decimal)mediaGridView.GetPhonogramsDuration(new[] { ph }, ph.UsePlannedDuration) * baseCost.Cost;
                else if (baseCost.TariffType == TariffScaleType.ForStepping)
                    temp = baseCost.Cost * GetStepTariffingRatio(MediaPlan.TariffScale.Id, mediaGridView.GetPhonogramsDuration(new[] { ph }, ph.UsePlannedDuration));
                temp = temp + GetSpecialDiscountsGrowth(temp, positionAttribute);
				value = (baseCost.TariffType == TariffScaleType.PerSecond) ? Math.Round(temp / 10) / 100 : temp;     
			}
			return value;
		}

        /// <summary>
        /// Step tables per tariff scale id, loaded from the database once and shared under a lock.
        /// </summary>
        Dictionary<int, List<StepTariffingItem>> stepTariffingDictCache = new Dictionary <int,List<StepTariffingItem>>();   
    
		/// <summary>
		/// Returns the Ratio of the first step, by ascending minimum duration, whose IsBorder
		/// accepts the duration in seconds, or 0 when none does. That 0 makes a ForStepping spot
		/// free.
		/// </summary>
		public decimal GetStepTariffingRatio(int tariffScaleId, int phDuration)
		{
            
            List<StepTariffingItem> lst = new List<StepTariffingItem>();

            lock (stepTariffingDictCache)
            {
                if (!stepTariffingDictCache.ContainsKey(tariffScaleId))
                {
                    lst = component.DataAccessor.GetStepTariffingList(tariffScaleId);
                    lst.Sort(new StepTariffingItemComparer(StepTariffingItemComparer.SortType.byMinDuration));
                    stepTariffingDictCache[tariffScaleId] = lst; 
                }
                else
                {
                    lst = stepTariffingDictCache[tariffScaleId];
                }
            }
            
			foreach (StepTariffingItem sti in lst)
			{
				// Integer division drops the fraction, so 15999 becomes 15.
				if(sti.IsBorder(phDuration / 1000))
					return sti.Ratio;
			}
			return 0;
		}

		/// <summary>
		/// Computed directly every time, without Ensure or the day cache.
		/// </summary>
		public decimal GetBlockCost(GridBlock block, bool includeBonuses)
		{
			DayInfo blockInfo = GetBlockInfo(block);
			return (includeBonuses) ? blockInfo.FullCost : blockInfo.Cost;
		}

		public decimal GetCost(bool includeBonuses)
		{
			Ensure();
			decimal value = (includeBonuses) ? fullCost : cost;
			// Discounts are applied to the cached totals only on output, so the totals stay
			// undiscounted.
			return (!useDiscounts) ? value : ApplyDiscounts(value);
		}

		public int GetCount(bool includeBonuses)
		{
			Ensure();
			return (includeBonuses) ? phonogramsCount : phonogramsCount - bonusCount;
		}

		/// <summary>
		/// Equals bonusCount, because GetCount(false) subtracts it from phonogramsCount.
		/// </summary>
		public int GetBonusCount()
		{
			return GetCount(true) - GetCount(false);
		}

		public decimal GetBonusCost()
		{
			Ensure();
			// With discounts on, the bonus cost is the difference of the two discounted totals,
			// not the discounted difference.
			return (!useDiscounts) ? fullCost - cost : ApplyDiscounts(fullCost) - ApplyDiscounts(cost);
		} 

		private void LoadBaseCosts(MediaPlanner.ObjectModel.TariffScale ts)
		{
			List<MediaPlanner.ObjectModel.BaseCost> costs = component.DataAccessor.GetBaseCosts(ts);
			costs.Sort(delegate(MediaPlanner.ObjectModel.BaseCost bc1, MediaPlanner.ObjectModel.BaseCost bc2)
			{
				// Sorting by Day decides which entry BaseCosts.Find returns when several days
				// match a date.
				return bc1.Day.CompareTo(bc2.Day);
			});
			ts.BaseCosts.Clear();
			ts.BaseCosts.AddRange(costs);
		}

		private MediaPlanner.ObjectModel.TariffScale RowToTariffScale(DataRow row, MediaPlanner.ObjectModel.Network network)
		{
			int id = (int)row["id"];
			MediaPlanner.ObjectModel.TariffScale ts = new MediaPlanner.ObjectModel.TariffScale(id);
			ts.Network = network;
			ts.BeginDate = (DateTime)row["begin_date"];
			ts.MaxDiscountPercent = (short)row["max_persent"];
			// exchange is stored scaled by 100, so 7550 becomes 75.50.
			ts.ExchangeRate = (int)row["exchange"] / 100m;
			return ts;
		}

		private void LoadDiscountValues(MediaPlanner.ObjectModel.TariffScale ts)
		{
			ts.DiscountValues.Clear();

            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter["tariffID"] = ts.Id;
			DataTable tables = component.DataAccessor.Select(
                @"select * from mp_discount_values
				where tariff_scales_id = @tariffID order by mp_discount_values.id", parameter);
            
			foreach (DataRow row in tables.Rows)
			{
                DiscountValue dv = RowToDiscountValue(row, ts);
				ts.DiscountValues.Add(dv);
			}
            
			// Orders the values by combination type; the query's id order is only the starting
			// order.
			ts.DiscountValues.Sort(delegate(DiscountValue leftDiscount, DiscountValue rightDiscount)
			{
				return leftDiscount.DiscountCombinationType.CompareTo(rightDiscount.DiscountCombinationType);
			});
		}

		private DiscountValue RowToDiscountValue(DataRow row, MediaPlanner.ObjectModel.TariffScale ts)
		{
			int id = (int)row["id"];
			DiscountValue dv = new DiscountValue(id);
			dv.TariffScale = ts;
			dv.DefaultValue = (double)row["default_value_f"];
			dv.MinValue = (double)row["min_value_f"];
			dv.MaxValue = (double)row["max_value_f"];
			dv.Name = (string)row["name"];
			dv.ApplyMethod = DiscountApplyMethod.FromValue((short)row["apply_method"]);
			// apply_type on the row, when present, overrides the ApplyType of the loaded discount
			// type. A null combination_type means Addition.
			if (row["type_id"] != DBNull.Value)
				dv.TypeId = (int)row["type_id"];
			int? typeID = (row["type_id"] != DBNull.Value) ? (int?)row["type_id"] : null;
			dv.Type = typeID.HasValue ? component.DataAccessor.GetDiscountType(typeID.Value) : null;
			short? applyType = (row["apply_type"] != DBNull.Value) ? (short?)row["apply_type"] : null;
			if (dv.Type != null && applyType.HasValue)
				dv.Type.ApplyType = (DiscountApplyType)applyType.Value;
			dv.DiscountCombinationType = (row["combination_type"] == DBNull.Value) ? DiscountCombinationType.Addition : (DiscountCombinationType)Convert.ToInt32(row["combination_type"]);
			return dv;
		}

		/// <summary>
		/// Builds the list shown for a plan, following the order of the scale's DiscountValues.
		/// Each stored row whose discount is still in the scale and is not NotApply is added
		/// enabled. Every other applicable discount gets a new entry that is enabled only when its
		/// method is Auto.
		/// </summary>
		public UsedDiscountsList GetUsedDiscounts(MediaPlanner.ObjectModel.MediaPlan mediaPlan)
		{
			MediaPlanner.ObjectModel.TariffScale ts = mediaPlan.TariffScale;
			UsedDiscountsList result = new UsedDiscountsList();
			if (ts == null)
				return result;

			List<UsedDiscount> usedDiscounts = new List<UsedDiscount>();
			if (!mediaPlan.IsNew())
			{
				Dictionary<String, object> param = new Dictionary<String, object>();
				param["mediaplanID"] = mediaPlan.Id;
				DataTable tables = component.DataAccessor.Select("select * from mp_used_discounts where mediaplans_id = @mediaplanID", param);
				foreach (DataRow row in tables.Rows)
				{
					UsedDiscount ud = new UsedDiscount((int)row["id"]);
					ud.Value = (short)row["manager_value"];
					ud.MediaPlan = mediaPlan;
					int discountID = (int)row["discount_values_id"];
					// A stored row whose discount id is no longer in the scale is dropped.
					ud.Discount = Algorithms.FindFirstWhere(ts.DiscountValues, dv => dv.Id == discountID);
					ud.Enabled = true;
					if (ud.Discount != null && ud.Discount.ApplyMethod != DiscountApplyMethod.NotApply)
						usedDiscounts.Add(ud);
				}
			}

			foreach (DiscountValue dv in ts.DiscountValues)
			{
				if (usedDiscounts.Exists(ud => Object.Equals(ud.Discount, dv)))
				{
					// Every stored row for the same discount is kept, so duplicates in the table
					// appear more than once.
					usedDiscounts.FindAll(ud => Object.Equals(ud.Discount, dv)).ForEach(delegate(UsedDiscount ud)
					{
						result.Add(ud);
					});
				}
				else if (dv.ApplyMethod != DiscountApplyMethod.NotApply)
				{
					UsedDiscount ud = new UsedDiscount(dv);
					ud.MediaPlan = mediaPlan;
					ud.Enabled = dv.ApplyMethod == DiscountApplyMethod.Auto;
					result.Add(ud);
				}
			}
			return result;
		}

		#region UsedDiscountsList

		public class UsedDiscountsList : BindingList<UsedDiscount>, ICloneable
		{
			public UsedDiscountsList()
			{
				// The list is fixed in size for binding; entries are only toggled or edited.
				AllowNew = false;
				AllowRemove = false;
			}

			/// <summary>
			/// Writes the list back, one row per entry. New enabled entries are inserted and take
			/// the returned Id, saved disabled ones are deleted, and saved enabled ones are
			/// updated. New disabled entries are left unsaved.
			/// </summary>
			public void Update(MediaPlannerControl component)
			{
				foreach (UsedDiscount ud in this)
				{
					if (ud.IsNew() && ud.Enabled)
						ud.Id = component.DataAccessor.AddUsedDiscount(ud);
					else if (!ud.IsNew() && !ud.Enabled)
						component.DataAccessor.DeleteUsedDiscount(ud);
					else if (!ud.IsNew() && ud.Enabled)
						component.DataAccessor.UpdateUsedDiscount(ud);
				}
			}

			public object Clone()
			{
				UsedDiscountsList result = new UsedDiscountsList();
				foreach (UsedDiscount ud in this)
				{
					// Each entry is cloned, so changes to the copy's items do not reach this
					// list's item objects.
					result.Add(((UsedDiscount)ud.Clone()));
				}
				return result;
			}

		}

		#endregion

		#region DayInfo
		/// <summary>
		/// Immutable result for one day or one block, holding cost without bonuses, cost with
		/// bonuses, bonus count and spot count.
		/// </summary>
		private class DayInfo
		{
			public readonly decimal Cost;
			public readonly decimal FullCost;
			public readonly int BonusCount;
			public readonly int PhonogramsCount;

			public DayInfo(decimal cost, decimal fullCost, int bonusCount, int phonogramsCount)
			{
				this.Cost = cost;
				this.FullCost = fullCost;
				this.BonusCount = bonusCount;
				this.PhonogramsCount = phonogramsCount;
			}
		}
		#endregion

	}
}
