using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Solrovan;

namespace Tests.Sdk
{
    // Test data: a plain in-memory IValueContainer with "a\b" paths.
    public class MemoryContainer : IValueContainer
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly Dictionary<string, MemoryContainer> _nodes = new Dictionary<string, MemoryContainer>();

        public MemoryContainer(string name = "root") { ContainerName = name; }

        public string ContainerName { get; }

        private MemoryContainer Parent(string path, bool create, out string name)
        {
            var parts = path.Split('\\');
            name = parts.Last();
            MemoryContainer node = this;
            foreach (var p in parts.Take(parts.Length - 1))
            {
                if (!node._nodes.TryGetValue(p, out var next))
                {
                    if (!create) return null;
                    node._nodes[p] = next = new MemoryContainer(p);
                }
                node = next;
            }
            return node;
        }

        public object GetValue(string path)
        {
            var node = Parent(path, false, out var name);
            return node != null && node._values.TryGetValue(name, out var v) ? v : null;
        }

        public void SetValue(string path, object value) { Parent(path, true, out var name)._values[name] = value; }

        public IValueContainer FindNode(string path)
        {
            var node = Parent(path, false, out var name);
            return node != null && node._nodes.TryGetValue(name, out var n) ? n : null;
        }

        public IValueContainer CreateNode(string path, object reserved = null)
        {
            var node = Parent(path, true, out var name);
            if (!node._nodes.TryGetValue(name, out var n)) node._nodes[name] = n = new MemoryContainer(name);
            return n;
        }

        public IEnumerable<IValue> Values => Enumerable.Empty<IValue>();

        public IEnumerator GetEnumerator() => _nodes.Values.GetEnumerator();
    }
}
