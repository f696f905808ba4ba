// Stands in for the host application: its settings tree (value containers with "a\b\c" paths),
// kept in memory and saved as XML files in the data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Solrovan;

namespace SolrovanHost
{
    /// <summary>
    /// A node of a settings tree: named typed values and child nodes.
    /// </summary>
    public class SettingsNode : IValueContainer2, IValueContainerEditable, IValueContainerXmlSerialize
    {
        private class NamedValue : IValue
        {
            public string Name { get; set; }
            public object Value { get; set; }
        }

        private readonly List<NamedValue> _values = new List<NamedValue>();
        private readonly List<SettingsNode> _nodes = new List<SettingsNode>();
        protected readonly object Sync;

        public SettingsNode(string name) : this(name, new object()) { }

        private SettingsNode(string name, object sync)
        {
            ContainerName = name;
            Sync = sync;
        }

        public string ContainerName { get; }

        /// <summary>
        /// The node holding the last part of the path; null when a node on the way is missing.
        /// </summary>
        private SettingsNode Parent(string path, bool create, out string name)
        {
            string[] parts = (path ?? "").Split('\\');
            name = parts[parts.Length - 1];
            SettingsNode node = this;
            for (int i = 0; i < parts.Length - 1 && node != null; i++)
                node = node.Child(parts[i], create);
            return node;
        }

        private SettingsNode Child(string name, bool create)
        {
            SettingsNode n = _nodes.FirstOrDefault(x => x.ContainerName == name);
            if (n == null && create)
                _nodes.Add(n = new SettingsNode(name, Sync));
            return n;
        }

        public object GetValue(string path)
        {
            lock (Sync)
            {
                SettingsNode node = Parent(path, false, out string name);
                return node?._values.FirstOrDefault(v => v.Name == name)?.Value;
            }
        }

        public void SetValue(string path, object value)
        {
            lock (Sync)
            {
                SettingsNode node = Parent(path, true, out string name);
                NamedValue v = node._values.FirstOrDefault(x => x.Name == name);
                if (v == null) node._values.Add(new NamedValue { Name = name, Value = value });
                else v.Value = value;
            }
        }

        public IValueContainer FindNode(string path)
        {
            lock (Sync)
            {
                if (String.IsNullOrEmpty(path)) return this;
                return Parent(path, false, out string name)?.Child(name, false);
            }
        }

        public IValueContainer CreateNode(string path, object reserved = null)
        {
            lock (Sync)
            {
                if (String.IsNullOrEmpty(path)) return this;
                return Parent(path, true, out string name).Child(name, true);
            }
        }

        public IValueContainer AddNode(string name)
        {
            lock (Sync)
            {
                var n = new SettingsNode(name, Sync);
                _nodes.Add(n);
                return n;
            }
        }

        public void AddValue(string name, object value)
        {
            lock (Sync) _values.Add(new NamedValue { Name = name, Value = value });
        }

        public void DeleteValue(string path)
        {
            lock (Sync)
            {
                SettingsNode node = Parent(path, false, out string name);
                node?._values.RemoveAll(v => v.Name == name);
            }
        }

        public void DeleteAllNodes()
        {
            lock (Sync) _nodes.Clear();
        }

        public IEnumerable<IValue> Values
        {
            get { lock (Sync) return _values.Cast<IValue>().ToList(); }
        }

        /// <summary>
        /// Enumerates the child nodes.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            lock (Sync) return _nodes.ToList().GetEnumerator();
        }

        public XElement ToXml(string element_name = "node")
        {
            lock (Sync)
            {
                var x = new XElement(element_name, new XAttribute("name", ContainerName ?? ""));
                foreach (NamedValue v in _values.Where(v => v.Value != null))
                    x.Add(new XElement("value", new XAttribute("name", v.Name), new XAttribute("type", TypeName(v.Value)), ValueToText(v.Value)));
                foreach (SettingsNode n in _nodes)
                    x.Add(n.ToXml());
                return x;
            }
        }

        public void LoadXml(XElement x)
        {
            lock (Sync)
            {
                foreach (XElement v in x.Elements("value"))
                    _values.Add(new NamedValue { Name = (string)v.Attribute("name"), Value = TextToValue((string)v.Attribute("type"), v.Value) });
                foreach (XElement n in x.Elements("node"))
                {
                    var child = new SettingsNode((string)n.Attribute("name"), Sync);
                    child.LoadXml(n);
                    _nodes.Add(child);
                }
            }
        }

        private static string TypeName(object value)
        {
            Type t = value.GetType();
            if (t.IsEnum) t = Enum.GetUnderlyingType(t);
            if (t == typeof(byte[]) || t == typeof(TimeSpan) || t == typeof(Guid) || Type.GetTypeCode(t) != TypeCode.Object)
                return t.FullName;
            return typeof(string).FullName;
        }

        private static string ValueToText(object value)
        {
            if (value is byte[] bytes) return Convert.ToBase64String(bytes);
            if (value is DateTime dt) return dt.ToString("o", CultureInfo.InvariantCulture);
            if (value is TimeSpan ts) return ts.ToString("c", CultureInfo.InvariantCulture);
            if (value is Enum) return Convert.ToString(Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())), CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object TextToValue(string type_name, string text)
        {
            Type t = Type.GetType(type_name ?? "System.String") ?? typeof(string);
            if (t == typeof(byte[])) return Convert.FromBase64String(text);
            if (t == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (t == typeof(TimeSpan)) return TimeSpan.ParseExact(text, "c", CultureInfo.InvariantCulture);
            if (t == typeof(Guid)) return Guid.Parse(text);
            return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The root of a settings tree kept in one XML file; Save writes it back.
    /// </summary>
    public class SettingsFile : SettingsNode
    {
        public string FileName { get; }

        public SettingsFile(string file_name, string root_name = "settings") : base(root_name)
        {
            FileName = file_name;
            if (File.Exists(file_name))
                LoadXml(XDocument.Load(file_name).Root);
        }

        public void Save()
        {
            lock (Sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                new XDocument(ToXml("settings")).Save(FileName);
            }
        }
    }
}
