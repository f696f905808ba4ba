/*
 * Holds a directory user's login, name, description and disabled flag; equality and hashing use
 * Login alone, so hash sets merge entries sharing a login.
 */
using System;
using System.DirectoryServices.AccountManagement;

namespace Solrovan.ActiveDirectory
{
    public class AdUserInfo : IEquatable<AdUserInfo>
    {
        public string Login;
        public string FullName;
        public string Description;
        public bool Disabled;

        public AdUserInfo(UserPrincipal user)
        {
            Login = user.SamAccountName;
            FullName = user.Name;
            Description = user.Description;
            // Enabled is nullable; a null state counts as not disabled, so only an explicit false
            // sets Disabled.
            Disabled = (user.Enabled.HasValue && user.Enabled == false);
        }

        public bool Equals(AdUserInfo other)
        {
            return Login == other.Login;
        }

        public override int GetHashCode()
        {
            return Login.GetHashCode();
        }
    }
}
