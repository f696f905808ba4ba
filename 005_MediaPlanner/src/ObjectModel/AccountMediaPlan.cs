/*
 * Links an Account to a MediaPlan as a separate business entity; the (account, plan) constructor
 * leaves the id at -1, so the link counts as new.
 */
using System.Xml.Serialization;

namespace MediaPlanner.ObjectModel
{
	public class AccountMediaPlan : BusinessEntity
	{
		private Account account;
		private MediaPlan mediaPlan;

		public AccountMediaPlan()
		{
		}

		public AccountMediaPlan(Account account, MediaPlan mediaPlan)
		{
			this.account = account;
			this.mediaPlan = mediaPlan;
		}

		public AccountMediaPlan(int id)
			: base(id) { }

		public MediaPlan MediaPlan
		{
			get { return mediaPlan; }
			set { mediaPlan = value; }
		}

		public Account Account
		{
			get { return account; }
			set { account = value; }
		}
	}
}
