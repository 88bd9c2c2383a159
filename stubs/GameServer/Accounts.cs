// Stand-in for the game's servers: the small in-memory account store behind them.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace GameServer
{
    public class Account
    {
        public string name;
        public string password;
        public string token;
        public string cache;
        public ulong publickey;
        /// <summary>The character; null until one is created.</summary>
        public Beltefen.Player player;
    }

    public class Accounts
    {
        readonly Dictionary<string, Account> byName = new Dictionary<string, Account>();
        ulong nextGuid = 1000;

        /// <summary>0 made, 1 the name exists, 2 failed (no name or password).</summary>
        public int Register(string name, string password)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
                return 2;
            lock (byName)
            {
                if (byName.ContainsKey(name))
                    return 1;
                byName[name] = new Account { name = name, password = password };
                return 0;
            }
        }

        public Account Find(string name)
        {
            lock (byName)
            {
                Account a;
                return name != null && byName.TryGetValue(name, out a) ? a : null;
            }
        }

        public bool NameTaken(string characterName)
        {
            lock (byName)
                foreach (Account a in byName.Values)
                    if (a.player != null && a.player.name == characterName)
                        return true;
            return false;
        }

        public ulong NewGuid()
        {
            lock (byName)
                return ++nextGuid;
        }

        public static string NewSecret()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
        }
    }
}
