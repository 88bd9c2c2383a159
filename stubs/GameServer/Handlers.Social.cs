// Stand-in for the game server's logic: the answers of the social jobs (friends, mail, missions,
// daily sign-in, notices and activities) and the server's own events behind their notifies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Beltefen;

namespace GameServer
{
    public partial class Handlers
    {
        /// <summary>Sends a notify to an account's open connections (set by the socket server).</summary>
        public Action<Account, object> notify = (a, m) => { };

        /// <summary>The most friends (and requests) one player keeps; the most friend slaves one owns.</summary>
        public const int FriendLimit = 20, FriendSlaveLimit = 2;
        /// <summary>The mission stats by their config name, in the client's Stat order.</summary>
        static readonly string[] StatNames = {
            "pve_newest_level_id", "total_gladiator_kill", "day_total_gladiator_kill", "total_gladiator_body_destroy",
            "day_total_gladiator_body_destroy", "total_gladiator_head_destroy", "day_total_gladiator_head_destroy",
            "total_gladiator_arm_destroy", "day_total_gladiator_arm_destroy", "total_gladiator_leg_destroy",
            "day_total_gladiator_leg_destroy", "total_pvp_count", "day_total_pvp_count", "total_pvp_win_count",
            "day_total_pvp_win_count", "total_pve_count", "day_total_pve_count", "total_pve_win_count",
            "day_total_pve_win_count" };
        const ulong FriendGladiatorMask = 0xf000000000000000;

        /// <summary>Each player's relations by the other's guid: FS_INFO a friend, FS_REQUEST asked, FS_REQUESTED asked by.</summary>
        readonly Dictionary<ulong, Dictionary<ulong, FriendState>> friendLinks = new Dictionary<ulong, Dictionary<ulong, FriendState>>();
        /// <summary>When each player's buy protection ends; the fighter an owner holds of each slave.</summary>
        readonly Dictionary<ulong, DateTime> friendLocks = new Dictionary<ulong, DateTime>();
        readonly Dictionary<ulong, Gladiatus> slaveFighters = new Dictionary<ulong, Gladiatus>();
        readonly List<FriendTrade> trades = new List<FriendTrade>();
        /// <summary>What each activity gives, by activity id.</summary>
        readonly Dictionary<ulong, Reward> activityRewards = new Dictionary<ulong, Reward>();
        readonly Random socialRand = new Random();
        XElement[] missionRows, signinRows, friendGladiatorRows;

        class FriendTrade
        {
            public string who, buyer, from;
            public uint cost;
            public DateTime time;
        }

        void RegisterSocial()
        {
            string dir = accounts.data.configDir;
            missionRows = XDocument.Load(Path.Combine(dir, "mission.xml")).Descendants("mission").ToArray();
            signinRows = XDocument.Load(Path.Combine(dir, "signin_reward.xml")).Descendants("reward").ToArray();
            friendGladiatorRows = XDocument.Load(Path.Combine(dir, "friend_gladiator.xml")).Descendants("gladiator").ToArray();
            On<FriendSearch>(OnFriendSearch);
            On<FriendRefresh>(OnFriendRefresh);
            On<FriendDetailRequest>(OnFriendDetail);
            On<FriendJoinRequest>(OnFriendJoin);
            On<FriendConfirmRequest>(OnFriendConfirm);
            On<FriendDeleteRequest>(OnFriendDelete);
            On<FriendBuyRequest>(OnFriendBuy);
            On<FriendFreeRequest>(OnFriendFree);
            On<MailItemRequest>(OnMailItem);
            On<ReceiveRewardRequest>(OnReceiveReward);
            On<SigninRequest>(OnSignin);
            On<SigninOptionRequest>(OnSigninOption);
            On<SigninChangeNotice>((s, r) => { s.account.player.signin_change_pos = 0; s.account.player.signin_old_reward = 0; });
            On<ActivityRewardRequest>(OnActivityReward);
        }

