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

        public Account FindByGuid(ulong characterGuid)
        {
            lock (byName)
                return byName.Values.FirstOrDefault(a => a.player != null && a.player.guid == characterGuid);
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
            // No decoration on each of the five places of the home.
            for (int i = 0; i < 5; i++)
                a.player.decorate.Add(0);
            // A count for each mission stat (Stat's 19 values), the first mission of each group,
            // and the three options that wait to enter the sign-in draw.
            for (int i = 0; i < 19; i++)
                a.player.stat_data.Add(0);
            foreach (XElement m in XDocument.Load(System.IO.Path.Combine(data.configDir, "mission.xml")).Descendants("mission")
                .GroupBy(m => (uint)m.Attribute("group")).Select(g => g.First()))
                a.player.missions.Add(new Beltefen.Mission { mission_id = (uint)m.Attribute("id"), group_id = (uint)m.Attribute("group") });
            for (int i = 0; i < 3; i++)
                a.player.signin_options.Add(data.signinRewards[(8 + i) % data.signinRewards.Count]);
            return a.player;
        }

        /// <summary>The accounts that have a character.</summary>
        public List<Account> Characters()
        {
            lock (byName)
                return byName.Values.Where(a => a.player != null).ToList();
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
        /// <summary>system.xml's settings by name; gladiator_train.xml's trains in TrainType order.</summary>
        public readonly Dictionary<string, string> system;
        public readonly List<XElement> trains;
        /// <summary>skill.xml's skills.</summary>
        public readonly List<XElement> skills;
        /// <summary>The fights' configs: pve_map.xml, pve_gladiator.xml and boss.xml.</summary>
        public readonly XDocument pveMap, pveGladiator, boss;
        /// <summary>The folder of the config files (002_Game/res/config).</summary>
        public readonly string configDir;

        public GameData(string resDir)
        {
            string config = System.IO.Path.Combine(resDir, "config");
            configDir = config;
            pveLevelCount = XDocument.Load(System.IO.Path.Combine(config, "pve_map.xml")).Descendants("level").Count();
            signinRewards = XDocument.Load(System.IO.Path.Combine(config, "signin_reward.xml")).Descendants("reward")
                .Select(r => (uint)r.Attribute("id")).ToList();
            system = XDocument.Load(System.IO.Path.Combine(config, "system.xml")).Descendants("config")
                .ToDictionary(c => (string)c.Attribute("name"), c => (string)c.Attribute("value"));
            trains = XDocument.Load(System.IO.Path.Combine(config, "gladiator_train.xml")).Descendants("train").ToList();
            skills = XDocument.Load(System.IO.Path.Combine(config, "skill.xml")).Descendants("skill").ToList();
            pveMap = XDocument.Load(System.IO.Path.Combine(config, "pve_map.xml"));
            pveGladiator = XDocument.Load(System.IO.Path.Combine(config, "pve_gladiator.xml"));
            boss = XDocument.Load(System.IO.Path.Combine(config, "boss.xml"));
        }
    }
}
