using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using MediaPlanner.ObjectModel;
using System.ComponentModel;

namespace MediaPlanner.Reports
{
	/// <summary>
	/// Dialog that picks a covenantee, organization and account. It supplies report field values
	/// and XML tables for the printed request on that account.
	/// </summary>
	public class RequestOnAccountReportForm : Form, IReportParams
	{
		private Account account;
		private MediaPlannerControl component;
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
			this.covenanteeComboBox.DisplayMember = "Name";
			this.covenanteeComboBox.ValueMember = "Id";
			this.organizationComboBox.DisplayMember = "Name";
			this.organizationComboBox.ValueMember = "Id";
			this.accountsComboBox.DisplayMember = "Number";
			this.accountsComboBox.ValueMember = "Id";
			this.account = (Account)null;
			this.id = -1;
		}

		public RequestOnAccountReportForm(MediaPlannerControl component, Account ac)
			: this(component)
		{
			this.account = ac;
			// The form is shrunk to 1x1. Values are then taken from the supplied account rather
			// than from the selection controls.
			this.Size = new System.Drawing.Size(1, 1);
		}

		public RequestOnAccountReportForm(MediaPlannerControl component, int id)
			: this(component)
		{
			this.id = id;
		}

		private void acceptButton_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal dialog with OK. Cancel is bound through
			// cancelBtn.DialogResult.
			this.DialogResult = DialogResult.OK;
		}

		private void covenanteeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			Covenantee selectedItem = (Covenantee)this.covenanteeComboBox.SelectedItem;
			List<Organization> organizations = this.component.DataAccessor.GetOrganizations(selectedItem);
			this.organizationComboBox.DataSource = (object)organizations;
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

		public string GetValue(string key)
		{
			Organization organization = (Organization)this.organizationComboBox.SelectedItem;
			Account account = (Account)this.accountsComboBox.SelectedItem;
			// An account passed to the constructor overrides the combo boxes. Once the user picks
			// an account, OnAccountSelectionChanged replaces this field, so the selection then
			// takes effect here too.
			if (this.account != (Account)null)
			{
				organization = this.account.Organization;
				account = this.account;
			}
			switch (key)
			{
				case "juridicalDetails":
					if (organization != (Organization)null)
					{
						List<OrganizationAttribute> organizationAttributes = this.component.DataAccessor.GetOrganizationAttributes(organization);
						string str1 = "";
						foreach (OrganizationAttribute organizationAttribute in organizationAttributes)
						{
							string str2 = str1;
							// Attributes are concatenated as "Name Value;" pairs with no separator
							// between entries, for example "INN 123;KPP 456;".
							str1 = str2 + organizationAttribute.Name + " " + organizationAttribute.Value + ";";
						}
						return str1;
					}
					else
						break;
				case "rollCount":
					int? amount1 = account.Amount;
					int num1 = amount1.HasValue ? amount1.GetValueOrDefault() : 0;
					return num1.ToString();
				case "rollPrice":
					if (account == (Account)null)
						return "0";
					if (!account.Price.HasValue)
						return "0";
					int? amount2 = account.Amount;
					if (!amount2.HasValue)
						return "0";
					int? amount3 = account.Amount;
					int num2 = 0;
					// A zero amount returns "0" instead of dividing. For example, price 1500 with
					// amount 3 gives "500.00".
					if (amount3.GetValueOrDefault() == num2 && amount3.HasValue)
						return "0";
					decimal? price1 = account.Price;
					decimal num3 = price1.Value;
					int? amount4 = account.Amount;
					decimal num4 = (decimal)amount4.Value;
					decimal num5 = num3 / num4;
					return num5.ToString("N2");
				case "manager":
					return account.Covenantee.ResponsibleManager.FullName;
				case "contractor":
					if (organization != (Organization)null)
						return organization.Name;
					else
						return string.Empty;
				case "billDate":
					DateTime? date = account.Date;
					return !date.HasValue ? string.Empty : date.Value.ToShortDateString();
				case "TotalPrice":
					decimal? price2 = account.Price;
					decimal num6 = price2.HasValue ? price2.GetValueOrDefault() : 0.0M;
					return num6.ToString("N2");
				case "TotalPriceWithVat":
					decimal? price3 = account.Price;
					// VatCoeff is a fraction added on top of the net price. For example, price
					// 1000 with VatCoeff 0.2 gives "1,200.00" (group separators depend on the
					// current culture).
					decimal num7 = (price3.HasValue ? price3.GetValueOrDefault() : 0.0M) * (1.0M + this.component.VatCoeff);
					return num7.ToString("N2");
				case "billNumber":
					return account.Number;
			}
			// Keys not listed above return null.
			return (string)null;
		}

		public string ReportName
		{
			get
			{
				// The report name is the account's id and number joined by an underscore, for
				// example "42_A-17".
				return string.Format("{0}_{1}", (object)this.account.Id, (object)this.account.Number);
			}
		}

		public Dictionary<string, XmlDocument> GetTable()
		{
			Organization organization = (Organization)this.organizationComboBox.SelectedItem;
			if (this.account != (Account)null)
				organization = this.account.Organization;
			XmlDocument doc = (XmlDocument)null;
			doc = new XmlDocument();
			// The root holds an unnamed report-data element first, then the "attrInfo" table. The
			// spotsInfo and additionServiceInfo tables follow in that order.
			XmlNode node1 = doc.CreateNode(XmlNodeType.Element, "tractt:tract-data", "urn:www.tract.ru:solrovan2:report-template");
			doc.AppendChild(node1);
			XmlNode node2 = doc.CreateNode(XmlNodeType.Element, "tractt:report-data", string.Empty);
			node1.AppendChild(node2);
			XmlNode node3 = doc.CreateNode(XmlNodeType.Element, "tractt:report-data", string.Empty);
			XmlAttribute attribute1 = doc.CreateAttribute("tableName");
			attribute1.Value = "attrInfo";
			node3.Attributes.Append(attribute1);
			node1.AppendChild(node3);
			if (organization != (Organization)null)
			{
				List<OrganizationAttribute> organizationAttributes = this.component.DataAccessor.GetOrganizationAttributes(organization);
				using (List<OrganizationAttribute>.Enumerator enumerator = organizationAttributes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						OrganizationAttribute current = enumerator.Current;
						XmlNode element = doc.CreateNode(XmlNodeType.Element, "item", "urn:www.tract.ru:solrovan2:report-template");
						element.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "attrName", current.Name));
						element.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "attrValue", current.Value));
						node3.AppendChild(element);
					}
				}
			}
			if (this.account != (Account)null)
			{
				List<AccountMediaPlan> accountMediaplans = this.account.AccountMediaplans;
				using (List<AccountMediaPlan>.Enumerator enumerator1 = accountMediaplans.GetEnumerator())
				{
					while (enumerator1.MoveNext())
					{
						AccountMediaPlan current1 = enumerator1.Current;
						MediaPlan mediaPlan = current1.MediaPlan;
						if (mediaPlan != (MediaPlan)null)
						{
							MediaGrid mediaGrid = this.component.GetMediaGrid(mediaPlan.Network);
							MediaGridView mediaGridView = new MediaGridView(mediaGrid, mediaPlan, null, mediaPlan.BeginDate, mediaPlan.EndDate, false);
							mediaGridView.MediaGridViewType = MediaGridView.MediaGridType.MediaplanGrid;
							// Plans whose Status is above 3 are priced from grid version 1, all
							// others from version 0. The range and CurrentVersion are pinned to
							// the same value so GetSpotCost, which filters on CurrentVersion,
							// counts only that version.
							int num = (short)mediaPlan.Status > 3 ? 1 : 0;
							mediaGridView.SetVersionRange(num, num);
							mediaGridView.CurrentVersion = num;
							Tariffication tariffication = new Tariffication(this.component);
							tariffication.UseDiscounts = true;
							tariffication.MediaPlan = mediaPlan;
							tariffication.MediaGridView = mediaGridView;
							tariffication.Discounts = mediaPlan.UsedDiscounts;
							tariffication.SetupTariffScale(mediaPlan.TariffScale);
							Dictionary<Phonogram, int> forPhonograms = mediaGridView.GetAllBonusCountForPhonograms();
							// Each media plan gets its own "spotsInfo" table element, so an
							// account with several plans yields several spotsInfo tables in plan
							// order. node3 is reused so the service table below starts fresh.
							node3 = doc.CreateNode(XmlNodeType.Element, "tractt:report-data", string.Empty);
							XmlAttribute attribute2 = doc.CreateAttribute("tableName");
							attribute2.Value = "spotsInfo";
							node3.Attributes.Append(attribute2);
							node1.AppendChild(node3);
							XmlNode element1 = doc.CreateNode(XmlNodeType.Element, "MediaPlan", "urn:www.tract.ru:solrovan2:report-template");
							element1.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "Id", mediaPlan.Id.ToString()));
							element1.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "BeginDate", mediaPlan.BeginDate.ToShortDateString()));
							element1.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "EndDate", mediaPlan.EndDate.ToShortDateString()));
							element1.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "Name", mediaPlan.Name));
							element1.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "Network", mediaPlan.Network.Name));
							element1.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "Schedule", mediaPlan.Schedule.Name));
							node3.AppendChild(element1);
							decimal discount = this.GetDiscount(tariffication);
							foreach (Phonogram phonogram in mediaPlan.Phonograms)
							{
								XmlNode element2 = doc.CreateNode(XmlNodeType.Element, "Spot", "urn:www.tract.ru:solrovan2:report-template");
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "Id", phonogram.Id.ToString()));
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "DbId", phonogram.DDB_ID.ToString()));
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "PlanNumber", phonogram.PlanNumber.ToString()));
								// Phonogram text is XML-escaped before it is stored in the column.
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "Text", System.Security.SecurityElement.Escape(phonogram.Text)));
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "Count", phonogram.SpotsCount.ToString()));
								int num2;
								// Phonograms with no entry in the bonus map are reported with a
								// bonus count of 0.
								if (!forPhonograms.TryGetValue(phonogram, out num2))
									num2 = 0;
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "BonusCount", num2.ToString()));
								decimal spotCost = this.GetSpotCost(mediaGridView, tariffication, phonogram.Id);
								// The discount is a percentage taken off the undiscounted cost.
								// For example, cost 1000.00 with discounts summing to 15 gives
								// 850.00; with VatCoeff 0.2 that becomes 1020.00, and the
								// undiscounted cost with VAT is 1200.00.
								decimal num3 = spotCost - spotCost * discount / 100M;
								decimal num4 = spotCost * (1.0M + this.component.VatCoeff);
								decimal num5 = num3 * (1.0M + this.component.VatCoeff);
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "Cost", spotCost.ToString("N2")));
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "CostWithVat", num4.ToString("N2")));
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "DiscountCost", num3.ToString("N2")));
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "DiscountCostWithVat", num5.ToString("N2")));
								// The per-spot average falls back to "0" when there are no spots,
								// which avoids dividing by zero.
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "MiddleOneSpotCost", phonogram.SpotsCount > 0 ? (spotCost / (decimal)phonogram.SpotsCount).ToString("N2") : "0"));
								element2.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "MiddleOneSpotDiscountCost", phonogram.SpotsCount > 0 ? (num3 / (decimal)phonogram.SpotsCount).ToString("N2") : "0"));
								node3.AppendChild(element2);
							}
						}
					}
				}
			}
			node3 = doc.CreateNode(XmlNodeType.Element, "tractt:report-data", string.Empty);
			XmlAttribute attribute3 = doc.CreateAttribute("tableName");
			attribute3.Value = "additionServiceInfo";
			node3.Attributes.Append(attribute3);
			node1.AppendChild(node3);
			// Services come from the selected or supplied account, or are loaded by id when
			// neither is set.
			Account account = this.account ?? this.component.DataAccessor.GetAccount(this.id);
			List<AccountService> accountServices = this.component.DataAccessor.GetAccountServices(account);
			using (List<AccountService>.Enumerator enumerator = accountServices.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					AccountService current = enumerator.Current;
					XmlNode element = doc.CreateNode(XmlNodeType.Element, "AccountService", "urn:www.tract.ru:solrovan2:report-template");
					element.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "ServiceName", current.ServiceName));
					// A service with no cost gets an empty string rather than "0".
					element.AppendChild((XmlNode)ReportHelper.CreateColumn(doc, "ServiceCost", current.ServiceCost.HasValue ? current.ServiceCost.Value.ToString("N2") : ""));
					node3.AppendChild(element);
				}
			}
			// The whole report is returned as a single document under the empty-string key.
			return new Dictionary<string, XmlDocument>()
			{
				{
					string.Empty,
					doc
				}
			};
		}

		private decimal GetSpotCost(MediaGridView gridView, Tariffication tariffication, int phId)
		{
			decimal num1 = 0.0M;
			for (int columnIndex = 0; columnIndex != gridView.ColumnsCount; ++columnIndex)
			{
				for (int rowIndex = 0; rowIndex != gridView.RowsCount; ++rowIndex)
				{
					if (gridView.HasBlock(columnIndex, rowIndex))
					{
						GridBlock block = gridView.GetBlock(columnIndex, rowIndex);
						if (!(block == (GridBlock)null))
						{
							ReferenceSet<Phonogram> phonograms = block.Phonograms;
							// Only references to this phonogram in the grid's current version
							// count. The cost is summed over every block that holds it.
							Predicate<ReferenceSet<Phonogram>.ReferenceItem> match = (Predicate<ReferenceSet<Phonogram>.ReferenceItem>)(phRef => phRef.Value.Id == phId && phRef.Version == gridView.CurrentVersion);
							ReferenceSet<Phonogram>.ReferenceItem referenceItem = phonograms.FindReference(match);
							if (referenceItem != null)
								num1 += tariffication.GetSpotCost(block, referenceItem);
						}
					}
				}
			}
			return num1;
		}

		private decimal GetDiscount(Tariffication tariffication)
		{
			decimal num = 0M;
			foreach (UsedDiscount usedDiscount in tariffication.Discounts)
			{
				// Discounts with no type, or whose type is marked ShowInReport, are added together
				// as plain percentages. Other discounts are left out of the reported figure.
				if ((BusinessEntity)usedDiscount.Discount.Type == (BusinessEntity)null || usedDiscount.Discount.Type.ShowInReport)
					num += (decimal)(double)usedDiscount.Value;
			}
			return num;
		}

		private void RequestOnAccountReportForm_Load(object sender, EventArgs e)
		{
			List<Covenantee> covenantees = this.component.DataAccessor.GetCovenantees();
			this.covenanteeComboBox.DataSource = (object)covenantees;
			// An id of -1 means nothing is preselected. Otherwise the order matters: selecting the
			// covenantee reloads the organization list, and selecting the organization reloads the
			// account list. The account can only be selected after both lists have been refreshed.
			if (this.id == -1)
				return;
			Account account = this.component.DataAccessor.GetAccount(this.id);
			this.covenanteeComboBox.SelectedItem = (object)account.Covenantee;
			this.organizationComboBox.SelectedItem = (object)account.Organization;
			this.accountsComboBox.SelectedItem = (object)account;
		}

		private void RefreshAccounts()
		{
			Covenantee selectedItem1 = (Covenantee)this.covenanteeComboBox.SelectedItem;
			Organization selectedItem2 = (Organization)this.organizationComboBox.SelectedItem;
			this.accountsComboBox.DataSource = (object)this.component.DataAccessor.GetAccounts(selectedItem1, selectedItem2);
			// Accept stays disabled while the current covenantee and organization have no
			// accounts.
			this.acceptButton.Enabled = this.accountsComboBox.Items.Count != 0;
		}

		private void OnAccountSelectionChanged(object sender, EventArgs e)
		{
			this.account = (Account)this.accountsComboBox.SelectedItem;
			if (this.account == (Account)null)
				return;
			string str = string.Empty;
			foreach (AccountMediaPlan accountMediaplan in this.account.AccountMediaplans)
			{
				if (accountMediaplan.MediaPlan != (MediaPlan)null)
					str += string.Format("{0}; ", (object)accountMediaplan.MediaPlan.Name);
			}
			this.mediaplansLabel.Text = str;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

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
			resources.ApplyResources((object)this.covenanteeGroupBox, "covenanteeGroupBox");
			this.covenanteeGroupBox.Controls.Add((Control)this.organizationComboBox);
			this.covenanteeGroupBox.Controls.Add((Control)this.organizationLabel);
			this.covenanteeGroupBox.Controls.Add((Control)this.covenanteeComboBox);
			this.covenanteeGroupBox.Controls.Add((Control)this.covenanteeNameLabel);
			this.covenanteeGroupBox.Name = "covenanteeGroupBox";
			this.covenanteeGroupBox.TabStop = false;
			resources.ApplyResources((object)this.organizationComboBox, "organizationComboBox");
			this.organizationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.organizationComboBox.FormattingEnabled = true;
			this.organizationComboBox.Name = "organizationComboBox";
			this.organizationComboBox.SelectedIndexChanged += new EventHandler(this.organizationComboBox_SelectedIndexChanged);
			resources.ApplyResources((object)this.organizationLabel, "organizationLabel");
			this.organizationLabel.Name = "organizationLabel";
			resources.ApplyResources((object)this.covenanteeComboBox, "covenanteeComboBox");
			this.covenanteeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.covenanteeComboBox.FormattingEnabled = true;
			this.covenanteeComboBox.Name = "covenanteeComboBox";
			this.covenanteeComboBox.SelectedIndexChanged += new EventHandler(this.covenanteeComboBox_SelectedIndexChanged);
			resources.ApplyResources((object)this.covenanteeNameLabel, "covenanteeNameLabel");
			this.covenanteeNameLabel.Name = "covenanteeNameLabel";
			resources.ApplyResources((object)this.mediaPlanGroupBox, "mediaPlanGroupBox");
			this.mediaPlanGroupBox.Controls.Add((Control)this.mediaplansLabel);
			this.mediaPlanGroupBox.Name = "mediaPlanGroupBox";
			this.mediaPlanGroupBox.TabStop = false;
			resources.ApplyResources((object)this.mediaplansLabel, "mediaplansLabel");
			this.mediaplansLabel.Name = "mediaplansLabel";
			resources.ApplyResources((object)this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add((Control)this.accountsComboBox);
			this.groupBox1.Controls.Add((Control)this.label1);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			resources.ApplyResources((object)this.accountsComboBox, "accountsComboBox");
			this.accountsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.accountsComboBox.FormattingEnabled = true;
			this.accountsComboBox.Name = "accountsComboBox";
			this.accountsComboBox.SelectedIndexChanged += new EventHandler(this.OnAccountSelectionChanged);
			resources.ApplyResources((object)this.label1, "label1");
			this.label1.Name = "label1";
			resources.ApplyResources((object)this.acceptButton, "acceptButton");
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.UseVisualStyleBackColor = true;
			this.acceptButton.Click += new EventHandler(this.acceptButton_Click);
			resources.ApplyResources((object)this.cancelBtn, "cancelBtn");
			this.cancelBtn.DialogResult = DialogResult.Cancel;
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.UseVisualStyleBackColor = true;
			this.AcceptButton = (IButtonControl)this.acceptButton;
			resources.ApplyResources((object)this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = (IButtonControl)this.cancelBtn;
			this.Controls.Add((Control)this.cancelBtn);
			this.Controls.Add((Control)this.acceptButton);
			this.Controls.Add((Control)this.groupBox1);
			this.Controls.Add((Control)this.mediaPlanGroupBox);
			this.Controls.Add((Control)this.covenanteeGroupBox);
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
			return this.ShowDialog();
		}
	}
}
