// Stand-in for the game server's logic: the answers of the gladiators jobs (slave market, roster,
// rename, job change, training, skills, healing room).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Beltefen;

namespace GameServer
{
    public partial class Handlers
    {
        readonly Random gladRand = new Random();
        /// <summary>When each timed state (training, treating, burial) ends, by fighter guid.</summary>
        readonly Dictionary<ulong, DateTime> gladEnds = new Dictionary<ulong, DateTime>();

        void RegisterGladiators()
        {
            On<SlaveRefresh>(OnSlaveRefresh);
            On<SlaveBuyRequest>(OnSlaveBuy);
            On<GladiatorChangeNameRequest>(OnChangeName);
            On<JobRequest>(OnJob);
            On<TrainRequest>(OnTrain);
            On<TrainFinishRequest>((s, r) => s.Send(FinishTrain(s.account.player, r.guid, true)));
            On<TrainEndRequest>((s, r) => s.Send(FinishTrain(s.account.player, r.guid, false)));
            On<TrainCancelRequest>(OnTrainCancel);
            On<DropSkillRequest>(OnDropSkill);
            On<UseTreatItemRequest>(OnUseTreatItem);
            On<TreatFinishRequest>(OnTreatFinish);
            On<CuredFinishRequest>(OnCuredFinish);
            On<ReviveRequest>(OnRevive);
            On<BuryRequest>(OnBury);
        }

        uint GladSetting(string name)
        {
            return Glad.Setting(accounts.data, name);
        }

        /// <summary>Seconds left of the fighter's timed state: from its start here, else as the account holds it.</summary>
        uint GladSecondsLeft(Gladiatus g)
        {
            DateTime end;
            if (!gladEnds.TryGetValue(g.guid, out end))
                return (uint)(g.train_time_or_target & 0xffffffffUL);
            return SecondsUntil(end);
        }

        void GladStartTimer(Gladiatus g, uint seconds)
        {
            gladEnds[g.guid] = DateTime.Now.AddSeconds(seconds);
            g.train_time_or_target = seconds;
        }

        /// <summary>The price of finishing now, as PlayerManager.GetSpeedupCost reckons it.</summary>
        uint GladSpeedupCost(uint seconds)
        {
            uint baseTime = GladSetting("speedup_cost_base_time"), deltaTime = GladSetting("speedup_cost_plus_time");
            if (seconds <= baseTime)
                return GladSetting("speedup_cost_base");
            return GladSetting("speedup_cost_base") + (seconds - baseTime + deltaTime - 1) / deltaTime * GladSetting("speedup_cost_plus");
        }

        #region slave market
        void OnSlaveRefresh(Session s, SlaveRefresh req)
        {
            Player p = s.account.player;
            SlaveList reply = new SlaveList { publickey = s.account.publickey };
            if (p.slave_refresh_count > 0)
            {
                p.slave_refresh_count--;
                reply.refresh_count = -1;
            }
            else
            {
                reply.result = Glad.Pay(p, GladSetting("slave_refresh_cost_type"), GladSetting("slave_refresh_cost"));
                if (reply.result != 0)
                {
                    s.Send(reply);
                    return;
                }
                reply.coin = GladSetting("slave_refresh_cost");
            }
            p.slaves.Clear();
            for (int i = 0; i < 3; i++)
                p.slaves.Add(NewSlave());
            reply.slaves.AddRange(p.slaves);
            reply.refresh_interval = p.slave_refresh_total = p.slave_refresh = GladSetting("slave_refresh_time");
            s.Send(reply);
        }

        /// <summary>A fighter for the market: quality poor to uncommon, values at level 3 of 10 of its maximum.</summary>
        Gladiatus NewSlave()
        {
            uint gender = (uint)gladRand.Next(2);
            Gladiatus g = new Gladiatus
            {
                guid = accounts.NewGuid(), gender = gender, type = Gladiatus.Type.WARRIOR, state = Gladiatus.State.REST,
                quality = (Quality)gladRand.Next(3), liveability = 100,
            };
            g.name = (gender == 1 ? "Gaius " : "Julia ") + g.guid;
            g.head.AddRange(new uint[] { (uint)gladRand.Next(1, 4), (uint)gladRand.Next(1, 4), gender == 1 ? (uint)gladRand.Next(0, 4) : 0 });
            for (int i = 0; i <= (int)GladiatusPropertyType.PART_HP_3; i++)
                g.init_prop.Add(0);
            for (int i = 0; i < (int)Gladiatus.PartType.COUNT; i++)
                g.parts.Add(new Gladiatus.PartProperty());
            foreach (GladiatusPropertyType t in Glad.TrainProps)
            {
                uint max = (uint)gladRand.Next(50, 101);
                g.init_prop[(int)t] = max;
                Glad.SetProp(g, t, max * 3 / 10);
            }
            return g;
        }