        #region friends
        Dictionary<ulong, FriendState> LinksOf(ulong guid)
        {
            Dictionary<ulong, FriendState> links;
            if (!friendLinks.TryGetValue(guid, out links))
                friendLinks[guid] = links = new Dictionary<ulong, FriendState>();
            return links;
        }

        /// <summary>Makes the two players friends at once (as an accepted request leaves them).</summary>
        public void MakeFriends(Account a, Account b)
        {
            LinksOf(a.player.guid)[b.player.guid] = FriendState.FS_INFO;
            LinksOf(b.player.guid)[a.player.guid] = FriendState.FS_INFO;
        }

        /// <summary>One player asks another (who hears of it if online) to be friends.</summary>
        public void AskFriend(Account from, Account to)
        {
            LinksOf(from.player.guid)[to.player.guid] = FriendState.FS_REQUEST;
            LinksOf(to.player.guid)[from.player.guid] = FriendState.FS_REQUESTED;
            notify(to, FriendOf(from.player, FriendState.FS_REQUESTED));
        }

        /// <summary>The player's relation to another, or null for none.</summary>
        public FriendState? LinkOf(Account a, Account other)
        {
            FriendState state;
            return LinksOf(a.player.guid).TryGetValue(other.player.guid, out state) ? state : (FriendState?)null;
        }

        /// <summary>The whole friend list of the player, as sent after log in.</summary>
        public FriendList FriendListOf(Player p)
        {
            FriendList list = new FriendList();
            foreach (KeyValuePair<ulong, FriendState> link in LinksOf(p.guid))
            {
                Account other = accounts.FindByGuid(link.Key);
                if (other != null)
                    list.friends.Add(FriendOf(other.player, link.Value));
            }
            return list;
        }

        uint LockLeft(Player p)
        {
            DateTime end;
            if (!friendLocks.TryGetValue(p.guid, out end))
                return (uint)p.lock_time;
            return SecondsUntil(end);
        }

        Friend FriendOf(Player p, FriendState state)
        {
            return new Friend
            {
                guid = p.guid, name = p.name, owner = p.owner, ownername = p.owner_string, gender = p.gender, face = p.head,
                level = (int)p.level, money = p.money, gs = p.gs, lock_time = LockLeft(p), rest_time = (uint)p.rest_time,
                rest_total_time = p.rest_total_time, state = state,
            };
        }

        void OnFriendSearch(Session s, FriendSearch req)
        {
            FriendResult result = new FriendResult();
            foreach (Account a in accounts.Characters().Where(a => a.player.name == req.name))
                result.friends.Add(FriendOf(a.player, FriendState.FS_INFO));
            s.Send(result);
        }

        /// <summary>Suggests up to four players who are neither the player nor related to them.</summary>
        void OnFriendRefresh(Session s, FriendRefresh req)
        {
            Player p = s.account.player;
            FriendResult result = new FriendResult();
            foreach (Account a in accounts.Characters().Where(a => a != s.account && !LinksOf(p.guid).ContainsKey(a.player.guid)).Take(4))
                result.friends.Add(FriendOf(a.player, FriendState.FS_INFO));
            s.Send(result);
        }

        void OnFriendDetail(Session s, FriendDetailRequest req)
        {
            FriendDetailReply reply = new FriendDetailReply();
            Account a = accounts.FindByGuid(req.guid);
            if (a != null)
            {
                Player p = a.player;
                reply.f = FriendOf(p, FriendState.FS_INFO);
                reply.slave.AddRange(accounts.Characters().Where(x => x.player.owner == p.guid).Select(x => x.player.name));
                foreach (FriendTrade t in trades.Where(t => t.who == p.name || t.buyer == p.name || t.from == p.name).Reverse().Take(5))
                    reply.history.Add(new FriendDetailReply.FriendBuyHisotry
                    {
                        who = t.who, buyer = t.buyer, from = t.from, cost = t.cost, duration = (uint)(DateTime.Now - t.time).TotalMinutes,
                    });
            }
            s.Send(reply);
        }

