/*
 * Orders a schedule's phonogram references by their placement in the block for that schedule.
 * SortSpots chooses the path: nothing is done unless some item on the schedule has a placement
 * above DependOnFrequency. Then, if any item on the schedule has an Id of zero or less,
 * SortChanged groups the explicitly placed items and hands them to ManualSort; otherwise
 * SortStatic sorts the whole set with SortStaticCompare. Both paths rank placements through
 * GetPlacementPosition.
 */
using System;
using System.Collections.Generic;
using MediaPlanner.ObjectModel;
using Solrovan.Sys;

namespace MediaPlanner
{
	public class SpotsSorter
	{
		private SpotsSorter()
		{

		}
		/// <summary>
		/// Возвращает позицию блока, в котором расположен ролик
		/// </summary>
		/// <param name="placement"></param>
		/// <returns></returns>
		static int GetPlacementPosition(TrailerPlacementMethod placement)
		{
			// Ranks placements as first 0, second 1, third 2 and last 4, with every other value,
			// DependOnFrequency included, at 3, so items without a fixed slot fall between third
			// and last.
			switch (placement)
			{
				case TrailerPlacementMethod.FirstInBlock: return 0;
				case TrailerPlacementMethod.SecondInBlock: return 1;
				case TrailerPlacementMethod.ThirdInBlock: return 2;
				case TrailerPlacementMethod.LastInBlock: return 4;
				default: return 3;
			}
		}
		
		/// <summary>
		/// Returns 0 when either item lacks a value or a current schedule; otherwise orders by
		/// placement rank, then by Number ascending, then by Id descending. Example: two items
		/// ranked 3 with Number 5 and Ids 10 and 12 give +1, so Id 12 comes first.
		/// </summary>
		public static int SortStaticCompare(
			ReferenceSet<Phonogram>.ReferenceItem itemLeft,
			ReferenceSet<Phonogram>.ReferenceItem itemRight)
		{
			if (itemLeft.Value == null || itemRight.Value == null)
				return 0; 

			if (itemLeft.Value.CurrentSchedule == null ||
				itemRight.Value.CurrentSchedule == null)
				return 0;

			// Each item's attribute is looked up for its own current schedule; a missing attribute
			// ranks as DependOnFrequency, that is 3.
			PositionAttribute leftPlcmt = itemLeft[itemLeft.Value.CurrentSchedule.Id];
			PositionAttribute rightPlcmt = itemRight[itemRight.Value.CurrentSchedule.Id];

			int Lfp = GetPlacementPosition(leftPlcmt != null ? leftPlcmt.Placement : TrailerPlacementMethod.DependOnFrequency);
			int Rgp = GetPlacementPosition(rightPlcmt != null ? rightPlcmt.Placement : TrailerPlacementMethod.DependOnFrequency);

			if (Lfp < Rgp)
				return -1;

			if (Lfp > Rgp)
				return +1;

			if (itemLeft.Number < itemRight.Number)
				return -1;

			if (itemLeft.Number > itemRight.Number)
				return +1;

			if (itemLeft.Id < itemRight.Id)
				return +1;

			if (itemLeft.Id > itemRight.Id)
				return -1;

			return 0;
		}

		/// <summary>
		/// Статическая сортировка роликов
		/// </summary>
		/// <param name="schedule"></param>
		/// <param name="phonograms"></param>
		/// <returns></returns>
		static bool SortStatic(Schedule schedule, ReferenceSet<Phonogram> phonograms)
		{
			// Pairs that are not both on this schedule compare as equal, so only the schedule's
			// own items are ordered against each other.
			phonograms.Sort((itemLeft, itemRight) =>
				itemLeft.Value.CurrentSchedule != null && itemRight.Value.CurrentSchedule != null &&
				itemLeft.Value.CurrentSchedule.Id == schedule.Id && itemRight.Value.CurrentSchedule.Id == schedule.Id ?
				SortStaticCompare(itemLeft, itemRight) : 0);
			return true;
		}