        void OnSlaveBuy(Session s, SlaveBuyRequest req)
        {
            Player p = s.account.player;
            SlaveBuyReply reply = new SlaveBuyReply { guid = req.guid };
            Gladiatus g = p.slaves.FirstOrDefault(x => x.guid == req.guid);
            uint price = g == null ? 0 : ((uint)g.quality + 1) * 500;
            if (g == null)
                reply.result = Glad.NOT_FOUND;
            else if (p.gladiatus.Count(x => x.type == Gladiatus.Type.WARRIOR) >= p.level * 2)
                reply.result = Glad.FULL;
            else
                reply.result = Glad.Pay(p, 0, price);
            if (reply.result == 0)
            {
                p.slaves.Remove(g);
                g.buy_index = p.gladiatus.Select(x => x.buy_index + 1).DefaultIfEmpty(0u).Max();
                g.type_index = Glad.NextTypeIndex(p, g.type);
                p.gladiatus.Add(g);
                Rules.AddExp(p, Glad.SlaveBuyExp);
                reply.coin = price;
                reply.glad = g;
                reply.exp = Glad.SlaveBuyExp;
            }
            s.Send(reply);
        }

        #endregion

        #region roster
        void OnChangeName(Session s, GladiatorChangeNameRequest req)
        {
            Gladiatus g = Glad.Find(s.account.player, req.guid);
            GladiatorChangeNameReply reply = new GladiatorChangeNameReply { guid = req.guid };
            if (g == null)
                reply.result = Glad.NOT_FOUND;
            else if (string.IsNullOrEmpty(req.name))
                reply.result = CREATE_FAILED;
            else
                g.name = req.name;
            s.Send(reply);
        }

        /// <summary>All or nothing: one result 0 when every fighter changed, else a result for each.</summary>
        void OnJob(Session s, JobRequest req)
        {
            Player p = s.account.player;
            JobReply reply = new JobReply { type = req.type };
            reply.guid.AddRange(req.guid);
            List<Gladiatus> gs = req.guid.Select(guid => Glad.Find(p, guid)).ToList();
            foreach (Gladiatus g in gs)
                reply.result.Add(g == null ? Glad.NOT_FOUND : g.state != Gladiatus.State.REST ? Glad.BAD_STATE : 0);
            if (req.type != Gladiatus.Type.SLAVE && req.type != Gladiatus.Type.MAINTENANCE
                && p.gladiatus.Count(x => x.type == req.type) + gs.Count > p.level * 2 + (req.type == Gladiatus.Type.TRAINER ? 2 : 0))
                for (int i = 0; i < reply.result.Count; i++)
                    reply.result[i] = reply.result[i] == 0 ? Glad.FULL : reply.result[i];
            if (reply.result.Any(r => r != 0))
            {
                s.Send(reply);
                return;
            }
            foreach (Gladiatus g in gs)
            {
                if (req.type == Gladiatus.Type.SLAVE)
                {
                    p.gladiatus.Remove(g);
                    p.slave++;
                    continue;
                }
                g.type_index = Glad.NextTypeIndex(p, req.type);
                g.type = req.type;
            }
            reply.result.Clear();
            reply.result.Add(0);
            s.Send(reply);
        }
        #endregion

