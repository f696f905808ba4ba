/*
 * Static catalogue of report templates: GetReports builds a fresh list of ten templates on each
 * call, each pairing a localized title with a ReportTypes value, and GetReportByType searches that
 * list.
 */
using System.Collections.Generic;

namespace MediaPlanner.ObjectModel
{
	public class AvailableReports
	{
		/// <summary>
		/// The private constructor prevents instances; the members are static.
		/// </summary>
		private AvailableReports() { }

		public static List<ReportTemplate> GetReports()
		{
			ReportTemplate[] types = new ReportTemplate[]
			{
				new ReportTemplate( Properties.Resources.Str_Report_MediaPlanAirCertificate, ReportTypes.AirCertificate),
				new ReportTemplate( Properties.Resources.Str_Report_RequestOnAccount, ReportTypes.RequestOnAccount),
				new ReportTemplate( Properties.Resources.Str_Report_CovenanteeBalance, ReportTypes.CovenanteeBalance),
				new ReportTemplate( Properties.Resources.Str_Report_Technical, ReportTypes.Technical),
				new ReportTemplate( Properties.Resources.Str_Report_MediaPlan, ReportTypes.MediaPlan),
				new ReportTemplate( Properties.Resources.Str_Report_Schedule, ReportTypes.Schedule),
				new ReportTemplate( Properties.Resources.Str_Report_OrdersForPeriod, ReportTypes.OrdersForPeriod),
				new ReportTemplate( Properties.Resources.Str_Report_PlaylistForPeriod, ReportTypes.PlaylistForPeriod),
				new ReportTemplate( Properties.Resources.Str_Report_PlaceForPeriod, ReportTypes.PlaceForPeriod),
				new ReportTemplate( string.Empty, ReportTypes.CustomReport)
			};

			// Callers get their own list, so changing it doesn't affect later calls.
			return new List<ReportTemplate>(types);
		}

		public static ReportTemplate GetReportByType(ReportTypes type)
		{
			// Rebuilds the whole list on each lookup; Find returns the first template with the
			// type, or null when none has it.
			List<ReportTemplate> templates = GetReports();

			return templates.Find(
				delegate(ReportTemplate template)
				{
					return template.ReportType == type;
				}
				);
		}
	}
}
