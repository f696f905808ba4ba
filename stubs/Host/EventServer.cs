// Stands in for the host application's event server: an in-process event bus. Events for
// "MAIN_THREAD" end points are delivered through the UI thread's SynchronizationContext, those for
// any other thread name on one worker thread per name.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Solrovan.Events;
using Solrovan.Sys;

namespace SolrovanHost
{
    /// <summary>
    /// Routes events to connected end points by matching each connection's subscriptions on type,
    /// receiver and sender, where a null subscription field matches any value. FireEvent hands
    /// every matching delivery off without waiting, while SendEvent delivers to the matching
    /// connections one at a time, waits for each, and stops at the first answer that is not null.
    /// Connections named MAIN_THREAD are served through the context given to the constructor (Send
    /// when waiting, Post otherwise). Any other name gets its own background thread, created on
    /// first use and kept, which runs queued deliveries in order and runs a waiting call inline
    /// when it comes from that same thread. A handler exception is logged and yields no answer.
    /// </summary>
    public class HostEvent : SettingsNode, IEvent
    {
        public HostEvent() : base("event") { }

        public string Type { get; set; }
        public string Sender { get; set; }
        public string Receiver { get; set; }
    }

    public class EventServer : IEventManager
    {
        public const string MainThread = "MAIN_THREAD";

        private readonly SynchronizationContext _mainContext;
        private readonly List<Connection> _connections = new List<Connection>();
        private readonly Dictionary<string, EventThread> _threads = new Dictionary<string, EventThread>();

        public EventServer(SynchronizationContext main_context)
        {
            _mainContext = main_context;
        }

        private class Subscription
        {
            public string Type, Receiver, Sender;

            public bool Matches(IEvent evt)
            {
                return (Type == null || Type == evt.Type)
                    && (Receiver == null || Receiver == evt.Receiver)
                    && (Sender == null || Sender == evt.Sender);
            }
        }

        private class Connection : IEventServerConnection
        {
            private readonly EventServer _server;
            public readonly IEventEndPoint EndPoint;
            public readonly string ThreadName;
            public readonly List<Subscription> Subscriptions = new List<Subscription>();

            public Connection(EventServer server, IEventEndPoint end_point, string thread_name)
            {
                _server = server;
                EndPoint = end_point;
                ThreadName = thread_name;
            }

            public bool Connected
            {
                get { lock (_server._connections) return _server._connections.Contains(this); }
            }

            /// <summary>
            /// All end points are on this machine, so the host is not compared.
            /// </summary>
            public void Subscribe(string evt, string receiver, string sender, string host = null)
            {
                lock (_server._connections)
                    Subscriptions.Add(new Subscription { Type = evt, Receiver = receiver, Sender = sender });
            }

            public void Disconnect()
            {
                lock (_server._connections) _server._connections.Remove(this);
            }
        }

        /// <summary>
        /// A named delivery thread working off its queue in order.
        /// </summary>
        private class EventThread
        {
            private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
            private readonly Thread _thread;

            public EventThread(string name)
            {
                _thread = new Thread(() => { foreach (Action a in _queue.GetConsumingEnumerable()) a(); })
                    { Name = name, IsBackground = true };
                _thread.Start();
            }

            public void Run(Action action, bool wait)
            {
                if (wait && Thread.CurrentThread == _thread) { action(); return; }
                if (!wait) { _queue.Add(action); return; }
                using (var done = new ManualResetEventSlim())
                {
                    _queue.Add(() => { try { action(); } finally { done.Set(); } });
                    done.Wait();
                }
            }
        }

        public IEventServerConnection Connect(IEventEndPoint end_point, string thread_name)
        {
            var c = new Connection(this, end_point, thread_name ?? "DelegateEventReceiver");
            lock (_connections) _connections.Add(c);
            return c;
        }

        public IEvent CreateDigiEvent()
        {
            return new HostEvent();
        }

        private List<Connection> Receivers(IEvent evt)
        {
            lock (_connections)
                return _connections.Where(c => c.Subscriptions.Any(s => s.Matches(evt))).ToList();
        }

        public void FireEvent(IEvent evt)
        {
            foreach (Connection c in Receivers(evt))
                Deliver(c, evt, false);
        }

        /// <summary>
        /// Delivers to the subscribers in turn and returns the first answer that is not null.
        /// </summary>
        public IEvent SendEvent(IEvent evt)
        {
            foreach (Connection c in Receivers(evt))
            {
                IEvent answer = Deliver(c, evt, true);
                if (answer != null) return answer;
            }
            return null;
        }

        private IEvent Deliver(Connection c, IEvent evt, bool wait)
        {
            IEvent answer = null;
            Action call = () =>
            {
                try
                {
                    if (c.EndPoint.OnAcceptEvent(evt))
                        answer = c.EndPoint.OnEvent(evt);
                }
                catch (Exception e)
                {
                    DebugLog.DoDbgLog("EVENTS", "Event handler failed: " + evt.Type, e.ToString(), EVT_LOG_TYPE.EVT_ERR);
                }
            };
            if (c.ThreadName == MainThread)
            {
                if (wait) _mainContext.Send(_ => call(), null);
                else _mainContext.Post(_ => call(), null);
            }
            else
            {
                EventThread t;
                lock (_threads)
                {
                    if (!_threads.TryGetValue(c.ThreadName, out t))
                        _threads[c.ThreadName] = t = new EventThread("Events:" + c.ThreadName);
                }
                t.Run(call, wait);
            }
            return answer;
        }
    }
}
