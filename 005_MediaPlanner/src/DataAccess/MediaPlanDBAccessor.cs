/*
 * Persists accounts together with their media-plan links and additional services, and builds the
 * DataTable views used for account lists. Reads go through RowToAccount, which resolves the
 * covenantee, the organization and every media-plan link, so loading one account runs several
 * further queries. Writes store the account row first, then its link and service rows, inserting
 * those marked new and updating the rest. The views join accounts with plans, fold the several
 * rows of one account into one where GroupAccountItems is used, and add each account's payment
 * sum, its organization name and, in the per-covenantee view, an amount with VAT.
 */
using System;

namespace MediaPlanner.DataAccess
{
    public partial class MediaPlanDBAccessor : IDisposable
    {
        /// <summary>
        /// Table names spliced into SQL text across the partial class; renaming one changes every
        /// query built from it. GetNewDiscountTypeIdentity and the view queries spell some names
        /// out instead of using these constants.
        /// </summary>
        private const string AccountsTable = "mp_accounts";
        private const string AccountMediaplansTable = "mp_account_mediaplans";
        private const string AccountServiceTable = "mp_account_services";
        private const string CovenanteesTable = "mp_covenantees";

        private const string DiscountTypesTable = "mp_discount_types";
        private const string DiscountValuesTable = "mp_discount_values";

        private const string OrganizationAttributesTable = "mp_organization_attributes";

        private const string PaymentsTable = "mp_payments";
        private const string PhonogramsTable = "mp_phonograms";
        private const string ReplacementPhTable = "mp_replacement";
        private const string UsedDiscountsTable = "mp_used_discounts";
        private const string BaseCostsTable = "mp_base_costs";
        private const string GridBlockPositionsTable = "grid_clock_pos";

        private const string MediaPlansTable = "mp_mediaplans";
        private const string OrganizationsTable = "mp_organizations";
        private const string ReportsTable = "mp_reports";
        private const string PHTable = "ph";
        private const string PositionsTable = "mp_positions";
        private const string PositionReplacementTable = "mp_position_replacement";
        private const string SchedulesTable = "schedules";
        private const string SettingsTable = "mp_settings";
        private const string TariffScalesTable = "mp_tariff_scales";
        private const string StepTariffingTable = "mp_step_tariffing_values";
        private const string AttributesTable = "ATTRIBS";
        private const string UsersTable = "users";
        private const string ClosedDaysTable = "mp_closed_days";
        private const string GridsListTable = "NETWORKS";
        private const string PaymentTypesTable = "mp_payment_types";
        private const string MediaplanSchedulesTable = "mp_mediaplan_scheds";
        private const string SpotTypesTable = "mp_spot_types";
        private const string DbVersions = "components";
        private const string OwnersMediaplansTable = "mp_owners_mediaplans";
        private const string RunningAppTable = "mp_running_app";
        private const string SyncEventsTable = "mp_sync_events";
      
        /// <summary>
        /// Supplies the VAT switch and coefficient read by the per-covenantee accounts view.
        /// </summary>
        private readonly MediaPlannerControl component;

        /// <summary>
        /// Throws when no account has this id, since Rows[0] is read without a count check.
        /// </summary>
        internal ObjectModel.Account GetAccount(int id)
        {
            var table =
                Select("SELECT * FROM " + AccountsTable +
                       " WHERE id = " + id);
            return RowToAccount(table.Rows[0]);
        }

        public System.Collections.Generic.List<ObjectModel.Account> GetAccounts(ObjectModel.MediaPlan mediaPlan)
        {
            // The plan filter sits in the join condition of an inner join, so only accounts with a
            // link row to this plan come back, one entry per matching link.
            string query = string.Format("select acc.* from mp_accounts as acc inner join mp_account_mediaplans as acc_mp on acc.id = acc_mp.account_id and acc_mp.mediaplan_id={0}", mediaPlan.Id);
            var table = Select(query);
            var accounts = new System.Collections.Generic.List<ObjectModel.Account>();

            foreach (System.Data.DataRow row in table.Rows)
            {
                accounts.Add(RowToAccount(row));
            }
            return accounts;
        }

        public System.Collections.Generic.List<ObjectModel.Account> GetAccounts(ObjectModel.Covenantee covenantee)
        {
            return GetAccounts(covenantee, null);
        }

