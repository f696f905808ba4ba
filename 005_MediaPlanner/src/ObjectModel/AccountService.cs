/*
 * Records a named additional service and its optional cost for an account; Browsable(false) hides
 * Account, so only name and cost show when the object is browsed.
 */
using System.ComponentModel;

namespace MediaPlanner.ObjectModel
{
	public class AccountService : BusinessEntity
	{
		private Account account;
		private string serviceName;
		private decimal? serviceCost;

		public AccountService()
		{
		}

		public AccountService(int id) : base(id) { }

		[Browsable(false)]
		public Account Account
		{
			get { return account; }
			set { account = value; }
		}

		public string ServiceName
		{
			get { return serviceName; }
			set { serviceName = value; }
		}

		public decimal? ServiceCost
		{
			get { return serviceCost; }
			set { serviceCost = value; }
		}
	}
}
