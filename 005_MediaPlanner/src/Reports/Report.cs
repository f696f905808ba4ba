using System.Collections.Generic;
using System.Xml;

// ReSharper disable once CheckNamespace
// ReSharper disable once IdentifierTypo
namespace MediaPlanner.Reports
{
    /// <summary>
    /// Класс генератора документов.
    /// </summary>
    public class Report
    {
        #region ReportName

        /// <summary>
        /// Stays empty when the parameterless constructor is used.
        /// </summary>
        private string reportName = string.Empty;

        /// <summary>
        /// Название отчета.
        /// </summary>
        public string ReportName { get { return reportName; } }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор класса отчета.
        /// </summary>
        public Report()
        {

        }

        /// <summary>
        /// Конструктор класса отчета.
        /// </summary>
        ///<param name="xmlT">XmlDocument</param>
        ///<param name="xsltT">XmlDocument</param>
        ///<param name="paramSource">IReportParams</param>
        ///<param name="reportName">info</param>
        public Report(XmlDocument xmlT, XmlDocument xsltT, IReportParams paramSource, string reportName)
        {
            // The templates and parameter source are stored as given, so later changes made
            // through the properties affect the next GenerateXml call.
            xmlTemplate = xmlT;
            xsltTemplate = xsltT;
            paramDataSource = paramSource;
            this.reportName = reportName;
        }

        #endregion
        #region public methods

        /// <summary>
        /// Builds one XML document per table returned by the parameter source, keyed by table name.
        /// Header fields are read from the tractt:field elements of the XSLT template. The
        /// dataAccessor argument is not used here.
        /// </summary>
        public Dictionary<string,XmlDocument> GenerateXml(MediaPlanner.DataAccess.MediaPlanDBAccessor dataAccessor)
        {
            var xslt = xsltTemplate;
            var vars = new Dictionary<string, string>();
            var values = new Dictionary<string, string>();
            //ищем наши поля ввода данных
            ReportHelper.GetVars(xslt.ChildNodes, "tractt:field", ref vars);
            //заполняем поля ввода данных
            foreach (var varz in vars)
            {
                // A null from the parameter source means the field has no stored value, so the
                // user is asked for it in a modal input form. An empty string counts as a value
                // and is used as is.
                var value = paramDataSource.GetValue(varz.Key);
                if (value == null)
                {
                    // The caption shows the field name and its title, for example "client - Client
                    // name".
                    values[varz.Key] = ReportHelper.GetByUser(varz.Key + " - " + varz.Value);
                }
                else
                {
                    values[varz.Key] = value;
                }
            }
            //собираем всё в кучу
            return ReportHelper.Combine(values, xmlTemplate, paramDataSource.GetTable());
        }
        #endregion

        #region properties

        private XmlDocument xmlTemplate;
        private XmlDocument xsltTemplate;
        private IReportParams paramDataSource;

        /// <summary>
        /// Шаблон xml с данными
        /// </summary>
        public XmlDocument XMLTemplate
        {
            get { return xmlTemplate; }
            set { xmlTemplate = value; }
        }

        /// <summary>
        /// Шаблон xml с разметкой
        /// </summary>
        public XmlDocument XSLTTemplate
        {
            get { return xsltTemplate; }
            set { xsltTemplate = value; }
        }

        /// <summary>
        /// Источник данных
        /// </summary>
        public IReportParams ParamDataSource
        {
            get { return paramDataSource; }
            set { paramDataSource = value; }
        }

        #endregion
    }
}
