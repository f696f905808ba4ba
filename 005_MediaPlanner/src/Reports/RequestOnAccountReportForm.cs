/*
 * Lets the user pick an account through linked covenantee, organization and account lists, or
 * takes one directly as an object or an id, and then supplies report data through IReportParams.
 * Choosing a covenantee reloads its organizations and then the accounts. Choosing an account
 * stores it in a field and lists the names of its media plans. GetValue answers single report
 * fields. GetTable builds one XML document holding an attribute table, a spot table for each media
 * plan priced by a Tariffication, and a service table. When the stored account is set, both
 * methods use it instead of the combo box selections.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using System.ComponentModel;

namespace MediaPlanner.Reports
{
	public class RequestOnAccountReportForm : Form, IReportParams
	{
		/// <summary>
		/// Set by the account constructor or by each account selection change; GetValue, GetTable
		/// and ReportName read it.
		/// </summary>
		private Account account;
		private MediaPlannerControl component;
		/// <summary>
		/// -1 means no account to preselect; Load and GetTable use any other value to load an
		/// account.
		/// </summary>
		private int id;
		private IContainer components;
		private GroupBox covenanteeGroupBox;
		private ComboBox organizationComboBox;
		private Label organizationLabel;
		private ComboBox covenanteeComboBox;
		private Label covenanteeNameLabel;
		private GroupBox mediaPlanGroupBox;
		private GroupBox groupBox1;
		private ComboBox accountsComboBox;
		private Label label1;
		private Button acceptButton;
		private Button cancelBtn;
		private Label mediaplansLabel;

		public RequestOnAccountReportForm(MediaPlannerControl component)
		{
			this.InitializeComponent();
			this.component = component;
			// Display and value members are set before Load binds the data sources, so the lists
			// show names and numbers.
			this.covenanteeComboBox.DisplayMember = "Name";
			this.covenanteeComboBox.ValueMember = "Id";
			this.organizationComboBox.DisplayMember = "Name";
			this.organizationComboBox.ValueMember = "Id";
			this.accountsComboBox.DisplayMember = "Number";
			this.accountsComboBox.ValueMember = "Id";
			this.account = null;
			this.id = -1;
		}

		public RequestOnAccountReportForm(MediaPlannerControl component, Account ac)
			: this(component)
		{
			this.account = ac;
			// GetValue and GetTable read this account directly, so the combo boxes are not needed,
			// and the form is sized to one pixel square.
			this.Size = new System.Drawing.Size(1, 1);
		}

		public RequestOnAccountReportForm(MediaPlannerControl component, int id)
			: this(component)
		{
			this.id = id;
		}

		private void acceptButton_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal dialog with OK; the cancel button gets Cancel
			// from its own DialogResult, set in InitializeComponent.
			this.DialogResult = DialogResult.OK;
		}

		private void covenanteeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			Covenantee covenantee = (Covenantee)this.covenanteeComboBox.SelectedItem;
			List<Organization> organizations = this.component.DataAccessor.GetOrganizations(covenantee);
			this.organizationComboBox.DataSource = organizations;
			// Accounts are reloaded after the organization list is replaced, so the account list
			// matches the new covenantee and its selected organization.
			this.RefreshAccounts();
		}

		private void organizationComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.RefreshAccounts();
		}

		public bool IsDevided
		{
			get
			{
				return false;
			}
		}

		public void UpdateWindowParams(Report report)
		{
		}

		/// <summary>
		/// Unknown keys return null. So does "juridicalDetails" when there is no organization,
		/// because its break falls through to the final return.
		/// </summary>
		public string GetValue(string key)
		{
			Organization organization = (Organization)this.organizationComboBox.SelectedItem;
			Account account = (Account)this.accountsComboBox.SelectedItem;
			if (this.account != null)
			{
				organization = this.account.Organization;
				account = this.account;
			}
			switch (key)
			{
				case "juridicalDetails":
					if (organization != null)
					{
						List<OrganizationAttribute> organizationAttributes = this.component.DataAccessor.GetOrganizationAttributes(organization);
						string details = "";
						foreach (OrganizationAttribute organizationAttribute in organizationAttributes)
						{
							// Builds "Name Value;" pairs, for example attributes A=1 and B=2 give
							// "A 1;B 2;".
							details = details + organizationAttribute.Name + " " + organizationAttribute.Value + ";";
						}
						return details;
					}
					else
						break;
				case "rollCount":
					// A null Amount is reported as "0".
					return (account.Amount ?? 0).ToString();
				case "rollPrice":
					if (account == null)
						return "0";
					if (!account.Price.HasValue)
						return "0";
					if (!account.Amount.HasValue)
						return "0";
					if (account.Amount == 0)
						return "0";
					// Price divided by roll count, for example Price 1500 and Amount 4 give
					// "375.00"; the checks above return "0" rather than dividing by zero or using
					// nulls.
					return (account.Price.Value / (decimal)account.Amount.Value).ToString("N2");
				case "manager":
					return account.Covenantee.ResponsibleManager.FullName;
				case "contractor":
					if (organization != null)
						return organization.Name;
					else
						return string.Empty;
				case "billDate":
					DateTime? date = account.Date;
					// A missing date gives an empty string; otherwise it is the current culture's
					// short date.
					return !date.HasValue ? string.Empty : date.Value.ToShortDateString();
				case "TotalPrice":
					return (account.Price ?? 0.0M).ToString("N2");
				case "TotalPriceWithVat":
					// For example, Price 1000 with VatCoeff 0.2 gives 1000 × 1.2 = 1200, formatted
					// with N2.
					return ((account.Price ?? 0.0M) * (1.0M + this.component.VatCoeff)).ToString("N2");
				case "billNumber":
					return account.Number;
			}
			return null;
		}

		public string ReportName
		{
			get
			{
				// Builds "Id_Number", for example 42 and "A-7" give "42_A-7".
				return string.Format("{0}_{1}", this.account.Id, this.account.Number);
			}
		}

		public Dictionary<string, XmlDocument> GetTable()
		{
			Organization organization = (Organization)this.organizationComboBox.SelectedItem;
			if (this.account != null)
				organization = this.account.Organization;
			XmlDocument doc = new XmlDocument();
			// Every table hangs off this single root element; each table is a report-data child
			// identified by its tableName attribute.
			XmlNode rootNode = doc.CreateNode(XmlNodeType.Element, "tractt:tract-data", "urn:www.tract.ru:solrovan2:report-template");
			doc.AppendChild(rootNode);
			// A report-data element with no tableName is appended first, ahead of the attrInfo
			// table.
			rootNode.AppendChild(doc.CreateNode(XmlNodeType.Element, "tractt:report-data", string.Empty));
			XmlNode tableNode = doc.CreateNode(XmlNodeType.Element, "tractt:report-data", string.Empty);
			XmlAttribute attrInfoTableName = doc.CreateAttribute("tableName");
			attrInfoTableName.Value = "attrInfo";
			tableNode.Attributes.Append(attrInfoTableName);
			rootNode.AppendChild(tableNode);
			if (organization != null)
			{
				List<OrganizationAttribute> organizationAttributes = this.component.DataAccessor.GetOrganizationAttributes(organization);
				using (List<OrganizationAttribute>.Enumerator enumerator = organizationAttributes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						OrganizationAttribute organizationAttribute = enumerator.Current;
						// One item per organization attribute, holding attrName and attrValue
						// columns.
						XmlNode element = doc.CreateNode(XmlNodeType.Element, "item", "urn:www.tract.ru:solrovan2:report-template");
						element.AppendChild(ReportHelper.CreateColumn(doc, "attrName", organizationAttribute.Name));
						element.AppendChild(ReportHelper.CreateColumn(doc, "attrValue", organizationAttribute.Value));
						tableNode.AppendChild(element);
					}
				}
			}
			// Spot tables are built only when an account is stored in the field.
			if (this.account != null)
			{
				List<AccountMediaPlan> accountMediaplans = this.account.AccountMediaplans;
				using (List<AccountMediaPlan>.Enumerator enumerator = accountMediaplans.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						AccountMediaPlan accountMediaPlan = enumerator.Current;
						MediaPlan mediaPlan = accountMediaPlan.MediaPlan;
						if (mediaPlan != null)
						{
							MediaGrid mediaGrid = this.component.GetMediaGrid(mediaPlan.Network);
							// The grid view covers the plan's own begin and end dates.
							MediaGridView mediaGridView = new MediaGridView(mediaGrid, mediaPlan, null, mediaPlan.BeginDate, mediaPlan.EndDate, false);
							mediaGridView.MediaGridViewType = MediaGridView.MediaGridType.MediaplanGrid;
							// Status values above 3 select version 1, all others version 0. The
							// range and current version are pinned to that one version, so
							// GetSpotCost matches only references of that version.
							int version = (short)mediaPlan.Status > 3 ? 1 : 0;
							mediaGridView.SetVersionRange(version, version);
							mediaGridView.CurrentVersion = version;
							// The tariffication gets the plan, grid view, used discounts and
							// tariff scale before any spot cost is read from it.
							Tariffication tariffication = new Tariffication(this.component);
							tariffication.UseDiscounts = true;
							tariffication.MediaPlan = mediaPlan;
							tariffication.MediaGridView = mediaGridView;
							tariffication.Discounts = mediaPlan.UsedDiscounts;
							tariffication.SetupTariffScale(mediaPlan.TariffScale);
							// Phonograms missing from this map get a bonus count of 0 below.
							Dictionary<Phonogram, int> bonusCounts = mediaGridView.GetAllBonusCountForPhonograms();
							// Each media plan gets its own "spotsInfo" table element, so an
							// account with several plans yields several spotsInfo tables in plan
							// order. tableNode is reused so the service table below starts fresh.
							tableNode = doc.CreateNode(XmlNodeType.Element, "tractt:report-data", string.Empty);
							XmlAttribute spotsInfoTableName = doc.CreateAttribute("tableName");
							spotsInfoTableName.Value = "spotsInfo";
							tableNode.Attributes.Append(spotsInfoTableName);
							rootNode.AppendChild(tableNode);
							XmlNode mediaPlanElement = doc.CreateNode(XmlNodeType.Element, "MediaPlan", "urn:www.tract.ru:solrovan2:report-template");
							mediaPlanElement.AppendChild(ReportHelper.CreateColumn(doc, "Id", mediaPlan.Id.ToString()));
							mediaPlanElement.AppendChild(ReportHelper.CreateColumn(doc, "BeginDate", mediaPlan.BeginDate.ToShortDateString()));
							mediaPlanElement.AppendChild(ReportHelper.CreateColumn(doc, "EndDate", mediaPlan.EndDate.ToShortDateString()));
							mediaPlanElement.AppendChild(ReportHelper.CreateColumn(doc, "Name", mediaPlan.Name));
							mediaPlanElement.AppendChild(ReportHelper.CreateColumn(doc, "Network", mediaPlan.Network.Name));
							mediaPlanElement.AppendChild(ReportHelper.CreateColumn(doc, "Schedule", mediaPlan.Schedule.Name));
							tableNode.AppendChild(mediaPlanElement);
							// The discount percentage is computed once per plan and applied to
							// every spot in it.
							decimal discount = this.GetDiscount(tariffication);
							foreach (Phonogram phonogram in mediaPlan.Phonograms)
							{
								XmlNode spotElement = doc.CreateNode(XmlNodeType.Element, "Spot", "urn:www.tract.ru:solrovan2:report-template");
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "Id", phonogram.Id.ToString()));
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "DbId", phonogram.DDB_ID.ToString()));
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "PlanNumber", phonogram.PlanNumber.ToString()));
								// Spot text is escaped with SecurityElement.Escape before it is
								// stored in its column.
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "Text", System.Security.SecurityElement.Escape(phonogram.Text)));
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "Count", phonogram.SpotsCount.ToString()));
								int bonusCount;
								if (!bonusCounts.TryGetValue(phonogram, out bonusCount))
									bonusCount = 0;
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "BonusCount", bonusCount.ToString()));
								decimal spotCost = this.GetSpotCost(mediaGridView, tariffication, phonogram.Id);
								// Treats the discount as a percentage. For example, cost 1000 at
								// 15 gives 850; with VatCoeff 0.18, CostWithVat is 1180 and
								// DiscountCostWithVat is 1003.
								decimal discountCost = spotCost - spotCost * discount / 100M;
								decimal costWithVat = spotCost * (1.0M + this.component.VatCoeff);
								decimal discountCostWithVat = discountCost * (1.0M + this.component.VatCoeff);
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "Cost", spotCost.ToString("N2")));
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "CostWithVat", costWithVat.ToString("N2")));
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "DiscountCost", discountCost.ToString("N2")));
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "DiscountCostWithVat", discountCostWithVat.ToString("N2")));
								// Average per spot, for example 1000 over 10 spots gives "100.00";
								// zero spots give "0" instead of dividing.
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "MiddleOneSpotCost", phonogram.SpotsCount > 0 ? (spotCost / (decimal)phonogram.SpotsCount).ToString("N2") : "0"));
								spotElement.AppendChild(ReportHelper.CreateColumn(doc, "MiddleOneSpotDiscountCost", phonogram.SpotsCount > 0 ? (discountCost / (decimal)phonogram.SpotsCount).ToString("N2") : "0"));
								tableNode.AppendChild(spotElement);
							}
						}
					}
				}
			}
			// The service table is appended after every spot table.
			tableNode = doc.CreateNode(XmlNodeType.Element, "tractt:report-data", string.Empty);
			XmlAttribute serviceInfoTableName = doc.CreateAttribute("tableName");
			serviceInfoTableName.Value = "additionServiceInfo";
			tableNode.Attributes.Append(serviceInfoTableName);
			rootNode.AppendChild(tableNode);
			// Without a stored account, the account is loaded by the id given to the constructor.
			Account account = this.account ?? this.component.DataAccessor.GetAccount(this.id);
			List<AccountService> accountServices = this.component.DataAccessor.GetAccountServices(account);
			using (List<AccountService>.Enumerator enumerator = accountServices.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					AccountService accountService = enumerator.Current;
					XmlNode element = doc.CreateNode(XmlNodeType.Element, "AccountService", "urn:www.tract.ru:solrovan2:report-template");
					element.AppendChild(ReportHelper.CreateColumn(doc, "ServiceName", accountService.ServiceName));
					// A service with no cost gets an empty ServiceCost column.
					element.AppendChild(ReportHelper.CreateColumn(doc, "ServiceCost", accountService.ServiceCost.HasValue ? accountService.ServiceCost.Value.ToString("N2") : ""));
					tableNode.AppendChild(element);
				}
			}
			// The whole document is returned as a single entry under an empty-string key.
			return new Dictionary<string, XmlDocument>()
			{
				{
					string.Empty,
					doc
				}
			};
		}

		/// <summary>
		/// Scans every grid cell. Each block holding a reference to phonogram phId at the grid's
		/// current version adds its tariffed cost, so a phonogram found in three blocks sums three
		/// costs.
		/// </summary>
		private decimal GetSpotCost(MediaGridView gridView, Tariffication tariffication, int phId)
		{
			decimal cost = 0.0M;
			for (int columnIndex = 0; columnIndex != gridView.ColumnsCount; ++columnIndex)
			{
				for (int rowIndex = 0; rowIndex != gridView.RowsCount; ++rowIndex)
				{
					if (gridView.HasBlock(columnIndex, rowIndex))
					{
						GridBlock block = gridView.GetBlock(columnIndex, rowIndex);
						if (!(block == null))
						{
							ReferenceSet<Phonogram> phonograms = block.Phonograms;
							Predicate<ReferenceSet<Phonogram>.ReferenceItem> match = phRef => phRef.Value.Id == phId && phRef.Version == gridView.CurrentVersion;
							ReferenceSet<Phonogram>.ReferenceItem referenceItem = phonograms.FindReference(match);
							if (referenceItem != null)
								cost += tariffication.GetSpotCost(block, referenceItem);
						}
					}
				}
			}
			return cost;
		}

		/// <summary>
		/// Sums the used discounts whose type is null or marked ShowInReport. For example, 10 shown
		/// plus 5 hidden gives 10, which GetTable uses as a percentage.
		/// </summary>
		private decimal GetDiscount(Tariffication tariffication)
		{
			decimal discount = 0M;
			foreach (UsedDiscount usedDiscount in tariffication.Discounts)
			{
				if (usedDiscount.Discount.Type == null || usedDiscount.Discount.Type.ShowInReport)
					discount += (decimal)usedDiscount.Value;
			}
			return discount;
		}

		private void RequestOnAccountReportForm_Load(object sender, EventArgs e)
		{
			// Binding the covenantee list starts the chain that loads organizations and accounts.
			List<Covenantee> covenantees = this.component.DataAccessor.GetCovenantees();
			this.covenanteeComboBox.DataSource = covenantees;
			if (this.id == -1)
				return;
			Account account = this.component.DataAccessor.GetAccount(this.id);
			// Preselects covenantee, then organization, then account, in the same order the lists
			// depend on one another.
			this.covenanteeComboBox.SelectedItem = account.Covenantee;
			this.organizationComboBox.SelectedItem = account.Organization;
			this.accountsComboBox.SelectedItem = account;
		}

		private void RefreshAccounts()
		{
			Covenantee covenantee = (Covenantee)this.covenanteeComboBox.SelectedItem;
			Organization organization = (Organization)this.organizationComboBox.SelectedItem;
			this.accountsComboBox.DataSource = this.component.DataAccessor.GetAccounts(covenantee, organization);
			// Accept stays disabled while the chosen covenantee and organization have no accounts.
			this.acceptButton.Enabled = this.accountsComboBox.Items.Count != 0;
		}

		private void OnAccountSelectionChanged(object sender, EventArgs e)
		{
			// The field follows the selection, even when it is null, so GetValue and GetTable use
			// the latest choice.
			this.account = (Account)this.accountsComboBox.SelectedItem;
			if (this.account == null)
				return;
			string mediaPlanNames = string.Empty;
			foreach (AccountMediaPlan accountMediaplan in this.account.AccountMediaplans)
			{
				if (accountMediaplan.MediaPlan != null)
					mediaPlanNames += string.Format("{0}; ", accountMediaplan.MediaPlan.Name);
			}
			this.mediaplansLabel.Text = mediaPlanNames;
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes designer-created components before the base form is disposed.
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and wires the selection, click and Load handlers; localized text and
		/// layout come from the form's resources.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RequestOnAccountReportForm));
			this.covenanteeGroupBox = new GroupBox();
			this.organizationComboBox = new ComboBox();
			this.organizationLabel = new Label();
			this.covenanteeComboBox = new ComboBox();
			this.covenanteeNameLabel = new Label();
			this.mediaPlanGroupBox = new GroupBox();
			this.mediaplansLabel = new Label();
			this.groupBox1 = new GroupBox();
			this.accountsComboBox = new ComboBox();
			this.label1 = new Label();
			this.acceptButton = new Button();
			this.cancelBtn = new Button();
			this.covenanteeGroupBox.SuspendLayout();
			this.mediaPlanGroupBox.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.covenanteeGroupBox, "covenanteeGroupBox");
			this.covenanteeGroupBox.Controls.Add(this.organizationComboBox);
			this.covenanteeGroupBox.Controls.Add(this.organizationLabel);
			this.covenanteeGroupBox.Controls.Add(this.covenanteeComboBox);
			this.covenanteeGroupBox.Controls.Add(this.covenanteeNameLabel);
			this.covenanteeGroupBox.Name = "covenanteeGroupBox";
			this.covenanteeGroupBox.TabStop = false;
			resources.ApplyResources(this.organizationComboBox, "organizationComboBox");
			this.organizationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.organizationComboBox.FormattingEnabled = true;
			this.organizationComboBox.Name = "organizationComboBox";
			this.organizationComboBox.SelectedIndexChanged += new EventHandler(this.organizationComboBox_SelectedIndexChanged);
			resources.ApplyResources(this.organizationLabel, "organizationLabel");
			this.organizationLabel.Name = "organizationLabel";
			resources.ApplyResources(this.covenanteeComboBox, "covenanteeComboBox");
			this.covenanteeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.covenanteeComboBox.FormattingEnabled = true;
			this.covenanteeComboBox.Name = "covenanteeComboBox";
			this.covenanteeComboBox.SelectedIndexChanged += new EventHandler(this.covenanteeComboBox_SelectedIndexChanged);
			resources.ApplyResources(this.covenanteeNameLabel, "covenanteeNameLabel");
			this.covenanteeNameLabel.Name = "covenanteeNameLabel";
			resources.ApplyResources(this.mediaPlanGroupBox, "mediaPlanGroupBox");
			this.mediaPlanGroupBox.Controls.Add(this.mediaplansLabel);
			this.mediaPlanGroupBox.Name = "mediaPlanGroupBox";
			this.mediaPlanGroupBox.TabStop = false;
			resources.ApplyResources(this.mediaplansLabel, "mediaplansLabel");
			this.mediaplansLabel.Name = "mediaplansLabel";
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.accountsComboBox);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			resources.ApplyResources(this.accountsComboBox, "accountsComboBox");
			this.accountsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.accountsComboBox.FormattingEnabled = true;
			this.accountsComboBox.Name = "accountsComboBox";
			this.accountsComboBox.SelectedIndexChanged += new EventHandler(this.OnAccountSelectionChanged);
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			resources.ApplyResources(this.acceptButton, "acceptButton");
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.UseVisualStyleBackColor = true;
			this.acceptButton.Click += new EventHandler(this.acceptButton_Click);
			resources.ApplyResources(this.cancelBtn, "cancelBtn");
			this.cancelBtn.DialogResult = DialogResult.Cancel;
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.UseVisualStyleBackColor = true;
			this.AcceptButton = this.acceptButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelBtn;
			this.Controls.Add(this.cancelBtn);
			this.Controls.Add(this.acceptButton);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.mediaPlanGroupBox);
			this.Controls.Add(this.covenanteeGroupBox);
			this.Name = "RequestOnAccountReportForm";
			this.ShowInTaskbar = false;
			this.Load += new EventHandler(this.RequestOnAccountReportForm_Load);
			this.covenanteeGroupBox.ResumeLayout(false);
			this.covenanteeGroupBox.PerformLayout();
			this.mediaPlanGroupBox.ResumeLayout(false);
			this.mediaPlanGroupBox.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		DialogResult IReportParams.ShowDialog()
		{
			// Shows the form modally and returns how it was closed.
			return this.ShowDialog();
		}
	}
}