        /// <summary>
        /// Example: covenantee 4 with organization 9 filters on "covenantee_id = 4 and
        /// organization_id = 9"; a null organization drops the second condition and returns all
        /// accounts of the covenantee.
        /// </summary>
        public System.Collections.Generic.List<ObjectModel.Account> GetAccounts(
            ObjectModel.Covenantee covenantee, ObjectModel.Organization organization)
        {
            return GetAllRows(AccountsTable, RowToAccount,
                            "covenantee_id = " + covenantee.Id +
                            (organization != null ? " and organization_id = " + organization.Id : ""));
        }

        /// <summary>
        /// Builds a full account, not just its row: GetCovenantee (cached), GetOrganization and
        /// GetAccountMediaplans each run here, and GetAccountMediaplans loads every linked plan.
        /// Additional services are not filled in; GetAccountServices reads them separately.
        /// </summary>
        private ObjectModel.Account RowToAccount(System.Data.DataRow row)
        {
            var id = (int)row["id"];
            var account = new ObjectModel.Account(id);

            account.Covenantee = GetCovenantee((int)row["covenantee_id"]);
            account.Organization = row["organization_id"] == DBNull.Value ? null : GetOrganization((int)row["organization_id"]);
            // Nullable columns map to empty nullables, and barter treats NULL as false; number and
            // edit_type are cast directly and must be present.
            account.Date = row["date"] == DBNull.Value ? new DateTime?() : (DateTime)row["date"];
            account.Price = row["price"] == DBNull.Value ? new decimal?() : (decimal)row["price"];
            account.Amount = row["amount"] == DBNull.Value ? new int?() : (int)row["amount"];
            account.Number = (string)row["number"];

            account.Barter = !row.IsNull("barter") && (bool)row["barter"];

            account.AccountMediaplans = GetAccountMediaplans(account);
            account.EditType = (ObjectModel.AccountEditType)row["edit_type"];
            return account;
        }

        /// <summary>
        /// Получает связи счета с медиапланами.
        /// </summary>
        private System.Collections.Generic.List<ObjectModel.AccountMediaPlan> GetAccountMediaplans(ObjectModel.Account account)
        {
            // Every link row becomes an AccountMediaPlan pointing back to this account. A NULL
            // mediaplan_id leaves MediaPlan null instead of skipping the link.
            var query = string.Format("select *from mp_account_mediaplans where account_id={0}", account.Id);
            var table = Select(query);
            var accMps = new System.Collections.Generic.List<ObjectModel.AccountMediaPlan>();
            foreach (System.Data.DataRow row in table.Rows)
            {
                var accMp = new ObjectModel.AccountMediaPlan();
                accMp.Id = (int)row["id"];
                accMp.Account = account;
                if (!row.IsNull("mediaplan_id"))
                {
                    accMp.MediaPlan = GetMediaPlan((int)row["mediaplan_id"]);
                }
                accMps.Add(accMp);
            }

            return accMps;
        }

        /// <summary>
        /// Leaves Account unset; GetAccountServices assigns it after loading.
        /// </summary>
        private ObjectModel.AccountService RowToAccountService(System.Data.DataRow row)
        {
            var id = (int)row["id"];
            var accountService = new ObjectModel.AccountService(id);

            accountService.ServiceName = (string)row["service_name"];
            accountService.ServiceCost = (row["service_cost"] == DBNull.Value) ? new decimal?() : (decimal)row["service_cost"];

            return accountService;
        }

        /// <summary>
        /// The account row is inserted first and its result is stored in account.Id. The link and
        /// service parameters read Account.Id, so they see that value when those objects refer to
        /// this same account.
        /// </summary>
        internal int AddAccount(ObjectModel.Account account)
        {
            account.Id = ExecuteInsertQuery(AccountsTable, GetAccountParams(account));
            foreach (var accMp in account.AccountMediaplans)
            {
                accMp.Id = ExecuteInsertQuery(AccountMediaplansTable, GetAccountMediaplanParams(accMp));
            }
            foreach (var accService in account.AdditionServices)
            {
                accService.Id = ExecuteInsertQuery(AccountServiceTable, GetAccountServiceParams(accService));
            }

            return account.Id;
        }

