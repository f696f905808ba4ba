using System;
using System.Collections;
using System.Collections.Generic;

namespace Solrovan
{
    /// <summary>
    /// A settings or data tree: named values and child nodes, addressed by paths of the form
    /// "a\b\c" (a dot is part of a name). The container enumerates its child nodes.
    /// </summary>
    public interface IValueContainer : IEnumerable
    {
        string ContainerName { get; }
        /// <summary>
        /// Null when the path has no value.
        /// </summary>
        object GetValue(string path);
        void SetValue(string path, object value);
        /// <summary>
        /// Null when the node does not exist.
        /// </summary>
        IValueContainer FindNode(string path);
        /// <summary>
        /// Returns the node at the path, creating it and its parents when missing.
        /// </summary>
        IValueContainer CreateNode(string path, object reserved = null);
        IEnumerable<IValue> Values { get; }
    }

    public interface IValueContainer2 : IValueContainer
    {
        /// <summary>
        /// Adds a child node even when one of that name exists.
        /// </summary>
        IValueContainer AddNode(string name);
        void AddValue(string name, object value);
    }

    public interface IValueContainerEditable : IValueContainer
    {
        void DeleteValue(string path);
        void DeleteAllNodes();
    }

    public interface IValueContainerXmlSerialize : IValueContainer
    {
    }

    public interface IValue
    {
        string Name { get; }
        object Value { get; }
    }

    public interface ISerializeOptions { }

    public interface IVCSerializable
    {
        void SaveTo(IValueContainer dst, ISerializeOptions options);
    }

    public interface IVCDeserializable
    {
        void LoadFrom(IValueContainer src);
    }

    public interface IUnique
    {
        string UID { get; }
    }

    public class DigiException : Exception
    {
        public DigiException(string message) : base(message) { }
        public DigiException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Reports a failed expectation to the debug log and lets the caller go on.
        /// </summary>
        public static void AssertAndLog(string message, Exception e = null)
        {
            Sys.DebugLog.DoDbgLog("ASSERT", message, e == null ? "" : e.ToString(), Sys.EVT_LOG_TYPE.ERROR);
        }
    }

    public class DigiAssException : DigiException
    {
        public DigiAssException(string message) : base(message) { }
    }
}