        void OnFriendJoin(Session s, FriendJoinRequest req)
        {
            Player p = s.account.player;
            Account target = accounts.FindByGuid(req.guid);
            FriendJoinReply reply = new FriendJoinReply { guid = req.guid };
            Dictionary<ulong, FriendState> mine = LinksOf(p.guid);
            FriendState state;
            if (target == null || target == s.account || (mine.TryGetValue(req.guid, out state) && state != FriendState.FS_REQUESTED))
                reply.result = (int)Result.E_FRIEND_OP_FAILED;
            else if (mine.ContainsKey(req.guid))
                reply.result = (int)Result.E_FRIEND_JOIN_NOT_REQUEST;
            else if (mine.Count >= FriendLimit)
                reply.result = (int)Result.E_FRIEND_LIST_FULL;
            else if (LinksOf(req.guid).Count >= FriendLimit)
                reply.result = (int)Result.E_FRIEND_LIST_TARGET_FULL;
            else
            {
                AskFriend(s.account, target);
            }
            s.Send(reply);
        }

        void OnFriendConfirm(Session s, FriendConfirmRequest req)
        {
            Player p = s.account.player;
            Account asker = accounts.FindByGuid(req.guid);
            FriendConfirmReply reply = new FriendConfirmReply { guid = req.guid, confirm = req.confirm };
            FriendState state;
            if (asker == null || !LinksOf(p.guid).TryGetValue(req.guid, out state) || state != FriendState.FS_REQUESTED)
                reply.result = (int)Result.E_FRIEND_OP_FAILED;
            else if (req.confirm && LinksOf(p.guid).Count(l => l.Value == FriendState.FS_INFO) >= FriendLimit)
                reply.result = (int)Result.E_FRIEND_LIST_FULL;
            else if (req.confirm && LinksOf(req.guid).Count(l => l.Value == FriendState.FS_INFO) >= FriendLimit)
                reply.result = (int)Result.E_FRIEND_LIST_TARGET_FULL;
            else if (req.confirm)
            {
                MakeFriends(s.account, asker);
                notify(asker, FriendOf(p, FriendState.FS_CONSTRUCT));
            }
            else
            {
                LinksOf(p.guid).Remove(req.guid);
                LinksOf(req.guid).Remove(p.guid);
                notify(asker, FriendOf(p, FriendState.FS_DELETE));
            }
            s.Send(reply);
        }

        void OnFriendDelete(Session s, FriendDeleteRequest req)
        {
            Player p = s.account.player;
            FriendDeleteReply reply = new FriendDeleteReply { guid = req.guid };
            if (!LinksOf(p.guid).Remove(req.guid))
                reply.result = (int)Result.E_FRIEND_OP_FAILED;
            else
            {
                LinksOf(req.guid).Remove(p.guid);
                Account other = accounts.FindByGuid(req.guid);
                if (other != null)
                    notify(other, FriendOf(p, FriendState.FS_DELETE));
            }
            s.Send(reply);
        }

        XElement FriendGladiatorRow(uint gs)
        {
            return friendGladiatorRows[Math.Min(Math.Max((int)gs, 1), friendGladiatorRows.Length) - 1];
        }

