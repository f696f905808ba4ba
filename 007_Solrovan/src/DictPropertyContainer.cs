/*
 * Stores named values in a string-keyed dictionary so they can be served through
 * IExtPropertyContainer, and can replace its contents with a copy of another container's entries.
 */
using System.Collections.Generic;
using Solrovan.RegexLib;
using Solrovan.GenSchedule;
using System.Runtime.CompilerServices;
using Solrovan.Config;
using Solrovan;
using Solrovan.Exchange;
using Solrovan.ExtProperty;
using D3API.Common;
using Solrovan.AirSchedule;

unsafe class DictPropertyContainer : IExtPropertyContainer {
    Dictionary<string, object> Values;
    public DictPropertyContainer() {
        Values = new Dictionary<string, object>();
    }

    #region IExtPropertyContainer Members

    /// <summary>
    /// A missing key leaves ret_val null, so callers cannot tell an absent key from a key stored
    /// with a null value.
    /// </summary>
    public object GetProperty(string index) {
        object ret_val;
        ret_val = null;
        Values.TryGetValue(index, out ret_val);
        return ret_val;
    }

    /// <summary>
    /// Overwrites any existing value for the key; a null key makes Dictionary throw
    /// ArgumentNullException.
    /// </summary>
    public void SetProperty(string index, object value) {
        Values[index] = value;
    }
    #endregion

    /// <summary>
    /// The new dictionary copies only the entries, so both containers share the same value objects.
    /// </summary>
    public void CopyFromOther(DictPropertyContainer other) {
        Values = new Dictionary<string, object>(other.Values);
    }
}
