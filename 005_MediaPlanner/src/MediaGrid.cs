/*
 * Builds and saves the in-memory broadcast grid of one network. For each day it picks the grid and
 * grid day in force, loads that day's blocks, then places advertising positions (spots) from
 * mp_positions into those blocks. Days are kept in the blocks dictionary with a reference count,
 * filled by LoadBlocks or the date indexer; GridIds and GridDays must be loaded first, which
 * LoadBlocks does, before any day's blocks can be resolved. Spots that match no block are
 * collected in each day's InvalidPhonograms. SaveBlock and SaveBlocks write edited blocks back,
 * either row by row or as XML batches whose returned ids are matched back by hashing.
 */
using MediaPlanner.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using MediaPlanner.DataAccess;
using MediaPlanner.Forms;
using System.Diagnostics;
using System.Globalization;
using Wintellect.PowerCollections;
using System.Windows.Forms;
using System.Threading;
using Solrovan.Sys;

namespace MediaPlanner
{
    public partial class MediaGrid
    {
        #region Private

        #region Fields
        /// <summary>
        /// Owner control; every database call goes through its DataAccessor and every user message
        /// through its SendMessage.
        /// </summary>
        private MediaPlannerControl component;
        /// <summary>
        /// Loaded grid segments per day. Keys are date-only values; the indexer truncates with
        /// date.Date before its lookup so a time part cannot create a second entry for the same
        /// day.
        /// </summary>
        private Dictionary<DateTime, GridBlockList> blocks = new Dictionary<DateTime, GridBlockList>();
        /// <summary>
        /// Clocks shared by id across all blocks built by RowToGridBlock, so blocks on different
        /// days that use the same clock reference one Clock instance.
        /// </summary>
        private Dictionary<int, Clock> clocks = new Dictionary<int, Clock>();
        /// <summary>
        /// Grid id paired with its start date, in ascending start order as returned by GetAllGrids;
        /// GetGrid relies on this order.
        /// </summary>
        private List<KeyValuePair<int, DateTime?>> GridIds = new List<KeyValuePair<int, DateTime?>>();
        /// <summary>
        /// Every grid day of every grid of the network, filled by LoadBlocks and filtered per date
        /// in GetGridDay.
        /// </summary>
        private List<GridDay> GridDays = new List<GridDay>();

        private Network network;
        private Schedule schedule;
        /// <summary>
        /// Environment.TickCount value at the last effective cache clear; ClearCache compares
        /// against it to skip non-forced clears made within ten seconds.
        /// </summary>
        private long cacheCreationTime;

        /// <summary>
        /// This cache and the next three are emptied together by ClearCache and rebuilt on demand.
        /// </summary>
        private Dictionary<int, MediaPlan> mediaplansCache = new Dictionary<int, MediaPlan>();
        private Dictionary<int, ExternalPhonogram> externalPhonogramsCache = new Dictionary<int, ExternalPhonogram>();
        private Dictionary<Pair<int, Int16>, Phonogram> phonogramsCache = new Dictionary<Pair<int, Int16>, Phonogram>();
        /// <summary>
        /// Position id to its attributes for each schedule. The range loaders fill it only while it
        /// is empty, so a forced ClearCache is what makes them query it again; the single-day
        /// loader overwrites it on every call.
        /// </summary>
        private Dictionary<int, List<PositionAttribute>>
            AttrsMap = new Dictionary<int, List<PositionAttribute>>();
        /// <summary>
        /// Grid block rows keyed by grid day id, so dates that share one grid day reuse a single
        /// query result. ClearCache does not touch it; LoadBlocks and the indexer clear it
        /// explicitly.
        /// </summary>
        private Dictionary<int, DataTable> gridBlocksCache = new Dictionary<int, DataTable>();

        #endregion /Fields

        #region Properties

        /// <summary>
        /// Week classification of a date: WeekNum is the week-of-month number cast to WeekType and
        /// IsEvenWeek is the parity of the year's week number. GetGridDay uses both when choosing a
        /// grid day.
        /// </summary>
        private class WeekData
        {
            public bool IsEvenWeek;
            public WeekType WeekNum;

            public WeekData(WeekType num, bool even)
            {
                WeekNum = num;
                IsEvenWeek = even;
            }
        }

        /// <summary>
        /// One row for a bulk XML statement: the spot it came from plus its column values by name.
        /// The spot is kept so that ids returned by the database can be written back to it.
        /// </summary>
        private class BindItem
        {
            public ReferenceSet<Phonogram>.ReferenceItem spotItem;
            public Dictionary<string, object> parameters = new Dictionary<string, object>();

            public BindItem(ReferenceSet<Phonogram>.ReferenceItem spot, Dictionary<string, object> pars)
            {
                spotItem = spot;
                parameters = pars;
            }

            /// <summary>
            /// Builds a hash from parameter values joined with '|'. With a name list, only those
            /// values are used, in list order, which lets SaveBlocks rebuild the same string from a
            /// returned row; a null value under a listed name throws on ToString. Without a list,
            /// every value is used in dictionary order and nulls become 'null|'. Example: names
            /// position_id, schedules_id, version with values 15, 3 and 1 hash the string 15|3|1|.
            /// </summary>
            public int GetHash(string[] param)
            {
                string hashString = string.Empty;
                if (param != null)
                {
                    foreach (string hashParameter in param)
                    {
                        hashString += parameters[hashParameter].ToString() + "|";
                    }
                    return hashString.GetHashCode();
                }
                foreach (KeyValuePair<string, object> hashParameter in parameters)
                {
                    if (hashParameter.Value == null)
                    {
                        hashString += "null|";
                    }
                    else
                    {
                        hashString += hashParameter.Value.ToString() + "|";
                    }
                }
                return hashString.GetHashCode();
            }
        }

        /// <summary>
        /// Batch of BindItems keyed by their hash, later serialised as one XML document for a
        /// single bulk statement.
        /// </summary>
        private class BindList
        {
            // Для ускорения поиска в списке
            private string[] availableHashParams;
            private Dictionary<int, BindItem> bindItemsList = new Dictionary<int, BindItem>();

            public BindList() { }
            /// <summary>
            /// hashParams names the values that make up each item's key; the parameterless
            /// constructor leaves it null so every value is hashed.
            /// </summary>
            public BindList(string[] hashParams)
            {
                availableHashParams = hashParams;
            }

            /// <summary>
            /// The first item with a given hash wins; later items with the same hash are logged as
            /// a warning and ignored, so two spots with equal hashed values produce only one row.
            /// </summary>
            public void AddItem(BindItem bindItem)
            {
                int hash = bindItem.GetHash(availableHashParams);
                if (bindItemsList.ContainsKey(hash))
                {
                    DebugLog.DoDbgLog("MEDIA_PLANNER", "MSG", "BindItem key already contains", EVT_LOG_TYPE.LOGLVL_WARN);
                    return;
                }
                bindItemsList.Add(hash, bindItem);
            }

            public void Clear()
            {
                this.bindItemsList.Clear();
            }

            /// <summary>
            /// Serialises all items as a positions element holding one position element per item,
            /// with one child element per parameter named after its key, in dictionary order. Bools
            /// and TrailerPlacementMethod values become integers, DateTime uses yyyy-MM-dd HH:mm:ss
            /// and null becomes an empty element. An empty batch returns an empty string rather
            /// than an empty positions element.
            /// </summary>
            public string GetFormatXmlData()
            {
                if (this.bindItemsList.Count == 0) return "";
                StringBuilder xml = new StringBuilder();
                xml.Append("<positions>");
                foreach (KeyValuePair<int, BindItem> item in this.bindItemsList)
                {
                    xml.Append("<position>");
                    foreach (KeyValuePair<string, object> param in item.Value.parameters)
                    {
                        string value = "";
                        if (param.Value is bool || param.Value is TrailerPlacementMethod)
                        {
                            value = Convert.ToInt32(param.Value).ToString();
                        }
                        else if (param.Value is DateTime)
                        {
                            value = ((DateTime)param.Value).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else if (param.Value != null)
                        {
                            value = param.Value.ToString();
                        }
                        xml.AppendFormat("<{0}>{1}</{0}>", param.Key, value);
                    }
                    xml.Append("</position>");
                }
                xml.Append("</positions>");
                return xml.ToString();
            }

            /// <summary>
            /// Looks up an item by a hash computed the same way as in AddItem; returns null when
            /// absent.
            /// </summary>
            public BindItem FindItem(int hash)
            {
                if (!this.bindItemsList.ContainsKey(hash))
                    return null;
                return this.bindItemsList[hash];
            }
        }
        #endregion /Properties

        #region Methods

        #endregion /Methods

        #endregion /Private


        #region Public

        #region Fields

        #endregion /Fields

        #region Constructors

        /// <summary>
        /// SpotSimpleLoad starts false, so loaders fetch and attach position attributes unless a
        /// caller turns it on.
        /// </summary>
        public MediaGrid(MediaPlannerControl component, Network network)
        {
            this.component = component;
            this.network = network;
            this.SpotSimpleLoad = false;
        }

