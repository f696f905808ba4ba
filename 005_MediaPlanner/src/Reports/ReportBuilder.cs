/*
 * Collects report rows, header values and named template documents, then assembles them into one
 * XmlDocument. The Add methods only store into the three collections; GetXml reads them and builds
 * a root element holding report-data, header and templates sections. Each row becomes an item
 * element with one child per key, each header key becomes an element holding its text, and each
 * template's root element is copied under an element named by its key.
 */
using System.Collections.Generic;
using System.Xml;

// ReSharper disable once CheckNamespace
// ReSharper disable once IdentifierTypo
namespace MediaPlanner.Reports
{
    public class ReportBuilder
    {
        /// <summary>
        /// Each dictionary becomes one item row; its keys are used as element names, so they must
        /// be valid XML names or CreateElement throws.
        /// </summary>
        private readonly List<Dictionary<string, string>> data;

        private readonly Dictionary<string, string> headers;

        private readonly Dictionary<string, XmlDocument> templates;

        public ReportBuilder()
        {
            data = new List<Dictionary<string, string>>();
            headers = new Dictionary<string, string>();
            templates = new Dictionary<string, XmlDocument>();
        }

        public void AddData(Dictionary<string, string> item)
        {
            data.Add(item);
        }

        public void AddHeader(string key, string value)
        {
            // Adding a key that already exists replaces its value, so each header name appears
            // only once in the output.
            headers[key] = value;
        }

        public void AddTemplate(string name, XmlDocument template)
        {
            // A repeated name replaces the earlier template, as with headers.
            templates[name] = template;
        }

        private const string tracctNamespace = "urn:www.tract.ru:solrovan2:report-template";
        private const string tracctPrefix = "tractt";

        /// <summary>
        /// Builds a new document from the current state on every call, so it can be called again
        /// after more Add calls; the three sections are always present and come out in the order
        /// report-data, header, templates, even when empty.
        /// </summary>
        public XmlDocument GetXml()
        {
            var resultDoc = new XmlDocument();
            var resultRoot = resultDoc.CreateElement(tracctPrefix, "tract-data", tracctNamespace);

            // The element is created in the tractt namespace with its prefix, like the root.
            var rd = resultDoc.CreateElement(tracctPrefix, "report-data", tracctNamespace);

            var hd = resultDoc.CreateElement(tracctPrefix, "header", tracctNamespace);

            var td = resultDoc.CreateElement(tracctPrefix, "templates", tracctNamespace);

            foreach (var dataItem in data)
            {
                // Row and column elements are created without a namespace, unlike the section
                // elements around them.
                var row = resultDoc.CreateElement("item");

                foreach (var key in dataItem.Keys)
                {
                    var col = resultDoc.CreateElement(key);
                    col.AppendChild(resultDoc.CreateTextNode(dataItem[key]));
                    row.AppendChild(col);
                }

                rd.AppendChild(row);
            }

            foreach (var key in headers.Keys)
            {
                var elm = resultDoc.CreateElement(key);
                elm.AppendChild(resultDoc.CreateTextNode(headers[key]));
                hd.AppendChild(elm);
            }

            foreach (var key in templates.Keys)
            {
                var doc = templates[key];
                // The deep import copies the template's root element and all its descendants into
                // resultDoc, leaving the source document unchanged.
                var node = resultDoc.ImportNode(doc.DocumentElement, true);
                var container = resultDoc.CreateElement(key);
                container.AppendChild(node);
                td.AppendChild(container);
            }

            resultRoot.AppendChild(rd);
            resultRoot.AppendChild(hd);
            resultRoot.AppendChild(td);

            resultDoc.AppendChild(resultRoot);

            return resultDoc;
        }
    }
}
