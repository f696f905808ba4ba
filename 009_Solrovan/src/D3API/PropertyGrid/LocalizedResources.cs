/*
 * Resolves a string key through a resource set found by its short name, falling back to the key
 * itself when either the set or the key is missing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace D3API.PropertyGrid
{
    /// <summary>
    /// Finds a resource set by its short base name among the loaded assemblies: "Scheduler" is
    /// "Scheduler.resources" or a name ending in ".Scheduler.resources", such as
    /// "Scheduler.Properties.Scheduler.resources".
    /// </summary>
    internal static class LocalizedResources
    {
        private static readonly Dictionary<string, ResourceManager> Found = new Dictionary<string, ResourceManager>();

        public static string GetString(string res_base_name, string key)
        {
            ResourceManager rm = Find(res_base_name);
            return (rm == null ? null : rm.GetString(key)) ?? key;
        }

        private static ResourceManager Find(string res_base_name)
        {
            lock (Found)
            {
                ResourceManager rm;
                // Only hits are cached, so a name with no match is searched again on every call.
                if (Found.TryGetValue(res_base_name, out rm)) return rm;
                string file = res_base_name + ".resources";
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // GetManifestResourceNames throws NotSupportedException for dynamic
                    // assemblies, so they are skipped.
                    if (asm.IsDynamic) continue;
                    foreach (string name in asm.GetManifestResourceNames())
                    {
                        if (name != file && !name.EndsWith("." + file)) continue;
                        // The first match in assembly order wins; trimming ".resources" leaves the
                        // base name ResourceManager expects, "Scheduler.Properties.Scheduler" for
                        // the example above.
                        rm = new ResourceManager(name.Substring(0, name.Length - ".resources".Length), asm);
                        Found[res_base_name] = rm;
                        return rm;
                    }
                }
                return null;
            }
        }
    }
}