        #endregion /Constructors

        #region Properties
        public MediaPlannerControl Component
        {
            get
            {
                return component;
            }
        }
        /// <summary>
        /// Exposes the live per-day dictionary rather than a copy; changes made through it affect
        /// later indexer lookups.
        /// </summary>
        public Dictionary<DateTime, GridBlockList> Blocks
        {
            get
            {
                return blocks;
            }
        }

        public ObjectModel.Network Network
        {
            get { return network; }
            set { network = value; }
        }

        public ObjectModel.Schedule Schedule
        {
            get { return schedule; }
            set { schedule = value; }
        }

        /// <summary>
        /// When true, the loaders skip fetching and attaching position attributes to spots.
        /// </summary>
        public bool SpotSimpleLoad { get; set; }

        #endregion /Properties

        #region Methods

        /// <summary>
        /// Returns one GridBlockList per day of the range. Days not yet loaded are built from the
        /// grid and marked unchanged with AcceptChanges, so only later edits count as changes. Days
        /// already loaded are reused and AddRef is called on them instead. Spots are not placed
        /// here; the caller does that next.
        /// </summary>
        private List<GridBlockList> GetAllGridBlockLists(DateTime first, DateTime last)
        {
            List<GridBlockList> lists = new List<GridBlockList>();
            foreach (DateTime date in Utils.EachDay(first, last))
            {
                if (!blocks.ContainsKey(date))
                {
                    GridBlockList list = new GridBlockList(LoadGridBlocks(date), date);

                    lists.Add(list);
                    foreach (GridBlock block in list)
                    {
                        block.AcceptChanges();
                    }
                    blocks[date] = list;
                }
                else
                {
                    // Скорее всего данный сегмент сетки загружен возможно при открытии
                    // другой медиаплана за один и тот же день
                    lists.Add(blocks[date]);
                    // нужно перезапросить заново данные этого блока
                    blocks[date].AddRef();
                }
            }
            return lists;
        }

        /// <summary>
        /// Full reload for a range: a forced cache clear, then the network's grids and grid days
        /// (which LoadGridBlocks needs), then the block lists, then the spots, optionally behind a
        /// progress dialog. A version of -1 loads every position of the network; any other value
        /// keeps only that version in mediaplans whose status lies between Agreed and Printed
        /// inclusive.
        /// </summary>
        public void LoadBlocks(DateTime first, DateTime last, int version, bool showProgress)
        {
            ClearCache(true);

            this.GridIds = GetAllGrids(network.Id);
            this.GridDays = GetAllGridDays(network.Id);

            // Проверяется значение переменной, если показывать прогресс бар
            // нет смысла
            if (showProgress)
                LoadPhonogramsWithProgress(
                    first, last, GetAllGridBlockLists(first, last), version);
            else
                LoadPhonograms(
                    first, last, GetAllGridBlockLists(first, last), version);

            // A non-forced clear only takes effect if the caches are older than ten seconds; grid
            // block rows are dropped unconditionally.
            ClearCache(false);

            // Refresh grid blocks cache
            gridBlocksCache.Clear();
        }

        /// <summary>
        /// Returns the day's block list. It loads the list when the day is absent or its RefCount
        /// has dropped to zero, and calls AddRef otherwise. A fresh load places that day's spots
        /// with the single-day LoadPhonograms and accepts changes. It depends on GridIds and
        /// GridDays having been loaded by LoadBlocks.
        /// </summary>
        public GridBlockList this[DateTime date]
        {
            get
            {
                // Important! reset hours else comparing falls
                date = date.Date;
                GridBlockList list;
                if (!blocks.TryGetValue(date, out list) || list.RefCount == 0)
                {
                    // Caches are cleared both before and after the load, each time only if older
                    // than ten seconds, and gridBlocksCache is reset both times so this day's rows
                    // come from the database.
                    ClearCache(false);

                    // Refresh grid blocks cache
                    gridBlocksCache.Clear();


                    list = new GridBlockList(LoadGridBlocks(date), date);
                    LoadPhonograms(date, list);
                    blocks[date] = list;
                    foreach (GridBlock block in list)
                    {
                        block.AcceptChanges();
                    }

                    ClearCache(false);

                    // Refresh grid blocks cache
                    gridBlocksCache.Clear();
                }
                else list.AddRef();

                return list;
            }
        }

        /// <summary>
        /// Forces all lookup caches empty regardless of their age; gridBlocksCache is left as it
        /// is.
        /// </summary>
        public void ResetCache()
        {
            ClearCache(true);
        }

        /// <summary>
        /// Drops every loaded day regardless of reference counts; the next indexer access reloads
        /// that day from the database.
        /// </summary>
        public void ClearBlocks()
        {
            blocks.Clear();
        }
        
        #region Private methods
        /// <summary>
        /// Empties the mediaplan, external phonogram, phonogram and attribute caches. Without force
        /// the clear is skipped if the last one was at most 10000 ms ago by Environment.TickCount,
        /// so several calls in quick succession cost one clear. Example: created at tick 50000 and
        /// called at 58000 without force, 8000 &lt;= 10000 and nothing happens; called at 61000,
        /// the caches are cleared and the timestamp moves to 61000.
        /// </summary>
        private void ClearCache(bool force)
        {
            long now = Environment.TickCount;
            if (!force && (now - cacheCreationTime) <= 10000)
                return;

            mediaplansCache.Clear();
            externalPhonogramsCache.Clear();
            phonogramsCache.Clear();
            AttrsMap.Clear();

            cacheCreationTime = now;
        }

        /// <summary>
        /// Runs the range load inside a modal Progress dialog. The arguments travel as a four-item
        /// object array in UserObject, and OnLoadMediaplansUpdateStep unpacks them by position, so
        /// the order dateStart, dateEnd, lists, version must stay in step with it. The bar maximum
        /// starts at 0 and is set to the row count once the rows are known.
        /// </summary>
        private void LoadPhonogramsWithProgress(DateTime dateStart, DateTime dateEnd, List<GridBlockList> lists, int version)
        {
            Progress progress = new Progress();
            progress.ShowCancelButton = false;
            progress.Culture = Thread.CurrentThread.CurrentCulture;
            progress.CultureUI = Thread.CurrentThread.CurrentUICulture;
            progress.Title = Properties.Resources.Str_BlockLoading;
            progress.ProgressText = String.Format(Properties.Resources.Str_ProgressDone, "0", "X");
            progress.ProgressLine.Minimum = 0;
            progress.ProgressLine.Maximum = 0;
            progress.ProgressLine.Step = 1;
            progress.UserObject = new object[]
                {
                dateStart,                             
                dateEnd,
                lists,                         
                version
                };


            progress.OnUpdateStep +=
                new Progress.UpdateStep(OnLoadMediaplansUpdateStep);

            // ShowDialog returns only when the dialog closes; the loading itself happens in the
            // OnUpdateStep handler.
            progress.ShowDialog();
        }

