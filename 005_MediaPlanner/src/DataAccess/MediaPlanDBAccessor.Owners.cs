using System;
using System.Collections.Generic;
using System.Text;

namespace MediaPlanner.DataAccess {
    public partial class MediaPlanDBAccessor : IDisposable {

        /// <summary>
        /// Returns the users linked as owners of the plan, through the owners link table.
        /// </summary>
        internal List<ObjectModel.User> OwnersGet(int id_mediaplan) {

            var select = new StringBuilder();
            select.AppendLine("Select");
            select.AppendLine("u.*");
            select.AppendLine(string.Format("from {0} mp", OwnersMediaplansTable));
            select.AppendLine("JOIN USERS u ON mp.id_user = u.id");
            select.AppendLine(string.Format("where mp.id_mediaplan = {0}", id_mediaplan));

            var rows = Select(select.ToString());
            var ownersOfMediaplan = ConvertRows(rows, RowToUser);
            return ownersOfMediaplan;
        }

        /// <summary>
        /// Replaces all owners of the plan in one batch: it deletes the links, then inserts one row
        /// per owner and trims the last comma. With an empty list only the delete runs.
        /// </summary>
        internal void OwnersSave(int id_mediaplan, IEnumerable<ObjectModel.User> _ownersOfMediaplan) {
            var insert = new StringBuilder();
            insert.AppendLine(string.Format("delete from {0} where id_mediaplan = {1};", OwnersMediaplansTable, id_mediaplan));
            var values = new StringBuilder();
            foreach (var owner in _ownersOfMediaplan) {
                values.AppendFormat("({0}, {1}),", id_mediaplan, owner.Id);
            }
            if (values.Length > 0) {
                insert.AppendLine(string.Format("INSERT INTO {0} (id_mediaplan, id_user) VALUES", OwnersMediaplansTable));
                insert.Append(values.ToString());
            }

            var query = insert.ToString().Trim(',');
            Query(query);
        }
    }
}
