/*
 * Reads and writes discount types and discount values. Types carry their own id in the insert
 * parameters, and GetNewDiscountTypeIdentity can supply it as the current maximum plus one; values
 * go through the shared insert helper. Loading a value pulls in its tariff scale and, when type_id
 * is set, a freshly queried DiscountType whose ApplyType is then overwritten from the value's own
 * apply_type column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.DataAccess {
    public partial class MediaPlanDBAccessor : IDisposable {
        public int AddDiscountType(DiscountType type) {
            var query = BuildInsertQuery(DiscountTypesTable, GetDiscountTypeParams(type));
            // GetDiscountTypeParams is called twice: once to build the query text and once for the
            // values passed with it. Both calls read the same type.
            return SafeExecuteQuery(query, GetDiscountTypeParams(type));
        }

        public DiscountType GetDiscountType(int id) {
            DataTable table = Select("SELECT * FROM " + DiscountTypesTable +
                                     " WHERE id = " + id);

            return RowToDiscountType(table.Rows[0]);
        }

        public List<DiscountType> GetDiscountTypes() {
            return GetAllRows(DiscountTypesTable, RowToDiscountType);
        }

        /// <summary>
        /// Only entries that parse as integers reach the SQL; for example ["3", "x", "5"] becomes
        /// "id in (3, 5)". With no valid entry the method returns an empty list without querying.
        /// </summary>
        public List<DiscountType> GetDiscountTypes(List<string> discountsId) {
            string ids = string.Join(", ", discountsId.Where(id => { int parsed; return int.TryParse(id, out parsed); }).ToArray());
            if (ids.Length == 0)
                return new List<DiscountType>();
            return GetAllRows(DiscountTypesTable, RowToDiscountType, string.Format("id in ({0})", ids));
        }

        private static Dictionary<string, object> GetDiscountTypeParams(DiscountType type) {
            var dict = new Dictionary<string, object>
                       {
                           { "id", type.Id },
                           { "name", type.Name },
                           { "apply_method",  type.ApplyMethod.Value}
                       };
            return dict;
        }

        private static DiscountType RowToDiscountType(DataRow row) {
            int id = (int)row["id"];
            return new DiscountType(id) {Name = (string)row["name"],
                                         ApplyMethod = DiscountApplyMethod.FromValue((short)row["apply_method"])};
        }

        public int GetNewDiscountTypeIdentity() {
            try {
                // Example: with ids 1 to 7 present this returns 8. On an empty table MAX yields
                // NULL, Convert.ToInt32 on DBNull throws, and the catch turns that and any other
                // error into -1.
                var tableResult = Select("select (MAX(id)) as MaxId from mp_discount_types");
                return Convert.ToInt32(tableResult.Rows[0]["MaxId"]) + 1;
            } catch (Exception) {
            }
            return -1;
        }
    
        internal void DeleteDiscountType(DiscountType type) {
            ExecuteDeleteQuery(DiscountTypesTable, "id = " + type.Id);
        }
        
        public int AddDiscountValue(DiscountValue value) {
            return ExecuteInsertQuery(DiscountValuesTable, GetDiscountValueParams(value));
        }

        public void UpdateDiscountValue(DiscountValue value) {
            ExecuteUpdateQuery(DiscountValuesTable, "id = " + value.Id, GetDiscountValueParams(value));
        }

        /// <summary>
        /// Each bound is written twice: truncated to short in the plain columns (12.7 becomes 12),
        /// and as the full double in the _f columns, which are the only ones RowToDiscountValue
        /// reads back. Without a Type, apply_type and type_id are stored as NULL.
        /// </summary>
        private static Dictionary<string, object> GetDiscountValueParams(DiscountValue value) {
            var dict = new Dictionary<string, object>
            {
                { "name", value.Name },
                { "tariff_scales_id", value.TariffScale.Id },
                { "default_value", (short)value.DefaultValue },
                { "min_value", (short)value.MinValue },
                { "max_value", (short)value.MaxValue },
                { "apply_method", value.ApplyMethod.Value },
                { "apply_type",  (value.Type != null) ?  Convert.ToInt32(value.Type.ApplyType) : (object)DBNull.Value},
                { "type_id",  (value.Type != null) ?  value.Type.Id  :(object)DBNull.Value},
                { "combination_type", Convert.ToInt32(value.DiscountCombinationType)},

                // value
                {"default_value_f", value.DefaultValue},
                {"min_value_f", value.MinValue},
                {"max_value_f", value.MaxValue}
            };
            return dict;
        }

        public DiscountValue GetDiscountValue(int id) {
            DataTable table = Select("SELECT * FROM " + DiscountValuesTable +
                                     " WHERE id = " + id);
            // Unlike GetDiscountType, a missing id yields null instead of an exception.
            if (table.Rows.Count == 0)
                return null;
            return RowToDiscountValue(table.Rows[0]);
        }

        public List<DiscountValue> GetDiscountValues(TariffScale tariffScale) {
            return GetAllRows(DiscountValuesTable, RowToDiscountValue, "tariff_scales_id = " + tariffScale.Id);
        }
        

        /// <summary>
        /// Each row costs a GetTariffScale call and, when it has a type, a GetDiscountType query.
        /// </summary>
        private DiscountValue RowToDiscountValue(DataRow row) {
            int id = (int)row["id"];
            var discountValue = new DiscountValue(id);
            discountValue.Name = (string)row["name"];
            discountValue.TariffScale = GetTariffScale((int)row["tariff_scales_id"]);
           
            discountValue.DefaultValue = (double)row["default_value_f"];
            discountValue.MinValue = (double)row["min_value_f"];
            discountValue.MaxValue = (double)row["max_value_f"];
            discountValue.ApplyMethod = DiscountApplyMethod.FromValue(((short) row["apply_method"]));
            var typeId = row["type_id"] != DBNull.Value ? (int?) row["type_id"] : null;
            discountValue.Type = typeId != null ? GetDiscountType(typeId.Value) : null;
            var applyType = row["apply_type"] != DBNull.Value ? (short?) row["apply_type"] : null;
            // GetDiscountType builds a new object on every call, so this ApplyType affects only
            // the Type of this value. When apply_type is NULL the Type's ApplyType is left
            // untouched.
            if(discountValue.Type != null && applyType != null)
                discountValue.Type.ApplyType = (DiscountApplyType) applyType.Value;


            // A NULL combination_type maps to enum value 0.
            discountValue.DiscountCombinationType = (DiscountCombinationType) (row["combination_type"] == DBNull.Value ? 0 : Convert.ToInt32(row["combination_type"]));
            return discountValue;
        }

        public void DeleteDiscountValue(DiscountValue value) {
            ExecuteDeleteQuery(DiscountValuesTable, "id = " + value.Id);
        }

    }
}
