/*
 * Declares a report parameter dialog: it is shown modally, then yields values by key and named XML
 * documents, and updates its window from a report.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace MediaPlanner.Reports
{
    public interface IReportParams
    {
        DialogResult ShowDialog();
        string GetValue(string key);
        Dictionary<string, XmlDocument> GetTable();
        void UpdateWindowParams(Report report);

        bool IsDevided { get; }
        string ReportName { get; }
    }
}
