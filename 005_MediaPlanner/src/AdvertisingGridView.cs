/*
 * Presents a date range of a media grid as a matrix: one column per day, and one row per distinct
 * pair of time-of-day offset and block type. Each cell holds that day's block, or null. The
 * constructor loads the blocks and builds the matrix. Spot edits (add, move, remove, attribute
 * changes) go through this view, which re-sorts the block with SpotsSorter, logs the action
 * through the grid's component, records the block in a modified set and raises BlockChanged.
 * SaveChanges then writes every recorded block back through the grid and empties the set. Spot
 * durations count only spots whose media plan status was enabled with UpdateStatusFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MediaPlanner.ObjectModel;
using storm.controls.planningGrid;
using System.Text;
using MediaPlanner.Utilities;
using Wintellect.PowerCollections;

namespace MediaPlanner
{
	public class AdvertisingGridView : IGridView
	{
		/// <summary>
		/// Row key. Ordering by time first and then block type sets the row order, so blocks that
		/// share a time but differ in type become separate adjacent rows.
		/// </summary>
		private struct RowInfo : IComparable<RowInfo>
		{
			public readonly TimeSpan Time;
			public readonly GridBlockType BlockType;

			public RowInfo(TimeSpan time, GridBlockType blockType)
			{
				Time = time;
				BlockType = blockType;
			}

			/// <summary>
			/// XOR of both fields, so keys that are equal by Equals (both fields match) also hash
			/// alike.
			/// </summary>
			public override int GetHashCode()
			{
				return Time.GetHashCode() ^ BlockType.GetHashCode();
			}
            
			public override bool Equals(object obj)
			{
                var other = (RowInfo)obj;
				return Time == other.Time && BlockType == other.BlockType;
			}

			/// <summary>
			/// For example, two keys at 10:00 are ordered by comparing their block types; keys at
			/// 09:00 and 10:00 are ordered by time alone.
			/// </summary>
			public int CompareTo(RowInfo other)
			{
				int tmp = Time.CompareTo(other.Time);
				return tmp == 0 ? BlockType.CompareTo(other.BlockType) : tmp;
			}
		}

		private readonly IAdvertisingScheduleEditor scheduleEditor;
		private readonly MediaGrid mediaGrid;

		private DateTime beginDate;

		private DateTime endDate;
		/// <summary>
		/// The position of a key in this sorted list is the row index y used in cells.
		/// </summary>
		private SortedList<RowInfo, MediaPlanRow> rows;
		/// <summary>
		/// Indexed [day index from beginDate, row index]; a cell stays null when that day has no
		/// block for the row.
		/// </summary>
		private GridBlock[,] cells;
		private BlockOccupationType blockOccupationType;
		/// <summary>
		/// Blocks edited since the last SaveChanges; it is a set, so a block edited several times
		/// is saved once.
		/// </summary>
		private readonly Set<GridBlock> modifiedBlocks = new Set<GridBlock>();
		private List<ClosedDay> closedDays = new List<ClosedDay>();
		/// <summary>
		/// Statuses whose spots count in GetPhonogramsDuration; while it is empty, every spot adds
		/// zero.
		/// </summary>
		private List<MediaPlanStatus> gridBlockFilter = new List<MediaPlanStatus>();
		/// <summary>
		/// Used as a set of ids; every stored value is true.
		/// </summary>
		private Dictionary<int, bool> checkedAttributesIds = new Dictionary<int, bool>();

	    public event GridBlockUpdate BlockChanged;

		/// <summary>
		/// Begin and End must be assigned before BuildView, because it reads beginDate and endDate;
		/// version is passed through to LoadBlocks.
		/// </summary>
		public AdvertisingGridView(IAdvertisingScheduleEditor editor, MediaGrid grid, DateTime begin, DateTime end, int version)
		{
			scheduleEditor = editor;
			mediaGrid = grid;
			this.Begin = begin;
			this.End = end;
            BuildView(version);
		}


		public MediaGrid MediaGrid
		{
			get { return mediaGrid; }
		}

        public int CurrentVersion
        {
            get { return 1; }
            set { }
        }

		public DateTime Begin
		{
			get { return beginDate; }
			// Keeps only the date part, so ColumnsCount counts whole calendar days.
			private set { beginDate = value.Date; }
		}

		public DateTime End
		{
			get { return endDate; }
			private set { endDate = value.Date; }
		}

		/// <summary>
		/// The sorted list's values in row order, reflecting the list itself.
		/// </summary>
		public IList<MediaPlanRow> Rows => rows.Values;

	    /// <summary>
	    /// The range is inclusive: from the 1st to the 7th is 6 days + 1 = 7 columns, and equal
	    /// dates give one column.
	    /// </summary>
	    public int ColumnsCount => (endDate - beginDate).Days + 1;
        public int RowsCount => rows.Count;
		
		/// <summary>
		/// Indices outside the matrix return null instead of throwing, so callers can treat them
		/// like empty cells.
		/// </summary>
		public GridBlock GetBlock(int x, int y)
		{
			try
			{
				return cells[x, y];
			}
			catch
			{
				return null;
			}
		}

		public BlockOccupationType BlockOccupationType
		{
			get { return blockOccupationType; }
			set
			{ blockOccupationType = value; }
		}

		public List<ClosedDay> ClosedDays
		{
			get { return closedDays; }
			set { closedDays = value; }
		}

		public ICollection<int> CheckedAttributesIds
		{
			get { return checkedAttributesIds.Keys; }
		}

		/// <summary>
		/// Adding an id that is already present just overwrites its entry, so repeats are harmless.
		/// </summary>
		public void AddCheckedAttributesIds(IEnumerable<int> ids)
		{
			foreach (int id in ids)
				checkedAttributesIds[id] = true;
		}

		public void ClearCheckedAttributes()
		{
			checkedAttributesIds.Clear();
		}
		/// <summary>
		/// The list can hold a status more than once: enabling it twice needs two disables before
		/// its spots stop counting.
		/// </summary>
		public void UpdateStatusFilter(MediaPlanStatus status, bool enable)
		{
			if (enable)
			{
				gridBlockFilter.Add(status);
			}
			else
			{
				gridBlockFilter.Remove(status);
			}
		}

		public bool ContainsStatusFilter(MediaPlanStatus status)
		{
			return gridBlockFilter.Contains(status);
		}

        /// <summary>
        /// Runs in two passes: the first collects the distinct row keys, and the second places each
        /// day's blocks into the cells under those keys.
        /// </summary>
        private void BuildView(int version)
		{
            // Строки
            rows = new SortedList<RowInfo, MediaPlanRow>();
            // Blocks must be loaded for the whole range before the mediaGrid[date] lookups below.
            mediaGrid.LoadBlocks(beginDate, endDate, version, false);
			foreach (DateTime date in Utils.EachDay(beginDate, endDate))
			{
				GridBlockList blocks = mediaGrid[date];
				foreach (GridBlock block in blocks)
				{
					// Sorting here means every block in the view starts out in SpotsSorter order.
					SortSpots(block);
					var rowInfo = new RowInfo(block.DayOffset, block.Type);
					// The first block met for a key fixes that row's start, stop and label; blocks
					// with the same key on later days reuse the row.
					if (!rows.ContainsKey(rowInfo))
						rows[rowInfo] = GridBlockToRow(block);
				}
			}

            // Ячейки
			cells = new GridBlock[ColumnsCount, RowsCount];
			int colIndex = 0;
			foreach (DateTime date in Utils.EachDay(beginDate, endDate))
				using (GridBlockList blocks = mediaGrid[date])
				{
					// This walks the day's blocks and the sorted row keys together, like a merge.
					// It assumes the day's blocks come in DayOffset order. A block lands only in
					// the row whose time and type both match. If the times match but the types
					// differ, the block is placed in the row found by its own key and the walk
					// moves to the next block.
					int listIndex = 0, keyIndex = 0;
					while (listIndex < blocks.Count && keyIndex < rows.Count)
					{
						var timeFromList = blocks[listIndex].DayOffset;
						var timeFromKeys = rows.Keys[keyIndex].Time;
						// Example: a day has blocks at 06:00 and 07:00, and the row keys are
						// 06:00, 06:30, 07:00. The 06:00 block goes to row 0, key 06:30 is passed
						// over so its cell stays null, and the 07:00 block goes to row 2.
						if (timeFromList < timeFromKeys)
							++listIndex;
						else
							if (timeFromList > timeFromKeys)
								++keyIndex;
							else
								if (blocks[listIndex].Type == rows.Keys[keyIndex].BlockType)
									cells[colIndex, keyIndex++] = blocks[listIndex++];
								else
								{
									// The key index is not advanced on this branch, so the same
									// key is compared again against the next block.
									int rowIndex = rows.IndexOfKey(new RowInfo(timeFromList, blocks[listIndex].Type));
									if (rowIndex >= 0)
										cells[colIndex, rowIndex] = blocks[listIndex];
									++listIndex;
								}
					}
					++colIndex;
				}
		}

		/// <summary>
		/// Re-sorts every cell; empty cells come back from GetBlock as null, and SortSpots ignores
		/// null.
		/// </summary>
		private void SortAllBlocks()
		{
			for (int x = 0; x < ColumnsCount; x++)
				for (int y = 0; y < RowsCount; y++)
					SortSpots(GetBlock(x, y));
		}

		/// <summary>
		/// The row spans from the block's begin time of day to that time plus Duration in
		/// milliseconds; a block starting at 08:00 with Duration 180000 gives 08:00–08:03.
		/// </summary>
		private MediaPlanRow GridBlockToRow(GridBlock block)
		{
			TimeSpan start = block.GetBeginTime().TimeOfDay;
			TimeSpan stop = start + TimeSpan.FromMilliseconds(block.Duration);
			return new MediaPlanRow(start, stop, Utils.GridBlockTypeToString(block.Type));
		}

		/// <summary>
		/// The largest spot count among the blocks of one day column; a column with no blocks, or
		/// an index out of range, gives 0.
		/// </summary>
		public int GetMaxSpotsCountInColumn(int columnNumber)
		{
			int maxSpotsCount = 0;
			for (int row = 0; row < RowsCount; row++)
			{
				var block = GetBlock(columnNumber, row);
				if (block != null)
					maxSpotsCount = Math.Max(maxSpotsCount, block.Phonograms.Count);
			}
			return maxSpotsCount;
		}

		/// <summary>
		/// Returns milliseconds. A spot with Duration 0 takes the component's default length for
		/// its spot type; any other spot counts Duration seconds × 1000. For example, a 30-second
		/// spot adds 30000.
		/// </summary>
		public int GetPhonogramsDuration(IEnumerable<Phonogram> phonograms, bool checkForTariffication = false)
		{
			int duration = 0;
			foreach (var ph in phonograms)
                if (ContainsStatusFilter(ph.MediaPlan.Status)) 
                {
                    duration += ph.Duration == 0 ? MediaPlannerControlHelper.GetDefaultSpotDuration(this.MediaGrid.Component, ph.Type.SpotType) : ph.Duration * 1000;
                }

			return duration;
		}

		/// <summary>
		/// Returns seconds. The runtime is the block's RunTime when the static-spots setting is on
		/// and RunTime is nonzero; otherwise it is the filtered sum of the spots. The static block
		/// value is then added. Example: Duration 180000, spots of 30000 and 20000, static value 0
		/// give occupation 50 and free 130. Integer division truncates, and free goes negative once
		/// the block is overfilled.
		/// </summary>
		public BlockDuration GetPhonogramsDuration(GridBlock gridBlock)
		{
			var duration = new BlockDuration();
			if (gridBlock == null)
				return duration;

			int statValue = MediaPlanUtils.GetStaticBlockValue(this.MediaGrid.Network.Id,
				new List<StaticBlock>(this.MediaGrid.Component.Settings.StaticSpotsInBlock.ToArray()));
			int runtime = (this.MediaGrid.Component.Settings.UseStaticSpotsInBlockCheck ? gridBlock.RunTime : 0);
			if (runtime == 0)
			{
				runtime = GetPhonogramsDuration(gridBlock.Phonograms.Items);
			}
			runtime += statValue;

			duration.occupation = runtime / 1000;
			duration.free = (gridBlock.Duration - runtime) / 1000;
			return duration;
		}

		/// <summary>
		/// Walks the grid's blocks for each day, not the cells matrix, and stops at the first
		/// reference matching media plan, plan number and id.
		/// </summary>
		public bool CheckInUse(Phonogram ph)
		{
			foreach (var day in Utils.EachDay(beginDate, endDate))
				using (var blocks = this.MediaGrid[day])
					foreach (var block in blocks)
					{
						var phonograms = block.Phonograms;
						ReferenceSet<Phonogram>.ReferenceItem res =
							phonograms.FindReference(phRef => (phRef.Value.MediaPlan == ph.MediaPlan)
								&& (phRef.Value.PlanNumber == ph.PlanNumber)
								&& (phRef.Value.Id == ph.Id));
						if (res != null)
							return true;
					}
			return false;
		}

		/// <summary>
		/// Looks the number up among the selected media plan's phonograms by PlanNumber; returns
		/// null when no plan is selected or nothing matches.
		/// </summary>
		public Phonogram GetPhonogram(int number)
		{
			MediaPlan mp = scheduleEditor.GetSelectedMediaPlan();
			if (mp == null)
				return null;
			return mp.Phonograms.FirstOrDefault(x => x.PlanNumber == number);
		}

		/// <summary>
		/// The overflow check comes first. If SeveralSpotsInBlock is not its default value, any
		/// spot is accepted. Otherwise the spot is refused when the block already holds another
		/// version-1 reference to the same spot. For default or custom spot types that is judged by
		/// DDB_ID, and for other types by GetHashCode. The candidate reference itself is skipped.
		/// </summary>
		public bool CanAddSpot(GridBlock block, ReferenceSet<Phonogram>.ReferenceItem spotRef)
		{
			var settings = this.mediaGrid.Component.Settings;
			if (!AllowAddToOverflowBlock(block, spotRef.Value))
				return false;

			if (settings.SeveralSpotsInBlock != default(SeveralSpotsInBlockState))
				return true;
			if (spotRef == null)
				return false;
			if (spotRef.Value == null)
				return false;

			var res = block.Phonograms.
				FindReference(ph =>
				{
					if (spotRef == ph)
						return false;
					if ((spotRef.Value.Type.SpotType == default(MediaPlanner.ObjectModel.SpotType)) || (spotRef.Value.Type.SpotType == MediaPlanner.ObjectModel.SpotType.CustomSpot)
						)
					{
						if ((ph.Value.DDB_ID == spotRef.Value.DDB_ID) &&
							(ph.Version == 1))
							return true;
					}
					else
						if (((ph.Value.GetHashCode() == spotRef.Value.GetHashCode())) &&
							(ph.Version == 1))
						return true;
					return false;
				}
				);
			return (res == null);
		}

		public bool AddSpot(GridBlock block, Phonogram spot)
		{
			if (block == null || spot == null)
				return false;
			// The new reference is numbered by the block and given version 1, which puts it under
			// the duplicate test in CanAddSpot.
			var spotRef = new ReferenceSet<Phonogram>.ReferenceItem(spot, block.Id, block.Phonograms.GetNewNumber());
			spotRef.Version = 1;
			if (!CanAddSpot(block, spotRef))
				return false;
			// The position attribute is stored under the current schedule id; the release, bonus
			// and placement setters later read it back under that same id.
			var attr = new PositionAttribute();
			attr.ScheduleId = this.MediaGrid.Schedule.Id;
			attr.Placement = spot.PlacementMethod;
			spotRef.AddParam(this.MediaGrid.Schedule.Id, attr);


			block.Phonograms.Add(spotRef);

			// A failure while building or writing the log line does not undo or fail the add,
			// which has already happened.
			try
			{
				MediaPlan mediaPlan = spotRef.Value.MediaPlan;
				StringBuilder str = new StringBuilder();
				str.AppendFormat(@"@ Add spot to grid @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
				str.AppendFormat(@"Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
				str.AppendFormat(@"Spot={0}({1}), ", spotRef.Value.Id, spotRef.Value.Text);
				str.AppendFormat(@"Position={0}, ", block.DateTime.ToString());
				str.AppendFormat(@"PlacementMethod={0}", spotRef.Value.PlacementMethod);
				mediaGrid.Component.WriteLog(str.ToString(), Utilities.Actions.ADD_SPOT_TO_BLOCK);
			}
			catch
			{
			}

			// Sorting comes before SetChangedBlock, so BlockChanged handlers see the final order.
			SortSpots(block);
			SetChangedBlock(block);
			return true;
		}

		/// <summary>
		/// Admission is checked with the given reference, but a new reference is added in its
		/// place: freshly numbered in this block, with the same version and a copied attribute for
		/// each schedule id.
		/// </summary>
		public bool AddSpotRef(GridBlock block, ReferenceSet<Phonogram>.ReferenceItem tmpSpotRef)
		{
			if (!CanAddSpot(block, tmpSpotRef))
				return false;
			ReferenceSet<Phonogram>.ReferenceItem spotRef = new ReferenceSet<Phonogram>.ReferenceItem(tmpSpotRef.Value, block.Id, block.Phonograms.GetNewNumber());
			spotRef.Version = tmpSpotRef.Version;
			foreach (int id in tmpSpotRef.Parameters)
				spotRef.AddParam(id, new PositionAttribute(tmpSpotRef[id]));

			block.Phonograms.Add(spotRef);

			try
			{
				MediaPlan mediaPlan = spotRef.Value.MediaPlan;
				StringBuilder str = new StringBuilder();
				str.AppendFormat(@"@ Add spot to grid @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
				str.AppendFormat(@"Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
				str.AppendFormat(@"Spot={0}({1}), ", spotRef.Value.Id, spotRef.Value.Text);
				str.AppendFormat(@"Position={0}, ", block.DateTime.ToString());
				str.AppendFormat(@"PlacementMethod={0}", spotRef.Value.PlacementMethod);
				mediaGrid.Component.WriteLog(str.ToString(), Utilities.Actions.ADD_SPOT_TO_BLOCK);
			}
			catch
			{
			}

			SortSpots(block);
			SetChangedBlock(block);
			return true;
		}

		/// <summary>
		/// Between two blocks it checks the destination, removes the spot from the source (which
		/// refuses multi-local spots), then inserts a deep clone at insertPos, or appends it when
		/// insertPos is past the end. Within one block it swaps the spot to insertPos. In both
		/// cases the destination is re-sorted afterwards. Here only the destination is marked;
		/// RemoveSpot has already marked the source.
		/// </summary>
		public bool MoveSpot(GridBlock srcBlock, GridBlock dstBlock, int insertPos, ReferenceSet<Phonogram>.ReferenceItem spot)
		{
			if (srcBlock == null || dstBlock == null || spot == null)
				return false;

			if (srcBlock != dstBlock)
			{
				if (!CanAddSpot(dstBlock, spot))
					return false;
				if (!RemoveSpot(srcBlock, spot))
					return false;

				// The clone keeps the source reference's number but points its BlockId at the
				// destination.
				ReferenceSet<Phonogram>.ReferenceItem spotClone = CloneSpot(spot);
				spotClone.BlockId = dstBlock.Id;
				if (insertPos < dstBlock.Phonograms.Count)
					dstBlock.Phonograms.Insert(insertPos, spotClone);
				else
					dstBlock.Phonograms.Add(spotClone);
			}
			else
			{
				dstBlock.Phonograms.Swap(insertPos, spot);
			}

			try
			{
				MediaPlan mediaPlan = spot.Value.MediaPlan;
				StringBuilder str = new StringBuilder();
				str.AppendFormat(@"@ Move spot @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
				str.AppendFormat(@"Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
				str.AppendFormat(@"Spot={0}({1}), ", spot.Value.Id, spot.Value.Text);
				str.AppendFormat(@"PositionFrom={0}({1}), ", spot.Id, srcBlock.DateTime.ToString());
				str.AppendFormat(@"PositionTo={0}", dstBlock.DateTime.ToString());
				mediaGrid.Component.WriteLog(str.ToString(), Utilities.Actions.MOVE_SPOT);
			}
			catch
			{
			}

			SortSpots(dstBlock);
			SetChangedBlock(dstBlock);
			return true;
		}

		/// <summary>
		/// Multi-local spots and spots not found in the block both return false and leave the block
		/// unchanged.
		/// </summary>
		public bool RemoveSpot(GridBlock block, ReferenceSet<Phonogram>.ReferenceItem spotRef)
		{
			if (block == null || spotRef == null)
				return false;

			MediaPlan mediaPlan = spotRef.Value.MediaPlan;
			if (mediaPlan.PlanType == MediaPlanType.MultiLocal)
				return false;

			if (!block.Phonograms.Remove(spotRef))
				return false;

			try
			{
				
				StringBuilder str = new StringBuilder();
				str.AppendFormat(@"@ Delete spot from grid @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
				str.AppendFormat(@"Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
				str.AppendFormat(@"Spot={0}({1}), ", spotRef.Value.Id, spotRef.Value.Text);
				str.AppendFormat(@"Position={0}({1})", spotRef.Id, block.DateTime.ToString());
				mediaGrid.Component.WriteLog(str.ToString(), Utilities.Actions.REMOVE_SPOT_FROM_BLOCK);
			}
			catch
			{
			}

			SortSpots(block);
			SetChangedBlock(block);
			return true;
		}

		public bool RemoveSpots(GridBlock block, List<ReferenceSet<Phonogram>.ReferenceItem> spotsRefs)
		{
			if (block == null)
				return false;

			// Multi-local spots are skipped silently. The first spot that cannot be removed stops
			// the loop with false, and the block is then re-sorted and marked changed only if
			// earlier spots were already taken out.
			bool removed = false;
			foreach (ReferenceSet<Phonogram>.ReferenceItem spotRef in spotsRefs)
			{
				MediaPlan mediaPlan = spotRef.Value.MediaPlan;
				if (mediaPlan.PlanType == MediaPlanType.MultiLocal)
					continue;

				if (!block.Phonograms.Remove(spotRef))
				{
					if (removed)
					{
						SortSpots(block);
						SetChangedBlock(block);
					}
					return false;
				}
				removed = true;

				StringBuilder str = new StringBuilder();
				str.AppendFormat(@"@ Delete spot from grid @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
				str.AppendFormat(@"Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
				str.AppendFormat(@"Spot={0}({1}), ", spotRef.Value.Id, spotRef.Value.Text);
				str.AppendFormat(@"Position={0}({1})", spotRef.Id, block.DateTime.ToString());
				mediaGrid.Component.WriteLog(str.ToString(), Utilities.Actions.REMOVE_SPOT_FROM_BLOCK);
			}
			SortSpots(block);
			SetChangedBlock(block);
			return true;
		}

		/// <summary>
		/// True stamps ReleaseDate with the block's DateTime; false or null clears it. Unlike
		/// placement changes, this does not re-sort the block.
		/// </summary>
		public void SetPhonogramReleased(GridBlock block, ReferenceSet<Phonogram>.ReferenceItem spotRef, bool? value)
		{
			if (block == null || spotRef == null)
				return;

			PositionAttribute attr = spotRef[this.MediaGrid.Schedule.Id];
			attr.Released = value;
			if (value.HasValue && value.Value)
				attr.ReleaseDate = block.DateTime;
			else
				attr.ReleaseDate = null;

			// This applies only to multi-local plans that have a schedule item for this grid's
			// network.
			if (spotRef.Value.MediaPlan.PlanType == MediaPlanType.MultiLocal)
			{
				int netId = this.MediaGrid.Network.Id;
				if (spotRef.Value.MediaPlan.ScheduleItems.ContainsKey(netId) == true)
				{
					foreach (int id in spotRef.Parameters)
					{
						if (id == this.MediaGrid.Schedule.Id)
						{
							spotRef[id].Released = value;
							if (value.HasValue && value.Value)
								spotRef[id].ReleaseDate = block.DateTime;
							else
								spotRef[id].ReleaseDate = null;
						}
					}
				}
			}

			SetChangedBlock(block);
			WriteSpotPropertiesChangedToLog(block, spotRef);
		}

		/// <summary>
		/// Sets the bonus flag on the current schedule's attribute; the block's order is left as it
		/// is.
		/// </summary>
		public void SetSpotBonusState(GridBlock block, ReferenceSet<Phonogram>.ReferenceItem spotRef, bool state)
		{
			if (block == null || spotRef == null)
				return;

			PositionAttribute attr = spotRef[this.MediaGrid.Schedule.Id];
			attr.Bonus = state;

			if (spotRef.Value.MediaPlan.PlanType == MediaPlanType.MultiLocal)
			{
				int netId = this.MediaGrid.Network.Id;
				if (spotRef.Value.MediaPlan.ScheduleItems.ContainsKey(netId) == true)
				{
					foreach (int id in spotRef.Parameters)
					{
						if (id == this.MediaGrid.Schedule.Id)
						{
							spotRef[id].Bonus = state;
						}
					}
				}
			}

			SetChangedBlock(block);
			WriteSpotPropertiesChangedToLog(block, spotRef);
		}
		/// <summary>
		/// Placement is the only attribute change here that re-sorts the block before marking it
		/// changed.
		/// </summary>
		public void SetSpotPlacement(GridBlock block, ReferenceSet<Phonogram>.ReferenceItem spotRef, TrailerPlacementMethod placement)
		{
			if (block == null || spotRef == null)
				return;

			PositionAttribute attr = spotRef[this.MediaGrid.Schedule.Id];
			attr.Placement = placement;

			if (spotRef.Value.MediaPlan.PlanType == MediaPlanType.MultiLocal)
			{
				int netId = this.MediaGrid.Network.Id;
				if (spotRef.Value.MediaPlan.ScheduleItems.ContainsKey(netId) == true)
				{
					foreach (int id in spotRef.Parameters)
					{
						if (id == this.MediaGrid.Schedule.Id)
						{
							spotRef[id].Placement = placement;
						}
					}
				}
			}

			SortSpots(block);
			SetChangedBlock(block);
			WriteSpotPropertiesChangedToLog(block, spotRef);
		}


		/// <summary>
		/// Reads the attribute under the phonogram's CurrentSchedule id. Released prints as true,
		/// false or undefined, and Bonus as true, false or none.
		/// </summary>
		void WriteSpotPropertiesChangedToLog(GridBlock block, ReferenceSet<Phonogram>.ReferenceItem phRef)
		{
			var ph = phRef.Value;
			PositionAttribute attr = phRef[ph.CurrentSchedule.Id];
			MediaPlan mediaPlan = ph.MediaPlan;
			StringBuilder str = new StringBuilder();
			str.AppendFormat(@"@ Change spot properties @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
			str.AppendFormat(@"Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
			str.AppendFormat(@"Schedule={0}({1}), ", ph.CurrentSchedule.Id, ph.CurrentSchedule.Name);
			str.AppendFormat(@"Spot={0}({1}), ", ph.Id, ph.Text);
			str.AppendFormat(@"Position={0}({1}), ", phRef.Id, block.DateTime.ToString());
			str.AppendFormat(@"Release={0}, ", attr.Released.HasValue ? (attr.Released.Value == true ? "true" : "false") : "undefined");
			str.AppendFormat(@"ReleaseDate={0}, ", attr.ReleaseDate.HasValue ? attr.ReleaseDate.Value.ToString() : "none");
			str.AppendFormat(@"Bonus={0}, ", attr.Bonus.HasValue ? (attr.Bonus.Value == true ? "true" : "false") : "none");
			str.AppendFormat(@"Placement={0}", attr.Placement);
			mediaGrid.Component.WriteLog(str.ToString(), Utilities.Actions.CHANGE_SPOT_PROPERTIES);
		}

		/// <summary>
		/// The phonogram and each attribute are copied, so edits to the clone leave the source
		/// untouched. BlockId must have a value, because reading Value of an empty nullable throws.
		/// </summary>
		public ReferenceSet<Phonogram>.ReferenceItem CloneSpot(ReferenceSet<Phonogram>.ReferenceItem spot)
		{
			ReferenceSet<Phonogram>.ReferenceItem clone = new ReferenceSet<Phonogram>.ReferenceItem(spot.Value.DeepClone(), spot.BlockId.Value, spot.Number);
			clone.Version = spot.Version;
			foreach (int id in spot.Parameters)
				clone.AddParam(id, new PositionAttribute(spot[id]));

			return clone;
		}

		/// <summary>
		/// A null block is ignored; otherwise the block is recorded for SaveChanges and
		/// BlockChanged is raised with it.
		/// </summary>
		private void SetChangedBlock(GridBlock block)
		{
			if (block == null)
				return;

			modifiedBlocks.Add(block);
			if (BlockChanged != null)
				BlockChanged(block);
		}
		private void SortSpots(GridBlock block)
		{
			if (block == null)
				return;

			SortSpots(block.Phonograms);
		}

		private void SortSpots(ReferenceSet<Phonogram> phonograms)
		{
			SpotsSorter.SortSpots(this.MediaGrid.Schedule, phonograms);
		}

		/// <summary>
		/// True when any closed day equals the date of the block's DateTime; a null block counts as
		/// open.
		/// </summary>
		public bool IsDayClosed(GridBlock block)
		{
			if (block == null)
				return false;

			foreach (var closedDay in ClosedDays)
				if (closedDay.Day == block.DateTime.Date)
					return true;
			return false;
		}

		/// <summary>
		/// Returns the live set, not a copy, so a later SaveChanges empties what the caller holds.
		/// </summary>
		public Set<GridBlock> GetModifiedBlocks()
		{
			return modifiedBlocks;
		}

		/// <summary>
		/// For each non-empty cell, the merging blocks with the same hash code are applied in turn.
		/// First the spots in their RemovedItems are removed. Then each remaining spot is handled:
		/// spots of the given media plan that are absent from spotsList are skipped. A spot whose
		/// reference Id already exists in the cell gets its attributes merged for the schedule ids
		/// both references have. A spot that is missing is added as new only when its reference Id
		/// is negative.
		/// </summary>
		public void MergeChangedBlocks(MediaPlan mediaPlan, List<Phonogram> spotsList,
		                               Set<GridBlock> mergingBlocks)
		{
			for (int x = 0; x < ColumnsCount; x++)
				for (int y = 0; y < RowsCount; y++)
				{
					GridBlock currentBlock = GetBlock(x, y);
					if (currentBlock == null)
						continue;
					var found = mergingBlocks.FindAll(
						mergingBlock => mergingBlock.GetHashCode() == currentBlock.GetHashCode());
					foreach (GridBlock mergingBlock in found)
					{
						// RemoveSpots stops at the first item it cannot remove, so later items in
						// that list stay in the block.
						RemoveSpots(currentBlock, new List<ReferenceSet<Phonogram>.ReferenceItem>(mergingBlock.Phonograms.RemovedItems));
						foreach (var mergingSpotRef in mergingBlock.Phonograms)
						{
							if ((mediaPlan.Id == mergingSpotRef.Value.MediaPlan.Id) &&
							    (!spotsList.Exists(ph => ph.Id == mergingSpotRef.Value.Id)))
								continue;

							bool spotExists = false;
							foreach (ReferenceSet<Phonogram>.ReferenceItem currSpotRef in currentBlock.Phonograms)
							{
								if (currSpotRef.Id == mergingSpotRef.Id)
								{
									foreach (int id in currSpotRef.Parameters)
									{
										PositionAttribute currAttr = currSpotRef[id];
										if (mergingSpotRef.ContainsParam(id))
											currAttr.ApplyAttributes(mergingSpotRef[id]);
									}
									spotExists = true;
									break;
								}
							}
							if (!spotExists)
							{
								if (mergingSpotRef.Id < 0)
									AddSpot(currentBlock, mergingSpotRef.Value);
							}
						}
						SortSpots(currentBlock);
					}
				}
		}

		/// <summary>
		/// Copies SubstSpots to every reference in the view that has the same media plan id and
		/// PlanIdentifier; the affected blocks are not marked as modified.
		/// </summary>
		public void UpdateFedaralSpot(Phonogram ph)
		{
			for (int y = 0; y < RowsCount; y++)
				for (int x = 0; x < ColumnsCount; x++)
				{
					GridBlock block = GetBlock(x, y);
					if (block == null)
						continue;
					foreach (var phRef in block.Phonograms)
						if ((phRef.Value.MediaPlan.Id == ph.MediaPlan.Id) &&
						    (phRef.Value.PlanIdentifier == ph.PlanIdentifier))
							phRef.Value.SubstSpots = ph.SubstSpots;
				}
		}

		/// <summary>
		/// Each modified block is written through the grid, and the set is then cleared, so the
		/// next save covers only later edits.
		/// </summary>
		public void SaveChanges()
		{
			foreach (GridBlock block in modifiedBlocks)
				mediaGrid.SaveBlock(block);

			modifiedBlocks.Clear();
		}

		/// <summary>
		/// While DisallowAddSpotToOverflowBlock is off, every non-null block accepts. Otherwise
		/// free seconds come from GetPhonogramsDuration. A negative value gets LengthOverflowCheck
		/// as a tolerance, and the spot must fit within free plus the
		/// NotEmptyBlockOverflowLenghtCheck value. Example: free -5 with tolerance 10 gives 5; with
		/// a check value of 0, a 30-second spot is refused because 5 &lt; 30.
		/// </summary>
		public bool AllowAddToOverflowBlock(GridBlock block, Phonogram spot)
		{
			if (block == null)
				return false;

			var settings = this.MediaGrid.Component.Settings;
			if (!settings.DisallowAddSpotToOverflowBlock)
				return true;

			var bd = GetPhonogramsDuration(block);
			int free = bd.free;
			if (free < 0)
			{
				if (settings.LengthOverflowCheck.Enabled)
				{
					free += settings.LengthOverflowCheck.Value;
				}
			}
			if (settings.NotEmptyBlockOverflowLenghtCheck.Enabled)
			{
				int val = settings.NotEmptyBlockOverflowLenghtCheck.Value;
				if ((free + val) < spot.Duration)
				{
					return false;
				}
			}
			// Even when the spot fits, a block still over its length after the tolerance refuses
			// it.
			return (free >= 0);
		}

	}
}
