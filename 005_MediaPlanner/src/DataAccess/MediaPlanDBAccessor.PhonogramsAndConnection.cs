/*
 * Reads and writes phonograms and the media plan data tied to them, using the class's Select,
 * SelectScalar, ExecuteInsertQuery, ExecuteUpdateQuery and ExecuteDeleteQuery helpers. Phonograms
 * are stored as rows of inner items, plus a header row for sponsoring spots and rows in the
 * replacement table that link a spot to the phonogram replacing it. Saving goes top-down: removed
 * rows first, then the sponsoring header, so that inner items can refer to its id, then inner
 * items, then replacements. The file also loads attributes and replacement spots, maps used
 * discounts to rows, holds the connection string and per-instance caches, opens test connections,
 * reads the schema version and deletes or saves the positions of media plan blocks.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using MediaPlanner.ObjectModel;
using MessageSource = MediaPlanner.Utilities.ReportType;
using Solrovan.Sys;
using System.Collections.Generic;
using MediaPlanner.Collections;
using MediaPlanner.DataAccess;
using System.Security.Cryptography;
using Wintellect.PowerCollections;

namespace MediaPlanner.DataAccess
{
    public partial class MediaPlanDBAccessor : IDisposable
    {
        /// <summary>
        /// Loads attribute values for the phonogram rows matched by predicate and gives each
        /// phonogram in phonograms the list whose media plan id and plan number match its own.
        /// </summary>
        private void GetPhonogramsAtrributes(
            string predicate, IEnumerable<Phonogram> phonograms)
        {
            // Attributes are keyed by (attribute id, plan number), so one attribute id seen under
            // two plan numbers gives two separate objects.
            Dictionary<Pair<int, short>, PhonogramAttribute> attributes
                = new Dictionary<Pair<int, short>, PhonogramAttribute>();
            // Values are keyed the same way, so rows repeating a value under one plan number share
            // a single object.
            Dictionary<Pair<int, short>, PhonogramAttributeValue> values
                = new Dictionary<Pair<int, short>, PhonogramAttributeValue>();
            // Groups values by (media plan id, plan number); a null media plan id is a valid key
            // for phonograms with no media plan.
            Dictionary<Pair<int?, short>, List<PhonogramAttributeValue>> atrValsByMedia 
                = new Dictionary<Pair<int?, short>, List<PhonogramAttributeValue>>();
            
            // predicate is inserted as-is after WHERE and may refer to the phonogram table through
            // the alias p.
            String query = String.Format(@"
				SELECT av.id AS attrval_id, av.name AS attrval_name,
					a.id AS attr_id, a.name AS attr_name,
					p.plan_number AS plan_number,
					p.mediaplan_id as mediaplan_id
				FROM {0} AS p
				INNER JOIN ph_to_attrvals AS pta ON p.ph_id = pta.ph_id
				INNER JOIN attrib_vals AS av ON av.id = pta.attrval_id
				INNER JOIN attribs AS a ON a.id = av.attr_id
				WHERE {1}", PhonogramsTable, predicate);

            DataTable attributesTable = Select(query);
            foreach (DataRow row in attributesTable.Rows)
            {
                short planNumber = (short)row["plan_number"];
                int? mediaPlanId;

                // A DBNull media plan id becomes null so that these rows match phonograms whose
                // MediaPlan is null.
                if (row["mediaplan_id"] != DBNull.Value)
                    mediaPlanId = (int?)row["mediaplan_id"];
                else
                    mediaPlanId = null;

                int attrId = (int)row["attr_id"];
                var attrKey = new Pair<int, short>(attrId, planNumber);
                PhonogramAttribute attr;
                if (!attributes.TryGetValue(attrKey, out attr))
                {
                    attr = new PhonogramAttribute(attrId);
                    attr.Name = (string)row["attr_name"];
                    attributes[attrKey] = attr;
                }
                int attrValId = (int)row["attrval_id"];
                var attrValKey = new Pair<int, short>(attrValId, planNumber);
                PhonogramAttributeValue attrVal;
                if (!values.TryGetValue(attrValKey, out attrVal))
                {
                    attrVal = new PhonogramAttributeValue(
                        (int)row["attrval_id"], attr);
                    attrVal.Text = (string)row["attrval_name"];
                    values[attrValKey] = attrVal;
                }
                attr.Values.Add(attrVal);

                // Example: rows (attr 5, value 9, plan 2, media plan 7) and (attr 5, value 10,
                // plan 2, media plan 7) yield one attribute with key (5, 2), and the list under
                // key (7, 2) gets values 9 and 10.
                var mediaPllanKey = new Pair<int?, short>(mediaPlanId, planNumber);
                List<PhonogramAttributeValue> attrValsList;
                if (!atrValsByMedia.TryGetValue(mediaPllanKey, out attrValsList))
                {
                    attrValsList = new List<PhonogramAttributeValue>();
                    atrValsByMedia[mediaPllanKey] = attrValsList;
                }
                attrValsList.Add(attrVal);
            }

            foreach (Phonogram phonogram in phonograms)
            {
                // Builds the same kind of key from the phonogram, so it matches the grouping
                // above.
                Pair<int?, short> key = new Pair<int?, short>(
                    (phonogram.MediaPlan == null) ? null
                        : (int?)phonogram.MediaPlan.Id, 
                    phonogram.PlanNumber);
                List<PhonogramAttributeValue> phAttrValsList;
                // A phonogram with no matching rows is left alone; SetAttributes is not called
                // with an empty list.
                if (atrValsByMedia.TryGetValue(key, out phAttrValsList))
                {
                    phonogram.SetAttributes(phAttrValsList);
                }
            }
        }

		/// <summary>
		/// Deletes the rows of a phonogram and of its replacement spots. A negative Id marks an
		/// item never saved, so no row is deleted for it.
		/// </summary>
		public void DeletePhonogram(Phonogram phonogram)
		{
			// Items removed from the collection still have rows if they were saved, so they are
			// deleted along with the current ones.
			foreach (var item in phonogram.InnerPhonograms.RemovedItems)
			{
				if (item.Id >= 0)
				{
					ExecuteDeleteQuery(PhonogramsTable,
						"id = " + item.Id);
				}
			}

			foreach (var item in phonogram.InnerPhonograms)
			{
				if (item.Id >= 0)
				{
					ExecuteDeleteQuery(PhonogramsTable,
						"id = " + item.Id);
				}
			}

			// Each replacement row is deleted, then the replacing spot's own rows are deleted by a
			// recursive call.
			foreach (ReplacementSpot replacementSpot in phonogram.SubstSpots)
			{
				ExecuteDeleteQuery(ReplacementPhTable, "id = " + replacementSpot.Id);
				if (replacementSpot.Spot != null)
					DeletePhonogram(replacementSpot.Spot);
			}

			// Only a sponsoring spot has a header row under its own Id; for other types the rows
			// deleted above are all there is.
			if (
				// Если это спонсор, то удаляется соновная строка из таблицы фонограм,
				// где перечисленны остальные фонограммы спонсора.
				(phonogram.Type.SpotType == SpotType.SponsoringSpot))
			{
				ExecuteDeleteQuery(PhonogramsTable,
						"id = " + phonogram.Id);
			}
		}

		/// <summary>
		/// Writes the header row of a sponsoring spot: position 0, holding a zero-length text item
		/// with the phonogram's text. It inserts when Id is 0 or less and updates otherwise.
		/// </summary>
		private void UpdateSponsoring(Phonogram phonogram)
		{
			// Создание строки с общими данными о фонограмме спонсора
			var item = new ReferenceSet<IPhonogramItem>.ReferenceItem();
			item.Number = 0;
			item.Value = new TextPhonogram { Duration = 0, Text = phonogram.Text };
			if (phonogram.Id <= 0)
			{

				int id = ExecuteInsertQuery(
					PhonogramsTable, 
					GetPhonogramItemParams(phonogram, item));
			
				// An insert that returns 0 leaves the Id and PlanNumber unchanged, so the next
				// save tries to insert again.
				if (id == 0)
					return;

				phonogram.Id = id;
			}
			else
			{
				ExecuteUpdateQuery(PhonogramsTable,
					"id = " + phonogram.Id,
					GetPhonogramItemParams(phonogram, item));
			}

			// Runs after the header is written, so the header keeps the old plan number, while
			// inner items written afterwards get plan number 0.
			phonogram.PlanNumber = 0;
		}

		/// <summary>
		/// Saves each inner item: saved items (Id 0 or more) are updated, unsaved ones are inserted
		/// and take the returned id if it is not 0, so a failed insert is tried again on the next
		/// save.
		/// </summary>
		private void UpdateInnerPhonograms(Phonogram phonogram)
		{
			foreach (var item in phonogram.InnerPhonograms)
			{
				if (item.Id >= 0)
				{
					ExecuteUpdateQuery(PhonogramsTable,
						"id = " + item.Id,
						GetPhonogramItemParams(phonogram, item));
				}
				else
				{
					int id = ExecuteInsertQuery(
						PhonogramsTable,
						GetPhonogramItemParams(phonogram, item));
					if (id != 0)
						item.Id = id;
				}
			}
		}
		
        /// <summary>
        /// Saves a phonogram: deletes removed items and their replacements, writes the sponsoring
        /// header before the inner items so that they get its id as parent_id, then saves each
        /// replacement spot.
        /// </summary>
        public void UpdatePhonogram(Phonogram phonogram)
		{
			foreach (var item in phonogram.InnerPhonograms.RemovedItems)
			{
				if (item.Id >= 0)
				{
					ExecuteDeleteQuery(PhonogramsTable,
						"id = " + item.Id);
					// A removed item may have been replaced; when both the replacement row and its
					// new spot were saved, both rows go too.
					var spot = phonogram.SubstSpots.Find(
						delegate(ReplacementSpot s)
						{
							return s.SpotId == item.Id;
						});
					if (spot != null && spot.Id > 0 && spot.NewSpotId > 0)
					{
						ExecuteDeleteQuery(PhonogramsTable,
							"id = " + spot.NewSpotId);
						ExecuteDeleteQuery(ReplacementPhTable,
							"id = " + spot.Id);
					}
				}
			}

			if (phonogram.Type.SpotType == SpotType.SponsoringSpot)
			{
				UpdateSponsoring(phonogram);
			}

			UpdateInnerPhonograms(phonogram);

			// Replacement spots with no Spot have nothing to write and are skipped.
			foreach (ReplacementSpot replacementSpot in phonogram.SubstSpots)
			{
				if (replacementSpot.Spot == null)
					continue;

				// The spot's plan number is kept here and set to 0 while its rows are written, so
				// they are stored with plan number 0.
				short spotNumber = replacementSpot.Spot.PlanNumber;
				replacementSpot.Spot.PlanNumber = 0;

				if (replacementSpot.Spot.Type.SpotType == SpotType.SponsoringSpot)
				{
					UpdateSponsoring(replacementSpot.Spot);

					// A replacement with Id 0 is new: it is linked to the parent phonogram's Id
					// before its row is inserted.
					if (replacementSpot.Id == 0)
					{
						replacementSpot.SpotId = phonogram.Id;
						int replSpotId = ExecuteInsertQuery(
							ReplacementPhTable,
							GetReplacementSpotsParams(replacementSpot));
						// If the insert fails, this skips the inner items and the plan number
						// restore for this spot.
						if (replSpotId == 0)
							continue;

						replacementSpot.Id = replSpotId;
					}
					else
					{
						ExecuteUpdateQuery(
							ReplacementPhTable,
							"id = " + replacementSpot.Id,
							GetReplacementSpotsParams(replacementSpot));
					}
					UpdateInnerPhonograms(replacementSpot.Spot);
				}
				else
				{

					// Items of a non-sponsoring replacement are handled by the state of the
					// replacement row and of the item; a saved item under an unsaved replacement
					// matches no branch and is not written.
					foreach (var replItem in replacementSpot.Spot.InnerPhonograms)
					{
						if (replacementSpot.Id == 0 && replItem.Id < 0)
						{
							// New replacement and new item: the item row is inserted first,
							// because the replacement row needs its id.
							int replacementId = ExecuteInsertQuery(
								PhonogramsTable,
								GetPhonogramItemParams(replacementSpot.Spot, replItem));
							if (replacementId != 0)
							{
								// The parent item with the same Number is the one being replaced;
								// for example replacement item 2 links to parent inner item 2.
								// With no such parent no replacement row is inserted.
								ReferenceSet<IPhonogramItem>.ReferenceItem parentReference
									= phonogram.InnerPhonograms.FindReference(
									parentRef => (parentRef.Number == replItem.Number));
								if (parentReference != null)
								{
									replacementSpot.SpotId = parentReference.Id;
									replacementSpot.Spot.Id = replacementId;
									int replSpotId = ExecuteInsertQuery(
										ReplacementPhTable,
										GetReplacementSpotsParams(replacementSpot));
									if (replSpotId != 0)
									{
										replacementSpot.Id = replSpotId;
									}
								}
							}
						}
						else if (replacementSpot.Id > 0 && replItem.Id < 0)
						{
							// A saved replacement with an unsaved item reuses the phonogram row
							// already recorded in NewSpotId; with no such id nothing is written.
							if (replacementSpot.NewSpotId > 0)
							{
								replItem.Id = replacementSpot.NewSpotId;
								ExecuteUpdateQuery(
									ReplacementPhTable,
									"id = " + replacementSpot.Id,
									GetReplacementSpotsParams(replacementSpot));
								ExecuteUpdateQuery(PhonogramsTable,
									"id = " + replItem.Id,
									GetPhonogramItemParams(replacementSpot.Spot, replItem));
							}
						}
						else if (replacementSpot.Id > 0 && replItem.Id >= 0)
						{
							ExecuteUpdateQuery(
								ReplacementPhTable,
								"id = " + replacementSpot.Id,
								GetReplacementSpotsParams(replacementSpot));
							ExecuteUpdateQuery(PhonogramsTable,
								"id = " + replItem.Id,
								GetPhonogramItemParams(replacementSpot.Spot, replItem));
						}
					}
				}
				// Puts back the plan number saved at the top of the loop.
				replacementSpot.Spot.PlanNumber = spotNumber;
			}
		}

        /// <summary>
        /// Builds the column values of one phonogram row from the phonogram's shared fields and the
        /// item's own parameters; the item's Number becomes plan_number_pos.
        /// </summary>
        private Dictionary<string, object> GetPhonogramItemParams(
            Phonogram phonogram, 
            ReferenceSet<IPhonogramItem>.ReferenceItem item)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            // A missing media plan or covenantee is written as DBNull.
            parameters.Add("mediaplan_id", phonogram.MediaPlan == null
                ? (object)DBNull.Value
                : (object)phonogram.MediaPlan.Id);
            parameters.Add("covenantee_id", phonogram.CovenanteeID == null
               ? (object)DBNull.Value
               : (object)phonogram.CovenanteeID);
            parameters.Add("type", phonogram.Type.ShowType);
            parameters.Add("plan_number", phonogram.PlanNumber);
            parameters.Add("plan_number_pos", item.Number);

            parameters.Add("placement_method", (int)phonogram.PlacementMethod);
            parameters.Add("use_planned_duration", phonogram.UsePlannedDuration);

            if (phonogram.Type.SpotType == SpotType.SponsoringSpot)
            {
                // Only sponsoring items after the header (Number above 0) get parent_id, and it is
                // DBNull while the header has not been saved.
                if (item.Number > 0)
                    // Если это не основная строка (номер = 0), то в parent_id 
                    // указывается id фонограммы из строки spot.
                    parameters.Add("parent_id", phonogram.Id <= 0 ? (object)DBNull.Value : (object)phonogram.Id);
            }
            if (item.Value != null)
            {
                // Keys from the item value are added with Dictionary.Add, which throws
                // ArgumentException if one repeats a key set above.
                foreach (KeyValuePair<string, object> param in item.Value.GetParameters())
                {
                    parameters.Add(param.Key, param.Value);
                }
            }
            // ph_id is always sent, as DBNull when the item value did not supply it.
            if (!parameters.ContainsKey("ph_id"))
                parameters.Add("ph_id", DBNull.Value);

            return parameters;
        }

        /// <summary>
        /// Returns true when mp_positions has a row with the phonogram's media plan id and plan
        /// number; null or plan-less phonograms return false without a query.
        /// </summary>
        public bool CheckPhonogramInUse(Phonogram ph)
        {
            if (ph == null || ph.MediaPlan == null)
            {
                return false;
            }

            string sentense = @"
				SELECT COUNT(*) 
				FROM mp_positions 
				WHERE mediaplans_id = @mediaplans_id AND plan_number = @plan_number";
			

			Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["mediaplans_id"] = ph.MediaPlan.Id;
            parameters["plan_number"] = ph.PlanNumber;
            // COUNT(*) comes back as an object, so it goes through Convert.ToInt32 before the
            // comparison.
            return Convert.ToInt32(SelectScalar(sentense, parameters)) > 0;
			
        }

        /// <summary>
        /// Returns the attributes with their names only; no values are loaded.
        /// </summary>
        public List<PhonogramAttribute> GetAttributes()
        {
            // Выбор только атрибутов, где type=1 (внутренний признак)
            string sentense = "SELECT id, name FROM attribs WHERE type=1";
            DataTable table = Select(sentense);
            List<PhonogramAttribute> attributes = new List<PhonogramAttribute>();
            foreach (DataRow row in table.Rows)
            {
                PhonogramAttribute attribute = new PhonogramAttribute((int) row["id"]);
                attribute.Name = (string) row["name"];
                attributes.Add(attribute);
            }
            return attributes;
        }

        /// <summary>
        /// Column values of a replacement row; Spot must not be null, since new_spot_id comes from
        /// Spot.Id.
        /// </summary>
        private Dictionary<string, object> GetReplacementSpotsParams(ReplacementSpot item)
        {
            return new Dictionary<string, object>
                       {                           
                           {"schedule_id", item.ScheduleId},
                           {"spot_id", item.SpotId},
                           {"new_spot_id", item.Spot.Id},
                           {"used", item.LocalSpotUsed}
                       };
        }

        /// <summary>
        /// Loads the replacement rows whose spot_id equals spot.Id. The replacing spot is loaded as
        /// sponsoring or simple according to the type of spot, the spot being replaced.
        /// </summary>
        private List<ReplacementSpot> GetReplacementSpots(Phonogram spot)
        {
            List<ReplacementSpot> spotsList = new List<ReplacementSpot>();
            string sentense = String.Format(
                "SELECT *" +
                "FROM {0} WHERE spot_id={1}", ReplacementPhTable, spot.Id);
            DataTable table = Select(sentense);
            foreach (DataRow row in table.Rows)
            {
                ReplacementSpot newSpot = new ReplacementSpot();
                newSpot.Id = (int)row["id"];
                newSpot.ScheduleId = (int)row["schedule_id"];
                newSpot.SpotId = (int)row["spot_id"];
                int spotId = (int)row["new_spot_id"];
                // A new_spot_id of 0 or less leaves Spot null.
                if (spotId > 0)
                {
                    newSpot.Spot = (SpotType.SponsoringSpot == spot.Type.SpotType)
                                       ? GetSponsoringSpot((int)row["new_spot_id"])
                                       : GetSimpleSpot((int)row["new_spot_id"]);
                }
                newSpot.LocalSpotUsed = (bool)row["used"];
                spotsList.Add(newSpot);
            }
            return spotsList;
        }

        /// <summary>
        /// Loads replacements whose replacing phonogram belongs to the given media plan, using the
        /// type of that replacing phonogram's own row to choose how to load it.
        /// </summary>
        private List<ReplacementSpot> GetReplacementSpots(int mediaplanId)
        {
            List<ReplacementSpot> spotsList = new List<ReplacementSpot>();
            string sentense = String.Format(
                "select mp_rep.*, mp_ph.type as type from mp_phonograms as mp_ph, " +
				" mp_replacement as mp_rep where mp_rep.new_spot_id = mp_ph.id and " +
				" mp_ph.mediaplan_id={0}", mediaplanId);
            DataTable table = Select(sentense);
            foreach (DataRow row in table.Rows)
            {
                ReplacementSpot newSpot = new ReplacementSpot();
                newSpot.Id = (int)row["id"];
                newSpot.ScheduleId = (int)row["schedule_id"];
                newSpot.SpotId = (int)row["spot_id"];
                int spotId = (int)row["new_spot_id"];
				// The type column is read through Convert.ToInt32, so any integer column type can
				// be cast to SpotType.
				SpotType spotType = (SpotType)Convert.ToInt32(row["type"]);
                if (spotId > 0)
                {
					newSpot.Spot = (SpotType.SponsoringSpot == spotType)
                                       ? GetSponsoringSpot((int)row["new_spot_id"])
                                       : GetSimpleSpot((int)row["new_spot_id"]);
                }
                newSpot.LocalSpotUsed = (bool)row["used"];
                spotsList.Add(newSpot);
            }
            return spotsList;
        }


        /// <summary>
        /// Добавляет в бд полученную скидку, которая действует
        /// на планируемую выгрузку
        /// </summary>
        /// <param name="usedDiscount">скидка действующая на выгрузку</param>
        /// <returns>идентификатор добавленной записи</returns>
        public int AddUsedDiscount(UsedDiscount usedDiscount)
        {
            // Returns whatever the insert helper returns for the new row.
            int record = ExecuteInsertQuery(
                UsedDiscountsTable,
                GetUsedDiscountParams(usedDiscount));

            return record;
        }
        /// <summary>
        /// Удаляет из списка скидок выбранную
        /// </summary>
        /// <param name="discount"></param>
        public void DeleteUsedDiscount(UsedDiscount discount)
        {
            ExecuteDeleteQuery(
                UsedDiscountsTable,
                "id = "+ discount.Id);
        }

        /// <summary>
        /// Overwrites all mapped columns of the row with the discount's Id.
        /// </summary>
        public void UpdateUsedDiscount(UsedDiscount usedDiscount)
        {
            ExecuteUpdateQuery(
                UsedDiscountsTable,
                "id = " + usedDiscount.Id,
                GetUsedDiscountParams(usedDiscount));  
        }

        /// <summary>
        /// Loads the used discounts of one plan and points each at that plan object, without
        /// reloading it.
        /// </summary>
        private List<UsedDiscount> GetUsedDiscounts(MediaPlan plan)
        {
            List<UsedDiscount> items = GetAllRows(
                UsedDiscountsTable,
                delegate(DataRow row)
                {
                    UsedDiscount usedDiscount = RowToUsedDiscount(row);
                    usedDiscount.MediaPlan = plan;
                    return usedDiscount;
                },
                "mediaplans_id = " + plan.Id);
            return items;
        }

        /// <summary>
        /// Discount and MediaPlan must be set. Value is stored twice: cast to short, which cuts off
        /// the fraction, and as a double; for 7.6 manager_value gets 7 and manager_value_f gets
        /// 7.6.
        /// </summary>
        private Dictionary<string, object> GetUsedDiscountParams(
            UsedDiscount usedDiscount)
        {
            return new Dictionary<string, object>
                       {
                           {"manager_value", (short)usedDiscount.Value},
                           {"manager_value_f", (double)usedDiscount.Value},
                           {"discount_values_id", usedDiscount.Discount.Id},
                           {"mediaplans_id", usedDiscount.MediaPlan.Id}
                       };
        }

        /// <summary>
        /// Reads only manager_value_f, so the fraction survives a round trip; MediaPlan is left for
        /// the caller to set.
        /// </summary>
        private UsedDiscount RowToUsedDiscount(DataRow row)
        {
            int id = (int) row["id"];
            return new UsedDiscount(id)
                       {
                           Discount = GetDiscountValue((int) row["discount_values_id"]),
                           MediaplanId = (int) row["mediaplans_id"],
                           Value = (double) row["manager_value_f"],           
                       };
        }

        /// <summary>
        /// Получает список скидок, которые дейсвуют на некоторый план выгрузки
        /// </summary>
        /// <param name="value">Действующая скидка</param>
        public List<UsedDiscount> GetUsedDiscounts(DiscountValue value)
        {
            List<UsedDiscount> items = GetAllRows(
                UsedDiscountsTable,
                delegate(DataRow row)
                {
                    UsedDiscount usedDiscount = RowToUsedDiscount(row);
                    // Each row loads its media plan through GetMediaPlan, one call per row.
                    usedDiscount.MediaPlan = GetMediaPlan((int)row["mediaplans_id"]);
                    return usedDiscount;
                },
                "discount_values_id = " + value.Id);
            return items;
        }

        /// <summary>
        /// Получает все используемые скидки
        /// </summary>
        public List<UsedDiscount> GetUsedDiscounts()
        {
            List<UsedDiscount> items = GetAllRows(
                UsedDiscountsTable,
                delegate(DataRow row)
                {
                    // Discounts loaded here carry only MediaplanId; MediaPlan is not set.
                    return RowToUsedDiscount(row);
                });
            return items;
        }

        /// <summary>
        /// Each accessor instance keeps its own caches, keyed by int id.
        /// </summary>
        private Dictionary<int, Covenantee> covenanteeCache 
            = new Dictionary<int,Covenantee>();
        private Dictionary<int, MediaPlan> mediaPlansCache 
            = new Dictionary<int,MediaPlan>();
        /// <summary>
        /// Empty until set by a constructor or ConnectionString; CreateConnection uses whatever
        /// value it holds at call time.
        /// </summary>
        private string connectionString = string.Empty;
        private Dictionary<int, User> usersCache
            = new Dictionary<int,User>();
		private Dictionary<int, TariffScale> tariffScaleCache
			= new Dictionary<int, TariffScale>();

        /// <summary>
        /// Leaves the connection string empty, so ConnectionString must be set before a connection
        /// is opened.
        /// </summary>
        public MediaPlanDBAccessor(MediaPlannerControl component)
        {
            this.component = component;
        }

        /// <summary>
        /// Представляет соединение с базой данных
        /// </summary>
        /// <param name="component">Класс представляющий основной компонент</param>
        /// <param name="connectionString">Строка подключения к бд</param>
        public MediaPlanDBAccessor(MediaPlannerControl component, string connectionString)
        {
            this.component = component;
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Строка подключения
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return connectionString;
            }
            set
            {
                connectionString = value;
            }
        }

        /// <summary>
        /// Проверяет, нормально ли происходит подключение к бд
        /// </summary>
        /// <returns>true - подключение проходит нормально, false - в противном случае</returns>
        public bool CheckConnection()
        {
            // The using block disposes the connection even when opening fails and false is
            // returned.
            using (SqlConnection sqlConnection = CreateConnection())
            {
                if (!OpenConnection(sqlConnection))
                {
                    return false;
                }
                CloseConnection(sqlConnection);
            }
            return true;
        }

        private SqlConnection CreateConnection()
        {
            return new SqlConnection(connectionString);
        }

        /// <summary>
        /// Returns false on failure instead of throwing; the error text and stack trace are sent to
        /// the component's callback table, so component must be set.
        /// </summary>
        private bool OpenConnection(SqlConnection dbConnection)
        {
            try
            {
                if( dbConnection==null)
                {
                    DebugLog.DoDbgLog("MEDIA_PLANNER", "MSG", "Can`t create connection", EVT_LOG_TYPE.DBG_LOG);
                    return false;
                }
                dbConnection.Open();
            }
            catch (Exception e)
            {
                var message = String.Format("Error connecting to database: {0}\n{1}", e.Message,e.StackTrace);
                component.CallbackTable.SendMessage(MessageSource.MediaPlannerComponent, message);
                return false;
            }
            return true;
        }

        private void CloseConnection(SqlConnection dbConnection)
        {
            if (dbConnection==null)
            {
                DebugLog.DoDbgLog("MEDIA_PLANNER", "MSG", "Can`t close connection", EVT_LOG_TYPE.DBG_LOG);
                return;
            }
            dbConnection.Close();
        }

        /// <summary>
        /// Получает актуальную версию базы данных.
        /// </summary>
        /// <returns>Если не получилось получить версию базы данных,
        /// то возвращает 0.</returns>
        public int GetActualDbVersion()
        {
            // Takes the highest veri recorded for this component's name.
            DataTable dbVersion = Select(string.Format("select top 1 veri from {0} where name = '{1}'  order by veri desc", DbVersions, component.ComponentName));
            if (dbVersion == null) return 0;
            if (dbVersion.Rows.Count==0) return 0;
            int version = 0;
            // A value that cannot be converted, such as DBNull, throws inside Convert.ToInt32 and
            // is caught, so the method returns 0.
            try
            {
                version = Convert.ToInt32(dbVersion.Rows[0]["veri"]);
            }
            catch
            {
            }
            return version;
        }


        #region Функци работы с БД таблицей mediaplans

		public int GetCountPositions(MediaPlan mediaPlan)
		{
			// Counts by loading every position row of the plan into the table.
			DataTable table = Select("SELECT * FROM mp_positions WHERE mediaplans_id = " + mediaPlan.Id);
			return table.Rows.Count;
		}

		#endregion

		#region Функции работы с БД таблицей RackPositions

		/// <summary>
		/// Deletes the position rows of the block, both removed and current; unsaved positions
		/// (negative Id) are skipped.
		/// </summary>
		public void DeleteMediaPlanBlock(MediaPlanBlock block)
		{
			foreach (var p in block.Phonograms.RemovedItems)
			{
				if (p.Id >= 0) ExecuteDeleteQuery(PositionsTable, "id = " + p.Id);
			}

			foreach (var p in block.Phonograms)
			{
				if (p.Id >= 0) ExecuteDeleteQuery(PositionsTable, "id = " + p.Id);
			}
		}

        /// <summary>
        /// Deletes removed positions first, then updates saved positions or inserts new ones, and
        /// refreshes the attributes of each. For new positions the id returned by the insert is
        /// kept, and attributes are written only when the insert gave an id.
        /// </summary>
        public void UpdateMediaPlanBlock(MediaPlanBlock block)
        {
            foreach (var p in block.Phonograms.RemovedItems)
            {
                if (p.Id >= 0) ExecuteDeleteQuery(PositionsTable, "id = " + p.Id);
            }
			
			foreach(var p in block.Phonograms)
			{			  			
				// Parameters are built before the branch, so an insert writes the values the
				// position had with its unsaved id.
				var par = GetBlockItemParams(block, p);
				if (p.Id >= 0)
				{
					ExecuteUpdateQuery(PositionsTable, "id = " + p.Id, par);
                    UpdatePositionAttribute(p.Id, p);
				}
				else
				{
                    var position_id = ExecuteInsertQuery(PositionsTable, par);
                    if (position_id > 0)
                    {
                        var oldId = p.Id;
                        p.Id = position_id;
                        // The collection gets the old negative id together with the item that now
                        // carries the new id.
                        block.Phonograms.Update(oldId, p);
                        UpdatePositionAttribute(position_id, p);
                    }
				}
			}
        }
        
        #endregion
    }
}
