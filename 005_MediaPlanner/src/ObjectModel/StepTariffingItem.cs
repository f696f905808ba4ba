/*
 * Defines a step tariffing item: a duration range with a ratio, tied to a tariff scale. It also
 * defines a comparer that sorts these items by one key chosen when the comparer is built. IsBorder
 * tests whether a duration falls inside the item's range, and CreateCopy makes an independent item
 * with the same id and values.
 */
namespace MediaPlanner.ObjectModel
{   
    using System;

    public class StepTariffingItemComparer : System.Collections.Generic.IComparer<StepTariffingItem>
    {
        public enum SortType
        {
            byId,
            byScaleId,
            byMinDuration,
            byMaxDuration,
            byRatio
        }

        /// <summary>
        /// The sort key is fixed in the constructor and cannot be changed afterwards, so sorting by
        /// another key needs a new comparer.
        /// </summary>
        private SortType CurrentSortType;

        public StepTariffingItemComparer(SortType sortType) {
            CurrentSortType = sortType;
        }

        /// <summary>
        /// A null on either side compares as equal. Otherwise "less than" on the chosen key
        /// gives -1, "greater than" gives 1, and equal keys give 0.
        /// </summary>
        public int Compare(StepTariffingItem object1, StepTariffingItem object2) {
            if (object1 == null || object2 == null)  {
                return 0;
            }

            switch (CurrentSortType)
            {
                case SortType.byId:
                    // Example with byId: ids 3 and 7 give -1, 7 and 3 give 1, and 5 and 5 give 0.
                    return (object1.Id < object2.Id)? -1:((object1.Id > object2.Id)? 1:0);
                case SortType.byScaleId:
                    return (object1.TariffScaleId < object2.TariffScaleId)? -1:((object1.TariffScaleId > object2.TariffScaleId)? 1:0);
                case SortType.byMinDuration:
                    return (object1.MinDuration < object2.MinDuration)? -1:((object1.MinDuration > object2.MinDuration)? 1:0);
                case SortType.byMaxDuration:
                    return (object1.MaxDuration < object2.MaxDuration)? -1:((object1.MaxDuration > object2.MaxDuration)? 1:0);
                case SortType.byRatio:
                    return (object1.Ratio < object2.Ratio)? -1:((object1.Ratio > object2.Ratio)? 1:0);
            }
            // Reached only for a SortType value not named in the switch, which then compares as
            // equal.
            return 0;
        }
    }


	public class StepTariffingItem : BusinessEntity
    {
        public StepTariffingItem() {}

        public StepTariffingItem(int id): base(id) {}

        private int tariffScaleId = 0;
        private decimal minDuration = 0;
        private decimal maxDuration = 0;
        private decimal ratio = 0;


        public int TariffScaleId {
            get { return tariffScaleId; }
            set { tariffScaleId = value; }
        }

        public decimal MinDuration {
            get { return minDuration; }
            set { minDuration = value; }
        }

        public decimal MaxDuration {
            get { return maxDuration; }
            set { maxDuration = value; }
        }

        public decimal Ratio {
            get { return ratio; }
            set { ratio = value; }
        }

        /// <summary>
        /// The range is half-open, with a minimum of 0 and a maximum of 30: a duration of 29
        /// matches and 30 does not. A maximum equal to Int16.MaxValue (32767) also matches at that
        /// value, so it acts as an open top bound.
        /// </summary>
        public bool IsBorder(int phDuration) {
            return minDuration <= phDuration && (phDuration < maxDuration || 
                maxDuration == Int16.MaxValue);
        }

        /// <summary>
        /// The id goes through the constructor and the four fields through the object initializer,
        /// so changing the copy leaves this item unchanged.
        /// </summary>
        public StepTariffingItem CreateCopy() {
            return new StepTariffingItem(this.Id) {
                MinDuration = this.minDuration,
                MaxDuration = this.maxDuration,
                Ratio = this.ratio,
                TariffScaleId = this.tariffScaleId
            };
        }
    }
}
