// Collection of structures which is sending in WPF-app
// and receiving in Host-app and viceverse

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Solrovan.Plugins
{
    // Arguments for identification method of object
    [DataContract( Namespace = "solrovan.ru/factorylib" )]
    public class MethodIdentityProtocol
    {
        /// <summary>
        /// Identifies the object instance the call is made on.
        /// </summary>
        [DataMember]
        public string InstanceId { get; set; }
        [DataMember]
        public string MethodName { get; set; }

    }

    // Arguments for incoming/outcoming object
    [DataContract( Namespace = "solrovan.ru/factorylib" )]
    public class MethodArgsProtocol
    {
        /// <summary>
        /// Arguments in call order; their runtime types must be known to the serializer on both
        /// sides.
        /// </summary>
        [DataMember]
        public List<object> Args { get; set; }
    }

    // Errors and Results for outcoming argument
    [DataContract( Namespace = "solrovan.ru/factorylib" )]
    public class MethodReturnProtocol
    {
        // Error description
        [DataMember]
        public string ErrorDescription { get; set; }
        // Result of method
        [DataMember]
        public object MethodResult { get; set; }

    }

    // Incoming arguments for getting/setting the property
    [DataContract( Namespace = "solrovan.ru/factorylib" )]
    public class PropertyIdentityProtocol
    {
        /// <summary>
        /// Together with PropertyName, picks the property to read or change.
        /// </summary>
        [DataMember]
        public string InstanceId { get; set; }
        [DataMember]
        public string PropertyName { get; set; }
        // Set value to property; for a collection change, its NotifyCollectionChangedAction
        [DataMember]
        public object NewValue { get; set; }
    }

    // Request protocol for collection getting or setting
    [DataContract( Namespace = "solrovan.ru/factorylib" )]
    public class CollectionIdentityProtocol
    {
        [DataMember]
        public string InstanceId { get; set; }
        [DataMember]
        public string PropertyName { get; set; }
    }

}
