/*
 * Reads and writes payment rows. Three DataTable views join mp_payments with mp_accounts for
 * display. GetPayment and GetPayments turn rows into Payment objects through RowToPayment, which
 * also calls GetAccount for each row to fill Account. Add, update and delete write back through
 * GetPaymentParams and the Execute helpers, and update and delete find the row by payment.Id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MediaPlanner.ObjectModel;

namespace MediaPlanner.DataAccess
{
    public partial class MediaPlanDBAccessor
    {
        /// <summary>
        /// The left join to mp_account_mediaplans keeps payments whose account has no media plan,
        /// with mediaplan_id null. A payment appears once for each plan linked to its account.
        /// </summary>
        internal DataTable CreatePaymentsTableView()
        {
            string query = @"select mp_payments.id,
                         mp_payments.payment_date,
                         mp_payments.price,
                         mp_payments.order_number,
                         mp_accounts.number as account_number,
                         mp_account_mediaplans.mediaplan_id as mediaplan_id
                         from mp_payments INNER JOIN mp_accounts ON mp_payments.account_id = mp_accounts.id
                         left join mp_account_mediaplans on mp_accounts.id = mp_account_mediaplans.account_id";
            return Select(query);
        }


        internal DataTable CreatePaymentsTableView(int? accountId)
        {
            // A missing account id is replaced so the query text is still complete: null gives
            // "where mp_accounts.id = -1".
            if (!accountId.HasValue)
                accountId = -1;

            string query = @"select mp_payments.id,
                         mp_payments.payment_date,
                         mp_payments.price,
                         mp_payments.order_number,
                         mp_accounts.number as account_number,
                         mp_account_mediaplans.mediaplan_id as mediaplan_id
                         from mp_payments INNER JOIN mp_accounts ON mp_payments.account_id = mp_accounts.id
                         left join mp_account_mediaplans on mp_accounts.id = mp_account_mediaplans.account_id
                         where mp_accounts.id = " + accountId;
            return Select(query);
        }


        /// <summary>
        /// Unlike the other views, this one omits mediaplan_id. It requires the account to match
        /// accountId and also to belong to covenanteeId.
        /// </summary>
        internal DataTable CreatePaymentsTableView(long covenanteeId, long accountId)
        {
            string query = @"select mp_payments.id,
                         mp_payments.payment_date,
                         mp_payments.price,
                         mp_payments.order_number,
						 mp_accounts.number as account_number
                         from mp_payments INNER JOIN mp_accounts 
                         ON mp_payments.account_id = mp_accounts.id 
                         where mp_accounts.covenantee_id = " + covenanteeId + " and mp_accounts.id = " + accountId ;
            return Select(query);
        }

        internal Payment GetPayment(int id)
        {
            // The id must exist, because Rows[0] throws when the result is empty.
            DataTable dt = Select("SELECT * FROM mp_payments WHERE id = " + id);
            return RowToPayment(dt.Rows[0]);
        }

        public List<Payment> GetPayments(Account account)
        {
            return GetAllRows(PaymentsTable, RowToPayment, "account_id = " + account.Id);
        }

        /// <summary>
        /// The direct casts require id, account_id, payment_date, price and order_number to be
        /// non-null. Only a null barter is accepted, and it reads as false.
        /// </summary>
        private Payment RowToPayment(DataRow row)
        {
            int id = (int)row["id"];
            return new Payment(id)
                       {
                           Account = GetAccount((int) row["account_id"]),
                           PaymentDate = (DateTime) row["payment_date"],
                           Price = (decimal) row["price"],
                           OrderNumber = (string)row["order_number"],
                           Barter = !row.IsNull("barter") && (bool)row["barter"]
                       };
        }

        internal void DeletePayment(Payment payment)
        {
            ExecuteDeleteQuery(PaymentsTable, "id = " + payment.Id);
        }

        internal int AddPayment(Payment payment)
        {
            return ExecuteInsertQuery(PaymentsTable, GetPaymentParams(payment));
        }

        /// <summary>
        /// Id is left out, so the same dictionary serves both insert and update. Account must be
        /// set.
        /// </summary>
        private Dictionary<string, object> GetPaymentParams(Payment payment)
        {
            return new Dictionary<string, object>
                       {
                           {"account_id", payment.Account.Id},
                           {"payment_date", payment.PaymentDate},
                           {"price", payment.Price}, {"order_number", payment.OrderNumber},
                           {"barter", payment.Barter}
                       };
        }

        /// <summary>
        /// Rewrites all five mapped columns of the row whose id equals payment.Id.
        /// </summary>
        internal void UpdatePayment(Payment payment)
        {
            ExecuteUpdateQuery(PaymentsTable, "id = " + payment.Id, GetPaymentParams(payment));
        }
    }
}
