using System;
using System.ComponentModel;

namespace D3API.PropertyGrid
{
    /// <summary>
    /// A description read from the resource set named by its short base name (see
    /// LocalizedResources).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly string _ResBaseName;

        public LocalizedDescriptionAttribute(string key, string res_base_name) : base(key)
        {
            _ResBaseName = res_base_name;
        }

        public override string Description
        {
            get { return LocalizedResources.GetString(_ResBaseName, DescriptionValue); }
        }
    }

    /// <summary>
    /// A property-grid category read from the resource set named by its short base name.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedCategoryAttribute : CategoryAttribute
    {
        private readonly string _ResBaseName;

        public LocalizedCategoryAttribute(string key, string res_base_name) : base(key)
        {
            _ResBaseName = res_base_name;
        }

        protected override string GetLocalizedString(string value)
        {
            return LocalizedResources.GetString(_ResBaseName, value);
        }
    }
}