        #region training
        void OnTrain(Session s, TrainRequest req)
        {
            Player p = s.account.player;
            TrainReply reply = new TrainReply { guid = req.guid, type = req.type, trainer = req.trainer };
            Gladiatus g = Glad.Find(p, req.guid);
            Gladiatus trainer = req.trainer == 0 ? null : Glad.Find(p, req.trainer);
            int t = (int)req.type;
            if (g == null || (req.trainer != 0 && trainer == null) || t < 0 || t >= accounts.data.trains.Count)
                reply.result = Glad.NOT_FOUND;
            else if ((g.state != Gladiatus.State.REST && g.state != Gladiatus.State.BATTLE)
                || (trainer != null && (trainer.type != Gladiatus.Type.TRAINER || trainer.state != Gladiatus.State.REST || trainer.train_time_or_target != 0)))
                reply.result = Glad.BAD_STATE;
            else
            {
                uint cost = (uint)accounts.data.trains[t].Attribute("cost"), type = (uint)accounts.data.trains[t].Attribute("type");
                reply.result = Glad.Pay(p, type, cost);
                reply.money = cost;
                reply.money_type = type;
            }
            if (reply.result != 0)
            {
                s.Send(reply);
                return;
            }
            reply.cost = (uint)accounts.data.trains[t].Attribute("time");
            g.state = Gladiatus.State.TRAIN;
            g.battle_type = g.battle_team_pos = 0;
            GladStartTimer(g, reply.cost);
            if (trainer != null)
            {
                trainer.state = Gladiatus.State.TRAIN;
                trainer.train_time_or_target = g.guid;
            }
            s.Send(reply);
        }

        /// <summary>
        /// Ends a training: paid now (speedUp) or collected when its time is up. The trainee gains a
        /// level in its lowest trainable property; with a trainer it also learns the trainer's first
        /// skill it lacks, or raises one the trainer knows better.
        /// </summary>
        TrainFinishReply FinishTrain(Player p, ulong guid, bool speedUp)
        {
            TrainFinishReply reply = new TrainFinishReply { guid = guid, prop = GladiatusPropertyType.INVALID };
            Gladiatus g = Glad.Find(p, guid);
            if (g == null)
                reply.result = Glad.NOT_FOUND;
            else if (g.state != Gladiatus.State.TRAIN || (!speedUp && GladSecondsLeft(g) > 0))
                reply.result = Glad.BAD_STATE;
            else if (speedUp)
            {
                reply.money = GladSpeedupCost(GladSecondsLeft(g));
                reply.money_type = GladSetting("speedup_cost_type");
                reply.result = Glad.Pay(p, reply.money_type, reply.money);
            }
            if (reply.result != 0)
                return reply;
            Gladiatus trainer = p.gladiatus.FirstOrDefault(x => x.type == Gladiatus.Type.TRAINER && x.train_time_or_target == guid);
            GladiatusPropertyType prop = Glad.TrainProps.Where(t => Glad.Level(g, t) < 10).OrderBy(t => Glad.Level(g, t)).DefaultIfEmpty(GladiatusPropertyType.INVALID).First();
            if (prop != GladiatusPropertyType.INVALID)
            {
                int level = Glad.Level(g, prop);
                Glad.SetProp(g, prop, Glad.GetProp(g, prop) + Glad.LevelValue(g, prop, level + 1) - Glad.LevelValue(g, prop, level));
                reply.prop = prop;
                reply.value = 1;
            }
            if (trainer != null)
            {
                foreach (uint ts in trainer.skills)
                {
                    int i = g.skills.FindIndex(x => (x & 0xffff) == (ts & 0xffff));
                    if (i >= 0 && (g.skills[i] >> 16) >= (ts >> 16))
                        continue;
                    reply.skill = (int)(ts & 0xffff);
                    reply.skillLevel = i < 0 ? 0 : (int)(g.skills[i] >> 16) + 1;
                    if (i >= 0)
                    {
                        Glad.Passive(accounts.data, g, g.skills[i], -1);
                        g.skills[i] = (uint)reply.skill | ((uint)reply.skillLevel << 16);
                        Glad.Passive(accounts.data, g, g.skills[i], 1);
                    }
                    else if (g.skills.Count <= 5)
                    {
                        if (g.skills.Count < 5)
                            Glad.Passive(accounts.data, g, (uint)reply.skill, 1);
                        g.skills.Add((uint)reply.skill);
                    }
                    else
                        g.skills[5] = (uint)reply.skill;
                    break;
                }
                reply.trainer = trainer.guid;
                trainer.state = Gladiatus.State.REST;
                trainer.train_time_or_target = 0;
            }
            g.state = Gladiatus.State.REST;
            g.train_time_or_target = 0;
            gladEnds.Remove(guid);
            return reply;
        }

