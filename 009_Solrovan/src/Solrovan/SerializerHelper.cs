/*
 * Converts objects to and from indented DataContractSerializer XML strings without an XML
 * declaration. Passing null known_types picks the serializer constructor without known types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using System.Xml;
using System.Text;
using Solrovan.Events;
using D3.Core;


namespace Solrovan
{
    public class SerializerHelper
    {
        public static T ObjectFromString<T>(string str, IEnumerable<Type> known_types) where T : class
        {
            // The as cast gives null when the result is not a T.
            return ObjectFromString(str, typeof (T), known_types) as T;
        }

        public static object ObjectFromString(string str, Type t, IEnumerable<Type> known_types)
        {
            // A null or empty string yields a new instance from the parameterless constructor
            // instead of null or an error.
            if (String.IsNullOrEmpty(str))
            {
                return Activator.CreateInstance(t);;
            }
            using (XmlReader xr = XmlReader.Create(new StringReader(str)))
            {
                DataContractSerializer dc = known_types == null ? new DataContractSerializer(t) : new DataContractSerializer(t, known_types);
                return dc.ReadObject(xr);
            }
        }

        public static string ObjectToString<T>(T obj, IEnumerable<Type> known_types = null)
        {
            StringBuilder sb = new StringBuilder();
            var xws = new XmlWriterSettings ();
            xws.OmitXmlDeclaration = true;
            xws.Indent = true;
            using (var xw = XmlWriter.Create (sb, xws))
            {
                // The serializer is built for the compile-time T, so an instance of a derived type
                // needs that type in known_types or DataContractSerializer throws.
                DataContractSerializer dc = known_types == null ? new DataContractSerializer(typeof(T)) : new DataContractSerializer(typeof(T), known_types);
                dc.WriteObject(xw, obj);
            }
            return sb.ToString();
        }

        public static string ObjectToString(object obj, Type t, IEnumerable<Type> known_types = null)
        {
            StringBuilder sb = new StringBuilder();
            var xws = new XmlWriterSettings ();
            xws.OmitXmlDeclaration = true;
            xws.Indent = true;
            using (var xw = XmlWriter.Create (sb, xws))
            {
                // Takes the type explicitly, e.g. obj.GetType(), for callers that know it only at
                // run time.
                DataContractSerializer dc = known_types == null ? new DataContractSerializer(t) : new DataContractSerializer(t, known_types);
                dc.WriteObject(xw, obj);
            }
            return sb.ToString();
        }

    }


}
