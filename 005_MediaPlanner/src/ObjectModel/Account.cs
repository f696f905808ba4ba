/*
 * Holds an account's date, price, amount, number, barter flag, parties, edit mode and lists of
 * linked media plans and additional services; PaymentsSum totals the prices of payments fetched
 * through a database accessor.
 */
using System;
using System.Collections.Generic;
using MediaPlanner.DataAccess;

namespace MediaPlanner.ObjectModel
{
	public class Account : BusinessEntity
	{
		private DateTime? date;
		private decimal? price;
		private int? amount;
		private string number;
		private bool barter = false;
		private Covenantee covenantee;
		private Organization organization;

		/// <summary>
		/// New accounts start in the Auto edit mode.
		/// </summary>
		private AccountEditType editType = AccountEditType.Auto;

		/// <summary>
		/// Both lists start empty; their setters replace the whole list.
		/// </summary>
		private List<AccountMediaPlan> accountMediaplans = new List<AccountMediaPlan>();
		private List<AccountService> additionServices = new List<AccountService>();

		public Account()
		{
		}

		public Account(int id) : base(id) { }

		public DateTime? Date
		{
			get { return this.date; }
			set { this.date = value; }
		}

		/// <summary>
		/// Read-only view that returns the stored price unchanged.
		/// </summary>
		public decimal? Sum
		{
			get 
			{
				try
				{
					return this.price;
				}
				catch
				{
					return null;
				}
			}
		}

		public decimal? Price
		{
			get { return this.price; }
			set { this.price = value; }
		}

		public int? Amount 
		{
			get { return this.amount; }
			set { this.amount = value; }
		}

		public string Number
		{
			get { return this.number; }
			set { this.number = value; }
		}

		public bool Barter
		{
			get { return this.barter; }
			set { this.barter = value; }
		}

		public Covenantee Covenantee
		{
			get { return this.covenantee; }
			set { this.covenantee = value; }
		}

		public Organization Organization
		{
			get { return this.organization; }
			set { this.organization = value; }
		}

		public List<AccountMediaPlan> AccountMediaplans
		{
			get { return accountMediaplans; }
			set { accountMediaplans = value; }
		}

		/// <summary>
		/// Queries db.GetPayments on every call and adds up each Price; with no payments it returns
		/// 0. Example: payments of 100.50 and 49.50 give 150.00.
		/// </summary>
		public decimal PaymentsSum(MediaPlanDBAccessor db)
		{
			decimal result = 0;
			foreach (Payment payment in db.GetPayments(this))
			{
				result += payment.Price;
			}

			return result;
		}

		public List<AccountService> AdditionServices
		{
			get { return additionServices; }
			set{ additionServices = value;}
		}

		public AccountEditType EditType
		{
			get { return editType;}
			set{ editType = value;}
		}
	}
}
