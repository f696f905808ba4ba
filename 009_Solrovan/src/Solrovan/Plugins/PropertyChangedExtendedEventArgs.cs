/*
 * PropertyChangedEventArgs that also carries an instance identifier and a new value; the property
 * name goes to the base class, and the constructor sets the two extra values.
 */
using System;
using System.ComponentModel;

namespace Solrovan.Plugins
{
    // Extended argument for PropertyChanged-event
    public class PropertyChangedExtendedEventArgs : PropertyChangedEventArgs
    {
        // Object which is invokes event
        public string InstanceID { get; private set; }
        // New value
        public object NewValue { get; private set; }

        public PropertyChangedExtendedEventArgs( string property_name, string instance_id, object new_value ) : base( property_name )
        {
            InstanceID = instance_id;
            NewValue = new_value;
        }
    }
}
