/*
 * Loads organization attributes, either singly by id or all for one organization, each with its
 * owning organization resolved through GetOrganization.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.DataAccess {
    public partial class MediaPlanDBAccessor : IDisposable {
        /// <summary>
        /// An id with no row makes Rows[0] throw.
        /// </summary>
        internal OrganizationAttribute GetOrganizationAttribute(int id) {
            DataTable table = Select("SELECT * FROM " + OrganizationAttributesTable +
                                     " WHERE id = " + id);

            return RowToOrganizationAttrbute(table.Rows[0]);
        }

        internal List<OrganizationAttribute> GetOrganizationAttributes(Organization organization) {
            return GetAllRows(OrganizationAttributesTable, RowToOrganizationAttrbute, "organization_id = " + organization.Id);
        }

        /// <summary>
        /// A NULL value becomes an empty string, so Value is never null when read here; name and
        /// organization_id are cast directly and must be present.
        /// </summary>
        private OrganizationAttribute RowToOrganizationAttrbute(DataRow row) {
            int id = (int)row["id"];
            return new OrganizationAttribute(id) {Name = (string) row["name"],
                                                  Value = row["value"] == DBNull.Value ? String.Empty : (string)row["value"],
                                                  Organization = GetOrganization((int)row["organization_id"])};
        }
    }
}
