// Stand-in for System.DirectoryServices.AccountManagement (absent in Mono): the users and groups of
// the directory file a PrincipalContext has read. A principal found twice is the same object, so
// sets of principals hold each directory entry once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.DirectoryServices.AccountManagement
{
    public enum IdentityType
    {
        SamAccountName,
        Guid
    }

    public abstract class Principal : IDisposable
    {
        internal readonly PrincipalContext Context;

        protected Principal(PrincipalContext context)
        {
            Context = context;
        }

        public string SamAccountName { get; internal set; }
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public Guid? Guid { get; internal set; }

        /// <summary>The groups that list this principal as a direct member.</summary>
        public PrincipalSearchResult<Principal> GetGroups()
        {
            return new PrincipalSearchResult<Principal>(Context.All.OfType<GroupPrincipal>().Where(g => g.Members.Contains(this)));
        }

        public void Dispose() { }
    }

    public class UserPrincipal : Principal
    {
        public UserPrincipal(PrincipalContext context) : base(context) { }

        public bool? Enabled { get; internal set; }

        public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            return context.Find<UserPrincipal>(identityType, identityValue);
        }
    }

    public class GroupPrincipal : Principal
    {
        internal List<string> MemberNames = new List<string>();

        public GroupPrincipal(PrincipalContext context) : base(context) { }

        /// <summary>The direct members, users and groups, in the order the directory file lists them.</summary>
        public IEnumerable<Principal> Members
        {
            get { return MemberNames.Select(n => Context.Find<Principal>(IdentityType.SamAccountName, n)).Where(p => p != null); }
        }

        public static GroupPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            return context.Find<GroupPrincipal>(identityType, identityValue);
        }
    }
}
