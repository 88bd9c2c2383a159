// Stand-in for the game server's logic: the answers of the arena jobs (statistics, PvE preview,
// team, PvP roster, round and reward, boss info and ranks).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Beltefen;

namespace GameServer
{
    public partial class Handlers
    {
        /// <summary>Results as the client's Result enum names them.</summary>
        public const int ARENA_INVALID_PARAM = 54, ARENA_GLAD_NOT_EXIST = 51, ARENA_GLAD_NOT_REST = 53, ARENA_BAG_FULL = 57,
            ARENA_FAILED = 140, ARENA_CLOSED = 141, ARENA_ENEMY_NOT_EXIST = 142;
        /// <summary>A PvP round lasts as long as the client's countdown bar (rankTotalTime).</summary>
        public const int PvpRoundSeconds = 6900;

        uint pvpRound = 1;
        DateTime pvpRoundEnd = DateTime.Now.AddSeconds(PvpRoundSeconds);
        bool pvpClosed;
        /// <summary>The rank and PvP level each account ended the last round with, for its reward.</summary>
        readonly Dictionary<Account, uint[]> pvpLast = new Dictionary<Account, uint[]>();
        List<XElement> teamUnlocks, pvpLevels;

        void RegisterArena()
        {
            teamUnlocks = XDocument.Load(Path.Combine(accounts.data.configDir, "team_unlock.xml")).Descendants("unlock").ToList();
            pvpLevels = XDocument.Load(Path.Combine(accounts.data.configDir, "pvp_rewards.xml")).Root.Elements("level").ToList();
            On<ArenaStatisRequest>(OnArenaStatis);
            On<ArenaRosterInfoRequest>(OnArenaRosterInfo);
            On<ArenaBattleChangeMemberRequest>(OnArenaTeamChange);
            On<ArenaInfoRequest>(OnArenaInfo);
            On<PvpRewardRequest>(OnPvpReward);
            On<BossInfoRequest>(OnBossInfo);
        }

        List<XElement> BossSchedules { get { return accounts.data.boss.Descendants("boss").ToList(); } }

        void OnArenaStatis(Session s, ArenaStatisRequest req)
        {
            Player p = s.account.player;
            ArenaStatisReply reply = new ArenaStatisReply { pvp_rank = p.pvp_rank };
            for (uint id = 0; id < BossSchedules.Count; id++)
            {
                uint rank, damage;
                BossStanding(s.account, id, out rank, out damage);
                reply.bosses.Add(new ArenaStatisReply.BossStatis { schedule_id = id, boss_rank = rank, boss_damage = damage, boss_status = BossStatus(id) });
            }
            s.Send(reply);
        }

        // ---- PvE preview and the PvP rival's team ----

        void OnArenaRosterInfo(Session s, ArenaRosterInfoRequest req)
        {
            ArenaRosterInfoReply reply = new ArenaRosterInfoReply { type = req.type, guid = req.guid };
            if (req.type == ArenaType.ARENA_TYPE_BLACK)
            {
                List<Gladiatus> team = PveTeam((uint)(req.guid >> 16), (uint)(req.guid & 0xffff));
                if (team == null)
                    reply.result = ARENA_ENEMY_NOT_EXIST;
                else
                    reply.gladiatus.AddRange(team);
            }
            else
            {
                Account rival = accounts.FindByGuid(req.guid);
                if (rival == null)
                    reply.result = ARENA_ENEMY_NOT_EXIST;
                else
                {
                    Player r = rival.player;
                    reply.name = r.name;
                    reply.sex = r.gender;
                    reply.face = r.head;
                    reply.level = r.level;
                    reply.rank = r.pvp_rank;
                    reply.gladiatus.AddRange(Team(r, ArenaType.ARENA_TYPE_AREA_OF_DAY));
                }
            }
            s.Send(reply);
        }

        /// <summary>The enemies of a PvE level (location and level ids from 1), as its fight meets them, in their places; null if there is no such level.</summary>
        public List<Gladiatus> PveTeam(uint location, uint level)
        {
            XElement lvl = PveLevel(location, level);
            if (lvl == null)
                return null;
            int index = PveLevels().IndexOf(lvl);
            List<Gladiatus> team = lvl.Elements("gladiator").Select(g => Enemy((uint)g.Attribute("id"), index + 1)).ToList();
            for (int i = 0; i < team.Count; i++)
            {
                team[i].state = Gladiatus.State.BATTLE;
                team[i].battle_team_pos = (uint)i;
            }
            return team;
        }

