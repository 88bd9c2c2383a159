/*
 * Wraps the shared network manager for a single server connection. Send opens the connection
 * lazily and queues messages until onConnected flushes them. Request types registered with a reply
 * type keep a waiting screen up until a matching reply passes MessageFilter. When a public key
 * from an earlier session is held, reconnecting first sends a ReloginRequest carrying the count of
 * received messages, and the rest of the queue waits for onReloginReply. Timeouts go to the
 * caller's handler or to a retry box, and a declined retry or failed relogin clears all state and
 * returns to the login procedure.
 */
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using dorvaVik.Network;
using Beltefen;

namespace Game
{
    public class Network : IManager
    {
        private dorvaVik.Network.Manager _manager = dorvaVik.Network.Manager.Instance;
        private Connection _conn;
        /// <summary>
        /// Type of the request currently awaiting a reply, or null when nothing is awaited.
        /// </summary>
        private System.Type _wait_reply;
        /// <summary>
        /// The request object being awaited. Comparing against it lets a resend of the same object
        /// skip showing the waiting screen again.
        /// </summary>
        private object _current_request;
        /// <summary>
        /// Holds messages until the connection is up. After a relogin request is sent, the rest
        /// stay here until the relogin reply arrives.
        /// </summary>
        private Queue<object> _sendQueue = new Queue<object>();

        private string _ip = Config.serverIp;
        private int _port = System.Convert.ToInt32(Config.serverPort);
        /// <summary>
        /// Counts messages accepted by MessageFilter on the current connection. It is reset in
        /// onConnected and sent as the relogin serial.
        /// </summary>
        private uint _receive_message_count;

        public delegate bool OnTimeoutHandler();
        OnTimeoutHandler _OnTimeout;
        /// <summary>
        /// Set to true whenever this class raises a timeout or disconnect message box.
        /// </summary>
        public bool user_handling;

        /// <summary>
        /// Keys act as the set of request types that wait for a reply; only ContainsKey is used on
        /// this map.
        /// </summary>
        private Dictionary<System.Type, System.Type> _request_reply_pairs = new Dictionary<System.Type,System.Type>();
        /// <summary>
        /// Maps each reply type to the request types it answers, so one reply type can complete
        /// several kinds of request.
        /// </summary>
        private Dictionary<System.Type, HashSet<System.Type>> _reply_request_pairs = new Dictionary<System.Type,HashSet<System.Type>>();

        private string _account = "-";

        /// <summary>
        /// A nonzero value means an earlier session can be resumed, which makes Send queue a
        /// ReloginRequest when it opens a new connection.
        /// </summary>
        private ulong _public_key;

        public bool disconnected
        {
            get { return _conn == null; }
        }

        private bool _time_out_box_show;
        /// <summary>
        /// Hooks this instance into the shared manager's callbacks, so connection events, packet
        /// type lookup, filtering and logging all route here.
        /// </summary>
        public Network()
        {
            Debug.Log("Network ctor");

            _manager.OnConnected = new Manager._OnConnected(onConnected);
            _manager.OnDisconnect = new Manager._OnDisconnect(onDisconnect);
            _manager.OnConnectionError = new Manager._OnConnectionError(onConnectionError);

            _manager.GetPacketType = new Manager._GetPacketType(GetPacketType);
            _manager.GetPacketTypeName = new Manager._GetPacketTypeName(GetPacketTypeName);
            _manager.MessageFilter = new Manager._MessageFilter(MessageFilter);

            _manager.OnNetworkLog = new Manager._OnNetworkLog(log);
        }

        public void Init()
        {
            // Pumps the shared manager once per frame, in the framework's pre-update.
            Game.framework.onPreUpdate += onPreUpdate;
            Register<Beltefen.ReloginReply>(onReloginReply);
        }

        public void RegisterRequestReply(System.Type req, System.Type reply)
        {
            if (!_request_reply_pairs.ContainsKey(req))
                _request_reply_pairs.Add(req, req);
            if (!_reply_request_pairs.ContainsKey(reply))
            {
                HashSet<System.Type> hashset = new HashSet<System.Type>();
                hashset.Add(req);
                _reply_request_pairs.Add(reply, hashset);
            }
            else
            {
                HashSet<System.Type> hashset = _reply_request_pairs[reply];
                if (!hashset.Contains(req))
                    hashset.Add(req);
            }
        }

        public void Shutdown()
        {
            if (_conn != null)
            {
                _conn.Disconnect();
                _conn = null;
            }
            // Clearing the key means the next Send starts a fresh connection without a relogin
            // request.
            _public_key = 0;
        }

		public void SetServerIp(string ip)
		{
			_ip = ip;
		}

		public void SetServerPort(int port)
		{
			_port = port;
		}

