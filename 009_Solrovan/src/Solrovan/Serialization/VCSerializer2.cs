/*
 * Maps objects to and from a tree of value containers by reflection over public properties.
 * Serialize writes each non-null qualifying property under a node name: primitives and strings as
 * values, other objects as child nodes filled recursively, and List<T> or arrays as a child node
 * of "item" entries. Deserialize walks the same properties on an existing instance and rebuilds
 * them under those names, creating nested objects and collections with parameterless constructors.
 * IVCSerializable and IVCDeserializable objects bypass this and handle their own container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Solrovan.Events;
using D3.Core;
using D3API.Common.ValueContainer;


namespace Solrovan.Serialization
{
    /// <summary>
    /// Replaces the property's own name as the container key for that property.
    /// </summary>
    [AttributeUsage (AttributeTargets.Property | AttributeTargets.Field)]
    public class NodeNameAttribute : System.Attribute
    {
        public string NodeName { get; private set; }

        public NodeNameAttribute (string name)
        {
            NodeName = name;
        }
    }

    /// <summary>
    /// Carries a name for collection items; GetItemNodeName falls back to the item type's Name.
    /// </summary>
    [AttributeUsage (AttributeTargets.Property | AttributeTargets.Field)]
    public class ItemNodeNameAttribute : System.Attribute
    {
        public string NodeName { get; private set; }

        public ItemNodeNameAttribute (string name)
        {
            NodeName = name;
        }
    }

    class VCSerializer2
    {
        /// <summary>
        /// Each property is handled as a plain value, a nested node, or a node of items;
        /// GetPropertyType decides which.
        /// </summary>
        enum PropTypes
        {
            Primitive,
            Object,
            Collection
        }

        // Serialize: default serialization to value container
        public static void Serialize (object obj, IValueContainer cont)
        {
            using (new DbgLock (obj))
            {
                IVCSerializable ser = obj as IVCSerializable;
                if (ser != null)
                {
                    ser.SaveTo (cont, null);
                    return;
                }
                Type t = obj.GetType ();
                // A type without SerializableAttribute writes nothing and returns quietly, whereas
                // Deserialize throws for it.
                if (!IsSerializableObject (t))
                    return;
                foreach (PropertyInfo fi in t.GetProperties ())
                {
                    var val = fi.GetValue (obj, null);
                    // Null values leave no entry; on reading, a missing key gives the type default
                    // for primitives, and a missing node sets objects and collections to null.
                    if (val == null)
                        continue;
                    if (!IsSerializableProperty (fi))
                        continue;
                    var name = GetNodeName (fi);
                    switch (GetPropertyType (fi.PropertyType))
                    {
                        case PropTypes.Primitive:
                            cont.SetValue (name, val);
                            break;

                        case PropTypes.Object:
                            {
                                IValueContainer c2 = cont.CreateNode (name);
                                Serialize (val, c2);
                                break;
                            }

                        case PropTypes.Collection:
                            {
                                // Collections need the created node to implement IValueContainer2
                                // for AddNode and AddValue.
                                IValueContainer2 c2 = cont.CreateNode (name) as IValueContainer2;
                                if (c2 == null)
                                    throw new DigiException ("Serialization of collection requires implementation of IValueContainer2");
                                foreach (object item in (IEnumerable) val)
                                {
                                    Type it = item.GetType ();
                                    // A child node named "item" is added for every element; object
                                    // elements are written into it, while primitive elements are
                                    // stored as "item" values on c2.
                                    IValueContainer c3 = c2.AddNode ("item");
                                    switch (GetPropertyType (it))
                                    {
                                        case PropTypes.Primitive:
                                            c2.AddValue ("item", item);
                                            break;

                                            case PropTypes.Object:
                                            Serialize (item, c3);
                                            break;

                                            case PropTypes.Collection:
                                            // Only one level of collection is supported; an
                                            // element that is itself a List<T> or array throws.
                                            throw new DigiException ("Serialization of nested collection not implemented");
                                    }
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Zeroed instance for value types (0 for int, false for bool), null for reference types;
        /// used as the fallback when a primitive is absent.
        /// </summary>
        public static object GetDefault(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }


        // Deserialize: default deserialization from value container
        static Type GetCollectionItemType (Type type)
        {
            // Only List<T> itself and arrays count as collections: List<string> gives string,
            // int[] gives int, and something like HashSet<int> gives null and is treated as an
            // object.
            if (type.IsGenericType && type.GetGenericTypeDefinition () == typeof(List<>))
                return type.GetGenericArguments () [0];
            else if (type.IsArray)
                return type.GetElementType ();
            else
                return null;
        }

        /// <summary>
        /// Fills an existing instance in place; the type must carry SerializableAttribute or
        /// DigiException is thrown, and read-only properties are skipped.
        /// </summary>
        public static void Deserialize (object obj, IValueContainer cont)
        {
            using (new DbgLock (obj))
            {
                IVCDeserializable res = obj as IVCDeserializable;
                if (res != null)
                {
                    res.LoadFrom (cont);
                    return;
                }
                Type t = obj.GetType();
                if (!IsSerializableObject (t))
                    throw new DigiException ("Tying to deserialize unserializable class");
                foreach (PropertyInfo fi in t.GetProperties ())
                {
                    if (!IsSerializableProperty (fi))
                        continue;
                    if (!fi.CanWrite)
                        continue;
                    var name = GetNodeName (fi);
                    switch (GetPropertyType (fi.PropertyType))
                    {
                        case PropTypes.Primitive:
                            // An absent primitive overwrites the property with GetDefault, e.g. an
                            // int property becomes 0 rather than keeping its current value.
                            fi.SetValue (obj, VCLoader.LoadTyped (fi.PropertyType, cont, name, GetDefault(fi.PropertyType)), null);
                            break;

                        case PropTypes.Object:
                        {
                            var c2 = cont.FindNode (name);
                            if (c2 == null)
                            {
                                // A missing node sets the property to null, replacing any instance
                                // the constructor created.
                                fi.SetValue (obj, null, null);
                                break;
                            }
                            // A fresh instance is built with the property type's parameterless
                            // constructor and replaces the current value.
                            var o2 = Activator.CreateInstance (fi.PropertyType);
                            Deserialize (o2, c2);
                            fi.SetValue (obj, o2, null);
                            break;
                        }


                        case PropTypes.Collection:
                        {
                            var c2 = cont.FindNode (name);
                            if (c2 == null)
                            {
                                fi.SetValue (obj, null, null);
                                break;
                            }
                            // Created through Activator; an array-typed property is filled
                            // through a List<T> and copied into an array at the end.
                            Type item_type = GetCollectionItemType (fi.PropertyType);
                            // Primitive elements are later converted with Convert.ChangeType, e.g.
                            // a stored "7" becomes 7 for List<int>.
                            var o2 = Activator.CreateInstance (fi.PropertyType.IsArray ? typeof(List<>).MakeGenericType (item_type) : fi.PropertyType) as IList;
                            GetItemNodeName (fi, item_type);
                            // Primitive items are read from the "item" values; for other items each
                            // child node is read as one item, recursing with Deserialize, so those
                            // items must be [Serializable] classes.
                            if (GetPropertyType (item_type) == PropTypes.Primitive)
                                foreach (IValue v in c2.Values.Where (x => x.Name == "item"))
                                    o2.Add (Convert.ChangeType (v.Value, item_type));
                            else
                                foreach (IValueContainer c3 in (IEnumerable) c2)
                                {
                                    // The element type needs a public parameterless constructor.
                                    var o3 = Activator.CreateInstance (item_type);
                                    Deserialize (o3, c3);
                                    o2.Add (o3);
                                }
                            if (fi.PropertyType.IsArray)
                            {
                                // For arrays the List<T> built above is copied into an
                                // exact-length array, e.g. three items give a T[3].
                                var arr = Array.CreateInstance (item_type, o2.Count);
                                o2.CopyTo (arr, 0);
                                fi.SetValue (obj, arr, null);
                            }
                            else
                                fi.SetValue (obj, o2, null);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// NodeNameAttribute wins when present; otherwise the property name is the key, so
        /// Serialize and Deserialize agree on names.
        /// </summary>
        static string GetNodeName (PropertyInfo fi)
        {
            var na = fi.GetCustomAttributes (typeof(NodeNameAttribute), false).SingleOrDefault () as NodeNameAttribute;
            return na != null ? na.NodeName : fi.Name;
        }

        /// <summary>
        /// ItemNodeNameAttribute when present, else the item type's Name, e.g. "Int32" for
        /// List&lt;int&gt;.
        /// </summary>
        static string GetItemNodeName (PropertyInfo fi, Type item_type)
        {
            var na = fi.GetCustomAttributes (typeof(ItemNodeNameAttribute), false).SingleOrDefault () as ItemNodeNameAttribute;
            return na != null ? na.NodeName : item_type.Name;
        }

        /// <summary>
        /// Primitive means a CLR primitive such as int, bool, double or char, or string; decimal
        /// and DateTime are not CLR primitives, so they are classed as Object.
        /// </summary>
        static PropTypes GetPropertyType (Type type)
        {
            if (type.IsPrimitive || type == typeof (String))
                return PropTypes.Primitive;
            if (GetCollectionItemType(type) != null)
                return PropTypes.Collection;
            return PropTypes.Object;
        }

        /// <summary>
        /// Primitives pass; any other type needs SerializableAttribute declared on the type itself,
        /// checked without inheritance.
        /// </summary>
        static bool IsSerializableObject (Type type)
        {
            if (type.IsPrimitive)
                return true;
            var ser_attr = type.GetCustomAttributes (typeof(SerializableAttribute), false).SingleOrDefault () as SerializableAttribute;
            return ser_attr != null;
        }

        /// <summary>
        /// Rejects a property carrying NonSerializedAttribute, then applies the type check to the
        /// property's type.
        /// </summary>
        static bool IsSerializableProperty (PropertyInfo fi)
        {
            var ser_attr = fi.GetCustomAttributes (typeof(NonSerializedAttribute), false).SingleOrDefault () as NonSerializedAttribute;
            if (ser_attr != null)
                return false;
            return IsSerializableObject (fi.PropertyType);
        }
    }
}