        static List<Gladiatus> Team(Player p, ArenaType type)
        {
            return p.gladiatus.Where(g => g.state == Gladiatus.State.BATTLE && g.battle_type == (uint)type).OrderBy(g => g.battle_team_pos).ToList();
        }

        // ---- team ----

        /// <summary>The player level that opens each of the team's five places (team_unlock); the boss fights use the PvE team.</summary>
        uint UnlockLevel(ArenaType type, uint pos)
        {
            if (type == ArenaType.ARENA_TYPE_BOSS)
                type = ArenaType.ARENA_TYPE_BLACK;
            XElement unlock = teamUnlocks.First(u => (int)u.Attribute("type") == (int)type);
            return (uint)unlock.Elements("slot").First(x => (uint)x.Attribute("count") == pos + 1).Attribute("unlock_level");
        }

        void OnArenaTeamChange(Session s, ArenaBattleChangeMemberRequest req)
        {
            Player p = s.account.player;
            ArenaBattleChangeMemeberReply reply = new ArenaBattleChangeMemeberReply { type = req.type, pos = req.pos, guid = req.guid };
            Gladiatus g = p.gladiatus.FirstOrDefault(x => x.guid == req.guid);
            if ((req.type != ArenaType.ARENA_TYPE_BLACK && req.type != ArenaType.ARENA_TYPE_AREA_OF_DAY) || req.pos >= 5 || UnlockLevel(req.type, req.pos) > p.level)
                reply.result = ARENA_INVALID_PARAM;
            else if (req.type == ArenaType.ARENA_TYPE_AREA_OF_DAY && pvpClosed)
                reply.result = ARENA_CLOSED;
            else if (req.guid != 0 && (g == null || g.type != Gladiatus.Type.WARRIOR))
                reply.result = ARENA_GLAD_NOT_EXIST;
            else if (g != null && g.state != Gladiatus.State.REST && g.state != Gladiatus.State.BATTLE)
                reply.result = ARENA_GLAD_NOT_REST;
            else
            {
                Gladiatus old = Team(p, req.type).FirstOrDefault(x => x.battle_team_pos == req.pos);
                if (old != null && old != g)
                {
                    old.state = Gladiatus.State.REST;
                    old.battle_type = old.battle_team_pos = 0;
                }
                if (g != null)
                {
                    g.state = Gladiatus.State.BATTLE;
                    g.battle_type = (uint)req.type;
                    g.battle_team_pos = req.pos;
                }
            }
            s.Send(reply);
        }

        // ---- PvP ----

        /// <summary>The player's PvP level: the last level of pvp_rewards whose min_level the player has reached.</summary>
        uint PvpLevel(Player p)
        {
            uint level = 0;
            foreach (XElement l in pvpLevels)
                if (p.level >= ((uint?)l.Attribute("min_level") ?? 0))
                    level = (uint)l.Attribute("id");
            return level;
        }

        /// <summary>The reward tier of a rank in a PvP level: coin as item 666, diamonds as 888, then the items.</summary>
        List<ArenaRoster.RewardItem> PvpTier(uint level, uint rank)
        {
            List<ArenaRoster.RewardItem> items = new List<ArenaRoster.RewardItem>();
            XElement tier = pvpLevels.First(l => (uint)l.Attribute("id") == level).Elements("reward")
                .FirstOrDefault(r => rank >= (uint)r.Attribute("start") && (r.Attribute("end") == null || rank <= (uint)r.Attribute("end")));
            if (tier == null)
                return items;
            if (tier.Attribute("diamonds") != null)
                items.Add(new ArenaRoster.RewardItem { item = 888, count = (uint)tier.Attribute("diamonds") });
            if (tier.Attribute("coin") != null)
                items.Add(new ArenaRoster.RewardItem { item = 666, count = (uint)tier.Attribute("coin") });
            foreach (XElement i in tier.Elements("item"))
                items.Add(new ArenaRoster.RewardItem { item = (uint)i.Attribute("id"), count = (uint)i.Attribute("count") });
            return items;
        }

