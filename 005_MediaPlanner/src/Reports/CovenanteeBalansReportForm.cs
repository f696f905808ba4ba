/*
 * Shows a dialog for choosing a covenantee, then builds the balance report for it as XML. On Load
 * the form fills the combo box from the data accessor. GetValue and ReportName read the current
 * selection. GetTable lists the covenantee's accounts, sorted by organization. For each account it
 * writes its mediaplans, organization, date, number, sum, payments and balance.
 */
using System.Collections.Generic;
using System.Security;
using System.Windows.Forms;

using MediaPlanner.ObjectModel;
using System.Xml;
using System;

namespace MediaPlanner.Reports
{
    public partial class CovenanteeBalansReportForm : Form, IReportParams
    {
        private MediaPlannerControl component;

        public CovenanteeBalansReportForm(MediaPlannerControl component)
        {
            InitializeComponent();
            this.component = component;
            // The combo box shows Covenantee.Name and uses Covenantee.Id as its value.
            covenanteeComboBox.DisplayMember = "Name";
            covenanteeComboBox.ValueMember = "Id";
        }

        #region IReportParams Members

        public bool IsDevided
        {
            get { return false; }
        }

        public void UpdateWindowParams(Report report) { }
        
        /// <summary>
        /// Only the key "covenantee" is recognised; any other key, or no selection, gives null.
        /// </summary>
        public String GetValue(String key) {
            Covenantee cov = (Covenantee)covenanteeComboBox.SelectedItem;
            switch (key) {
                case "covenantee":
                    return cov == null ? null : cov.Name;
                default:
                    return null;
            }
        }

        public String ReportName
        {
            get
            {
                Covenantee cov = (Covenantee)covenanteeComboBox.SelectedItem;
                // Example: a title "Balance" and the covenantee "Acme" give "Balance_Acme"; with
                // no selection the title alone is used.
                return cov != null ? string.Format("{0}_{1}", Text, cov.Name) : Text;
            }
        }

        #endregion

        #region Event Handlers

        private void acceptButton_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown modally closes it and returns OK to the caller.
            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #region IReportTable Members

        public Dictionary<String, XmlDocument> GetTable() {
            // With no covenantee selected this stays null, and the dictionary returned below holds
            // null under the empty key.
            XmlDocument resultXml = null;

            Covenantee cov = (Covenantee) covenanteeComboBox.SelectedItem;

            if (cov != null) {
                resultXml = new XmlDocument();

                XmlNode reportDataNode = resultXml.CreateNode(XmlNodeType.Element, "tractt:tract-data", "urn:www.tract.ru:solrovan2:report-template");
                resultXml.AppendChild(reportDataNode);

                List<Account> accounts = component.DataAccessor.GetAccounts(cov, null);
                // Accounts without an organization go to the end; the rest are ordered by
                // organization name with string.CompareTo. Example: "Beta", null, "Alpha" becomes
                // "Alpha", "Beta", null.
                accounts.Sort(delegate(Account a1, Account a2) {
                    return a1.Organization == null ? (a2.Organization == null ? 0 : 1) : a2.Organization == null ? -1 : a1.Organization.Name.CompareTo(a2.Organization.Name);
                });

                XmlNode listDataNode = resultXml.CreateNode(XmlNodeType.Element, "tractt:report-data", string.Empty);
                reportDataNode.AppendChild(listDataNode);
                foreach (Account acc in accounts) {
                    XmlNode accNode = resultXml.CreateNode(XmlNodeType.Element, "item", "urn:www.tract.ru:solrovan2:report-template");
                    
                    XmlNode mpsNode = resultXml.CreateNode(XmlNodeType.Element, "mediaplans", string.Empty);
                    foreach (AccountMediaPlan accMP in acc.AccountMediaplans)
                    {
                        // Links without a mediaplan are skipped, so an account can end up with an
                        // empty mediaplans element.
                        if (accMP.MediaPlan != null) {
                            XmlNode mpNode = resultXml.CreateNode(XmlNodeType.Element, "mp_item", "urn:www.tract.ru:solrovan2:report-template");
                            mpNode.AppendChild(ReportHelper.CreateColumn(resultXml, "mediaPlan", SecurityElement.Escape(accMP.MediaPlan.Name)));
                            mpsNode.AppendChild(mpNode);
                        }
                    }
                    accNode.AppendChild(mpsNode);

                    accNode.AppendChild(ReportHelper.CreateColumn(resultXml, "juridicalPerson", acc.Organization == null ? "" : acc.Organization.Name));
                    // A missing date is shown as the Str_Unspecified resource text; otherwise it
                    // is shown in the current culture's short date format.
                    accNode.AppendChild(ReportHelper.CreateColumn(resultXml, "accountDate", acc.Date == null ? Properties.Resources.Str_Unspecified : ((DateTime)acc.Date).ToShortDateString()));
                    accNode.AppendChild(ReportHelper.CreateColumn(resultXml, "accountNumber", acc.Number));
                    // A missing sum counts as 0. N2 gives two decimals with group separators, for
                    // example 1234.5 becomes "1,234.50" in an English culture.
                    accNode.AppendChild(ReportHelper.CreateColumn(resultXml, "accountSum", (acc.Sum ?? 0).ToString("N2")));
                    accNode.AppendChild(ReportHelper.CreateColumn(resultXml, "paymentsSum", acc.PaymentsSum(component.DataAccessor).ToString("N2")));
                    // The balance is payments minus sum, so it is negative when an account is
                    // underpaid: payments of 800 against a sum of 1000 give -200.00.
                    accNode.AppendChild(ReportHelper.CreateColumn(resultXml, "balanceSum", (acc.PaymentsSum(component.DataAccessor) - (acc.Sum ?? 0)).ToString("N2")));

                    listDataNode.AppendChild(accNode);
                }
            }

            // The report table is stored under an empty-string key.
            return new Dictionary<String, XmlDocument>() {
                { string.Empty, resultXml },
            };
        }
        #endregion
        
        private void CovenanteeBalansReportForm_Load(object sender, EventArgs e) {
            List<Covenantee> covenantees = component.DataAccessor.GetCovenantees();

            // The list is bound when the form loads, so the selection is empty until this handler
            // has run.
            covenanteeComboBox.DataSource = covenantees;
        }
    }
}