        /// <summary>
        /// A null organization and empty nullable fields are written as DBNull. Covenantee must be
        /// set, as its Id is read unconditionally.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> GetAccountParams(ObjectModel.Account account)
        {
            return new System.Collections.Generic.Dictionary<string, object>
                       {
                           { "covenantee_id", account.Covenantee.Id },
                           { "organization_id", account.Organization != null ? (object)account.Organization.Id : DBNull.Value },
                           { "number", account.Number },
                           { "date", account.Date.HasValue ? (object)account.Date.Value : DBNull.Value },
                           { "price", account.Price.HasValue ? (object)account.Price.Value : DBNull.Value },
                           { "amount", account.Amount.HasValue ? (object)account.Amount.Value : DBNull.Value },
                           {"barter",account.Barter},
                           { "edit_type", (int)account.EditType },
                       };
        }

        /// <summary>
        /// Items flagged by IsNew are inserted and get their Id; the others are updated by id.
        /// Links or services dropped from the lists are not removed here; DeleteAccountMediaplan
        /// and DeleteAccountService do that.
        /// </summary>
        internal void UpdateAccount(ObjectModel.Account account)
        {
            ExecuteUpdateQuery(AccountsTable, "id = " + account.Id, GetAccountParams(account));
            foreach (var accMp in account.AccountMediaplans)
            {

                if (accMp.IsNew())  // если только что созданная
                {
                    accMp.Id = ExecuteInsertQuery(AccountMediaplansTable, GetAccountMediaplanParams(accMp));
                }
                else
                {
                    ExecuteUpdateQuery(AccountMediaplansTable, "id = " + accMp.Id, GetAccountMediaplanParams(accMp));
                }
            }

            foreach (var accService in account.AdditionServices)
            {
                if (accService.IsNew()) // если только что созданная
                {
                    accService.Id = ExecuteInsertQuery(AccountServiceTable, GetAccountServiceParams(accService));
                }
                else
                {
                    ExecuteUpdateQuery(AccountServiceTable, "id = " + accService.Id, GetAccountServiceParams(accService));
                }
            }
        }

        internal System.Data.DataTable CreateAccountsTableView()
        {
            // The left joins yield one row per account–plan link, and one row with NULL plan
            // columns for an account without links. GroupAccountItems then merges these rows per
            // account before modifyView adds the computed columns.
            string query = @"select mp_accounts.id as id,
                         mp_accounts.number,
                         mp_accounts.date,
						 mp_accounts.organization_id,
                         mp_accounts.price AS Total,
                         mp_account_mediaplans.mediaplan_id as mediaplan_id,
	                     mp_mediaplans.name as mediaplanName
						 from mp_accounts left join mp_account_mediaplans on mp_accounts.id = mp_account_mediaplans.account_id
						 left join mp_mediaplans on mp_account_mediaplans.mediaplan_id = mp_mediaplans.id";
            System.Data.DataTable tb = Select(query);
            // Grouping runs first so that the per-row payment and organization lookups in
            // modifyView happen once per account rather than once per link row.
            GroupAccountItems(tb);
            return modifyView(tb);
        }

        /// <summary>
        /// Example: account 5 linked to plans A and B arrives as two rows; the first keeps its
        /// values with mediaplanName set to "A,B", and the second is removed. The merged row keeps
        /// the mediaplan_id of the first link only. Rows are removed only after grouping is
        /// complete, because removing them inside the foreach over table.Rows would change the
        /// collection being enumerated.
        /// </summary>
        private void GroupAccountItems(System.Data.DataTable table) //складываем
        {
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<System.Data.DataRow>> temp = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<System.Data.DataRow>>();
            foreach (System.Data.DataRow dataRow in table.Rows)
            {
                var key = (int)dataRow["id"];
                if (!temp.ContainsKey(key))
                {
                    temp.Add(key, new System.Collections.Generic.List<System.Data.DataRow>());
                }
                temp[key].Add(dataRow);
            }

            foreach (var pair in temp)
            {
                var row = pair.Value[0];
                row["mediaplanName"] = string.Join(",", JoinFielsToList(pair.Value, "mediaplanName"));
                for (int i = 1; i < pair.Value.Count; i++)
                {
                    table.Rows.Remove(pair.Value[i]);
                }
            }
        }