        public void Register<T>(Manager.MessageHandler<T> cb)
        {
            dorvaVik.Network.Manager.Instance.RegisterHandler(cb);
        }
        public void UnRegister<T>(Manager.MessageHandler<T> cb)
        {
            dorvaVik.Network.Manager.Instance.UnregisterHandler(cb);
        }

        /// <summary>
        /// Shows the waiting screen without sending anything. The handler set here is the one
        /// OnWaitingTimeout consults.
        /// </summary>
        public void ShowWaiting(int waitTime, OnTimeoutHandler handler)
        {
            _OnTimeout = handler;
            loadingHandler.currentWaitTime = waitTime;
            Game.ShowWaiting(true);
        }

        public void Send(object msg, int waitTime = 20, OnTimeoutHandler handler = null)
        {
            if (msg == null)
                return;
            System.Type t = msg.GetType();
            // Only registered request types set up reply tracking, and a new request replaces any
            // earlier awaited one.
            if (_request_reply_pairs.ContainsKey(t))
            {
                _wait_reply = t;
                // Resending the same object, as the retry and queue flushes do, keeps the existing
                // handler and waiting screen.
                if (_current_request != msg)
                {
                    _current_request = msg;
                    _OnTimeout = handler;
                    loadingHandler.currentWaitTime = waitTime;
                    Game.ShowWaiting(true);
                }
            }

            // With no connection, one is opened and the message is queued; onConnected sends it
            // once the connection is up.
            if (_conn == null)
            {
                _conn = _manager.OpenConnection(_ip, _port, 5000, 5000);
                // The relogin request goes first in the queue. Its serial is the receive count
                // from the previous connection, because onConnected resets the count only after
                // this point.
                if (_public_key != 0)
                {
                    ReloginRequest r = new ReloginRequest();
                    r.account = _account;
                    r.device = SystemInfo.deviceUniqueIdentifier;
                    r.publickey = _public_key;
                    r.serial = _receive_message_count;
                    _sendQueue.Enqueue(r);
                }
                _sendQueue.Enqueue(msg);
                if (this.eventConnecting != null)
                    this.eventConnecting(null);
            }
            else
            {
                _conn.Send(msg);
            }
        }

        void onPreUpdate()
        {
            _manager.Update();
        }

        bool onConnected(Connection conn)
        {
            // Reset here, after Send has already copied the old count into any queued relogin
            // request.
            _receive_message_count = 0;
            Debug.Log("onConnected ");
            if (_conn != null)
            {
                // Queued messages go out through Send, so request tracking applies to them again.
                // The flush stops right after a ReloginRequest and leaves the rest for
                // onReloginReply. Example: with a queue of ReloginRequest then A, only the relogin
                // request is sent now, and A follows a successful reply.
                while (_sendQueue.Count > 0)
                {
                    object msg = _sendQueue.Dequeue();
                    Send(msg, 20);
                    var type = msg.GetType();
                    if (type == typeof(ReloginRequest))
                        break;
                }
            }
            if (this.eventConnected != null)
                this.eventConnected(null);
            return true;
        }

        void onDisconnect(Connection conn)
        {
            Debug.Log("onDisconnect ");
            // Events from a connection other than the current one are ignored.
            if (_conn != null && _conn == conn)
            {
                _conn = null;
                if (this.eventDisconnect != null)
                    this.eventDisconnect(null);
                // Queued messages are dropped and are not resent on the next connection.
                _sendQueue.Clear();
            }
        }

        void onConnectionError(Connection conn, System.Exception e)
        {
            Debug.Log("onConnectionError " + e);
            if (_conn != null && _conn == conn)
            {
                _conn = null;
                if (this.eventConnectError != null)
                    this.eventConnectError(null);
                _sendQueue.Clear();
            }
        }

        void log(LogLevel level, string msg)
        {
            // Debug-level log lines are discarded.
            if (level == LogLevel.LL_ERROR)
                Debug.LogError(msg);
            else if (level == LogLevel.LL_WARNING)
                Debug.LogWarning(msg);
            else if (level != LogLevel.LL_DEBUG)
                Debug.Log(level + " " + msg);
        }

        public delegate void networkEvent(string message);
        public event networkEvent eventConnecting;
        public event networkEvent eventConnected;
        public event networkEvent eventConnectError;
        public event networkEvent eventDisconnect;

        System.Type GetPacketType(string name)
        {
            return System.Type.GetType(name);
        }

        string GetPacketTypeName(System.Type type)
        {
            return type.FullName;
        }

