/*
 * Contracts for hosting plug-ins. A manager defines named extension points, each tied to a
 * required interface; it also creates plug-ins against a site and imports or exports plug-ins by
 * type. A site exposes a unique id and a string-indexed bag, and it is told when its plug-in is
 * created and shut down. An extension point builds an enumerable extender set for an instance id,
 * and both points and sets can be shut down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Solrovan.Plugins
{
	public interface IBasePlugin
	{
		void SetSite(IPluginSite environment);
		void Shutdown();
	}

	public interface IWindowPlugin : IWindow
	{
		bool CanDestroyWindow();
	}

	public interface IPluginManager
	{
		IExtensionPoint DefineExtensionPoint(string name, Type required_type);
		IBasePlugin CreatePlugin(Type plugin_type, IPluginSite site);
		IBasePlugin ImportOne(Type type);
		void Export(Type type, IBasePlugin what);

		SynchronizationContext MainThreadContext { get; }
	}

	public interface IPluginSite
	{
		object this[string index] { get; set; }
		string UniqueId { get; }
		void OnCreatePlugin(IBasePlugin created_plugin);
		void OnShutdownPlugin();
	}

	public enum SettingsScope
	{
		/// <summary>
		/// The values start at 1, so default(SettingsScope), which is 0, matches none of the named
		/// scopes.
		/// </summary>
		PluginPersonal = 1,
		PluginShared = 2,
		// Other names the plug-ins use: the current user's settings are personal, and the
		// settings global to a component are shared (Global | Component stays PluginShared).
		User = PluginPersonal,
		user = PluginPersonal,
		Global = PluginShared,
		Component = PluginShared,
	}

	public interface IPluginSitePersist
	{
		IValueContainer GetSettingsNode(SettingsScope scope);
	}

	public interface IExtensionPoint
	{
		string PointName { get; }
		Type ExtenderInterface { get; }
		IExtenderSet CreateExtenders(string instance_id);
		void Shutdown();
	}

	public interface IExtenderSet : IEnumerable
	{
		string InstanceId { get; }
		IExtensionPoint ParentPoint { get; }
		void Shutdown();
	}
}
