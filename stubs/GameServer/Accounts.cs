// Stand-in for the game's servers: the small in-memory account store behind them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;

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
        /// <summary>The game's data that the answers read (002_Game/res/config).</summary>
        public readonly GameData data;

        public Accounts(GameData data)
        {
            this.data = data;
        }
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

        /// <summary>A new character for the account: starting money, level 1, the guide from its start.</summary>
        public Beltefen.Player CreateCharacter(Account a, string name, uint gender, uint head)
        {
            a.player = new Beltefen.Player
            {
                guid = NewGuid(), name = name, gender = gender, head = head, title = string.Empty,
                owner_string = string.Empty, coin = 5000, diamonds = 100, bagcount = 40, gladiatus_count = 5,
                slavemax = 5, level = 1, pve_location = 1, pve_level = 1, can_signin = true,
            };
            // A rank for each PvE level, and the eight prizes of the daily sign-in.
            for (int i = 0; i < data.pveLevelCount; i++)
                a.player.pve_ranks.Add(0);
            for (int i = 0; i < 8; i++)
                a.player.signin_rewards.Add(data.signinRewards[i % data.signinRewards.Count]);
            return a.player;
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

namespace GameServer
{
    public class GameData
    {
        public readonly int pveLevelCount;
        public readonly List<uint> signinRewards;

        public GameData(string resDir)
        {
            string config = System.IO.Path.Combine(resDir, "config");
            pveLevelCount = XDocument.Load(System.IO.Path.Combine(config, "pve_map.xml")).Descendants("level").Count();
            signinRewards = XDocument.Load(System.IO.Path.Combine(config, "signin_reward.xml")).Descendants("reward")
                .Select(r => (uint)r.Attribute("id")).ToList();
        }
    }
}
