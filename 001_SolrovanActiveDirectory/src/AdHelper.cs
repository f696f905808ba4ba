/*
 * Collects the user accounts in a set of directory groups, following nested groups.
 * GetGroupMembers creates a helper bound to a domain context and runs FindGroupMembers over the
 * requested names. It then returns the accumulated user set as the using block disposes the
 * context. FindGroupMembers adds user members to CollectedUsers and recurses into member groups
 * through the single-name overload. CollectedGroups records each visited name so a group is
 * expanded once per helper.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Principal;


namespace Solrovan.ActiveDirectory
{
    public class AdHelper : IDisposable
    {
        /// <summary>
        /// Names of groups already visited; checked before each lookup so a group reached twice,
        /// even through a membership cycle, is expanded only once.
        /// </summary>
        HashSet<string> CollectedGroups = new HashSet<string>();
        /// <summary>
        /// Duplicates collapse through AdUserInfo's equality on Login.
        /// </summary>
        protected HashSet<AdUserInfo> CollectedUsers = new HashSet<AdUserInfo>();
        protected AdHelper()
        {
            // The running identity's name, e.g. "CORP\alice", gives domain "CORP"; a name without
            // a backslash falls back to the default domain context.
            string currentDomain = WindowsIdentity.GetCurrent().Name;
            string domainName;

            if (currentDomain.Contains("\\"))
            {
                domainName = currentDomain.Split('\\')[0];
                Domain = new PrincipalContext(ContextType.Domain, domainName);
            }
            else
            {
                Domain = new PrincipalContext(ContextType.Domain);
            }
        }
        PrincipalContext Domain;

        protected void FindGroupMembers(IEnumerable<string> groups)
        {
            GroupPrincipal gp = null;
            IEnumerator<Principal> en = null;

            GroupPrincipal en_gp;
            UserPrincipal en_up;
            Principal en_p;

            foreach (string group_name in groups)
            {
                if (!CollectedGroups.Add(group_name))
                {
                    continue;
                }

                // A name that resolves to no group yields null and is skipped.
                gp = GroupPrincipal.FindByIdentity(Domain, IdentityType.SamAccountName, group_name);
                if (gp != null && gp.Members != null)
                {
                    // Enumerated by hand so the finally block disposes the enumerator even if
                    // reading a member throws.
                    en = gp.Members.GetEnumerator();
                    try
                    {
                        while (en.MoveNext())
                        {
                            en_p = en.Current;
                            en_up = en_p as UserPrincipal;

                            if (en_up != null)
                            {
                                CollectedUsers.Add(new AdUserInfo(en_up));
                            }
                            else
                            {
                                en_gp = en_p as GroupPrincipal;
                                if (en_gp != null)
                                {
                                    // Nested groups share this helper's visited set and user set.
                                    FindGroupMembers(en_gp.SamAccountName);
                                }

                            }
                        }
                    }
                    finally
                    {
                        if (en != null)
                        {
                            en.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Routes a single name through the same visited-group check as the list overload.
        /// </summary>
        protected void FindGroupMembers(string group)
        {
            List<string> tmpG = new List<string>();
            tmpG.Add(group);
            FindGroupMembers(tmpG);
        }



        /// <summary>
        /// Finds all users inside the specified groups
        /// </summary>
        /// <param name="groups">A list of AD groups (as a SamAccountName) to search within</param>
        /// <returns>A list of users within the groups</returns>
        public static IEnumerable<AdUserInfo> GetGroupMembers(IEnumerable<string> groups)
        {
            AdHelper ah = null;        
            using(ah = new AdHelper())
            {
                ah.FindGroupMembers(groups);
                // The set holds AdUserInfo objects built from the principals' fields, so it stays
                // usable after the context is disposed.
                return ah.CollectedUsers;
            }
           
        }

        #region IDisposable Support

        void DisposeAD()
        {
            if (Domain != null)
            {
                Domain.Dispose();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeAD();
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