        /// <summary>
        /// Returning true drops the message. Messages from any connection except the current one
        /// are dropped, apart from kick notices and relogin replies, which must still reach their
        /// handlers.
        /// </summary>
        bool MessageFilter(Connection conn, object msg)
        {
            if (conn != _conn && msg.GetType() != typeof(Beltefen.KickNotify) 
                && msg.GetType() != typeof(Beltefen.ReloginReply))
            {
                Debug.LogWarning("msg " + msg.GetType().FullName + " coming from diff connection, will be drop, old conn " + _conn + " new conn " + conn);
                return true;
            }
            if (_wait_reply != null)
            {
                HashSet<System.Type> hashset = null;
                _reply_request_pairs.TryGetValue(msg.GetType(), out hashset);
                // A reply whose type is paired with the awaited request type ends the wait. It
                // also clears the timeout handler and closes the timeout box if that box is
                // showing.
                if (hashset != null && hashset.Contains(_wait_reply))
                {
                    Game.ShowWaiting(false);
                    _wait_reply = null;
                    _current_request = null;
                    _OnTimeout = null;
                    if (_time_out_box_show)
                    {
                        _time_out_box_show = false;
                        Game.MsgBoxHide();
                    }
                }
            }
            // Counted only for messages that are not dropped.
            _receive_message_count++;
            return false;
        }

        void onReloginReply(Connection conn, ReloginReply reply)
        {
            // The old key is used up whether or not the relogin succeeds; on success the new key
            // is installed below.
            _public_key = 0;
            // A nonzero result, or a reply that arrives after the current connection is gone,
            // abandons the session. The queue and request state are cleared, and the box's
            // callback sends the user back to login through OnMsgCallback.
            if (reply.result != 0 || _conn == null)
            {
                if (_conn != null)
                {
                    _conn.Disconnect();
                    _conn = null;
                }
                _sendQueue.Clear();
                _current_request = null;
                _OnTimeout = null;
                _receive_message_count = 0;
                Game.ShowWaiting(false);
                Debug.Log("relogin failed, error code " + reply.result);
                if (Game.guide != null && Game.guide.IsGuiding)
                    Game.guide.Pause(true);
                user_handling = true;
                Game.MsgBox("连接错误", "与服务器断开连接，请重新登陆", Game.MessageType.INFO, OnMsgCallback, "确定");
            }
            else
            {
                // On success the whole remaining queue is sent, including the message that caused
                // the reconnect.
                SetPubKey(reply.publickey);
                while (_sendQueue.Count > 0)
                {
                    object msg = _sendQueue.Dequeue();
                    Send(msg, 20);
                }
            }
        }

        public void SetPubKey(ulong pubkey)
        {
            _public_key = pubkey;
        }

        public void SetAccount(string a)
        {
            _account = a;
        }

        public string GetAccount()
        {
            return _account;
        }

        public void OnWaitingTimeout()
        {
            // A handler returning true counts as handled and ends the wait. A missing handler, or
            // one returning false, raises the retry box. In both cases the handler is used only
            // once.
            if (_OnTimeout == null || !_OnTimeout())
            {
                if (Game.guide != null && Game.guide.IsGuiding)
                    Game.guide.Pause(true);
                user_handling = true;
                Game.MsgBox("错误", "与服务器通信超时，是否重试？", Game.MessageType.ASK, OnTimeoutNotify, "确定");
                _time_out_box_show = true;
            }
            else
            {
                _current_request = null;
                _wait_reply = null;
            }
            _OnTimeout = null;
        }

        void OnTimeoutNotify(MessageBox.ButtonType type)
        {
            _time_out_box_show = false;
            // If the request was already answered or abandoned, the box simply closes.
            if (_current_request == null)
                return;

            // Dropping the connection reference makes the Send below open a new connection, with a
            // relogin request first if a key is held.
            if (_conn != null)
            {
                _conn = null;
            }
            if (type == MessageBox.ButtonType.YES)
            {
                if (Game.guide != null && Game.guide.IsGuiding)
                    Game.guide.Pause(false);
                // Shown here because Send skips the waiting screen for the request object it is
                // already tracking.
                Game.ShowWaiting(true);
                // Cleared so only the relogin request and this request go on the new connection.
                _sendQueue.Clear();
                Send(_current_request, 20);
            }
            else
            {
                OnMsgCallback(type);
            }
        }

        /// <summary>
        /// Resets all request and session state, including the public key so the next connection
        /// starts without a relogin, then switches to the login procedure.
        /// </summary>
        void OnMsgCallback(MessageBox.ButtonType type)
        {
            _sendQueue.Clear();
            _current_request = null;
            _OnTimeout = null;
            _wait_reply = null;
            _public_key = 0;
            Game.procedure.ChangeProcedure("login", "login");
        }

        public void OnDisconnected(string message)
        {
            Debug.LogWarning("connection disconnected " + message);
        }

        public void OnConnectionError(string message)
        {
            Debug.LogWarning("connection connection error " + message);
        }
    }
}