        /// <summary>
        /// Convert.ToString turns DBNull into an empty string, so an account without links gets an
        /// empty name rather than an error.
        /// </summary>
        private System.Collections.Generic.List<string> JoinFielsToList(System.Collections.Generic.List<System.Data.DataRow> items, string fieldName)
        {
            var list = new System.Collections.Generic.List<string>();
            foreach (System.Data.DataRow dataRow in items)
            {
                list.Add(Convert.ToString(dataRow[fieldName]));
            }
            return list;
        }

        /// <summary>
        /// Создает составленное представление счетов из таблиц БД для MediaPlan
        /// </summary>
        internal System.Data.DataTable CreateAccountsTableView(ObjectModel.MediaPlan mp)
        {
            // This view has no GroupAccountItems step, and it filters on mp_mediaplans.id.
            // Accounts lacking a link to this plan are therefore excluded, and each remaining
            // account appears once per link to it.
            string query = @"select mp_accounts.id,
                         mp_accounts.number,
                         mp_accounts.date,
						 mp_accounts.organization_id,
                         mp_accounts.price  AS Total,
                         mp_account_mediaplans.mediaplan_id as mediaplan_id,
	                     mp_mediaplans.name as mediaplanName
						 from mp_accounts left join mp_account_mediaplans on mp_accounts.id = mp_account_mediaplans.account_id
						 left join mp_mediaplans on mp_account_mediaplans.mediaplan_id = mp_mediaplans.id
                         where mp_mediaplans.id = " + mp.Id.ToString();

            System.Data.DataTable tb = Select(query);
            return modifyView(tb);
        }

        /// <summary>
        /// Account must be set, since its Id is read here.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> GetAccountServiceParams(ObjectModel.AccountService accountService)
        {
            return new System.Collections.Generic.Dictionary<string, object>
                       {
                           { "account_id", accountService.Account.Id },
                           { "service_name", accountService.ServiceName },
                           { "service_cost", accountService.ServiceCost.HasValue ? (object)accountService.ServiceCost.Value : DBNull.Value },
                       };
        }

        public System.Collections.Generic.List<ObjectModel.AccountService> GetAccountServices(
            ObjectModel.Account account)
        {
            // Sets Account on every loaded service, so a later save through
            // GetAccountServiceParams can read Account.Id.
            var list = GetAllRows(AccountServiceTable, RowToAccountService, "account_id = " + account.Id);
            foreach (var accountService in list)
            {
                accountService.Account = account;
            }

            return list;
        }

        /// <summary>
        /// With no media plan, the mediaplan_id key is left out of the dictionary rather than set
        /// to DBNull.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, object> GetAccountMediaplanParams(ObjectModel.AccountMediaPlan accMp)
        {
            var dict = new System.Collections.Generic.Dictionary<string, object>();
            dict.Add("account_id", accMp.Account.Id);
            if (accMp.MediaPlan != null)
            {
                dict.Add("mediaplan_id", accMp.MediaPlan.Id);
            }
            return dict;
        }

        /// <summary>
        /// Expects id and organization_id columns and adds PaymentsSum and organizationName.
        /// Calling it twice on one table would try to add the same columns again, which
        /// DataColumnCollection rejects.
        /// </summary>
        private System.Data.DataTable modifyView(System.Data.DataTable table)
        {
            //Добавление колонки с суммой платежей по счету
            System.Data.DataColumn PaymentsSum = new System.Data.DataColumn("PaymentsSum", typeof(decimal));
            table.Columns.Add(PaymentsSum);

            //Добавление колонки с Организациями для торчки учета
            System.Data.DataColumn organizationNameColumn = new System.Data.DataColumn("organizationName", typeof(string));
            table.Columns.Add(organizationNameColumn);

            foreach (System.Data.DataRow row in table.Rows)
            {
                decimal SumAmount = 0;
                //перебираем все платежи для этого счета и считаем их сумму
                foreach (ObjectModel.Payment paym in this.GetPayments(this.GetAccount((int)row["id"])))
                {
                    SumAmount += paym.Price;
                }

                // Организация
                row["organizationName"] = "";
                if (row["organization_id"] != DBNull.Value)
                {
                    // Any failure of the name lookup, including an organization id with no row, is
                    // swallowed and leaves the empty name set just above.
                    try
                    {
                        var organizationTable =
                            Select("SELECT * FROM " + OrganizationsTable +
                                   " WHERE id = " + (int)row["organization_id"]);
                        row["organizationName"] = organizationTable.Rows[0]["name"];
                    }
                    catch { }
                }

                //добавляем сумму по счету в представление                
                row["PaymentsSum"] = SumAmount;
            }

            // Returns the same table instance it changed, not a copy.
            return table;
        }