        void OnTrainCancel(Session s, TrainCancelRequest req)
        {
            Player p = s.account.player;
            Gladiatus g = Glad.Find(p, req.guid);
            TrainCancelReply reply = new TrainCancelReply { guid = req.guid };
            if (g == null || g.state != Gladiatus.State.TRAIN)
                reply.result = g == null ? Glad.NOT_FOUND : Glad.BAD_STATE;
            else
            {
                foreach (Gladiatus trainer in p.gladiatus.Where(x => x.type == Gladiatus.Type.TRAINER && x.train_time_or_target == g.guid))
                {
                    trainer.state = Gladiatus.State.REST;
                    trainer.train_time_or_target = 0;
                }
                g.state = Gladiatus.State.REST;
                g.train_time_or_target = 0;
                gladEnds.Remove(g.guid);
            }
            s.Send(reply);
        }

        #endregion

        #region skills
        void OnDropSkill(Session s, DropSkillRequest req)
        {
            Gladiatus g = Glad.Find(s.account.player, req.guid);
            DropSkillReply reply = new DropSkillReply { guid = req.guid, pos = req.pos };
            int i = g == null ? -1 : g.skills.FindIndex(x => (x & 0xffff) == (uint)req.pos);
            if (i < 0)
                reply.result = Glad.NOT_FOUND;
            else if (i >= 5)
                g.skills.RemoveAt(i);
            else
            {
                Glad.Passive(accounts.data, g, g.skills[i], -1);
                g.skills.RemoveAt(i);
                if (g.skills.Count >= 5)
                    Glad.Passive(accounts.data, g, g.skills[4], 1);
            }
            s.Send(reply);
        }
        #endregion

        #region healing room
        void OnUseTreatItem(Session s, UseTreatItemRequest req)
        {
            Player p = s.account.player;
            Gladiatus g = Glad.Find(p, req.guid);
            UseTreatItemReply reply = new UseTreatItemReply { guid = req.guid };
            List<Item> stock = p.items.Where(i => i.cfgindex == req.itemidx).ToList();
            if (g == null || g.state != Gladiatus.State.TREAT)
                reply.result = g == null ? Glad.NOT_FOUND : Glad.BAD_STATE;
            else if (req.itemidx < Glad.TreatItemBase || req.itemcount == 0 || stock.Sum(i => i.count) < req.itemcount)
                reply.result = Glad.NO_ITEM;
            if (reply.result != 0)
            {
                s.Send(reply);
                return;
            }
            uint left = req.itemcount;
            foreach (Item item in stock)
            {
                uint n = Math.Min(left, item.count);
                reply.items.Add(new Item { guid = item.guid, cfgindex = item.cfgindex, count = n, bagpos = item.bagpos });
                item.count -= n;
                if (item.count == 0)
                    p.items.Remove(item);
                left -= n;
                if (left == 0)
                    break;
            }
            g.liveability = Math.Min(100, g.liveability + req.itemcount * (req.itemidx - Glad.TreatItemBase + 1) * 10);
            reply.liveability = g.liveability;
            s.Send(reply);
        }

        /// <summary>Finishes the treatment now: it lives with its survival rate in percent, else it dies.</summary>
        void OnTreatFinish(Session s, TreatFinishRequest req)
        {
            Player p = s.account.player;
            Gladiatus g = Glad.Find(p, req.guid);
            TreatFinishReply reply = new TreatFinishReply { guid = req.guid };
            if (g == null || g.state != Gladiatus.State.TREAT)
                reply.result = g == null ? Glad.NOT_FOUND : Glad.BAD_STATE;
            else
            {
                reply.coin = GladSpeedupCost(GladSecondsLeft(g));
                reply.result = Glad.Pay(p, GladSetting("speedup_cost_type"), reply.coin);
            }
            if (reply.result != 0)
            {
                s.Send(reply);
                return;
            }
            if (gladRand.Next(100) < g.liveability)
            {
                g.state = reply.state = Gladiatus.State.CURED;
                g.train_time_or_target = 0;
                gladEnds.Remove(g.guid);
            }
            else
            {
                g.state = reply.state = Gladiatus.State.DEAD;
                GladStartTimer(g, reply.bury_time = Glad.BuryTime);
            }
            s.Send(reply);
        }

        void OnCuredFinish(Session s, CuredFinishRequest req)
        {
            Gladiatus g = Glad.Find(s.account.player, req.guid);
            CuredFinishReply reply = new CuredFinishReply { guid = req.guid };
            if (g == null || g.state != Gladiatus.State.CURED)
                reply.result = g == null ? Glad.NOT_FOUND : Glad.BAD_STATE;
            else
            {
                g.state = Gladiatus.State.REST;
                g.liveability = 100;
            }
            s.Send(reply);
        }

