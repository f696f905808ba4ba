/*
 * Tests three parts of the planner in isolation: the control's designer layout, the report path
 * from template to HTML, and finding a block by time of day. Field reads private instance fields
 * by reflection, so the layout test can inspect controls that InitializeComponent created. The
 * report test fills a template, lets Report build data from a fixed parameter object, then runs
 * the stylesheet itself and checks the markup. The block test places two blocks with a gap between
 * them and probes inside each block and inside the gap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using MediaPlanner;
using MediaPlanner.ObjectModel;
using MediaPlanner.Reports;
using Tests.Host;
using Xunit;

namespace Tests.MediaPlanner
{
    public class MediaPlannerTests
    {
        static T Field<T>(object owner, string name)
        {
            // GetField looks only at the runtime type's own non-public instance fields. A misspelt
            // name makes GetField return null, so the call throws NullReferenceException, and a
            // wrong T throws InvalidCastException.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        [Fact]
        public void ControlLaysOutFromItsResources()
        {
            // The lambda returns a value because OnUiThread is given a function with a result; the
            // 0 is never checked.
            TestHost.OnUiThread(() =>
            {
                var control = new MediaPlannerControl();
                {
                    // The private InitializeComponent is invoked directly, so the designer fields
                    // are built from the resources before they are read.
                    typeof(MediaPlannerControl).GetMethod("InitializeComponent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, null);
                    Assert.Equal("Меню", Field<Control>(control, "popupMenuButton").Text);
                    Assert.Equal(DockStyle.Fill, Field<Control>(control, "topBottomSplitContainer").Dock);
                    Assert.Equal(DockStyle.Left, Field<Control>(control, "counterpartiesPanel").Dock);
                    Assert.Equal("Контрагенты", Field<ToolStripItem>(control, "covenanteeToolStripLabel").Text);
                }
                return 0;
            });
        }

        /// <summary>
        /// Gives Report fixed answers so no dialog is shown. ShowDialog is always OK, GetValue
        /// answers only "covenantee" and returns an empty string for any other key, and GetTable
        /// supplies one table named "balance" with one row.
        /// </summary>
        class BalanceParams : IReportParams
        {
            public DialogResult ShowDialog() { return DialogResult.OK; }
            public string GetValue(string key) { return key == "covenantee" ? "Бакалея" : ""; }
            public void UpdateWindowParams(Report report) { }
            public bool IsDevided { get { return false; } }
            public string ReportName { get { return "Баланс"; } }

            public Dictionary<string, XmlDocument> GetTable()
            {
                var data = new XmlDocument();
                data.LoadXml("<r><report-data><row><date>01.12.2026</date><sum>1500</sum></row></report-data></r>");
                return new Dictionary<string, XmlDocument> { { "balance", data } };
            }
        }

        [Fact]
        public void ReportTemplateTransformsDataIntoTheOutputFile()
        {
            // Fill puts the XML and XSLT templates for the CovenanteeBalance report onto the
            // application, and both are loaded as documents below.
            var application = ReportTemplateFiles.Fill(new ReportTemplate("Баланс", ReportTypes.CovenanteeBalance), new ReportApplication("IE", ApplicationTypes.iexplorer));
            var xml = new XmlDocument();
            xml.LoadXml(application.XmlTemplate);
            var xslt = new XmlDocument();
            xslt.LoadXml(application.XsltTemplate);

            // GenerateXml returns the tables keyed by the names GetTable used, so "balance"
            // selects the single data document.
            XmlDocument data = new Report(xml, xslt, new BalanceParams(), "Баланс").GenerateXml(null)["balance"];
            var transform = new XslCompiledTransform();
            transform.Load(xslt);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".html");
            // Using the transform's OutputSettings makes the writer follow the stylesheet's own
            // output method. The file is read and deleted before any assertion runs.
            using (var writer = XmlWriter.Create(file, transform.OutputSettings))
                transform.Transform(data, writer);
            string html = File.ReadAllText(file);
            File.Delete(file);

            // The heading comes from ReportName, the contractor from GetValue("covenantee"), and
            // 1500 from the one data row.
            Assert.Contains("<h2>Баланс</h2>", html);
            Assert.Contains("Бакалея", html);
            Assert.Contains("<td>1500</td>", html);
        }

        static GridBlock Block(int hour, int offsetMs, int durationMs)
        {
            // The constructor argument and Offset are both set to the offset in milliseconds.
            return new GridBlock(offsetMs) { Hour = hour, Offset = offsetMs, Duration = durationMs };
        }

        [Fact]
        public void BlockIsFoundByAnyTimeWithinIt()
        {
            // The first block covers 10:00:00–10:01:00 (0 + 60000 ms). The second starts at 65000
            // ms, which is 10:01:05, and runs 120000 ms to 10:03:05. So 10:02:00 falls in the
            // second block, 10:00:30 in the first, and 10:01:02 in the gap, which gives null.
            GridBlock first = Block(10, 0, 60000), second = Block(10, 65000, 120000);
            var blocks = new GridBlockList(new List<GridBlock> { first, second }, DateTime.Today);

            Assert.Same(second, blocks[new TimeSpan(10, 2, 0)]);
            Assert.Same(first, blocks[new TimeSpan(10, 0, 30)]);
            Assert.Null(blocks[new TimeSpan(10, 1, 2)]);
        }
    }
}
