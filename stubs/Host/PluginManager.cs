// Stands in for the host application's plug-in manager: it finds the [Extender] and window plug-in
// types in the Solrovan assembly, creates plug-ins with their sites, and keeps exported plug-ins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Solrovan;
using Solrovan.Plugins;
using Solrovan.Sys;

namespace SolrovanHost
{
    public class PluginManager : IPluginManager
    {
        private readonly HostEnvironment _env;
        private readonly List<Type> _types;
        private readonly Dictionary<Type, IBasePlugin> _exported = new Dictionary<Type, IBasePlugin>();
        private readonly List<ExtensionPoint> _points = new List<ExtensionPoint>();

        public PluginManager(HostEnvironment env, SynchronizationContext main_thread_context, Assembly plugins_assembly)
        {
            _env = env;
            MainThreadContext = main_thread_context;
            Type[] types;
            try { types = plugins_assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            _types = types.Where(t => t.IsClass && !t.IsAbstract && Loadable(t)).ToList();
        }

        /// <summary>
        /// False for a type that cannot be loaded here, e.g. one whose fields need an assembly
        /// that Mono lacks.
        /// </summary>
        private static bool Loadable(Type t)
        {
            try
            {
                return typeof(IBasePlugin).IsAssignableFrom(t) | t.GetCustomAttributes(false) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public SynchronizationContext MainThreadContext { get; }

        /// <summary>
        /// The types marked [Extender(point_name)].
        /// </summary>
        public IEnumerable<Type> ExtenderTypes(string point_name)
        {
            return _types.Where(t => t.GetCustomAttributes(typeof(Extender), false).Cast<Extender>().Any(a => a.ExtensionPointName == point_name));
        }

        /// <summary>
        /// The plug-in types that are windows, for the shell's "Windows" menu.
        /// </summary>
        public IEnumerable<Type> WindowPluginTypes
        {
            get { return _types.Where(t => typeof(IWindowPlugin).IsAssignableFrom(t) && typeof(IBasePlugin).IsAssignableFrom(t)); }
        }

        public IExtensionPoint DefineExtensionPoint(string name, Type required_type)
        {
            var p = new ExtensionPoint(this, name, required_type);
            lock (_points) _points.Add(p);
            return p;
        }

        internal void Forget(ExtensionPoint p)
        {
            lock (_points) _points.Remove(p);
        }

        /// <summary>
        /// Creates the plug-ins it [DependsFrom] first (each exported once), then the plug-in; a
        /// null site gets a host site.
        /// </summary>
        public IBasePlugin CreatePlugin(Type plugin_type, IPluginSite site)
        {
            foreach (DependsFrom dep in plugin_type.GetCustomAttributes(typeof(DependsFrom), true))
            {
                if (ImportOne(dep.RequiredType) == null)
                    Export(dep.RequiredType, CreatePlugin(dep.RequiredType, null));
            }
            var plugin = (IBasePlugin)Activator.CreateInstance(plugin_type, true);
            site = site ?? new PluginSite(_env, plugin_type);
            plugin.SetSite(site);
            site.OnCreatePlugin(plugin);
            return plugin;
        }

        public IBasePlugin ImportOne(Type type)
        {
            lock (_exported)
            {
                if (_exported.TryGetValue(type, out IBasePlugin p)) return p;
                return _exported.Values.FirstOrDefault(type.IsInstanceOfType);
            }
        }

        public void Export(Type type, IBasePlugin what)
        {
            lock (_exported) _exported[type] = what;
        }

        /// <summary>
        /// Shuts down the extension points still defined and the exported plug-ins.
        /// </summary>
        public void Shutdown()
        {
            foreach (ExtensionPoint p in _points.ToList()) p.Shutdown();
            List<IBasePlugin> exported;
            lock (_exported) { exported = _exported.Values.Distinct().ToList(); _exported.Clear(); }
            foreach (IBasePlugin p in exported)
                ShutdownPlugin(p, null);
        }

        internal static void ShutdownPlugin(object plugin, IPluginSite site)
        {
            try
            {
                (plugin as IBasePlugin)?.Shutdown();
                site?.OnShutdownPlugin();
            }
            catch (Exception e)
            {
                DebugLog.DoDbgLog("PLUGINS", "Shutdown failed: " + plugin.GetType(), e.ToString(), EVT_LOG_TYPE.EVT_ERR);
            }
        }

        /// <summary>
        /// Orders the types so that a type comes after those of the list it [DependsFrom].
        /// </summary>
        internal static List<Type> DependencyOrder(List<Type> types)
        {
            var result = new List<Type>();
            var left = new List<Type>(types);
            while (left.Count > 0)
            {
                Type next = left.FirstOrDefault(t => t.GetCustomAttributes(typeof(DependsFrom), true).Cast<DependsFrom>()
                    .All(d => result.Contains(d.RequiredType) || !left.Contains(d.RequiredType) || d.RequiredType == t)) ?? left[0];
                result.Add(next);
                left.Remove(next);
            }
            return result;
        }

        internal HostEnvironment Environment { get { return _env; } }
    }

    public class ExtensionPoint : IExtensionPoint
    {
        private readonly PluginManager _manager;
        private readonly List<ExtenderSet> _sets = new List<ExtenderSet>();

        public ExtensionPoint(PluginManager manager, string name, Type required_type)
        {
            _manager = manager;
            PointName = name;
            ExtenderInterface = required_type;
        }

        public string PointName { get; }
        public Type ExtenderInterface { get; }

        /// <summary>
        /// Creates one of each extender type of this point that implements the required type; one
        /// that fails to be created is logged and left out.
        /// </summary>
        public IExtenderSet CreateExtenders(string instance_id)
        {
            var set = new ExtenderSet(this, instance_id);
            var types = _manager.ExtenderTypes(PointName).Where(t => ExtenderInterface == null || ExtenderInterface.IsAssignableFrom(t)).ToList();
            foreach (Type t in PluginManager.DependencyOrder(types))
            {
                try
                {
                    if (typeof(IBasePlugin).IsAssignableFrom(t))
                    {
                        var site = new PluginSite(_manager.Environment, t, instance_id);
                        set.Add(_manager.CreatePlugin(t, site), site);
                    }
                    else
                        set.Add(Activator.CreateInstance(t, true), null);
                }
                catch (Exception e)
                {
                    DebugLog.DoDbgLog("PLUGINS", "Cannot create extender " + t + " for " + PointName, e.ToString(), EVT_LOG_TYPE.EVT_ERR);
                }
            }
            lock (_sets) _sets.Add(set);
            return set;
        }

        internal void Forget(ExtenderSet set)
        {
            lock (_sets) _sets.Remove(set);
        }

        public void Shutdown()
        {
            List<ExtenderSet> sets;
            lock (_sets) sets = _sets.ToList();
            foreach (ExtenderSet s in sets) s.Shutdown();
            _manager.Forget(this);
        }
    }

    public class ExtenderSet : IExtenderSet
    {
        private readonly List<KeyValuePair<object, IPluginSite>> _extenders = new List<KeyValuePair<object, IPluginSite>>();
        private readonly ExtensionPoint _point;

        public ExtenderSet(ExtensionPoint point, string instance_id)
        {
            _point = point;
            InstanceId = instance_id;
        }

        public string InstanceId { get; }
        public IExtensionPoint ParentPoint { get { return _point; } }

        internal void Add(object extender, IPluginSite site)
        {
            _extenders.Add(new KeyValuePair<object, IPluginSite>(extender, site));
        }

        public IEnumerator GetEnumerator()
        {
            return _extenders.Select(e => e.Key).ToList().GetEnumerator();
        }

        public void Shutdown()
        {
            foreach (var e in _extenders)
                PluginManager.ShutdownPlugin(e.Key, e.Value);
            _extenders.Clear();
            _point.Forget(this);
        }
    }

    /// <summary>
    /// A plug-in's site: named values, a unique id per instance, and the plug-in's settings per
    /// scope, saved as XML in the data folder when the plug-in shuts down.
    /// </summary>
    public class PluginSite : IPluginSite, IPluginSitePersist
    {
        private static int _count;
        private readonly HostEnvironment _env;
        private readonly Type _pluginType;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly Dictionary<SettingsScope, SettingsFile> _settings = new Dictionary<SettingsScope, SettingsFile>();

        public PluginSite(HostEnvironment env, Type plugin_type, string instance_id = null)
        {
            _env = env;
            _pluginType = plugin_type;
            UniqueId = plugin_type.Name + ":" + (instance_id ?? "") + "#" + Interlocked.Increment(ref _count);
        }

        public object this[string index]
        {
            get { lock (_values) return _values.TryGetValue(index, out object v) ? v : null; }
            set { lock (_values) _values[index] = value; }
        }

        public string UniqueId { get; }

        public IBasePlugin Plugin { get; private set; }

        public void OnCreatePlugin(IBasePlugin created_plugin)
        {
            Plugin = created_plugin;
        }

        /// <summary>
        /// Saves the plug-in's settings; a later GetSettingsNode reads them anew.
        /// </summary>
        public void OnShutdownPlugin()
        {
            lock (_settings)
            {
                foreach (SettingsFile f in _settings.Values) _env.CloseSettingsFile(f);
                _settings.Clear();
            }
            Plugin = null;
        }

        /// <summary>
        /// Personal settings are kept per user, shared ones once per plug-in type.
        /// </summary>
        public IValueContainer GetSettingsNode(SettingsScope scope)
        {
            bool personal = scope == SettingsScope.PluginPersonal;
            lock (_settings)
            {
                SettingsScope key = personal ? SettingsScope.PluginPersonal : SettingsScope.PluginShared;
                if (!_settings.TryGetValue(key, out SettingsFile file))
                {
                    string folder = personal ? Path.Combine("users", _env.Administration.CurrentUser.Login) : "shared";
                    file = _env.OpenSettingsFile(Path.Combine(_env.SettingsFolder, folder, _pluginType.FullName + ".xml"));
                    _settings[key] = file;
                }
                return file;
            }
        }
    }
}
