/*
 * Edits a counterparty: its name, contacts, agency and responsible manager, plus a list of
 * organizations, each with its own list of attributes. The Load handler fills the manager list,
 * filtered by the change-owner right, and loads every organization with its attributes into
 * binding lists kept in memory. Selecting an organization swaps its attribute list into the lower
 * grid. Deletions are only queued. OK runs Close(true), which validates all inputs and then writes
 * the counterparty, the queued deletions, and the remaining organizations and attributes through
 * DataAccessor, logging each step; Cancel closes without saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Solrovan.Sys;
using MediaPlanner.ObjectModel;
using MediaPlanner.Properties;

namespace MediaPlanner.Forms
{
    /// <summary>
    /// Represents the form of the counterparty.
    /// </summary>
    public partial class CovenanteeForm : Form, IEditForm
    {
        /// <summary>
        /// Edited in place: TrySaveData copies the form's values into this object and sets its Id
        /// when it is added, so callers read the result through the Covenantee property.
        /// </summary>
        private readonly Covenantee covenantee;
        private readonly MediaPlannerControl component;
        private BindingList<Organization> organizations;
        /// <summary>
        /// Organizations that already exist and that the user removed from the grid; TrySaveData
        /// deletes them before it saves the remaining list.
        /// </summary>
        private readonly List<Organization> deletedOrganizations;
        private BindingList<OrganizationAttribute> attributes;
        /// <summary>
        /// Attribute list for each organization object in the organizations list; it is filled for
        /// every loaded organization in Load and created empty on first selection of any other, and
        /// both validation and saving iterate it.
        /// </summary>
        private Dictionary<Organization, BindingList<OrganizationAttribute>> allAttributes;
        private readonly List<OrganizationAttribute> deletedOrganizationAttributes;
        /// <summary>
        /// Blank organization kept as the grid's last row in place of the grid's own new row; once
        /// it gets a name, CellValueChanged appends a fresh one, and ValidateOrganizationsNames
        /// skips it.
        /// </summary>
        private Organization newOrganization;

        /// <summary>
        /// Stays false until Load has bound the combo box and set its selection, so the
        /// SelectedIndexChanged events raised by that setup skip the permission check.
        /// </summary>
        bool IsLoadFinish = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="CovenanteeForm"/> class.
        /// </summary>
        /// <param name="component">The media planner component.</param>
        /// <param name="covenantee">The counterparty.</param>
        /// <param name="readonlyFlag">True if only readonly access. Otherwise, flase.</param>
        public CovenanteeForm(MediaPlannerControl component, Covenantee covenantee, bool readonlyFlag)
        {
            // Must run before the lines below, which change controls created here.
            InitializeComponent();

            // Only the designer columns, matched by DataPropertyName, are shown once Load binds
            // the list.
            organizationsGrid.AutoGenerateColumns = false;

            deletedOrganizations = new List<Organization>();
            deletedOrganizationAttributes = new List<OrganizationAttribute>();

            this.component = component;
            this.covenantee = covenantee;

            if (readonlyFlag)
            {
                okButton.Enabled = false;
                contactsTextBox.Enabled = false;
                nameTextBox.Enabled = false;
                responsibleManagerComboBox.Enabled = false;
                organizationsGrid.ReadOnly = true;
                attributesGridView.ReadOnly = true;
                // With adding turned off here, Load also skips appending the placeholder
                // organization, because that step depends on AllowUserToAddRows.
                organizationsGrid.AllowUserToAddRows = false;
                attributesGridView.AllowUserToAddRows = false;
            }
        }

        /// <summary>
        /// Gets the counterparty.
        /// </summary>
        public Covenantee Covenantee
        {
            get { return covenantee; }
        }

        #region UI Handlers

        /// <summary>
        /// Runs once when the form is shown and builds all the lists that the other handlers and
        /// TrySaveData use.
        /// </summary>
        private void CounterpartyForm_Load(object sender, EventArgs e)
        {
            List<User> users = component.DataAccessor.GetUsers();
            // With no users at all, the form shows an error on the combo box and disables saving.
            if (users.Count == 0)
            {
                errorProvider.SetError(responsibleManagerComboBox, Resources.Str_EmptyResponsableManagersList);
                okButton.Enabled = false;
            }

            // Example of the filter below: users 1, 2 and 3, current user 2, stored manager 3
            // leaves 2 and 3; for a new counterparty only 2 is left.
            int currentUserId = component.GetCurrentUser().Id;
            if (!component.CheckPermission(RIGHTS.MP_COVENANTEE_CHANGE_OWNER_ENABLED, true))
            {
                // Without the change-owner right, the choices left are the current user and the
                // client's stored manager.
                users.RemoveAll(user => user.Id != currentUserId
                    && (covenantee.IsNew() || covenantee.ResponsibleManager == null
                        || user.Id != covenantee.ResponsibleManager.Id));
            }

            // Binding raises SelectedIndexChanged, but IsLoadFinish is still false here, so
            // OnSelectedManagerChanged returns at once.
            responsibleManagerComboBox.DataSource = users;
            responsibleManagerComboBox.DisplayMember = "FullName";
            responsibleManagerComboBox.ValueMember = "Id";

            // Empty lists are made first so a new counterparty still has bound lists; an existing
            // one replaces organizations below.
            organizations = new BindingList<Organization>();
            attributes = new BindingList<OrganizationAttribute>();
            allAttributes = new Dictionary<Organization, BindingList<OrganizationAttribute>>();

            if (!covenantee.IsNew())
            {
                nameTextBox.Text = covenantee.Name;
                // Selects the stored manager by Id through ValueMember.
                responsibleManagerComboBox.SelectedValue = covenantee.ResponsibleManager.Id;
                agencyTextBox.Text = covenantee.Agency;

                organizations = new BindingList<Organization>(component.DataAccessor.GetOrganizations(covenantee));
                // The AddingNew handler is attached only to the list loaded for an existing
                // counterparty.
                organizations.AddingNew += organizations_AddingNew;

                // Attributes are loaded for every organization up front, so validation and saving
                // cover organizations the user never selects.
                foreach (Organization organization in organizations)
                {
                    BindingList<OrganizationAttribute> attributesData =
                        new BindingList<OrganizationAttribute>(component.DataAccessor.GetOrganizationAttributes(organization));
                    allAttributes[organization] = attributesData;
                }

                contactsTextBox.Text = covenantee.Contacts;
                insertionTime.Text = covenantee.InsertionTime.ToString();
                modificationTime.Text = covenantee.ModificationTime.ToString();
                contractorBalance.Text = component.GetContractorBalance(Covenantee).ToString();
            }
            else
            {
                // A new counterparty defaults to the current user as manager.
                responsibleManagerComboBox.SelectedItem = component.GetCurrentUser();
            }

            organizationsGrid.DataSource = organizations;
            // Mono's DataGridView loses a row the user adds to a bound list (its OnUserAddedRow
            // throws), so a blank organization of the list stands in for the grid's new row.
            if (organizationsGrid.AllowUserToAddRows)
            {
                organizationsGrid.AllowUserToAddRows = false;
                organizations.Add(newOrganization = new Organization());
            }

            // From here on, manager changes made by the user are checked against permissions.
            IsLoadFinish = true;
        }

        /// <summary>
        /// Runs when the bound list is about to create an item; if the grid already shows one row
        /// per list item (for example 3 rows, 3 items), the last item is removed first.
        /// </summary>
        private void organizations_AddingNew(object sender, AddingNewEventArgs e)
        {
            if (organizationsGrid.Rows.Count == organizations.Count)
            {
                organizations.RemoveAt(organizations.Count - 1);
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Close(true) leaves the form open if validation fails.
            Close(true);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close(false);
        }

        /// <summary>
        /// All three checks run without short-circuiting, so every error marker is set in one pass.
        /// </summary>
        private bool ValidateData()
        {
            bool namesValidated = ValidateName();
            bool organizationValidated = ValidateOrganizationsNames();
            bool attributesData = ValidateAttributes();

            return namesValidated && organizationValidated && attributesData;
        }

        /// <summary>
        /// Only organizations still in the list are checked, since deleting one removes its
        /// attribute list from allAttributes. A null Name fails here; an empty Name passes, but
        /// TrySaveData does not add a new attribute with an empty Name.
        /// </summary>
        private bool ValidateAttributes()
        {
            bool error = false;
            foreach (Organization organization in organizations)
            {
                if (allAttributes.ContainsKey(organization))
                {
                    foreach (OrganizationAttribute attribute in allAttributes[organization])
                    {
                        if (attribute.Name == null)
                        {
                            errorProvider.SetError(
                                attributesGridView, Resources.Str_CheckRequisiteTitles);
                            error = true;
                        }
                    }
                }
            }

            return !error;
        }

        /// <summary>
        /// Counts the real organization rows, skipping the grid's new row and the placeholder. Each
        /// row with an empty name gets a cell error. Example: rows "A", "" and the placeholder give
        /// a count of 2 and a result of false; with only the placeholder, the count is 0 and the
        /// whole grid is marked.
        /// </summary>
        private bool ValidateOrganizationsNames()
        {
            int organizationsCount = 0;
            bool isValid = true;
            foreach (DataGridViewRow row in organizationsGrid.Rows)
            {
                if (!row.IsNewRow && row.DataBoundItem != (object)newOrganization)
                {
                    DataGridViewCell cell = row.Cells[organizationNameColumn.Name];
                    if (cell.Value == null || cell.Value.ToString() == string.Empty)
                    {
                        cell.ErrorText = Resources.Str_EmptyOrganizationNameError;
                        isValid = false;
                    }
                    organizationsCount++;
                }
            }
            if (organizationsCount == 0)
            {
                errorProvider.SetError(organizationsGrid, Resources.Str_EmptyOrganizationNameError);
            }
            return isValid && organizationsCount > 0;
        }

        private bool ValidateName()
        {
            // Trimmed so that a name of only spaces counts as empty, and so it matches the value
            // that TrySaveData stores.
            string name = nameTextBox.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                // Negative padding draws the error icon inside the right edge of the text box.
                errorProvider.SetIconPadding(nameTextBox, -20);
                errorProvider.SetError(nameTextBox, Resources.Str_EmptyCovenanteeNameError);
                return false;
            }

            // Names are compared ignoring case against all counterparties. An existing
            // counterparty skips its own Id, so renaming "Acme" to "ACME" passes unless another
            // counterparty already uses that name.
            List<Covenantee> cooveneties = component.DataAccessor.GetCovenantees();
            Covenantee item = cooveneties.Find(
                item_ =>
                    !covenantee.IsNew()
                        ? (covenantee.Id != item_.Id && item_.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                        : item_.Name.Equals(name, StringComparison.OrdinalIgnoreCase));


            if (null != item)
            {
                errorProvider.SetIconPadding(nameTextBox, -20);
                errorProvider.SetError(nameTextBox, Resources.Str_ExistsCovenanteeNameError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps the window title in step with the name, showing "()" while the name is empty.
        /// </summary>
        private void nameTextBox_TextChanged(object sender, EventArgs e)
        {
            this.Text = Resources.Str_CovenanteeProperties + " - "
                          + (string.IsNullOrEmpty(nameTextBox.Text) ? "()" : nameTextBox.Text);

            if (errorProvider.GetError(nameTextBox) != string.Empty && nameTextBox.Text != string.Empty)
            {
                // Clear removes every error on this provider, including those on the grids and the
                // combo box, not only the name error.
                errorProvider.Clear();
            }
        }

        /// <summary>
        /// Only edits to the organization name column matter here; RowIndex -1 is the header.
        /// </summary>
        private void organizationsGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == organizationNameColumn.Index && e.RowIndex != -1)
            {
                DataGridViewCell cell = organizationsGrid[e.ColumnIndex, e.RowIndex];
                if (cell.ErrorText != string.Empty && cell.Value != null && cell.Value.ToString() != string.Empty)
                {
                    cell.ErrorText = string.Empty;
                }
                // Naming the placeholder makes it a real organization, so a new blank placeholder
                // is appended and one empty row stays at the end.
                if (cell.OwningRow.DataBoundItem == (object)newOrganization && !string.IsNullOrEmpty(newOrganization.Name))
                {
                    organizations.Add(newOrganization = new Organization());
                }
            }
        }

        /// <summary>
        /// Runs before the grid removes the row. A new organization needs no database delete and
        /// simply leaves the list. An existing one is queued together with its existing attributes,
        /// and its map entry is dropped so that validation and saving ignore it.
        /// </summary>
        private void organizationsGrid_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (!e.Row.IsNewRow)
            {
                Organization organization = (Organization)e.Row.DataBoundItem;
                if (!organization.IsNew())
                {
                    deletedOrganizations.Add(organization);
                    if (allAttributes.ContainsKey(organization))
                    {
                        foreach (OrganizationAttribute attribute in allAttributes[organization])
                        {
                            if (!attribute.IsNew())
                            {
                                deletedOrganizationAttributes.Add(attribute);
                            }
                        }

                        allAttributes.Remove(organization);
                    }
                }
            }
        }

        #endregion

        #region IEditForm methods

        /// <summary>
        /// Method which called on closing the counterparty form.
        /// </summary>
        /// <param name="saveData">True if need saving. Otherwise, false.</param>
        /// <returns>True if closing success.</returns>
        public bool Close(bool saveData)
        {
            // Returns false and keeps the form open when TrySaveData fails; DialogResult is set
            // before the base Close so the caller sees OK or Cancel.
            if (saveData)
            {
                if (TrySaveData())
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
            Close();

            return true;
        }

        /// <summary>
        /// Order matters: validate, copy the fields, add or update the counterparty so it has an
        /// Id, run the queued deletions, then add or update organizations and their attributes.
        /// </summary>
        private bool TrySaveData()
        {
            if (!ValidateData())
            {
                return false;
            }
            covenantee.Name = nameTextBox.Text.Trim();
            covenantee.Contacts = contactsTextBox.Text;
            covenantee.Agency = agencyTextBox.Text;

            // A manager change is logged only when an existing manager is replaced by a different
            // user.
            User user = (User)responsibleManagerComboBox.SelectedItem;
            if (covenantee.ResponsibleManager != null && covenantee.ResponsibleManager.Id != user.Id)
            {
                component.WriteLog(string.Format(
                    "@ Update manager @ Contractor={0}({1}), Manager={2}({3})",
                    covenantee.Id, covenantee.Name,
                    user.Id, user.Login), Utilities.Actions.Info);
            }
            covenantee.ResponsibleManager = user;
            
            if (covenantee.IsNew())
            {
                // The Id from the database is stored so organizations saved below point to the
                // stored counterparty.
                int id = component.DataAccessor.AddCovenantee(covenantee);
                covenantee.Id = id;
                component.WriteLog(string.Format(
                    "@ Add contractor @ Contractor={0}({1})",
                    covenantee.Id,
                    covenantee.Name), Utilities.Actions.Add);
            }
            else
            {
                component.DataAccessor.UpdateCovenantee(covenantee);
                component.WriteLog(string.Format(
                    "@ Update contractor @ Contractor={0}({1})",
                    covenantee.Id,
                    covenantee.Name), Utilities.Actions.Edit);
            }

            // Deletions run before the additions and updates below.
            foreach (Organization organization in deletedOrganizations)
            {
                component.DataAccessor.DeleteOrganization(organization);
                component.WriteLog(string.Format(
                    "@ Remove organization @ Organization={0}({1})",
                    organization.Id,
                    organization.Name), Utilities.Actions.Delete);
            }

            foreach (OrganizationAttribute organizationAttribute in deletedOrganizationAttributes)
            {
                component.DataAccessor.DeleteOrganizationAttribute(organizationAttribute);
                component.WriteLog(string.Format(
                    "@ Remove organization attribute @ Attribute={0}({1})",
                    organizationAttribute.Id,
                    organizationAttribute.Name), Utilities.Actions.Delete);
            }

            // Every organization in the list is linked to this counterparty; an Id below zero
            // marks one that is not stored yet.
            foreach (Organization updatedOrganization in organizations)
            {
                updatedOrganization.Covenantee = covenantee;
                Organization organization = updatedOrganization;
                if (updatedOrganization.Id < 0)
                {
                    // An unsaved organization with a null Name is skipped along with its
                    // attributes.
                    if (updatedOrganization.Name == null)
                    {
                        continue;
                    }
                    // After adding, the organization is read back by its new Id, and its
                    // attributes are linked to that stored copy.
                    organization =
                        component.DataAccessor.GetOrganization(
                            component.DataAccessor.AddOrganization(updatedOrganization));
                }
                else
                {
                    component.DataAccessor.UpdateOrganization(updatedOrganization);
                    component.WriteLog(string.Format(
                        "@ Update organization @ Organization={0}({1})",
                        updatedOrganization.Id,
                        updatedOrganization.Name), Utilities.Actions.Edit);
                }

                // The lookup uses the list's own object, because that object is the map key, not
                // the one read back above.
                if (allAttributes.ContainsKey(updatedOrganization))
                {
                    foreach (OrganizationAttribute attribute in allAttributes[updatedOrganization])
                    {
                        attribute.Organization = organization;
                        // An attribute with an Id below zero is added and gets its new Id, unless
                        // its Name is empty; every existing attribute is updated whether or not it
                        // changed.
                        if (attribute.Id < 0)
                        {
                            if (attribute.Name != string.Empty)
                            {
                                attribute.Id = component.DataAccessor.AddOrganizationAttribute(attribute);
                                component.WriteLog(string.Format(
                                    "@ Add organization attribute @ Attribute={0}({1}), AttributeValue={2}",
                                    attribute.Id,
                                    attribute.Name,
                                    attribute.Value), Utilities.Actions.Add);
                            }
                        }
                        else
                        {
                            component.DataAccessor.UpdateOrganizationAttribute(attribute);
                            component.WriteLog(string.Format(
                                    "@ Update organization attribute @ Attribute={0}({1}), AttributeValue={2}",
                                    attribute.Id,
                                    attribute.Name,
                                    attribute.Value), Utilities.Actions.Edit);
                        }
                    }
                }
            }

            return true;
        }

        #endregion IEditForm methods

        private void nameLabel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the current organization's attribute list in the lower grid, creating an empty
        /// list the first time it is selected. With no current row, the lower grid gets an empty
        /// list and is disabled, so no attribute can be added without an organization.
        /// </summary>
        private void organizationsGrid_SelectionChanged(object sender, EventArgs e)
        {
            Organization organization = organizationsGrid.CurrentRow == null
                ? null
                : (Organization)organizationsGrid.CurrentRow.DataBoundItem;
            if (null == organization)
            {
                attributesGridView.DataSource = new BindingList<OrganizationAttribute>();
                attributesGridView.Enabled = false;
                attributesGridView.AllowUserToAddRows = false;
                return;
            }

            attributesGridView.Enabled = true;
            attributesGridView.AllowUserToAddRows = true;
            if (!allAttributes.ContainsKey(organization))
            {
                allAttributes[organization] = new BindingList<OrganizationAttribute>();
            }
            attributesGridView.DataSource = allAttributes[organization];
        }

        /// <summary>
        /// Only stored attributes are queued for deletion; a new one just leaves its bound list.
        /// </summary>
        private void attributesGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (!e.Row.IsNewRow)
            {
                OrganizationAttribute organizationAttribute = (OrganizationAttribute)e.Row.DataBoundItem;
                if (!organizationAttribute.IsNew())
                {
                    deletedOrganizationAttributes.Add(organizationAttribute);
                }
            }
        }

        /// <summary>
        /// Reverts a manager change the user has no right to make. Both values are user Ids: the
        /// selection is compared with the stored manager, or with the current user if there is
        /// none. Example: stored manager 3, user picks 7 without MP_COVENANTEE_CHANGE_OWNER, so the
        /// selection goes back to 3. That raises this event again, which then returns because the
        /// Ids match.
        /// </summary>
        private void OnSelectedManagerChanged(object sender, EventArgs e)
        {
            if (!IsLoadFinish) return;

            int selectedIndex = (int)responsibleManagerComboBox.SelectedValue;
            int index = (covenantee.ResponsibleManager != null)
                ? covenantee.ResponsibleManager.Id : component.GetCurrentUser().Id;

            if (selectedIndex == index)
            {
                return;
            }

            if (!component.CheckPermission(RIGHTS.MP_COVENANTEE_CHANGE_OWNER, false))
            {
                responsibleManagerComboBox.SelectedValue = index;
            }

        }

    }
}