        void OnRevive(Session s, ReviveRequest req)
        {
            Player p = s.account.player;
            Gladiatus g = Glad.Find(p, req.guid);
            ReviveReply reply = new ReviveReply { guid = req.guid };
            if (g == null || g.state != Gladiatus.State.DEAD)
                reply.result = g == null ? Glad.NOT_FOUND : Glad.BAD_STATE;
            else
            {
                reply.coin = GladSetting("revive_cost") * Glad.PropLevel(g);
                reply.result = Glad.Pay(p, GladSetting("revive_cost_type"), reply.coin);
            }
            if (reply.result == 0)
            {
                g.state = Gladiatus.State.CURED;
                g.train_time_or_target = 0;
                gladEnds.Remove(g.guid);
            }
            s.Send(reply);
        }

        /// <summary>A dead fighter leaves the roster; dropped, the items it wears go with it.</summary>
        void OnBury(Session s, BuryRequest req)
        {
            Player p = s.account.player;
            Gladiatus g = Glad.Find(p, req.guid);
            BuryReply reply = new BuryReply { guid = req.guid };
            if (g == null || g.state != Gladiatus.State.DEAD)
                reply.result = g == null ? Glad.NOT_FOUND : Glad.BAD_STATE;
            else
            {
                p.gladiatus.Remove(g);
                gladEnds.Remove(g.guid);
                if (req.type == BuryRequest.BuryType.DROPED || req.type == BuryRequest.BuryType.DROPED_BY_SYSTEM)
                    p.items.RemoveAll(i => i.guid != 0 && g.equipments.Contains(i.guid));
            }
            s.Send(reply);
        }
        #endregion
    }

    /// <summary>The rules of the gladiators jobs, read from the game's data and the character.</summary>
    static class Glad
    {
        /// <summary>Results: the client shows 50 (coins short) and 59 (diamonds short) in a box, and logs the others.</summary>
        public const int NOT_FOUND = 1, BAD_STATE = 2, FULL = 6, NO_ITEM = 7, COIN_SHORT = 50, DIAMONDS_SHORT = 59;
        /// <summary>Exp for buying a slave; seconds a dead fighter waits for burial.</summary>
        public const uint SlaveBuyExp = 10, BuryTime = 24 * 60 * 60;
        /// <summary>Treat items are 2000000 and up; each raises the survival rate by (id - 2000000 + 1) * 10.</summary>
        public const uint TreatItemBase = 2000000;
        /// <summary>The properties training raises, in the client's order (GladiatorData's train props).</summary>
        public static readonly GladiatusPropertyType[] TrainProps = {
            GladiatusPropertyType.ATTACK, GladiatusPropertyType.DEFENCE, GladiatusPropertyType.DODGE,
            GladiatusPropertyType.HIT, GladiatusPropertyType.BLOCK, GladiatusPropertyType.BLOCK_RATE,
            GladiatusPropertyType.CRIT, GladiatusPropertyType.CRIT_RATE, GladiatusPropertyType.PARRY,
            GladiatusPropertyType.PARRY_RATE, GladiatusPropertyType.SPEED, GladiatusPropertyType.PART_HP_0,
            GladiatusPropertyType.PART_HP_1, GladiatusPropertyType.PART_HP_2, GladiatusPropertyType.PART_HP_3 };

        /// <summary>
        /// Puts on (sign 1) or takes off (-1) what a passive skill (id | level &lt;&lt; 16) does to the
        /// fighter's values, as the client's Aura does: its level's aura adds value, or value percent.
        /// </summary>
        public static void Passive(GameData data, Gladiatus g, uint skill, int sign)
        {
            XElement s = data.skills.FirstOrDefault(x => (uint)x.Attribute("id") == (skill & 0xffff));
            XElement aura = s == null || (string)s.Attribute("type") != "passive" ? null : s.Elements("aura").ElementAtOrDefault((int)(skill >> 16));
            if (aura == null || (string)aura.Attribute("effect") != "property_modify")
                return;
            GladiatusPropertyType t = (GladiatusPropertyType)Enum.Parse(typeof(GladiatusPropertyType), (string)aura.Attribute("prop"), true);
            int value = (int)GetProp(g, t), delta = sign * (int)aura.Attribute("value");
            SetProp(g, t, (uint)Math.Max(0, value + ((string)aura.Attribute("op") == "add" ? delta : value * delta / 100)));
        }

