/*
 * Hands work from socket threads to the game through one queue that Update() drains on the
 * caller's thread. Connection events enter the queue through the wrapper delegates that the
 * OnConnected, OnDisconnect and OnConnectionError getters build, and messages enter through
 * AddMessage. Update() runs the queued actions one at a time, in arrival order. RegisterHandler
 * keeps one multicast delegate per exact message type and a typed invoker for it, so AddMessage
 * can call the handler without reflection. The lock guards only the queue; the handler tables are
 * read inside queued actions, during Update().
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace dorvaVik.Network
{
    /// <summary>
    /// The shared network manager: opens connections, takes the messages and connection events
    /// that arrive on socket threads, and hands them to the registered handlers in Update(), on
    /// the thread that calls it (the game's main thread).
    /// </summary>
    public class Manager
    {
        public delegate bool _OnConnected(Connection conn);
        public delegate void _OnDisconnect(Connection conn);
        public delegate void _OnConnectionError(Connection conn, Exception e);
        public delegate Type _GetPacketType(string name);
        public delegate string _GetPacketTypeName(Type type);
        public delegate bool _MessageFilter(Connection conn, object msg);
        public delegate void _OnNetworkLog(LogLevel level, string msg);
        public delegate void MessageHandler<T>(Connection conn, T msg);

        /// <summary>
        /// Created once when the type is initialised, so every caller shares one queue and one set
        /// of handler tables.
        /// </summary>
        static readonly Manager _instance = new Manager();
        public static Manager Instance { get { return _instance; } }

        _OnConnected _onConnected;
        _OnDisconnect _onDisconnect;
        _OnConnectionError _onConnectionError;

        public _GetPacketType GetPacketType;
        public _GetPacketTypeName GetPacketTypeName;
        public _MessageFilter MessageFilter;
        public _OnNetworkLog OnNetworkLog;

        /// <summary>
        /// Any thread adds to it under a lock on itself; only Update() takes items out.
        /// </summary>
        readonly Queue<Action> _pending = new Queue<Action>();
        /// <summary>
        /// Holds one entry per exact message type. An entry can become null once every handler for
        /// that type has been removed.
        /// </summary>
        readonly Dictionary<Type, Delegate> _handlers = new Dictionary<Type, Delegate>();
        /// <summary>
        /// Filled next to _handlers for the same type. It casts a Delegate and an object back to
        /// MessageHandler&lt;T&gt; and T.
        /// </summary>
        readonly Dictionary<Type, Action<Delegate, Connection, object>> _invokers = new Dictionary<Type, Action<Delegate, Connection, object>>();

        // The connection events come from socket threads: the delegates that Connection calls
        // queue them, so the game's handlers run in Update(), in order with the messages.
        public _OnConnected OnConnected
        {
            // Each read builds a new wrapper that queues the call and returns true at once, so the
            // stored handler's own bool result is dropped. With no handler stored, the getter
            // returns null.
            get { return _onConnected == null ? null : new _OnConnected(c => { Post(() => _onConnected(c)); return true; }); }
            set { _onConnected = value; }
        }
        public _OnDisconnect OnDisconnect
        {
            get { return _onDisconnect == null ? null : new _OnDisconnect(c => Post(() => _onDisconnect(c))); }
            set { _onDisconnect = value; }
        }
        public _OnConnectionError OnConnectionError
        {
            get { return _onConnectionError == null ? null : new _OnConnectionError((c, e) => Post(() => _onConnectionError(c, e))); }
            set { _onConnectionError = value; }
        }

        /// <summary>
        /// Only enqueues; nothing runs until the next Update().
        /// </summary>
        void Post(Action action)
        {
            lock (_pending)
                _pending.Enqueue(action);
        }

        public IPAddress GetIpAddressV4(string address)
        {
            IPAddress ip;
            if (IPAddress.TryParse(address, out ip))
                return ip.AddressFamily == AddressFamily.InterNetwork ? ip : null;
            try
            {
                // DNS results are taken in the order returned and the first IPv4 address wins. A
                // name with only IPv6 addresses falls through to null.
                foreach (IPAddress a in Dns.GetHostAddresses(address))
                    if (a.AddressFamily == AddressFamily.InterNetwork)
                        return a;
            }
            catch (Exception exc)
            {
                // A failed lookup is logged and reported as null instead of thrown.
                Log(LogLevel.LL_WARNING, "resolve " + address + " failed: " + exc.Message);
            }
            return null;
        }

        /// <summary>
        /// Does nothing while OnNetworkLog is unset.
        /// </summary>
        public void Log(LogLevel level, string msg)
        {
            if (OnNetworkLog != null)
                OnNetworkLog(level, msg);
        }

        public Connection OpenConnection(string ip, int port, int receiveTimeout, int sendTimeout)
        {
            Connection conn = new Connection();
            conn.Connect(ip, port, receiveTimeout, sendTimeout);
            return conn;
        }

        public void AddMessage(Connection conn, object message)
        {
            Post(() =>
            {
                // The filter runs when Update() drains the queue, not when the message arrives.
                // Returning true drops the message before any handler sees it.
                if (MessageFilter != null && MessageFilter(conn, message))
                    return;
                Delegate handler;
                // The lookup uses the exact runtime type, so a handler registered for a base type
                // never gets derived messages.
                if (_handlers.TryGetValue(message.GetType(), out handler) && handler != null)
                    _invokers[message.GetType()](handler, conn, message);
                else
                    Log(LogLevel.LL_WARNING, "no handler for message " + message.GetType().FullName);
            });
        }

        /// <summary>A handler already registered for the type is not added again.</summary>
        public void RegisterHandler<T>(MessageHandler<T> handler)
        {
            Delegate old;
            _handlers.TryGetValue(typeof(T), out old);
            // Delegate equality compares target and method. Passing the same method of the same
            // object again is skipped, but a new lambda is not.
            if (old != null && Array.IndexOf(old.GetInvocationList(), handler) >= 0)
                return;
            // Combining with a null old value gives back the handler itself. A second handler is
            // appended and runs after the first.
            _handlers[typeof(T)] = Delegate.Combine(old, handler);
            _invokers[typeof(T)] = (d, c, m) => ((MessageHandler<T>)d)(c, (T)m);
        }

        public void UnregisterHandler<T>(MessageHandler<T> handler)
        {
            Delegate old;
            // Delegate.Remove takes out the last matching entry. Removing the only one leaves null
            // in the table, which AddMessage then logs as having no handler.
            if (_handlers.TryGetValue(typeof(T), out old))
                _handlers[typeof(T)] = Delegate.Remove(old, handler);
        }

        public void Update()
        {
            while (true)
            {
                Action action;
                // The lock is held only to take one action, and the action runs outside it, so a
                // handler may post more work. That work runs in this same call, because the loop
                // stops only when the queue is empty.
                lock (_pending)
                {
                    if (_pending.Count == 0)
                        return;
                    action = _pending.Dequeue();
                }
                action();
            }
        }
    }
}
