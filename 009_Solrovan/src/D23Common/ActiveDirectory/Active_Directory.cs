/*
 * Looks up users and groups in an Active Directory domain by SAM account name and copies the
 * results into plain UserInfo and UserGroupInfo objects. ContextExplorer is built through
 * CreateDomainExplorer, which reads the domain name from the directory root when none is given,
 * and it owns its PrincipalContext until Dispose. Each search opens principals, copies the needed
 * fields into HashSets through the Convert helpers, and disposes the principals before returning.
 * Group membership can be read directly or recursively through nested groups, with a set of
 * visited groups that stops repeated visits.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

// -------------------------------------------------------------------------
namespace D23Common.ActiveDirectory
{
  // -------------------------------------------------------------------------
  public class UserInfo : IEquatable<UserInfo>
  {
    public string Login;
    public string FullName;
    public string Description;
    public bool Disabled;

    public UserInfo()
    {
    }

    internal UserInfo(UserPrincipal user)
    {
      Login = user.SamAccountName;
      FullName = user.Name;
      Description = user.Description;
      // Enabled is a nullable bool, and only an explicit false marks the user disabled, so an
      // unknown state (null) counts as enabled.
      Disabled = user.Enabled.HasValue && user.Enabled.Value == false;
    }

    /// <summary>
    /// Identity is the login alone, so a HashSet&lt;UserInfo&gt; keeps one entry per Login even
    /// when full name or description differ. GetHashCode hashes the same field so the two stay
    /// consistent.
    /// </summary>
    public bool Equals(UserInfo other)
    {
      return Login == other.Login;
    }
    public override int GetHashCode()
    {
      return Login.GetHashCode();
    }
  }

  // -------------------------------------------------------------------------
  public class UserGroupInfo
  {
    /// <summary>
    /// UserGroupInfo has no equality override, so sets of it compare by reference and two objects
    /// with the same Name both stay.
    /// </summary>
    public string Name;

    public UserGroupInfo()
    {
    }

    internal UserGroupInfo(GroupPrincipal group)
    {
      Name = group.SamAccountName;
    }
  }

  // -------------------------------------------------------------------------
  static class Convert
  {
    /// <summary>
    /// Each overload copies principals into the matching info type. The Principal overloads skip
    /// entries of other kinds, so a mixed result from a searcher or GetGroups yields only users or
    /// only groups.
    /// </summary>
    internal static HashSet<UserInfo> ToUserInfoSet(IEnumerable<UserPrincipal> all)
    {
      HashSet<UserInfo> set = new HashSet<UserInfo>();
      foreach(var u in all)
        set.Add(new UserInfo(u));
      return set;
    }
    internal static HashSet<UserInfo> ToUserInfoSet(IEnumerable<Principal> all)
    {
      HashSet<UserInfo> set = new HashSet<UserInfo>();
      foreach(var u in all)
      {
        // Search results and member lists can hold several principal kinds, and only UserPrincipal
        // entries are kept here.
        if(u is UserPrincipal)
          set.Add(new UserInfo(u as UserPrincipal));
      }
      return set;
    }
    internal static HashSet<UserGroupInfo> ToGroupInfoSet(IEnumerable<GroupPrincipal> all)
    {
      var set = new HashSet<UserGroupInfo>();
      foreach(var u in all)
        set.Add(new UserGroupInfo(u));
      return set;
    }
    internal static HashSet<UserGroupInfo> ToGroupInfoSet(IEnumerable<Principal> all)
    {
      var set = new HashSet<UserGroupInfo>();
      foreach(var u in all)
      {
        if(u is GroupPrincipal)
          set.Add(new UserGroupInfo(u as GroupPrincipal));
      }
      return set;
    }
  }

  // -------------------------------------------------------------------------
  public class ContextExplorer : IDisposable
  {
    /// <summary>
    /// Prefix of a domain component in a distinguished name, searched for case-insensitively in
    /// both branches of FindDomainName.
    /// </summary>
    const string DC_NAME = "DC=";
    PrincipalContext _ctx;
    bool _isDisposed;


    // -------------------------------------------------------------------------
    public static ContextExplorer CreateDomainExplorer()
    {
      // When the lookup returns null, the domain overload falls back to the default domain
      // context.
      var domain = FindDomainName();
      return CreateDomainExplorer(domain);
    }

    // -------------------------------------------------------------------------
    public static String FindDomainName()
    {
      string full_name;
      // A DirectoryEntry with no path binds to the default directory, and its Name is expected to
      // look like "DC=alpha".
      using(DirectoryEntry entry = new DirectoryEntry())
        full_name = entry.Name;

      int dc_pos = full_name.IndexOf(DC_NAME, StringComparison.OrdinalIgnoreCase);
      // Without a DC= prefix, the name is read from rootDSE's defaultNamingContext, for example
      // "DC=alpha,DC=beta", and only the first component "DC=alpha" is kept.
      if(dc_pos == -1)
      {
        DirectoryEntry de;
        using(de = new DirectoryEntry("LDAP://rootDSE"))
          full_name = de.Properties["defaultNamingContext"].Value as string;

        // Returns null when rootDSE gives no naming context, and CreateDomainExplorer turns that
        // into the default domain context.
        if(string.IsNullOrEmpty(full_name))
          return null;

        var names = full_name.Split(new char[] { ',' });
        if(names.Length == 0)
          return null;
        full_name = names[0];
      }
      // Cuts everything up to and including "DC=", so "DC=alpha" becomes "alpha".
      full_name = full_name.Substring(full_name.IndexOf(DC_NAME, StringComparison.OrdinalIgnoreCase) + DC_NAME.Length);
      return full_name;
    }

    // -------------------------------------------------------------------------
    public static ContextExplorer CreateDomainExplorer(string domain)
    {
      // A null or empty domain gives a context for the machine's own domain.
      var adr = string.IsNullOrEmpty(domain) ? new PrincipalContext(ContextType.Domain) :
                                      new PrincipalContext(ContextType.Domain, domain);
      return new ContextExplorer(adr);
    }


    // -------------------------------------------------------------------------
    public UserGroupInfo FindGroup(string name)
    {
      // An unknown group yields an empty UserGroupInfo with a null Name instead of null.
      using(var t = GroupPrincipal.FindByIdentity(_ctx, IdentityType.SamAccountName, name))
        return (t != null) ? new UserGroupInfo(t) : new UserGroupInfo();
    }
    // -------------------------------------------------------------------------
    public UserInfo FindUser(string name)
    {
      // An unknown login likewise gives an empty UserInfo whose strings are null and whose
      // Disabled is false.
      using(var t = UserPrincipal.FindByIdentity(_ctx, IdentityType.SamAccountName, name))
        return (t != null ? new UserInfo(t) : new UserInfo());
    }
    // -------------------------------------------------------------------------
    public HashSet<UserGroupInfo> FindAllGroups()
    {
      // The new GroupPrincipal is only a query-by-example filter bound to _ctx, so the searcher
      // returns every group in the context. The result collection is disposed once it has been
      // copied.
      using(var filter = new GroupPrincipal(_ctx))
      using(var found_list = FindAllOfKind(filter))
        return Convert.ToGroupInfoSet(found_list);
    }

    // -------------------------------------------------------------------------
    public HashSet<UserInfo> FindAllUsers()
    {
      // Uses the same pattern with a UserPrincipal filter to list every user.
      using(var filter = new UserPrincipal(_ctx))
      using(var found_list = FindAllOfKind(filter))
        return Convert.ToUserInfoSet(found_list);
    }

    // -------------------------------------------------------------------------
    public HashSet<UserInfo> FindUsersInGroup(string name, FindInGroupsMethod method)
    {
      // Returns null, not an empty set, when the group is unknown. FindUsersInGroups instead skips
      // unknown names.
      using(var group = GroupPrincipal.FindByIdentity(_ctx, IdentityType.SamAccountName, name))
      {
        if(group == null)
          return null;
        // Passing null lets FindGroupMembers start its own visited set.
        var f = this.FindGroupMembers<UserPrincipal>(group, method, null);
        var o =  Convert.ToUserInfoSet(f);
        return o;
      }
        
    }

    // -------------------------------------------------------------------------
    public HashSet<UserInfo> FindUsersInGroups(IEnumerable<string> group_names, FindInGroupsMethod method)
    {
      // This visited set is passed to every FindGroupMembers call, so a group already in it is not
      // expanded again for a later name.
      var all_filters = new HashSet<GroupPrincipal>();
      // Users are merged as principals first. The final conversion to UserInfo collapses
      // duplicates by Login.
      var result_set = new HashSet<UserPrincipal>();
      foreach(var n in group_names)
      {
        using(var group = GroupPrincipal.FindByIdentity(_ctx, IdentityType.SamAccountName, n))
        {
          if(group == null)
            continue;
          var set = this.FindGroupMembers<UserPrincipal>(group, method, all_filters);
          if(set != null)
            result_set.UnionWith(set);
        }
      }
      return Convert.ToUserInfoSet(result_set);
    }

    // -------------------------------------------------------------------------
    public HashSet<UserGroupInfo> FindGroupsForUser(string name)
    {
      using(var user = UserPrincipal.FindByIdentity(_ctx, IdentityType.SamAccountName, name))
      {
        if(user == null)
          return null;
        // GetGroups lists the groups the user belongs to, and ToGroupInfoSet keeps only
        // GroupPrincipal entries.
        var pr = user.GetGroups();
        return Convert.ToGroupInfoSet(pr);
      }
    }

    // -------------------------------------------------------------------------
    #region Impl
    // -------------------------------------------------------------------------
    private ContextExplorer(PrincipalContext ctx)
    {
      _ctx = ctx;
    }

    // -------------------------------------------------------------------------
    PrincipalSearchResult<Principal> FindAllOfKind<T>(T filter)
                                where T : Principal
    {
      // The searcher is disposed on return, while the search result goes to the caller, which
      // disposes it.
      using(var searcher = new PrincipalSearcher(filter))
        return searcher.FindAll();
    }

    // -------------------------------------------------------------------------
    Principal FindActualPrincipal(Principal p)
    {
      // Only users are fetched again. A member enumerated from a group is looked up in _ctx by
      // Guid when it has one and otherwise by SAM account name. Other principals are returned
      // unchanged.
      if(p is UserPrincipal)
      {
        Guid? g = p.Guid;
        if(g.HasValue)
          return UserPrincipal.FindByIdentity(_ctx, IdentityType.Guid, p.Guid.ToString());
        else
          return UserPrincipal.FindByIdentity(_ctx, IdentityType.SamAccountName, p.SamAccountName);
      }
      return p;
    }

    // -------------------------------------------------------------------------
    HashSet<T> FindGroupMembers<T>(GroupPrincipal group,
                                   FindInGroupsMethod method,
                                   HashSet<GroupPrincipal> ignore_groups)
                                   where T : Principal
    {
      // Visited-group guard: Add returns false for a group already in the set, so the method
      // returns null and cycles of nested groups end.
      if(ignore_groups == null)
        ignore_groups = new HashSet<GroupPrincipal>();
      if(ignore_groups.Add(group) == false)
        return null;

      var first_pass_list = new HashSet<T>();
      foreach(var c in group.Members)
      {
        // In recursive mode a nested group is expanded with the same visited set. For example,
        // group A containing group B, which contains user u, yields {u} for A.
        if(method == FindInGroupsMethod.Recoursive &&
            c is GroupPrincipal)
        {
          var nested = FindGroupMembers<T>(c as GroupPrincipal, method, ignore_groups);
          if(nested != null)
            first_pass_list.UnionWith(nested);
        }
        // A member of kind T is added after FindActualPrincipal, which swaps users for their
        // fetched-again principal.
        if(c is T)
          first_pass_list.Add(FindActualPrincipal(c) as T);
      }
      return first_pass_list;
    }
    #endregion
    // -------------------------------------------------------------------------
    public void Dispose()
    {
      if(_isDisposed)
        return;
      if(_ctx != null)
      {
        // The PrincipalContext made by CreateDomainExplorer belongs to this explorer and is
        // released here.
        _ctx.Dispose();
      }
    }
  }
} // end of namespace
