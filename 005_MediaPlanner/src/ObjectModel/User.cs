/*
 * Holds a user's login, name and description, plus the groups the user belongs to. Role flags are
 * derived from those groups: each flag is true when any group reports the matching predefined
 * role. This class only lets groups be added, never removed.
 */
using System;
using System.Collections.Generic;

namespace MediaPlanner.ObjectModel
{
	public class User : BusinessEntity
	{
		#region [ Data ]

		private string login;
		private string fullName;
		private string description;

		private readonly List<UserGroup> groups;

		#endregion // Data

        #region [ Constructor / Destructor ]

		public User()
		{
			groups = new List<UserGroup>();
		}

		public User(int id) : base(id)
		{
			groups = new List<UserGroup>();
		}

        #endregion // Constructor / Destructor

		#region [ Properties ]

		public string Login
		{
			get { return login; }
			set { login = value; }
		}

		public string FullName
		{
			get { return fullName; }
			set { fullName = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		#endregion // Properties

		#region [ Methods ]

		/// <summary>
		/// Duplicates are skipped using the list's equality check, so adding the same group twice
		/// leaves one entry.
		/// </summary>
		public void AddToGroup(UserGroup group)
		{
			if(!groups.Contains(group))
				groups.Add(group);
		}

		public bool IsSalesManager
		{
			get
			{
				return groups.Exists(g => g.IsSaleManagersGroup());
			}
		}
		public bool IsChiefManager
		{
			get
			{
				return groups.Exists(g => g.IsChiefManagersGroup());
			}
		}

		public bool IsTrafficManager
		{
			get
			{
				return groups.Exists(g => g.IsTrafficManagersGroup());
			}
		}
		
		/// <summary>
		/// True when any group is one of the three predefined role groups, that is, when any of the
		/// three role flags above is true.
		/// </summary>
		public bool BelongToPredefinedGroup()
		{
			return groups.Exists(g => g.IsSaleManagersGroup() || g.IsChiefManagersGroup() || g.IsTrafficManagersGroup());
		}
		
		/// <summary>
		/// Returns FullName as is, which is null until FullName is set.
		/// </summary>
		public override string ToString()
		{
			return FullName;
		}

		#endregion // Methods
	}
}