        static bool SortChanged(Schedule schedule, ReferenceSet<Phonogram> phonograms)
        {
            List<ReferenceSet<Phonogram>.ReferenceItem> itemsSeeds = phonograms.FindAll(phCmprRef => {
                if (phCmprRef.Value.CurrentSchedule == null)
                    return false;
                if (phCmprRef.Value.CurrentSchedule.Id != schedule.Id)
                  return false;
                PositionAttribute localA = phCmprRef[phCmprRef.Value.CurrentSchedule.Id];
                if (localA == null) {
                    DebugLog.DoDbgLog("MEDIA_PLANNER", "MSG", string.Format("PositionAttribute is null for schedule:{0} and position:{1}", phCmprRef.Value.CurrentSchedule.Id, phCmprRef.Id), EVT_LOG_TYPE.SIMPLE);
                    return false;
                }
                // Strict bounds in the enum's numeric order leave out DependOnFrequency and
                // LastInBlock themselves; last-in-block items are gathered separately below.
                return (localA.Placement > TrailerPlacementMethod.DependOnFrequency) && (localA.Placement < TrailerPlacementMethod.LastInBlock);

            });
            // Orders the seeds by placement rank only; List.Sort is unstable, so ties keep no
            // defined order.
            itemsSeeds.Sort((itemLeft, itemRight) =>  {
                if ((itemLeft.Value.CurrentSchedule.Id != schedule.Id) ||
                    (itemRight.Value.CurrentSchedule.Id != schedule.Id))
                    return 0;
                PositionAttribute localLeft = itemLeft[itemLeft.Value.CurrentSchedule.Id];
                PositionAttribute localRight = itemRight[itemRight.Value.CurrentSchedule.Id];
                int ileft = GetPlacementPosition(localLeft != null ? localLeft.Placement : TrailerPlacementMethod.DependOnFrequency);
                int iright = GetPlacementPosition(localRight != null ? localRight.Placement : TrailerPlacementMethod.DependOnFrequency);
                if (ileft < iright)
                    return -1;
                if (ileft > iright)
                    return +1;
                return 0;
            });

            List<ReferenceSet<Phonogram>.ReferenceItem> itemsSeedsL = phonograms.FindAll(phCmprRef => {
                if (phCmprRef.Value.CurrentSchedule == null)
                    return false;
                if (phCmprRef.Value.CurrentSchedule.Id != schedule.Id)
                    return false;
                PositionAttribute localA = phCmprRef[phCmprRef.Value.CurrentSchedule.Id];
                if (localA == null) {
                    DebugLog.DoDbgLog("MEDIA_PLANNER", "MSG", string.Format("PositionAttribute is null for schedule:{0} and position:{1}", phCmprRef.Value.CurrentSchedule.Id, phCmprRef.Id), EVT_LOG_TYPE.SIMPLE);
                    return false;
                }
                return localA.Placement == TrailerPlacementMethod.LastInBlock;
            });
            // Both lists hold only this schedule's items that have a PositionAttribute; items with
            // a missing attribute were logged and left out.
            phonograms.ManualSort(itemsSeeds, itemsSeedsL);
            return true;
        }
        #region Global
        /// <summary>
        /// Сортировка ролликов
        /// </summary>
        /// <param name="schedule"></param>
        /// <param name="phonograms"></param>
        /// <returns></returns>
		public static bool SortSpots(Schedule schedule, ReferenceSet<Phonogram> phonograms)
		{
			// Returns false without sorting for a null schedule, an empty set, or when no item on
			// the schedule has a placement above DependOnFrequency; otherwise returns the chosen
			// sort's result, which is true.
			if (schedule == null)
				return false;

			if (phonograms.Count == 0)
				return false;

			ReferenceSet<Phonogram>.ReferenceItem r; 

			r = phonograms.FindReference(phCmprRef =>
				{
					if (phCmprRef.Value.CurrentSchedule == null)
						return false;

                    if (phCmprRef.Value.CurrentSchedule.Id != schedule.Id)
						return false;

					PositionAttribute plcmt = phCmprRef[phCmprRef.Value.CurrentSchedule.Id];

					if (plcmt == null) {
                        DebugLog.DoDbgLog("MEDIA_PLANNER", "MSG", string.Format("PositionAttribute is null for schedule:{0} and position:{1}", phCmprRef.Value.CurrentSchedule.Id, phCmprRef.Id), EVT_LOG_TYPE.SIMPLE);
						return false;
                    }
					return (plcmt.Placement > TrailerPlacementMethod.DependOnFrequency);
				}
			);

			if (r == null)
				return false;

            r = phonograms.FindReference(phCmprRef =>
				{
					// Looks for any item on this schedule with an Id of zero or less; finding one
					// selects SortChanged instead of SortStatic.
					return phCmprRef.Value.CurrentSchedule == null ? false : phCmprRef.Value.CurrentSchedule.Id == schedule.Id ? phCmprRef.Id <= 0 : false;
				}
			);

            if (r != null)
                return SortChanged(schedule, phonograms);
            
            return SortStatic(schedule, phonograms);
		}
        #endregion
    }
}
