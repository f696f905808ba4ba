using System;

namespace Solrovan.Events
{
    /// <summary>
    /// An event of the engine's event server; its payload is the container itself.
    /// </summary>
    public interface IEvent : IValueContainer
    {
        string Type { get; set; }
        string Sender { get; set; }
        string Receiver { get; set; }
    }

    public interface IEventEndPoint
    {
        string EventEndPointName { get; }
        bool OnAcceptEvent(IEvent evt);
        /// <summary>
        /// Handles an incoming event; the result is the answer to a sent event, or null.
        /// </summary>
        IEvent OnEvent(IEvent incoming);
    }

    public interface IEventServerConnection
    {
        bool Connected { get; }
        /// <summary>
        /// Null receiver, sender or host match any.
        /// </summary>
        void Subscribe(string evt, string receiver, string sender, string host = null);
        void Disconnect();
    }

    public interface IEventManager
    {
        /// <summary>
        /// Events for the end point are delivered on the named thread ("MAIN_THREAD" is the UI thread).
        /// </summary>
        IEventServerConnection Connect(IEventEndPoint end_point, string thread_name);
        IEvent CreateDigiEvent();
        void FireEvent(IEvent evt);
        /// <summary>
        /// Delivers the event and waits for the receiver's answer.
        /// </summary>
        IEvent SendEvent(IEvent evt);
    }

    /// <summary>
    /// Static facade over the event server; D23Environment.Init sets its implementation.
    /// </summary>
    public static class EventManager
    {
        internal static IEventManager Implementation;

        public static IEventServerConnection Connect(IEventEndPoint end_point, string thread_name)
        {
            return Implementation.Connect(end_point, thread_name);
        }

        public static IEvent CreateDigiEvent()
        {
            return Implementation.CreateDigiEvent();
        }
    }
}
