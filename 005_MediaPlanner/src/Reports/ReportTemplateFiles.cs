using System.IO;
using System.Reflection;
using System.Xml;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.Reports
{
    /// <summary>
    /// The report templates that ship with the plug-in (Reports/Templates): the XML template of
    /// each report type and the XSLT, which gets the type's header fields and options as
    /// tractt:field elements. They fill the report applications that CreateReportsIfNotExists
    /// stores.
    /// </summary>
    internal static class ReportTemplateFiles
    {
        private const string ResourcePrefix = "MediaPlanner.Reports.Templates.";

        private static string Read(string name)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourcePrefix + name))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        public static ReportApplication Fill(ReportTemplate template, ReportApplication application)
        {
            var reports = new XmlDocument();
            reports.LoadXml(Read("templates.xml"));
            XmlElement report = (XmlElement)reports.SelectSingleNode(string.Format("/reports/report[@type='{0}']", template.ReportType));
            if (report == null) return application;
            if (!string.IsNullOrEmpty(template.Name)) report.SetAttribute("title", template.Name);
            string fields = string.Empty;
            foreach (XmlElement field in report.SelectNodes("field|option"))
                fields += string.Format("<tractt:field name=\"{0}\" title=\"{1}\"/>", field.GetAttribute("name"), field.GetAttribute("title"));
            application.XmlTemplate = report.OuterXml;
            application.XsltTemplate = Read("report.xslt").Replace("<!--fields-->", fields);
            return application;
        }
    }
}
