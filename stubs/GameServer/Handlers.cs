// Stand-in for the game server's logic: answers each request the client sends with the reply or
// notify the client registers for, computed from the request and the account.
using System;
using System.Collections.Generic;
using Beltefen;

namespace GameServer
{
    public partial class Handlers
    {
        /// <summary>Results as the client's error_msg table names them.</summary>
        public const int ERR_VERSION = 1, ERR_AUTH = 3, NAME_TAKEN = 4, CREATE_FAILED = 5;
        /// <summary>The client version the server takes (app 1.0.35 and the data's config version); a login from another is refused.</summary>
        public string clientVersion;
        /// <summary>The session each account is logged in on: a login from another session kicks it.</summary>
        readonly Dictionary<Account, Session> online = new Dictionary<Account, Session>();
        readonly Accounts accounts;
        readonly Dictionary<Type, Action<Session, object>> handlers = new Dictionary<Type, Action<Session, object>>();

        public Handlers(Accounts accounts)
        {
            this.accounts = accounts;
            clientVersion = "1.0.35." + accounts.data.system["system_config_version"];
            On<LoginRequest>(OnLogin);
            On<ReloginRequest>(OnRelogin);
            On<PlayerCreateRequest>(OnPlayerCreate);
            RegisterGladiators();
            RegisterItems();
            RegisterSocial();
            RegisterArena();
            RegisterBattle();
        }

        void On<T>(Action<Session, T> handler)
        {
            handlers[typeof(T)] = (s, m) => handler(s, (T)m);
        }

        public void Handle(Session session, object request)
        {
            Action<Session, object> handler;
            if (handlers.TryGetValue(request.GetType(), out handler))
                handler(session, request);
            else
                Console.WriteLine("game server: no answer for " + request.GetType().Name);
        }

        void OnLogin(Session s, LoginRequest req)
        {
            Account a = accounts.Find(req.account);
            if (req.version != clientVersion)
            {
                s.Send(new LoginReply { result = ERR_VERSION });
                return;
            }
            if (a == null || a.token == null || a.token != req.password)
            {
                s.Send(new LoginReply { result = ERR_AUTH });
                return;
            }
            Session old;
            if (online.TryGetValue(a, out old) && old != s)
            {
                // The old session may be gone already (a lost connection): nothing to tell it then.
                try { old.Send(new KickNotify()); } catch (Exception) { }
            }
            online[a] = s;
            s.account = a;
            a.publickey = BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0);
            s.Send(new LoginReply { result = 0, publickey = a.publickey });
            if (a.player == null)
                s.Send(new PlayerCreateReply { result = -1 });
            else
            {
                s.Send(Now(a.player));
                s.Send(FriendListOf(a.player));
            }
        }

        void OnRelogin(Session s, ReloginRequest req)
        {
            Account a = accounts.Find(req.account);
            if (a == null || a.publickey == 0 || a.publickey != req.publickey)
            {
                s.Send(new ReloginReply { result = ERR_AUTH });
                return;
            }
            online[a] = s;
            s.account = a;
            a.publickey = BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0);
            s.Send(new ReloginReply { result = 0, publickey = a.publickey });
        }

        void OnPlayerCreate(Session s, PlayerCreateRequest req)
        {
            if (s.account == null || s.account.player != null)
                return;
            if (string.IsNullOrEmpty(req.name) || accounts.NameTaken(req.name))
            {
                s.Send(new PlayerCreateReply { result = string.IsNullOrEmpty(req.name) ? CREATE_FAILED : NAME_TAKEN });
                return;
            }
            s.Send(Now(accounts.CreateCharacter(s.account, req.name, (uint)req.gender, (uint)req.head)));
            s.Send(FriendListOf(s.account.player));
        }

        /// <summary>The character with the server's time, on the clock of the boss windows.</summary>
        Player Now(Player p)
        {
            p.system_now = (ulong)(clock() - new DateTime(1400, 1, 1)).TotalSeconds;
            return p;
        }

        /// <summary>Whole seconds until end (rounded up), 0 once it has passed.</summary>
        static uint SecondsUntil(DateTime end)
        {
            return (uint)Math.Max(0, Math.Ceiling((end - DateTime.Now).TotalSeconds));
        }
    }
}
