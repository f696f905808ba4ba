// Stand-in for the in-house NetHelpers library (NetHelpers.Localized), which no registry serves:
// a DisplayNameAttribute whose text is read from a resource by its key.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace NetHelpers.Localized
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        private readonly ResourceManager _resources;

        public LocalizedDisplayNameAttribute() { }

        public LocalizedDisplayNameAttribute(string key, Type resourceType)
        {
            ResourceKey = key;
            _resources = new ResourceManager(resourceType);
        }

        /// <summary>
        /// The base name is found among the embedded resources of the loaded assemblies, as a full
        /// name or as the last part of one (e.g. "Scheduler" finds "Scheduler.Properties.Scheduler").
        /// </summary>
        public LocalizedDisplayNameAttribute(string key, string resourceBaseName)
        {
            ResourceKey = key;
            _resources = FindResources(resourceBaseName);
        }

        public string ResourceKey { get; private set; }

        public override string DisplayName
        {
            get
            {
                if (_resources == null || ResourceKey == null) return base.DisplayName;
                return _resources.GetString(ResourceKey) ?? ResourceKey;
            }
        }

        internal static ResourceManager FindResources(string baseName)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                string name = asm.GetManifestResourceNames().FirstOrDefault(n =>
                    n == baseName + ".resources" || n.EndsWith("." + baseName + ".resources"));
                if (name != null)
                    return new ResourceManager(name.Substring(0, name.Length - ".resources".Length), asm);
            }
            return null;
        }
    }
}
