/*
 * Keeps an ordered list of ReferenceItem wrappers around values of T, a list of wrappers taken out
 * of it (removedItems), and idMapping from each wrapper's Id to its current index in items. Every
 * method that shifts positions rewrites idMapping through ReindexFrom, and Contains, Remove,
 * GetById and IndexOfId read positions only from that map. Schedule ids registered with
 * AddParameter are attached, with their default PositionAttribute, to each wrapper as it is
 * inserted, and ReferenceItem.Check accepts a schedule only when it fits the media plan of a
 * Phonogram value. Wrappers created without an id take negative ids from a static counter.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Wintellect.PowerCollections;

namespace MediaPlanner.ObjectModel
{
    public class ReferenceSet<T> : IList<ReferenceSet<T>.ReferenceItem>
    {
        #region Inner classes

        #region ReferenceItem

        /// <summary>
        /// Carries a value with its Id, optional BlockId, ordering Number and per-schedule
        /// PositionAttribute values. Equality uses the Id only when it is positive, and ordering
        /// uses Number.
        /// </summary>
        public class ReferenceItem : IComparable<ReferenceItem>
        {
            public int Id;
            public int? BlockId;
            public int Number;
            public int Version;
            public int PhId;

            public T Value;

            /// <summary>
            /// Keyed by schedule id.
            /// </summary>
            private Dictionary<int, PositionAttribute> parameters;

            public ReferenceItem()
            {
                parameters = new Dictionary<int, PositionAttribute>();
            }

            public ReferenceItem(T item, int id, int? block_id, int number)
            {
                parameters = new Dictionary<int, PositionAttribute>();

                this.Value = item;
                this.Id = id;
                this.BlockId = block_id;
                this.Number = number;
            }

            /// <summary>
            /// Takes the next id from the counter shared with the outer set; starting from 0,
            /// successive calls give -1, -2 and so on.
            /// </summary>
            public ReferenceItem(T item, int? block_id, int number)
            {
                parameters = new Dictionary<int, PositionAttribute>();

                this.Value = item;
                this.Id = --newObjID;
                this.BlockId = block_id;
                this.Number = number;
            }

            public IEnumerable<int> Parameters
            {
                get { return parameters.Keys; }
            }

            /// <summary>
            /// Returns the attribute stored for the schedule, or null when there is none. The
            /// result of Check is discarded, so a failed check only writes its log entry and does
            /// not change what is returned.
            /// </summary>
            public PositionAttribute this[int schedule]
            {
                get
                {
                    PositionAttribute pos;
                    parameters.TryGetValue(schedule, out pos);
                    Check(schedule);
                    return pos;
                }
            }

            /// <summary>
            /// Returns true only when the attribute was stored. A schedule that is already present
            /// is logged and left with its old attribute, and a schedule that Check refuses is
            /// skipped.
            /// </summary>
            public bool AddParam(int schedule, PositionAttribute attr)
            {
                if (ContainsParam(schedule))
                {
                    Solrovan.Sys.DebugLog.DoDbgLog("MEDIA_PLANNER", "MSG",
                                                   $"Schedule {schedule} alredy exists",
                                                   Solrovan.Sys.EVT_LOG_TYPE.EVT_LOG_ERROR);
                    return false;
                }

                if (!Check(schedule))
                    return false;

                parameters.Add(schedule, attr);
                return true;
            }

            /// <summary>
            /// Does nothing when the schedule is absent.
            /// </summary>
            public void RemoveParam(int schedule)
            {
                if (!ContainsParam(schedule))
                    return;

                parameters.Remove(schedule);
            }

            public bool ContainsParam(int schedule)
            {
                return parameters.ContainsKey(schedule);
            }

            #region Aux Methods

            /// <summary>
            /// Static accessors usable as delegates; Items and RemovedValues use GetItem to project
            /// wrappers to their values.
            /// </summary>
            public static int GetId(ReferenceItem item)
            {
                return item.Id;
            }

            public static int GetNumber(ReferenceItem item)
            {
                return item.Number;
            }

            public static T GetItem(ReferenceItem item)
            {
                return item.Value;
            }

            #endregion

            #region IComparable<ReferenceItem> Members

            public int CompareTo(ReferenceItem other)
            {
                return Number.CompareTo(other.Number);
            }

            #endregion

            #region Methods

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(this, obj)) return true;

                // Wrappers are equal when they are the same object or when both carry the same
                // positive Id. For example, two wrappers with Id 5 are equal, while two wrappers
                // with Id -3 are equal only when they are the same instance.
                if (Id > 0 && ((ReferenceItem)obj).Id > 0 && Id == ((ReferenceItem)obj).Id)
                    return true;

                return false;
            }

            public override int GetHashCode()
            {
                // Equal wrappers share their positive Id, so they also share this hash.
                return Id;
            }

            /// <summary>
            /// Returns false for any value that is not a Phonogram, so AddParam never stores
            /// parameters for other element types. For a Networks plan, the schedule must match the
            /// plan's Schedule id when one is set. For other plans, a schedule other than -1 must
            /// appear in the plan's schedule list for its network. A schedule of -1, a plan with no
            /// network, or a network with no list entry passes.
            /// </summary>
            private bool Check(int schedule)
            {
                var phonogram = Value as Phonogram;
                if (phonogram == null)
                    return false;

                if (phonogram.MediaPlan.PlanType == MediaPlanType.Networks)
                {
                    if (phonogram.MediaPlan.Schedule != null && phonogram.MediaPlan.Schedule.Id != schedule)
                    {
                        Solrovan.Sys.DebugLog.DoDbgLog("MEDIA_PLANNER", "MSG",
                                                       $"Mediaplan {phonogram.MediaPlan.Name} contains other schedule (scheduleId:{schedule}) data",
                                                       Solrovan.Sys.EVT_LOG_TYPE.EVT_LOG_ERROR);
                        return false;
                    }
                }
                else
                {
                    if (schedule != -1 && phonogram.MediaPlan.Network != null)
                        if (phonogram.MediaPlan.ScheduleItems.ContainsKey(phonogram.MediaPlan.Network.Id))
                        {
                            var list =
                                phonogram.MediaPlan.ScheduleItems[phonogram.MediaPlan.Network.Id];
                            if (!list.Exists(testSched => testSched.Id == schedule))
                            {
                                Solrovan.Sys.DebugLog.DoDbgLog("MEDIA_PLANNER", "MSG",
                                                               $"Mediaplan {phonogram.MediaPlan.Name} contains other schedule (scheduleId:{schedule}) data",
                                                               Solrovan.Sys.EVT_LOG_TYPE.EVT_LOG_ERROR);
                                return false;
                            }
                        }
                }
                return true;
            }

            #endregion
        }

        #endregion

        #endregion

        #region Items

        /// <summary>
        /// Values of the current wrappers in list order.
        /// </summary>
        public IEnumerable<T> Items
        {
            get { return Algorithms.Convert(items, ReferenceItem.GetItem); }
        }

        public IEnumerable<T> RemovedValues
        {
            get { return Algorithms.Convert(removedItems, ReferenceItem.GetItem); }
        }

        public IEnumerable<ReferenceItem> RemovedItems
        {
            get { return removedItems; }
        }
        public int RemovedItemsCount
        {
            get { return removedItems.Count; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The order of items is the order of the set; idMapping must always give each wrapper's
        /// index in this list.
        /// </summary>
        private readonly List<ReferenceItem> items;
        private readonly List<ReferenceItem> removedItems;
        /// <summary>
        /// Schedule ids attached to each wrapper on insertion, with the default attribute for each
        /// in parametersDefaultValues.
        /// </summary>
        private List<int> parameters;
        private Dictionary<int, PositionAttribute> parametersDefaultValues;

        /// <summary>
        /// Maps an item Id to its index in items; after every mutation it must match the list
        /// positions exactly.
        /// </summary>
        private readonly Dictionary<int, int> idMapping = new Dictionary<int, int>();

        /// <summary>
        /// Static inside the generic class, so one counter is shared by all sets with the same T.
        /// Both the ReferenceItem constructor and Insert decrement it to mint negative ids.
        /// </summary>
        private static int newObjID;

        #endregion

        #region Methods

        public ReferenceSet()
        {
            items = new List<ReferenceItem>();
            removedItems = new List<ReferenceItem>();
            parameters = new List<int>();
            parametersDefaultValues = new Dictionary<int, PositionAttribute>();
        }

        public void ClearRemovedItems()
        {
            removedItems.Clear();
        }

        /// <summary>
        /// Only wrappers inserted afterwards receive the new parameter; wrappers already in the set
        /// are not updated. Registering the same schedule twice lists it twice, and the second
        /// AddParam on insertion is then refused with a log entry.
        /// </summary>
        public void AddParameter(int schedule)
        {
            parameters.Add(schedule);
            // default parameter value
            parametersDefaultValues[schedule] = new PositionAttribute();
        }

        public void AddParameter(int schedule, PositionAttribute value)
        {
            parameters.Add(schedule);
            parametersDefaultValues[schedule] = value;
        }

        public ReferenceItem FindReference(Predicate<ReferenceItem> p)
        {
            return items.Find(p);
        }

        public List<ReferenceItem> FindAll(Predicate<ReferenceItem> p)
        {
            return items.FindAll(p);
        }

        #endregion

        #region Collection Implementation

        public void Add(ReferenceItem item)
        {
            Insert(Count, item);
        }

        /// <summary>
        /// The wrappers move to removedItems rather than being dropped, so Insert with the same
        /// value can later reuse them.
        /// </summary>
        public void Clear()
        {
            removedItems.AddRange(items);
            items.Clear();
            idMapping.Clear();
        }

        public bool Contains(ReferenceItem item)
        {
            // Looks up by Id through the map, so a different wrapper object with the same Id also
            // counts as contained.
            return Contains(item.Id);
        }

        public bool Contains(int itemId)
        {
            return idMapping.ContainsKey(itemId);
        }

        public void CopyTo(ReferenceItem[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(ReferenceItem item)
        {
            var index = IndexOfId(item.Id);
            if (index >= 0)
            {

                RemoveAt(index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike Remove, the wrapper is not recorded in removedItems.
        /// </summary>
        public bool Eliminate(ReferenceItem item)
        {
            var index = IndexOfId(item.Id);
            if (index >= 0)
            {
                idMapping.Remove(item.Id);
                items.RemoveAt(index);
                ReindexFrom(index);
                return true;
            }
            return false;
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<ReferenceItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Returns one more than the largest Number among current items, ignoring removed ones; for
        /// example, numbers 1, 4 and 2 give 5, and an empty set gives 1.
        /// </summary>
        public int GetNewNumber()
        {
            var max = 0;
            foreach (var item in items)
                max = Math.Max(item.Number, max);

            max++;

            return max;
        }

        /// <summary>
        /// Rewrites Number as 1..n in list order.
        /// </summary>
        private void ReNumbered()
        {
            int newNum = 1;
            foreach (var item in items)
                item.Number = newNum++;
        }

        /// <summary>
        /// Matches by the value's Equals and returns the first match, or null.
        /// </summary>
        private static ReferenceItem Find(IEnumerable<ReferenceItem> seq, T item)
        {
            foreach (var elem in seq)
                if (elem.Value.Equals(item))
                    return elem;
            return null;
        }

        #region Other

        public int IndexOf(ReferenceItem item)
        {
            return items.IndexOf(item);
        }

        public void Add(int? block_id, T item)
        {
            Insert(Count, block_id, item);
        }

        public void Insert(int index, int? block_id, T item)
        {
            // When a removed wrapper for the same value exists, it is reused with its old Id,
            // Number, BlockId and parameters, and the block_id argument is not applied. Otherwise
            // a new wrapper gets the next negative id and the next Number.
            var referencedItem = Find(removedItems, item);
            var referenceItem = referencedItem ?? new ReferenceItem(item, --newObjID, block_id, GetNewNumber());

            Insert(index, referenceItem);
        }

        /// <summary>
        /// Replaces the item at the position; the old item goes to removedItems and idMapping is
        /// re-keyed to the new id.
        /// </summary>
        public void Change(int index, int? block_id, T item)
        {
            // Unlike Insert and the indexer, the new wrapper is not given the registered
            // parameters.
            var referenceItem = new ReferenceItem(item, --newObjID, block_id, GetNewNumber());
            removedItems.Add(items[index]);
            idMapping.Remove(items[index].Id);
            items[index] = referenceItem;
            idMapping[referenceItem.Id] = index;
        }

        public void Insert(int index, ReferenceItem item)
        {
            // Contains uses ReferenceItem.Equals, so an entry that is the same object or has the
            // same positive Id counts as present. In that case the entry found is replaced in
            // place by the given object, and its Id and index stay valid in the map.
            if (items.Contains(item) == false)
            {
                items.Insert(index, item);

                // Rewrites map entries for the inserted wrapper and every wrapper after it, whose
                // indices have each grown by one.
                ReindexFrom(index);

                // A reused wrapper that already holds a schedule keeps its old attribute, because
                // AddParam refuses duplicates.
                foreach (var p in parameters)
                    item.AddParam(p, parametersDefaultValues[p]);


                // Takes the wrapper out of removedItems in case it was reused from there.
                removedItems.Remove(item);

            }
            else
            {
                var i = IndexOf(item);
                if (i < 0 || i >= items.Count)
                    return;

                items[i] = item;
            }
        }

        public void Swap(int index, ReferenceItem item)
        {
            // The target index counts positions after the removal. For example, with four items,
            // moving the first one to index 3 leaves three items, so 3 is not below Count and the
            // item is appended at the end.
            items.Remove(item);
            if (index < items.Count)
                items.Insert(index, item);
            else
                items.Add(item);

            ReindexFrom(0);
            // Numbers are rewritten so that Number follows the new order.
            ReNumbered();
        }

        /// <summary>
        /// Only the map changes: the wrapper at the old id's position is not replaced, and
        /// afterwards item.Id points at that position. Dictionary.Add throws when item.Id is
        /// already a key for another position.
        /// </summary>
        public bool Update(int itemId, ReferenceItem item)
        {
            var index = IndexOfId(itemId);

            if (index == -1)
                return false;

            if (!idMapping.Remove(itemId))
                return false;

            idMapping.Add(item.Id, index);
            return true;
        }

        public bool IsRemoved(ReferenceItem item)
        {
            return removedItems.Contains(item);
        }

        /// <summary>
        /// The wrapper is recorded in removedItems, and the indices of the wrappers after it each
        /// drop by one.
        /// </summary>
        public void RemoveAt(int index)
        {
            removedItems.Add(items[index]);
            idMapping.Remove(items[index].Id);
            items.RemoveAt(index);

            ReindexFrom(index);
        }

        /// <summary>
        /// For example, after removing index 1 from four items, this rewrites the entries of the
        /// two wrappers now at indices 1 and 2.
        /// </summary>
        private void ReindexFrom(int index)
        {
            for (int i = index; i < items.Count; i++)
                idMapping[items[i].Id] = i;
        }

        public ReferenceItem this[int index]
        {
            get { return items[index]; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                // Assigning an equal wrapper, meaning the same object or the same positive Id,
                // changes nothing. Otherwise the old wrapper is recorded as removed, and the new
                // one gets the registered parameters and leaves removedItems.
                if (!this[index].Equals(value))
                {
                    removedItems.Add(items[index]);

                    foreach (var p in parameters)
                        value.AddParam(p, parametersDefaultValues[p]);

                    removedItems.Remove(value);

                    idMapping.Remove(items[index].Id);
                    items[index] = value;
                    idMapping[value.Id] = index;
                }
            }
        }

        /// <summary>
        /// The listed left items come first in their given order, the right items come last, and
        /// the rest keep their relative order in between. Numbers are not rewritten.
        /// </summary>
        public void ManualSort(List<ReferenceItem> leftItems, List<ReferenceItem> rightItems)
        {
            // remove sorted items from list
            items.RemoveAll(item => leftItems.Contains(item) || rightItems.Contains(item));

            // insert at the begin
            items.InsertRange(0, leftItems);

            // insert at the end
            items.AddRange(rightItems);

            // reindex
            ReindexFrom(0);
        }

        public void Sort(Comparison<ReferenceItem> comparison)
        {
            items.Sort(comparison);
            // Sorting changes positions, so the whole map is rebuilt; Numbers are left unchanged.
            ReindexFrom(0);
        }

        public void Sort(IComparer<ReferenceItem> comparer)
        {
            items.Sort(comparer);
            ReindexFrom(0);
        }

        public ReferenceItem GetById(int id)
        {
            int idx;
            return idMapping.TryGetValue(id, out idx) ? items[idx] : null;
        }

        public int IndexOfId(int id)
        {
            int idx;
            return idMapping.TryGetValue(id, out idx) ? idx : -1;
        }

        /// <summary>
        /// A linear scan in list order that returns the first matching index, or -1.
        /// </summary>
        public int IndexOf(Predicate<ReferenceItem> predicate)
        {
            for (var i = 0; i < Count; i++)
                if (predicate(this[i]))
                    return i;

            return -1;
        }
        #endregion
    }
}