        internal System.Data.DataTable CreateAccountsTableView(long covenanteeId)
        {
            // Applies the same grouping, payment-sum and organization-name steps as the
            // parameterless view, written inline here rather than through modifyView. It also adds
            // an AmountWithVat column when VAT is enabled.
            string query = @"select mp_accounts.id,
                         mp_accounts.number,
                         mp_accounts.date,
						 mp_accounts.organization_id,
                         mp_accounts.price AS Total,
                         mp_account_mediaplans.mediaplan_id as mediaplan_id,
	                     mp_mediaplans.name as mediaplanName
						 from mp_accounts 
						 left join mp_account_mediaplans on mp_accounts.id = mp_account_mediaplans.account_id
						 left join mp_mediaplans on mp_account_mediaplans.mediaplan_id = mp_mediaplans.id
                         where mp_accounts.covenantee_id = " + covenanteeId.ToString();
            System.Data.DataTable table = Select(query);
            GroupAccountItems(table);

            //Добавление колонки с суммой платежей по счету
            System.Data.DataColumn column = new System.Data.DataColumn();
            column.ColumnName = "PaymentsSum";
            column.DataType = typeof(decimal);
            table.Columns.Add(column);
            //Добавление колонки с Организациями для торчки учета
            System.Data.DataColumn organizationNameColumn = new System.Data.DataColumn();
            organizationNameColumn.ColumnName = "organizationName";
            organizationNameColumn.DataType = typeof(string);
            table.Columns.Add(organizationNameColumn);
            //если включены НДС - добавляем колонку СУММА С НДС
            if (component.Settings.VatEnabled)
            {
                System.Data.DataColumn AmountWithVatColumn = new System.Data.DataColumn();
                AmountWithVatColumn.ColumnName = "AmountWithVat";
                AmountWithVatColumn.DataType = typeof(decimal);
                table.Columns.Add(AmountWithVatColumn);
            }

 
            // Runs on the grouped table, so payments are summed once per account.
            foreach (System.Data.DataRow row in table.Rows)
            {
                decimal SumAmount = 0;
                //перебираем все платежи для этого счета и считаем их сумму
                foreach (ObjectModel.Payment paym in this.GetPayments(this.GetAccount((int)row["id"])))
                {
                    SumAmount += paym.Price;
                }

                // Организация
                row["organizationName"] = "";
                if (row["organization_id"] != DBNull.Value)
                {
                    try
                    {
                        var organizationTable =
                            Select("SELECT * FROM " + OrganizationsTable +
                                   " WHERE id = " + (int)row["organization_id"]);
                        row["organizationName"] = organizationTable.Rows[0]["name"];
                    }
                    catch { }
                }

                //добавляем сумму по счету в представление                
                row["PaymentsSum"] = SumAmount;

                // Amount With Vat
                if (component.Settings.VatEnabled)
                {
                    // Based on the payments sum, not on the Total price column. Example: with
                    // VatCoeff 0.2 and payments of 1000, AmountWithVat is 1200.
                    var AmountWithVat = SumAmount * (component.VatCoeff + 1);
                    row["AmountWithVat"] = AmountWithVat;
                }
            }

            return table;
        }

        /// <summary>
        /// Issues only the delete on the accounts table; link and service rows have their own
        /// delete methods.
        /// </summary>
        internal void DeleteAccount(ObjectModel.Account account)
        {
            ExecuteDeleteQuery(AccountsTable, "id = " + account.Id);
        }

        internal void DeleteAccountService(ObjectModel.AccountService accountService)
        {
            ExecuteDeleteQuery(AccountServiceTable, "id = " + accountService.Id);
        }

        internal void DeleteAccountMediaplan(ObjectModel.AccountMediaPlan accountMediaplan)
        {
            ExecuteDeleteQuery(AccountMediaplansTable, "id = " + accountMediaplan.Id);
        }
    }
}
