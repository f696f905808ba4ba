/*
 * Contracts for extra properties attached to any object. A provider lists its property
 * descriptors, reads and writes their values on a target, loads them, and saves them either with
 * serialize options or externally. The mass variant loads, saves and sets values across many
 * objects in one call. A container exposes values by string key.
 */
using Solrovan.Plugins;
using System.Collections.Generic;

namespace Solrovan.ExtProperty
{
    public interface IExtPropertyInfo : IUnique
    {
        string UserName { get; set; }
    }

    public interface IExtPropertyProvider
    {
        IEnumerable<IExtPropertyInfo> Properties { get; }

        object GetProperty(object target, IExtPropertyInfo prop_info);
        void SetProperty(object target, IExtPropertyInfo prop_info, object value);
        
        void Load(object target);
        void SaveInternal(object target,ISerializeOptions opt);
        void SaveExternal(object target);
    }

    public interface IExtPropertyProviderMass : IExtPropertyProvider
    {
        void SaveProperties(IEnumerable<object> obj);
        void LoadProperties(IEnumerable<object> obj);
        void SetProperty(IEnumerable<object> obj,IExtPropertyInfo prop_info, object value);
    }

    public interface IExtPropertyContainer
    {
        object GetProperty(string index);
        void SetProperty(string index, object value);
    }
}
