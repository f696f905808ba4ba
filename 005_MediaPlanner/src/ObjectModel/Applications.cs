/*
 * Provides a fixed catalogue of three report applications, each a name paired with an
 * ApplicationTypes value, and a lookup of one entry by its type.
 */
using System.Collections.Generic;

namespace MediaPlanner.ObjectModel
{
    public class Applications {

        private Applications()
        {
        }

        #region Public Methods

        /// <summary>
        /// Builds a new list on every call, so changes a caller makes to it never reach later
        /// calls.
        /// </summary>
        public static List<ReportApplication> GetApplications() {
            return new List<ReportApplication>(new ReportApplication[] {
            new ReportApplication("iexplore", ApplicationTypes.iexplorer),
            new ReportApplication("excel", ApplicationTypes.excel),
            new ReportApplication("winword", ApplicationTypes.word)
            });
        }

        public static ReportApplication GetApplicationByType(ApplicationTypes type) {
            List<ReportApplication> reportApplications = GetApplications();
            // Find returns the first entry with the matching type, or the element type's default
            // value when none matches.
            return reportApplications.Find(delegate(ReportApplication application) { return application.ApplicationType == type; });
        }

        #endregion
 
    }
}
