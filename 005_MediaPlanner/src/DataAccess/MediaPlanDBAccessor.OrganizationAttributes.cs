/*
 * Turns an OrganizationAttribute into column values and inserts, updates or deletes its row in
 * OrganizationAttributesTable. Insert and update build their values with the same
 * GetOrganizationAttributeParams, so both write the same columns. Update and delete find the row
 * with a filter built from attribute.Id.
 */
using System.Collections.Generic;
using MediaPlanner.Collections;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.DataAccess
{
    partial class MediaPlanDBAccessor
    {
        internal int AddOrganizationAttribute(OrganizationAttribute attribute)
        {
            return ExecuteInsertQuery(OrganizationAttributesTable, GetOrganizationAttributeParams(attribute));
        }

        /// <summary>
        /// Keys are column names. Organization must be set, because its Id fills organization_id.
        /// The row id is not among the written columns.
        /// </summary>
        private Dictionary<string, object> GetOrganizationAttributeParams(OrganizationAttribute attribute)
        {
            Dictionary<string, object> result = new Dictionary<string, object>
                                                    {
                                                        {"organization_id", attribute.Organization.Id},
                                                        {"name", attribute.Name},
                                                        {"value", attribute.Value}
                                                    };
            return result;
        }

        internal void UpdateOrganizationAttribute(OrganizationAttribute attribute)
        {
            // The filter is plain text, so Id 7 gives "id = 7".
            ExecuteUpdateQuery(OrganizationAttributesTable, "id = " + attribute.Id,
                               GetOrganizationAttributeParams(attribute));
        }

        internal void DeleteOrganizationAttribute(OrganizationAttribute attribute)
        {
            ExecuteDeleteQuery(OrganizationAttributesTable, "id = " + attribute.Id);
        }
    }
}
