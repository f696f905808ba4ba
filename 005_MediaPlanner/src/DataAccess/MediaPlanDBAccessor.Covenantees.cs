/*
 * Stores and loads covenantee records: parameter dictionaries feed the shared insert and update
 * helpers, and rows come back through RowToCovenantee, which also resolves the responsible manager
 * through GetUser. GetCovenantee keeps loaded covenantees in covenanteeCache by id, so repeated
 * lookups skip the query until ClearCovenanteeCache empties it. The add, update and delete methods
 * here leave the cache as it is.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MediaPlanner.ObjectModel;
using NetHelpers;

namespace MediaPlanner.DataAccess {
    public partial class MediaPlanDBAccessor : IDisposable {

        public int AddCovenantee(Covenantee covenantee) {
            return ExecuteInsertQuery(CovenanteesTable, GetCovenanteeParams(covenantee));
        }

        public void DeleteCovenantee(Covenantee covenantee) {
            ExecuteDeleteQuery(CovenanteesTable, "id = " + covenantee.Id);
        }

        public void UpdateCovenantee(Covenantee covenantee) {
            ExecuteUpdateQuery(CovenanteesTable, "id = " + covenantee.Id, GetCovenanteeParams(covenantee));
        }

        public Covenantee GetCovenantee(int id) {
            // Only a cache miss queries the table; an id with no row makes Rows[0] throw, and
            // nothing is cached.
            if (!covenanteeCache.ContainsKey(id)) {
                var table = Select("SELECT * FROM " + CovenanteesTable + " WHERE id = " + id);
                covenanteeCache.Add(id, RowToCovenantee(table.Rows[0]));
            }

            return covenanteeCache[id];
        }

        public List<Covenantee> GetCovenantees() {
            return GetAllRows(CovenanteesTable, RowToCovenantee);
        }

        /// <summary>
        /// users_id is read from ResponsibleManager.Id, so a covenantee must have a manager before
        /// it is saved.
        /// </summary>
        private static Dictionary<string, object> GetCovenanteeParams(Covenantee covenantee) {
            var dict = new Dictionary<string, object>
                       {
                           { "name", covenantee.Name },
                           { "contacts", covenantee.Contacts },
                           { "users_id", covenantee.ResponsibleManager.Id },
                           { "::modificationTime", "GetDate()" },
                           { "agency",covenantee.Agency }
                       };
            return dict;
        }

        /// <summary>
        /// Columns other than agency are cast directly, so a NULL in any of them throws; a NULL
        /// agency leaves Agency unset.
        /// </summary>
        private Covenantee RowToCovenantee(DataRow row) {
            int id = (int)row["id"];
            var covenantee = new Covenantee(id);

            covenantee.Name = (string)row["name"];
            covenantee.Contacts = (string)row["contacts"];
            covenantee.ResponsibleManager = GetUser((int)row["users_id"]);
            covenantee.InsertionTime = (DateTime)row["insertionTime"];
            covenantee.ModificationTime = (DateTime)row["modificationTime"];
            if (!row.IsNull("agency")) {
                covenantee.Agency = (string)row["agency"];
            }
            return covenantee;
        }

        public void ClearCovenanteeCache() {
            covenanteeCache.Clear();
        }
    }
}