        void OnArenaInfo(Session s, ArenaInfoRequest req)
        {
            Player p = s.account.player;
            uint level = PvpLevel(p);
            ArenaRoster roster = new ArenaRoster
            {
                type = ArenaType.ARENA_TYPE_AREA_OF_DAY, page = level, index = pvpRound,
                close_left_time = (uint)Math.Max(0, (pvpRoundEnd - DateTime.Now).TotalSeconds),
            };
            foreach (Player r in accounts.Characters().Select(a => a.player).Where(r => r.pvp_rank > 0 && PvpLevel(r) == level).OrderBy(r => r.pvp_rank))
                roster.rosters.Add(new ArenaRoster.Roster { guid = r.guid, name = r.name, rank = r.pvp_rank, sex = r.gender, head = r.head, level = r.level });
            uint[] last;
            if (p.pvp_index != 0 && pvpLast.TryGetValue(s.account, out last))
                roster.items.AddRange(PvpTier(last[1], last[0]));
            s.Send(roster);
        }

        /// <summary>
        /// Ends the PvP round, as the server does when its time is up: each ranked character gets
        /// its rank as a PvpRankResult, its reward to claim, and its PvP team's equipment worn by
        /// one for each battle of the round (an item worn out breaks); the arena stays closed until
        /// StartPvpRound.
        /// </summary>
        public void EndPvpRound()
        {
            lock (this)
            {
                foreach (Account a in accounts.Characters().Where(a => a.player.pvp_rank > 0))
                {
                    Player p = a.player;
                    PvpRankResult result = new PvpRankResult { rank = p.pvp_rank };
                    foreach (Gladiatus g in Team(p, ArenaType.ARENA_TYPE_AREA_OF_DAY))
                    {
                        PvpRankResult.GladiatorWearLost lost = new PvpRankResult.GladiatorWearLost { guid = g.guid };
                        for (int slot = 0; slot < g.equipments.Count; slot++)
                            lost.wear_lost.Add(Wear(p, g, slot, p.pvp_battle_count));
                        result.wear_lost.Add(lost);
                    }
                    pvpLast[a] = new[] { p.pvp_rank, PvpLevel(p) };
                    p.pvp_index = pvpRound;
                    p.pvp_rank = p.pvp_battle_count = p.pvp_battle_success_count = p.pvp_battle_streak_success_count = 0;
                    notify(a, result);
                }
                pvpRound++;
                pvpClosed = true;
            }
        }

        /// <summary>Opens the next PvP round.</summary>
        public void StartPvpRound()
        {
            lock (this)
            {
                pvpClosed = false;
                pvpRoundEnd = DateTime.Now.AddSeconds(PvpRoundSeconds);
            }
        }

        /// <summary>Wears the item in the fighter's slot; a worn-out item leaves the fighter and the bag with its properties. Returns the wear taken.</summary>
        static uint Wear(Player p, Gladiatus g, int slot, uint loss)
        {
            Item item = p.items.FirstOrDefault(i => i.guid == g.equipments[slot] && g.equipments[slot] != 0);
            if (item == null || loss == 0)
                return 0;
            item.wear = loss >= item.wear ? 0 : item.wear - loss;
            if (item.wear == 0)
            {
                g.equipments[slot] = 0;
                p.items.Remove(item);
                foreach (Item.EquipProp prop in item.extend)
                    Glad.SetProp(g, prop.type, Glad.GetProp(g, prop.type) - Math.Min(prop.value, Glad.GetProp(g, prop.type)));
            }
            return loss;
        }

