/*
 * Describes the external program a report opens in. Its name and type are fixed at construction;
 * the id, active flag and XML and XSLT template text are set afterwards.
 */
namespace MediaPlanner.ObjectModel
{
	/// <summary>
	/// Program a report opens in, with the report's templates for it.
	/// </summary>
	public class ReportApplication
	{
		private readonly string applicationName;
		private readonly ApplicationTypes applicationType;

		public ReportApplication(string applicationName, ApplicationTypes applicationType)
		{
			this.applicationName = applicationName;
			this.applicationType = applicationType;
		}

		public int Id { get; set; }
		public bool IsActive { get; set; }
		public string XmlTemplate { get; set; }
		public string XsltTemplate { get; set; }

		public string ApplicationName
		{
			get { return applicationName; }
		}

		public ApplicationTypes ApplicationType
		{
			get { return applicationType; }
		}

		public string ExeApplication
		{
			// The executable name is the program name plus ".exe": a name "report" gives
			// "report.exe", and a null name gives just ".exe".
			get { return applicationName + ".exe"; }
		}

		public override string ToString()
		{
			return applicationName;
		}
	}
}
