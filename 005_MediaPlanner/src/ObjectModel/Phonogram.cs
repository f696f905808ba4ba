/*
 * Models one spot in a media plan: its plan number, covenantee, release date, nested text and
 * external items, attribute values, and the replacement spots that local schedules use in place of
 * it. For a MultiLocal plan whose spot is not federal, the displayed properties (Text, Duration,
 * DDB_ID, Attributes, AvailableLocalSpot) look through SubstSpots for the entry whose ScheduleId
 * equals the plan's current Schedule.Id and read that entry's Spot instead of this one.
 * PhonogramItemComparer orders spots by PlanNumber. AttributeMap is a view over two dictionaries
 * keyed by attribute Id; SetAttributes fills them and DeepClone copies them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MediaPlanner.ObjectModel
{
    /// <summary>
    /// Comparer для Phonogram
    /// </summary>
    public class PhonogramItemComparer : IComparer<Phonogram>
    {
        /// <summary>
        /// Тип сортировки
        /// </summary>
        public enum SortType
        {
            /// <summary>
            /// This is the only sort type; Compare returns 0 for any other value, which leaves such
            /// items unordered.
            /// </summary>
            byPlanNumber,
        }
        /// <summary>
        /// Set only by the constructors and read by Compare on every call.
        /// </summary>
        SortType CurrentSortType;

        /// <summary>
        /// Конструктор без параметров для сортировки
        /// по умолчанию
        /// </summary>
        public PhonogramItemComparer()
        {
            CurrentSortType = SortType.byPlanNumber;
        }

        /// <summary>
        /// Конструктор с указанием типа сортировки
        /// </summary>
        public PhonogramItemComparer(SortType sortType)
        {
            CurrentSortType = sortType;
        }

        /// <summary>
        /// Compare
        /// </summary>
        /// <param name="object1"></param>
        /// <param name="object2"></param>
        /// <returns></returns>
        public int Compare(Phonogram object1, Phonogram object2)
        {
            // If either side is null, the pair is reported as equal, so nulls are not pushed to
            // either end of a sort.
            if (object1 == null || object2 == null)
            {
                return 0;
            }

            switch (CurrentSortType)
            {
                case SortType.byPlanNumber:
                    // Worked values: 3 vs 3 gives 0, 5 vs 3 gives 1 and 2 vs 3 gives -1; the
                    // following >= only sees unequal numbers, so it acts as a strict greater-than.
                    if ((object1.PlanNumber) == (object2.PlanNumber))
                    {
                        return 0;
                    }
                    if ((object1.PlanNumber) >= (object2.PlanNumber))
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }                    
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Ролик
    /// </summary>
    public class Phonogram : ICloneable
    {
        /// <summary>
        /// Exposed through Id; DeepClone sets it to 0 on the copy.
        /// </summary>
        private int id;

        /// <summary>
        /// Порядковый номер ролика в плане
        /// </summary>
        private short planNumber;
        /// <summary>
        /// Медиаплан, содержащий этот ролик
        /// </summary>
        private MediaPlan mediaPlan;
        /// <summary>
        /// Идентификатор спецпоказа (null если это обычный ролик)
        /// </summary>
        private SpotShowType type;
        /// <summary>
        /// Дата выхода
        /// </summary>
        private DateTime? releaseDate;
        /// <summary>
        /// Attribute definitions keyed by attribute Id. Each key is expected to also be in
        /// attributeValues, because AttributeMap.Keys looks up this dictionary for every key of
        /// attributeValues.
        /// </summary>
        private Dictionary<int, PhonogramAttribute> attributes = new Dictionary<int, PhonogramAttribute>();
        /// <summary>
        /// Selected attribute values keyed by the same attribute Id as attributes; SetAttributes
        /// writes both dictionaries together.
        /// </summary>
        private Dictionary<int, PhonogramAttributeValue> attributeValues = new Dictionary<int, PhonogramAttributeValue>();
        /// <summary>
        /// Bound to this instance's dictionaries. DeepClone therefore builds a new map for the copy
        /// instead of sharing this one.
        /// </summary>
        private AttributeMap attributeMap;

        /// <summary>
        /// Вложенные ролики и блоки
        /// </summary>
        /// <remarks>
        /// Если количество вложенных роликов (не блоков)
        /// больше одного, то надо использовать этот список
        /// вместо дублирующих Text, ID_Number, Category,
        /// Voice, Cast, Activity
        /// </remarks>
        private readonly ReferenceSet<IPhonogramItem> innerPhonograms;
        /// <summary>
        /// Supplies Settings for PlanIdentifier and DataAccessor for CovenanteeName; DeepClone
        /// passes the same control to the copy.
        /// </summary>
        private MediaPlannerControl component;
        /// <summary>
        /// Written through the Text setter. When it is non-empty, GetPhonogramItemText returns it
        /// ahead of any inner item's text.
        /// </summary>
        private string spotNameText;
        private TrailerPlacementMethod placementMethod;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="c"></param>
        public Phonogram(MediaPlannerControl c)
        {
            // The set and the map are created here, so InnerPhonograms and Attributes are non-null
            // on every instance built through this constructor.
            innerPhonograms = new ReferenceSet<IPhonogramItem>();
            attributeMap = new AttributeMap(this);
            component = c;            
        }

        /// <summary>
        /// Порядковый номер ролика в плане
        /// </summary>
        public short PlanNumber
        {
            get
            {
                return this.planNumber;
            }

            set
            {
                this.planNumber = value;
            }
        }

        /// <summary>
        /// Порядковый номер ролика в плане либо его буквенное обозначение - зависит от настроек
        /// </summary>
        public string PlanIdentifier
        {
            get
            {
                // In alphabetic mode, PlanNumber - 1 is passed to GetAlpha, so plan number 1
                // becomes index 0.
                if (!component.Settings.AlphaIdentifierCheck)
                    return this.PlanNumber.ToString();
                else
                    return storm.controls.planningGrid.Alphabet.GetAlpha(this.PlanNumber - 1);
            }
        }

        /// <summary>
        /// A Local plan's spot is never federal. For other plan types the spot is federal unless a
        /// replacement entry for the plan's current schedule (positive ScheduleId equal to
        /// Schedule.Id) has LocalSpotUsed set. MediaPlan is read without a null check, so callers
        /// test mediaPlan first.
        /// </summary>
        public bool IsFederalSpot
        {
            get
            {
                if (this.MediaPlan.PlanType == MediaPlanType.Local) return false;

                // For example, with a current Schedule.Id of 7, an entry with ScheduleId 7 and
                // LocalSpotUsed true makes the spot local. An entry with ScheduleId 7 and
                // LocalSpotUsed false leaves it federal.
                if (this.SubstSpots.Exists(repSpot => this.mediaPlan.Schedule != null && repSpot.ScheduleId > 0 && repSpot.ScheduleId == this.mediaPlan.Schedule.Id && repSpot.LocalSpotUsed)) return false;

                return true;
            }
        }

     

        /// <summary>
        /// Дата выхода
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public DateTime? ReleaseDate
        {
            get
            {
                return releaseDate;
            }

            set
            {
                this.releaseDate = value;
            }
        }                

        /// <summary>
        /// Выводимый текст
        /// </summary>
        public string Text
        {
            get
            {
                if (this.mediaPlan == null)
                {
                    return String.Empty;
                }

                // The federal flag is computed once and then picks the branch: Local plans and
                // federal MultiLocal spots show their own text. A non-federal MultiLocal spot
                // shows its replacement's text. Any other plan type gets an empty string.
                bool bIsFederalSpot = this.IsFederalSpot;

                if (this.mediaPlan.PlanType == MediaPlanType.Local || (this.mediaPlan.PlanType == MediaPlanType.MultiLocal && bIsFederalSpot == true))
                {
                    return GetPhonogramItemText();
                }
                else if (this.mediaPlan.PlanType == MediaPlanType.MultiLocal && bIsFederalSpot == false)
                {
                    // Find takes the first entry whose ScheduleId matches the current schedule.
                    // Unlike IsFederalSpot, it does not check LocalSpotUsed.
                    ReplacementSpot repSpot = this.SubstSpots.Find(repSpot_ => this.mediaPlan.Schedule != null && repSpot_.ScheduleId > 0 && repSpot_.ScheduleId == this.mediaPlan.Schedule.Id);
                    if (repSpot == null) return String.Empty;

                    return repSpot.Spot.GetPhonogramItemText();
                }
                else
                {
                    return String.Empty;
                }
            }

            // The setter only stores spotNameText. The getter returns that value only on the
            // branches that go through GetPhonogramItemText.
            set
            {
                this.spotNameText = value;
            }
        }

        /// <summary>
        /// Returns the replacement spot for the plan's current schedule. It returns null when there
        /// is no plan, the plan is Local, the spot is federal, or no entry matches.
        /// </summary>
        public Phonogram AvailableLocalSpot
        {
            get
            {
                if (this.mediaPlan == null)
                {
                    return null;
                }

                if (this.mediaPlan.PlanType == MediaPlanType.Local)
                {
                    return null;
                }

                if (this.IsFederalSpot) return null;

                ReplacementSpot repSpot = this.SubstSpots.Find(repSpot_ => this.mediaPlan.Schedule != null && repSpot_.ScheduleId > 0 && repSpot_.ScheduleId == this.mediaPlan.Schedule.Id);
                if (repSpot == null) return null;

                return repSpot.Spot;
            }

            // Setting the value is silently ignored for Local plans and federal spots. It throws
            // when no entry matches the current schedule. Otherwise it overwrites Spot on the
            // matching entry inside SubstSpots. mediaPlan must be set before assigning.
            set
            {
                if (this.mediaPlan.PlanType == MediaPlanType.Local) return;

                if (this.IsFederalSpot) return;

                ReplacementSpot repSpot = this.SubstSpots.Find(repSpot_ => this.mediaPlan.Schedule != null && repSpot_.ScheduleId > 0 && repSpot_.ScheduleId == this.mediaPlan.Schedule.Id);
                if (repSpot == null) throw new Exception("Can not edit MultiLocal spot");
                repSpot.Spot = value;
            }
        }


        /// <summary>
        /// Uses the schedule of the given plan rather than this spot's own plan, and requires
        /// LocalSpotUsed. Returns this spot itself when nothing matches, so the result is never
        /// null.
        /// </summary>
        public Phonogram GetLocalSpot(MediaPlan currentMp)
        {
            ReplacementSpot repSpot = this.SubstSpots.Find(repSpot_ => currentMp.Schedule != null && repSpot_.ScheduleId > 0 && repSpot_.ScheduleId == currentMp.Schedule.Id && repSpot_.LocalSpotUsed);
            if (repSpot == null) return this;

            return repSpot.Spot;
        }


        /// <summary>
        /// ID Заказчика
        /// </summary>
        public int? CovenanteeID
        {
            get
            {
                return covenanteeID;
            }
            set
            {
                covenanteeID = value;
            }
        }

        /// <summary>
        /// Заказчик
        /// </summary>
        private Covenantee covenantee;
        public Covenantee Covenantee
        {
            get
            {
                return covenantee;
            }
            set
            {
                covenantee = value;
            }
        }

        /// <summary>
        /// Название Заказчика
        /// </summary>
        public string CovenanteeName
        {
            // Loads the covenantee lazily through DataAccessor, only when the field is null and
            // CovenanteeID is positive. The loaded object is cached in the field, so later changes
            // to CovenanteeID do not reload it.
            get
            {
                if (covenantee == null)
                {
                    if (this.CovenanteeID != null && this.CovenanteeID > 0)
                    {
                        covenantee = component.DataAccessor.GetCovenantee((int)this.CovenanteeID);
                    }
                }
                
                if (covenantee != null)
                {
                    if (covenantee.Name != null) return covenantee.Name;
                }
                // Returns an empty string when no covenantee could be found or its Name is null.
                return "";
            }
        }

        /// <summary>
        /// Медиаплан, в который входит этот ролик
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public MediaPlan MediaPlan
        {
            get
            {
                return this.mediaPlan;
            }

            set
            {
                this.mediaPlan = value;
            }
        }

        /// <summary>
        /// Название медиаплана
        /// </summary>
        public string MediaPlanName
        {
            get
            {
                if (this.mediaPlan != null)
                {
                    return this.mediaPlan.Name;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Название статуса медиаплана
        /// </summary>
        public string MediaPlanStatus
        {
            get
            {
                if (this.mediaPlan != null)
                {
                    return Utils.MediaPlanStatusToString(this.mediaPlan.Status);
                }
                else
                {
                    return "";
                }

            }
        }

        /// <summary>
        /// Reads mediaPlan without a null check, so it can only be used once MediaPlan is assigned.
        /// </summary>
        public Schedule CurrentSchedule
        {
            get
            {
                return mediaPlan.Schedule;
            }
        }

        /// <summary>
        /// Идентификатор спецпоказа (null если это обычный ролик)
        /// </summary>
        public SpotShowType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// Выводимая длительность
        /// </summary>
        public int Duration { get { return GetDuration(); } }

        /// <summary>
        /// Выводимая запланируемая длительность (согласно плановому выходу)
        /// </summary>
        public int PlannedDuration { get { return GetDuration(true); } }

        /// <summary>
        /// Использовать запланированную длительность
        /// </summary>
        public bool UsePlannedDuration
        {
            // Duration and PlannedDuration each pass a fixed flag to GetDuration and do not read
            // this value.
            get
            {
                return this.plannedDuration;
            }

            set
            {
                this.plannedDuration = value;
            }
        }

        /// <summary>
        /// Метод размещения
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public TrailerPlacementMethod PlacementMethod
        {
            get
            {
                return this.placementMethod;
            }

            set
            {
                this.placementMethod = value;
            }
        }

        /// <summary>
        /// Название метода размещения
        /// </summary>
        public string PlacementMethodName
        {
            get
            {
                // Converted to display text by Utils on every read; nothing is cached.
                return Utils.PlacementMethodToString(this.placementMethod);
            }
        }
        
        /// <summary>
        /// Метод рассчета длительности для вывода в строке в отметами
        /// </summary>
        /// <returns></returns>
        private int GetDuration(bool checkPlannedDuration = false)
        {
            // Uses the same branch selection as Text. A Local or federal spot sums its own inner
            // items. A non-federal MultiLocal spot sums the items of its replacement for the
            // current schedule. Every other case yields 0.
            if (this.mediaPlan == null)
            {
                return 0;
            }

            bool bIsFederalSpot = this.IsFederalSpot;
         
            if (this.mediaPlan.PlanType == MediaPlanType.Local || (this.mediaPlan.PlanType == MediaPlanType.MultiLocal && bIsFederalSpot == true))
            {
                return GetPhonogramDuration(this, checkPlannedDuration);
            }
            else if (this.mediaPlan.PlanType == MediaPlanType.MultiLocal && bIsFederalSpot == false)
            {
                ReplacementSpot repSpot = this.SubstSpots.Find(repSpot_ => this.mediaPlan.Schedule != null && repSpot_.ScheduleId > 0 && repSpot_.ScheduleId == this.mediaPlan.Schedule.Id);
                if (repSpot == null) return 0;

                return GetPhonogramDuration(repSpot.Spot, checkPlannedDuration);
            }
            else
            {
                return 0;
            }            
        }

        /// <summary>
        /// Adds up the durations of the given spot's inner items and returns 0 for a null spot. For
        /// example, a text item of 10 plus an external item with Duration 20 and PlannedDuration 15
        /// gives 30, or 25 when checkPlannedDuration is true.
        /// </summary>
        public int GetPhonogramDuration(Phonogram ph, bool checkPlannedDuration = false)
        {
            int duration = 0;
            if (ph == null)
                return duration;

            foreach (IPhonogramItem item in ph.InnerPhonograms.Items)
            {
                duration += GetPhonogramItemDuration(item, checkPlannedDuration);
            }
            return duration;

        }

        /// <summary>
        /// Text items always report their own Duration and ignore the flag. External items use
        /// PlannedDuration only when the flag is set and that value is non-zero. Any other item
        /// type counts as 0.
        /// </summary>
        public int GetPhonogramItemDuration(IPhonogramItem item, bool checkPlannedDuration = false)
        {
            if (item == null)
                return 0;

            if (item is TextPhonogram)
            {
                return (item as TextPhonogram).Duration;
            }
            else if (item is ExternalPhonogram)
            {
                var extPh = (ExternalPhonogram)item;
                if (checkPlannedDuration)
                {
                    if (extPh.PlannedDuration != 0)
                        return extPh.PlannedDuration;
                    else
                        return extPh.Duration;
                }
                else
                    return extPh.Duration;
            }
            else
            {
                return 0;
            }   
        }

        /// <summary>
        /// The explicit spotNameText wins. Otherwise the first non-null text or external item
        /// decides the result and later items are ignored. Items of other types are skipped, and an
        /// empty set gives an empty string.
        /// </summary>
        public string GetPhonogramItemText()
        {
            if (!string.IsNullOrEmpty(this.spotNameText))
                return this.spotNameText;

            foreach (IPhonogramItem item in InnerPhonograms.Items)
            {
                if (item != null)
                {
                    if (item is TextPhonogram)
                        return (item as TextPhonogram).Text;

                    else if (item is ExternalPhonogram)
                    {
                        ExternalPhonogram ext = item as ExternalPhonogram;
                        // The preceding is-check means the cast cannot yield null here; an
                        // external item without a name returns its Name as is.
                        return ext != null ? ext.Name : string.Empty;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Идентификатор продукта на DDB
        /// </summary>
        public int? DDB_ID
        {
            // Returns null when there is no plan. An Id is returned only when the chosen spot
            // (this one, or the replacement for the current schedule) has SpotType Normal or
            // CustomSpot, and it is read from that spot's first inner item.
            get
            {
                if (mediaPlan == null)
                    return null;

                bool bIsFederalSpot = IsFederalSpot;
                if (mediaPlan.PlanType == MediaPlanType.Local || (mediaPlan.PlanType == MediaPlanType.MultiLocal && bIsFederalSpot == true))
                {
                    if (this.Type.SpotType == SpotType.Normal || this.Type.SpotType == SpotType.CustomSpot)
                        return GetExternalPhonogram().Id;
                }
                else if (mediaPlan.PlanType == MediaPlanType.MultiLocal && bIsFederalSpot == false)
                {
                    ReplacementSpot repSpot = this.SubstSpots.Find(repSpot_ => this.mediaPlan.Schedule != null && repSpot_.ScheduleId > 0 && repSpot_.ScheduleId == this.mediaPlan.Schedule.Id);
                    if (repSpot == null) return null;
                    if (repSpot.Spot.Type.SpotType == SpotType.Normal || repSpot.Spot.Type.SpotType == SpotType.CustomSpot)
                        return repSpot.Spot.GetExternalPhonogram().Id;

                }
                return null;
            }
        }

        /// <summary>
        /// True as soon as any external inner item carries RemovedFlag. It is false when there are
        /// no external items at all.
        /// </summary>
        public bool RemovedFlag
        {
            get
            {
                foreach (ExternalPhonogram externalPhonogram in GetExternalPhomograms())
                {
                    if (externalPhonogram.RemovedFlag)
                        return true;
                }
                return false;
            }
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// ID номер ролика на DDB
        /// </summary>
        public string ID_Number
        {
            get
            {
                // Like Category, Cast, Voice and Activity below, this reads this spot's own first
                // inner item whatever the plan type, and returns null for spot types other than
                // Normal and CustomSpot.
                if (this.Type.SpotType == SpotType.Normal || this.Type.SpotType == SpotType.CustomSpot)
                    return GetExternalPhonogram().ID_Number;
                return null;
            }
        }

        /// <summary>
        /// Категория ролика
        /// </summary>
        public string Category
        {
            get
            {
                if (this.Type.SpotType == SpotType.Normal || this.Type.SpotType == SpotType.CustomSpot)
                    return GetExternalPhonogram().Category;
                return null;
            }
        }

        /// <summary>
        /// Актеры ролика
        /// </summary>
        public string Cast
        {
            get
            {
                if (this.Type.SpotType == SpotType.Normal || this.Type.SpotType == SpotType.CustomSpot)
                    return GetExternalPhonogram().Cast;
                return null;
            }
        }

        /// <summary>
        /// Диктор ролика
        /// </summary>
        public string Voice
        {
            get
            {
                if (this.Type.SpotType == SpotType.Normal || this.Type.SpotType == SpotType.CustomSpot)
                    return GetExternalPhonogram().Voice;
                return null;                
            }
        }
        /// <summary>
        /// Вид деятельности
        /// </summary>
        public string Activity
        {
            get
            {
                if (this.Type.SpotType == SpotType.Normal || this.Type.SpotType == SpotType.CustomSpot)
                    return GetExternalPhonogram().Activity;
                return null;
            }
        }

        /// <summary>
        /// Copies the items to an array and casts the first one. If the set is empty, indexing
        /// throws. If the first item is not an ExternalPhonogram, the cast throws. Callers reach it
        /// only for Normal and CustomSpot spots.
        /// </summary>
        public ExternalPhonogram GetExternalPhonogram()
        {
            ExternalPhonogram result;            
            IPhonogramItem[] items = Wintellect.PowerCollections.Algorithms.ToArray(innerPhonograms.Items);
            result = (ExternalPhonogram)items[0];
            return result;
        }

        /// <summary>
        /// Lazy iterator: the snapshot array is taken when enumeration starts. Changes to the set
        /// during the loop therefore do not affect what is yielded, and non-external items are
        /// skipped.
        /// </summary>
        public System.Collections.IEnumerable GetExternalPhomograms()
        {
            foreach (IPhonogramItem phItem in Wintellect.PowerCollections.Algorithms.ToArray(innerPhonograms.Items))
            {
                if (phItem is ExternalPhonogram)
                {
                    ExternalPhonogram ph = (ExternalPhonogram)phItem;
                    yield return ph;
                }
            }
        }

        /// <summary>
        /// Вложенные ролики и блоки
        /// </summary>
        /// <remarks>
        /// Если количество вложенных роликов (не блоков)
        /// больше одного, то надо использовать этот список
        /// вместо дублирующих Text, ID_Number, Category,
        /// Voice, Cast, Activity
        /// </remarks>
        public ReferenceSet<IPhonogramItem> InnerPhonograms
        {
            get { return innerPhonograms; }
        }

        /// <summary>
        /// Two spots are equal when they share a MediaPlan (compared with ==) and a PlanNumber. Id,
        /// text and items are ignored, so a DeepClone copy equals its source.
        /// </summary>
        public override bool Equals(object obj)
        {
            Phonogram p = obj as Phonogram;
            if (object.Equals(p, null))
            {
                return false;
            }

            return p.MediaPlan == this.MediaPlan && this.PlanNumber == p.PlanNumber;
        }

        /// <summary>
        /// Uses the same two inputs as Equals: the plan's Id and the plan number. Shift binds
        /// tighter than XOR, so the result is (planNumber &lt;&lt; 16) ^ Id.
        /// </summary>
        public override int GetHashCode()
        {
            // The plan number is shifted left by 16 bits before the XOR, so number 3 contributes
            // 196608. This keeps plan numbers away from plan ids below 65536.
            return this.planNumber << 16 ^
                (this.mediaPlan == null ? 0 : mediaPlan.Id);
        }

        /// <summary>
        /// Shallow copy: the clone shares the inner item set, both attribute dictionaries,
        /// SubstSpots, and an attributeMap that still reads the original's dictionaries. Changes
        /// made through one are visible in the other.
        /// </summary>
        public Phonogram Clone()
        {
            return (Phonogram)this.MemberwiseClone();
        }

        /// <summary>
        /// Builds an independent copy with Id 0 and the same MediaPlan reference. If this spot has
        /// no covenantee, the copy gets a clone of the plan's covenantee, which then requires
        /// MediaPlan and its Covenantee to be non-null. ReleaseDate, PlacementMethod, SpotsCount
        /// and UsePlannedDuration are not copied and keep their defaults.
        /// </summary>
        public Phonogram DeepClone()
        {
            Phonogram phonogram = new Phonogram(component);
            phonogram.Id = 0;
            phonogram.MediaPlan = this.MediaPlan;
            phonogram.Covenantee = covenantee != null ? (Covenantee)this.covenantee.Clone() : (Covenantee)this.MediaPlan.Covenantee.Clone();
            phonogram.PlanNumber = this.PlanNumber;
            phonogram.Type = this.Type;
            // Goes through the Text setter, which only stores spotNameText.
            phonogram.Text = this.spotNameText;
            phonogram.CovenanteeID = this.CovenanteeID;
            // New dictionaries are created, but the attribute and value objects inside them are
            // shared with the source.
            phonogram.attributes = new Dictionary<int, PhonogramAttribute>(this.attributes);
            phonogram.attributeValues = new Dictionary<int, PhonogramAttributeValue>(this.attributeValues);
            // A fresh map is needed so the copy reads its own dictionaries and not those of the
            // source.
            phonogram.attributeMap = new AttributeMap(phonogram);
            
            foreach (ReferenceSet<IPhonogramItem>.ReferenceItem refItem in this.InnerPhonograms)
            {
                // Each item keeps its value and block id but is renumbered with the copy's
                // GetNewNumber. The item objects themselves are shared.
                ReferenceSet<IPhonogramItem>.ReferenceItem newItem = new ReferenceSet<IPhonogramItem>.ReferenceItem(refItem.Value, refItem.BlockId, phonogram.InnerPhonograms.GetNewNumber());
                phonogram.InnerPhonograms.Add(newItem);
            }

            foreach (ReplacementSpot repSpot in this.substSpots)
            {
                // Each replacement entry is cloned, so replacing Spot on the copy's entries does
                // not affect the source.
                phonogram.SubstSpots.Add((ReplacementSpot)repSpot.Clone());
            }
            return phonogram;
        }

        /// <summary>
        /// Adds or overwrites entries by attribute Id and keeps entries for other ids. When two
        /// values share an attribute Id, the later one wins.
        /// </summary>
        public void SetAttributes(IEnumerable<PhonogramAttributeValue> values)
        {
            foreach (PhonogramAttributeValue item in values)
            {
                this.attributeValues[item.Attribute.Id] = item;
                this.attributes[item.Attribute.Id] = item.Attribute;
            }
        }

        /// <summary>
        /// Uses the same branch selection as Text, but falls back to this spot's own map whenever
        /// there is no plan, no matching replacement, or an unexpected plan type. The replacement's
        /// map is resolved through its own Attributes property, so that spot's plan rules apply.
        /// </summary>
        public AttributeMap Attributes
        {
            get
            {
                if (this.mediaPlan == null)
                {
                    return this.attributeMap;
                }

                bool bIsFederalSpot = this.IsFederalSpot;

                if (this.mediaPlan.PlanType == MediaPlanType.Local || (this.mediaPlan.PlanType == MediaPlanType.MultiLocal && bIsFederalSpot == true))
                {
                    return this.attributeMap;
                }
                else if (mediaPlan.PlanType == MediaPlanType.MultiLocal && bIsFederalSpot == false)
                {
                    ReplacementSpot repSpot = this.SubstSpots.Find(repSpot_ => this.mediaPlan.Schedule != null && repSpot_.ScheduleId > 0 && repSpot_.ScheduleId == this.mediaPlan.Schedule.Id);
                    if (repSpot == null) return this.attributeMap;

                    return repSpot.Spot.Attributes;
                }
                else
                {
                    return this.attributeMap;
                }
            }
        }


        // Свойство UsePlannedDuration - если true, то выводить плановую длительность или (если 0) - фактическую                                                        
        private int spotsCount;
        /// <summary>
        /// Backing field for UsePlannedDuration.
        /// </summary>
        private bool plannedDuration;
        /// <summary>
        /// Backing field for CovenanteeID, which CovenanteeName uses for lazy loading.
        /// </summary>
        private int? covenanteeID;

        /// <summary>
        /// Место в сети, куда прокачается ролик, если сетевой план
        /// </summary>
        public string MultilocalPlaceName
        {
            // Depends on IsFederalSpot, so MediaPlan must be set. A Local plan always shows the
            // local label.
            get
            {
                if (IsFederalSpot)
                {
                    return MediaPlanner.Properties.Resources.Str_FederalSpot;
                }
                return MediaPlanner.Properties.Resources.Str_LocalSpot;
            }
        }

        /// <summary>
        /// Ролики, которыми будет заменять ролики сетевого плана
        /// для локальных планов
        /// </summary>
        private List<ReplacementSpot> substSpots = new List<ReplacementSpot>();
        /// <summary>
        /// The setter swaps the whole list. The lookups elsewhere read this property or field on
        /// each call, so they pick up the new list.
        /// </summary>
        public List<ReplacementSpot> SubstSpots
        {
            get
            {
                return this.substSpots;
            }

            set
            {
                this.substSpots = value;
            }
        }




        /// <summary>
        /// Количество выходов
        /// </summary>
        public int SpotsCount
        {
            // Plain stored count; SpotsCountExt formats it.
            get
            {
                return this.spotsCount;
            }

            set
            {
                this.spotsCount = value;
            }
        }

        /// <summary>
        /// Количество выходов с учетом акций Screen in Screen
        /// </summary>
        public string SpotsCountExt
        {
            get
            {
                // The extended form applies only to MultiLocal plans with a Network whose Id is a
                // key in ScheduleItems. All other spots, and spots whose current schedule uses a
                // local replacement, show the plain count.
                if (this.mediaPlan != null && this.mediaPlan.Network != null && this.mediaPlan.PlanType == MediaPlanType.MultiLocal && this.mediaPlan.ScheduleItems.ContainsKey(this.mediaPlan.Network.Id))
                {
                    if (this.substSpots.Exists(replSpot => this.mediaPlan.Schedule != null && replSpot.ScheduleId == this.mediaPlan.Schedule.Id && replSpot.LocalSpotUsed) == true)
                                return this.spotsCount.ToString();

                    // Worked example: with SpotsCount 4 and 6 items under the network key, this
                    // gives 5. With no replacement entries the text is "4 (20)". With two entries
                    // using local spots it is "4 (12)".
                    int allScheduleCount = this.mediaPlan.ScheduleItems[this.mediaPlan.Network.Id].Count - 1;
                    if (this.substSpots.Count == 0)
                        return String.Format("{0} ({1})", this.spotsCount, this.spotsCount * allScheduleCount);

                    List<ReplacementSpot> repList = substSpots.FindAll(replSpot => replSpot.LocalSpotUsed);
                    return String.Format("{0} ({1})", this.spotsCount, this.spotsCount * (allScheduleCount - repList.Count));
                }
                else
                    return this.spotsCount.ToString();
             }  
        }

        /// <summary>
        /// The interface method returns the shallow Clone, not DeepClone.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #region AttributeMap

        /// <summary>
        /// A read-and-clear view over the owning spot's attributes and attributeValues. It offers
        /// no way to add entries, which is done only through SetAttributes. Keys are matched by
        /// attribute Id, not by object reference.
        /// </summary>
        public class AttributeMap
        {
            private readonly Phonogram phonogram;
            internal AttributeMap(Phonogram phonogram)
            {
                this.phonogram = phonogram;
            }

            public bool ContainsKey(PhonogramAttribute key)
            {
                return phonogram.attributeValues.ContainsKey(key.Id);
            }

            /// <summary>
            /// Searches the possible Values of each attribute present and compares by Id; the
            /// stored selected values are not consulted. The result is true if attr_val is an
            /// option of any attribute this spot has.
            /// </summary>
            public bool ContainsValue(PhonogramAttributeValue attr_val)
            {
                foreach (PhonogramAttribute attr in Keys)
                {
                    foreach (PhonogramAttributeValue value in attr.Values)
                    {
                        if (value.Id == attr_val.Id) return true;
                    }
                }
                return false;
            }

            public IEnumerable<PhonogramAttribute> Keys
            {
                get
                {
                    // Each key of attributeValues is looked up in attributes. An Id present only
                    // in attributeValues would throw KeyNotFoundException.
                    foreach (int key in phonogram.attributeValues.Keys)
                    {
                        PhonogramAttribute attr = phonogram.attributes[key];
                        yield return attr;
                    }
                }
            }

            public bool TryGetValue(PhonogramAttribute key, out PhonogramAttributeValue value)
            {
                return phonogram.attributeValues.TryGetValue(key.Id, out value);
            }

            public void Clear()
            {
                // Both dictionaries are cleared together, which keeps Keys consistent.
                phonogram.attributes.Clear();
                phonogram.attributeValues.Clear();
            }

            public ICollection<PhonogramAttributeValue> Values
            {
                get
                {
                    // Returns the dictionary's live value collection, so later SetAttributes calls
                    // show up in it.
                    return phonogram.attributeValues.Values;
                }
            }

            public PhonogramAttributeValue this[PhonogramAttribute key]
            {
                get
                {
                    // Throws KeyNotFoundException when the attribute's Id is absent; TryGetValue
                    // avoids that.
                    return phonogram.attributeValues[key.Id];
                }
            }

            public int Count
            {
                get
                {
                    return phonogram.attributeValues.Count;
                }
            }
        }

        #endregion    
    }
}