        /// <summary>A share's rate; in float, as the client reckons the price it shows.</summary>
        float FriendRate(string name)
        {
            return float.Parse(accounts.data.system[name], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Buys a friend as a slave at their worth plus the friend's, the last owner's and the tax's
        /// shares (each floored, as the client reckons them); with the player's own guid, buys the
        /// player free at their worth. The price becomes the new worth, and protection starts.
        /// </summary>
        public FriendBuyReply BuyFriend(Account buyer, ulong guid)
        {
            Player p = buyer.player;
            FriendBuyReply reply = new FriendBuyReply { guid = guid };
            Account target = accounts.FindByGuid(guid);
            FriendState state;
            bool self = target == buyer;
            Player t = target == null ? null : target.player;
            uint price = 0;
            if (target == null)
                reply.result = (int)Result.E_FRIEND_NOT_FRIEND;
            else if (self ? p.owner == 0 : !LinksOf(p.guid).TryGetValue(guid, out state) || state != FriendState.FS_INFO)
                reply.result = self ? (int)Result.E_FRIEND_NOT_SLAVE : (int)Result.E_FRIEND_NOT_FRIEND;
            else if (LockLeft(t) > 0)
                reply.result = (int)Result.E_FRIEND_ALREADY_BUY;
            else if (!self && accounts.Characters().Count(a => a.player.owner == p.guid) >= FriendSlaveLimit)
                reply.result = (int)Result.E_FRIEND_SLAVE_FULL;
            else if (!self && p.gladiatus.Count(g => g.type == Gladiatus.Type.WARRIOR) >= p.level * 2)
                reply.result = (int)Result.E_GLADIATUS_FULL;
            else
            {
                uint profit = self ? 0 : (uint)Math.Floor(t.money * FriendRate("friend_profit_rate"));
                uint lastOwner = self || t.owner == 0 ? 0 : (uint)Math.Floor(t.money * FriendRate("friend_last_owner_profit_rate"));
                uint tax = self ? 0 : (uint)Math.Floor(t.money * FriendRate("friend_treat_tax_rate"));
                price = t.money + profit + lastOwner + tax;
                if (p.coin < price)
                    reply.result = (int)Result.E_COIN_NOT_ENOUGH;
                else
                {
                    p.coin -= price;
                    t.coin += profit;
                    Account lastOwnerAccount = t.owner == 0 ? null : accounts.FindByGuid(t.owner);
                    if (lastOwnerAccount != null)
                    {
                        lastOwnerAccount.player.coin += lastOwner;
                        TakeSlaveFighter(lastOwnerAccount, t.guid);
                    }
                    trades.Add(new FriendTrade { who = t.name, buyer = p.name, from = lastOwnerAccount == null ? string.Empty : lastOwnerAccount.player.name, cost = price, time = DateTime.Now });
                    uint lockTime = (uint)FriendGladiatorRow(t.gs).Attribute("lock_time");
                    friendLocks[t.guid] = DateTime.Now.AddSeconds(lockTime);
                    t.money = price;
                    t.owner = self ? 0 : p.guid;
                    t.owner_string = self ? string.Empty : p.name;
                    reply.coin = price;
                    reply.lock_time = lockTime;
                    if (!self)
                    {
                        Gladiatus g = new Gladiatus
                        {
                            guid = accounts.NewGuid() | FriendGladiatorMask, name = t.name, gender = t.gender, type = Gladiatus.Type.WARRIOR,
                            state = Gladiatus.State.REST, quality = Quality.QUALITY_ARTIFACT, liveability = 100,
                        };
                        g.head.AddRange(new uint[] { 1, 1, 0 });
                        for (int i = 0; i < (int)Gladiatus.PartType.COUNT; i++)
                            g.parts.Add(new Gladiatus.PartProperty { hp = 100 });
                        p.gladiatus.Add(g);
                        slaveFighters[t.guid] = g;
                        reply.glad = g;
                    }
                }
            }
            return reply;
        }

        void OnFriendBuy(Session s, FriendBuyRequest req)
        {
            FriendBuyReply reply = BuyFriend(s.account, req.guid);
            s.Send(reply);
            // The player's own record changes with a redemption; a bought player hears of it.
            Account target = accounts.FindByGuid(req.guid);
            if (reply.result == 0)
                notify(target, FriendOf(target.player, FriendState.FS_UPDATE));
        }

        /// <summary>The owner loses the slave's fighter; returns its guid (0 for none).</summary>
        ulong TakeSlaveFighter(Account owner, ulong slave)
        {
            Gladiatus g;
            if (!slaveFighters.TryGetValue(slave, out g))
                return 0;
            slaveFighters.Remove(slave);
            owner.player.gladiatus.Remove(g);
            notify(owner, new FriendGladRemove { guid = g.guid });
            return g.guid;
        }

        void OnFriendFree(Session s, FriendFreeRequest req)
        {
            Player p = s.account.player;
            FriendFreeReply reply = new FriendFreeReply { guid = req.guid };
            Account slave = accounts.FindByGuid(req.guid);
            if (slave == null || slave.player.owner != p.guid)
                reply.result = (int)Result.E_FRIEND_NOT_SLAVE;
            else
            {
                Gladiatus g;
                if (slaveFighters.TryGetValue(req.guid, out g))
                {
                    reply.glad_guid = g.guid;
                    slaveFighters.Remove(req.guid);
                    p.gladiatus.Remove(g);
                }
                slave.player.owner = 0;
                slave.player.owner_string = string.Empty;
                trades.Add(new FriendTrade { who = slave.player.name, buyer = p.name, from = p.name, cost = 0, time = DateTime.Now });
                notify(slave, FriendOf(slave.player, FriendState.FS_UPDATE));
            }
            s.Send(reply);
        }
        #endregion

        #region mail
        /// <summary>A mail arrives for the account: kept with the character, and sent if it is online.</summary>
        public Mail SendMail(Account a, string title, string content, params Item[] items)
        {
            Mail m = new Mail { guid = accounts.NewGuid(), title = title, content = content, left = 7 * 24 * 60 * 60 };
            for (int i = 0; i < items.Length; i++)
                m.item.Add(new Item { cfgindex = items[i].cfgindex, count = items[i].count, bagpos = i });
            a.player.mail.Add(m);
            notify(a, m);
            return m;
        }

        static int BagRoom(Player p)
        {
            return Enumerable.Range(0, (int)p.bagcount).Count(pos => p.items.All(i => i.bagpos != pos));
        }

        /// <summary>
        /// What one attachment adds: 666 coins, 777 miners and 888 diamonds by their count, else the
        /// item; an item is left out (false) when the bag has no room for it.
        /// </summary>
        static bool AddAttachment(Reward r, Player p, uint cfgindex, uint count)
        {
            switch (cfgindex)
            {
                case 666: r.coin += count; return true;
                case 777: r.slave += count; return true;
                case 888: r.diamonds += count; return true;
            }
            if (BagRoom(p) <= r.items.Count)
                return false;
            r.items.Add(new Item { cfgindex = cfgindex, count = count });
            return true;
        }

        /// <summary>Takes one attachment (pos its bagpos) or all of them (-1); a mail left empty is deleted.</summary>
        void OnMailItem(Session s, MailItemRequest req)
        {
            Player p = s.account.player;
            MailItemReply reply = new MailItemReply { guid = req.guid, pos = req.pos, reward = new Reward() };
            Mail m = p.mail.FirstOrDefault(x => x.guid == req.guid);
            List<Item> wanted = m == null ? new List<Item>() : m.item.Where(i => i.count > 0 && (req.pos < 0 || i.bagpos == req.pos)).ToList();
            if (wanted.Count == 0)
            {
                reply.result = (int)Result.E_INVALID_PARAM;
                s.Send(reply);
                return;
            }
            foreach (Item i in wanted)
            {
                if (AddAttachment(reply.reward, p, i.cfgindex, i.count))
                    i.count = 0;
                else
                    reply.result = (int)Result.E_BAG_FULL;
            }
            Give(s.account, reply.reward);
            if (reply.result == 0 && m.item.All(i => i.count == 0))
            {
                p.mail.Remove(m);
                reply.del = true;
            }
            s.Send(reply);
        }
        #endregion

        #region missions
        /// <summary>
        /// A mission stat reaches value (a fight's count ...): the client hears the stat, and of each
        /// mission that it finishes.
        /// </summary>
        public void MissionStat(Account a, string stat, uint value)
        {
            Player p = a.player;
            int index = Array.IndexOf(StatNames, stat);
            p.stat_data[index] = value;
            StatUpdate su = new StatUpdate();
            su.data.Add((uint)index);
            su.data.Add(value);
            notify(a, su);
            MissionUpdate mu = new MissionUpdate();
            foreach (Mission m in p.missions.Where(m => !m.finished))
            {
                m.finished = MissionDone(p, m.mission_id);
                if (m.finished)
                    mu.mission.Add(m);
            }
            if (mu.mission.Count > 0)
                notify(a, mu);
        }

        /// <summary>A new mission group opens for the player, finished already when its stat is reached.</summary>
        public void OpenMission(Account a, uint missionId)
        {
            Mission m = new Mission { mission_id = missionId, group_id = (uint)MissionRow(missionId).Attribute("group") };
            m.finished = MissionDone(a.player, missionId);
            a.player.missions.Add(m);
            MissionUpdate mu = new MissionUpdate();
            mu.mission.Add(m);
            notify(a, mu);
        }

        XElement MissionRow(uint id)
        {
            return missionRows.FirstOrDefault(r => (uint)r.Attribute("id") == id);
        }

        bool MissionDone(Player p, uint id)
        {
            XElement check = MissionRow(id).Element("check");
            return p.stat_data[Array.IndexOf(StatNames, (string)check.Attribute("name"))] >= (uint)check.Attribute("value");
        }

        /// <summary>Gives a finished mission's reward; the group goes on with its next mission, or is done.</summary>
        void OnReceiveReward(Session s, ReceiveRewardRequest req)
        {
            Player p = s.account.player;
            ReceiveRewardReply reply = new ReceiveRewardReply();
            Mission m = p.missions.FirstOrDefault(x => x.group_id == (uint)req.group_id);
            if (m == null || !m.finished || m.received)
            {
                reply.result = (int)Result.E_INVALID_PARAM;
                s.Send(reply);
                return;
            }
            XElement row = MissionRow(m.mission_id), r = row.Element("reward");
            reply.reward = new Reward { coin = (uint)r.Attribute("coin"), diamonds = (uint)r.Attribute("diamonds"), exp = (uint)r.Attribute("exp") };
            foreach (XElement item in r.Descendants("item"))
                if (!AddAttachment(reply.reward, p, (uint)item.Attribute("id"), (uint)item.Attribute("count")))
                    reply.result = (int)Result.E_BAG_FULL;
            Give(s.account, reply.reward);
            XElement next = missionRows.SkipWhile(x => x != row).Skip(1).FirstOrDefault(x => (uint)x.Attribute("group") == m.group_id);
            if (next == null)
            {
                p.missions.Remove(m);
                reply.mission = new Mission { mission_id = m.mission_id, group_id = m.group_id, finished = true, received = true };
            }
            else
            {
                m.mission_id = (uint)next.Attribute("id");
                m.finished = MissionDone(p, m.mission_id);
                reply.mission = new Mission { mission_id = m.mission_id, group_id = m.group_id, finished = m.finished };
            }
            s.Send(reply);
        }
        #endregion

        #region daily sign-in
        uint RandomSigninReward(uint other)
        {
            uint id;
            do
                id = (uint)signinRows[socialRand.Next(signinRows.Length)].Attribute("id");
            while (id == other && signinRows.Length > 1);
            return id;
        }

        /// <summary>
        /// Spins the day's draw: one of the eight prizes is won, the first option takes its place,
        /// the other options move up and a new one joins last.
        /// </summary>
        void OnSignin(Session s, SigninRequest req)
        {
            Player p = s.account.player;
            SigninReply reply = new SigninReply();
            if (!p.can_signin)
            {
                reply.result = (int)Result.E_SIGNIN_COMPLETED;
                s.Send(reply);
                return;
            }
            p.can_signin = false;
            reply.reward_pos = (uint)socialRand.Next(p.signin_rewards.Count);
            XElement row = signinRows.First(r => (uint)r.Attribute("id") == p.signin_rewards[(int)reply.reward_pos]);
            reply.reward = new Reward();
            if (!AddAttachment(reply.reward, p, (uint)row.Attribute("item"), (uint)row.Attribute("count")))
                reply.result = (int)Result.E_BAG_FULL;
            Give(s.account, reply.reward);
            while (p.signin_options.Count < 3)
                p.signin_options.Add(0);
            p.signin_rewards[(int)reply.reward_pos] = p.signin_options[0];
            p.signin_options.RemoveAt(0);
            p.signin_options.Add(reply.options = RandomSigninReward(0));
            s.Send(reply);
        }

        /// <summary>Swaps an option for a new one, at the price system.xml sets.</summary>
        void OnSigninOption(Session s, SigninOptionRequest req)
        {
            Player p = s.account.player;
            SigninOptionReply reply = new SigninOptionReply { pos = req.pos };
            uint cost = uint.Parse(accounts.data.system["signin_opt_cost"]), type = uint.Parse(accounts.data.system["signin_opt_cost_type"]);
            if (req.pos < 0 || req.pos >= p.signin_options.Count || p.signin_options[req.pos] == 0)
                reply.result = (int)Result.E_INVALID_PARAM;
            else if (type == 0 ? p.coin < cost : p.diamonds < cost)
                reply.result = type == 0 ? (int)Result.E_COIN_NOT_ENOUGH : (int)Result.E_DIAMONDS_NOT_ENOUGH;
            else
            {
                if (type == 0)
                    p.coin -= reply.coin = cost;
                else
                    p.diamonds -= reply.diamonds = cost;
                p.signin_options[req.pos] = reply.option_reward = RandomSigninReward(p.signin_options[req.pos]);
            }
            s.Send(reply);
        }

        /// <summary>A new day: the draw opens again, and one prize gives way to another.</summary>
        public SigninUpdate SigninNewDay(Account a)
        {
            Player p = a.player;
            p.can_signin = true;
            p.signin_change_pos = (uint)socialRand.Next(p.signin_rewards.Count);
            p.signin_old_reward = p.signin_rewards[(int)p.signin_change_pos];
            p.signin_rewards[(int)p.signin_change_pos] = RandomSigninReward(p.signin_old_reward);
            SigninUpdate update = new SigninUpdate
            {
                reward_change_pos = p.signin_change_pos, reward_old_item = p.signin_old_reward,
                reward_new_item = p.signin_rewards[(int)p.signin_change_pos],
            };
            notify(a, update);
            return update;
        }
        #endregion

        #region notices and activities
        /// <summary>A notice goes up on the board, with its activity (target, reward) when it has one.</summary>
        public void PublishNotice(Account a, Notice n, Activity activity = null, Reward reward = null)
        {
            Player p = a.player;
            p.notice.RemoveAll(x => x.id == n.id);
            p.notice.Add(n);
            NoticeUpdate update = new NoticeUpdate();
            update.update.Add(n);
            if (activity != null)
            {
                p.activity.RemoveAll(x => x.id == activity.id);
                p.activity.Add(activity);
                activityRewards[activity.id] = reward ?? new Reward();
                update.activity.Add(activity);
            }
            notify(a, update);
        }

        /// <summary>An activity's counter moves on; reaching its target makes its reward claimable.</summary>
        public void ProgressActivity(Account a, ulong id, ulong counter)
        {
            Activity act = a.player.activity.First(x => x.id == id);
            act.counter = counter;
            if (act.state == 0 && act.counter >= act.target)
                act.state = 1;
            ActivityUpdate update = new ActivityUpdate();
            update.activity.Add(act);
            notify(a, update);
        }

        void OnActivityReward(Session s, ActivityRewardRequest req)
        {
            Player p = s.account.player;
            ActivityRewardReply reply = new ActivityRewardReply { aid = req.aid };
            Activity act = p.activity.FirstOrDefault(x => x.id == req.aid);
            Reward reward;
            if (act == null || !activityRewards.TryGetValue(act.id, out reward))
                reply.result = (int)Result.E_INVALID_PARAM;
            else if (act.state != 1)
                reply.result = (int)Result.E_ACTIVITY_NOT_DONE;
            else
            {
                reply.reward = new Reward { coin = reward.coin, diamonds = reward.diamonds, slave = reward.slave, exp = reward.exp };
                foreach (Item i in reward.items)
                    if (!AddAttachment(reply.reward, p, i.cfgindex, i.count))
                        reply.result = (int)Result.E_BAG_FULL;
                Give(s.account, reply.reward);
                act.state = 2;
                reply.activity = act;
            }
            s.Send(reply);
        }
        #endregion
    }
}