        /// <summary>
        /// Progress-driven counterpart of the range LoadPhonograms. Any unexpected sender or
        /// argument shape makes it return silently. With a version, the query itself keeps only
        /// positions listed in mp_position_replacement for the current schedule, whereas
        /// LoadPhonograms filters by attributes after the query. Each row updates the progress text
        /// and step before it is converted into a spot and placed with TryAddPhonogramToBlock.
        /// </summary>
        private void OnLoadMediaplansUpdateStep(object sender, object userObject)
        {
            Progress progress = (Progress)sender;
            if (progress == null)
                return;
            ProgressBar bar = progress.ProgressLine;
            if (bar == null)
                return;
            object[] param = (object[])userObject;
            if (param == null)
                return;
            if (param.Length != 4) return;

            DateTime dateStart = (DateTime)param[0];
            DateTime dateEnd = (DateTime)param[1];
            List<GridBlockList> lists = (List<GridBlockList>)param[2];
            int version = (int)param[3];

            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("date_start", dateStart);
            // The end bound is exclusive, so adding a day takes in the whole last day: with
            // dateEnd at midnight of day D, positions up to the end of D are read.
            args.Add("date_end", dateEnd.AddDays(1));
            args.Add("network", network.Id);

            DataTable dt_phonograms;
            if (version == -1)
            {
                dt_phonograms = component.DataAccessor.Select(@"
				SELECT mp_positions.*
				FROM mp_positions
				JOIN mp_mediaplans ON mp_positions.mediaplans_id = mp_mediaplans.id
				WHERE mp_mediaplans.network_id = @network AND date >= @date_start AND date < @date_end 
				ORDER BY mp_positions.type, date, position, block_number", args);
			} else {
                // schedule must be set before a versioned load; its id and the Agreed to Printed
                // status range narrow the rows.
                args.Add("version", version);
                args.Add("scheduleId", schedule.Id);
                args.Add("begin_status", (int)MediaPlanState.Agreed);
                args.Add("end_status", (int)MediaPlanState.Printed);
                dt_phonograms = component.DataAccessor.Select(@"
				SELECT mp_positions.*
				FROM mp_positions
				JOIN mp_mediaplans ON mp_positions.mediaplans_id = mp_mediaplans.id
				WHERE mp_mediaplans.network_id = @network AND version = @version
                AND mp_mediaplans.status >= @begin_status and mp_mediaplans.status <= @end_status
                AND date >= @date_start AND date < @date_end AND
                mp_positions.id IN (SELECT position_id FROM mp_position_replacement WHERE schedules_id=@scheduleId)
                ORDER BY mp_positions.type, date, position, block_number", args);
            }

            // Если ранее загружался AttrsMap, то атрибуты уже загружены
            // В противном случае необходимо их загружать.
            if (!SpotSimpleLoad && AttrsMap.Count == 0)
                AttrsMap = component.DataAccessor.GetPositionsAttribute(
                    network.Id, dateStart, dateEnd.AddDays(1));

            DateTime crashTime = DateTime.Now;
            int bar_value = 0;
            Progress.SafeUpdateMaximum(progress, dt_phonograms.Rows.Count);
            foreach (DataRow dr in dt_phonograms.Rows)
            {
                Progress.SafeUpdateText(progress,
                    String.Format(Properties.Resources.Str_ProgressDone, bar_value.ToString(), dt_phonograms.Rows.Count.ToString()));
                Progress.SafeUpdateStep(progress, bar_value++);

                DateTime date = Convert.ToDateTime(dr["date"]);
                TimeSpan time = date.TimeOfDay;
                int position = Convert.ToInt32(dr["position"]);
                GridBlockType blockType = (GridBlockType)(Convert.ToInt32(dr["type"]));
                ReferenceSet<Phonogram>.ReferenceItem phRef = new ReferenceSet<Phonogram>.ReferenceItem();
                phRef.Id = (int)dr["id"];
                phRef.Number = (short)dr["block_number"];
                if (!dr.IsNull("grid_block_id"))
                {
                    phRef.BlockId = (int?)dr["grid_block_id"];
                }
                // Each row fetches its mediaplan through DataAccessor.GetMediaPlan; with a
                // version, the current Schedule is assigned to it before its phonograms are read.
                MediaPlan mp = component.DataAccessor.GetMediaPlan((int)dr["mediaplans_id"]);
                if (version != -1)
                {
                    mp.Schedule = Schedule;
                }
                Int16 plan_number = (Int16)dr["plan_number"];
				// A plan_number missing from the mediaplan's NumberPhonogramsMap is reported by
				// mediaplan name through SendMessage and the row is skipped; a present key with a
				// null value is skipped silently.
				if (!mp.NumberPhonogramsMap.ContainsKey(plan_number))
				{
					component.SendMessage(2, string.Format(Properties.Resources.Str_IncorrentSpotNumberFormat, mp.Name));
					continue;
				}
				phRef.Value = mp.NumberPhonogramsMap[plan_number];
                if (phRef.Value != null)
                {
                    phRef.Version = (int)dr["version"];
                    // Attributes are attached per schedule id only when SpotSimpleLoad is off.
                    if (!SpotSimpleLoad)
                    {
                        if (AttrsMap.ContainsKey(phRef.Id))
                        {
                            foreach (var attrItem in AttrsMap[phRef.Id])
                            {
                                phRef.AddParam(attrItem.ScheduleId, attrItem);
                            }
                        }
                    }
                    TryAddPhonogramToBlock(phRef, lists, blockType, date, position);
                }
            }
        }

        /// <summary>
        /// Добавляет спот в сегмент сетки
        /// </summary>
        /// <param name="phRef">Спот</param>
        /// <param name="lists">Список загруженных сегментов сетки</param>
        /// <param name="blockType">Тип спота</param>
        /// <param name="dateTime">Время и дата начала размещения спота</param>
        /// <param name="position">Номер в блоке</param>
        private void TryAddPhonogramToBlock(
            ReferenceSet<Phonogram>.ReferenceItem phRef, 
            List<GridBlockList> lists, 
            GridBlockType blockType, 
            DateTime dateTime, 
            int position)
        {
            // Получаем сегмент, в котором должен находиться спот
            GridBlock block = 
                GetMediaplanBlock(lists, blockType, dateTime, position, phRef.BlockId);

			// Если найден сегмент, id которого совпадает с id сегмента в размещении спота,
			// то просто добавим спот в сегмент,
			// если id сегмента неизвестен, то добавим как обычно.
			if (block != null && !block.Phonograms.IsRemoved(phRef))
			{
				// Filling in BlockId ties the spot to the block it was matched to by hour and
				// position, so a later save writes that block's id as grid_block_id.
				if (!phRef.BlockId.HasValue)
				{
					// Если здесь получили null значит просто телекомпания еще не указала
					// id сегмента сетки, в котором должен находиться спот
					phRef.BlockId = block.Id;
				}
				// Spots that the block already marks as removed never reach this point; they go to
				// the day's InvalidPhonograms like unmatched spots.
				block.Phonograms.Add(phRef);
			}
            else
            {
                // Нужно найти в какой сегмент поместить спот
                GridBlockList list = lists.Find(x => x.Date == dateTime.Date);
                // Нужно найти спот или сегмент, который в наибольшей мере подходит для размещения данного спота
                block = TryFindSimilarBlock(lists, blockType, dateTime, position, phRef.BlockId);
                // With no matching block on the day, TryFindSimilarBlock looks on earlier days in
                // lists for a block with the same type, hour and position.
                if (block != null)
                {
                    // When such a block exists, its DayOffset replaces the time of day while the
                    // spot's own date is kept; otherwise the original time stays.
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, block.DayOffset.Hours, block.DayOffset.Minutes, block.DayOffset.Seconds);
                }
                // The spot is recorded with that time in the day's InvalidPhonograms instead of
                // being placed in any block.
                list.InvalidPhonograms.Add(new Pair<DateTime, ReferenceSet<Phonogram>.ReferenceItem>(dateTime, phRef));
            }
        }

		/// <summary>
		/// Возвращает сегмент сетки в которую нужно поместить спот
		/// </summary>
		/// <param name="lists">Сегменты сетки</param>
		/// <param name="blockType">Тип размещения спота</param>
		/// <param name="dateTime">Дата, когда должен появиться спот в эфире</param>
		/// <param name="position">Позиция в сегменте сетки</param>
		/// <param name="block_id">Уникальный идентификатор сегмента сетки (если = null, значит не задан/не известен)</param>
		/// <returns></returns>
		private GridBlock GetMediaplanBlock(List<GridBlockList> lists, GridBlockType blockType, DateTime dateTime, int position, int? block_id)
		{
			// Получим список сегментов сетки, которые принадлежат текущему дню
			GridBlockList list = lists.Find(x => x.Date == dateTime.Date);

			// pos counts matching-type blocks already seen within the current DayOffset hour, and
			// offset tracks that hour so the count restarts at zero when the hour changes.
			int pos = 0;
			GridBlock block = null;
			int offset = 0;

			// Only blocks whose Hour equals the spot's hour are scanned, in list order.
			var blocks = list.Where(x => x.Hour == dateTime.Hour);

			foreach (GridBlock item in blocks)
			{
				// Если нам известен id сегмента, то получим сегмент и остановим перебор
				if (block_id.HasValue)
				{
					// With a known block id the match is by id alone; type and position are
					// ignored, and null is returned if no block of that hour has the id.
					if (block_id.Value == item.Id)
					{
						block = item;
						break;
					}
				}
				else
				{
					if (offset != item.DayOffset.Hours)
					{
						pos = 0;
						offset = item.DayOffset.Hours;
					}
					// Example: a spot of type X at 14:00 with position 1, and blocks in that hour
					// with DayOffset hour 14 of types X, Y, X. The first X sees pos 0 and bumps it
					// to 1, Y is skipped, and the second X matches.
					if (item.Type == blockType)
					{
						// Blocks come in time order, so once a matching-type block starts after
						// the spot's hour nothing later can match.
						if (item.DayOffset.Hours > dateTime.TimeOfDay.Hours)
						{
							break;
						}
						else if (item.DayOffset.Hours == dateTime.TimeOfDay.Hours)
						{
							if (pos == position)
							{
								block = item;
								break;
							}
							else
							{
								pos++;
							}
						}
					}
				}
			}
			return block;
		}


        /// <summary>
        /// Searches earlier days for a block that would fit the spot. It finds the spot's day index
        /// in lists and, for each earlier index, calls GetMediaplanBlock with the date moved back
        /// one more day. Example: a day at index 2 tries the same time one day earlier, then two
        /// days earlier. Returns null for the first day in lists, for a day not in lists, or when
        /// nothing matches.
        /// </summary>
        public GridBlock TryFindSimilarBlock(
            List<GridBlockList> lists, 
            GridBlockType blockType, 
            DateTime dateTime, 
            int position, int? block_id)
        {
            int date = lists.FindIndex(x => x.Date == dateTime.Date);
            if (date <= 0)
                return null;
            int dayOffset = -1;
            for (int i = date - 1; i >= 0; i--)
            {
                GridBlockList list = lists[i];
                GridBlock block = 
                    GetMediaplanBlock(lists, blockType, dateTime.AddDays(dayOffset), position, block_id);
                    
                if (block != null)
                    return block;
                dayOffset--;
            }
            return null;
        }
        /// <summary>
        /// Range loader used without a progress dialog. It queries the network's positions from
        /// dateStart to the end of dateEnd, versioned or not as in LoadBlocks. It fetches
        /// attributes once unless SpotSimpleLoad is on or AttrsMap is already filled, then converts
        /// each row to a spot and places it with TryAddPhonogramToBlock.
        /// </summary>
        private void LoadPhonograms(DateTime dateStart, DateTime dateEnd, 
            List<GridBlockList> lists, int version)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("date_start", dateStart);
            args.Add("date_end", dateEnd.AddDays(1));
            args.Add("network", network.Id);
           
            DataTable dt_phonograms;
            if (version == -1) {
                dt_phonograms = component.DataAccessor.Select(@"
				SELECT mp_positions.*
				FROM mp_positions
				JOIN mp_mediaplans ON mp_positions.mediaplans_id = mp_mediaplans.id
				WHERE mp_mediaplans.network_id = @network AND date >= @date_start AND date < @date_end 
				ORDER BY mp_positions.type, date, position, block_number", args);
			} else {
                args.Add("version", version);
                args.Add("begin_status", (int)MediaPlanState.Agreed);
                args.Add("end_status", (int)MediaPlanState.Printed);

                dt_phonograms = component.DataAccessor.Select(@"
				SELECT mp_positions.*
				FROM mp_positions
				JOIN mp_mediaplans ON mp_positions.mediaplans_id = mp_mediaplans.id
				WHERE mp_mediaplans.network_id = @network AND version = @version
                AND mp_mediaplans.status >= @begin_status and mp_mediaplans.status <= @end_status
                AND date >= @date_start AND date < @date_end
                ORDER BY mp_positions.type, date, position, block_number", args);
            }

            // Если ранее загружался AttrsMap, то атрибуты уже загружены
            // В противном случае необходимо их загружать.
            if (!SpotSimpleLoad && AttrsMap.Count == 0)
                AttrsMap = component.DataAccessor.GetPositionsAttribute(
                    network.Id, dateStart, dateEnd.AddDays(1));

            DateTime crashTime = DateTime.Now;
            foreach (DataRow dr in dt_phonograms.Rows)
            {
                DateTime date = Convert.ToDateTime(dr["date"]);
                int posId = (int)dr["id"];
                bool hasAttr = AttrsMap.ContainsKey(posId);

                // For a versioned load with attributes enabled, a position is kept only if it has
                // an attribute for the current schedule; this takes the place of the
                // mp_position_replacement subquery used by the progress variant.
                if (!SpotSimpleLoad && version != -1)
                {
                    if (!hasAttr) continue;
                    if (!AttrsMap[posId].Exists((attr) => attr.ScheduleId == schedule.Id))
                        continue;
                }

                TimeSpan time = date.TimeOfDay;
                int position = Convert.ToInt32(dr["position"]);
                GridBlockType blockType = (GridBlockType)(Convert.ToInt32(dr["type"]));
                ReferenceSet<Phonogram>.ReferenceItem phRef = new ReferenceSet<Phonogram>.ReferenceItem();
                phRef.Id = (int)dr["id"];
                phRef.Number = (short)dr["block_number"];
                if (!dr.IsNull("grid_block_id"))
                {
                    phRef.BlockId = (int?)dr["grid_block_id"];
                }
                MediaPlan mp = component.DataAccessor.GetMediaPlan((int)dr["mediaplans_id"]);
                if (version != -1)
                {
                    mp.Schedule = Schedule;
                }
                Int16 plan_number = (Int16)dr["plan_number"];
				if (!mp.NumberPhonogramsMap.ContainsKey(plan_number))
				{
					component.SendMessage(2, string.Format(Properties.Resources.Str_IncorrentSpotNumberFormat, mp.Name));
					continue;
				}
				phRef.Value = mp.NumberPhonogramsMap[plan_number];
                if (phRef.Value != null)
                {
                    phRef.Version = (int)dr["version"];
                    // hasAttr was computed before the filter, so attributes are attached for
                    // unversioned loads too whenever the map holds them.
                    if (hasAttr)
                    {
                        foreach (var attrItem in AttrsMap[phRef.Id])
                        {
                            phRef.AddParam(attrItem.ScheduleId, attrItem);
                        }
                    }
                    TryAddPhonogramToBlock(phRef, lists, blockType, date, position);
                }
            }
            // Elapsed time goes to debug output; Seconds is the seconds component of the TimeSpan,
            // not its total.
            Debug.WriteLine(String.Format("LoadMediaPlans, s:{0}", (DateTime.Now - crashTime).Seconds));
        }

        /// <summary>
        /// Removes from the block every saved spot (positive id) whose id is not among the rows in
        /// dt dated exactly at block.DateTime. Spots with non-positive ids and null entries are
        /// kept. Removals are collected first and applied after the scan over block.Phonograms.
        /// </summary>
        private void UpdateBlock(DataTable dt, GridBlock block)
        {
            List<int> spot_ids = new List<int>();
            DateTime date;
            foreach (DataRow dr in dt.Rows)
            {
                date = Convert.ToDateTime(dr["date"]);
                if (date == block.DateTime)
                {
                    spot_ids.Add((int)dr["id"]);
                }
            }

            List<ReferenceSet<Phonogram>.ReferenceItem> removeItems = new List<ReferenceSet<Phonogram>.ReferenceItem>();
            foreach (var item in block.Phonograms)
            {
                if (item != null && !spot_ids.Contains(item.Id) && item.Id > 0)
                {
                    removeItems.Add(item);
                }
            }

            foreach (var item in removeItems)
            {
                block.Phonograms.Remove(item);
            }

        }

        /// <summary>
        /// Single-day loader used by the indexer. Unlike the range loaders, it replaces AttrsMap on
        /// every call when attributes are enabled. It also matches spots to blocks with a
        /// forward-only scan instead of GetMediaplanBlock, so block ids stored on positions play no
        /// part in matching.
        /// </summary>
        private void LoadPhonograms(DateTime date, GridBlockList list)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("date_start", date);
            args.Add("date_end", date.AddDays(1));
            args.Add("network", network.Id);
            DataTable dt_phonograms =
                component.DataAccessor.Select(@"SELECT mp_positions.* FROM mp_positions JOIN mp_mediaplans ON mp_positions.mediaplans_id = mp_mediaplans.id
				WHERE mp_mediaplans.network_id = @network AND date >= @date_start AND date < @date_end ORDER BY 
				mp_positions.type, date, position, block_number", args);

            // Scan state: iter is the index into list where the next search resumes, pos counts
            // matching-type blocks within the current hour, and offset is that hour. All three
            // reset whenever the row type changes, which works because the query orders rows by
            // type first, then date and position.
            GridBlockType curType = GridBlockType.Undefined;
            int iter = 0;
            int pos = 0;
            int offset = 0;

            if (!SpotSimpleLoad)
                AttrsMap = component.DataAccessor.GetPositionsAttribute(
                    network.Id, date, date.AddDays(1));


            foreach (DataRow dr in dt_phonograms.Rows)
            {
                DateTime dt = Convert.ToDateTime(dr["date"]);
                TimeSpan time = dt.TimeOfDay;
                int position = Convert.ToInt32(dr["position"]);
                GridBlockType blockType = (GridBlockType)(Convert.ToInt32(dr["type"]));
                if (blockType != curType)
                {
                    iter = 0;
                    pos = 0;
                    offset = 0;
                    curType = blockType;
                }
                ReferenceSet<Phonogram>.ReferenceItem phRef = new ReferenceSet<Phonogram>.ReferenceItem();
                phRef.Id = (int)dr["id"];
                phRef.Number = (short)dr["block_number"];
                if (!dr.IsNull("grid_block_id"))
                {
                    phRef.BlockId = (int?)dr["grid_block_id"];
                }
                MediaPlan mp = component.DataAccessor.GetMediaPlan((int)dr["mediaplans_id"]);
                Int16 plan_number = (Int16)dr["plan_number"];
                // Unknown plan numbers are skipped here without any message.
                if (!mp.NumberPhonogramsMap.ContainsKey(plan_number))
                    continue;
                phRef.Value = mp.NumberPhonogramsMap[plan_number];
                // Items in column "plan_number" are meaningless, therefore null value can be got.
                if (phRef.Value != null)
                {
                    phRef.Version = (int)dr["version"];
                    int scheduleId = mp.Schedule.Id;
                    if (AttrsMap.ContainsKey(phRef.Id))
                    {
                        foreach (var attrItem in AttrsMap[phRef.Id])
                        {
                            phRef.AddParam(attrItem.ScheduleId, attrItem);
                        }
                    }

                    GridBlock addBlock = null;
                    // The scan resumes at iter and does not move past a matched block, so further
                    // rows for the same position land in the same block. Example: two rows at
                    // position 0 and then one at position 1 in the same hour. Both position-0 rows
                    // stop at the first block of the type with pos 0; the position-1 row finds pos
                    // 0 there, bumps it and moves on to the next block of that type.
                    for (; iter < list.Count; iter++)
                    {
                        GridBlock block = list[iter];
                        if (offset != block.DayOffset.Hours)
                        {
                            pos = 0;
                            offset = block.DayOffset.Hours;
                        }
                        if (block.Type == blockType)
                        {
                            // A same-type block beyond the row's hour ends the search without
                            // advancing iter, so the row becomes invalid and later rows still
                            // start from this block.
                            if (block.DayOffset.Hours > dt.TimeOfDay.Hours)
                            {
                                break;
                            }
                            if (block.DayOffset.Hours == dt.TimeOfDay.Hours)
                            {
                                if (pos == position)
                                {
                                    addBlock = block;
                                    break;
                                }
                                pos++;
                            }
                        }
                    }
                    if (addBlock != null)
                    {
                        addBlock.Phonograms.Add(phRef);
                    }
                    else
                    {
                        // Rows with no matching block go to InvalidPhonograms with their original
                        // time. Once iter has reached the end of the list, this includes every
                        // later row of the same type.
                        list.InvalidPhonograms.Add(new Pair<DateTime, ReferenceSet<Phonogram>.ReferenceItem>(dt, phRef));
                    }
                }
            }
        }

        /// <summary>
        /// Earliest position date of a mediaplan; the as DateTime? cast turns the DBNull that MIN
        /// gives for a plan without positions into null.
        /// </summary>
        public DateTime? GetFirstDate(int mediaPlanID)
        {
            DateTime? res = null;
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("mediaplans_id", mediaPlanID);
            DataTable dt = component.DataAccessor.Select(
                    "select min(date) as minDate from mp_positions where mediaplans_id = @mediaplans_id",
                    args);
            if (dt.Rows.Count > 0)
            {
                res = dt.Rows[0]["minDate"] as DateTime?;
            }

            return res;
        }

        /// <summary>
        /// Latest position date, with the same null result when the plan has no positions.
        /// </summary>
        public DateTime? GetLastDate(int mediaPlanID)
        {
            DateTime? res = null;
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("mediaplans_id", mediaPlanID);
            DataTable dt = component.DataAccessor.Select(
                    "select max(date) as maxDate from mp_positions where mediaplans_id = @mediaplans_id",
                    args);
            if (dt.Rows.Count > 0)
            {
                res = dt.Rows[0]["maxDate"] as DateTime?;
            }
            return res;
        }

        /// <summary>
        /// Возвращает спот рекламного блока.
        /// </summary>
        /// <param name="mediaPlanID">Идентификатор медиаплана, в котором присутствует спот.</param>
        /// <param name="planNumber">Номер спота в медиаплане медиапланирования.</param>
        private Phonogram GetPhonogram(int mediaPlanID, Int16 planNumber)
        {
            // Cache hits return a Clone of the stored phonogram.
            Phonogram res;
            Pair<int, Int16> key = new Pair<int, Int16>(mediaPlanID, planNumber);
            if (phonogramsCache.TryGetValue(key, out res))
            {
                return res.Clone();
            }

            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("mediaplan_id", mediaPlanID);
            args.Add("plan_number", planNumber);
            DataTable dt_phonograms =
                component.DataAccessor.Select(
                @"SELECT * FROM mp_phonograms WHERE mediaplan_id = @mediaplan_id and plan_number = @plan_number ORDER BY plan_number_pos", args);

            // The mediaplan is fetched once per cache lifetime and reused for the plan's other
            // plan numbers.
            MediaPlan mp;
            if (!mediaplansCache.TryGetValue(mediaPlanID, out mp))
            {
                mp = component.DataAccessor.GetMediaPlan(mediaPlanID);
                mediaplansCache[mediaPlanID] = mp;
            }
            // The loop does not stop at the first match, so the last phonogram with this
            // PlanNumber wins. Only a found phonogram is cached, so misses go to the database
            // again.
            foreach (var phonogram in mp.Phonograms)
            {
                if (phonogram.PlanNumber == planNumber)
                {
                    res = phonogram;
                }
            }

            if (res != null) phonogramsCache[key] = res;

            return res;
        }


        /// <summary>
        /// Возвращает список сегментов сетки на заданную дату.
        /// </summary>
        private IList<GridBlock> LoadGridBlocks(DateTime date)
        {
            // Returns an empty array when no grid or no grid day applies to the date.
            int grid = GetGrid(date);
            if (grid < 0) return new GridBlock[0];
            int day_id = GetGridDay(date, grid);
            if (day_id < 0) return new GridBlock[0];

            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("day_id", day_id);
            DataTable dt;
			// The query orders rows by hour_num and then b_time, which is the order
			// GetMediaplanBlock and the single-day loader scan in.
			if (!gridBlocksCache.TryGetValue(day_id, out dt))
			{
				dt = component.DataAccessor.Select(@"SELECT grid_blocks.id,
						  play_blocks.dur,
						  play_blocks.b_time,
						  play_blocks.type,
						  play_blocks.name AS blockName,
						  grid_blocks.clock_id,	
						  grid_clock_pos.hour_num,
						  grid_clock_pos.id AS posId,
						  grid_clocks.id AS clockId,
						  grid_clocks.name AS clockName,
				          play_blocks.runtime_ms AS runtime_ms
					 FROM play_blocks
                     JOIN grid_blocks ON play_blocks.id = grid_blocks.play_block_id
                     JOIN grid_clocks ON grid_blocks.clock_id = grid_clocks.id
                     JOIN grid_clock_pos ON grid_clocks.id = grid_clock_pos.clock_id
				     JOIN grid_days ON grid_clock_pos.day_id = grid_days.id 
					 WHERE grid_days.id = @day_id
					 ORDER BY grid_clock_pos.hour_num, play_blocks.b_time", args);
				gridBlocksCache[day_id] = dt;
			}
			
            List<GridBlock> gridBlocks = new List<GridBlock>();
            foreach (DataRow row in dt.Rows)
            {
                GridBlock block = RowToGridBlock(row);
                block.Date = date; // this helps to preserve date when block data spans to next day
                // Blocks whose DayOffset reaches a full day are reported with their clock name and
                // the date, and are left out of the day's list.
                if (block.DayOffset.Days >= 1)
                {
                    component.CallbackTable.SendMessage(2,
                            "Clock " + block.Clock.Name + " crosses day boundary at " + date.ToShortDateString());
                }
                else
                {
                    gridBlocks.Add(block);
                }
            }
            return gridBlocks;
        }


        /// <summary>
        /// Конвертирует строку DataBase в сегмент сетки.
        /// </summary>
        private GridBlock RowToGridBlock(DataRow row)
        {
            // Columns map directly: hour_num to Hour, dur to Duration, b_time to Offset and type
            // to Type; a null runtime_ms becomes 0.
            int id = (int)row["id"];
            GridBlock block = new GridBlock(id);
            block.Hour = (int)row["hour_num"];
            block.Duration = (int)row["dur"];
            block.Offset = (int)row["b_time"];
            block.Type = (GridBlockType)(int)row["type"];
            
            object runtime = row["runtime_ms"];
			if (runtime == DBNull.Value)
			{
				block.RunTime = 0;
			} 
			else
			{
				block.RunTime = (int) runtime;
			}

            int clockId = Convert.ToInt32(row["clockId"]);
            Clock clock;
            // The clock's name is overwritten from every row, so the latest row read sets it for
            // all blocks sharing that clock.
            if (!clocks.TryGetValue(clockId, out clock))
            {
                clock = new Clock(clockId);
                clocks[clockId] = clock;
            }
            clock.Name = Convert.ToString(row["clockName"]);
            block.Clock = clock;
            block.Name = Convert.ToString(row["blockName"]);

            return block;
        }

        /// <summary>
        /// Получает все идентификаторы и даты начала действия всех сеток вещания.
        /// </summary>
        private List<KeyValuePair<int, DateTime?>> GetAllGrids(int networkId)
        {
            // Rows come ordered by bdate ascending, the order that GetGrid's FindLast depends on;
            // a null bdate is kept as null.
            List<KeyValuePair<int, DateTime?>> result = new List<KeyValuePair<int, DateTime?>>();
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("network_id", networkId);
            DataTable gridsCollection =
                component.DataAccessor.Select(
                    "SELECT id, bdate FROM grids WHERE network_id = @network_id ORDER BY bdate ASC",
                    args);
            foreach (DataRow row in gridsCollection.Rows)
            {
                DateTime? bDate = row.IsNull("bdate") ? null : (DateTime?)Convert.ToDateTime(row["bdate"]);
                int id = Convert.ToInt32(row["id"]);
                result.Add(new KeyValuePair<int, DateTime?>(id, bDate));
            }
            return result;
        }

        /// <summary>
        /// Находит сетку вещания на переданную дату.
        /// </summary>
        /// <param name="date">Дата</param>
        private int GetGrid(DateTime date)
        {
            try
            {
                // FindLast on the ascending list gives the latest grid that started on or before
                // the date, and grids without a start date are never chosen. Example: with grids
                // starting on days D1 and D5, a date between them gets the D1 grid.
                KeyValuePair<int, DateTime?> result = GridIds.FindLast(item => item.Value.HasValue && (item.Value <= date));
                return result.Key;
            }
            catch (Exception)
            {
            }
            return (-1);
        }

        private List<GridDay> GetAllGridDays(int networkId)
        {
            // Loads every grid day of the network's grids in one query; nullable columns stay null
            // and a null week becomes WeekType.None.
            List<GridDay> result = new List<GridDay>();
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("network_id", networkId);
            DataTable gridDaysCollection =
                component.DataAccessor.Select(
                    "SELECT *" +
                    "FROM grid_days WHERE grid_id IN (SELECT id FROM grids WHERE network_id = @network_id)", args);
            foreach (DataRow row in gridDaysCollection.Rows)
            {
                GridDay day = new GridDay();
                day.Id = Convert.ToInt32(row["id"]);
                day.GridId = Convert.ToInt32(row["grid_id"]);
                day.WeekDay = row["week_day"] == DBNull.Value ? null : (int?)Convert.ToInt32(row["week_day"]);
                day.MonthNum = row["month_num"] == DBNull.Value ? null : (int?)Convert.ToInt32(row["month_num"]);
                day.MonthDay = row["month_day"] == DBNull.Value ? null : (int?)Convert.ToInt32(row["month_day"]);
                day.Week = (WeekType)(row["week"] != DBNull.Value ? Convert.ToInt32(row["week"]) : (int)WeekType.None);
                result.Add(day);
            }

            return result;
        }

        /// <summary>
        /// Находит день сетки вещания на переданную дату.
        /// </summary>
        /// <param name="date">Дата</param>
        /// <param name="gridID">Идентификатор сетки</param>
        private int GetGridDay(DateTime date, int gridID)
        {
            // Saturday and Sunday count as weekend, which makes 9 rather than 8 the fallback
            // week_day value.
            bool isWeekEnds = (date.DayOfWeek == DayOfWeek.Sunday || date.DayOfWeek == DayOfWeek.Saturday);

            int dayNum = DayNumber(date.DayOfWeek);
            int specDay = isWeekEnds ? 9 : 8;

            // Candidates belong to the grid and either match the month and day exactly, or have no
            // month day and a week_day equal to the date's day number, the weekday or weekend
            // value, or 0.
            List<GridDay> days = GridDays.FindAll(
                    gridDay =>
                        gridDay.GridId == gridID
                        && ((gridDay.MonthNum == date.Month && gridDay.MonthNum != null &&
                             gridDay.MonthDay == date.Day && gridDay.MonthDay != null)
                            || (gridDay.MonthDay == null && (gridDay.WeekDay == dayNum || gridDay.WeekDay == specDay || gridDay.WeekDay == 0))));


            // An exact month-and-day entry takes priority over every weekday entry.
            foreach (GridDay day in days)
            {
                if (day.MonthDay != null)
                {
                    return day.Id;
                }
            }

            // Otherwise weeks are tried in order: the week-of-month value, then Even or Odd by
            // week of year, then None. Within each week, the exact day number comes first, then 8
            // or 9, then 0. Example: a Tuesday in week 2 of its month with an odd year week tries
            // (2, 2), (2, 8), (2, 0), then (Odd, 2) and so on, and returns the first grid day
            // found.
            WeekData week = GetCurrentWeek(date);
            WeekType[] weeks = { week.WeekNum, week.IsEvenWeek ? WeekType.Even : WeekType.Odd, WeekType.None };

            int[] days_num = { DayNumber(date.DayOfWeek), isWeekEnds ? 9 : 8, 0 };

            foreach (WeekType week_num in weeks)
            {
                foreach (int day_num in days_num)
                {
                    foreach (GridDay day in days)
                    {
                        if (day.Week == week_num && day.WeekDay.HasValue && day.WeekDay.Value == day_num)
                        {
                            return day.Id;
                        }
                    }
                }
            }

            // No candidate matched; -1 makes LoadGridBlocks return an empty day.
            return (-1);
        }

        /// <summary>
        /// Возвращает номер дня недели (Вс = 7).
        /// </summary>
        /// <param name="day">День</param>
        private int DayNumber(DayOfWeek day)
        {
            // Maps Monday through Saturday to 1 through 6 via the enum value and Sunday to 7.
            if (day == DayOfWeek.Sunday)
            {
                return 7;
            }
            return (int)day;
        }

        /// <summary>
        /// Week number from the current culture's calendar, with weeks starting on Monday and week
        /// 1 being the first week with at least four days in the year.
        /// </summary>
        public int GetWeekOfYear(DateTime date)
        {
            CultureInfo ci = CultureInfo.CurrentCulture;
            return ci.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// Week of month with weeks starting on Monday, counting a partial first week as week 1.
        /// Example: a month starting on a Wednesday (DayNumber 3) puts day 10 in week (10 + 3 - 2)
        /// / 7 + 1 = 2. If the month starts on a Sunday, day 1 is in week 1 and Monday the 2nd is
        /// in week 2.
        /// </summary>
        private int GetWeekOfMonth(DateTime date)
        {
            DateTime first = new DateTime(date.Year, date.Month, 1);
            return (date.Day + DayNumber(first.DayOfWeek) - 2) / 7 + 1;
        }

        private WeekData GetCurrentWeek(DateTime date)
        {
            int week_of_year = GetWeekOfYear(date);
            int week_of_month = GetWeekOfMonth(date);

            // Parity comes from the week of year, so it can differ from the parity of the week of
            // month.
            bool even = ((week_of_year % 2) == 0);

            return new WeekData((WeekType)week_of_month, even);
        }

        /// <summary>
        /// Row-by-row save of one block for one mediaplan. Removed spots of that plan are deleted
        /// first. Then every spot in the block is renumbered from 1 in list order before its
        /// parameters are built, so block_number reflects the current order. Only spots of
        /// mediaplanId are written, each followed by its attributes, and AcceptChanges finally
        /// marks the block unchanged.
        /// </summary>
        public void SaveBlock(int mediaplanId, GridBlock block)
        {
			ClearCache(true);

			int number = 1;
			foreach (var item in block.Phonograms.RemovedItems)
			{
				// Удалять нужно только те позиции, которые относятся к данному медиаплану
				if (item.Value.MediaPlan.Id == mediaplanId)
				{
					component.DataAccessor.
						ExecuteDeleteQuery("mp_positions", "id = " + item.Id);
				}
			}
			foreach (var ph in block.Phonograms)
			{
				// Renumbering covers spots of other mediaplans too, but only in memory.
				ph.Number = number++;
				if (ph.Value.MediaPlan.Id == mediaplanId)
				{
					// Params to save positions
					Dictionary<string, object> prms = GetPositionParameters(block, ph);

					prms["plan_number"] = ph.Value.PlanNumber;
					// Here a negative id marks an unsaved spot, which is inserted and takes the
					// new id; SaveBlocks instead treats any id not above 0 as new.
					if (ph.Id < 0)
					{
						ph.Id = component.DataAccessor.ExecuteInsertQuery("mp_positions", prms);
                        component.DataAccessor.UpdatePositionAttribute(ph.Id, ph);
					}
					else
					{
						component.DataAccessor.ExecuteUpdateQuery("mp_positions", "id = " + ph.Id, prms);
                        component.DataAccessor.UpdatePositionAttribute(ph.Id, ph);
					}
				}
			}
			block.AcceptChanges();
        }

        /// <summary>
        /// Column values for one position attribute; the placement method is stored as its integer
        /// value.
        /// </summary>
        private Dictionary<string, object> GetPositionAttribute(PositionAttribute attr)
        {
            return new Dictionary<string, object>()
            {
                {"position_id", attr.PositionId},
                {"schedules_id", attr.ScheduleId},
                {"release_date", attr.ReleaseDate},
                {"placementMethod", Convert.ToInt32((TrailerPlacementMethod)attr.Placement)},
                {"released", attr.Released},
                {"is_bonus", attr.Bonus},
                {"id", attr.Id}
            };
        }

        // Данный метод заполняет массивы данными для обновления.
        // призван избежать хранимых процедур.
        private void BuildUpdatePositionAttributeQuery(
            ReferenceSet<Phonogram>.ReferenceItem phRef,
            BindList bindInsertList, BindList bindUpdateList, BindList bindDeleteList)
        {
            // One pass per schedule id attached to the spot. Tarif mediaplans keep only their own
            // schedule when they have one. Other mediaplans with a network keep only the schedules
            // listed for that network, unless the id is -1. Skipped ids are logged as warnings.
            foreach (int schedule in phRef.Parameters)
            {
                // Если медиаплан тарификации, то id расписания определяется
                // по расписанию выбранному в медиаплане
                // иначе расписание нужно принять из атрибута
                if (phRef.Value != null &&
                    phRef.Value.MediaPlan != null)
                {
                    if (phRef.Value.MediaPlan.PlanType == MediaPlanType.Tarif)
                    {
                        if (phRef.Value.MediaPlan.Schedule != null)
                        {
                            if (phRef.Value.MediaPlan.Schedule.Id != schedule)
                            {
                                DebugLog.DoDbgLog(
                                    "MEDIA_PLANNER", "MSG",
                    String.Format("Mediaplan {0} contains other schedule (scheduleId:{1}) data",
                                    phRef.Value.MediaPlan.Name, schedule),
                                    EVT_LOG_TYPE.LOGLVL_WARN);
                                continue;
                            }
                        }
                    } // медиаплан какой-либо от телекомпании, фильтруем данные по
                    // расписанию, принадлежащему данной телекомпании
                    else
                    {
						
                        if (schedule != -1 && phRef.Value.MediaPlan.Network != null
                            && phRef.Value.MediaPlan.ScheduleItems.ContainsKey(phRef.Value.MediaPlan.Network.Id))
                        {
                            List<Schedule> schedules = phRef.Value.MediaPlan.ScheduleItems[phRef.Value.MediaPlan.Network.Id];
                            if (!schedules.Exists((testSched) => testSched.Id == schedule))
                            {
                                DebugLog.DoDbgLog(
                                    "MEDIA_PLANNER", "MSG",
                    String.Format("Mediaplan {0} contains other schedule (scheduleId:{1}) data",
                                    phRef.Value.MediaPlan.Name, schedule),
                                    EVT_LOG_TYPE.LOGLVL_WARN);
                                continue;
                            }
                        }
                    }
                }

                // Each kept attribute goes to the update batch if it already has a database id (0
                // or more) and to the insert batch otherwise. It is also queued in the delete
                // batch keyed by position_id and schedules_id.
                PositionAttribute attr = phRef[schedule];
                attr.ScheduleId = schedule;
                attr.PositionId = phRef.Id;
                Dictionary<string, object> prms = GetPositionAttribute(attr);
                prms["version"] = phRef.Version;
                if (attr.Id >= 0)
                    bindUpdateList.AddItem(new BindItem(phRef, prms));
                else
                    bindInsertList.AddItem(new BindItem(phRef, prms));

                Dictionary<string, object> prmsDelete = new Dictionary<string, object>();
                prmsDelete["position_id"] = phRef.Id;
                prmsDelete["schedules_id"] = schedule;
                bindDeleteList.AddItem(new BindItem(phRef, prmsDelete));
            }
        }

        /// <summary>
        /// Bulk save of several blocks for one mediaplan. Spots are split into insert, update and
        /// delete batches, each sent as one XML document through BindArrayUpdate. New ids from the
        /// insert are matched back to spots by hash and patched into every block that holds the old
        /// temporary id. If update_replacement_pos is true, schedule attributes are then saved the
        /// same way. An exception during id matching ends the method early with a message.
        /// </summary>
        public void SaveBlocks(int mediaplanId, Set<GridBlock> blocks, bool update_replacement_pos = true)
        {
            // An empty set returns before any cache clear or database call.
            if (blocks.Count == 0) return;
            // The insert batch is keyed by date, block_number, plan_number, version, type,
            // position and grid_block_id, in that order. The code that reads inserted rows back
            // builds its hash string in the same order, so both must change together. The update
            // and delete batches hash all of their values.
            ClearCache(true);

            // Ид. Типов привязанных к атрибутам спота, позиции и расписанию. Для обновления спота
            string[] availableHash_Position_Schedule_Version_IdsParams =
            new string[]
                {
                    "position_id",
                    "schedules_id",
                    "version"
                };
            // Ид. Типов привязанных к позиции спота. Для обновления спота
            string[] availableHash_Position_Version_IdsParams =
            new string[]
                {
                    "date",
                    "block_number",
                    "plan_number",
                    "version",
                    "type",
                    "position",
                    "grid_block_id"
                };
            // Структура для вставки спотов
            BindList insertedList = new BindList(availableHash_Position_Version_IdsParams);
            // Структура для обновлений спотов
            BindList updatedList = new BindList();
            // Структура для удаления спотов
            BindList deletedList = new BindList();

            foreach (var block in blocks)
            {
                // При сохранении позиции необходимо удалять из базы данные, которые
                // от нее принадлежат, поэтому заполняем структуры для удаления
                foreach (var item in block.Phonograms.RemovedItems)
                {
                    // Необходимо удалить те позиции, которые принадлежат текущему
                    // медиаплану
                    if (item.Value.MediaPlan.Id == mediaplanId)
                    {
                        Dictionary<string, object> prms = new Dictionary<string, object>();
                        prms["id"] = item.Id;
                        deletedList.AddItem(new BindItem(item, prms));
                    }
                }
                // Реализация jbuld - bulk query
                int number = 1;
                foreach (var ph in block.Phonograms)
                {
                    ph.Number = number++;
                    if (ph.Value.MediaPlan.Id == mediaplanId)
                    {
                        Dictionary<string, object> prms = GetPositionParameters(block, ph);
                        // Only positive ids count as saved here; 0 or below goes to the insert
                        // batch.
                        if (ph.Id > 0)
                        {
                            prms["id"] = ph.Id;
                            updatedList.AddItem(new BindItem(ph, prms));
                        }
                        else
                        {
                            insertedList.AddItem(new BindItem(ph, prms));
                        }
                    }
                }
            }
            // Добавление спотов и добавление идентификаторов вставленным спотам
            DataTable insertedPositions = component.DataAccessor.BindArrayUpdate(
                MediaPlanDBAccessor.GetMpPositionsInsertQuery(), insertedList.GetFormatXmlData().ToString());
            // Обновление спотов
            component.DataAccessor.BindArrayUpdate(
                MediaPlanDBAccessor.GetMpPositionsUpdateQuery(), updatedList.GetFormatXmlData().ToString());
            // Удаление спотов
            component.DataAccessor.BindArrayUpdate(
                MediaPlanDBAccessor.GetMpPositionsDeleteQuery(), deletedList.GetFormatXmlData().ToString());
            // The insert returns the inserted rows with their ids, and each row's values are
            // joined with '|' in insert key order and hashed. Example: block 2, plan 5, version 1,
            // type 0, position 1 and grid block 40 give the date string followed by
            // |2|5|1|0|1|40|. Both sides format the date with DateTime.ToString in the current
            // culture, so a match needs the database to return the same values that were sent.
            try
            {
                for (int it = 0; it < insertedPositions.Rows.Count; it++)
                {
                    DataRow dr = insertedPositions.Rows[it];
                    int id = Convert.ToInt32(dr["id"]);
                    DateTime date = Convert.ToDateTime(dr["date"]);
                    Int16 blockNumber = Convert.ToInt16(dr["block_number"]);
                    Int16 planNumber = Convert.ToInt16(dr["plan_number"]);
                    int version = Convert.ToInt32(dr["version"]);
                    int type = Convert.ToInt32(dr["type"]);
                    int position = Convert.ToInt32(dr["position"]);
                    int gridBlockId = Convert.ToInt32(dr["grid_block_id"]);
                        
                    string hashString = date.ToString() + "|" + blockNumber.ToString() + "|" + planNumber.ToString() + "|" + version.ToString() + "|" + type.ToString() + "|" + position.ToString() + "|" + gridBlockId.ToString() + "|";

                    // A row whose hash finds no spot is reported and skipped, and its spot keeps
                    // the temporary id.
                    BindItem item = insertedList.FindItem(hashString.GetHashCode());
                    if (item == null)
                    {
                        component.SendMessage(2,
                            String.Format("Spot with id {0} can not be found", id));
                        continue;
                    }
                    // save old spot id to restore pair <ReferenceItem old_spot_id,GridBlockItem>
                    int oldItemId = item.spotItem.Id;

                    // Ид вставленного спота пришел из BindArrayUpdate и возвращается с хешем. 
                    // Таким образом, по хешу мы можем получить id соответствующего сегмента для добавления ему спота в списконе.
                    item.spotItem.Id = id;
					// Every block that still contains the old id is told through Update to take
					// the spot under its new id; blocks without it are skipped, and a failed
					// update is reported.
					blocks.ForEach(gridBlock =>
						{
							// if block hasn't spot with oldItemId skip update, otherwise update it with right old id.
							if (!gridBlock.Phonograms.Contains(oldItemId)) return; 
							if (!gridBlock.Phonograms.Update(oldItemId, item.spotItem))
							{
								component.SendMessage(2,
								String.Format("Can`t update spot with id {0} ", id));
							}
						});
                }
            }
            catch (Exception ex)
            {
                component.SendMessage(2, ex.Message);
                // Returning here skips the attribute save and AcceptChanges, so the blocks stay
                // marked as changed.
                return;
            }

            // Обновление позиций в расписании
            if (update_replacement_pos)
            {
                // Attribute inserts are keyed by position_id, schedules_id and version so returned
                // rows can be matched back; updates and deletes hash every value.
                BindList positionReplace_insertList = new BindList(availableHash_Position_Schedule_Version_IdsParams);
                BindList positionReplace_updateList = new BindList();
                BindList positionReplace_deleteList = new BindList();
                foreach (var block in blocks)
                {
                    int number = 1;
                    foreach (var ph in block.Phonograms)
                    {
                        ph.Number = number++;
                        if (ph.Value.MediaPlan.Id == mediaplanId)
                        {
                            Dictionary<string, object> prms = GetPositionParameters(block, ph);
                            // A spot still without a positive id after the insert step is reported
                            // and gets no attributes.
                            if (ph.Id > 0)
                            {
                                prms["id"] = ph.Id;
                                BuildUpdatePositionAttributeQuery(ph, positionReplace_insertList,
                                                                    positionReplace_updateList, positionReplace_deleteList);

                            }
                            else
                            {
                                component.SendMessage(2,
                                    String.Format("Spot '{0}' in block '{1}' was not modified", ph.Value.Text, block.DateTime.ToString()));
                            }
                        }
                    }
                }
                // update mp_replacement_pos values
                DataTable result = component.DataAccessor.BindArrayUpdate(
                    MediaPlanDBAccessor.GetMpPositionsReplacementInsertQuery(), positionReplace_insertList.GetFormatXmlData().ToString());
                component.DataAccessor.BindArrayUpdate(
                    MediaPlanDBAccessor.GetMpPositionsReplacementUpdateQuery(), positionReplace_updateList.GetFormatXmlData().ToString());
                component.DataAccessor.BindArrayUpdate(
                    MediaPlanDBAccessor.GetMpPositionsReplacementDeleteQuery(), positionReplace_deleteList.GetFormatXmlData().ToString());

                // Returned attribute rows are hashed as position_id|schedules_id|version|, and the
                // matching spot's attribute for that schedule receives the new id. Example:
                // position 15, schedule 3 and version 1 hash 15|3|1|. Errors here are reported but
                // do not prevent AcceptChanges.
                try
                {
                    for (int it = 0; it < result.Rows.Count; it++)
                    {
                        DataRow dr = result.Rows[it];
                        int id = Convert.ToInt32(dr["id"]);
                        int positionId = Convert.ToInt32(dr["position_id"]);
                        int scheduleId = Convert.ToInt32(dr["schedules_id"]);
                        int version = Convert.ToInt32(dr["version"]);
                        string hashString = positionId.ToString() + "|" + scheduleId.ToString() + "|" + version.ToString() + "|";

                        BindItem item = positionReplace_insertList.FindItem(hashString.GetHashCode());
                        if (item == null)
                        {
                            component.SendMessage(2,
                                String.Format("Spot with id {0} and position id {1} can not be found", id, positionId));
                            continue;
                        }
                        PositionAttribute attr = item.spotItem[scheduleId];
                        attr.Id = Convert.ToInt32(dr["id"]);
                    }
                }
                catch (Exception ex)
                {
                    component.SendMessage(2, ex.Message);
                }
            }
            foreach (var block in blocks)
            {
                block.AcceptChanges();
            }
        }

        /// <summary>
        /// Row-by-row save of one block with no mediaplan filter: every removed spot is deleted and
        /// every spot is inserted or updated. After an insert the block is asked to re-key the spot
        /// from its temporary id to the new one.
        /// </summary>
        public void SaveBlock(GridBlock block)
        {
			ClearCache(true);

			int number = 1;
			foreach (var item in block.Phonograms.RemovedItems)
			{
				component.DataAccessor.
					ExecuteDeleteQuery("mp_positions", "id = " + item.Id);
			}
			foreach (var ph in block.Phonograms)
			{
				ph.Number = number++;
				// Params to save positions
				Dictionary<string, object> prms = GetPositionParameters(block, ph);

				prms["plan_number"] = ph.Value.PlanNumber;
				if (ph.Id < 0)
				{
                    // The temporary id is kept because the insert overwrites ph.Id while the block
                    // may still list the spot under the old id.
                    int tempId = ph.Id;
                    ph.Id = component.DataAccessor.ExecuteInsertQuery("mp_positions", prms);
                    component.DataAccessor.UpdatePositionAttribute(ph.Id, ph);
                    if (block.Phonograms.Contains(tempId) && !block.Phonograms.Update(tempId, ph))
                    {
                        component.SendMessage(2,
                        String.Format("Can`t update spot with id {0} ", ph.Id));
                    }
				}
				else
				{
					component.DataAccessor.ExecuteUpdateQuery("mp_positions", "id = " + ph.Id, prms);
                    component.DataAccessor.UpdatePositionAttribute(ph.Id, ph);
				}
			}
			block.AcceptChanges();
        }

        /// <summary>
        /// Clears all caches and discards the block's pending changes through RejectChanges.
        /// </summary>
        public void RestoreBlock(GridBlock block)
        {
            ClearCache(true);

            block.RejectChanges();
        }

        // Создается структура параметров, описывающая позицию рекламного блока.
        private Dictionary<string, object> GetPositionParameters(GridBlock block,
            ReferenceSet<Phonogram>.ReferenceItem phRef)
        {
            // Column values for one mp_positions row. The date is truncated to the block's hour,
            // position counts earlier same-type blocks in that hour, and placement, release and
            // bonus fields get fixed defaults.
            Dictionary<string, object> prms = new Dictionary<string, object>();

            prms["mediaplans_id"] = phRef.Value.MediaPlan.Id;
            prms["users_id"] = phRef.Value.MediaPlan.UserCreator.Id;
            DateTime dt = block.DateTime;
            prms["date"] = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0);
            prms["block_number"] = phRef.Number;
            prms["plan_number"] = phRef.Value.PlanNumber;
            // first == true, if spot was proved in schedule, placed in spot mediaplan
            prms["first"] = false;
            prms["release_date"] = null;
            prms["version"] = phRef.Version;
            prms["type"] = (int)block.Type;

            // The indexer returns the block's day list, either calling AddRef on it or loading it,
            // and the using statement disposes it after the count. A block not found in that list
            // yields position 0.
            using (var list = this[block.Date])
            {
                int listIndex = list.IndexOf(block) - 1;
                int poscount = 0;
                // Walks backwards from the block while the hour stays the same, counting blocks of
                // the same type. Example: for blocks of types X, Y, X in one hour, the walk from
                // the second X sees Y (not counted) and X (counted), so position is 1.
                for (; listIndex >= 0; listIndex--)
                {
                    GridBlock testBlock = list[listIndex];
                    if (testBlock.DateTime.Hour != dt.Hour)
                    {
                        break;
                    }
                    else
                    {
                        if (testBlock.Type == block.Type)
                            poscount++;
                    }
                }
                prms["position"] = poscount;
            }
            prms["placementMethod"] = 0;
            prms["released"] = null;
            prms["is_bonus"] = false;
            // BlockId need to relate with block 
            if (!phRef.BlockId.HasValue)
            {
                // A spot without a block id takes this block's id, so saves always write a
                // grid_block_id, and the spot keeps that id afterwards.
                phRef.BlockId = block.Id;
            }
            prms["grid_block_id"] = phRef.BlockId.Value;
            return prms;
        }

        /// <summary>
        /// Removes the mediaplan's spots from every loaded day in its date range whose RefCount is
        /// above zero, using Eliminate rather than Remove. Spots are collected in a separate list
        /// first and removed afterwards so the set is not changed while it is enumerated. Days not
        /// loaded, or with a count of zero, are left untouched.
        /// </summary>
        public void EliminateMediaPlanPhonograms(MediaPlan mp)
        {
            GridBlockList list;
            foreach (DateTime date in Utils.EachDay(mp.BeginDate, mp.EndDate))
            {
                if (blocks.TryGetValue(date, out list))
                {
                    if (list.RefCount > 0)
                    {
                        foreach (GridBlock block in list)
                        {
                            LinkedList<ReferenceSet<Phonogram>.ReferenceItem> remove = new LinkedList<ReferenceSet<Phonogram>.ReferenceItem>();
                            foreach (var item in block.Phonograms)
                            {
                                if (item.Value.MediaPlan.Id == mp.Id)
                                {
                                    remove.AddLast(item);
                                }
                            }
                            foreach (var item in remove)
                            {
                                block.Phonograms.Eliminate(item);
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion /Methods

        #endregion /Public
    }
}
