/*
 * Checks how Tariffication prices a one-day plan. A spot is costed at the scale's base cost for
 * its placement, the costs of the placed spots are added up, and discounts or surcharges in use
 * are then applied. Each test puts one block at hour 10 holding the plan's spots into a MediaGrid
 * and gives Tariffication a view that exposes only that grid. After UseDiscounts, Discounts or the
 * scale's maximum is changed, GetCost is called again and reflects the new setting, so the cost is
 * worked out afresh on each call.
 */
using System;
using System.Collections.Generic;
using MediaPlanner;
using MediaPlanner.ObjectModel;
using Xunit;

namespace Tests.MediaPlanner
{
    public class TarifficationTests
    {
        // The planning grid of one day as Tariffication reads it.
        class OneDayView : IGridView
        {
            public MediaGrid MediaGrid { get; set; }
            public int CurrentVersion { get; set; }
            public GridBlock GetBlock(int x, int y) { return null; }
            public Phonogram GetPhonogram(int number) { return null; }
            public bool AllowAddToOverflowBlock(GridBlock block, Phonogram spot) { return true; }
            public bool IsDayClosed(GridBlock block) { return false; }
            public int GetPhonogramsDuration(IEnumerable<Phonogram> phonograms, bool checkForTariffication) { return 0; }
        }

        [Fact]
        public void PlanCostsItsPlacementsLessTheDiscountUpToTheScalesMaximum()
        {
            DateTime day = new DateTime(2026, 12, 14);
            var spotType = new SpotShowType(1, 0, "Реклама");
            var scale = new TariffScale { MaxDiscountPercent = 15 };
            // Costs 1000 per placement of this spot type at hour 10 on any day.
            scale.BaseCosts.Add(new BaseCost { Cost = 1000, Day = Day.AnyDay, Hour = 10, ShowType = spotType, TariffType = TariffScaleType.ForPlacement });
            var plan = new MediaPlan(null, false) { BeginDate = day, EndDate = day, TariffScale = scale, Schedule = new Schedule(1) };
            var block = new GridBlock(1) { Date = day, Hour = 10, Duration = 180000 };
            // Two spots at 1000 each come to 2000 before discounts.
            for (int i = 0; i < 2; i++)
                block.Phonograms.Add(1, new Phonogram(null) { MediaPlan = plan, Type = spotType });
            var grid = new MediaGrid(null, new Network(1));
            grid.Blocks[day] = new GridBlockList(new List<GridBlock> { block }, day);

            var discount = new DiscountValue(1) { Type = new DiscountType(1) { ApplyType = DiscountApplyType.Discount }, DiscountCombinationType = DiscountCombinationType.Addition, DefaultValue = 10 };
            var tariffication = new Tariffication(null) { MediaGridView = new OneDayView { MediaGrid = grid }, MediaPlan = plan, Discounts = new[] { new UsedDiscount(discount) { Enabled = true } } };
            // UseDiscounts is not set yet, so the enabled 10% discount is ignored: 2 × 1000 =
            // 2000.
            Assert.Equal(2000m, tariffication.GetCost(true));

            tariffication.UseDiscounts = true;
            // 10% of 2000 is 200, which is within the 15% maximum, so the cost is 1800.
            Assert.Equal(1800m, tariffication.GetCost(true));

            scale.MaxDiscountPercent = 5;
            // The 5% maximum caps the 10% discount, so 5% of 2000 is taken off: 2000 − 100 = 1900.
            Assert.Equal(1900m, tariffication.GetCost(true));
        }

        [Fact]
        public void FirstPlaceSurchargeFollowsTheDiscountsInUse()
        {
            DateTime day = new DateTime(2026, 12, 14);
            var spotType = new SpotShowType(1, 0, "Реклама");
            var scale = new TariffScale { MaxDiscountPercent = 15 };
            scale.BaseCosts.Add(new BaseCost { Cost = 1000, Day = Day.AnyDay, Hour = 10, ShowType = spotType, TariffType = TariffScaleType.ForPlacement });
            var plan = new MediaPlan(null, false) { BeginDate = day, EndDate = day, TariffScale = scale, Schedule = new Schedule(1) };
            var block = new GridBlock(1) { Date = day, Hour = 10, Duration = 180000 };
            block.Phonograms.Add(1, new Phonogram(null) { MediaPlan = plan, Type = spotType });
            // Only this spot, the first in the block, is marked FirstInBlock for schedule 1.
            block.Phonograms[0].AddParam(1, new PositionAttribute { Placement = TrailerPlacementMethod.FirstInBlock });
            var grid = new MediaGrid(null, new Network(1));
            grid.Blocks[day] = new GridBlockList(new List<GridBlock> { block }, day);

            // Builds one enabled, additive surcharge of the FirstPlace type, applied as ToPlus
            // with the given percent.
            Func<double, UsedDiscount[]> firstPlace = percent => new[] { new UsedDiscount(new DiscountValue(1) { Type = new DiscountType((int)SpecialDiscounts.FirstPlace) { ApplyType = DiscountApplyType.ToPlus }, DiscountCombinationType = DiscountCombinationType.Addition, DefaultValue = percent }) { Enabled = true } };
            var tariffication = new Tariffication(null) { MediaGridView = new OneDayView { MediaGrid = grid }, MediaPlan = plan, UseDiscounts = true, Discounts = firstPlace(20) };
            // 1000 + 20% = 1200. The scale's 15% maximum does not cap this surcharge.
            Assert.Equal(1200m, tariffication.GetCost(true));

            tariffication.Discounts = firstPlace(50);
            // A 50% surcharge gives 1000 + 500 = 1500.
            Assert.Equal(1500m, tariffication.GetCost(true));

            tariffication.UseDiscounts = false;
            // With discounts off, the surcharge is dropped as well, leaving the base 1000.
            Assert.Equal(1000m, tariffication.GetCost(true));
        }
    }
}