        public static uint Setting(GameData data, string name)
        {
            return uint.Parse(data.system[name]);
        }

        public static Gladiatus Find(Player p, ulong guid)
        {
            return p.gladiatus.FirstOrDefault(g => g.guid == guid);
        }

        /// <summary>Takes the cost in coin (type 0) or diamonds (else); the result the client shows when short.</summary>
        public static int Pay(Player p, uint type, uint cost)
        {
            if (type == 0)
            {
                if (p.coin < cost)
                    return COIN_SHORT;
                p.coin -= cost;
            }
            else
            {
                if (p.diamonds < cost)
                    return DIAMONDS_SHORT;
                p.diamonds -= cost;
            }
            return 0;
        }

        public static uint NextTypeIndex(Player p, Gladiatus.Type type)
        {
            return p.gladiatus.Where(x => x.type == type).Select(x => x.type_index + 1).DefaultIfEmpty(0u).Max();
        }

        public static uint GetProp(Gladiatus g, GladiatusPropertyType t)
        {
            switch (t)
            {
                case GladiatusPropertyType.ATTACK: return g.attack;
                case GladiatusPropertyType.DEFENCE: return g.defence;
                case GladiatusPropertyType.DODGE: return g.dodge;
                case GladiatusPropertyType.HIT: return g.hit;
                case GladiatusPropertyType.BLOCK: return g.block;
                case GladiatusPropertyType.BLOCK_RATE: return g.block_rate;
                case GladiatusPropertyType.CRIT: return g.crit;
                case GladiatusPropertyType.CRIT_RATE: return g.crit_rate;
                case GladiatusPropertyType.PARRY: return g.parry;
                case GladiatusPropertyType.PARRY_RATE: return g.parry_rate;
                case GladiatusPropertyType.SPEED: return g.speed;
                default:
                    int part = t - GladiatusPropertyType.PART_HP_0;
                    return part >= 0 && part < g.parts.Count ? g.parts[part].hp : 0;
            }
        }

        public static void SetProp(Gladiatus g, GladiatusPropertyType t, uint v)
        {
            switch (t)
            {
                case GladiatusPropertyType.ATTACK: g.attack = v; break;
                case GladiatusPropertyType.DEFENCE: g.defence = v; break;
                case GladiatusPropertyType.DODGE: g.dodge = v; break;
                case GladiatusPropertyType.HIT: g.hit = v; break;
                case GladiatusPropertyType.BLOCK: g.block = v; break;
                case GladiatusPropertyType.BLOCK_RATE: g.block_rate = v; break;
                case GladiatusPropertyType.CRIT: g.crit = v; break;
                case GladiatusPropertyType.CRIT_RATE: g.crit_rate = v; break;
                case GladiatusPropertyType.PARRY: g.parry = v; break;
                case GladiatusPropertyType.PARRY_RATE: g.parry_rate = v; break;
                case GladiatusPropertyType.SPEED: g.speed = v; break;
                default:
                    int part = t - GladiatusPropertyType.PART_HP_0;
                    if (part >= 0 && part < g.parts.Count)
                        g.parts[part].hp = v;
                    break;
            }
        }

        /// <summary>The most a property can be trained to: init_prop, else its value now (as the client reads it).</summary>
        public static uint MaxProp(Gladiatus g, GladiatusPropertyType t)
        {
            uint init = (int)t < g.init_prop.Count ? g.init_prop[(int)t] : 0;
            return init > 0 ? init : GetProp(g, t);
        }

        /// <summary>The training level (0..10) the property has reached; 10 when it can't be trained.</summary>
        public static int Level(Gladiatus g, GladiatusPropertyType t)
        {
            uint max = MaxProp(g, t);
            return max == 0 ? 10 : (int)(GetProp(g, t) * 10 / max);
        }

        public static uint LevelValue(Gladiatus g, GladiatusPropertyType t, int level)
        {
            return (uint)(MaxProp(g, t) * level / 10);
        }

        /// <summary>The fighter's level, as GladiatorData.prop_level: the mean level of its trainable properties, at least 1.</summary>
        public static uint PropLevel(Gladiatus g)
        {
            List<int> levels = TrainProps.Where(t => MaxProp(g, t) > 0).Select(t => Level(g, t)).ToList();
            return (uint)Math.Max(levels.Count > 0 ? levels.Sum() / levels.Count : 0, 1);
        }
    }
}
