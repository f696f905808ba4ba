// Stand-in for the in-house NetHelpers library (NetHelpers), which no registry serves:
// the display name of an enum member, read from a resource by its key.
using System;
using NetHelpers.Localized;

namespace NetHelpers
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EnumDisplayNameAttribute : LocalizedDisplayNameAttribute
    {
        public EnumDisplayNameAttribute(string key, Type resourceType) : base(key, resourceType) { }
    }
}
