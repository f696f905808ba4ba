/*
 * Holds a report template's name, report type, edit status and list of ReportApplication entries,
 * one of which is treated as active. ActiveApplication returns the first active entry and, when
 * none is flagged, flags and returns the first one. Setting ActiveApplicationName clears every
 * flag and sets it on the entry with that name. The status starts as NORMAL_TEMPLATE.
 */
using System.Collections.Generic;

namespace MediaPlanner.ObjectModel
{
    public class ReportTemplate
    {
        public enum ReportTemplateStatus
        {
            NEW_TEMPLATE,
            NORMAL_TEMPLATE,
            DELETED_TEMPLATE,
            EDIT_TEMPLATE_NAME
        }

        private ReportTemplateStatus templateStatus = ReportTemplateStatus.NORMAL_TEMPLATE;

        public ReportTemplateStatus TemplateStatus
        {
            get { return templateStatus; }
            set { templateStatus = value; }
        }

        private string name;
        private bool isActive;
        private List<ReportApplication> applications = new List<ReportApplication>();
        private ReportTypes reportType;

        public ReportTemplate()
        {

        }

        public ReportTemplate(string name, ReportTypes reportType)
        {
            this.name = name;
            this.reportType = reportType;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// The getter has a side effect: with entries but none active, it sets IsActive on the
        /// first entry. For example, with three inactive entries, the first becomes active and is
        /// returned. When several entries are active, the first in list order wins.
        /// </summary>
        public ReportApplication ActiveApplication
        {
            get 
            {
                if (applications.Count == 0) return null;

                ReportApplication app =
                    applications.Find(curApp => { return curApp.IsActive; });
                if (app == null)
                {
                    app = applications[0];
                    app.IsActive = true;
                }
                return app;
            }
        }


        public string ActiveApplicationName
        {
            get
            {
                // The first call may flag an entry, and the second call then returns that same
                // entry.
                if (ActiveApplication == null) return string.Empty;
                return ActiveApplication.ApplicationName;
            }
            set
            {
                // An exact, case-sensitive name match is required; an unknown name returns early
                // and leaves every flag as it was.
                ReportApplication app = 
                    applications.Find(curApp => { return curApp.ApplicationName == value; });

                if (app == null) return;

                ResetAllActiveApp();
                
                app.IsActive = true;
            }
        }

        public ReportTypes ReportType
        {
            get { return reportType; }
            set { reportType = value; }
        }

        public List<ReportApplication> ReportApplications
        {
            get { return applications; }
            set { applications = value; }
        }

        private void ResetAllActiveApp()
        {
            foreach (var app in applications)
                app.IsActive = false;
        }
    }
}
