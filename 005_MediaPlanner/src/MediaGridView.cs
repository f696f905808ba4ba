/*
 * Presents one media plan's positions as a grid for the planning-grid control. Columns are the
 * days from Begin to End, rows are the distinct pairs of time of day and block type found among
 * those days' blocks, and each cell holds that day's GridBlock for the row key, or null. BuildView
 * runs from the constructor and from SetPeriod; it loads blocks through MediaGrid, fills rows and
 * the cells array, and resets the per-cell, per-row and per-column caches, so every cell query
 * depends on it having run. Most edits change a block's position references in memory, add the
 * block to modifiedBlocks and go through OnBlockChanged, which drops the cached cost, conflicts,
 * counts and column text before raising events. SaveChanges hands modifiedBlocks to MediaGrid and
 * clears the set, while RejectChanges restores those blocks instead. Day lists kept for days with
 * unsaved edits stay in disposeList until Dispose or the next build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace MediaPlanner {
    /// <summary>
    /// Row and column arguments appear in both orders: public methods mostly take (row, column),
    /// while GetBlock, HasBlock and the cells array take the column first. Swapping them quietly
    /// yields another cell, or null, rather than an error.
    /// </summary>
    public class MediaGridView : storm.controls.planningGrid.IMediaPlanSource, IDisposable, IGridView {

        /// <summary>
        /// Decides how GetCurrentMpSpots filters a block's spots for conflict checks, and whether
        /// MoveTrailer always updates the first/last block tracking. The field defaults to
        /// MediaplanGrid because it is the zero member.
        /// </summary>
        public enum MediaGridType {
            MediaplanGrid = 0,
            ScheduleGrid = 1
        }

        /// <summary>
        /// The two layers of a plan's positions (MediaPlanForm.Versions): the manager's request
        /// and the traffic manager's release.
        /// </summary>
        public enum Version {
            Request = 0,
            Release = 1
        }

        /// <summary>
        /// These integers are what ReferenceItem.Version, fromVersion, toVersion and currentVersion
        /// hold, so a position stored at version 0 belongs to the request layer and one at version
        /// 1 to the release layer.
        /// </summary>
        public const int ManagerVersion = (int)Version.Request;
        public const int TrafficManagerVersion = (int)Version.Release;

        /// <summary>
        /// Key of the rows SortedList. Rows are ordered first by time of day and then by block
        /// type, so two block types that both start at 08:00 get two separate, adjacent rows,
        /// ordered by the enum value of their type.
        /// </summary>
        private struct RowInfo : IComparable<MediaGridView.RowInfo> {
            public readonly TimeSpan Time;
            public readonly MediaPlanner.ObjectModel.GridBlockType BlockType;

            public RowInfo(TimeSpan time, MediaPlanner.ObjectModel.GridBlockType blockType) {
                this.Time = time;this.BlockType = blockType;
            }

            /// <summary>
            /// SortedList finds keys with CompareTo alone. Equals and GetHashCode agree with it
            /// (equal exactly when both Time and BlockType match), so a RowInfo can also serve as a
            /// key in hashed collections.
            /// </summary>
            public override int GetHashCode() {
                return this.Time.GetHashCode() ^ this.BlockType.GetHashCode();
            }

            public override bool Equals(object obj) {
                // The argument must be a boxed RowInfo, because the cast unboxes it without a type
                // test.
                MediaGridView.RowInfo rowInfo = (MediaGridView.RowInfo)obj;
                return ((object)this.Time).Equals((object)rowInfo.Time) && object.Equals(this.BlockType, rowInfo.BlockType);
            }

            /// <summary>
            /// The TimeSpan comparison decides first. Only equal times fall through to the enum
            /// comparison, which orders by the underlying numeric value of GridBlockType.
            /// </summary>
            public int CompareTo(MediaGridView.RowInfo other) {
                int timeOrder = this.Time.CompareTo((object)other.Time);
                if (timeOrder != 0)
                    return timeOrder;

                return ((Enum)this.BlockType).CompareTo((object)other.BlockType);
            }
        }

        /// <summary>
        /// Identifies a cell by its date and row key instead of by index, so the control can
        /// remember a cell across a rebuild. GetIDOfCell creates it, and GetLocationByID turns it
        /// back into a location against the current Begin and row list.
        /// </summary>
        private struct CellID {
            public readonly DateTime Date;
            public readonly MediaGridView.RowInfo RowInfo;

            public CellID(DateTime date, MediaGridView.RowInfo rowInfo) {
                this.Date = date;this.RowInfo = rowInfo;
            }
        }

        /// <summary>
        /// Changing the filter set raises Changed through filters_FiltersChanged. The filters
        /// decide ColumnVisible and RowVisible but affect none of the cached counts or costs.
        /// </summary>
        private readonly MediaGridFilterSet filters = new MediaGridFilterSet();
        /// <summary>
        /// Blocks edited since the last SaveChanges or RejectChanges. It is a set, so adding the
        /// same block twice stores it once. SaveChanges writes exactly these blocks, RejectChanges
        /// restores them, and UnlockUnusedDays keeps their days' lists open.
        /// </summary>
        private Wintellect.PowerCollections.Set<MediaPlanner.ObjectModel.GridBlock> modifiedBlocks = new Wintellect.PowerCollections.Set<MediaPlanner.ObjectModel.GridBlock>();
        /// <summary>
        /// Position ids that SaveChanges deletes from mp_positions before it clears the MediaGrid
        /// cache. ArrangeInvalidBlocks skips any invalid reference whose id is already here.
        /// </summary>
        private Wintellect.PowerCollections.Set<int> invalidBlocksRemoved = new Wintellect.PowerCollections.Set<int>();
        /// <summary>
        /// Cost per block as reported by the editor, filled lazily by GetCost. OnBlockChanged drops
        /// one entry; OnMetadataChanged and BuildView clear them all.
        /// </summary>
        private Dictionary<MediaPlanner.ObjectModel.GridBlock, Decimal> costs = new Dictionary<MediaPlanner.ObjectModel.GridBlock, Decimal>();
        /// <summary>
        /// Conflict lists per block, filled lazily by GetConflicts and invalidated the same way as
        /// costs. A cached list is only refreshed after OnBlockChanged, AddBlock or
        /// OnMetadataChanged touches its block.
        /// </summary>
        private Dictionary<MediaPlanner.ObjectModel.GridBlock, List<ConflictBlock>> conflicts = new Dictionary<MediaPlanner.ObjectModel.GridBlock, List<ConflictBlock>>();
        private bool allowAdd = true;
        private bool allowRemove = true;
        private bool allowMove = true;
        private MediaPlanner.ObjectModel.MediaPlan mediaPlan;
        private DateTime beginDate;
        private DateTime endDate;
        /// <summary>
        /// Row keys in sorted order. A key's index here is the grid row number, and its value is
        /// the label built from the first block seen with that key.
        /// </summary>
        private SortedList<MediaGridView.RowInfo, storm.controls.planningGrid.MediaPlanRow> rows;
        /// <summary>
        /// Indexed [column, row]. A null entry means that day has no block with the row's key.
        /// </summary>
        private MediaPlanner.ObjectModel.GridBlock[,] cells;
        /// <summary>
        /// Cached spot-count text per column. Null means not yet computed, or invalidated since.
        /// </summary>
        private string[] columnSummary;
        private IMediaPlanEditor mediaPlanEditor;
        /// <summary>
        /// Per-row count and cost caches, parallel to rows by index. A null entry means the value
        /// is recomputed on the next GetRowSummary, GetGridCost or GetRightBottomText call.
        /// </summary>
        private int?[] rowCount;
        private Decimal?[] rowCost;
        /// <summary>
        /// Range of version layers shown. Equal values show a single layer; different values show,
        /// for each spot number, its highest layer in the range (see GetPhonogramIndices).
        /// toVersion is the layer that moves and removals act on.
        /// </summary>
        private int fromVersion;
        private int toVersion;
        /// <summary>
        /// Earliest and latest blocks in the period that hold any of this plan's spots, exposed
        /// through FirstBlockDateTime and LastBlockDateTime. Edits keep them current through
        /// OnTrailerAdded, OnTrailersMoved and OnTrailersRemoved instead of rescanning every time.
        /// </summary>
        private MediaPlanner.ObjectModel.GridBlock firstBlock;
        private MediaPlanner.ObjectModel.GridBlock lastBlock;
        /// <summary>
        /// Nesting depth of BeginBatchModifications. While it is above zero, OnBlockChanged raises
        /// no block events.
        /// </summary>
        private int suspendEvents;
        /// <summary>
        /// When false, GetMediaBlock reports no trailers for any cell.
        /// </summary>
        private bool blockOccupation = true;
        private bool editOthersMediaplans;
        /// <summary>
        /// Chooses which TrailerInfo form GetCellTrailers yields: the release state instead of the
        /// version and bonus.
        /// </summary>
        private bool showAir;
        private storm.controls.planningGrid.BlockOccupationType blockOccupationType;
        /// <summary>
        /// Zero-based highlight index. GetMediaBlock adds one to it to get the
        /// TrailerPlacementMethod value to look for.
        /// </summary>
        private int highLightPlacementPosition;
        /// <summary>
        /// Version layer stamped on references that AddTrailer creates. It also selects the
        /// references that ChangeTrailers, SpotsExist and the counting methods look at, and a value
        /// of 0 makes IsDayClosed report every day as open.
        /// </summary>
        private int currentVersion;
        /// <summary>
        /// Bonus flag written into each position attribute that AddTrailer creates.
        /// </summary>
        private bool currentIsBonus;
        /// <summary>
        /// Day lists kept open by BuildView. UnlockUnusedDays disposes those without modified
        /// blocks at the next build, and Dispose releases the rest.
        /// </summary>
        private LinkedList<GridBlockList> disposeList = new LinkedList<GridBlockList>();
        private MediaGrid mediaGrid;
        private MediaGridView.MediaGridType GridType;
        /// <summary>
        /// Indexed by the numeric MediaPlanStatus value, so status values must stay below 100.
        /// Entries that SetStatusFilters never sets stay false, and they hide those spots unless
        /// StatusFilterMode lets them through.
        /// </summary>
        private bool[] statusFilters = new bool[100];
        private bool isDragAndDropActive;
        private bool doClosedDay;
        /// <summary>
        /// Used as a set of attribute ids: only the keys matter, and every value written is true.
        /// GetConflictSpots compares spot attributes only for ids in this set.
        /// </summary>
        private Dictionary<int, bool> checkedAttributesIds = new Dictionary<int, bool>();
        /// <summary>
        /// Checked in GetPhonogramIndices before statusFilters. All shows every status; Others
        /// shows other plans' spots whatever their status.
        /// </summary>
        public MediaGridStatusFilterMode StatusFilterMode;
        /// <summary>
        /// Days on which IsDayClosed reports blocks as closed, compared by calendar date.
        /// </summary>
        private List<MediaPlanner.ObjectModel.ClosedDay> closedDays = new List<MediaPlanner.ObjectModel.ClosedDay>();
        /// <summary>
        /// Snapshots of edited position attributes, keyed by grid row, column, reference id, spot
        /// and plan. RestoreSpotStates reapplies them after SetPeriod rebuilds the grid, and
        /// RejectChanges empties the list.
        /// </summary>
        private List<RecycleSpotData> RecycleList = new List<RecycleSpotData>();

        public int CurrentVersion {
            get {
                return this.currentVersion;
            }
            set {
                this.currentVersion = value;
            }
        }

        public bool CurrentIsBonus {
            get {
                return this.currentIsBonus;
            }
            set {
                this.currentIsBonus = value;
            }
        }

        public List<MediaPlanner.ObjectModel.ClosedDay> ClosedDays {
            get {
                return this.closedDays;
            }
            set {
                this.closedDays = value;
            }
        }

        public MediaGridView.MediaGridType MediaGridViewType {
            get {
                return this.GridType;
            }
            set {
                this.GridType = value;
            }
        }

        public bool IsDragAndDropActive {
            get {
                return this.isDragAndDropActive;
            }
            set {
                this.isDragAndDropActive = value;
            }
        }

        /// <summary>
        /// When true, GetConflictSpots checks external spot files on disk with File.Exists. When
        /// false, it only checks that a file name is set.
        /// </summary>
        public bool DoClosedDay {
            get {
                return this.doClosedDay;
            }
            set {
                this.doClosedDay = value;
            }
        }

		/// <summary>
		/// Counts this plan's stored positions of one version whose date falls in the half-open
		/// range [begDate, endDate). It queries mp_positions directly, so unsaved grid edits are
		/// not counted. A MultiLocal plan multiplies the count by the number of entries in
		/// ScheduleItems: 12 rows and 3 entries give 36, while no entries leave 12. A null plan
		/// throws before any query runs.
		/// </summary>
		public static int GetPhonogramsCount(MediaPlanner.ObjectModel.MediaPlan selectedMediaPlan, MediaPlannerControl component, DateTime begDate, DateTime endDate, int version) {
			if(selectedMediaPlan == null) {
				throw new Exception("mediaplan null reference exception");
			}

			Dictionary<string, object> values = new Dictionary<string, object>();
			values["@mediaplan_id"] = selectedMediaPlan.Id;
			values["@version"] = version;
			values["@begDate"] = begDate;
			values["@endDate"] = endDate;

			// The values go in as named parameters. The range includes begDate but excludes
			// endDate, so passing midnight of the following day covers the whole last day.
			int phonogramCount = Convert.ToInt32(component.DataAccessor.SelectScalar("select count(*) from mp_positions where mediaplans_id = @mediaplan_id and version = @version and @begDate<=date and date<@endDate", values));
			if(selectedMediaPlan.PlanType == MediaPlanner.ObjectModel.MediaPlanType.MultiLocal) {
				var schedulesCount = selectedMediaPlan.ScheduleItems.Count;
				if(schedulesCount != 0) {
					phonogramCount *= schedulesCount;
				}
			}
			return phonogramCount;
		}

        /// <summary>
        /// The setter raises Changed at once, without regard to suspendEvents, so a change made
        /// inside a batch still redraws immediately.
        /// </summary>
        public storm.controls.planningGrid.BlockOccupationType BlockOccupationType {
            get {
                return this.blockOccupationType;
            }
            set {
                this.blockOccupationType = value;
                if (this.Changed == null)
                    return;

                this.Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the same immediate Changed as BlockOccupationType. GetMediaBlock reads this value
        /// on the next draw.
        /// </summary>
        public int HighLightPlacementPosition {
            get {
                return this.highLightPlacementPosition;
            }
            set {
                this.highLightPlacementPosition = value;
                if (this.Changed == null)
                    return;

                this.Changed(this, EventArgs.Empty);
            }
        }

        public bool AllowAdd {
            get {
                return this.allowAdd;
            }
            set {
                this.allowAdd = value;
            }
        }

        public bool AllowRemove {
            get {
                return this.allowRemove;
            }
            set {
                this.allowRemove = value;
            }
        }

        public bool AllowMove {
            get {
                return this.allowMove;
            }
            set {
                this.allowMove = value;
            }
        }

        /// <summary>
        /// Reports read-only only when add, move and remove are all off: with AllowMove and
        /// AllowAdd false but AllowRemove true, it returns false. Setting it writes the same
        /// negated value to all three flags.
        /// </summary>
        public bool ReadOnly {
            get {
                if (!this.AllowMove && !this.AllowAdd)
                    return !this.AllowRemove;
                else
                    return false;
            }
            set {
                this.AllowMove = this.AllowAdd = this.AllowRemove = !value;
            }
        }

        public bool EditOthersMediaplans {
            get {
                return this.editOthersMediaplans;
            }
            set {
                this.editOthersMediaplans = value;
            }
        }

        /// <summary>
        /// OnMetadataChanged runs before OnChanged, so the cached counts, costs and conflicts are
        /// cleared before listeners redraw with the new range.
        /// </summary>
        public void SetVersionRange(int fromVersion, int toVersion) {
            this.fromVersion = fromVersion;
            this.toVersion = toVersion;
            this.OnMetadataChanged(new UpdateVersionEventArgs(fromVersion, toVersion));
            this.OnChanged(EventArgs.Empty);
        }

        public IMediaPlanEditor MediaPlanEditor {
            get {
                return this.mediaPlanEditor;
            }
        }

        public MediaGrid MediaGrid {
            get {
                return this.mediaGrid;
            }
        }

        public MediaPlanner.ObjectModel.MediaPlan MediaPlan {
            get {
                return this.mediaPlan;
            }
        }

        public int FromVersion {
            get {
                return this.fromVersion;
            }
        }

        public int ToVersion {
            get {
                return this.toVersion;
            }
        }

        /// <summary>
        /// Begin and End are set before BuildView because it reads beginDate and endDate, and their
        /// setters drop the time of day. The filter handler is attached before the build, and the
        /// view is fully built when the constructor returns.
        /// </summary>
        public MediaGridView(MediaGrid mediaGrid, MediaPlanner.ObjectModel.MediaPlan mediaPlan, IMediaPlanEditor mediaPlanEditor, DateTime begin, DateTime end, bool showProgress) {
            this.mediaGrid = mediaGrid;
            this.mediaPlan = mediaPlan;
            this.mediaPlanEditor = mediaPlanEditor;
            this.Begin = begin;
            this.End = end;
            this.filters.FiltersChanged += new EventHandler(this.filters_FiltersChanged);
            this.BuildView(showProgress);
        }


        /// <summary>
        /// Rebuilds the rows, cells and caches for beginDate to endDate. The first pass collects
        /// the distinct row keys over all days; the second places each day's blocks into one
        /// column. Row and column indices from before the call are no longer valid afterwards.
        /// </summary>
        private void BuildView(bool showProgress) {
            // Filters are refreshed before any spot is counted or shown, because
            // GetPhonogramIndices reads statusFilters.
            this.SetStatusFilters();
            // Runs before this build adds its own day lists, so it only disposes lists from the
            // previous build whose day has no unsaved edits.
            this.UnlockUnusedDays();
            this.costs.Clear();
            this.rows = new SortedList<MediaGridView.RowInfo, storm.controls.planningGrid.MediaPlanRow>();
            this.mediaGrid.LoadBlocks(this.beginDate, this.endDate, -1, showProgress);
            IEnumerator<DateTime> enumerator = Utils.EachDay(this.beginDate, this.endDate).GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    // Lists fetched in this first pass are kept in disposeList. The second pass
                    // disposes the list it fetches for each day.
                    GridBlockList gridBlockList = this.mediaGrid[enumerator.Current];
                    this.disposeList.AddLast(gridBlockList);
                    foreach (MediaPlanner.ObjectModel.GridBlock block in gridBlockList) {
                        // With SpotSimpleLoad set, the references keep the order in which
                        // MediaGrid loaded them.
                        if(!this.mediaGrid.SpotSimpleLoad)
                        { 
                            this.SortTrailers(block);
                        }
                        MediaGridView.RowInfo rowInfo = new MediaGridView.RowInfo(block.DayOffset, block.Type);
                        // Only the first block found for a key becomes the row label, so a row's
                        // start and end times come from the earliest day that has that key. Later
                        // days with the same key reuse the row.
                        if (!this.rows.ContainsKey(rowInfo))
                            this.rows[rowInfo] = this.GridBlockToRow(block);

                    }
                }
            }
            finally {
                if (enumerator != null)
                    enumerator.Dispose();
            }
            // ColumnsCount counts both ends: the 1st to the 7th gives 7 columns, and column c is
            // beginDate plus c days.
            this.cells = new MediaPlanner.ObjectModel.GridBlock[this.ColumnsCount, this.RowsCount];
            int column = 0;
            IEnumerator<DateTime> dayEnumerator = Utils.EachDay(this.beginDate, this.endDate).GetEnumerator();
            try {
                while (dayEnumerator.MoveNext()) {
                    DateTime current = dayEnumerator.Current;
                    GridBlockList gridBlockList = this.mediaGrid[current];
                    try {
                        int blockIndex = 0;
                        int row = 0;
                        // This is a two-pointer merge of the day's blocks against the sorted row
                        // keys. It only works if the day's blocks are ordered by DayOffset. When
                        // the times match but the types differ, the block is placed in the row of
                        // its own key and the block pointer moves.
                        while (blockIndex < gridBlockList.Count && row < this.rows.Count) {
                            TimeSpan dayOffset = gridBlockList[blockIndex].DayOffset;
                            TimeSpan time = this.rows.Keys[row].Time;
                            if (dayOffset < time)
                                ++blockIndex;
                            else if (dayOffset > time)
                                ++row;
                            else if (gridBlockList[blockIndex].Type == this.rows.Keys[row].BlockType)
                                this.cells[column, row++] = gridBlockList[blockIndex++];
                            else {
                                // Example: row keys are 06:00 A, 06:00 B and 07:00 A, and the
                                // day's blocks are 06:00 B and 07:00 A. The first block ties on
                                // time with row 0 but differs in type, so IndexOfKey puts it in
                                // row 1 while row stays 0. The next block is later than rows 0 and
                                // 1, so row advances to 2, where time and type match.
                                int rowIndex = this.rows.IndexOfKey(new MediaGridView.RowInfo(dayOffset, gridBlockList[blockIndex].Type));
                                if (rowIndex >= 0)
                                    this.cells[column, rowIndex] = gridBlockList[blockIndex];
                                ++blockIndex;
                            }
                        }
                        // The column advances for every day, empty or not, so column numbers stay
                        // equal to the number of days since beginDate.
                        ++column;
                    }
                    finally {
                        if (gridBlockList != null)
                            gridBlockList.Dispose();
                    }
                }
            }
            finally {
                if (dayEnumerator != null)
                    dayEnumerator.Dispose();
            }
            // The caches are sized only once rows is final. New arrays hold nulls, which every
            // reader treats as "compute now".
            this.columnSummary = new string[this.ColumnsCount];
            this.rowCost = new Decimal?[this.RowsCount];
            this.rowCount = new int?[this.RowsCount];
            // For a new plan the first/last block scan is skipped, and both fields keep their
            // previous values.
            if (this.MediaPlan.IsNew())
                return;
            this.firstBlock = this.FindFirstBlock(this.beginDate, this.endDate);
            // lastBlock is searched only when firstBlock was found, since an empty forward scan
            // means the backward scan would find nothing either.
            if (this.firstBlock == null) {
                this.lastBlock = null;
            }
            else {
                this.lastBlock = this.FindLastBlock(this.beginDate, this.endDate);
            }
        }

        /// <summary>
        /// Copies the per-status visibility from settings into statusFilters by numeric status
        /// value. Statuses missing from settings keep the value they had before.
        /// </summary>
        private void SetStatusFilters() {
            IDictionary<MediaPlanner.ObjectModel.MediaPlanStatus, bool> mediaPlanStatuses = this.mediaGrid.Component.Settings.MediaPlanStatuses;
            foreach (KeyValuePair<MediaPlanner.ObjectModel.MediaPlanStatus, bool> keyValuePair in mediaPlanStatuses)
                this.statusFilters[(int)keyValuePair.Key] = keyValuePair.Value;
        }

        /// <summary>
        /// Scans days from fromDate to toDate, and each day's blocks in list order, returning the
        /// first block that holds a reference to this plan in any version. Each day list is
        /// disposed before the scan moves on or returns. Null means no block in the range holds
        /// this plan.
        /// </summary>
        private MediaPlanner.ObjectModel.GridBlock FindFirstBlock(DateTime fromDate, DateTime toDate) {
            foreach (DateTime current in Utils.EachDay(fromDate, toDate)) {
                GridBlockList gridBlockList = this.mediaGrid[current];
                try {
                    foreach (MediaPlanner.ObjectModel.GridBlock block in gridBlockList) {
                        foreach (MediaPlanner.ObjectModel.Phonogram phonogram in block.Phonograms.Items) {
                            if (phonogram.MediaPlan == this.MediaPlan)
                                return block;
                        }
                    }
                }
                finally {
                    if (gridBlockList != null)
                        gridBlockList.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors FindFirstBlock: the EachDay arguments are swapped and each day's blocks are read
        /// through Reverse, so the first match returned is treated as the latest block of the
        /// range.
        /// </summary>
        private MediaPlanner.ObjectModel.GridBlock FindLastBlock(DateTime fromDate, DateTime toDate) {
            foreach (DateTime current in Utils.EachDay(toDate, fromDate)) {
                GridBlockList gridBlockList = this.mediaGrid[current];
                try {
                    foreach (MediaPlanner.ObjectModel.GridBlock block in gridBlockList.Reverse) {
                        foreach (MediaPlanner.ObjectModel.Phonogram phonogram in block.Phonograms.Items) {
                            if (phonogram.MediaPlan == this.MediaPlan)
                                return block;
                        }
                    }
                }
                finally {
                    if (gridBlockList != null)
                        gridBlockList.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds for the new range, reapplies recycled attribute states to the new cells, then
        /// clears caches and notifies listeners. RestoreSpotStates needs the new cells, and
        /// OnMetadataChanged needs the new cache arrays.
        /// </summary>
        public void SetPeriod(DateTime begin, DateTime end, bool showProgress) {
            this.beginDate = begin.Date;
            this.endDate = end.Date;
            this.BuildView(showProgress);
            this.RestoreSpotStates();
            this.OnMetadataChanged(EventArgs.Empty);
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// A filter change affects only visibility, so listeners are told to redraw without any
        /// cached count or cost being cleared.
        /// </summary>
        private void filters_FiltersChanged(object sender, EventArgs e) {
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raised by SaveChanges after the blocks are written but before modifiedBlocks is cleared,
        /// so a handler still sees ContainsModifiedBlocks return true.
        /// </summary>
        public event EventHandler ChangesSaved;

        public event EventHandler Changed;

        public event EventHandler MetadataChanged;

        public event EventHandler CostChanged;

        /// <summary>
        /// Raised only by AddTrailer, after its BlockChanged, and not held back by suspendEvents.
        /// </summary>
        public event storm.controls.planningGrid.MediaBlockEventHandler TrailerAdded;

        /// <summary>
        /// OnBlockChanged raises this only outside a batch, but RefreshBlock and AddBlock raise it
        /// directly regardless of suspendEvents.
        /// </summary>
        public event storm.controls.planningGrid.MediaBlockEventHandler BlockChanged;

        public event storm.controls.planningGrid.MediaBlockEventHandler BlockContentChanged;

        /// <summary>
        /// Raised early in AddTrailer, before the editor, permission, closed-day, duplicate and
        /// overflow checks, so it fires even when no spot ends up being added.
        /// </summary>
        public event EventHandler BeforeTrailerAdded;

        /// <summary>
        /// Includes both ends; equal Begin and End give one column.
        /// </summary>
        public int ColumnsCount {
            get {
                return (this.endDate - this.beginDate).Days + 1;
            }
        }

        public int RowsCount {
            get {
                return this.rows.Count;
            }
        }

        public MediaGridFilterSet Filters {
            get {
                return this.filters;
            }
        }

        /// <summary>
        /// Null when no block in the period holds this plan's spots, or when firstBlock was never
        /// searched for.
        /// </summary>
        public DateTime? FirstBlockDateTime {
            get {
                MediaPlanner.ObjectModel.GridBlock gridBlock = this.firstBlock;
                DateTime? blockDateTime;
                if (gridBlock == null)
                    blockDateTime = new DateTime?();
                else
                    blockDateTime = new DateTime?(gridBlock.DateTime);
                return blockDateTime;
            }
        }

        public DateTime? LastBlockDateTime {
            get {
                MediaPlanner.ObjectModel.GridBlock gridBlock = this.lastBlock;
                DateTime? blockDateTime;
                if (gridBlock == null)
                    blockDateTime = new DateTime?();
                else
                    blockDateTime = new DateTime?(gridBlock.DateTime);
                return blockDateTime;
            }
        }

        /// <summary>
        /// Tests bounds only, not content: it returns true for an empty cell, so callers still need
        /// GetBlock's null check. x is the column and y the row.
        /// </summary>
        public bool HasBlock(int x, int y) {
            return x >= 0 && x <= this.cells.GetUpperBound(0) && y >= 0 && y <= this.cells.GetUpperBound(1);
        }

        /// <summary>
        /// An out-of-range x or y, negative or too large, yields null through the catch instead of
        /// an exception. So does a call made before cells exists.
        /// </summary>
        public MediaPlanner.ObjectModel.GridBlock GetBlock(int x, int y) {
            if (y < 0)
                return null;
            try {
                return this.cells[x, y];
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Uses the same selection and order as GetPhonogramReleases without a check function,
        /// reduced to the spot objects.
        /// </summary>
        public IList<MediaPlanner.ObjectModel.Phonogram> GetPhonograms(MediaPlanner.ObjectModel.GridBlock block, bool allPhonograms) {
            List<MediaPlanner.ObjectModel.Phonogram> list = new List<MediaPlanner.ObjectModel.Phonogram>();
            foreach (MediaPlanner.ObjectModel.PhonogramRelease phonogramRelease in this.GetPhonogramReleases(block, allPhonograms, null))
                list.Add(phonogramRelease.Phonogram);
            return list;
        }

        /// <summary>
        /// Returns, in block order, the indices of the references to show: this plan's by version
        /// range, and other plans' only when allPhonograms is true. An empty cell gives an empty
        /// array.
        /// </summary>
        public IList<int> GetPhonogramIndices(MediaPlanner.ObjectModel.GridBlock block, bool allPhonograms) {
            if (block == null)
                return new int[0];
            Dictionary<short, int> maxVersions = null;
            // For a version range, the first pass records, per plan number, the highest version of
            // this plan's references in the range. With range 0 to 1, spot number 3 at versions 0
            // and 1 keeps only its version-1 index, while spot number 4, present only at version
            // 0, keeps that one.
            if (this.fromVersion != this.toVersion) {
                maxVersions = new Dictionary<short, int>();
                foreach (MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem referenceItem in block.Phonograms) {
                    MediaPlanner.ObjectModel.Phonogram localSpot = referenceItem.Value.GetLocalSpot(this.mediaPlan);
                    if (localSpot.MediaPlan == this.mediaPlan && referenceItem.Version >= this.fromVersion && referenceItem.Version <= this.toVersion) {
                        int maxVersion;
                        if (maxVersions.TryGetValue(localSpot.PlanNumber, out maxVersion)) {
                            if (referenceItem.Version > maxVersion)
                                maxVersions[localSpot.PlanNumber] = referenceItem.Version;
                        }
                        else
                            maxVersions[localSpot.PlanNumber] = referenceItem.Version;
                    }
                }
            }
            List<int> list = new List<int>();
            for (int index = 0; index < block.Phonograms.Count; ++index) {
                MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem referenceItem = block.Phonograms[index];
                MediaPlanner.ObjectModel.Phonogram localSpot = referenceItem.Value.GetLocalSpot(this.mediaPlan);
                // Operator precedence makes this: All, or (Others and a foreign plan), or the
                // plan's status enabled in statusFilters. A status value of 100 or more would
                // index past statusFilters.
                if (this.StatusFilterMode == MediaGridStatusFilterMode.All || this.StatusFilterMode == MediaGridStatusFilterMode.Others && localSpot.MediaPlan != this.mediaPlan || this.statusFilters[(int)localSpot.MediaPlan.Status])
                {
                    // Other plans' references show only at the layer GetMaxVersionFormMediaplan
                    // picks for that plan, so each foreign spot appears once rather than once per
                    // version.
                    if (localSpot.MediaPlan != this.mediaPlan && allPhonograms && referenceItem.Version == this.GetMaxVersionFormMediaplan(localSpot.MediaPlan))
                        list.Add(index);
                    else if (localSpot.MediaPlan == this.mediaPlan)
                    {
                        // With a single version, this plan's references need exactly that version.
                        // No dictionary is built in that case, so the range branch below must stay
                        // guarded by fromVersion != toVersion.
                        if (this.fromVersion == this.toVersion && this.fromVersion == referenceItem.Version)
                            list.Add(index);
                        else if (this.fromVersion != this.toVersion)
                        {
                            int maxVersion;
                            if (maxVersions.TryGetValue(localSpot.PlanNumber, out maxVersion) && maxVersion == referenceItem.Version)
                                list.Add(index);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Turns the indices from GetPhonogramIndices into PhonogramRelease objects that carry the
        /// position attributes for one schedule. Spots whose plan schedule id is neither -1 nor
        /// this plan's schedule are left out. When checkFunc is given, every spot for which it
        /// returns true is dropped too.
        /// </summary>
        public IList<MediaPlanner.ObjectModel.PhonogramRelease> GetPhonogramReleases(MediaPlanner.ObjectModel.GridBlock block, bool allPhonograms, Func<storm.controls.planningGrid.BlockOccupationType, MediaPlanner.ObjectModel.Phonogram, bool> checkFunc = null) {
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            List<MediaPlanner.ObjectModel.PhonogramRelease> list = new List<MediaPlanner.ObjectModel.PhonogramRelease>();
            foreach (int phonogramIndex in this.GetPhonogramIndices(block, allPhonograms))
            {
                MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem refObj = block.Phonograms[phonogramIndex];
                MediaPlanner.ObjectModel.Phonogram ph = refObj.Value.GetLocalSpot(this.mediaPlan);
                if (ph.MediaPlan.Schedule.Id == -1 || ph.MediaPlan.Schedule == this.MediaPlan.Schedule)
                {
                    if (checkFunc == null || !checkFunc(this.blockOccupationType, ph))
                    {
                        // The attribute is read for this plan's schedule if it has one, and for
                        // the spot's current schedule otherwise. A reference without that schedule
                        // gets a new PositionAttribute instead.
                        int scheduleId = this.mediaPlan.Schedule != null ? this.mediaPlan.Schedule.Id : ph.CurrentSchedule.Id;
                        MediaPlanner.ObjectModel.PositionAttribute positionAttribute = !refObj.ContainsParam(scheduleId) ? new MediaPlanner.ObjectModel.PositionAttribute() : refObj[scheduleId];
                        MediaPlanner.ObjectModel.PhonogramRelease phonogramRelease = new MediaPlanner.ObjectModel.PhonogramRelease(ph, positionAttribute.Bonus.Value, settings.AlphaIdentifierCheck);
                        object storedReleased = positionAttribute.Released;
                        bool? released;
                        // A stored DBNull release state becomes a null bool?, so Released ends up
                        // true, false or unknown.
                        if (storedReleased != DBNull.Value)
                        {
                            released = (bool?) storedReleased;
                        }
                        else
                        {
                            released = new bool?();
                        }
                        phonogramRelease.Released = released;
                        phonogramRelease.ReleasedDate = positionAttribute.ReleaseDate;
                        phonogramRelease.PlacementMethod = positionAttribute.Placement;
                        phonogramRelease.Version = refObj.Version;
                        phonogramRelease.ReferenceItemNumber = refObj.Number;
                        // OrdinalNumber counts only the releases added to the result, starting at
                        // 1, so skipped spots leave no gaps.
                        phonogramRelease.OrdinalNumber = list.Count + 1;
                        phonogramRelease.Vocal = ph.Voice;
                        phonogramRelease.Activity = ph.Activity;
                        // When the local spot's PlanIdentifier is the string "-1", the plan number
                        // and identifier come from the referenced spot instead. The plan number is
                        // also written back onto the local spot object.
                        if (ph.PlanIdentifier.Equals("-1"))
                        {
                            phonogramRelease.PlanNumber = refObj.Value.PlanNumber;
                            phonogramRelease.PlanIdentifier = refObj.Value.PlanIdentifier;
                            phonogramRelease.Phonogram.PlanNumber = refObj.Value.PlanNumber;
                        }
                        list.Add(phonogramRelease);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Builds one PhonogramRelease for a reference without any version, status or schedule
        /// filtering, always reading the attribute for the spot's current schedule. Unlike
        /// GetPhonogramReleases, it leaves OrdinalNumber unset and does not write PlanNumber back
        /// onto the spot.
        /// </summary>
        public MediaPlanner.ObjectModel.PhonogramRelease ConvertPhRefToPhRelease(MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem reference) {
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            MediaPlanner.ObjectModel.Phonogram localSpot = reference.Value.GetLocalSpot(this.mediaPlan);
            MediaPlanner.ObjectModel.PositionAttribute positionAttribute = !reference.ContainsParam(localSpot.CurrentSchedule.Id) ? new MediaPlanner.ObjectModel.PositionAttribute() : reference[localSpot.CurrentSchedule.Id];
            MediaPlanner.ObjectModel.PhonogramRelease phonogramRelease = new MediaPlanner.ObjectModel.PhonogramRelease(localSpot, positionAttribute.Bonus.Value, settings.AlphaIdentifierCheck);
            object storedReleased = positionAttribute.Released;
            bool? released;
            if (storedReleased != DBNull.Value)
            {
                released = (bool?) storedReleased;
            }
            else
            {
                released = new bool?();
            }
            phonogramRelease.Released = released;
            phonogramRelease.ReleasedDate = positionAttribute.ReleaseDate;
            phonogramRelease.PlacementMethod = positionAttribute.Placement;
            phonogramRelease.Version = reference.Version;
            phonogramRelease.ReferenceItemNumber = reference.Number;
            phonogramRelease.Vocal = localSpot.Voice;
            phonogramRelease.Activity = localSpot.Activity;
            if (localSpot.PlanIdentifier.Equals("-1"))
            {
                phonogramRelease.PlanNumber = reference.Value.PlanNumber;
                phonogramRelease.PlanIdentifier = reference.Value.PlanIdentifier;
            }
            return phonogramRelease;
        }

        /// <summary>
        /// Returns 0 for plans whose status value is below 3 and 1 otherwise, matching the values
        /// of ManagerVersion and TrafficManagerVersion. GetPhonogramIndices shows other plans'
        /// references only at this version.
        /// </summary>
        private int GetMaxVersionFormMediaplan(MediaPlanner.ObjectModel.MediaPlan mediaPlan) {
            if ((short)mediaPlan.Status < 3)
                return 0;
            return 1;
        }

        /// <summary>
        /// Batches nest: each Begin must be matched by one End, and only the outermost End raises
        /// Changed.
        /// </summary>
        public void BeginBatchModifications() {
            ++this.suspendEvents;
        }

        /// <summary>
        /// An End without a matching Begin is ignored. Example: Begin, Begin, End leaves the depth
        /// at 1 and raises nothing; the next End brings it to 0 and raises Changed once. Block
        /// events suppressed during the batch are not replayed.
        /// </summary>
        public void EndBatchModifications() {
            if (this.suspendEvents < 1)
                return;

            --this.suspendEvents;
            if (this.suspendEvents != 0 || this.Changed == null)
                return;

            this.Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Caches are invalidated even inside a batch; only the events wait. The column summary,
        /// row count and row cost for this cell, and the block's cost and conflicts, are dropped,
        /// and the block is recorded as modified.
        /// </summary>
        private void OnBlockChanged(storm.controls.planningGrid.MediaBlockEventArgs e) {
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(e.Column, e.Row);
            if (block != null)
                this.modifiedBlocks.Add(block);

            this.columnSummary[e.Column] = null;
            this.rowCost[e.Row] = new Decimal?();
            this.rowCount[e.Row] = new int?();
            this.conflicts.Remove(block);
            this.costs.Remove(block);
            if (this.BlockChanged != null && this.suspendEvents == 0)
                this.BlockChanged(this, e);

            if (this.BlockContentChanged == null || this.suspendEvents != 0)
                return;

            this.BlockContentChanged(this, e);
        }

        /// <summary>
        /// Clears every cache at once. rowCost, rowCount and columnSummary must already exist,
        /// which BuildView guarantees.
        /// </summary>
        private void OnMetadataChanged(EventArgs e) {
            for (int index = 0; index < this.rowCost.Length; ++index)
            {
                this.rowCost[index] = new Decimal?();
                this.rowCount[index] = new int?();
            }
            for (int index = 0; index < this.columnSummary.Length; ++index)
                this.columnSummary[index] = null;
            this.costs.Clear();
            this.conflicts.Clear();
            if (this.MetadataChanged == null)
                return;

            this.MetadataChanged(this, e);
        }

        private void OnChanged(EventArgs e) {
            if (this.Changed == null)
                return;

            this.Changed(this, e);
        }

        private void OnCostChanged(EventArgs e) {
            if (this.CostChanged == null)
                return;

            this.CostChanged(this, e);
        }

        /// <summary>
        /// Note the (row, column) order here, against HasBlock's (column, row). A computed list is
        /// cached per block and the same instance is returned again, so callers must not modify it.
        /// An out-of-range or empty cell gives a fresh empty list that is not cached.
        /// </summary>
        public List<ConflictBlock> GetConflicts(int row, int column) {
            List<ConflictBlock> list = new List<ConflictBlock>();
            if (!this.HasBlock(column, row))
                return list;

            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null || this.conflicts.TryGetValue(block, out list))
                return list;

            list = this.GetConflictSpots(block, row, column);
            this.conflicts[block] = list;
            return list;
        }

        private bool SpotContains(MediaPlanner.ObjectModel.GridBlock block, MediaPlanner.ObjectModel.TrailerPlacementMethod placement) {
            if (block == null)
                return false;
            return block.Phonograms.FindReference(ph => ph.Version == this.CurrentVersion) != null;
        }

        /// <summary>
        /// Converts releases to local spots. In a MediaplanGrid, a block with no spot of this plan
        /// yields an empty list, because RemoveAll then removes every spot. Otherwise, and in a
        /// ScheduleGrid, all spots stay.
        /// </summary>
        private List<MediaPlanner.ObjectModel.Phonogram> GetCurrentMpSpots(IList<MediaPlanner.ObjectModel.PhonogramRelease> allPhonogramsReleases) {
            List<MediaPlanner.ObjectModel.Phonogram> spots = new List<MediaPlanner.ObjectModel.Phonogram>(Wintellect.PowerCollections.Algorithms.Convert<MediaPlanner.ObjectModel.PhonogramRelease, MediaPlanner.ObjectModel.Phonogram>(allPhonogramsReleases, (Converter<MediaPlanner.ObjectModel.PhonogramRelease, MediaPlanner.ObjectModel.Phonogram>)(r => r.Phonogram.GetLocalSpot(this.mediaPlan))));
            if (this.MediaGridViewType == MediaGridView.MediaGridType.MediaplanGrid && !spots.Exists(ph => this.mediaPlan.Id == ph.MediaPlan.Id)) {
                spots.RemoveAll(ph => this.mediaPlan.Id != ph.MediaPlan.Id);
            }
            return spots;
        }

        /// <summary>
        /// Gathers the block's conflicts in a fixed order: per-spot file, label and duration
        /// checks, then run overflow, repeated spot numbers, duplicate placements, shared attribute
        /// values, same contractor, and voice repeat. Spot conflicts are keyed by the spot's hash
        /// code; block-wide ones use fixed negative ids.
        /// </summary>
        public List<ConflictBlock> GetConflictSpots(MediaPlanner.ObjectModel.GridBlock block, int row, int column) {
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            List<ConflictBlock> conflictBlocks = new List<ConflictBlock>();
            // The file, repeat and placement checks use every active release, whatever its plan.
            // The overflow, attribute, contractor and voice checks use currentMpSpots, which
            // GetCurrentMpSpots may empty.
            List<MediaPlanner.ObjectModel.PhonogramRelease> allPhonogramsReleases = this.GetActiveSpots(this.GetPhonogramReleases(block, true, null));
            List<MediaPlanner.ObjectModel.Phonogram> currentMpSpots = this.GetCurrentMpSpots(allPhonogramsReleases);

            foreach (MediaPlanner.ObjectModel.PhonogramRelease phonogramRelease in allPhonogramsReleases)
            {
                // A removed spot is flagged and its file checks are skipped; the spots after it
                // are still checked.
                if (phonogramRelease.Phonogram.RemovedFlag)
                {
                    conflictBlocks.Add(new ConflictBlock(phonogramRelease.Phonogram.GetHashCode(), MediaPlanner.ObjectModel.Conflicts.CreatePhonogramConflict));
                    continue;
                }
                // Only external items that have no text and are not TextPhonogram get the file
                // checks below.
                foreach (MediaPlanner.ObjectModel.IPhonogramItem phonogramItem in phonogramRelease.InnerPhonograms.Items)
                {
                    if (phonogramItem is MediaPlanner.ObjectModel.ExternalPhonogram)
                    {
                        MediaPlanner.ObjectModel.ExternalPhonogram external = (MediaPlanner.ObjectModel.ExternalPhonogram)phonogramItem;
                        if (!(external == null) && string.IsNullOrEmpty(external.Text) && !(external is MediaPlanner.ObjectModel.TextPhonogram))
                        {
                            // Labels count as missing only when all four marks are zero.
                            bool noLabels = external.PhStart == 0 && external.PhStartThis == 0 && external.PhStartNext == 0 && external.PhStop == 0;
                            string fileName = external.FileName != null ? external.FileName.Trim() : string.Empty;
                            // Without DoClosedDay, any non-blank file name counts as a file; with
                            // it, the trimmed name must exist on disk. In both branches, a missing
                            // file adds CreateFileNonExist and ends the scan of this release's
                            // items.
                            if (!this.DoClosedDay)
                            {
                                if (settings.PhLabelsExists && !string.IsNullOrEmpty(fileName) && noLabels)
                                    conflictBlocks.Add(new ConflictBlock(phonogramRelease.Phonogram.GetHashCode(), MediaPlanner.ObjectModel.Conflicts.CreatePhLabelNotExist));
                                if (!string.IsNullOrEmpty(fileName) && external.Duration == 0)
                                    conflictBlocks.Add(new ConflictBlock(phonogramRelease.Phonogram.GetHashCode(), MediaPlanner.ObjectModel.Conflicts.DurationNotExist));
                                if (string.IsNullOrEmpty(fileName))
                                {
                                    conflictBlocks.Add(new ConflictBlock(phonogramRelease.Phonogram.GetHashCode(), MediaPlanner.ObjectModel.Conflicts.CreateFileNonExist));
                                    break;
                                }
                            }
                            else
                            {
                                bool fileExists = File.Exists(fileName);
                                if (fileExists && noLabels)
                                    conflictBlocks.Add(new ConflictBlock(phonogramRelease.Phonogram.GetHashCode(), MediaPlanner.ObjectModel.Conflicts.CreatePhLabelNotExist));
                                if (fileExists && external.Duration == 0)
                                    conflictBlocks.Add(new ConflictBlock(phonogramRelease.Phonogram.GetHashCode(), MediaPlanner.ObjectModel.Conflicts.DurationNotExist));
                                if (!fileExists)
                                {
                                    conflictBlocks.Add(new ConflictBlock(phonogramRelease.Phonogram.GetHashCode(), MediaPlanner.ObjectModel.Conflicts.CreateFileNonExist));
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Durations are in milliseconds and the tolerance setting is in seconds. Example:
            // spots totalling 35000 ms in a 30000 ms block give an overflow of 5000. With no
            // static spots and a tolerance of 3, 5000 > 3000 adds the run-overflow conflict; a
            // tolerance of 5 does not.
            if (settings.LengthOverflowCheck.Enabled)
            {
                int overflow = this.GetPhonogramsDuration(currentMpSpots) - block.Duration;
                int staticBlockValue = MediaPlanner.ObjectModel.MediaPlanUtils.GetStaticBlockValue(this.MediaPlan.Network.Id, new List<MediaPlanner.ObjectModel.StaticBlock>(settings.StaticSpotsInBlock.ToArray()));
                // With the static-spots check on, the block's RunTime also counts as occupied
                // time.
                if (settings.UseStaticSpotsInBlockCheck)
                    overflow += block.RunTime;
                if (overflow + staticBlockValue > settings.LengthOverflowCheck.Value * 1000)
                    conflictBlocks.Add(new ConflictBlock(-2, MediaPlanner.ObjectModel.Conflicts.CreateRunOverflow));
            }
            // For each release, the inner loop looks for another release with the same plan number
            // and plan. The break after the first match means each release adds at most one entry.
            if (settings.SeveralSpotsInBlock == MediaPlanner.ObjectModel.SeveralSpotsInBlockState.Disallow || settings.SeveralSpotsInBlock == MediaPlanner.ObjectModel.SeveralSpotsInBlockState.AllowWithConflict)
            {
                for (int index1 = 0; index1 != allPhonogramsReleases.Count; ++index1)
                {
                    MediaPlanner.ObjectModel.PhonogramRelease phonogramRelease1 = allPhonogramsReleases[index1];
                    if (phonogramRelease1 != null)
                    {
                        for (int index2 = 0; index2 != allPhonogramsReleases.Count; ++index2)
                        {
                            if (index1 != index2)
                            {
                                MediaPlanner.ObjectModel.PhonogramRelease phonogramRelease2 = allPhonogramsReleases[index2];
                                if (phonogramRelease2 != null)
                                {
                                    ConflictBlock conflictBlock = new ConflictBlock(phonogramRelease1.Phonogram.GetHashCode(), MediaPlanner.ObjectModel.Conflicts.CreateSeveralSpotInBlock);
                                    if (phonogramRelease1.PlanNumber == phonogramRelease2.PlanNumber && phonogramRelease1.MediaPlan == phonogramRelease2.MediaPlan && !conflictBlocks.Contains(conflictBlock))
                                    {
                                        conflictBlocks.Add(conflictBlock);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Releases are grouped by placement, leaving out placement values below 2. Each group
            // holds the spots' hash codes in release order.
            Dictionary<MediaPlanner.ObjectModel.TrailerPlacementMethod, ArrayList> placementSpots = new Dictionary<MediaPlanner.ObjectModel.TrailerPlacementMethod, ArrayList>();
            foreach (MediaPlanner.ObjectModel.PhonogramRelease phonogramRelease in allPhonogramsReleases)
            {
                if (!placementSpots.ContainsKey(phonogramRelease.PlacementMethod) && (int)phonogramRelease.PlacementMethod >= 2)
                {
                    ArrayList arrayList = new ArrayList();
                    arrayList.Add(phonogramRelease.Phonogram.GetHashCode());
                    placementSpots.Add(phonogramRelease.PlacementMethod, arrayList);
                }
                else if ((int)phonogramRelease.PlacementMethod >= 2)
                    placementSpots[phonogramRelease.PlacementMethod].Add(phonogramRelease.Phonogram.GetHashCode());
            }
            List<MediaPlanner.ObjectModel.Conflicts> reportedPlacements = new List<MediaPlanner.ObjectModel.Conflicts>();
            foreach (KeyValuePair<MediaPlanner.ObjectModel.TrailerPlacementMethod, ArrayList> keyValuePair in placementSpots)
            {
                // A placement shared by two or more spots gives its first spot the specific
                // conflict and each further spot a NoConflict entry. Three FirstInBlock spots
                // therefore add one CreateFirstAndFirstConflict and two NoConflict entries.
                // Placements other than the four listed add nothing.
                if (keyValuePair.Value.Count >= 2)
                {
                    foreach (int spotHash in keyValuePair.Value)
                    {
                        switch (keyValuePair.Key)
                        {
                            case MediaPlanner.ObjectModel.TrailerPlacementMethod.FirstInBlock:
                                bool firstReported = reportedPlacements.Contains(MediaPlanner.ObjectModel.Conflicts.CreateFirstAndFirstConflict);
                                conflictBlocks.Add(new ConflictBlock(spotHash, !firstReported ? MediaPlanner.ObjectModel.Conflicts.CreateFirstAndFirstConflict : MediaPlanner.ObjectModel.Conflicts.NoConflict));
                                if (!firstReported)
                                    reportedPlacements.Add(MediaPlanner.ObjectModel.Conflicts.CreateFirstAndFirstConflict);
                                break;
                            case MediaPlanner.ObjectModel.TrailerPlacementMethod.SecondInBlock:
                                bool secondReported = reportedPlacements.Contains(MediaPlanner.ObjectModel.Conflicts.CreateSecondAndSecondConflict);
                                conflictBlocks.Add(new ConflictBlock(spotHash, !secondReported ? MediaPlanner.ObjectModel.Conflicts.CreateSecondAndSecondConflict : MediaPlanner.ObjectModel.Conflicts.NoConflict));
                                if (!secondReported)
                                    reportedPlacements.Add(MediaPlanner.ObjectModel.Conflicts.CreateSecondAndSecondConflict);
                                break;
                            case MediaPlanner.ObjectModel.TrailerPlacementMethod.ThirdInBlock:
                                bool thirdReported = reportedPlacements.Contains(MediaPlanner.ObjectModel.Conflicts.CreateThirdAndThirdConflict);
                                conflictBlocks.Add(new ConflictBlock(spotHash, !thirdReported ? MediaPlanner.ObjectModel.Conflicts.CreateThirdAndThirdConflict : MediaPlanner.ObjectModel.Conflicts.NoConflict));
                                if (!thirdReported)
                                    reportedPlacements.Add(MediaPlanner.ObjectModel.Conflicts.CreateThirdAndThirdConflict);
                                break;
                            case MediaPlanner.ObjectModel.TrailerPlacementMethod.LastInBlock:
                                bool lastReported = reportedPlacements.Contains(MediaPlanner.ObjectModel.Conflicts.CreateLastAndLastConflict);
                                conflictBlocks.Add(new ConflictBlock(spotHash, !lastReported ? MediaPlanner.ObjectModel.Conflicts.CreateLastAndLastConflict : MediaPlanner.ObjectModel.Conflicts.NoConflict));
                                if (!lastReported)
                                    reportedPlacements.Add(MediaPlanner.ObjectModel.Conflicts.CreateLastAndLastConflict);
                                break;
                        }
                    }
                }
            }
            // For every ordered pair of distinct spots, each checked attribute of the first spot
            // that the second also has is expanded to all of its defined values. The second spot
            // is then filed under every such value it holds. The hash-code predicate keeps a spot
            // from being listed twice under one value.
            Dictionary<int, KeyValuePair<MediaPlanner.ObjectModel.PhonogramAttributeValue, List<MediaPlanner.ObjectModel.Phonogram>>> sharedValues = new Dictionary<int, KeyValuePair<MediaPlanner.ObjectModel.PhonogramAttributeValue, List<MediaPlanner.ObjectModel.Phonogram>>>();
            for (int index1 = 0; index1 < currentMpSpots.Count; ++index1)
            {
                MediaPlanner.ObjectModel.Phonogram phonogram1 = currentMpSpots[index1];
                if (phonogram1 != null)
                {
                    for (int index2 = 0; index2 < currentMpSpots.Count; ++index2)
                    {
                        Predicate<MediaPlanner.ObjectModel.Phonogram> predicate = null;
                        if (index1 != index2)
                        {
                            MediaPlanner.ObjectModel.Phonogram phonogram2 = currentMpSpots[index2];
                            if (phonogram2 != null)
                            {
                                foreach (MediaPlanner.ObjectModel.PhonogramAttribute key in phonogram1.Attributes.Keys)
                                {
                                    if (this.CheckedAttributesIds.Contains(key.Id) && phonogram2.Attributes.ContainsKey(key))
                                    {
                                        foreach (MediaPlanner.ObjectModel.PhonogramAttributeValue attributeValue in key.Values)
                                        {
                                            if (phonogram2.Attributes.ContainsValue(attributeValue))
                                            {
                                                if (!sharedValues.ContainsKey(attributeValue.Id))
                                                    sharedValues.Add(attributeValue.Id, new KeyValuePair<MediaPlanner.ObjectModel.PhonogramAttributeValue, List<MediaPlanner.ObjectModel.Phonogram>>(attributeValue, new List<MediaPlanner.ObjectModel.Phonogram>()));
                                                KeyValuePair<MediaPlanner.ObjectModel.PhonogramAttributeValue, List<MediaPlanner.ObjectModel.Phonogram>> keyValuePair = sharedValues[attributeValue.Id];
                                                List<MediaPlanner.ObjectModel.Phonogram> phonogramList = keyValuePair.Value;
                                                if (predicate == null)
                                                    predicate = conflictPh => conflictPh.GetHashCode() == phonogram2.GetHashCode();
                                                if (!phonogramList.Exists(predicate))
                                                {
                                                    KeyValuePair<MediaPlanner.ObjectModel.PhonogramAttributeValue, List<MediaPlanner.ObjectModel.Phonogram>> entry = sharedValues[attributeValue.Id];
                                                    entry.Value.Add(phonogram2);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Each value with listed spots becomes one grouped conflict with id -7. Its text names
            // the spots, the attribute and the value, and its group holds the spots' hash codes.
            foreach (KeyValuePair<int, KeyValuePair<MediaPlanner.ObjectModel.PhonogramAttributeValue, List<MediaPlanner.ObjectModel.Phonogram>>> keyValuePair in sharedValues)
            {
                KeyValuePair<MediaPlanner.ObjectModel.PhonogramAttributeValue, List<MediaPlanner.ObjectModel.Phonogram>> valueEntry = keyValuePair.Value;
                if (valueEntry.Value.Count != 0)
                {
                    List<string> spotNames = new List<string>();
                    valueEntry = keyValuePair.Value;
                    foreach (MediaPlanner.ObjectModel.Phonogram phonogram in valueEntry.Value)
                        spotNames.Add(phonogram.Text);
                    valueEntry = keyValuePair.Value;
                    MediaPlanner.ObjectModel.PhonogramAttributeValue key = valueEntry.Key;
                    ConflictBlock conflictBlock = new ConflictBlock(-7, MediaPlanner.ObjectModel.Conflicts.CreateAttributeValueConflict, string.Format(MediaPlanner.Properties.Resources.Str_AttributeConflict, string.Join(", ", spotNames.ToArray()), key.Attribute.Name, key.Text));
                    valueEntry = keyValuePair.Value;
                    foreach (MediaPlanner.ObjectModel.Phonogram phonogram in valueEntry.Value)
                        conflictBlock.AddToGroup(phonogram.GetHashCode());
                    conflictBlocks.Add(conflictBlock);
                }
            }
            // Every ordered pair with the same Covenantee adds the second spot, so a spot appears
            // once per matching partner: three spots of one contractor add six entries. All of
            // them go into a single grouped conflict with id -8.
            if (settings.OneClientConflictCheck)
            {
                List<MediaPlanner.ObjectModel.Phonogram> phonogramList = new List<MediaPlanner.ObjectModel.Phonogram>();
                for (int index1 = 0; index1 < currentMpSpots.Count; ++index1)
                {
                    MediaPlanner.ObjectModel.Phonogram phonogram1 = currentMpSpots[index1];
                    if (phonogram1 != null)
                    {
                        for (int index2 = 0; index2 < currentMpSpots.Count; ++index2)
                        {
                            if (index1 != index2)
                            {
                                MediaPlanner.ObjectModel.Phonogram phonogram2 = currentMpSpots[index2];
                                if (phonogram2 != null && phonogram1.Covenantee == phonogram2.Covenantee)
                                    phonogramList.Add(phonogram2);
                            }
                        }
                    }
                }
                if (phonogramList.Count > 0)
                {
                    ConflictBlock conflictBlock = new ConflictBlock(-8, MediaPlanner.ObjectModel.Conflicts.CreateCovenantSpots);
                    foreach (MediaPlanner.ObjectModel.Phonogram phonogram in phonogramList)
                        conflictBlock.AddToGroup(phonogram.GetHashCode());
                    conflictBlocks.Add(conflictBlock);
                }
            }
            // Called with maxDuration 0, type 0 and cursor 1, so spots are compared by Cast within
            // this block only.
            if (settings.VoiceRepeatCheck.Enabled && this.TimeRepeatableConflictsCrossBlocks(currentMpSpots, block, row, column, 0, 0, 1))
                conflictBlocks.Add(new ConflictBlock(-5, MediaPlanner.ObjectModel.Conflicts.CreateVoiceRepeat));
            return conflictBlocks;
        }

        /// <summary>
        /// Reports whether two distinct spots share the same Cast (type 0) or the same DDB_ID
        /// (other types). With maxDuration at or below zero, every pair is compared directly. With
        /// a positive value, a running total of durations limits the comparison, and when
        /// maxDuration exceeds the block the search continues in neighbouring rows through
        /// CheckNextBlockForConflicts.
        /// </summary>
        private bool TimeRepeatableConflictsCrossBlocks(List<MediaPlanner.ObjectModel.Phonogram> checkedSpots, MediaPlanner.ObjectModel.GridBlock checkedBlock, int row, int column, int maxDuration, int type, int cursor) {
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            // With maxDuration 0, as GetConflictSpots passes it, fitsInBlock holds for any
            // non-negative block duration, so the neighbour search below is never reached.
            bool fitsInBlock = maxDuration <= checkedBlock.Duration;
            int period = 0;
            using (List<MediaPlanner.ObjectModel.Phonogram>.Enumerator enumerator = checkedSpots.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    MediaPlanner.ObjectModel.Phonogram ph = enumerator.Current;
                    if (checkedSpots.Exists(phItem =>
                    {
                        if (maxDuration <= 0 && (object)ph != (object)phItem)
                        {
                            // Empty or null Cast values never match each other.
                            if (type == 0)
                                return !string.IsNullOrEmpty(ph.Cast) && !string.IsNullOrEmpty(phItem.Cast) && ph.Cast == phItem.Cast;

                            int? ddbId = ph.DDB_ID;
                            int? itemDdbId = phItem.DDB_ID;
                            // This is nullable equality: two null DDB_ID values match, while null
                            // and 0 do not.
                            return ddbId.GetValueOrDefault() == itemDdbId.GetValueOrDefault() && ddbId.HasValue == itemDdbId.HasValue;
                        }
                        // period is captured by the lambda, so it keeps growing across all
                        // predicate calls for all spots instead of restarting for each spot.
                        if ((object)ph != (object)phItem)
                            period += ph.Duration;
                        if (type == 0)
                            return (object)ph != (object)phItem && period <= maxDuration && ph.Cast == phItem.Cast;
                        else
                            return (object)ph != (object)phItem && period <= maxDuration && ph.DDB_ID == phItem.DDB_ID;
                    }))
                        return true;
                }
            }
            if (settings.VoiceRepeatCheck.Value > 0 && !fitsInBlock)
                return this.CheckNextBlockForConflicts(checkedSpots, row, column, checkedBlock.Duration, maxDuration, type, cursor);
            else
                return false;
        }

        /// <summary>
        /// Checks the spots of one cell against this plan's spots in another block. spotPeriod
        /// starts at the duration already covered and grows by the checked spot's duration for each
        /// distinct pair tried. A match counts only while spotPeriod is at or below maxDuration.
        /// </summary>
        private bool ContainsVoiceRepeatConflict(List<MediaPlanner.ObjectModel.Phonogram> checkedSpots, MediaPlanner.ObjectModel.GridBlock checkedBlock, int curDurationPos, int maxDuration, int type) {
            IList<MediaPlanner.ObjectModel.PhonogramRelease> allPhonogramsReleases = this.GetPhonogramReleases(checkedBlock, true, null);
            List<MediaPlanner.ObjectModel.Phonogram> currentMpSpots = this.GetCurrentMpSpots(allPhonogramsReleases);
            int spotPeriod = curDurationPos;
            using (List<MediaPlanner.ObjectModel.Phonogram>.Enumerator enumerator = checkedSpots.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    MediaPlanner.ObjectModel.Phonogram ph = enumerator.Current;
                    if (currentMpSpots.Exists(phItem =>
                    {
                        if ((object)ph != (object)phItem)
                            spotPeriod += ph.Duration;
                        if (type == 0)
                            return spotPeriod <= maxDuration && ph.Cast == phItem.Cast;
                        else
                            return spotPeriod <= maxDuration && ph.DDB_ID == phItem.DDB_ID;
                    }))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks from row within the same column, downwards for a positive cursor and upwards
        /// otherwise. It stops at the grid edge, at an empty cell, at a conflict, or once the
        /// covered duration reaches maxDuration, so only blocks in directly adjacent rows are
        /// visited.
        /// </summary>
        private bool CheckNextBlockForConflicts(List<MediaPlanner.ObjectModel.Phonogram> checkedSpots, int row, int column, int curDurationPos, int maxDuration, int type, int cursor) {
            int currentRow = row;
            while (currentRow < this.RowsCount)
            {
                // The loop condition bounds only the downward walk; the upward walk ends when
                // HasBlock fails at row -1.
                currentRow += cursor > 0 ? 1 : -1;
                if (!this.HasBlock(column, currentRow))
                    break;
                MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, currentRow);
                if (block == null)
                    break;
                if (this.ContainsVoiceRepeatConflict(checkedSpots, block, curDurationPos, maxDuration, type))
                    return true;
                // Each visited block's duration extends the covered span before the limit check.
                curDurationPos += block.Duration;
                if (curDurationPos >= maxDuration)
                    break;
            }
            return false;
        }

        /// <summary>
        /// Sums spot durations in milliseconds: a non-zero duration is multiplied by 1000, and a
        /// zero one is replaced by the default for the spot type. Spots of 30 and 0 give 30000 plus
        /// that default. With checkForTariffication, PlannedDuration is summed instead.
        /// </summary>
        public int GetPhonogramsDuration(IEnumerable<MediaPlanner.ObjectModel.Phonogram> phonograms, bool checkForTariffication = false) {
			int result = 0;
			foreach(MediaPlanner.ObjectModel.Phonogram phonogram in phonograms) {
				var duration = checkForTariffication ? phonogram.PlannedDuration : phonogram.Duration;
				result += duration == 0 ? MediaPlanner.ObjectModel.MediaPlannerControlHelper.GetDefaultSpotDuration(this.MediaGrid.Component, phonogram.Type.SpotType) : duration * 1000;
			}
			return result;
		}

        /// <summary>
        /// Computes the same sum as GetPhonogramsDuration, but only for spots whose plan is
        /// Reserved.
        /// </summary>
        private int GetReservedPhonogramsDuration(IEnumerable<MediaPlanner.ObjectModel.Phonogram> phonograms) {
			int result = 0;
			foreach (MediaPlanner.ObjectModel.Phonogram phonogram in phonograms) {
				if(phonogram.MediaPlan.Status == MediaPlanner.ObjectModel.MediaPlanStatus.Reserved) {
					var duration = phonogram.Duration;
					result += duration == 0 ? MediaPlanner.ObjectModel.MediaPlannerControlHelper.GetDefaultSpotDuration(this.MediaGrid.Component, phonogram.Type.SpotType) : duration * 1000;
				}
			}
			return result;
		}

        /// <summary>
        /// Raises BlockChanged for one cell without clearing caches or checking suspendEvents.
        /// </summary>
        private void RefreshBlock(int row, int column) {
            if (this.BlockChanged == null)
                return;

            this.BlockChanged(this, new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
        }

        /// <summary>
        /// Does the same cache reset and notifications as SetVersionRange, for the current range.
        /// </summary>
        public void RefreshMetadata() {
            this.OnMetadataChanged(new UpdateVersionEventArgs(this.fromVersion, this.toVersion));
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Redraw only: cached counts, costs and conflicts are kept.
        /// </summary>
        public void RefreshAll() {
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Keeps the releases that occupy this plan's schedule. This plan's own releases are always
        /// kept. Another plan's are kept only when both plans have a schedule and its status value
        /// is above 2, and then only if it is Local with the same schedule id, or its schedule list
        /// for its own network contains this plan's schedule.
        /// </summary>
        private List<MediaPlanner.ObjectModel.PhonogramRelease> GetActiveSpots(IList<MediaPlanner.ObjectModel.PhonogramRelease> spotReleases) {
            List<MediaPlanner.ObjectModel.PhonogramRelease> phRels = new List<MediaPlanner.ObjectModel.PhonogramRelease>(spotReleases);
            return phRels.FindAll(phRel => {
                if (phRel.MediaPlan == this.MediaPlan)
                    return true;
                if (phRel.MediaPlan.Schedule == null || this.MediaPlan.Schedule == null)
                    return false;
                if (phRel.MediaPlan.PlanType == MediaPlanner.ObjectModel.MediaPlanType.Local && (short)phRel.MediaPlan.Status > 2 && phRel.MediaPlan.Schedule.Id == this.MediaPlan.Schedule.Id)
                    return true;
                int networkId = phRel.MediaPlan.Network.Id;
                if (!phRel.MediaPlan.ScheduleItems.ContainsKey(networkId))
                    return false;
                bool scheduleExists = phRel.MediaPlan.ScheduleItems[networkId].Exists(schedule => schedule.Id == this.MediaPlan.Schedule.Id);
                return (short)phRel.MediaPlan.Status > 2 && scheduleExists;
            });
        }

        /// <summary>
        /// Builds the display info for one cell. Durations, fill type and trailers come from
        /// releases filtered by CheckOnlyCurrentSpotsFunc, so with occupation type Current, other
        /// plans' spots count as absent. The conflict flag uses the unfiltered set through
        /// GetConflicts.
        /// </summary>
        public storm.controls.planningGrid.MediaBlockInfo GetMediaBlock(int row, int column) {
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            List<MediaPlanner.ObjectModel.PhonogramRelease> phonogramReleases = this.GetActiveSpots(this.GetPhonogramReleases(block, true, new Func<storm.controls.planningGrid.BlockOccupationType, MediaPlanner.ObjectModel.Phonogram, bool>(this.CheckOnlyCurrentSpotsFunc)));
            List<MediaPlanner.ObjectModel.Phonogram> phonogramsFromRelease = this.GetPhonogramsFromRelease(phonogramReleases);
            int phonogramsDuration = this.GetPhonogramsDuration(phonogramsFromRelease);
            storm.controls.planningGrid.MediaBlockFillType mediaBlockFillType = storm.controls.planningGrid.MediaBlockFillType.EmptyCell;
            if (block != null)
            {
                if (phonogramsFromRelease.Count > 0)
                {
                    // A block with spots gets fill type 8 when they take all of its time or more,
                    // and 4 when time is left. A block without spots counts as Loaded.
                    mediaBlockFillType = (storm.controls.planningGrid.MediaBlockFillType)(block.Duration - phonogramsDuration <= 0 ? 8 : 4);
                }
                else
                    mediaBlockFillType = storm.controls.planningGrid.MediaBlockFillType.Loaded;
                // Weekend handling: a Loaded block on Saturday or Sunday becomes Weekend, and any
                // other fill type gets the Weekend flag added. A closed day then overrides
                // everything, and an empty cell keeps EmptyCell.
                if (mediaBlockFillType == storm.controls.planningGrid.MediaBlockFillType.Loaded && (block.DateTime.DayOfWeek == DayOfWeek.Saturday || block.DateTime.DayOfWeek == DayOfWeek.Sunday))
                    mediaBlockFillType = storm.controls.planningGrid.MediaBlockFillType.Weekend;
                if (mediaBlockFillType != storm.controls.planningGrid.MediaBlockFillType.Loaded && (block.DateTime.DayOfWeek == DayOfWeek.Saturday || block.DateTime.DayOfWeek == DayOfWeek.Sunday))
                    mediaBlockFillType |= storm.controls.planningGrid.MediaBlockFillType.Weekend;
                if (this.IsDayClosed(block))
                    mediaBlockFillType = storm.controls.planningGrid.MediaBlockFillType.ClosedDay;
            }
            IList<storm.controls.planningGrid.TrailerInfo> trailers;
            if (!this.blockOccupation)
                trailers = new storm.controls.planningGrid.TrailerInfo[0];
            else
                trailers = new List<storm.controls.planningGrid.TrailerInfo>(this.GetCellTrailers(phonogramReleases));
            bool hasConflicts = this.GetConflicts(row, column).Count > 0;
            bool mpSpotExist = phonogramsFromRelease.Exists(ph => ph.MediaPlan == this.mediaPlan);
            int mediaplanHighLightPosition = -1;
            if (phonogramsFromRelease.Count > 0)
            {
                // The stored position is zero-based and the placement value one-based, so position
                // 1 looks for placement 2. If no spot has that placement, the highlight is 0 when
                // any spot's placement is 2 or more, and -1 otherwise.
                if (this.ContainsPlacement(phonogramReleases, (MediaPlanner.ObjectModel.TrailerPlacementMethod)(this.highLightPlacementPosition + 1)))
                    mediaplanHighLightPosition = this.highLightPlacementPosition;
                else
                    mediaplanHighLightPosition = (int)this.GetMaxPlacement(phonogramReleases) >= 2 ? 0 : -1;
            }
            float horizontalGridScale = this.mediaGrid.Component.Settings.HorizontalGridScaleValue;
            // Math.Round rounds halves to the even neighbour: 30500 ms shows as 30 and 31500 ms as
            // 32.
            int occupationTime = (int)Math.Round((double)phonogramsDuration / 1000.0);
            int reservedOccupationTime = 0;
            if (this.mediaGrid.Component.Settings.OccupationTimeExtendedInfo)
                reservedOccupationTime = (int)Math.Round((double)this.GetReservedPhonogramsDuration(phonogramsFromRelease) / 1000.0);
            // Negative when the block is overfilled: a 30000 ms block holding 35000 ms of spots
            // shows -5.
            int emptyTime = (int)Math.Round((double)(block == null ? 0 : block.Duration - phonogramsDuration) / 1000.0);
            // Static time is the block's RunTime, when the static check is on, plus the network's
            // static block value, shown in whole seconds.
            int staticBlockValue = (int)Math.Round((double)((block != null && this.mediaGrid.Component.Settings.UseStaticSpotsInBlockCheck ? block.RunTime : 0) + MediaPlanner.ObjectModel.MediaPlanUtils.GetStaticBlockValue(this.mediaPlan.Network.Id, new List<MediaPlanner.ObjectModel.StaticBlock>(this.mediaGrid.Component.Settings.StaticSpotsInBlock.ToArray()))) / 1000.0);
            return new storm.controls.planningGrid.MediaBlockInfo(mediaBlockFillType, hasConflicts, mediaplanHighLightPosition, occupationTime, reservedOccupationTime, emptyTime, staticBlockValue, this.blockOccupationType, trailers, this.MediaPlan.Id, mpSpotExist, horizontalGridScale);
        }

        /// <summary>
        /// With CurrentVersion 0 no day is closed. Otherwise the block's calendar date is looked up
        /// in ClosedDays.
        /// </summary>
        public bool IsDayClosed(MediaPlanner.ObjectModel.GridBlock block) {
            if (block == null || this.CurrentVersion == 0)
                return false;
            return this.ClosedDays.Exists(closedDay => closedDay.Day == block.DateTime.Date);
        }

        /// <summary>
        /// Starts at ClockBound, so the result is never below its value, even for an empty list.
        /// </summary>
        private MediaPlanner.ObjectModel.TrailerPlacementMethod GetMaxPlacement(IList<MediaPlanner.ObjectModel.PhonogramRelease> releases) {
            MediaPlanner.ObjectModel.TrailerPlacementMethod maxPlacement = MediaPlanner.ObjectModel.TrailerPlacementMethod.ClockBound;
            foreach (MediaPlanner.ObjectModel.PhonogramRelease phonogramRelease in releases)
                maxPlacement = (MediaPlanner.ObjectModel.TrailerPlacementMethod)Math.Max((int)maxPlacement, (int)phonogramRelease.PlacementMethod);
            return maxPlacement;
        }

        private bool ContainsPlacement(IList<MediaPlanner.ObjectModel.PhonogramRelease> releases, MediaPlanner.ObjectModel.TrailerPlacementMethod item) {
            foreach (MediaPlanner.ObjectModel.PhonogramRelease phonogramRelease in releases)
            {
                if (phonogramRelease.PlacementMethod == item)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lazily yields one TrailerInfo per release of this plan, with plan numbers shifted to
        /// zero-based. With ShowAir the info carries the release state and no version or bonus;
        /// otherwise it carries the version and bonus and no release state.
        /// </summary>
        private IEnumerable<storm.controls.planningGrid.TrailerInfo> GetCellTrailers(IList<MediaPlanner.ObjectModel.PhonogramRelease> releases) {
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            foreach (MediaPlanner.ObjectModel.PhonogramRelease release in releases)
            {
                MediaPlanner.ObjectModel.Phonogram localSpot = release.Phonogram;
                if (localSpot.MediaPlan == this.MediaPlan)
                    yield return !this.showAir ? new storm.controls.planningGrid.TrailerInfo(release.PlanNumber - 1, new int?(release.Version), new bool?(), release.Bonus, (int)release.PlacementMethod, (short)release.ReferenceItemNumber, settings.AlphaIdentifierCheck) : new storm.controls.planningGrid.TrailerInfo(release.PlanNumber - 1, new int?(), release.Released, false, (int)release.PlacementMethod, (short)release.ReferenceItemNumber, settings.AlphaIdentifierCheck);
            }
        }

        /// <summary>
        /// Counts the visible spots of every block of that day, as GetPhonograms does without other
        /// plans, and caches the text until OnBlockChanged or OnMetadataChanged clears it.
        /// </summary>
        public string GetColumnSummary(int column) {
            string summary = this.columnSummary[column];
            if (summary == null)
            {
                DateTime date = this.beginDate.AddDays(column);
                int count = 0;
                using (GridBlockList day = this.mediaGrid[date])
                {
                    foreach (MediaPlanner.ObjectModel.GridBlock block in day)
                        count += this.GetPhonograms(block, false).Count;
                }
                summary = count.ToString();
                this.columnSummary[column] = summary;
            }
            return summary;
        }

        /// <summary>
        /// The private setter keeps only the date, so Begin is midnight of the first column.
        /// </summary>
        public DateTime Begin {
            get {
                return this.beginDate;
            }
            private set {
                this.beginDate = value.Date;
            }
        }

        public DateTime End {
            get {
                return this.endDate;
            }
            private set {
                this.endDate = value.Date;
            }
        }

        /// <summary>
        /// Values in row-key order; index i is grid row i.
        /// </summary>
        public IList<storm.controls.planningGrid.MediaPlanRow> Rows {
            get {
                return this.rows.Values;
            }
        }

        /// <summary>
        /// The row label spans the block's begin time plus its duration in milliseconds: an 08:00
        /// block of 180000 ms is labelled 08:00 to 08:03.
        /// </summary>
        private storm.controls.planningGrid.MediaPlanRow GridBlockToRow(MediaPlanner.ObjectModel.GridBlock block) {
            TimeSpan timeOfDay = block.GetBeginTime().TimeOfDay;
            TimeSpan endTime = timeOfDay + TimeSpan.FromMilliseconds(block.Duration);
            return new storm.controls.planningGrid.MediaPlanRow(timeOfDay, endTime, Utils.GridBlockTypeToString(block.Type));
        }

        /// <summary>
        /// A cell can be dragged only when moves are allowed and it holds at least one visible spot
        /// of this plan.
        /// </summary>
        public bool IsDragSource(int row, int column) {
            if (!this.AllowMove)
                return false;

            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null)
                return false;

            return this.GetPhonograms(block, false).Count > 0;
        }

        /// <summary>
        /// Drops are limited to the same day column and to a cell that has a block.
        /// </summary>
        public bool CanDrop(int fromRow, int fromColumn, int toRow, int toColumn) {
            if (fromColumn != toColumn)
                return false;

            return this.GetBlock(toColumn, toRow) != null;
        }

        /// <summary>
        /// Checks, in order: moves are allowed; the spot belongs to this plan unless other plans
        /// may be edited; the day is the same; the release is in the editable toVersion layer. It
        /// then requires both blocks to exist and neither day to be closed.
        /// </summary>
        public bool CanMove(int sourceRow, int sourceColumn, MediaPlanner.ObjectModel.PhonogramRelease release, int destRow, int destColumn, MediaPlanner.ObjectModel.PhonogramRelease beforeRelease) {
            if (!this.AllowMove || !this.EditOthersMediaplans && release.Phonogram.MediaPlan != this.MediaPlan || (sourceColumn != destColumn || release.Version != this.toVersion))
                return false;
            MediaPlanner.ObjectModel.GridBlock sourceBlock = this.GetBlock(sourceColumn, sourceRow);
            if (sourceBlock == null)
                return false;
            MediaPlanner.ObjectModel.GridBlock destBlock = this.GetBlock(destColumn, destRow);
            if (destBlock == null || this.IsDayClosed(sourceBlock) || this.IsDayClosed(destBlock))
                return false;
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            // Same-row moves pass. Otherwise the destination is refused only if
            // SeveralSpotsInBlock is Disallow and it already holds the same plan number of the
            // same plan at that version. Under any other setting the predicate is false for every
            // item, IndexOf gives -1, and the move passes.
            return sourceRow == destRow || destBlock.Phonograms.IndexOf(refObj => refObj.Value.MediaPlan == release.Phonogram.MediaPlan && refObj.Value.PlanNumber == release.Phonogram.PlanNumber && refObj.Version == release.Version && settings.SeveralSpotsInBlock == MediaPlanner.ObjectModel.SeveralSpotsInBlockState.Disallow) < 0;
        }

        public bool CanRemoveTrailer(int row, int column, MediaPlanner.ObjectModel.Phonogram trailer, int version) {
            if (!this.AllowRemove || !this.EditOthersMediaplans && trailer.MediaPlan != this.MediaPlan)
                return false;
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null)
                return false;
            return block.Phonograms.FindReference(phRef => (object)phRef.Value == (object)trailer && phRef.Version == version) != null;
        }

        /// <summary>
        /// Block-based variant of CanMove that also refuses a destination that
        /// AllowAddToOverflowBlock rejects. Unlike the cell variant, it does not compare days.
        /// </summary>
        public bool CanMove(MediaPlanner.ObjectModel.GridBlock sourceBlock, MediaPlanner.ObjectModel.GridBlock destBlock, MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem spotMovedRef) {
            if (!this.AllowMove || !this.EditOthersMediaplans && spotMovedRef.Value.MediaPlan != this.MediaPlan || spotMovedRef.Version != this.toVersion)
                return false;
            if (this.IsDayClosed(sourceBlock) || this.IsDayClosed(destBlock))
                return false;
            if (!this.AllowAddToOverflowBlock(destBlock, spotMovedRef.Value))
                return false;
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            return sourceBlock == destBlock || destBlock.Phonograms.IndexOf(refObj => refObj.Value.MediaPlan == spotMovedRef.Value.MediaPlan && refObj.Value.PlanNumber == spotMovedRef.Value.PlanNumber && refObj.Version == spotMovedRef.Version && settings.SeveralSpotsInBlock == MediaPlanner.ObjectModel.SeveralSpotsInBlockState.Disallow) < 0;
        }

        /// <summary>
        /// Moves one reference, placing it before beforeRelease, or at the end of the destination
        /// block when beforeRelease is null. Returns false without changes if a check fails or the
        /// source and target positions are the same.
        /// </summary>
        public bool MoveTrailer(int sourceRow, int sourceColumn, MediaPlanner.ObjectModel.PhonogramRelease release, int destRow, int destColumn, MediaPlanner.ObjectModel.PhonogramRelease beforeRelease) {
            if (!this.CanMove(sourceRow, sourceColumn, release, destRow, destColumn, beforeRelease))
                return false;
            MediaPlanner.ObjectModel.GridBlock sourceBlock = this.GetBlock(sourceColumn, sourceRow);
            if (sourceBlock == null)
                return false;
            MediaPlanner.ObjectModel.GridBlock destBlock = this.GetBlock(destColumn, destRow);
            if (destBlock == null)
                return false;
            int sourceIndex = sourceBlock.Phonograms.IndexOf(refObj => refObj.Value.MediaPlan == release.Phonogram.MediaPlan && refObj.Value.PlanNumber == release.Phonogram.PlanNumber && refObj.Version == release.Version);
            if (sourceIndex == -1)
                return false;
            int destIndex = destBlock.Phonograms.Count;
            if (beforeRelease != null)
            {
                // An unknown beforeRelease aborts the move instead of appending.
                destIndex = destBlock.Phonograms.IndexOf(refObj => refObj.Value.MediaPlan == beforeRelease.Phonogram.MediaPlan && refObj.Value.PlanNumber == beforeRelease.Phonogram.PlanNumber && refObj.Version == beforeRelease.Version);
                if (destIndex == -1)
                    return false;
            }
            if (sourceRow == destRow && sourceColumn == destColumn && sourceIndex == destIndex)
                return false;
            // Within one block, removing the source first shifts later items down, so moving from
            // index 1 to before index 3 inserts at 2.
            if (sourceBlock == destBlock && sourceIndex < destIndex)
                --destIndex;
            MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem phRef = sourceBlock.Phonograms[sourceIndex];
            // RemoveTrailer lowers the spot's SpotsCount, so it is raised again for the inserted
            // copy and a move keeps the count.
            if (!this.RemoveTrailer(sourceRow, sourceColumn, phRef.Value, this.toVersion))
                return false;
            ++phRef.Value.SpotsCount;
            // The inserted item is a clone of the removed reference, keeping its version, number
            // and attributes.
            destBlock.Phonograms.Insert(destIndex, this.CloneSpot(phRef));
            MediaPlanner.ObjectModel.MediaPlan mediaPlan = phRef.Value.MediaPlan;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("@ Move spot @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
            stringBuilder.AppendFormat("Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
            stringBuilder.AppendFormat("Spot={0}({1}), ", phRef.Value.Id, phRef.Value.Text);
            stringBuilder.AppendFormat("PositionFrom={0}({1}), ", phRef.Id, sourceBlock.DateTime.ToString());
            stringBuilder.AppendFormat("PositionTo={0}", destBlock.DateTime.ToString());
            this.mediaGrid.Component.WriteLog(stringBuilder.ToString(), MediaPlanner.Utilities.Actions.MoveSpot);
            // In a ScheduleGrid, the first/last tracking is updated only when both tracked blocks
            // are known, because OnTrailersMoved compares against them.
            if (this.GridType == MediaGridView.MediaGridType.MediaplanGrid || this.firstBlock != null && this.lastBlock != null)
                this.OnTrailersMoved(sourceBlock, destBlock);

            // A move within one cell raises a single block change.
            this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(sourceRow, sourceColumn));
            if (sourceColumn != destColumn || sourceRow != destRow)
                this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(destRow, destColumn));
            return true;
        }

        /// <summary>
        /// Moves every reference of this plan at toVersion from the source cell to the destination
        /// cell of the same day. Clones are appended to the destination first, each raising
        /// SpotsCount, and the originals are then removed through RemoveTrailer, which lowers it
        /// again. The destination is sorted afterwards.
        /// </summary>
        public void DoDragAndDrop(int fromRow, int fromColumn, int toRow, int toColumn) {
            if (fromColumn != toColumn)
                return;

            MediaPlanner.ObjectModel.GridBlock sourceBlock = this.GetBlock(fromColumn, fromRow);
            if (sourceBlock == null)
                return;

            MediaPlanner.ObjectModel.GridBlock destBlock = this.GetBlock(toColumn, toRow);
            if (destBlock == null || this.IsDayClosed(sourceBlock) || this.IsDayClosed(destBlock))
                return;

            this.IsDragAndDropActive = true;
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            List<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> referenceItemList = new List<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem>();
            IEnumerator<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> enumerator = sourceBlock.Phonograms.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem refItem = enumerator.Current;
                    // Under Disallow, a spot number already present in the destination at
                    // toVersion stays in the source. Under any other setting, every qualifying
                    // reference moves.
                    if (refItem.Value.MediaPlan == this.mediaPlan && refItem.Version == this.toVersion && destBlock.Phonograms.IndexOf(refObj => refObj.Value.MediaPlan == refItem.Value.MediaPlan && refObj.Value.PlanNumber == refItem.Value.PlanNumber && refObj.Version == this.toVersion && settings.SeveralSpotsInBlock == MediaPlanner.ObjectModel.SeveralSpotsInBlockState.Disallow) < 0) {
                        referenceItemList.Add(refItem);
                        MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem reference = this.CloneSpot(refItem);
                        reference.BlockId = new int?(destBlock.Id);
                        destBlock.Phonograms.Add(reference);
                        ++refItem.Value.SpotsCount;
                    }
                }
            }
            finally {
                if (enumerator != null)
                    enumerator.Dispose();
            }
            // Nothing is removed, sorted or announced when no reference qualified.
            if (referenceItemList.Count > 0) {
                foreach (MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem spotRef in referenceItemList)
                    this.RemoveTrailer(fromRow, fromColumn, spotRef.Value, this.toVersion);
                this.SortTrailers(destBlock.Phonograms);
                this.OnTrailersMoved(sourceBlock, destBlock);
                this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(fromRow, fromColumn));
                this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(toRow, toColumn));
            }
            this.IsDragAndDropActive = false;
        }

        /// <summary>
        /// Keeps firstBlock and lastBlock right after a reference moves between two blocks, using
        /// the GridBlock ordering operators. When the earlier block is firstBlock, the first block
        /// is searched again from its date to the later of lastBlock and the other block, since the
        /// move may have emptied it.
        /// </summary>
        private void OnTrailersMoved(MediaPlanner.ObjectModel.GridBlock sourceBlock, MediaPlanner.ObjectModel.GridBlock destBlock) {
            if (sourceBlock == destBlock)
                return;

            MediaPlanner.ObjectModel.GridBlock earlierBlock;
            MediaPlanner.ObjectModel.GridBlock laterBlock;
            if (sourceBlock < destBlock)
            {
                earlierBlock = sourceBlock;
                laterBlock = destBlock;
            }
            else
            {
                earlierBlock = destBlock;
                laterBlock = sourceBlock;
            }
            if (earlierBlock < this.firstBlock)
                this.firstBlock = earlierBlock;
            else if (earlierBlock == this.firstBlock)
                this.firstBlock = this.FindFirstBlock(this.firstBlock.Date, MediaPlanner.ObjectModel.GridBlock.Max(this.lastBlock, laterBlock).Date);
            // A later block beyond lastBlock becomes the new last block. If the later block was
            // lastBlock itself, the last block is searched again; otherwise nothing changes.
            if (laterBlock > this.lastBlock)
            {
                this.lastBlock = laterBlock;
            }
            else
            {
                if (laterBlock != this.lastBlock)
                    return;

                this.lastBlock = this.FindLastBlock(this.firstBlock.Date, this.lastBlock.Date);
            }
        }

        /// <summary>
        /// Rescans only when the emptied block was the first or the last. When the forward search
        /// finds nothing, both fields become null.
        /// </summary>
        private void OnTrailersRemoved(MediaPlanner.ObjectModel.GridBlock block) {
            if (this.firstBlock == block)
                this.firstBlock = this.FindFirstBlock(this.firstBlock.Date, this.lastBlock.Date);
            if (this.firstBlock == null)
                this.lastBlock = null;
            else if (this.lastBlock == block)
                this.lastBlock = this.FindLastBlock(this.firstBlock.Date, this.lastBlock.Date);
        }

        /// <summary>
        /// Widens the tracked range to include the block. If nothing is tracked yet, the block
        /// becomes both first and last.
        /// </summary>
        private void OnTrailerAdded(MediaPlanner.ObjectModel.GridBlock block) {
            if (this.firstBlock == null || this.lastBlock == null)
                this.firstBlock = this.lastBlock = block;
            else if (block < this.firstBlock)
                this.firstBlock = block;
            else if (block > this.lastBlock)
                this.lastBlock = block;
        }

        private void OnTrailerChange(MediaPlanner.ObjectModel.GridBlock blok) {
        }

        /// <summary>
        /// Removes this plan's references of one version from every cell within a batch and marks
        /// those blocks modified. It does not change SpotsCount, invalidate caches or raise block
        /// events; only EndBatchModifications raises Changed. Any exception is swallowed, and the
        /// result tells whether at least one reference was removed.
        /// </summary>
        public bool RemoveAllFromVersion(int version) {
            bool removed = false;
            try {
                this.BeginBatchModifications();
                int column = 0;
                int columnsCount = this.ColumnsCount;
                while (column < columnsCount) {
                    int row = 0;
                    int rowsCount = this.RowsCount;
                    while (row < rowsCount) {
                        MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
                        if (block != null) {
                            List<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> referenceItemList = new List<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem>();
                            foreach (MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem referenceItem in block.Phonograms)
                            {
                                if (referenceItem.Version == version && referenceItem.Value.MediaPlan == this.mediaPlan)
                                    referenceItemList.Add(referenceItem);
                            }
                            // References are collected first and removed afterwards, because
                            // removing while enumerating block.Phonograms would break the
                            // enumeration.
                            foreach (MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem spotRef in referenceItemList)
                                block.Phonograms.Remove(spotRef);
                            if (referenceItemList.Count > 0)
                                this.modifiedBlocks.Add(block);
                            if (referenceItemList.Count > 0 && !removed)
                                removed = true;
                        }
                        ++row;
                    }
                    ++column;
                }
                this.EndBatchModifications();
            }
            catch {
            }
            return removed;
        }

        /// <summary>
        /// Rebuilds a cell's current-version spots of this plan, with find replaced in place by
        /// replaceSpots. With spots A, B, C, find B and replacements D and E, the result is A, D,
        /// E, C. Under Disallow, a spot occurring twice in the new list aborts the change before
        /// anything is touched.
        /// </summary>
        public bool ChangeTrailers(int row, int column, MediaPlanner.ObjectModel.Phonogram find, IEnumerable<MediaPlanner.ObjectModel.Phonogram> replaceSpots, int version) {
            if (this.mediaPlanEditor == null || !this.AllowAdd)
                return false;
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null || this.IsDayClosed(block))
                return false;
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            List<MediaPlanner.ObjectModel.Phonogram> currentSpots = new List<MediaPlanner.ObjectModel.Phonogram>();
            foreach (MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem referenceItem in block.Phonograms)
            {
                // Broken references are reported through CallbackTable and skipped instead of
                // throwing.
                if (referenceItem == null)
                    this.MediaGrid.Component.CallbackTable.SendMessage((byte)2, "Error while spot reading (spotRef == null)");
                else if (referenceItem.Value == null)
                    this.MediaGrid.Component.CallbackTable.SendMessage((byte)2, "Error while spot reading (spotRef.Value == null)");
                else if (referenceItem.Value.MediaPlan == this.MediaPlan && referenceItem.Version == this.CurrentVersion)
                    currentSpots.Add(referenceItem.Value);
            }
            List<KeyValuePair<MediaPlanner.ObjectModel.Phonogram, MediaPlanner.ObjectModel.Phonogram>> replacements = new List<KeyValuePair<MediaPlanner.ObjectModel.Phonogram, MediaPlanner.ObjectModel.Phonogram>>();
            List<MediaPlanner.ObjectModel.Phonogram> newSpots = new List<MediaPlanner.ObjectModel.Phonogram>();
            foreach (MediaPlanner.ObjectModel.Phonogram phonogram in currentSpots) {
                if ((object)phonogram != (object)find) {
                    if (settings.SeveralSpotsInBlock == MediaPlanner.ObjectModel.SeveralSpotsInBlockState.Disallow && newSpots.Contains(phonogram)) {
                        this.MediaGrid.Component.CallbackTable.SendMessage((byte)2, string.Format(MediaPlanner.Properties.Resources.Str_ReplaceSpotError, phonogram.DDB_ID, phonogram.Text));
                        return false;
                    }
                    newSpots.Add(phonogram);
                    replacements.Add(new KeyValuePair<MediaPlanner.ObjectModel.Phonogram, MediaPlanner.ObjectModel.Phonogram>(phonogram, phonogram));
                }
                else {
                    foreach (MediaPlanner.ObjectModel.Phonogram ph in replaceSpots)
                    {
                        if (settings.SeveralSpotsInBlock == MediaPlanner.ObjectModel.SeveralSpotsInBlockState.Disallow && newSpots.Contains(ph))
                        {
                            this.MediaGrid.Component.CallbackTable.SendMessage((byte)2, string.Format(MediaPlanner.Properties.Resources.Str_ReplaceSpotError, phonogram.DDB_ID, phonogram.Text));
                            return false;
                        }
                        else {
                            newSpots.Add(ph);
                            replacements.Add(new KeyValuePair<MediaPlanner.ObjectModel.Phonogram, MediaPlanner.ObjectModel.Phonogram>(ph, phonogram));
                        }
                    }
                }
            }
            // If nothing would remain, the cell is left untouched and false is returned.
            if (newSpots.Count == 0)
                return false;
            // The cell is cleared and every spot is re-added through AddTrailer, so unchanged
            // spots also get fresh position attributes: bonus from currentIsBonus, placement from
            // the spot, and release state reset.
            this.RemoveTrailers(row, column);
            foreach (MediaPlanner.ObjectModel.Phonogram phonogram in newSpots)
                this.AddTrailer(row, column, phonogram.PlanNumber);
            // Each log entry pairs a new spot with the spot it came from; unchanged spots appear
            // as both.
            foreach (KeyValuePair<MediaPlanner.ObjectModel.Phonogram, MediaPlanner.ObjectModel.Phonogram> keyValuePair in replacements) {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendFormat("@ Replace spot result @ Mediaplan={0}({1}), ", this.mediaPlan.Id, this.mediaPlan.Name);
                stringBuilder.AppendFormat("Contractor={0}({1}), ", this.mediaPlan.Covenantee.Id, this.mediaPlan.Covenantee.Name);
                stringBuilder.AppendFormat("Position={0}, ", block.DateTime.ToString());
                stringBuilder.AppendFormat("SpotFrom={0}({1}), ", keyValuePair.Value.Id, keyValuePair.Value.Text);
                stringBuilder.AppendFormat("SpotTo={0}({1})", keyValuePair.Key.Id, keyValuePair.Key.Text);
                this.mediaGrid.Component.WriteLog(stringBuilder.ToString(), MediaPlanner.Utilities.Actions.ReplaceSpotResult);
            }
            return true;
        }

        /// <summary>
        /// Passing -1 as the reference number matches every reference.
        /// </summary>
        public void SetPhonogramReleased(int row, int column, int? planNumber, bool? value) {
            this.SetPhonogramReleased(row, column, planNumber, value, -1);
        }

        /// <summary>
        /// Sets the release state on one reference for the spot's current schedule. A true value
        /// stamps the block's date and time as the release date; any other value clears it. Unlike
        /// SetPhonogramReleased, it does not check ReadOnly or the editor.
        /// </summary>
        public void SetSpotReleased(int row, int column, MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem phRef, bool? value) {
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null)
                return;
            MediaPlanner.ObjectModel.Phonogram spot = phRef.Value;
            MediaPlanner.ObjectModel.PositionAttribute positionAttribute = phRef[spot.CurrentSchedule.Id];
            positionAttribute.Released = value;
            if (value.HasValue && value.Value)
                positionAttribute.ReleaseDate = new DateTime?(block.DateTime);
            else
                positionAttribute.ReleaseDate = new DateTime?();
            // When the current schedule id is -1, the state is also copied to every schedule
            // listed for the plan's network.
            if (phRef.Value.CurrentSchedule.Id == -1)
            {
                int key = phRef.Value.MediaPlan.Network.Id;
                if (phRef.Value.MediaPlan.ScheduleItems.ContainsKey(key))
                {
                    List<MediaPlanner.ObjectModel.Schedule> scheduleList = phRef.Value.MediaPlan.ScheduleItems[key];
                    foreach (MediaPlanner.ObjectModel.Schedule schedule in scheduleList) {
                        positionAttribute = phRef[schedule.Id];
                        positionAttribute.Released = value;
                        if (value.HasValue && value.Value)
                            positionAttribute.ReleaseDate = new DateTime?(block.DateTime);
                        else
                            positionAttribute.ReleaseDate = new DateTime?();
                    }
                }
            }

            this.WriteSpotPropertiesChangedToLog(block, phRef);
            this.AddSpotStateToRecycle(row, column, phRef);
            this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
        }

        /// <summary>
        /// Logs the attribute values for the spot's current schedule only; the other schedules
        /// written in the -1 case are not logged.
        /// </summary>
        private void WriteSpotPropertiesChangedToLog(MediaPlanner.ObjectModel.GridBlock block, MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem phRef) {
            MediaPlanner.ObjectModel.PositionAttribute positionAttribute = phRef[phRef.Value.CurrentSchedule.Id];
            MediaPlanner.ObjectModel.MediaPlan mediaPlan = phRef.Value.MediaPlan;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("@ Change spot properties @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
            stringBuilder.AppendFormat("Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
            stringBuilder.AppendFormat("Schedule={0}({1}), ", phRef.Value.CurrentSchedule.Id, phRef.Value.CurrentSchedule.Name);
            stringBuilder.AppendFormat("Spot={0}({1}), ", phRef.Value.Id, phRef.Value.Text);
            stringBuilder.AppendFormat("Position={0}({1}), ", phRef.Id, block.DateTime.ToString());
            stringBuilder.AppendFormat("Release={0}, ", positionAttribute.Released.HasValue ? (positionAttribute.Released.Value ? (object)"true" : (object)"false") : (object)"undefined");
            stringBuilder.AppendFormat("ReleaseDate={0}, ", positionAttribute.ReleaseDate.HasValue ? (object)positionAttribute.ReleaseDate.Value.ToString() : (object)"none");
            stringBuilder.AppendFormat("Bonus={0}, ", positionAttribute.Bonus.HasValue ? (positionAttribute.Bonus.Value ? (object)"true" : (object)"false") : (object)"none");
            stringBuilder.AppendFormat("Placement={0}", positionAttribute.Placement);
            this.mediaGrid.Component.WriteLog(stringBuilder.ToString(), MediaPlanner.Utilities.Actions.EditPositionAttribute);
        }

        /// <summary>
        /// Sets the release state on every reference of this plan in the cell whose number and plan
        /// number match, with -1 and null acting as wildcards, in all versions. Each change is
        /// logged and recycled, and a single block change is raised at the end.
        /// </summary>
        public void SetPhonogramReleased(int row, int column, int? planNumber, bool? value, int refItemNum) {
            if (this.ReadOnly || this.MediaPlanEditor == null)
                return;
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null)
                return;
            foreach (MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem referenceItem in block.Phonograms)
            {
                MediaPlanner.ObjectModel.Phonogram phonogram = referenceItem.Value;
                if (!(phonogram.MediaPlan != this.mediaPlan) && (refItemNum == -1 || referenceItem.Number == refItemNum) && (!planNumber.HasValue || planNumber.Value == phonogram.PlanNumber)) {
                    MediaPlanner.ObjectModel.PositionAttribute positionAttribute = referenceItem[phonogram.CurrentSchedule.Id];
                    positionAttribute.Released = value;
                    if (value.HasValue && value.Value)
                        positionAttribute.ReleaseDate = new DateTime?(block.DateTime);
                    else
                        positionAttribute.ReleaseDate = new DateTime?();
                    if (referenceItem.Value.CurrentSchedule.Id == -1) {
                        int key = referenceItem.Value.MediaPlan.Network.Id;
                        if (referenceItem.Value.MediaPlan.ScheduleItems.ContainsKey(key)) {
                            List<MediaPlanner.ObjectModel.Schedule> scheduleList = referenceItem.Value.MediaPlan.ScheduleItems[key];
                            foreach (MediaPlanner.ObjectModel.Schedule schedule in scheduleList) {
                                positionAttribute = referenceItem[schedule.Id];
                                positionAttribute.Released = value;
                                if (value.HasValue && value.Value)
                                    positionAttribute.ReleaseDate = new DateTime?(block.DateTime);
                                else
                                    positionAttribute.ReleaseDate = new DateTime?();
                            }
                        }
                    }
                    this.AddSpotStateToRecycle(row, column, referenceItem);
                    this.WriteSpotPropertiesChangedToLog(block, referenceItem);
                }
            }
            this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
        }

        /// <summary>
        /// Inserts a clone of spotRef at index, or appends it when index is at or past the end,
        /// then sorts, so the final position depends on SpotsSorter. SpotsCount is left unchanged,
        /// and closed days are not checked here.
        /// </summary>
        public bool AddSpotToIndex(int row, int column, MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem spotRef, int index) {
            if (this.mediaPlan.PlanType == MediaPlanner.ObjectModel.MediaPlanType.MultiLocal && this.mediaPlan.ScheduleItems.Count == 0) {
                // A MultiLocal plan without schedule items is refused with a modal warning box,
                // before the editor and permission checks.
                MessageBox.Show(MediaPlanner.Properties.Resources.Str_MultiLocalCantSpotAdded, MediaPlanner.Properties.Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            if (this.MediaPlanEditor == null || !this.AllowAdd)
                return false;
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null)
                return false;
            if (!this.AllowAddToOverflowBlock(block, spotRef.Value))
                return false;
            MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem reference = this.CloneSpot(spotRef);
            reference.BlockId = new int?(block.Id);
            if (index >= block.Phonograms.Count)
                block.Phonograms.Add(reference);
            else
                block.Phonograms.Insert(index, reference);
            this.OnTrailerAdded(block);
            this.SortTrailers(block.Phonograms);
            this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
            return true;
        }

        private List<MediaPlanner.ObjectModel.Phonogram> GetPhonogramsFromRelease(List<MediaPlanner.ObjectModel.PhonogramRelease> releases) {
            List<MediaPlanner.ObjectModel.Phonogram> phonogramList = new List<MediaPlanner.ObjectModel.Phonogram>();
            foreach (MediaPlanner.ObjectModel.PhonogramRelease phonogramRelease in releases)
                phonogramList.Add(phonogramRelease.Phonogram);

            return phonogramList;
        }

        /// <summary>
        /// Ignores its occupation argument and reads the field instead: with occupation type
        /// Current, it filters out every spot of another plan.
        /// </summary>
        private bool CheckOnlyCurrentSpotsFunc(storm.controls.planningGrid.BlockOccupationType occupation, MediaPlanner.ObjectModel.Phonogram ph) {
            return this.blockOccupationType == storm.controls.planningGrid.BlockOccupationType.Current && ph.MediaPlan != this.MediaPlan;
        }

        /// <summary>
        /// Decides, from the block's active spots, whether another spot may go in. Example: a 60000
        /// ms block with 55000 ms used leaves 5000. A spot of 10 fails a not-empty tolerance of 2
        /// because 5000 + 2000 &lt; 10000, while a spot of 5 passes.
        /// </summary>
        public bool AllowAddToOverflowBlock(MediaPlanner.ObjectModel.GridBlock block, MediaPlanner.ObjectModel.Phonogram spot) {
            if (block == null)
                return false;
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            List<MediaPlanner.ObjectModel.PhonogramRelease> activeSpots = this.GetActiveSpots(this.GetPhonogramReleases(block, true, null));
            List<MediaPlanner.ObjectModel.Phonogram> phonogramsFromRelease = this.GetPhonogramsFromRelease(activeSpots);
            int phonogramsDuration = this.GetPhonogramsDuration(phonogramsFromRelease);
            int staticBlockValue = MediaPlanner.ObjectModel.MediaPlanUtils.GetStaticBlockValue(this.MediaPlan.Network.Id, new List<MediaPlanner.ObjectModel.StaticBlock>(settings.StaticSpotsInBlock.ToArray()));
            int freeTime = block.Duration - staticBlockValue;
            if (settings.UseStaticSpotsInBlockCheck)
                freeTime -= block.RunTime;
            int timeLeft = freeTime - phonogramsDuration;
            // A block that already overflows by more than the length tolerance refuses any further
            // spot, however short the new spot is.
            if (timeLeft < 0 && settings.LengthOverflowCheck.Enabled && (timeLeft + settings.LengthOverflowCheck.Value * 1000 < 0))
                return false;
            // With DisallowAddSpotToOverflowBlock set, a block with no time left refuses any spot,
            // even when exactly zero time remains.
            if (timeLeft <= 0 && settings.DisallowAddSpotToOverflowBlock)
                return false;
            if (settings.NotEmptyBlockOverflowLenghtCheck.Enabled) {
                // The new spot's own length counts only here, as its Duration times 1000; a
                // zero-length spot counts as 0 rather than the default duration.
                if (timeLeft + settings.NotEmptyBlockOverflowLenghtCheck.Value * 1000 < spot.Duration * 1000)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Needs MediaPlanEditor to be set; a null editor throws here.
        /// </summary>
        public MediaPlanner.ObjectModel.Phonogram GetPhonogram(int number) {
            return this.MediaPlanEditor.GetPhonogram(number);
        }

        /// <summary>
        /// Adds the editor's spot with plan number index to a cell, as a new reference at
        /// currentVersion. The MultiLocal guard comes before BeforeTrailerAdded. After the event, a
        /// missing editor, disallowed adding, a closed day and overflow are reported through
        /// SendMessage, while a missing block, a duplicate or an unknown spot returns silently.
        /// </summary>
        public void AddTrailer(int row, int column, int index) {
            if (this.mediaPlan.PlanType == MediaPlanner.ObjectModel.MediaPlanType.MultiLocal && this.mediaPlan.ScheduleItems.Count == 0) {
                MessageBox.Show(MediaPlanner.Properties.Resources.Str_MultiLocalCantSpotAdded, MediaPlanner.Properties.Resources.Str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            EventHandler eventHandler = this.BeforeTrailerAdded;
            if (eventHandler != null)
                eventHandler(this, EventArgs.Empty);
            if (this.MediaPlanEditor == null) {
                this.mediaGrid.Component.SendMessage(MediaPlanner.Utilities.ReportType.Error, string.Format("Can`t add spot to grid, because MediaPlanEditor is null"));
                return;
            }
            if (!this.AllowAdd) {
                this.mediaGrid.Component.SendMessage(MediaPlanner.Utilities.ReportType.Error, string.Format("Can`t add spot to grid, because adding operation is disallowed"));
                return;
            }
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null)
                return;
            if (this.IsDayClosed(block)) {
                this.mediaGrid.Component.SendMessage(MediaPlanner.Utilities.ReportType.Error, string.Format("Can`t add spot to grid, because block is closed"));
                return;
            }
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            // Under Disallow, the same plan number at the current version may appear only once per
            // block.
            if (block.Phonograms.FindReference(ph => ph.Value.MediaPlan == this.mediaPlan && ph.Value.PlanNumber == index && settings.SeveralSpotsInBlock == MediaPlanner.ObjectModel.SeveralSpotsInBlockState.Disallow && ph.Version == this.CurrentVersion) != null)
                return;
            MediaPlanner.ObjectModel.Phonogram spot = this.MediaPlanEditor.GetPhonogram(index);
            if (spot == null)
                return;
            if (!this.AllowAddToOverflowBlock(block, spot)) {
                this.mediaGrid.Component.SendMessage(MediaPlanner.Utilities.ReportType.Error, string.Format("Can`t add spot to grid, because spot adding to overflow block {0}", block.DateTime.ToString()));
                return;
            }
            // SpotsCount rises together with the new reference; RemoveTrailer lowers it again.
            ++spot.SpotsCount;
            MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem referenceItem = new MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem(spot, new int?(block.Id), block.Phonograms.GetNewNumber());
            block.Phonograms.Add(referenceItem);
            // Attribute rows are created per schedule. A Local plan uses the spot's current
            // schedule; any other plan uses its schedule list for its network, falling back to the
            // spot's current schedule.
            List<MediaPlanner.ObjectModel.Schedule> scheduleList = new List<MediaPlanner.ObjectModel.Schedule>();
            if (this.MediaPlan.PlanType == MediaPlanner.ObjectModel.MediaPlanType.Local)
                scheduleList.Add(spot.CurrentSchedule);
            else if (this.MediaPlan.ScheduleItems.ContainsKey(this.MediaPlan.Network.Id))
                scheduleList.AddRange(this.MediaPlan.ScheduleItems[this.MediaPlan.Network.Id]);
            else
                scheduleList.Add(spot.CurrentSchedule);
            foreach (MediaPlanner.ObjectModel.Schedule schedule in scheduleList) {
                MediaPlanner.ObjectModel.PositionAttribute positionAttribute = new MediaPlanner.ObjectModel.PositionAttribute();
                positionAttribute.ScheduleId = schedule.Id;
                positionAttribute.Bonus = new bool?(this.currentIsBonus);
                positionAttribute.Placement = spot.PlacementMethod;
                referenceItem.Version = (short)this.currentVersion;
                positionAttribute.Released = new bool?();
                positionAttribute.ReleaseDate = new DateTime?();
                referenceItem.AddParam(schedule.Id, positionAttribute);
            }
            // Tracking is widened before sorting and raising events, so handlers of BlockChanged
            // and TrailerAdded already see the new first/last block.
            this.OnTrailerAdded(block);
            this.SortTrailers(block.Phonograms);
            this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
            if (this.TrailerAdded != null)
                this.TrailerAdded(this, new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
            MediaPlanner.ObjectModel.MediaPlan mediaPlan = referenceItem.Value.MediaPlan;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("@ Add spot to grid @ Mediaplan={0}({1}), ", mediaPlan.Id, mediaPlan.Name);
            stringBuilder.AppendFormat("Contractor={0}({1}), ", mediaPlan.Covenantee.Id, mediaPlan.Covenantee.Name);
            stringBuilder.AppendFormat("Spot={0}({1}), ", referenceItem.Value.Id, referenceItem.Value.Text);
            stringBuilder.AppendFormat("Position={0}, ", block.DateTime.ToString());
            stringBuilder.AppendFormat("PlacementMethod={0}", referenceItem.Value.PlacementMethod);
            this.mediaGrid.Component.WriteLog(stringBuilder.ToString(), MediaPlanner.Utilities.Actions.AddSpotToPosition);
        }

        /// <summary>
        /// Makes a new reference to the same spot object, with the source's block id, number and
        /// version, plus one new PositionAttribute built from each source attribute. The source
        /// must have a BlockId, because BlockId.Value throws when it is null.
        /// </summary>
        public MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem CloneSpot(MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem spot) {
            MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem referenceItem = new MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem(spot.Value, new int?(spot.BlockId.Value), spot.Number);
            referenceItem.Version = spot.Version;
            foreach (int id in spot.Parameters)
                referenceItem.AddParam(id, new MediaPlanner.ObjectModel.PositionAttribute(spot[id]));
            return referenceItem;
        }

        /// <summary>
        /// Matches by spot object identity, this plan and CurrentVersion.
        /// </summary>
        public bool SpotsExist(MediaPlanner.ObjectModel.GridBlock block, MediaPlanner.ObjectModel.Phonogram spot) {
            if (block == null)
                return false;
            return block.Phonograms.FindReference(ph => ph.Value.MediaPlan == this.mediaPlan && (object)ph.Value == (object)spot && ph.Version == this.CurrentVersion) != null;
        }

        /// <summary>
        /// Records a block supplied by the caller: widens the first/last tracking, sorts, marks the
        /// block modified and clears the same caches as OnBlockChanged. It then raises BlockChanged
        /// without checking suspendEvents, and does not raise BlockContentChanged.
        /// </summary>
        public void AddBlock(int row, int column, MediaPlanner.ObjectModel.GridBlock block)
        {
            this.OnTrailerAdded(block);
            this.SortTrailers(block.Phonograms);
            if (block != null)
                this.modifiedBlocks.Add(block);
            this.columnSummary[column] = null;
            this.rowCost[row] = new Decimal?();
            this.rowCount[row] = new int?();
            this.conflicts.Remove(block);
            this.costs.Remove(block);
            if (this.BlockChanged == null)
                return;
            this.BlockChanged(this, new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
        }

        /// <summary>
        /// Sorts a cell and raises a block change. Without an editor, or for a missing or empty
        /// cell, it does nothing.
        /// </summary>
        public void SortTrailers(int row, int column) {
            if (this.MediaPlanEditor == null)
                return;
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null || block.Phonograms.Count == 0)
                return;
            this.SortTrailers(block.Phonograms);
            this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
        }

        private void SortTrailers(MediaPlanner.ObjectModel.GridBlock block) {
            if (block == null)
                return;
            this.SortTrailers(block.Phonograms);
        }

        /// <summary>
        /// The order comes from SpotsSorter, given this plan's schedule and the block's whole
        /// reference set.
        /// </summary>
        private void SortTrailers(MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram> phonograms) {
            SpotsSorter.SortSpots(this.MediaPlan.Schedule, phonograms);
        }

        /// <summary>
        /// Removes a reference at the given version whose spot, or one of whose substitute spots,
        /// has the trailer's plan number and plan. SpotsCount is lowered on the trailer passed in,
        /// which for a substitute match is not the reference's own spot.
        /// </summary>
        public bool RemoveTrailer(int row, int column, MediaPlanner.ObjectModel.Phonogram trailer, int version) {
            if (!this.AllowRemove || !this.EditOthersMediaplans && trailer.MediaPlan != this.MediaPlan)
                return false;
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null || this.IsDayClosed(block))
                return false;
            MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem referenceItem = block.Phonograms.FindReference(phRef => {
                if (phRef.Value.PlanNumber == trailer.PlanNumber && phRef.Value.MediaPlan == trailer.MediaPlan && phRef.Version == version)
                    return true;
                foreach (MediaPlanner.ObjectModel.ReplacementSpot replacementSpot in phRef.Value.SubstSpots)
                {
                    if (replacementSpot.Spot.PlanNumber == trailer.PlanNumber && replacementSpot.Spot.MediaPlan == trailer.MediaPlan && phRef.Version == version)
                        return true;
                }
                return false;
            });
            if (referenceItem == null)
                return false;
            if (block.Phonograms.Remove(referenceItem)) {
                --trailer.SpotsCount;
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendFormat("@ Delete spot from grid @ Mediaplan={0}({1}), ", this.mediaPlan.Id, this.mediaPlan.Name);
                stringBuilder.AppendFormat("Contractor={0}({1}), ", this.mediaPlan.Covenantee.Id, this.mediaPlan.Covenantee.Name);
                stringBuilder.AppendFormat("Spot={0}({1}), ", referenceItem.Value.Id, referenceItem.Value.Text);
                stringBuilder.AppendFormat("Position={0}({1})", referenceItem.Id, block.DateTime.ToString());
                this.mediaGrid.Component.WriteLog(stringBuilder.ToString(), MediaPlanner.Utilities.Actions.RemovePositionContent);
                // Tracking is updated only after the removal, because FindFirstBlock and
                // FindLastBlock scan the current contents.
                this.OnTrailersRemoved(block);
                this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
                return true;
            }
            else
            return false;
        }

        /// <summary>
        /// Removes this plan's visible references at toVersion from one cell. Indices are processed
        /// in reverse so each removal leaves the remaining ones valid: for indices 1 and 3, index 3
        /// goes first.
        /// </summary>
        public void RemoveTrailers(int row, int column) {
            if (!this.AllowRemove)
                return;
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null || this.IsDayClosed(block))
                return;

            List<int> source = new List<int>(this.GetPhonogramIndices(block, false));
            source.Reverse();
            foreach (int index in source) {
                MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem phRef = block.Phonograms[index];
                if (phRef.Version == this.toVersion) {
                    --phRef.Value.SpotsCount;
                    block.Phonograms.RemoveAt(index);
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.AppendFormat("@ Delete spot from grid @ Mediaplan={0}({1}), ", this.mediaPlan.Id, this.mediaPlan.Name);
                    stringBuilder.AppendFormat("Contractor={0}({1}), ", this.mediaPlan.Covenantee.Id, this.mediaPlan.Covenantee.Name);
                    stringBuilder.AppendFormat("Spot={0}({1}), ", phRef.Value.Id, phRef.Value.Text);
                    stringBuilder.AppendFormat("Position={0}({1})", phRef.Id, block.DateTime.ToString());
                    this.mediaGrid.Component.WriteLog(stringBuilder.ToString(), MediaPlanner.Utilities.Actions.RemovePositionContent);
                }
            }
            this.OnTrailersRemoved(block);
            this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
        }

        /// <summary>
        /// A column is visible when some block of that day has a filtered type and, if empty
        /// columns are hidden, at least one visible spot of this plan.
        /// </summary>
        public bool ColumnVisible(int column) {
            int index = 0;
            while (index < this.RowsCount) {
                MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, index);
                if (!(block == null) && this.Filters.Contains(block.Type)) {
                    if (!this.Filters.HideEmptyColumns || this.GetPhonograms(block, false).Count > 0)
                        return true;
                }
                ++index;
            }
            return false;
        }

        /// <summary>
        /// A row is visible when its block type passes the filters and, if empty rows are hidden,
        /// at least one cell in the row has a visible spot of this plan. The first spot found ends
        /// the search.
        /// </summary>
        public bool RowVisible(int row) {
            MediaGridView.RowInfo rowInfo = this.rows.Keys[row];
            bool typeVisible = this.Filters.Contains(rowInfo.BlockType);
            if (typeVisible && this.Filters.HideEmptyRows) {
                for (int index = 0; index < this.ColumnsCount; ++index) {
                    MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(index, row);
                    if (!(block == null)) {
                        foreach (MediaPlanner.ObjectModel.Phonogram phonogram in this.GetPhonograms(block, false))
                            return true;
                    }
                }
                return false;
            }
            return typeVisible;
        }

        /// <summary>
        /// The cost is formatted with "N2" in the current culture.
        /// </summary>
        public storm.controls.planningGrid.MediaPlanRowSummary GetRowSummary(int row) {
            return new storm.controls.planningGrid.MediaPlanRowSummary(this.GetRowCount(row).ToString(), this.GetRowCost(row).ToString("N2"));
        }

        /// <summary>
        /// Sums GetCost across all columns, hidden ones included, and caches the total until the
        /// row is invalidated.
        /// </summary>
        private Decimal GetRowCost(int row) {
            if (this.rowCost[row].HasValue)
                return this.rowCost[row].Value;
            Decimal cost = new Decimal(0);
            for (int column = 0; column < this.ColumnsCount; ++column)
                cost += this.GetCost(row, column);
            this.rowCost[row] = new Decimal?(cost);
            return cost;
        }

        /// <summary>
        /// Counts the visible spots of this plan over all columns and caches the number per row.
        /// </summary>
        private int GetRowCount(int row) {
            if (this.rowCount[row].HasValue)
                return this.rowCount[row].Value;
            int count = 0;
            for (int column = 0; column < this.ColumnsCount; ++column) {
                MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
                if (block != null)
                    count += this.GetPhonograms(block, false).Count;
            }
            this.rowCount[row] = new int?(count);
            return count;
        }

        /// <summary>
        /// Sums all rows, including rows hidden by filters.
        /// </summary>
        public Decimal GetGridCost() {
            Decimal cost = new Decimal(0);
            for (int row = 0; row < this.RowsCount; ++row)
                cost += this.GetRowCost(row);
            return cost;
        }

        /// <summary>
        /// Copies this plan's references of version - 1 into version in every cell, for example 0
        /// into 1. The copies keep the reference number, but their attributes get Id and PositionId
        /// -1, so they are treated as new rows. References already at the target version stay
        /// alongside the copies.
        /// </summary>
        public void MakeVersion(int version) {
            for (int column = 0; column < this.ColumnsCount; ++column)
            {
                for (int row = 0; row < this.RowsCount; ++row)
                {
                    MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
                    if (!(block == null))
                    {
                        List<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> referenceItemList = new List<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem>();
                        foreach (MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem referenceItem in block.Phonograms)
                        {
                            if (referenceItem.Version == version - 1 && referenceItem.Value.MediaPlan == this.mediaPlan)
                            {
                                MediaPlanner.ObjectModel.Phonogram phonogram = referenceItem.Value;
                                MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem reference = new MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem(phonogram, new int?(block.Id), referenceItem.Number);
                                foreach (int id in referenceItem.Parameters)
                                {
                                    MediaPlanner.ObjectModel.PositionAttribute positionAttribute = new MediaPlanner.ObjectModel.PositionAttribute(referenceItem[id]);
                                    positionAttribute.Id = -1;
                                    positionAttribute.PositionId = -1;
                                    reference.AddParam(id, positionAttribute);
                                }
                                reference.Version = (short)version;
                                referenceItemList.Add(reference);
                            }
                        }
                        // Copies are added after the enumeration, because adding while enumerating
                        // would break it.
                        foreach (MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem reference in referenceItemList)
                            block.Phonograms.Add(reference);
                        if (referenceItemList.Count > 0)
                            this.modifiedBlocks.Add(block);
                    }
                }
            }
            // Caches are cleared because counts and costs depend on the version layers; Changed
            // and CostChanged then notify listeners.
            this.OnMetadataChanged(EventArgs.Empty);
            this.OnChanged(EventArgs.Empty);
            this.OnCostChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes this plan's references of one version from every cell and marks those blocks
        /// modified. SpotsCount is left unchanged.
        /// </summary>
        public void DeleteVersion(int version) {
            for (int column = 0; column < this.ColumnsCount; ++column)
            {
                for (int row = 0; row < this.RowsCount; ++row)
                {
                    MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
                    if (!(block == null))
                    {
                        List<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> referenceItemList = new List<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem>();
                        foreach (MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem referenceItem in block.Phonograms)
                        {
                            if (referenceItem.Version == version && referenceItem.Value.MediaPlan == this.mediaPlan)
                                referenceItemList.Add(referenceItem);
                        }
                        foreach (MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem spotRef in referenceItemList)
                            block.Phonograms.Remove(spotRef);
                        if (referenceItemList.Count > 0)
                            this.modifiedBlocks.Add(block);
                    }
                }
            }
            this.OnMetadataChanged(EventArgs.Empty);
            this.OnCostChanged(EventArgs.Empty);
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Deletes stored positions by id with one statement built from the ids: 5 and 9 give
        /// "DELETE FROM mp_positions WHERE id IN (5, 9)". At least one id is needed for valid SQL,
        /// which SaveChanges ensures by checking the count first.
        /// </summary>
        private void RemoveInvalidBlocks(IEnumerable<int> ids) {
            List<string> stringList = new List<string>();
            foreach (int id in ids)
                stringList.Add(id.ToString());
            this.mediaGrid.Component.DataAccessor.Query("DELETE FROM mp_positions WHERE id IN (" + string.Join(", ", stringList.ToArray()) + ")");
        }

        /// <summary>
        /// Marks as modified every block that has any reference of any plan, across the plan's own
        /// date range rather than the view's period.
        /// </summary>
        public void SetAllModified() {
            IEnumerator<DateTime> dayEnumerator = Utils.EachDay(this.mediaPlan.BeginDate, this.mediaPlan.EndDate).GetEnumerator();
            try {
                while (dayEnumerator.MoveNext()) {
                    GridBlockList day = this.MediaGrid[dayEnumerator.Current];
                    try {
                        foreach (MediaPlanner.ObjectModel.GridBlock block in day) {
                            if (block.Phonograms.Count > 0)
                                this.modifiedBlocks.Add(block);
                        }
                    }
                    finally {
                        if (day != null)
                            day.Dispose();
                    }
                }
            }
            finally {
                if (dayEnumerator != null)
                    dayEnumerator.Dispose();
            }
        }

        /// <summary>
        /// For each reference of this plan across the plan's date range, drops the position
        /// attributes whose schedule id is neither -1 nor in the plan's schedule list for its
        /// network. Attributes for -1, 10 and 20 with a list of {10} lose only 20. Every block
        /// holding this plan's references is marked modified.
        /// </summary>
        public void SetMediaPlanAllModified() {
            List<MediaPlanner.ObjectModel.Schedule> scheduleList = new List<MediaPlanner.ObjectModel.Schedule>();
            int networkId = this.MediaPlan.Network.Id;
            if (this.MediaPlan.ScheduleItems.ContainsKey(networkId))
                scheduleList = this.MediaPlan.ScheduleItems[networkId];
            IEnumerator<DateTime> dayEnumerator = Utils.EachDay(this.mediaPlan.BeginDate, this.mediaPlan.EndDate).GetEnumerator();
            try {
                while (dayEnumerator.MoveNext()) {
                    GridBlockList day = this.MediaGrid[dayEnumerator.Current];
                    try {
                        foreach (MediaPlanner.ObjectModel.GridBlock block in day) {
                            if (block.Phonograms.Count != 0) {
                                IEnumerator<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> refEnumerator = block.Phonograms.GetEnumerator();
                                try {
                                    while (refEnumerator.MoveNext()) {
                                        MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem referenceItem = refEnumerator.Current;
                                        if (referenceItem.Value.MediaPlan.Id == this.MediaPlan.Id) {
                                            List<int> scheduleIds = new List<int>(referenceItem.Parameters);
                                            foreach (MediaPlanner.ObjectModel.Schedule schedule in scheduleList) {
                                                if (!scheduleIds.Contains(schedule.Id)) {
                                                    MediaPlanner.ObjectModel.PositionAttribute positionAttribute = referenceItem[schedule.Id];
                                                }
                                            }

                                            // After RemoveAll, scheduleIds holds only the ids to
                                            // drop.
                                            scheduleIds.RemoveAll(scheduleItem => {
                                                if (scheduleItem == -1)
                                                    return true;

                                                return scheduleList.Exists(item => item.Id == scheduleItem);
                                            });
                                            foreach (int scheduleId in scheduleIds)
                                                referenceItem.RemoveParam(scheduleId);
                                            this.modifiedBlocks.Add(block);
                                        }
                                    }
                                }
                                finally {
                                    if (refEnumerator != null)
                                        refEnumerator.Dispose();
                                }
                            }
                        }
                    }
                    finally {
                        if (day != null)
                            day.Dispose();
                    }
                }
            }
            finally {
                if (dayEnumerator != null)
                    dayEnumerator.Dispose();
            }
        }

        /// <summary>
        /// The order matters. Blocks are saved first; then invalid ids are deleted and the
        /// MediaGrid cache is cleared so later reads reload; then ChangesSaved fires; and only then
        /// is modifiedBlocks emptied.
        /// </summary>
        public void SaveChanges(bool update_replacement_pos = true) {
            this.mediaGrid.SaveBlocks(this.mediaPlan.Id, this.modifiedBlocks, update_replacement_pos);
            if (this.invalidBlocksRemoved.Count > 0)
            {
                this.RemoveInvalidBlocks(this.invalidBlocksRemoved);
                this.invalidBlocksRemoved.Clear();
                this.MediaGrid.ClearBlocks();
            }
            if (this.ChangesSaved != null)
                this.ChangesSaved(this, EventArgs.Empty);
            this.modifiedBlocks.Clear();
        }

        /// <summary>
        /// Restores each modified block through MediaGrid and forgets the invalid ids and recycled
        /// states. Changed fires only when something was restored, and cached counts and costs are
        /// left as they are.
        /// </summary>
        public void RejectChanges() {
            foreach (MediaPlanner.ObjectModel.GridBlock block in this.modifiedBlocks)
                this.mediaGrid.RestoreBlock(block);
            this.invalidBlocksRemoved.Clear();
            this.RecycleList.Clear();
            if (this.Changed != null && this.modifiedBlocks.Count > 0)
                this.Changed(this, EventArgs.Empty);
            this.modifiedBlocks.Clear();
        }

        public bool ContainsModifiedBlocks() {
            return this.modifiedBlocks.Count > 0;
        }

        /// <summary>
        /// Counts the rows that pass RowVisible, which may scan every cell of a row.
        /// </summary>
        public int GetVisibleRowsCount() {
            int count = 0;
            for (int row = 0; row < this.RowsCount; ++row)
            {
                if (this.RowVisible(row))
                    ++count;
            }
            return count;
        }

        public int GetVisibleColumnsCount() {
            int count = 0;
            for (int column = 0; column < this.ColumnsCount; ++column)
            {
                if (this.ColumnVisible(column))
                    ++count;
            }
            return count;
        }

        /// <summary>
        /// Column c is Begin plus c days, with no range check.
        /// </summary>
        public DateTime GetColumnDate(int column) {
            return this.Begin.AddDays(column);
        }

        /// <summary>
        /// Asks the editor once per block and caches the result. No editor, or an empty cell, gives
        /// 0, which is not cached.
        /// </summary>
        public Decimal GetCost(int row, int column) {
            Decimal cost;
            if (this.mediaPlanEditor == null)
                return new Decimal(0);
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null)
                return new Decimal(0);
            if (this.costs.TryGetValue(block, out cost))
                return cost;
            cost = this.mediaPlanEditor.GetBlockCost(block);
            this.costs[block] = cost;
            return cost;
        }

        /// <summary>
        /// A hidden cell, or any failure, yields a fresh object that equals nothing else.
        /// GetLocationByID turns it into CellLocation.Empty, because unboxing it fails.
        /// </summary>
        object storm.controls.planningGrid.IMediaPlanSource.GetIDOfCell(storm.controls.planningGrid.CellLocation location) {
            try {
                if (!this.ColumnVisible(location.Column) || !this.RowVisible(location.Row))
                    return new object();
                else
                    return new MediaGridView.CellID(this.beginDate.AddDays(location.Column), this.rows.Keys[location.Row]);
            }
            catch  {
                return new object();
            }
        }

        /// <summary>
        /// Resolves against the current period: an id dated the 10th with Begin on the 8th lands in
        /// column 2. A date before Begin or past End, an unknown row key, or a hidden row or column
        /// gives Empty.
        /// </summary>
        storm.controls.planningGrid.CellLocation storm.controls.planningGrid.IMediaPlanSource.GetLocationByID(object id) {
            try
            {
                MediaGridView.CellID cellId = (MediaGridView.CellID)id;
                int col = (cellId.Date - this.beginDate).Days;
                int row = this.rows.IndexOfKey(cellId.RowInfo);
                return col < 0 || row < 0 ||  (col >= this.ColumnsCount || !this.ColumnVisible(col)) || !this.RowVisible(row) ? storm.controls.planningGrid.CellLocation.Empty : new storm.controls.planningGrid.CellLocation(row, col);
            }
            catch {
                return storm.controls.planningGrid.CellLocation.Empty;
            }
        }

        /// <summary>
        /// True only for an in-range cell whose row and column are both visible.
        /// </summary>
        public bool IsVisible(int row, int column) {
            if (row >= 0 && row < this.RowsCount && (column >= 0 && column < this.ColumnsCount) && (this.ColumnVisible(column) && this.RowVisible(row)))
                return true;

            return false;
        }

        /// <summary>
        /// Visits every block of each day in the view's period, including blocks of filtered-out
        /// types, and disposes each day list afterwards.
        /// </summary>
        public void ForEachBlock(Action<MediaPlanner.ObjectModel.GridBlock> action) {
            IEnumerator<DateTime> dayEnumerator = Utils.EachDay(this.beginDate, this.endDate).GetEnumerator();
            try {
                while (dayEnumerator.MoveNext()) {
                    DateTime current = dayEnumerator.Current;
                    GridBlockList dayBlocks = this.MediaGrid[current];
                    try {
                        foreach (MediaPlanner.ObjectModel.GridBlock block in dayBlocks)
                            action(block);
                    }
                    finally {
                        if (dayBlocks != null)
                            dayBlocks.Dispose();
                    }
                }
            }
            finally {
                if (dayEnumerator != null)
                    dayEnumerator.Dispose();
            }
        }

        /// <summary>
        /// Works like ForEachBlock, but over the plan's date range instead of the view's period.
        /// </summary>
        public void ForEachMediaPlanBlock(Action<MediaPlanner.ObjectModel.GridBlock> action) {
            IEnumerator<DateTime> dayEnumerator = Utils.EachDay(this.mediaPlan.BeginDate, this.mediaPlan.EndDate).GetEnumerator();
            try {
                while (dayEnumerator.MoveNext()) {
                    DateTime current = dayEnumerator.Current;
                    GridBlockList dayBlocks = this.MediaGrid[current];
                    try {
                        foreach (MediaPlanner.ObjectModel.GridBlock block in dayBlocks)
                            action(block);
                    }
                    finally {
                        if (dayBlocks != null)
                            dayBlocks.Dispose();
                    }
                }
            }
            finally {
                if (dayEnumerator != null)
                    dayEnumerator.Dispose();
            }
        }

        /// <summary>
        /// Sums GetPhonograms counts over every block of the period; allPhonograms decides whether
        /// other plans' spots count.
        /// </summary>
        public int GetPhonogramsTotal(bool allPhonograms) {
            int count = 0;
            this.ForEachBlock(delegate(MediaPlanner.ObjectModel.GridBlock block) {
                        count += this.GetPhonograms(block, allPhonograms).Count;
                    });
            return count;
        }

        /// <summary>
        /// Rotates through disposeList exactly once: a list whose day has a modified block goes
        /// back to the end, and the rest are disposed. With lists for days 1, 2 and 3 and an edit
        /// on day 2, only day 2's list remains.
        /// </summary>
        private void UnlockUnusedDays() {
            Wintellect.PowerCollections.Set<DateTime> modifiedDays = new Wintellect.PowerCollections.Set<DateTime>();
            foreach (MediaPlanner.ObjectModel.GridBlock block in this.modifiedBlocks)
                modifiedDays.Add(block.Date);
            for (int index = this.disposeList.Count; index > 0; --index)
            {
                GridBlockList gridBlockList = this.disposeList.First.Value;
                this.disposeList.RemoveFirst();
                if (modifiedDays.Contains(gridBlockList.Date))
                    this.disposeList.AddLast(gridBlockList);
                else
                    gridBlockList.Dispose();
            }
        }

        /// <summary>
        /// True when any block in the plan's date range holds a spot with the same plan and plan
        /// number, at any version.
        /// </summary>
        public bool CheckInUse(MediaPlanner.ObjectModel.Phonogram ph) {
            IEnumerator<DateTime> dayEnumerator = Utils.EachDay(this.mediaPlan.BeginDate, this.mediaPlan.EndDate).GetEnumerator();
            try {
                while (dayEnumerator.MoveNext()) {
                    DateTime current = dayEnumerator.Current;
                    GridBlockList dayBlocks = this.MediaGrid[current];
                    try {
                        foreach (MediaPlanner.ObjectModel.GridBlock block in dayBlocks) {
                            using (IEnumerator<MediaPlanner.ObjectModel.Phonogram> spotEnumerator = block.Phonograms.Items.GetEnumerator()) {
                                while (spotEnumerator.MoveNext()) {
                                    if (ph.MediaPlan == spotEnumerator.Current.MediaPlan && ph.PlanNumber == spotEnumerator.Current.PlanNumber)
                                        return true;
                                }
                            }
                        }
                    }
                    finally {
                        if (dayBlocks != null)
                            dayBlocks.Dispose();
                    }
                }
                return false;
            }
            finally {
                if (dayEnumerator != null)
                    dayEnumerator.Dispose();
            }
        }

        /// <summary>
        /// Adds a version condition: the block must also hold a reference to this very spot object
        /// at that version.
        /// </summary>
        public bool CheckInUse(MediaPlanner.ObjectModel.Phonogram ph, int version) {
            IEnumerator<DateTime> dayEnumerator = Utils.EachDay(this.mediaPlan.BeginDate, this.mediaPlan.EndDate).GetEnumerator();
            try {
                while (dayEnumerator.MoveNext()) {
                    DateTime current = dayEnumerator.Current;
                    GridBlockList dayBlocks = this.MediaGrid[current];
                    try {
                        foreach (MediaPlanner.ObjectModel.GridBlock block in dayBlocks) {
                            using (IEnumerator<MediaPlanner.ObjectModel.Phonogram> spotEnumerator = block.Phonograms.Items.GetEnumerator()) {
                                while (spotEnumerator.MoveNext()) {
                                    if (ph.MediaPlan == spotEnumerator.Current.MediaPlan && ph.PlanNumber == spotEnumerator.Current.PlanNumber && block.Phonograms.FindReference(phRef => (object)phRef.Value == (object)ph && phRef.Version == version) != null)
                                        return true;
                                }
                            }
                        }
                    }
                    finally {
                        if (dayBlocks != null)
                            dayBlocks.Dispose();
                    }
                }
                return false;
            }
            finally {
                if (dayEnumerator != null)
                    dayEnumerator.Dispose();
            }
        }

        /// <summary>
        /// Reattaches the invalid positions of each day in the plan's range through
        /// ArrangeLostPhonogram, skipping ids already queued for removal. Each day's invalid list
        /// is copied into a local list before any reference is moved. Spots that cannot be placed
        /// add a line to messages, and at the end the caches are cleared and listeners notified.
        /// </summary>
        public void ArrangeInvalidBlocks(PhonogramArrangeType arrangeType, ref List<string> messages) {
            IEnumerator<DateTime> dayEnumerator = Utils.EachDay(this.mediaPlan.BeginDate, this.mediaPlan.EndDate).GetEnumerator();
            try {
                while (dayEnumerator.MoveNext()) {
                    DateTime current = dayEnumerator.Current;
                    GridBlockList dayBlocks = this.MediaGrid[current];
                    try {
                        List<Wintellect.PowerCollections.Pair<DateTime, MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem>> pairList = new List<Wintellect.PowerCollections.Pair<DateTime, MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem>>();
                        pairList.AddRange(dayBlocks.InvalidPhonograms);
                        foreach (Wintellect.PowerCollections.Pair<DateTime, MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> pair in pairList) {
                            if (!this.invalidBlocksRemoved.Contains(pair.Second.Id))
                                this.ArrangeLostPhonogram(pair.First, pair.Second, arrangeType, ref messages);
                        }
                    }
                    finally {
                        if (dayBlocks != null)
                            dayBlocks.Dispose();
                    }
                }
            }
            finally {
                if (dayEnumerator != null)
                    dayEnumerator.Dispose();
            }
            this.OnMetadataChanged(EventArgs.Empty);
            this.OnCostChanged(EventArgs.Empty);
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns true without changing anything for another plan's reference or for arrange type
        /// Delete. Otherwise it attaches the reference to the block GetTheBestBlock chooses, marks
        /// that block modified and resets the MediaGrid cache. Without a suitable block, it adds a
        /// message and returns false.
        /// </summary>
        private bool ArrangeLostPhonogram(DateTime date, MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem phonogramRef, PhonogramArrangeType arrangeType, ref List<string> messages) {
            if (phonogramRef.Value.MediaPlan != this.mediaPlan)
                return true;
            if (arrangeType == PhonogramArrangeType.Delete)
                return true;
            GridBlockList day = this.MediaGrid[date];
            MediaPlanner.ObjectModel.GridBlock gridBlock = this.GetTheBestBlock(day, date, arrangeType);
            if (gridBlock == null)
            {
                messages.Add(string.Format("Cannot arrange phonogram \"{0}\" beginning at {1} on schedule \"{2}\" mediaplan {3}", phonogramRef.Value.Text, date, phonogramRef.Value.MediaPlan.Network.Name, phonogramRef.Value.MediaPlan.Name));
                return false;
            }
            phonogramRef.BlockId = new int?(gridBlock.Id);
            gridBlock.Phonograms.Add(phonogramRef);
            this.modifiedBlocks.Add(gridBlock);
            this.MediaGrid.ResetCache();
            return true;
        }

        /// <summary>
        /// Only Advertisement blocks qualify. MoveForward takes the first one starting strictly
        /// after date, or null. Otherwise the latest block before date is compared with the first
        /// block at or after it, and the nearer one wins, with ties going to the later block. For
        /// 10:05 with blocks at 09:50, 10:00 and 10:08, 10:00 is 300 s away and 10:08 is 180 s
        /// away, so 10:08 is returned.
        /// </summary>
        private MediaPlanner.ObjectModel.GridBlock GetTheBestBlock(GridBlockList dayBlocks, DateTime date, PhonogramArrangeType arrangeType) {
            if (arrangeType == PhonogramArrangeType.MoveForward)
            {
                return System.Linq.Enumerable.FirstOrDefault<MediaPlanner.ObjectModel.GridBlock>(dayBlocks, x => x.Type == MediaPlanner.ObjectModel.GridBlockType.Advertisement && x.DateTime > date);
            }
            else
            {
                MediaPlanner.ObjectModel.GridBlock bestBlock = null;
                for (int index = 0; index < dayBlocks.Count; ++index)
                {
                    MediaPlanner.ObjectModel.GridBlock candidate = dayBlocks[index];
                    if (candidate.Type == MediaPlanner.ObjectModel.GridBlockType.Advertisement)
                    {
                        double totalSeconds = (candidate.DateTime - date).TotalSeconds;
                        // The first Advertisement block seen is taken even if it starts after
                        // date; the next candidate after date then wins only on an equal or
                        // smaller distance.
                        if (bestBlock == null)
                        {
                            bestBlock = candidate;
                        }
                        else if (totalSeconds < 0.0)
                        {
                            bestBlock = candidate;
                        }
                        else
                        {
                            if (System.Math.Abs((bestBlock.DateTime - date).TotalSeconds) >= System.Math.Abs(totalSeconds))
                                return candidate;

                            return bestBlock;
                        }
                    }
                }
                return bestBlock;
            }
        }

        /// <summary>
        /// Changing it redraws through Changed; GetCellTrailers reads it.
        /// </summary>
        public bool ShowAir {
            get {
                return this.showAir;
            }
            set {
                this.showAir = value;
                this.OnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// A live view of the dictionary keys, not a copy, so it reflects later additions and
        /// ClearCheckedAttributes.
        /// </summary>
        public ICollection<int> CheckedAttributesIds {
            get {
                return this.checkedAttributesIds.Keys;
            }
        }

        /// <summary>
        /// Adding an id twice stores it once, because the indexer overwrites the entry.
        /// </summary>
        public void AddCheckedAttributesIds(IEnumerable<int> ids) {
            foreach (int key in ids)
                this.checkedAttributesIds[key] = true;
        }

        public void ClearCheckedAttributes() {
            this.checkedAttributesIds.Clear();
        }

        internal void AddPhonograms(IEnumerable<MediaPlanner.ObjectModel.Phonogram> phonograms) {
        }

        /// <summary>
        /// Disposes the day lists still held in disposeList.
        /// </summary>
        public void Dispose() {
            foreach (IDisposable disposable in (IEnumerable<IDisposable>)this.disposeList)
                disposable.Dispose();
        }

        /// <summary>
        /// Column 0 gives the total spot count and column 1 the total cost over all rows, both
        /// through the row caches. Any other column throws ArgumentException.
        /// </summary>
        public string GetRightBottomText(int column) {
            switch (column) {
                case 0: {
                    int count = 0;
                    for (int row = 0; row < this.RowsCount; ++row)
                    {
                        count += this.GetRowCount(row);
                    }
                    return count.ToString();
                }

                case 1: {
                    Decimal cost = new Decimal(0);
                    for (int row = 0; row < this.RowsCount; ++row)
                    {
                        cost += this.GetRowCost(row);
                    }
                    return cost.ToString("N2");
                }

                default:
                    throw new ArgumentException("column");
            }
        }

        /// <summary>
        /// Finds the reference a release came from. Under Disallow, the spot object and version
        /// identify it. Otherwise the reference number is compared as well, because the same spot
        /// may appear several times in one block.
        /// </summary>
        public MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem GetSpotRefrence(int row, int column, MediaPlanner.ObjectModel.PhonogramRelease release) {
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null)
                return null;
            MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram> phonograms = block.Phonograms;
            if (phonograms == null)
                return null;
            MediaPlannerComponentSettings settings = this.MediaGrid.Component.Settings;
            return phonograms.FindReference(phRef =>
                settings.SeveralSpotsInBlock == MediaPlanner.ObjectModel.SeveralSpotsInBlockState.Disallow
                    ? (object)phRef.Value == (object)release.Phonogram && phRef.Version == release.Version
                    : phRef.Number == release.ReferenceItemNumber && (object)phRef.Value == (object)release.Phonogram && phRef.Version == release.Version);
        }

        /// <summary>
        /// Sets the bonus flag on one reference for the spot's current schedule, and for every
        /// network schedule when that id is -1. It then logs, recycles the state and raises a block
        /// change.
        /// </summary>
        public void SetSpotBonusState(int row, int column, MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem phRef, bool state)
        {
            if (phRef == null)
                return;
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null)
                return;
            phRef[phRef.Value.CurrentSchedule.Id].Bonus = new bool?(state);
            if (phRef.Value.CurrentSchedule.Id == -1)
            {
                int key = phRef.Value.MediaPlan.Network.Id;
                if (phRef.Value.MediaPlan.ScheduleItems.ContainsKey(key))
                {
                    List<MediaPlanner.ObjectModel.Schedule> scheduleList = phRef.Value.MediaPlan.ScheduleItems[key];
                    foreach (MediaPlanner.ObjectModel.Schedule schedule in scheduleList)
                        phRef[schedule.Id].Bonus = new bool?(state);
                }
            }
            this.WriteSpotPropertiesChangedToLog(block, phRef);
            this.AddSpotStateToRecycle(row, column, phRef);
            this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
        }

        /// <summary>
        /// Looks the reference up from the release and does nothing when it is not found;
        /// refreshAll adds a full redraw.
        /// </summary>
        public void SetSpotBonusState(int row, int column, MediaPlanner.ObjectModel.PhonogramRelease ph, bool state, bool refreshAll) {
            MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem spotRefrence = this.GetSpotRefrence(row, column, ph);
            if (spotRefrence == null)
                return;
            this.SetSpotBonusState(row, column, spotRefrence, state);
            if (!refreshAll)
                return;
            this.RefreshAll();
        }

        /// <summary>
        /// Sets the placement the same way as the bonus, then re-sorts the cell through
        /// SortTrailers(row, column), which raises its own block change before the final one.
        /// </summary>
        public void SetSpotPlacement(int row, int column, MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem phRef, MediaPlanner.ObjectModel.TrailerPlacementMethod placement)
        {
            if (phRef == null)
                return;
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null)
                return;
            MediaPlanner.ObjectModel.PositionAttribute positionAttribute = phRef[phRef.Value.CurrentSchedule.Id];
            positionAttribute.Placement = placement;
            if (phRef.Value.CurrentSchedule.Id == -1)
            {
                int key = phRef.Value.MediaPlan.Network.Id;
                if (phRef.Value.MediaPlan.ScheduleItems.ContainsKey(key))
                {
                    List<MediaPlanner.ObjectModel.Schedule> scheduleList = phRef.Value.MediaPlan.ScheduleItems[key];
                    foreach (MediaPlanner.ObjectModel.Schedule schedule in scheduleList) {
                        positionAttribute = phRef[schedule.Id];
                        positionAttribute.Placement = placement;
                    }
                }
            }
            this.AddSpotStateToRecycle(row, column, phRef);
            this.WriteSpotPropertiesChangedToLog(block, phRef);
            this.SortTrailers(row, column);
            this.OnBlockChanged(new storm.controls.planningGrid.MediaBlockEventArgs(row, column));
        }

        /// <summary>
        /// Follows the same lookup and refresh pattern as the bonus overload.
        /// </summary>
        public void SetSpotPlacement(int row, int column, MediaPlanner.ObjectModel.PhonogramRelease ph, MediaPlanner.ObjectModel.TrailerPlacementMethod placement, bool refreshAll) {
            MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem spotRefrence = this.GetSpotRefrence(row, column, ph);
            if (spotRefrence == null)
                return;
            this.SetSpotPlacement(row, column, spotRefrence, placement);
            if (!refreshAll)
                return;
            this.RefreshAll();
        }

        /// <summary>
        /// Appends a clone of the reference to the cell's block, retargeted to that block, then
        /// removes a matching reference at toVersion through RemoveTrailer. The result is true
        /// whenever the block exists, whatever the removal returned.
        /// </summary>
        private bool HardSpotUpdate(MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem phRef, int row, int column) {
            MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
            if (block == null)
                return false;
            MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem reference = this.CloneSpot(phRef);
            reference.BlockId = new int?(block.Id);
            block.Phonograms.Add(reference);
            this.RemoveTrailer(row, column, phRef.Value, this.toVersion);
            return true;
        }

        /// <summary>
        /// Records the reference's current attributes for RestoreSpotStates. References with a
        /// negative Id are not recorded. An entry for the same cell, reference id, spot and plan is
        /// replaced, so only the latest state per reference is kept.
        /// </summary>
        private void AddSpotStateToRecycle(int row, int column, MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem phRef) {
            if (phRef.Id < 0)
                return;
            int index = this.RecycleList.FindIndex(spotData => spotData.Row == row && spotData.Column == column && (spotData.Id == phRef.Id && spotData.Spot.Id == phRef.Value.Id) && spotData.Spot.MediaPlan == phRef.Value.MediaPlan);
            if (index != -1)
                this.RecycleList[index] = new RecycleSpotData(row, column, phRef);
            else
                this.RecycleList.Add(new RecycleSpotData(row, column, phRef));
        }

        /// <summary>
        /// After a rebuild, re-adds the recorded attributes to references that match by row,
        /// column, reference id, spot, plan and version. Entries are matched by grid coordinates,
        /// so they apply only where the rebuilt grid puts the block at the same row and column.
        /// </summary>
        private void RestoreSpotStates()
        {
            if (this.RecycleList.Count == 0)
                return;
            int col = 0;
            while (col < this.ColumnsCount)
            {
                int row = 0;
                while (row < this.RowsCount)
                {
                    MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(col, row);
                    if (!(block == null))
                    {
                        IEnumerator<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> enumerator = block.Phonograms.GetEnumerator();
                        try {
                            while (enumerator.MoveNext())
                            {
                                MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem phRef = enumerator.Current;
                                int currentRow = row;
                                int currentCol = col;
                                RecycleSpotData recycleSpotData = this.RecycleList.Find(spotData => spotData.Row == currentRow && spotData.Column == currentCol && (spotData.Id == phRef.Id && spotData.Spot.Id == phRef.Value.Id) && (spotData.Spot.MediaPlan == phRef.Value.MediaPlan && spotData.Version == phRef.Version));
                                if (recycleSpotData != null) {
                                    foreach (KeyValuePair<int, MediaPlanner.ObjectModel.PositionAttribute> keyValuePair in recycleSpotData.Parameters)
                                        phRef.AddParam(keyValuePair.Key, keyValuePair.Value);
                                }
                            }
                        }
                        finally {
                            if (enumerator != null)
                                enumerator.Dispose();
                        }
                    }
                    ++row;
                }
                ++col;
            }
        }

        /// <summary>
        /// Collects the plan numbers of this plan's references in modified blocks, in the set's
        /// iteration order, with repeats and all versions included.
        /// </summary>
        public List<short> GetModifiedBlocksSpotNumbers() {
            List<short> spotNumbers = new List<short>();
            using (IEnumerator<MediaPlanner.ObjectModel.GridBlock> blockEnumerator = this.modifiedBlocks.GetEnumerator()) {
                while (blockEnumerator.MoveNext()) {
                    MediaPlanner.ObjectModel.GridBlock block = blockEnumerator.Current;
                    using (IEnumerator<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> refEnumerator = block.Phonograms.GetEnumerator()) {
                        while (refEnumerator.MoveNext()) {
                            if (refEnumerator.Current.Value.MediaPlan.Id == this.MediaPlan.Id)
                                spotNumbers.Add(refEnumerator.Current.Value.PlanNumber);
                        }
                    }
                }
            }
            return spotNumbers;
        }

        /// <summary>
        /// Resets the period to the plan's full date range without a progress display, which
        /// rebuilds the grid.
        /// </summary>
        public void UpdateGrid() {
            this.SetPeriod(this.MediaPlan.BeginDate, this.MediaPlan.EndDate, false);
        }

        /// <summary>
        /// Counts references to spots with the same Id in every cell, across all plans and
        /// versions.
        /// </summary>
        public int GetSpotsCount(MediaPlanner.ObjectModel.Phonogram spot) {
            int count = 0;
            for (int column = 0; column < this.ColumnsCount; ++column)
            {
                for (int row = 0; row < this.RowsCount; ++row)
                {
                    MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
                    if (!(block == null))
                    {
                        List<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> referenceItemList = block.Phonograms.FindAll(phRef => spot.Id == phRef.Value.Id);
                        if (referenceItemList != null)
                            count += referenceItemList.Count;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Counts this plan's references at CurrentVersion that have attributes for the plan's
        /// schedule; with the Bonused flag, only those whose bonus is true. The plan's Schedule
        /// must not be null once any cell has a reference.
        /// </summary>
        public int GetSpotsCount(MediaGridView.SpotsCountFlags flags) {
            int count = 0;
            for (int column = 0; column < this.ColumnsCount; ++column)
            {
                for (int row = 0; row < this.RowsCount; ++row)
                {
                    MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
                    if (!(block == null))
                    {
                        List<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> referenceItemList = block.Phonograms.FindAll(phRef => {
                            if (!phRef.ContainsParam(this.mediaPlan.Schedule.Id))
                                return false;
                            bool? bonus = phRef[this.mediaPlan.Schedule.Id].Bonus;
                            if (flags.HasFlag(MediaGridView.SpotsCountFlags.Bonused))
                            {
                                if (!bonus.HasValue || !bonus.Value)
                                    return false;
                            }
                            if (phRef.Version == this.CurrentVersion)
                                return phRef.Value.MediaPlan == this.mediaPlan;

                            return false;
                        });
                        if (referenceItemList != null)
                            count += referenceItemList.Count;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// For each block, counts this plan's bonus references at CurrentVersion and adds the whole
        /// count to the spot of the first such reference. A block with bonus references of spots A
        /// and B adds 2 to A.
        /// </summary>
        public Dictionary<MediaPlanner.ObjectModel.Phonogram, int> GetAllBonusCountForPhonograms() {
            Dictionary<MediaPlanner.ObjectModel.Phonogram, int> dictionary = new Dictionary<MediaPlanner.ObjectModel.Phonogram, int>();
            for (int column = 0; column < this.ColumnsCount; ++column)
            {
                for (int row = 0; row < this.RowsCount; ++row)
                {
                    MediaPlanner.ObjectModel.GridBlock block = this.GetBlock(column, row);
                    if (!(block == null))
                    {
                        List<MediaPlanner.ObjectModel.ReferenceSet<MediaPlanner.ObjectModel.Phonogram>.ReferenceItem> referenceItemList = block.Phonograms.FindAll(phRef => {
                            if (!phRef.ContainsParam(this.mediaPlan.Schedule.Id))
                                return false;
                            bool? bonus = phRef[this.mediaPlan.Schedule.Id].Bonus;
                            if (bonus.GetValueOrDefault() && bonus.HasValue && phRef.Version == this.CurrentVersion)
                                return phRef.Value.MediaPlan == this.mediaPlan;

                            return false;
                        });
                        if (referenceItemList.Count != 0) {
                            MediaPlanner.ObjectModel.Phonogram phonogram = referenceItemList[0].Value;
                            if (!dictionary.ContainsKey(phonogram))
                                dictionary.Add(phonogram, 0);
                            dictionary[phonogram] = dictionary[phonogram] + referenceItemList.Count;
                        }
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Flag set for GetSpotsCount: All is zero and adds no condition, while Bonused restricts
        /// the count to bonus positions.
        /// </summary>
        [Flags]
        public enum SpotsCountFlags {
            All = 0,
            Bonused = 1
        }
    }
}