        void OnPvpReward(Session s, PvpRewardRequest req)
        {
            Player p = s.account.player;
            uint[] last;
            if (p.pvp_index == 0 || !pvpLast.TryGetValue(s.account, out last))
            {
                s.Send(new PvpRewardReply { result = ARENA_FAILED });
                return;
            }
            Reward reward = new Reward();
            List<Item> items = new List<Item>();
            foreach (ArenaRoster.RewardItem i in PvpTier(last[1], last[0]))
            {
                if (i.item == 666)
                    reward.coin += i.count;
                else if (i.item == 888)
                    reward.diamonds += i.count;
                else
                    items.Add(new Item { cfgindex = i.item, count = i.count });
            }
            // Items that the bag has no room for are not given.
            bool full = Enumerable.Range(0, (int)p.bagcount).Count(pos => p.items.All(i => i.bagpos != pos)) < items.Count;
            if (!full)
                reward.items.AddRange(items);
            p.pvp_index = 0;
            s.Send(new PvpRewardReply { result = full ? ARENA_BAG_FULL : 0, reward = Give(s.account, reward) });
        }

        // ---- boss ----

        /// <summary>Adds a character's damage to a boss schedule, as a fight's result does.</summary>
        public void AddBossDamage(Account a, uint scheduleId, uint damage)
        {
            lock (this)
            {
                ulong total;
                BossDamageBy(scheduleId).TryGetValue(a.name, out total);
                BossDamageBy(scheduleId)[a.name] = total + damage;
            }
        }

        /// <summary>The boss's hit points (its fighter's parts and armour) and those left.</summary>
        ulong BossTotalHp(uint scheduleId)
        {
            Gladiatus boss = Enemy((uint)BossSchedules[(int)scheduleId].Attribute("boss"), 10);
            return (ulong)boss.parts.Sum(part => part.hp + part.armor_hp);
        }

        ulong BossHpLeft(uint scheduleId)
        {
            return BossTotalHp(scheduleId) - Math.Min(BossTotalHp(scheduleId), BossDamage(scheduleId));
        }

        /// <summary>The character's rank by damage (0 without damage) and its damage.</summary>
        void BossStanding(Account a, uint scheduleId, out uint rank, out uint damage)
        {
            rank = damage = 0;
            ulong mine;
            if (!BossDamageBy(scheduleId).TryGetValue(a.name, out mine) || mine == 0)
                return;
            damage = (uint)mine;
            rank = (uint)BossDamageBy(scheduleId).Values.Count(x => x > mine) + 1;
        }

        /// <summary>0 not open yet (another day, or before its window today), 1 open, 2 over (after its window today, or killed).</summary>
        int BossStatus(uint scheduleId)
        {
            XElement b = BossSchedules[(int)scheduleId];
            DateTime now = clock();
            uint day = (uint)b.Attribute("start_day"), start = (uint)b.Attribute("start_time"), end = start + (uint)b.Attribute("duration");
            uint minute = (uint)(now - now.Date).TotalMinutes;
            // start_day counts Monday as 1 and Sunday as 7; 0 is every day.
            if (day != 0 && day != ((uint)now.DayOfWeek + 6) % 7 + 1)
                return 0;
            if (minute < start)
                return 0;
            return minute < end && BossHpLeft(scheduleId) > 0 ? 1 : 2;
        }

        void OnBossInfo(Session s, BossInfoRequest req)
        {
            List<XElement> schedules = BossSchedules;
            // The boss's schedule: its open one if any, else its first.
            List<uint> ids = Enumerable.Range(0, schedules.Count).Select(i => (uint)i).Where(i => (uint)schedules[(int)i].Attribute("boss") == req.boss_id).ToList();
            if (ids.Count == 0)
            {
                // No schedule of this boss: the id past the last one.
                s.Send(new BossInfoReply { id = (uint)schedules.Count });
                return;
            }
            uint id = ids.FirstOrDefault(i => BossStatus(i) == 1, ids[0]);
            BossInfoReply reply = new BossInfoReply { id = id, hp = BossHpLeft(id), total_hp = BossTotalHp(id), boss_status = BossStatus(id) };
            uint rank, damage;
            BossStanding(s.account, id, out rank, out damage);
            reply.boss_rank = rank;
            reply.boss_damage = damage;
            foreach (KeyValuePair<string, ulong> e in BossDamageBy(id).Where(x => x.Value > 0).OrderByDescending(x => x.Value).Take(10))
            {
                Player r = accounts.Find(e.Key).player;
                reply.rank.Add(new BossInfoReply.DamageRank { name = r.name, sex = r.gender, face = r.head, level = r.level, damage = (uint)e.Value });
            }
            s.Send(reply);
        }
    }
}
