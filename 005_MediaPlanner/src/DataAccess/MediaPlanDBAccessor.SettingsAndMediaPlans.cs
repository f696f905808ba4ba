/*
 * Reads and writes the media planner's database rows for position attributes, external phonograms
 * and their attribute values, settings, report templates, tariff base costs and media plans.
 * Writes mostly build a column dictionary in a private Get...Params helper and pass it to
 * ExecuteInsertQuery or ExecuteUpdateQuery. Reads build a filter or query for Select or GetAllRows
 * and turn each row into an object with a matching RowTo... method. Media plans looked up by id
 * are kept in the shared mediaPlansCache, so repeated lookups return the same object. Setting
 * values are stored as BinaryFormatter bytes and read back through a binder that limits which
 * types may be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using MediaPlanner.ObjectModel;
using Day = MediaPlanner.ObjectModel.Day;
using PlanType = MediaPlanner.ObjectModel.MediaPlanType;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using Solrovan.Sys;
using MediaPlanner.Collections;

namespace MediaPlanner.DataAccess
{
    public partial class MediaPlanDBAccessor : IDisposable
    {
        /// <summary>
        /// For each schedule id in item.Parameters, skips schedules that do not belong to the
        /// phonogram's plan, then inserts or updates that schedule's attribute row. Finally it
        /// deletes the position's rows for any schedule not written in this call. A Daily plan
        /// accepts only its own Schedule id. Other plans accept id -1, and accept any id when the
        /// plan has no Network or no ScheduleItems entry for it; otherwise the id must appear in
        /// that entry's list.
        /// </summary>
        public void UpdatePositionAttribute(int positionId, ReferenceSet<Phonogram>.ReferenceItem item)
        {
            // Holds the schedule ids actually written, as strings, so they can be joined into the
            // NOT IN list of the final delete.
            List<string> schedulesIds = new List<string>();
            foreach (var schedule in item.Parameters)
            {
                if (item.Value != null && item.Value.MediaPlan != null)
                {
                    if (item.Value.MediaPlan.PlanType == PlanType.Daily)
                    {
                        // A daily plan with no Schedule skips this check, so every schedule id is
                        // written for it.
                        if (item.Value.MediaPlan.Schedule != null && item.Value.MediaPlan.Schedule.Id != schedule)
                        {
                            DebugLog.DoDbgLog("MEDIA_PLANNER", "MSG", string.Format("Mediaplan {0} contains other schedule (scheduleId:{1}) data", item.Value.MediaPlan.Name, schedule), EVT_LOG_TYPE.EVT_WRN);
                            continue;
                        }
                    }
                    else if (schedule != -1 && item.Value.MediaPlan.Network != null && item.Value.MediaPlan.ScheduleItems.ContainsKey(item.Value.MediaPlan.Network.Id))
                    {
                        // The network's entry in ScheduleItems lists the schedules this plan
                        // covers; a schedule missing from it is logged and skipped.
                        List<Schedule> renderedSchedules = item.Value.MediaPlan.ScheduleItems[item.Value.MediaPlan.Network.Id];
                        if (!renderedSchedules.Exists(testSched => testSched.Id == schedule))
                        {
                            DebugLog.DoDbgLog("MEDIA_PLANNER", "MSG", string.Format("Mediaplan {0} contains other schedule (scheduleId:{1}) data", item.Value.MediaPlan.Name, schedule), EVT_LOG_TYPE.EVT_WRN);
                            continue;
                        }
                    }
                }

                // ScheduleId and PositionId are set on the attribute before the columns are built,
                // so the stored row always points at this position and schedule.
                PositionAttribute attr = item[schedule];
                attr.ScheduleId = schedule;
                attr.PositionId = positionId;
                Dictionary<string, object> data = GetPositionAttribute(attr);
                // A non-negative Id means the row already exists; otherwise the insert's returned
                // id is written back, so a second call updates instead of inserting again.
                if (attr.Id >= 0)
                {
                    ExecuteUpdateQuery(PositionReplacementTable, "id = " + attr.Id, data);
                }
                else
                {
                    attr.Id = ExecuteInsertQuery(PositionReplacementTable, data);
                }

                schedulesIds.Add(schedule.ToString());
            }

            // When no schedule was written, the delete is skipped; the join would otherwise give
            // an empty "not in ()" list. With position 7 and schedules 3 and 5 written, the filter
            // is "position_id = 7 and schedules_id not in (3, 5)".
            if (schedulesIds.Count > 0)
            {
                string idsString = string.Join(", ", schedulesIds.ToArray());
                ExecuteDeleteQuery(PositionReplacementTable, string.Format("position_id = {0} and schedules_id not in ({1})", positionId, idsString));
            }
        }

        /// <summary>
        /// Maps a block and its reference item to block row columns; the item's Number is narrowed
        /// to short for block_number, and its Version is stored with it.
        /// </summary>
        private Dictionary<string , object> GetBlockItemParams(MediaPlanBlock block, ReferenceSet<Phonogram>.ReferenceItem item)
        {
            return new Dictionary<string, object>()
            { 
                {"grid_blocks_id", block.GridBlock.Id},
                {"mediaplans_id", block.MediaPlan.Id},
                {"users_id", block.User.Id},
                {"grid_clock_pos_id", block.PositionId},
                {"date", block.Date},
                {"block_number", (short) item.Number},
                {"plan_number", item.Value.PlanNumber},
                {"first", block.First},
            {"version", item.Version}
            };
        }

        /// <summary>
        /// Column names here are the ones UpdatePositionAttribute writes to
        /// PositionReplacementTable.
        /// </summary>
        private Dictionary<string, object> GetPositionAttribute(PositionAttribute attr)
        {
            return new Dictionary<string, object>() 
            { 
                {"position_id", attr.PositionId},
                {"schedules_id", attr.ScheduleId},
                {"release_date", attr.ReleaseDate},
                {"placementMethod", attr.Placement},
                {"released", attr.Released},
                {"is_bonus", attr.Bonus}
            };
        }

        /// <summary>
        /// True when PositionsTable has at least one row for the phonogram's plan, plan number and
        /// the given version.
        /// </summary>
        public bool SpotExistsInVersion(Phonogram ph, int version)
        {
            DataTable dt = this.Select(string.Format("SELECT id FROM {0} WHERE mediaplans_id={1} and plan_number={2} and version={3}", PositionsTable, ph.MediaPlan.Id, ph.PlanNumber, version));
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Deletes every PositionsTable row that SpotExistsInVersion would find for the same
        /// phonogram and version.
        /// </summary>
        public void RemoveAllSpotFromVersion(Phonogram ph, int version)
        {
            ExecuteDeleteQuery(PositionsTable, String.Format("mediaplans_id={0} and plan_number={1} and version={2}", ph.MediaPlan.Id, ph.PlanNumber, version));

        }

        /// <summary>
        /// When no row has the id, an ExternalPhonogram holding only that id is returned instead of
        /// null.
        /// </summary>
        public ExternalPhonogram GetExternalPhonogram(int id)
        {
            DataTable dt = Select("SELECT * FROM " + PHTable + " WHERE id = " + id);
            if (dt.Rows.Count > 0)
            {
                return RowToExternalPhonogram(dt.Rows[0]);
            }
            return new ExternalPhonogram(id);
        }

        public List<ExternalPhonogram> GetExternalPhonograms(Control control)
        {
            // Trailer ids are requested from the component's callback table, keyed by the
            // control's window handle as an int.
            int[] trailOffers = component.CallbackTable.GetTrailers(control.Handle.ToInt32());
            if (trailOffers != null && trailOffers.Length > 0)
            {
                string filterString = "";
                foreach (int id in trailOffers)
                {
                    filterString += "id = " + id.ToString() + " OR ";
                }

                // Drops the trailing " OR " (four characters). Ids 4 and 9 give "id = 4 OR id = 9
                // OR ", trimmed to "id = 4 OR id = 9".
                filterString = filterString.Substring(0, filterString.Length - 4);

                return GetAllRows(PHTable, RowToExternalPhonogram, filterString);
            }
            // A null or empty id array yields an empty list, and no query runs.
            return new List<ExternalPhonogram>();
        }

        /// <summary>
        /// Copies the phonogram columns, then runs one more query for this phonogram's attribute
        /// values. Duration uses integer division, so 12500 becomes 12. Any nonzero Deleted value
        /// marks the phonogram removed. ID_Number is read with "as", so a NULL becomes null; the
        /// other direct casts need non-null values.
        /// </summary>
        private ExternalPhonogram RowToExternalPhonogram(DataRow row)
        {
            int id = (int)row["id"];
            ExternalPhonogram ph = new ExternalPhonogram(id);
            ph.Name = (string)row["Name"];
            ph.RemovedFlag = ((int)row["Deleted"] == 0 ? false : true);
            ph.FileName = (string)row["FileName"];
            ph.PlannedDuration = (int)row["Duration"] / 1000;
            ph.SampleSize = (int)row["SmplSize"];
            ph.Frequency = (int)row["Freq"];
            ph.PhStart = (int)row["Ph_Start"];
            ph.PhStop = (int)row["Ph_Stop"];
            ph.PhStartThis = (int)row["StartThis"];
            ph.PhStartNext = (int)row["StartNext"];
            ph.DDB_ID = (int)row["DDB_ID"];
            ph.ID_Number = row["ID_Number"] as string;

            // Joins each linked attribute value to its attribute definition, so that every row
            // carries the attribute's NICK and the value's Name.
            string commandText = "select " + "ATTRIBS.Type, ATTRIBS.NICK, ATTRIB_VALS.Name," +
                "ATTRIB_VALS.attr_id from PH_TO_ATTRVALS " +
                                 "JOIN ATTRIB_VALS on PH_TO_ATTRVALS.attrval_id = ATTRIB_VALS.id " +
                                 "JOIN ATTRIBS on ATTRIB_VALS.attr_id = ATTRIBS.id " +
                                 "where PH_TO_ATTRVALS.ph_id = " + id;
            DataTable dt = Select(commandText);
            string attrNick;
            foreach (DataRow attrValRow in dt.Rows)
            {
                // A NULL NICK becomes an empty string, and the row is skipped.
                attrNick = attrValRow.IsNull("NICK") ? string.Empty : (string)attrValRow["NICK"];
                if (!string.IsNullOrEmpty(attrNick))
                {
                    switch (attrNick)
                    {
                        // CATEGORY and ARTIST are overwritten, so the last matching row wins.
                        // VOCAL and ACTIVITY are joined with ';' instead: rows "A" then "B" give
                        // "A;B".
                        case "CATEGORY": ph.Category = (string)attrValRow["Name"]; break;
                        case "ARTIST": ph.Cast = (string)attrValRow["Name"]; break;
                        case "VOCAL":
                            {
                                if (!string.IsNullOrEmpty(ph.Voice))
                                {
                                    ph.Voice += ";";
                                }
                                ph.Voice += (string)attrValRow["Name"];
                                break;
                            }
                        case "ACTIVITY":
                            {
                                if (!string.IsNullOrEmpty(ph.Activity))
                                {
                                    ph.Activity += ";";
                                }
                                ph.Activity += (string)attrValRow["Name"];
                                break;
                            }
                        default:
                            // Inside the foreach, continue goes straight to the next attribute
                            // row, which here has the same effect as break.
                            continue;
                    }
                }
            }
            return ph;
        }

        /// <summary>
        /// Inserts an attribute definition only when none with the same nick and type exists, all
        /// in one batch. Name and nick are sent as parameters, with null turned into DBNull.Value.
        /// The type is formatted straight into the text.
        /// </summary>
        public void CreateAttribute(string name, string nick, int type)
        {
            string query = string.Format("IF NOT EXISTS (SELECT ID FROM {0} WHERE NICK=@nick AND TYPE={1}) ", AttributesTable, type);
            query += "BEGIN ";
            query += string.Format("INSERT INTO {0} (Name,Type,Nick) VALUES (@name,{1},@nick) ", AttributesTable, type);
            query += "END";
            Dictionary<string, object> queryParams = new Dictionary<string, object>();
            queryParams["name"] = (object)name ?? DBNull.Value;
            queryParams["nick"] = (object)nick ?? DBNull.Value;
            SafeExecuteQuery(query.ToString(), queryParams);
        }

        #region "Settings"

        /// <summary>
        /// A null Value is ignored. Otherwise it updates the row matching the name, with quotes
        /// doubled for the literal and null treated as an empty name. When no row was affected, it
        /// inserts one and stores the new id on the setting.
        /// </summary>
        public void UpdateSetting<T>(Setting<T> setting)
        {
            if (setting.Value == null) return;

            Dictionary<string, object> setParams = GetSettingParams(setting);

            // The update's result is used as an affected-row count; zero means no setting with
            // this name exists yet.
            if (ExecuteUpdateQuery(SettingsTable, "name = '" + (setting.Name ?? string.Empty).Replace("'", "''") + "'", setParams) == 0)
            {
                setting.Id = ExecuteInsertQuery(SettingsTable, setParams);
            }
        }

        /// <summary>
        /// Returns the first row whose name matches, or null when none does; a null name is looked
        /// up as the empty string.
        /// </summary>
        public Setting<T> GetSetting<T>(string name)
        {
            Dictionary<string, object> sqlParams = new Dictionary<string, object>();
            sqlParams["name"] = name ?? string.Empty;
            DataTable dt = Select("SELECT * FROM " + SettingsTable + " WHERE name = @name", sqlParams);
            if (dt.Rows.Count > 0)
            {
                return RowToSetting<T>(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// Serializes setting.Value with BinaryFormatter into the value column. UpdateSetting has
        /// already returned early for a null Value.
        /// </summary>
        private static Dictionary<string, object> GetSettingParams<T>(Setting<T> setting)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            result.Add("name", setting.Name);
            result.Add("enabled", setting.Enabled);
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // формируем двоичное представление объекта
                formatter.Serialize(stream, setting.Value);
                result.Add("value", stream.ToArray());
            }
            return result;
        }

        /// <summary>
        /// An empty byte array gives default(T). A SerializationException, including a type refused
        /// by SettingBinder, also gives default(T). Any other failure, such as a cast of the result
        /// to T, is reported through SendMessage with code 2. In that case Value keeps whatever the
        /// Setting constructor set.
        /// </summary>
        private Setting<T> RowToSetting<T>(DataRow row)
        {
            int id = (int)row["id"];
            string name = (string)row["name"];
            Setting<T> value = new Setting<T>(id, name);
            value.Enabled = (bool)row["enabled"];
            byte[] bytes = (byte[])row["value"];
            if (bytes.Length == 0)
            {
                value.Value = default(T);
            }
            else
            {
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    // The binder is set before Deserialize, so each type name in the stream is
                    // resolved through BindToType.
                    formatter.Binder = new SettingBinder();
                    try
                    {
                        value.Value = (T)formatter.Deserialize(stream);
                    }
                    catch (SerializationException)
                    {
                        value.Value = default(T);
                    }
					catch (Exception ex)
					{
						component.CallbackTable.SendMessage(2, "Deserialize Exception: " + ex.Message + "\n" + ex.StackTrace);
					}
				}
            }
            return value;
        }

        /// <summary>
        /// Admits only what the stored settings are made of: primitives, strings, dates, decimals, enums,
        /// the types of this assembly, and the collections of these; any other type is refused.
        /// </summary>
        private sealed class SettingBinder : SerializationBinder
        {
            /// <summary>
            /// Open generic definitions that Admitted matches against. The comparer type is looked
            /// up by name in the assembly that defines EqualityComparer&lt;&gt;, so that a stored
            /// dictionary's default comparer can be resolved. If that lookup fails, the array holds
            /// null, which never matches a definition.
            /// </summary>
            private static readonly Type[] Collections = { typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>),
                typeof(EqualityComparer<>).Assembly.GetType("System.Collections.Generic.ObjectEqualityComparer`1") };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is false, so an unresolvable name gives null and is refused by the
                // same exception as an unadmitted type.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !Admitted(type))
                {
                    throw new SerializationException("A setting may not hold " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Checks recursively: a generic type passes only if every type argument passes and its
            /// definition passes. For Dictionary&lt;string, List&lt;int&gt;&gt;,
            /// Dictionary&lt;,&gt; and List&lt;&gt; are in Collections, string is allowed and int
            /// is primitive, so it passes. Array types and Nullable&lt;&gt; match no rule and are
            /// refused.
            /// </summary>
            private static bool Admitted(Type type)
            {
                Type definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
                return (!type.IsGenericType || Array.TrueForAll(type.GetGenericArguments(), Admitted)) &&
                    (definition.IsPrimitive || definition.IsEnum || definition == typeof(string) || definition == typeof(DateTime) ||
                    definition == typeof(decimal) || definition.Assembly == typeof(SettingBinder).Assembly || Array.IndexOf(Collections, definition) >= 0);
            }
        }

        #endregion

        #region "Report Templates"

        /// <summary>
        /// One row is stored per template and application pair. The returned id is that row's id,
        /// which the other methods use as ReportApplication.Id.
        /// </summary>
        public int AddReportTemplate(ReportTemplate rt, ReportApplication rapp)
        {
            return ExecuteInsertQuery(ReportsTable, GetReportTemplateParams(rt, rapp));
        }

        /// <summary>
        /// Deletes the row of each of the template's applications; the template has no row of its
        /// own.
        /// </summary>
        public void DeleteReportTemplate(ReportTemplate rt)
        {
            foreach (ReportApplication rapp in rt.ReportApplications)
            {
                ExecuteDeleteQuery(ReportsTable, String.Format("id = {0}", rapp.Id));
            }
        }

        /// <summary>
        /// Rewrites each application's row, copying the template's shared type and name into every
        /// one of them.
        /// </summary>
        public void UpdateReportTemplate(ReportTemplate rt)
        {
            foreach (ReportApplication rapp in rt.ReportApplications)
            {
                ExecuteUpdateQuery(ReportsTable, string.Format("id = {0}", rapp.Id), GetReportTemplateParams(rt, rapp));
            }
        }

        public ReportTemplate GetReportTemplate(int applicationId)
        {
            // Looks up by application row id. Rows[0] throws when no row matches.
            DataTable dt = Select(string.Format("SELECT * FROM {0} WHERE id = {1}", ReportsTable, applicationId));
            return RowToReportTemplate(dt.Rows[0]);
        }

        /// <summary>
        /// Rows are merged into one template per ReportType and Name. A row whose first application
        /// has an ApplicationType already held by the template is dropped. A row whose template has
        /// no applications is dropped as well.
        /// </summary>
        public List<ReportTemplate> GetReportTemplates()
        {
            List<ReportTemplate> result = new List<ReportTemplate>();
            DataTable dt = Select(string.Format("select *from {0}", ReportsTable));
            foreach (DataRow row in dt.Rows)
            {
                ReportTemplate template = RowToReportTemplate(row);
                ReportTemplate existingReport = result.Find(rep => rep.ReportType == template.ReportType && rep.Name == template.Name);
                if (existingReport != null)
                {
                    if (!existingReport.ReportApplications.Exists(app => template.ReportApplications.Count > 0 && app.ApplicationType == template.ReportApplications[0].ApplicationType) &&
                            template.ReportApplications.Count > 0)
                    {
                        existingReport.ReportApplications.Add(template.ReportApplications[0]);
                    }
                }
                else
                {
                    result.Add(template);
                }
            }
            return result;
        }

        /// <summary>
        /// The name column is set only for a custom report with a non-empty name. Otherwise the key
        /// is missing, so the column is not written.
        /// </summary>
        private static Dictionary<string, object> GetReportTemplateParams(ReportTemplate rt, ReportApplication rapp)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            result["type"] = (int)rt.ReportType;
            result["app_type"] = (int)rapp.ApplicationType;
            result["is_used_app"] = rapp.IsActive;
            result["xml"] = rapp.XmlTemplate;
            result["xslt"] = rapp.XsltTemplate;

            if (rt.ReportType == ReportTypes.CustomReport && !string.IsNullOrEmpty(rt.Name))
            {
                result["name"] = rt.Name;
            }

            return result;
        }

        /// <summary>
        /// The template comes from AvailableReports by type, and the application from Applications
        /// by type. The application is filled from the row and added to the template. A name is set
        /// only when the template has none; a NULL name column gives "CustomReport".
        /// </summary>
        private ReportTemplate RowToReportTemplate(DataRow row)
        {
            ReportTypes reportType = (ReportTypes)row["type"];
            ReportTemplate template = AvailableReports.GetReportByType(reportType);

            ApplicationTypes appType = (ApplicationTypes)row["app_type"];
            ReportApplication reportApp = Applications.GetApplicationByType(appType);
            reportApp.Id = (int)row["id"];
            reportApp.IsActive = (bool)row["is_used_app"];
            reportApp.XmlTemplate = row["xml"] as string;
            reportApp.XsltTemplate = row["xslt"] as string;

            if (string.IsNullOrEmpty(template.Name))
            {
                template.Name = row.IsNull("name") ? "CustomReport" : (string)row["name"];
            }
                                    
            template.ReportApplications.Add(reportApp);
            return template;
        }

        #endregion

        #region "Tariff Scales Base Costs"

        public int AddBaseCost(BaseCost baseCost)
        {
            return ExecuteInsertQuery(BaseCostsTable, GetBaseCostParams(baseCost));
        }

        public void DeleteBaseCost(BaseCost baseCost)
        {
            ExecuteDeleteQuery(BaseCostsTable, "id = " + baseCost.Id);
        }

        public void UpdateBaseCost(BaseCost baseCost)
        {
            ExecuteUpdateQuery(BaseCostsTable, "id = " + baseCost.Id, GetBaseCostParams(baseCost));
        }

        /// <summary>
        /// Returns every base cost row that belongs to the given tariff scale.
        /// </summary>
        public List<BaseCost> GetBaseCosts(TariffScale tariffScale)
        {
            return GetAllRows(BaseCostsTable, RowToBaseCost, "tariff_scales_id = " + tariffScale.Id);
        }

        /// <summary>
        /// True only when the scale has at least one base cost with a cost above zero. A null
        /// scale, no result row, or a count that cannot be converted all give false.
        /// </summary>
        public bool ContainsTariffValues(TariffScale tariffScale)
        {
            if (tariffScale == null)
                return false;

            DataTable table = ExecuteQuery(String.Format("select count(*) as cnt from {0} where tariff_scales_id = {1} and cost > 0", BaseCostsTable, tariffScale.Id));
            if (table.Rows.Count == 0)
                return false;
            DataRow row = table.Rows[0];

            if (row == null)
                return false;

            int count = 0;
            try
            {
                // A conversion failure is swallowed, and count stays 0.
                count = Convert.ToInt32(row["cnt"]);
            }
            catch
            { }

            return count > 0;
        }

        /// <summary>
        /// Day.Value goes into day, and the date column gets Day.DateTime or, when that is null,
        /// the current time. RowToBaseCost reads date back only for the specific-day value.
        /// </summary>
        private static Dictionary<string, object> GetBaseCostParams(BaseCost baseCost)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            result.Add("tariff_scales_id", baseCost.TariffScale.Id);
            result.Add("day", baseCost.Day.Value);
            result.Add("cost", baseCost.Cost);
            result.Add("hour", baseCost.Hour);
            result.Add("date", baseCost.Day.DateTime ?? DateTime.Now);
            result.Add("show_type", baseCost.ShowType.ShowType);
            result.Add("tariff_type", baseCost.TariffType.Value);
            result.Add("spot_duration", baseCost.SpotDuration);
            return result;
        }

        /// <summary>
        /// Each row also loads its tariff scale through GetTariffScale. Hour, tariff_type and day
        /// are unboxed as short, so those columns must hold 16-bit values. show_type goes through
        /// Convert.ToInt32, which accepts any numeric column type.
        /// </summary>
        private BaseCost RowToBaseCost(DataRow row)
        {
            int id = (int)row["id"];
            BaseCost baseCost = new BaseCost(id);
            baseCost.Cost = (decimal)row["cost"];
            baseCost.Hour = (short)row["hour"];
            baseCost.TariffScale = GetTariffScale((int)row["tariff_scales_id"]);
            var showType = Convert.ToInt32(row["show_type"]);
            baseCost.ShowType = SpotShowTypeExt.GetCustomSpotShowType(component.SpotShowTypes, showType);
            baseCost.TariffType = TariffScaleType.FromValue((short)row["tariff_type"]);

            baseCost.SpotDuration = (int)row["spot_duration"];

            short dayValue = (short)row["day"];
            // Only a day value equal to Day.SpecificDayValue means a calendar date, taken from the
            // date column. Any other value is passed to Day.FromValue, and the date is ignored.
            baseCost.Day = (dayValue == Day.SpecificDayValue) ? Day.FromDate((DateTime)row["date"]) : Day.FromValue(dayValue);
            return baseCost;
        }

        #endregion

        #region "Media Plans"

        public int AddMediaPlan(MediaPlan plan)
        {
            return ExecuteInsertQuery(MediaPlansTable, GetMediaPlanParams(plan));
        }

        public void UpdateMediaPlan(MediaPlan plan)
        {
            ExecuteUpdateQuery(MediaPlansTable, "id = " + plan.Id, GetMediaPlanParams(plan));
        }

        /// <summary>
        /// The cache is checked first, so a cached plan is returned without reading the database
        /// again. The negative-id check runs only on a cache miss. When no row is found it returns
        /// null and caches nothing, so the next call queries again.
        /// </summary>
        public MediaPlan GetMediaPlan(int id)
        {
            MediaPlan mediaPlan;
            if (!mediaPlansCache.TryGetValue(id, out mediaPlan))
            {
                if (id < 0)
                {
                    throw new Exception(string.Format("id = {0} , id должен быть >= 0", id));
                }
                DataTable dt = this.Select("SELECT * FROM mp_mediaplans WHERE id = " + id);
                if (dt.Rows.Count == 0)
                {
                    return null;
                }
                mediaPlan = RowToMediaPlan(dt.Rows[0]);
                mediaPlansCache[id] = mediaPlan;
            }
            return mediaPlan;
        }

        /// <summary>
        /// Второй метод, используемый для инициализации медиаплана
        /// Принимает в качестве данных списки, необходимые для инициализации медиаплана
        /// </summary>
        public MediaPlan GetMediaPlan2(int id, List<Network> networksList, List<Schedule> schedulesList, 
            List<Covenantee> covenanteeList, List<TariffScale> tariffScaleList, 
            List<PaymentType> paymentTypeList, List<UsedDiscount> usedDiscountList)
        {
            MediaPlan mediaPlan;
            // This method shares mediaPlansCache with GetMediaPlan. If either method has already
            // cached the id, the lists passed in are not used.
            if (!mediaPlansCache.TryGetValue(id, out mediaPlan))
            {
                if (id < 0)
                {
                    throw new Exception(string.Format("id = {0} , id должен быть >= 0", id));
                }

                DataTable dt = this.Select("SELECT * FROM mp_mediaplans WHERE id = " + id);
                // Unlike GetMediaPlan, a missing row is not returned as null; anything other than
                // exactly one row throws, and the message includes the count.
                if (dt.Rows.Count != 1)
                {
                    throw new Exception(string.Format("Количество медиапланов полученных по id, !=1 , а равно {0}", dt.Rows.Count));
                }

                mediaPlan = RowToMediaPlan2(dt.Rows[0], networksList, schedulesList, covenanteeList, tariffScaleList,
                    paymentTypeList, usedDiscountList);
                mediaPlansCache[id] = mediaPlan;
            }
            return mediaPlan;
        }


        /// <summary>
        /// Sets the plan's begin and end to the earliest and latest of its position dates, without
        /// the time of day. MIN and MAX over no rows still return one row, with NULLs. In that case
        /// both dates become today.
        /// </summary>
        public void RefreshMediaPlanDates(MediaPlan mp)
        {
            DataTable dt = Select(string.Format("SELECT MIN(date) as begin_date, MAX(date) as end_date FROM mp_positions WHERE mediaplans_id={0}", mp.Id));
            if (!(dt.Rows[0]["begin_date"] is DBNull))
            {
                DateTime bd = (DateTime)dt.Rows[0]["begin_date"];
                DateTime ed = (DateTime)dt.Rows[0]["end_date"];
                mp.BeginDate = bd.Date;
                mp.EndDate = ed.Date;
            }
            else
            {
                mp.BeginDate = DateTime.Today;
                mp.EndDate = mp.BeginDate;
            }
        }

        public List<MediaPlan> GetMediaPlans()
        {
            return GetAllRows(MediaPlansTable, RowToMediaPlan);
        }

        /// <summary>
        /// Возвращает список медиапланов попадающих в указанный диапазон дат
        /// </summary>
        /// <param name="begin">начальная дата интервала</param>
        /// <param name="end">конечная дата</param>
        public List<MediaPlan> GetSimpleMediaPlans(DateTime begin, DateTime end)
        {
            Dictionary<string, object> sqlParams = new Dictionary<string, object>();
            sqlParams["begin_date"] = begin;
            sqlParams["end_date"] = end;

            return ConvertRows(Select("SELECT * FROM mp_mediaplans where begin_date >= @begin_date and begin_date <= @end_date  order by end_date desc", sqlParams), RowToSimpleMediaPlan);
        }

        public List<MediaPlan> GetMediaPlans(string filter)
        {
            // The filter text goes to GetAllRows unchanged.
            return GetAllRows(MediaPlansTable, RowToMediaPlan, filter);
        }

        /// <summary>
        /// True when any media plan row refers to the given tariff scale.
        /// </summary>
        public bool IsTariffScaleUsed(TariffScale tariffScale)
        {
            DataTable dt = Select(string.Format("SELECT id FROM {0} WHERE tariff_scales_id={1}", MediaPlansTable, tariffScale.Id));
            return dt.Rows.Count > 0;
        }

        public List<MediaPlan> GetMediaPlans(Covenantee covenantee)
        {
            return GetAllRows(MediaPlansTable, RowToMediaPlan, "covenantees_id = " + covenantee.Id);
        }

        public int GetMediaPlansCount(Covenantee covenantee)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param["id"] = covenantee.Id;
            // Passes the covenantee id as a parameter and converts the scalar count to int.
            return Convert.ToInt32(SelectScalar(string.Format("SELECT Count(*) FROM {0} where covenantees_id = @id", MediaPlansTable), param));
        }

        public List<MediaPlan> GetMediaPlans(Covenantee covenantee, Network network)
        {
            return GetAllRows(MediaPlansTable, RowToMediaPlan, "covenantees_id = " + covenantee.Id + " and network_id = " + network.Id);
        }

        public List<MediaPlan> GetMediaPlans(Covenantee covenantee, Schedule schedule)
        {
            return GetAllRows(MediaPlansTable, RowToMediaPlan, "covenantees_id = " + covenantee.Id + " and schedules_id = " + schedule.Id);
        }

        /// <summary>
        /// Loads the covenantee's plans stored with schedule id -1, then keeps only those whose
        /// ScheduleItems, in any network, list the given schedule. The match uses List.Contains,
        /// that is, the Schedule type's equality.
        /// </summary>
        public List<MediaPlan> GetMultiLocalMediaPlans(Covenantee covenantee, Schedule schedule)
        {
            List<MediaPlan> plans = GetMediaPlans(covenantee, new Schedule(-1));
            plans.RemoveAll(delegate(MediaPlan mp)
            {
                foreach (KeyValuePair<int, List<Schedule>> pair in mp.ScheduleItems)
                {
                    if (pair.Value.Contains(schedule))
                    {
                        return false;
                    }
                }
                return true;
            });
            return plans;
        }

        /// <summary>
        /// Does the same as the overload above, but over all covenantees' plans stored with
        /// schedule id -1.
        /// </summary>
        public List<MediaPlan> GetMultiLocalMediaPlans(Schedule schedule)
        {
            List<MediaPlan> plans = GetMediaPlans(new Schedule(-1));
            plans.RemoveAll(delegate(MediaPlan mp)
            {
                foreach (KeyValuePair<int, List<Schedule>> pair in mp.ScheduleItems)
                {
                    if (pair.Value.Contains(schedule))
                    {
                        return false;
                    }
                }
                return true;
            });
            return plans;
        }

        public List<MediaPlan> GetMediaPlans(Network network)
        {
            return GetAllRows(MediaPlansTable, RowToMediaPlan, "network_id = " + network.Id);
        }

        public List<MediaPlan> GetMediaPlans(Schedule schedule)
        {
            return GetAllRows(MediaPlansTable, RowToMediaPlan, "schedules_id = " + schedule.Id);
        }

        public void DeleteMediaPlan(MediaPlan mediaPlan)
        {
            // Only the plan's own row is deleted. mediaPlansCache is not changed here, so
            // GetMediaPlan can still return the cached object for this id.
            ExecuteDeleteQuery(MediaPlansTable, "id = " + mediaPlan.Id);
        }

        public List<MediaPlan> GetMediaPlans(Network network, Schedule schedule)
        {
            // Both ids are formatted into one filter, so only plans matching both the network and
            // the schedule are returned.
            return GetAllRows(MediaPlansTable, RowToMediaPlan, string.Format("network_id = {0} and schedules_id = {1}", network.Id,
                                                                       schedule.Id));
        }

        #endregion
    }
}
