/*
 * Holds static helpers that search XML node trees, ask the user for missing values, splice values
 * and templates into data documents, and run a whole report from permission check to output file.
 * CallReport checks the user's right, loads the stored template pair for the report, and gets data
 * documents either straight from the parameter source or through Report.GenerateXml, which relies
 * on GetVars, GetByUser and Combine. Each data document is then XSLT-transformed into a file in
 * the configured report catalog, named by the divided flag and the save type. InsertElement,
 * FindElement and GetVars walk trees depth first, visiting a node's descendants before the node
 * itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Diagnostics;
using System.Text.RegularExpressions;
using MediaPlanner.ObjectModel;
using ERROR_TYPE = MediaPlanner.Utilities.ReportType;
using MediaPlanner.Properties;

namespace MediaPlanner.Reports
{
    internal class ReportHelper
    {
        /// <summary>
        /// Because descendants are searched first, a nested match wins over an outer one; only the
        /// first match gets the value, and setting InnerText replaces all of that node's children.
        /// Names are compared by qualified Name, so a prefix must match too.
        /// </summary>
        public static bool InsertElement(XmlNodeList list, string s, string value)
        {
            foreach (XmlNode node in list)
            {
                if (node.ChildNodes.Count > 0)
                {
                    bool founded = InsertElement(node.ChildNodes, s, value);
                    if (founded)
                    {
                        return true;
                    }
                }
                if (node.Name == s)
                {
                    node.InnerText = value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Report.GenerateXml calls this when the parameter source returns null for a field,
        /// passing a caption of the form "name - title".
        /// </summary>
        public static string GetByUser(string key)
        {
            //действия при отсутствии ключа в объекте
            var form = new InputValueForm();
            form.SetCaption = key;
                        
            return form.GetValue;
        }

        /// <summary>
        /// Each element whose Name equals s must carry name and title attributes; name becomes the
        /// key and title the value. Since Dictionary.Add is used, two fields with the same name
        /// make this throw ArgumentException.
        /// </summary>
        public static void GetVars(XmlNodeList list, string s, ref Dictionary<string, string> vars)
        {
            foreach (XmlNode node in list)
            {
                if (node.ChildNodes.Count > 0)
                {
                    GetVars(node.ChildNodes, s, ref vars);
                }
                if (node.Name == s)
                {                    
                    vars.Add(node.Attributes["name"].Value, node.Attributes["title"].Value);                    
                }
            }
        }

        /// <summary>
        /// Uses the same depth-first order as InsertElement and returns null when nothing matches.
        /// </summary>
        public static XmlNode FindElement(XmlNodeList list, string s)
        {
            foreach (XmlNode node in list)
            {
                if (node.ChildNodes.Count > 0)
                {
                    var found = FindElement(node.ChildNodes, s);
                    if (found != null)
                    {
                        return found;
                    }
                }
                if (node.Name == s)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// p must name an element that exists, since itemNode is dereferenced without a check. Its
        /// children serve as the template for one row.
        /// </summary>
        internal static void InsertRows(XmlNodeList xmlNodeList, string p, List<Dictionary<string, string>> tableValues)
        {
            var itemNode = FindElement(xmlNodeList, p);
            var nodes = new List<XmlNode>();
            foreach (XmlNode child in itemNode.ChildNodes)
            {
                // The children are stored in reverse order. Each one is put first in turn, so the
                // copy keeps the original order.
                nodes.Insert(0, child.Clone());
            }

            // The rows are filled from the last one, as each fresh copy goes before them.
            for (var i = tableValues.Count - 1; i >= 0; i--)
            {
                foreach (var val in tableValues[i])
                {
                    // InsertElement fills the first matching element, which is the copy prepended
                    // on the previous pass, or the original children on the first pass. Keys that
                    // match no element are ignored. Example with three rows: row 2 fills the
                    // original children, row 1 fills the first copy, and row 0 fills the second
                    // copy, so the rows end up in list order.
                    InsertElement(itemNode.ChildNodes, val.Key, val.Value);
                }

                foreach (var clone in nodes)
                {
                    // Each stored clone is cloned again, because prepending the stored node itself
                    // would move it into the tree and it could not be used for the next row.
                    itemNode.PrependChild(clone.Clone());
                }
            }
        }

        /// <summary>
        /// Returns one document per key of tables, built as a string and parsed once at the end.
        /// Keys in vars must be valid element names and values must already be XML-escaped, because
        /// both are inserted as raw text; a value holding '&lt;' or '&amp;' is read as markup or
        /// makes the parse throw XmlException.
        /// </summary>
        internal static Dictionary<string,XmlDocument> Combine(Dictionary<string,string> vars, XmlDocument xmlDocument, Dictionary<string, XmlDocument> tables)
        {
            // The fallback below uses the document's InnerXml, which can include an XML
            // declaration; a declaration is only allowed at the very start of a document, so it
            // has to be removed before the text is nested inside ehead.
            var xmlDeclarationRegex = new Regex(@"<\?xml.*?\?>");
            var resultDocs = new Dictionary<string, XmlDocument>();
            foreach (var table in tables.Keys)
            {
                var tableVal = tables[table];
                //подключаем данные
                var doc = new XmlDocument();
                // The namespace is bound both to the prefix and as the default, so the prefixed
                // section elements and the unprefixed header children all end up in the same
                // namespace.
                string result = "<?xml version=\"1.0\" encoding=\"utf-8\" ?> <tractt:tract-data xmlns:tractt=\"urn:www.tract.ru:solrovan2:report-template\" xmlns=\"urn:www.tract.ru:solrovan2:report-template\">";

                if (tableVal != null)
                {
                    // Only the inner content of the table document's first child node is copied,
                    // not that node itself, so its children become direct children of the new
                    // root.
                    result += tableVal.ChildNodes[0].InnerXml;
                }
                else
                {
                    result += "<tractt:report-data>";
                    result += "</tractt:report-data>";
                }

                //подключаем заголовки, которые задавал пользователь
                //вводил вручную
                result += "<tractt:header>";
                foreach (var pair in vars)
                {
                    // Example: the pair ("Title", "Total") becomes <Title
                    // xmlns="...">Total</Title>, using the same namespace as the root.
                    var headers = @"<" + pair.Key + " xmlns=\"urn:www.tract.ru:solrovan2:report-template\">" + pair.Value + @"</" + pair.Key + ">";
                    result += headers;
                }
                result += "</tractt:header>";

                //подключаем разметку
                result += "<tractt:templates>";
                result += "<tractt:ehead>";
                // DocumentElement is null when the template was never loaded, as happens when
                // CallReport ignores a parse error; InnerXml is then used instead.
                var docString = xmlDocument.DocumentElement != null ? xmlDocument.DocumentElement.OuterXml : xmlDocument.InnerXml;
                docString = xmlDeclarationRegex.Replace(docString, "");
                result += docString;
                result += "</tractt:ehead>";
                result += "</tractt:templates>";

                //конец XML-документа
                result += "</tractt:tract-data>";

                // The whole assembled string is parsed here, so any malformed piece surfaces as an
                // XmlException from this assignment.
                doc.InnerXml = result;
                resultDocs.Add(table,doc);
            }
            return resultDocs;            
        }

        /// <summary>
        /// Creates the element without a namespace; setting InnerText escapes the value, so no
        /// markup from it reaches the tree.
        /// </summary>
        public static XmlNode CreateColumn(XmlDocument doc, string key, string value)
        {
            var node = doc.CreateNode(XmlNodeType.Element, key, string.Empty);
            node.InnerText = value;
            return node;
        }

        /// <summary>
        /// Runs a report from start to finish and reports problems through CallbackTable instead of
        /// throwing. A denied permission, a Cancel in the dialog, or a Cancel on the overwrite
        /// question ends the run without creating more files.
        /// </summary>
        public static void CallReport(MediaPlannerControl component, ReportTypes reportType, IReportParams reportParams, string reportName, bool showForm)
        {
            // The cursor is disposed on every return path, including the early ones below.
            using (var cursor = new HourGlassCursor())
            {
                // The request-on-account form takes priority over reportType when choosing the
                // right to check; otherwise PlaceReport needs the general report right and every
                // other type needs the period-report right.
                if (reportParams is RequestOnAccountReportForm)
                {
                    if (!component.CheckPermission(Solrovan.Sys.RIGHTS.E_V201_REPORT_SYSTEM_REQUEST_ON_ACCOUNT, false))
                        return;
                }
                else
                {
                    if (reportType == ReportTypes.PlaceReport)
                    {
                        if (!component.CheckPermission(Solrovan.Sys.RIGHTS.E_V201_REPORT_SYSTEM, false))
                            return;
                    }
                    else
                    {
                        if (!component.CheckPermission(Solrovan.Sys.RIGHTS.E_V201_REPORT_SYSTEM_REPORTS_FOR_PERIOD, false))
                            return;
                    }
                }

                var repTemplates = component.DataAccessor.GetReportTemplates();
                // With an empty reportName, the first template of the requested type is used;
                // otherwise both type and name must match. Find returns the first match.
                var report = repTemplates.Find(repTemplate => string.IsNullOrEmpty(reportName) ? repTemplate.ReportType == reportType : repTemplate.ReportType == reportType && reportName == repTemplate.Name);
                if (report == null)
                {
                    component.CallbackTable.SendMessage(ERROR_TYPE.ERROR, "Report can`t find in DB");
                    return;
                }
                
                var currentFileLocations = Path.GetTempPath();
                // Removes one trailing backslash; the file names below are joined with Path.Combine.
                if (currentFileLocations[currentFileLocations.Length - 1] == '\\')
                {
                    currentFileLocations = currentFileLocations.Substring(0, currentFileLocations.Length - 1);
                }

                var xmlDoc = new XmlDocument();
                try
                {
                    // A parse error is swallowed and leaves the document empty; the check below
                    // stops the run only when both template strings are empty.
                    xmlDoc.LoadXml(report.ActiveApplication.XmlTemplate);
                }catch{}
                var xsltDoc = new XmlDocument();
                try
                {
                    xsltDoc.LoadXml(report.ActiveApplication.XsltTemplate);
                }catch{}

                if (string.IsNullOrEmpty(report.ActiveApplication.XmlTemplate) && string.IsNullOrEmpty(report.ActiveApplication.XsltTemplate))
                {
                    component.CallbackTable.SendMessage(ERROR_TYPE.ERROR, string.Format("Generate report error. Can`t find Xslt or Xml handler for application: '{0}', report: '{1}'", report.ActiveApplication.ApplicationName, report.Name));
                    return;
                }

                // The Report gets the documents as loaded, which may be empty when parsing failed
                // above.
                var analytics = new Report(xmlDoc, xsltDoc, reportParams, reportName);
                
                try
                {
                    var xslt = new XmlDocument();
                    // The XSLT is parsed again inside the try, so a malformed stylesheet reaches
                    // the catch at the end and is reported there.
                    xslt.LoadXml(report.ActiveApplication.XsltTemplate);

                    if (showForm)
                    {
                        // The dialog is filled from the Report before it is shown; any result
                        // other than OK ends the run silently.
                        reportParams.UpdateWindowParams(analytics);
                        if (reportParams.ShowDialog() != DialogResult.OK)
                            return;
                    }

                    Dictionary<string, XmlDocument> resultDocs = null;
                    // ReSharper disable once JoinDeclarationAndInitializer
                    if (reportType == ReportTypes.OrdersForPeriod
                        || reportType == ReportTypes.PlaceForPeriod
                        || reportType == ReportTypes.PlaylistForPeriod
                        || reportType == ReportTypes.CustomReport)
                    {
                        // These four types take their data documents straight from the parameter
                        // source. The XML template's root is added as an unprefixed,
                        // namespace-free ehead element under each document's first child node;
                        // null documents are skipped.
                        resultDocs = reportParams.GetTable();
                        foreach (var table in resultDocs.Keys)
                        {
                            var resultDoc = resultDocs[table];
                            if (resultDoc != null)
                            {
                                var root = resultDoc.ChildNodes[0];
                                var node = resultDoc.CreateNode(XmlNodeType.Element, "ehead", "");
                                node.InnerXml = xmlDoc.DocumentElement != null ? xmlDoc.DocumentElement.OuterXml : xmlDoc.InnerXml;
                                root.AppendChild(node);
                            }
                        }
                    }
                    else
                    {
                        // All other types build their documents through GenerateXml, which may
                        // prompt the user for field values.
                        resultDocs = analytics.GenerateXml(component.DataAccessor);
                    }

                    var saveExtension = "html";

                    // An application type not listed keeps the html extension.
                    switch (report.ActiveApplication.ApplicationType)
                    {
                        case ApplicationTypes.excel:
                            saveExtension = "xls";
                            break;
                        case ApplicationTypes.word:
                            saveExtension = "doc";
                            break;
                        case ApplicationTypes.iexplorer:
                            saveExtension = "html";
                            break;
                    }
                    if (string.IsNullOrEmpty(component.Settings.ReportCatalog))
                    {
                        // A missing catalog ends the run before any file is written.
                        component.CallbackTable.SendMessage(ERROR_TYPE.ERROR, "You can set the report save catalog");
                        return;
                    }

                    if (!Directory.Exists(component.Settings.ReportCatalog))
                        Directory.CreateDirectory(component.Settings.ReportCatalog);

                    var sanitizedReportName 
                            = PathSanitizer.SanitizeFilename(reportParams.ReportName, '_');

                    // Example for divided output with report "Sales" and table key "T": the first
                    // free name out of Sales_T.xls, Sales_T.001.xls, Sales_T.002.xls and so on is
                    // used. D3 pads the counter to three digits (12 becomes 012), so an existing
                    // file is never overwritten.
                    var isDevided = reportParams != null
                        && reportParams.IsDevided;
                    foreach (var table in resultDocs.Keys)
                    {
                        var resultDoc = resultDocs[table];
                        if (resultDoc != null)
                        {
                            string resultFile = null;
                            
                            if (isDevided)
                            {
                                for (int i = 0; ; i++)
                                {
                                    if(0 == i)
                                    {
                                        resultFile = Path.Combine(
                                                component.Settings.ReportCatalog, 
                                                string.Format("{0}_{1}.{2}",
                                                sanitizedReportName, 
                                                table,
                                                saveExtension));
                                    }
                                    else
                                    {
                                        resultFile = Path.Combine(
                                                component.Settings.ReportCatalog, 
                                                string.Format("{0}_{1}.{2:D3}.{3}",
                                                sanitizedReportName,
                                                table, 
                                                i,
                                                saveExtension));
                                    }
                                    if (!File.Exists(resultFile)) 
                                        break;
                                }
                            }
                            else
                            {
                                var currLocation = string.IsNullOrEmpty(component.Settings.ReportCatalog) ? currentFileLocations : component.Settings.ReportCatalog;
                                // Without dividing, every document gets the same base name; when
                                // several documents exist, later ones find the earlier file and go
                                // through the same choice below.
                                resultFile = Path.Combine(currLocation, string.Format("{0}.{1}", sanitizedReportName, saveExtension));
                                if (File.Exists(resultFile))
                                {
                                    switch (component.Settings.ReportSaveType)
                                    {
                                        case ReportSaveType.CreateNewReport:
                                            // A new GUID makes the name unique, for example
                                            // Sales_<guid>.html.
                                            resultFile = Path.Combine(currLocation, string.Format("{0}_{1}.{2}", sanitizedReportName, Guid.NewGuid(), saveExtension));
                                            break;
                                        case ReportSaveType.OverrideReport:
                                            File.Delete(resultFile);
                                            break;
                                        case ReportSaveType.SendQuestionReport:
                                            {
                                                var result = MessageBox.Show(string.Format(Resources.Str_CreateReportQuestion, sanitizedReportName), Resources.Str_Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                                                if (result == DialogResult.Cancel)
                                                {
                                                    // Cancel ends the whole run, so documents after this
                                                    // one are not written.
                                                    return;
                                                }

                                                resultFile = Path.Combine(currLocation, string.Format("{0}_{1}.{2}", sanitizedReportName, Guid.NewGuid(), saveExtension));
                                                break;
                                            }
                                    }
                                }
                            }

                            // Each document overwrites the same temp.xml in the temporary folder.
                            resultDoc.Save(Path.Combine(currentFileLocations, "temp.xml"));

                            var transform = new XslCompiledTransform();

                            // Load the style sheet.
                            transform.Load(xslt, new XsltSettings(false, false), new XmlUrlResolver());

                            // Execute the transform.
                            using (var xsltWriter = new StreamWriter(resultFile, false, transform.OutputSettings.Encoding))
                            using (var writer = XmlWriter.Create(xsltWriter, transform.OutputSettings))
                            {
                                transform.Transform(resultDoc, writer);
                                writer.Flush();
                                writer.Close();
                            }

                            if (!isDevided)
                            {
                                try
                                {
                                    // Only output that is not divided is opened, and only when
                                    // AutoOpenReport is set. The path is quoted so names with
                                    // spaces reach the application as one argument, and a start
                                    // failure is reported without stopping the remaining
                                    // documents.
                                    if (component.Settings.AutoOpenReport)
                                    {
                                        Process.Start(report.ActiveApplication.ExeApplication, $"\"{resultFile}\"");
                                    }
                                }
                                catch (Exception)
                                {
                                    component.CallbackTable.SendMessage(ERROR_TYPE.ERROR, $"Application start error {report.ActiveApplication.ExeApplication}.");
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from parsing, the transform or file access ends the loop; a
                    // general message is sent, followed by the stack trace.
                    component.CallbackTable.SendMessage(ERROR_TYPE.ERROR, Resources.Str_ReportCreateError);
                    component.CallbackTable.SendMessage(ERROR_TYPE.ERROR, ex.StackTrace.ToString());
                }
            }
        }
    }
}
