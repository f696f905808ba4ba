/*
 * Stores an object in an IValueContainer and reads it back. Serialize lets an IVCSerializable
 * object write itself and records its full type name under "__type"; any other object is written
 * as DataContractSerializer XML under the single key "_dcsx". Deserialize is told the type by the
 * caller: IVCDeserializable types are constructed and load themselves, and others are read from
 * "_dcsx". Both directions use the same KnownTypes list, so types added before writing must also
 * be present when reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.IO;
using System.Xml;
using System.Text;
using Solrovan.Events;
using D3.Core;

namespace Solrovan.Serialization
{
    public class VCSerializer
    {
        List<Type> _KnownTypes = new List<Type> ();

        public List<Type> KnownTypes { get { return _KnownTypes; } }

        public void AddKnownType (Type type)
        {
            // Skips duplicates; AddKnownTypes appends without this check.
            if (KnownTypes.Contains (type))
                return;
            KnownTypes.Add (type);
        }

        public void AddKnownTypes (IEnumerable<Type> types)
        {
            KnownTypes.AddRange (types);
        }

        public void Serialize (object obj, IValueContainer cont)
        {
            using (new DbgLock (obj)) {
                IVCSerializable ser = obj as IVCSerializable;
                if (ser != null) {
                    ser.SaveTo (cont, null);
                    cont.SetValue ("__type", obj.GetType().FullName);
                    return;
                }
                StringBuilder sb = new StringBuilder ();
                var xws = new XmlWriterSettings ();
                xws.OmitXmlDeclaration = true;
                xws.Indent = true;
                // Entitize writes line breaks that reading would otherwise normalize as character
                // references, so string values round-trip.
                xws.NewLineHandling = NewLineHandling.Entitize;
                using (var xw = XmlWriter.Create (sb, xws)) {
                    DataContractSerializer dc = new DataContractSerializer (obj.GetType (), KnownTypes);
                    dc.WriteObject (xw, obj);
                }
                cont.SetValue ("_dcsx", sb.ToString ());
            }
        }

        public T Deserialize<T>(IValueContainer cont) where T : class
        {
            return Deserialize(cont, typeof (T)) as T;
        }
        
        public object Deserialize(IValueContainer cont, Type type)
        {
            if (typeof (IVCDeserializable).IsAssignableFrom (type))
            {
                // Needs a public parameterless constructor, otherwise Activator throws.
                var res = (IVCDeserializable) Activator.CreateInstance(type);
                res.LoadFrom(cont);
                return res;
            }
            else
            {
                object str = cont.GetValue ("_dcsx");
                // An absent "_dcsx" entry returns null rather than throwing.
                if (str == null) return null;
                using (var xr = XmlReader.Create (new StringReader ((string) str)))
                {
                    DataContractSerializer dc = new DataContractSerializer(type, KnownTypes);
                    return dc.ReadObject(xr);
                }
            }
        }
    }
}
