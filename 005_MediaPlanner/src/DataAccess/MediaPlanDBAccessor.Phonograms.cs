/*
 * Loads spots as Phonogram objects from PhonogramsTable and splits rows by type. Type 1 rows go
 * through TableToSponsoringSpots and all others through TableToPhonograms, and the public readers
 * merge both lists. Each builder turns rows into top-level spots with inner items. An inner item
 * either points at an external phonogram by ph_id or carries inline text and duration. Each
 * builder then loads attributes for the whole batch with the caller's SQL predicate and calls
 * ClearCovenanteeCache. While reading, the builders also rewrite DefaultSpot or CustomSpot rows
 * without ph_id as sponsoring spots and delete duplicate numbered rows. UpdatePhonogramAtrributes
 * separately refills one spot's attributes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MediaPlanner.Collections;
using MediaPlanner.ObjectModel;
using CallbackMessageType = MediaPlanner.Utilities.ReportType;
using Wintellect.PowerCollections;

namespace MediaPlanner.DataAccess
{
    public partial class MediaPlanDBAccessor
    {
        #region Атрибуты и публичные методы для роликов

        /// <summary>
        /// Reads the largest plan_number over the whole table. It goes through
        /// component.DataAccessor rather than this accessor's Select and converts the scalar to
        /// short.
        /// </summary>
        public short GetMaxPlanNumber()
        {
            return Convert.ToInt16(this.component.DataAccessor.SelectScalar("select max(plan_number) from " + PhonogramsTable, null));
        }

        public short GetMaxPlanNumber(MediaPlan mp)
        {
            // A plan restricts the maximum to its rows, so mp.Id 12 appends " where mediaplan_id =
            // 12". A null plan gives the table-wide maximum.
            return Convert.ToInt16(this.component.DataAccessor.SelectScalar("select max(plan_number) from " + PhonogramsTable + (mp != null? " where mediaplan_id = " + mp.Id : ""), null));
        }

        #endregion


        #region Методы для работы с БД


        /// <summary>
        /// A covenanteeId of -1 loads every spot. Any other value limits both queries and the
        /// attribute predicate to that covenantee. Non-sponsoring spots come first in the result,
        /// then sponsoring spots, with no sort.
        /// </summary>
        public List<Phonogram> GetPhonograms(int covenanteeId)
        {
            List<Phonogram> result = new List<Phonogram>();
            DataTable dt;
            string attrPredicate;
            if (covenanteeId != -1)
            {
                attrPredicate = string.Format("covenantee_id = {0}", covenanteeId);
                dt = Select(string.Format("SELECT * FROM {0} WHERE covenantee_id = {1} and type <> 1", PhonogramsTable, covenanteeId));
                result.AddRange(TableToPhonograms(dt, attrPredicate, false));
                dt = Select(string.Format("SELECT * FROM {0} WHERE covenantee_id = {1} and type = 1", PhonogramsTable, covenanteeId));
                result.AddRange(TableToSponsoringSpots(dt, attrPredicate, false));
            }
            else
            {
                // An always-true predicate, so attributes are loaded unfiltered to match the
                // unfiltered spot queries.
                attrPredicate = "0 = 0";
                dt = Select(string.Format("SELECT * FROM {0} where type <> 1", PhonogramsTable));
                result.AddRange(TableToPhonograms(dt, attrPredicate, false));
                dt = Select(string.Format("SELECT * FROM {0} where type = 1", PhonogramsTable));
                result.AddRange(TableToSponsoringSpots(dt, attrPredicate, false));
            }
            return result;
        }

        /// <summary>
        /// Groups rows into spots keyed by media plan and plan number. The first row for a key
        /// creates the Phonogram and supplies its Id and fields. Every accepted row, the first one
        /// included, becomes an inner item of that spot.
        /// </summary>
        private List<Phonogram> TableToPhonograms(DataTable dt, string attrPredicate, bool isReplacement)
        {
            // Pair compares by value, so rows with the same plan id (null included) and plan
            // number share a key.
            var phonogramsTempTable = new Dictionary<Pair<int?, short>, Phonogram>();

            var phIdsToDelete = new Set<int>();
            var phIdsToModify = new Set<int>();

            foreach (DataRow dr in dt.Rows)
            {
                short planNumber = (short) dr["plan_number"];
                int? mediaPlanId = dr.IsNull("mediaplan_id") ? (int?) null : (int?) dr["mediaplan_id"];
                int? parentId = dr["parent_id"] == DBNull.Value ? (int?) null : (int?) dr["parent_id"];

                // A row with plan_number 0 and no parent_id is skipped unless isReplacement is
                // set. Such a row is dropped by GetPhonograms but kept by GetSimpleSpot.
                if (isReplacement || planNumber != 0 || parentId.HasValue)
                {
                    var key = new Pair<int?, short>(mediaPlanId, planNumber);

                    if (!phonogramsTempTable.ContainsKey(key))
                    {
                        Phonogram p = new Phonogram(this.component);
                        p.Id = (int) dr["id"];

                        p.MediaPlan = mediaPlanId.HasValue ? GetMediaPlan(mediaPlanId.Value) : null;
                        p.PlanNumber = planNumber;
                        if (dr["covenantee_id"] == DBNull.Value)
                            p.CovenanteeID = null;
                        else
                        {
                            int cid = (int) dr["covenantee_id"];
                            p.Covenantee = GetCovenantee(cid);
                            p.CovenanteeID = cid;
                        }

                        // The raw type integer is resolved against component.SpotShowTypes, and
                        // the resulting SpotType drives the checks below.
                        p.Type = SpotShowTypeExt.GetCustomSpotShowType(this.component.SpotShowTypes, Convert.ToInt32(dr["type"]));

                        // A DefaultSpot or CustomSpot row needs a ph_id. Without one, a warning is
                        // sent and the spot is switched in memory to show type 1. Its id is also
                        // queued so the row is rewritten after the loop.
                        if (p.Type.SpotType == SpotType.DefaultSpot || p.Type.SpotType == SpotType.CustomSpot)
                        {
                            if (dr["ph_id"] == DBNull.Value)
                            {
                                this.component.CallbackTable.SendMessage(CallbackMessageType.Warning,
                                                                         string.Format(
                                                                             "Ошибка в БД: ролику {0}, имеющему тип 'Прокат ролика', не назначен физический ролик." +
                                                                             "Преобразован в тип 'Спонсорский прокат'", p.Id));
                                phIdsToModify.Add(p.Id);
                                p.Type = SpotShowTypeExt.GetCustomSpotShowType(this.component.SpotShowTypes, 1);
                            }
                        }


                        // Only sponsoring spots keep text, and a null text column becomes an empty
                        // string. Every other type gets an empty string.
                        p.Text = p.Type.SpotType == SpotType.SponsoringSpot
                            ? (!dr.IsNull("text") ? (string) dr["text"] : string.Empty) : string.Empty;
                        // A missing placement_method reads as method 0, and a missing
                        // use_planned_duration reads as false.
                        p.PlacementMethod = (TrailerPlacementMethod) (!dr.IsNull("placement_method")
                                                                          ? (int) (TrailerPlacementMethod) dr[
                                                                              "placement_method"]
                                                                          : 0);
                        p.UsePlannedDuration = (!dr.IsNull("use_planned_duration")
                                                    ? (bool) dr["use_planned_duration"]
                                                    : false);

                        // The plan id falls back to 0 when there is no plan. The third argument is
                        // 1 for a plan at or above Confirmed and 0 otherwise. For example, plan 5
                        // in Confirmed with plan number 3 calls GetSpotsCount(5, 3, 1).
                        p.SpotsCount = GetSpotsCount(p.MediaPlan != null ? p.MediaPlan.Id : 0, p.PlanNumber,
                                                     p.MediaPlan != null ? p.MediaPlan.Status < MediaPlanStatus.Confirmed ? 0 : 1 : 0);
                        p.SubstSpots = GetReplacementSpots(p);


                        phonogramsTempTable.Add(key, p);
                    }
                    else
                    {
                        // For a later row with an already-seen key, its raw type cast straight to
                        // SpotType decides whether it counts as a duplicate.
                        SpotType type = (SpotType) Convert.ToInt32(dr["type"]);
                        if (type != SpotType.SponsoringSpot)
                        {
                            Phonogram existSpot = phonogramsTempTable[key];

                            // The duplicate's id is queued for deletion. The row still reaches the
                            // inner-item step below and is attached to the existing spot.
                            phIdsToDelete.Add((int) dr["id"]);
                            this.component.CallbackTable.SendMessage(CallbackMessageType.Warning,
                                                                     string.Format(
                                                                         "Ошибка в БД: найдены ролики с дублирующимися номерами. Id исходного ролика - {0}",
                                                                         existSpot.Id));
                        }
                    }

                    // Each accepted row becomes an inner item. With ph_id, the item wraps
                    // GetExternalPhonogram's result and records PhId. Otherwise a TextPhonogram
                    // holds the row's text and its duration, which is 0 when null.
                    ReferenceSet<IPhonogramItem>.ReferenceItem innerPhonogram =
                        new ReferenceSet<IPhonogramItem>.ReferenceItem();
                    // The as-cast yields null for DBNull, which selects the text branch.
                    int? phId = dr["ph_id"] as int?;
                    if (phId.HasValue)
                    {
                        innerPhonogram.Value = GetExternalPhonogram(phId.Value);
                        innerPhonogram.PhId = phId.Value;
                    }
                    else
                    {
                        TextPhonogram tfp = new TextPhonogram();
                        tfp.Text = dr["text"] as string;
                        tfp.Duration = (!dr.IsNull("duration") ? (int) dr["duration"] : 0);
                        innerPhonogram.Value = tfp;
                    }
                    // The item id is the row's own id, so the row that created the spot also
                    // appears among the spot's items. plan_number_pos gives the item's number.
                    innerPhonogram.Id = (int) dr["id"];
                    innerPhonogram.Number = (short) dr["plan_number_pos"];


                    phonogramsTempTable[key].InnerPhonograms.Add(innerPhonogram);
                }
            }

            // Duplicates are removed in one statement, so ids 8 and 11 give the filter "id IN (8,
            // 11)".
            if (phIdsToDelete.Count > 0)
            {
                List<string> idString = new List<string>();
                foreach (int phId in phIdsToDelete)
                {
                    idString.Add(phId.ToString());
                }
                ExecuteDeleteQuery(PhonogramsTable,
                                   string.Format("id IN ({0})", string.Join(", ", idString.ToArray())));
            }
            // Rows switched to show type 1 are rewritten in one batch. The update sets type to
            // SponsoringSpot's integer value and clears text.
            if (phIdsToModify.Count > 0)
            {
                List<string> idString = new List<string>();
                foreach (int phId in phIdsToModify)
                {
                    idString.Add(phId.ToString());
                }
                ExecuteUpdateQuery(PhonogramsTable, "id IN (" + string.Join(", ", idString.ToArray()) + ")",
                                   new Dictionary<string, object>
                                       {
                                           {"type", Convert.ToInt32(SpotType.SponsoringSpot)}, {"text", ""}
                                       });
            }

            // Attributes are fetched once for the whole batch using the caller's predicate, not
            // once per spot. ClearCovenanteeCache runs after the loop's GetCovenantee calls.
            GetPhonogramsAtrributes(attrPredicate, phonogramsTempTable.Values);
            ClearCovenanteeCache();
            return new List<Phonogram>(phonogramsTempTable.Values);
        }

        /// <summary>
        /// Builds sponsoring spots from rows. A row with plan_number &gt;= 0 and no parent_id
        /// becomes a spot, and a row with a parent_id becomes an item of the spot with that Id.
        /// Unlike TableToPhonograms, it deletes no duplicates, sets no placement method or planned
        /// duration, and does not add a spot's own row as an item.
        /// </summary>
        private List<Phonogram> TableToSponsoringSpots(DataTable dt, string attrPredicate, bool isReplacement)
        {
            var phonogramsTempTable = new List<Phonogram>();

            var phIdsToModify = new Set<int>();
            

            foreach (DataRow dr in dt.Rows)
            {
                int id = (int) dr["id"];
                short planNumber = (short) dr["plan_number"];
                int? mediaPlanId = dr.IsNull("mediaplan_id") ? (int?) null : (int?) dr["mediaplan_id"];
                int? parentId = dr["parent_id"] == DBNull.Value ? (int?) null : (int?) dr["parent_id"];

                if (isReplacement || planNumber != 0 || parentId.HasValue)
                {
                    // A negative plan number without a parent falls to the else branch. There the
                    // lookup finds no parent and the row is dropped.
                    if (planNumber >= 0 && !parentId.HasValue)
                    {
                        Phonogram sponsoringSpot = new Phonogram(this.component);
                        sponsoringSpot.Id = id;

                        sponsoringSpot.MediaPlan = mediaPlanId.HasValue ? GetMediaPlan(mediaPlanId.Value) : null;
                        sponsoringSpot.PlanNumber = planNumber;
                        if (dr["covenantee_id"] == DBNull.Value)
                            sponsoringSpot.CovenanteeID = null;
                        else
                        {
                            int cid = (int) dr["covenantee_id"];
                            sponsoringSpot.Covenantee = GetCovenantee(cid);
                            sponsoringSpot.CovenanteeID = cid;
                        }

                        // The (short) unbox requires the type column to hold a short value.
                        sponsoringSpot.Type = SpotShowTypeExt.GetCustomSpotShowType(this.component.SpotShowTypes, Convert.ToInt32((short) dr["type"]));

                        if (sponsoringSpot.Type.SpotType == SpotType.DefaultSpot || sponsoringSpot.Type.SpotType == SpotType.CustomSpot)
                        {
                            if (dr["ph_id"] == DBNull.Value)
                            {
                                this.component.CallbackTable.SendMessage(CallbackMessageType.Warning,
                                                                         string.Format(
                                                                             "Ошибка в БД: ролику {0}, имеющему тип 'Прокат ролика', не назначен физический ролик." +
                                                                             "Преобразован в тип 'Спонсорский прокат'", sponsoringSpot.Id));
                                phIdsToModify.Add(sponsoringSpot.Id);
                                sponsoringSpot.Type = SpotShowTypeExt.GetCustomSpotShowType(this.component.SpotShowTypes, 1);
                            }
                        }

                        sponsoringSpot.Text = sponsoringSpot.Type.SpotType == SpotType.SponsoringSpot
                                                  ? (!dr.IsNull("text") ? (string) dr["text"] : string.Empty)
                                                  : string.Empty;
                        sponsoringSpot.SpotsCount = GetSpotsCount(sponsoringSpot.MediaPlan != null ? sponsoringSpot.MediaPlan.Id : 0, sponsoringSpot.PlanNumber,
                                                                  sponsoringSpot.MediaPlan != null
                                                                      ? sponsoringSpot.MediaPlan.Status < MediaPlanStatus.Confirmed ? 0 : 1 : 0);
                        sponsoringSpot.SubstSpots = GetReplacementSpots(sponsoringSpot);

                        phonogramsTempTable.Add(sponsoringSpot);
                    }
                    else
                    {
                        // Only spots built from earlier rows are searched. A child row read before
                        // its parent's row is therefore dropped, which makes row order in dt
                        // matter.
                        Phonogram parentSponsoringSpot =
                            phonogramsTempTable.Find(existSpot => parentId.HasValue && existSpot.Id == parentId.Value);

                        // A child with no matching parent in this table is ignored without a
                        // warning.
                        if (parentSponsoringSpot != null)
                        {
                            var innerPhonogram = new ReferenceSet<IPhonogramItem>.ReferenceItem();
                            int? phId = dr["ph_id"] as int?;
                            if (phId.HasValue)
                            {
                                innerPhonogram.Value = GetExternalPhonogram(phId.Value);
                                innerPhonogram.PhId = phId.Value;
                            }
                            else
                            {
                                var tfp = new TextPhonogram();
                                tfp.Text = dr["text"] as string;
                                tfp.Duration = (!dr.IsNull("duration") ? (int) dr["duration"] : 0);
                                innerPhonogram.Value = tfp;
                            }
                            innerPhonogram.Id = (int) dr["id"];

                            innerPhonogram.Number = (short) dr["plan_number_pos"];
                            parentSponsoringSpot.InnerPhonograms.Add(innerPhonogram);
                        }
                    }
                }
            }

            // Rewrites the rows switched to show type 1 in one batch, the same way
            // TableToPhonograms does.
            if (phIdsToModify.Count > 0)
            {
                List<string> idString = new List<string>();
                foreach (int phId in phIdsToModify)
                {
                    idString.Add(phId.ToString());
                }
                ExecuteUpdateQuery(PhonogramsTable, "id IN (" + string.Join(", ", idString.ToArray()) + ")",
                                   new Dictionary<string, object>
                                       {
                                           {"type", Convert.ToInt32(SpotType.SponsoringSpot)}, {"text", ""}
                                       });
            }
            GetPhonogramsAtrributes(attrPredicate, phonogramsTempTable);
            ClearCovenanteeCache();
            return phonogramsTempTable;
        }

        /// <summary>
        /// Loads one plan's spots. Non-sponsoring rows go through TableToPhonograms and type 1 rows
        /// through TableToSponsoringSpots, and the merged list is sorted with
        /// PhonogramItemComparer.
        /// </summary>
        public List<Phonogram> GetPhonograms(MediaPlan mediaPlan)
        {

            // Ordering by plan_number and then plan_number_pos makes the first row of each key the
            // one with the lowest position. Its id becomes the spot's Id.
            DataTable dt = Select(string.Format("SELECT * FROM {0} WHERE mediaplan_id = {1} and type <> 1 ORDER BY plan_number, plan_number_pos", PhonogramsTable,
                                                mediaPlan == null ? DBNull.Value : (object) mediaPlan.Id));
            
            List<Phonogram> result = TableToPhonograms(dt, string.Format("mediaplan_id = {0}", mediaPlan.Id), false);
            
            // Sponsoring rows are ordered by plan_number_pos only. A child whose position sorts
            // before its parent's is dropped by TableToSponsoringSpots.
            dt = Select(string.Format("SELECT * FROM {0} WHERE mediaplan_id = {1} and type = 1 ORDER BY plan_number_pos", PhonogramsTable,
                                                mediaPlan == null ? DBNull.Value : (object)mediaPlan.Id));
            List<Phonogram> sponsoringSpots = TableToSponsoringSpots(dt, string.Format("mediaplan_id = {0}", mediaPlan.Id), false);

            result.AddRange(sponsoringSpots);
            result.Sort(new PhonogramItemComparer());
            return result;
        }

        /// <summary>
        /// Получение SimpleSpot. Не заполняются: включенные ролики, размещения, количество размещений
        /// </summary>
        public Phonogram GetSimpleSpot(int spotId)
        {
            string query = string.Format("SELECT * FROM {0} WHERE id = {1} ORDER BY plan_number, plan_number_pos",
                                         PhonogramsTable, spotId);
            DataTable dt = Select(query);
            // isReplacement true keeps the row even with plan_number 0 and no parent_id. This
            // predicate uses the alias p, unlike the plain column predicates of the other callers.
            List<Phonogram> result = TableToPhonograms(dt, string.Format("p.id = {0}", spotId), true);

            // An id with no row gives an empty list, and the method returns null.
            if (result.Count == 0)
            {
                return null;
            }

            return result[0];
        }

        /// <summary>
        /// Loads one sponsoring spot and its children. The row must have plan_number &gt;= 0 and no
        /// parent_id, or TableToSponsoringSpots returns nothing and null comes back. Children need
        /// a second query on parent_id because the first query returns only the parent row.
        /// </summary>
        private Phonogram GetSponsoringSpot(int spotId)
        {
            string query = string.Format("SELECT * FROM {0} WHERE id = {1} ORDER BY plan_number_pos", PhonogramsTable,
                                         spotId);
            DataTable dt = Select(query);
            List<Phonogram> sponsoringspotList = TableToSponsoringSpots(dt, string.Format("p.id = {0}", spotId), true);
            if (sponsoringspotList.Count == 0)
            {
                return null;
            }

            Phonogram sponsoringSpot = sponsoringspotList[0];

            // Selects just the columns that the item-building loop reads, in position order.
            query = string.Format("SELECT id, ph_id, text, duration, plan_number_pos  FROM {0} WHERE parent_id = {1} ORDER BY plan_number_pos",
                                PhonogramsTable, sponsoringSpot.Id);
            dt = Select(query);

            // Builds items the same way the builders do: ph_id selects an external phonogram,
            // otherwise text and duration (0 when null) form a TextPhonogram.
            foreach (DataRow dr in dt.Rows)
            {
                ReferenceSet<IPhonogramItem>.ReferenceItem innerPhonogram =
                    new ReferenceSet<IPhonogramItem>.ReferenceItem();
                innerPhonogram.Id = (int)dr["id"];
                innerPhonogram.Number = (short) dr["plan_number_pos"];
                int? phId = dr["ph_id"] as int?;
                if (phId.HasValue)
                {
                    innerPhonogram.Value =  GetExternalPhonogram(phId.Value);
                    innerPhonogram.PhId = phId.Value;
                }
                else
                {
                    TextPhonogram tfp = new TextPhonogram();
                    tfp.Text = dr["text"] as string;
                    tfp.Duration = (!dr.IsNull("duration") ? (int) dr["duration"] : 0);
                    innerPhonogram.Value = tfp;
                }

                sponsoringSpot.InnerPhonograms.Add(innerPhonogram);
            }
            return sponsoringSpot;
        }

        /// <summary>
        /// Replaces a spot's attributes with those linked to its DDB_ID through ph_to_attrvals,
        /// attrib_vals and attribs. Each attribute and value object is created once per id within
        /// this call and shared across rows, so values of one attribute hang off the same
        /// PhonogramAttribute.
        /// </summary>
        public void UpdatePhonogramAtrributes(Phonogram spot)
        {
            // Without a DDB_ID the method returns before clearing, so the existing attributes
            // stay.
            if (spot.DDB_ID == null)
                return;
            spot.Attributes.Clear();
            Dictionary<int, PhonogramAttribute> attributes = new Dictionary<int, PhonogramAttribute>();
            Dictionary<int, PhonogramAttributeValue> attributeValues = new Dictionary<int, PhonogramAttributeValue>();
            // Holds the full query text, filtered by pta.ph_id equal to DDB_ID.
            string attrPredicate = string.Format(
                @" SELECT av.id AS attrval_id, av.name AS attrval_name, a.id AS attr_id, a.name AS attr_name
                                            FROM ph_to_attrvals AS pta 
                                            INNER JOIN attrib_vals AS av ON av.id = pta.attrval_id
                                            INNER JOIN attribs AS a ON a.id = av.attr_id WHERE pta.ph_id = {0}", spot.DDB_ID.Value);
            DataTable dt = Select(attrPredicate);
            List<PhonogramAttributeValue> spotAttrValues = new List<PhonogramAttributeValue>();
            foreach (DataRow dr in dt.Rows)
            {
                int attrId = (int) dr["attr_id"];
                PhonogramAttribute pa;
                // The first row for an attribute id creates the attribute with that row's name.
                // Later rows reuse it.
                if (!attributes.TryGetValue(attrId, out pa))
                {
                    pa = new PhonogramAttribute(attrId);
                    pa.Name = (string) dr["attr_name"];
                    attributes[attrId] = pa;
                }

                int attrValId = (int) dr["attrval_id"];
                PhonogramAttributeValue pav;
                if (!attributeValues.TryGetValue(attrValId, out pav))
                {
                    pav = new PhonogramAttributeValue(attrValId, pa);
                    pav.Text = (string) dr["attrval_name"];
                    attributeValues[attrValId] = pav;
                }
                // Each row adds its value to the attribute's Values and to the list for
                // SetAttributes. For example, rows for values 4 and 9 of attribute 2 give one
                // attribute holding both values.
                pa.Values.Add(pav);
                spotAttrValues.Add(pav);
            }
            spot.SetAttributes(spotAttrValues);
        }

        #endregion
    }
}
