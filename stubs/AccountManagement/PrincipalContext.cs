// Stand-in for System.DirectoryServices.AccountManagement (absent in Mono), the client of an Active
// Directory domain: the context of one domain. The domain's users and groups are read from the XML
// directory file named by the environment variable AD_DIRECTORY_FILE (see README, "Directory
// look-ups"); its root <directory domain="..."> holds <user> and <group> elements.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Domain
    }

    public class PrincipalContext : IDisposable
    {
        const string FileVariable = "AD_DIRECTORY_FILE";
        internal readonly List<Principal> All = new List<Principal>();

        public PrincipalContext(ContextType contextType) : this(contextType, null) { }

        public PrincipalContext(ContextType contextType, string name)
        {
            string path = Environment.GetEnvironmentVariable(FileVariable);
            if (string.IsNullOrEmpty(path))
                throw new InvalidOperationException("The server could not be contacted: " + FileVariable + " names no directory file.");
            XElement root = XDocument.Load(path).Root;
            string domain = (string)root.Attribute("domain");
            if (name != null && !string.Equals(name, domain, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("The server could not be contacted: " + path + " holds domain " + domain + ", not " + name + ".");
            foreach (XElement e in root.Elements())
            {
                Principal p;
                if (e.Name == "group")
                    p = new GroupPrincipal(this) { MemberNames = e.Elements("member").Select(m => (string)m.Attribute("sam")).ToList() };
                else
                    p = new UserPrincipal(this) { Enabled = (bool?)e.Attribute("enabled") ?? true };
                p.SamAccountName = (string)e.Attribute("sam");
                p.Name = (string)e.Attribute("name") ?? p.SamAccountName;
                p.Description = (string)e.Attribute("description");
                p.Guid = (Guid?)e.Attribute("guid");
                All.Add(p);
            }
        }

        internal T Find<T>(IdentityType identityType, string identityValue) where T : Principal
        {
            Guid guid;
            foreach (T p in All.OfType<T>())
            {
                if (identityType == IdentityType.SamAccountName ? string.Equals(p.SamAccountName, identityValue, StringComparison.OrdinalIgnoreCase)
                                                                 : Guid.TryParse(identityValue, out guid) && p.Guid == guid)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// Dispose does nothing here, whereas the library's Dispose releases the context's
        /// resources.
        /// </summary>
        public void Dispose() { }
    }
}
