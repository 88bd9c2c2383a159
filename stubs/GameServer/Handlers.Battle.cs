// Stand-in for the game server's logic: the fights. A fight starts from ArenaRequest3 (or the main
// menu's ArenaRequest) with an Arena that holds the teams and the seed the client's battle runs on,
// or an ArenaReply3 with the reason it can't; its ArenaOperations end it with an ArenaResult.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Beltefen;

namespace GameServer
{
    public partial class Handlers
    {
        /// <summary>A fight under way: what it was started for.</summary>
        class Fight
        {
            public Account account;
            public ArenaType type;
            public uint location, level;
            public List<Gladiatus> home = new List<Gladiatus>();
            public List<Gladiatus> enemies = new List<Gladiatus>();
            public Account target;
            public uint boss;
        }

        readonly Dictionary<ulong, Fight> fights = new Dictionary<ulong, Fight>();
        /// <summary>Damage each boss (by schedule id) has taken from each account.</summary>
        readonly Dictionary<uint, Dictionary<string, ulong>> bossDamageBy = new Dictionary<uint, Dictionary<string, ulong>>();
        /// <summary>The server's clock for the boss windows.</summary>
        public Func<DateTime> clock = () => DateTime.Now;

        void RegisterBattle()
        {
            On<ArenaRequest3>(OnArenaRequest3);
            On<ArenaRequest>(OnArenaRequest);
            On<ArenaOperations>(OnArenaOperations);
        }

        void OnArenaRequest3(Session s, ArenaRequest3 req)
        {
            Player p = s.account.player;
            Fight f = new Fight { account = s.account, type = req.type, location = req.location, level = req.level };
            ArenaType team = req.type == ArenaType.ARENA_TYPE_BOSS ? ArenaType.ARENA_TYPE_BLACK : req.type;
            f.home = Team(p, team);
            Result r;
            switch (req.type)
            {
                case ArenaType.ARENA_TYPE_BLACK:
                    r = PveEnemies(p, f);
                    break;
                case ArenaType.ARENA_TYPE_AREA_OF_DAY:
                    r = PvpEnemies(p, req.targetguid, f);
                    break;
                case ArenaType.ARENA_TYPE_BOSS:
                    r = BossEnemies(f);
                    break;
                default:
                    r = Result.E_ARENA_FAILED;
                    break;
            }
            if (r == 0 && f.home.Count == 0)
                r = Result.E_ARENA_TEAM_EMPTY;
            if (r != 0)
            {
                s.Send(new ArenaReply3 { result = (int)r, type = req.type });
                return;
            }
            s.Send(Start(f));
        }

        /// <summary>The main menu's fight: the fighters it names against the character's current PvE level.</summary>
        void OnArenaRequest(Session s, ArenaRequest req)
        {
            Player p = s.account.player;
            Fight f = new Fight { account = s.account, type = ArenaType.ARENA_TYPE_BLACK, location = p.pve_location, level = p.pve_level };
            IEnumerable<Gladiatus> named = req.gladiatus_guids.Count > 0
                ? req.gladiatus_guids.Select(guid => p.gladiatus.FirstOrDefault(g => g.guid == guid))
                : p.gladiatus.Where(g => g.type == Gladiatus.Type.WARRIOR);
            f.home = named.Where(g => g != null).Take(5).ToList();
            PveEnemies(p, f);
            s.Send(Start(f));
        }

        Arena Start(Fight f)
        {
            Arena arena = new Arena { guid = accounts.NewGuid(), ai_type = Arena.AiType.SIMPLE, ai_data = Guid.NewGuid().ToByteArray() };
            arena.gladiatus.AddRange(f.home.Select(g => g.guid));
            arena.enemies.AddRange(f.enemies);
            if (f.type == ArenaType.ARENA_TYPE_BOSS)
                arena.boss_hp = BossHpLeft(f.boss);
            fights[arena.guid] = f;
            return arena;
        }

        ulong BossDamage(uint boss)
        {
            return BossDamageBy(boss).Values.Aggregate(0ul, (sum, d) => sum + d);
        }

        /// <summary>Each account's damage on a boss schedule.</summary>
        Dictionary<string, ulong> BossDamageBy(uint boss)
        {
            return Table(bossDamageBy, boss);
        }

        /// <summary>pve_map's levels in order (as the character's pve_ranks), and one by location and level id.</summary>
        List<XElement> PveLevels()
        {
            return accounts.data.pveMap.Descendants("level").ToList();
        }

        XElement PveLevel(uint location, uint level)
        {
            return PveLevels().FirstOrDefault(l => (uint)l.Parent.Attribute("id") == location && (uint)l.Attribute("id") == level);
        }

        /// <summary>A PvE level's enemies, once the character has reached it.</summary>
        Result PveEnemies(Player p, Fight f)
        {
            List<Gladiatus> enemies = PveTeam(f.location, f.level);
            if (enemies == null)
                return Result.E_ARENA_FAILED;
            if (f.location > p.pve_location || (f.location == p.pve_location && f.level > p.pve_level))
                return Result.E_ARENA_TARGET_INVALID;
            f.enemies = enemies;
            return 0;
        }

        /// <summary>A rival's PvP team, while the round is open.</summary>
        Result PvpEnemies(Player p, ulong target, Fight f)
        {
            if (pvpClosed)
                return Result.E_ARENA_CLOSED;
            if (p.pvp_index != 0)
                return Result.E_ARENA_REWARD_NOT_CLAIMED;
            f.target = accounts.FindByGuid(target);
            if (f.target == null || f.target.player == p)
                return Result.E_ARENA_ENEMY_NOT_EXIST;
            Player t = f.target.player;
            // The client's own rule: a rival ranked at most 10 places above.
            if (p.pvp_rank > 0 ? t.pvp_rank > p.pvp_rank || p.pvp_rank - t.pvp_rank >= 11 : t.pvp_rank < 5)
                return Result.E_ARENA_TARGET_INVALID;
            f.enemies = Team(t, ArenaType.ARENA_TYPE_AREA_OF_DAY);
            return f.enemies.Count == 0 ? Result.E_ARENA_ENEMY_NOT_EXIST : 0;
        }

        /// <summary>A boss (by schedule id, sent as the level) while its schedule is open: the boss of its pve_gladiator.</summary>
        Result BossEnemies(Fight f)
        {
            List<XElement> schedules = BossSchedules;
            if (f.level >= schedules.Count)
                return Result.E_ARENA_FAILED;
            int status = BossStatus(f.level);
            if (status != 1)
                return status == 0 ? Result.E_ARENA_BOSS_CLOSED : Result.E_ARENA_BOSS_DONE;
            f.boss = f.level;
            Gladiatus boss = Enemy((uint)schedules[(int)f.level].Attribute("boss"), 10);
            f.enemies.Add(boss);
            return 0;
        }

        /// <summary>A PvE fighter of the pve_gladiator config, its values growing with the level.</summary>
        Gladiatus Enemy(uint id, int level)
        {
            XElement c = accounts.data.pveGladiator.Descendants("gladiator").First(x => (uint)x.Attribute("id") == id);
            XElement show = c.Element("show");
            Gladiatus g = new Gladiatus
            {
                guid = accounts.NewGuid(), name = (string)c.Attribute("name"), gender = (uint)c.Attribute("sex"),
                type = Gladiatus.Type.WARRIOR, quality = Quality.QUALITY_NORMAL,
                speed = 40, attack = (uint)(10 + 2 * level), defence = (uint)(5 + level), hit = 10, dodge = 5, block = 20, block_rate = 5,
                crit = 150, crit_rate = 5, liveability = 100,
            };
            g.head.AddRange(new[] { (uint)show.Attribute("face"), (uint)show.Attribute("hair"), (uint)show.Attribute("beard") });
            for (int i = 0; i < 5; i++)
                g.parts.Add(new Gladiatus.PartProperty { hp = i == 4 ? 0u : (uint)(i == 0 ? 60 + 10 * level : 30 + 5 * level) });
            g.skills.AddRange(c.Elements("skill").Select(x => (uint)x.Attribute("id")));
            // Its configured pieces (an id by part, 0 for none), worn as a player's fighter wears
            // one: the client takes their look and values from equipitems, the armour from the parts.
            PadEquipments(g);
            foreach (XAttribute piece in c.Element("equip").Attributes().Where(a => (uint)a != 0))
            {
                Item item = Rules.NewEquipment((uint)piece);
                item.guid = accounts.NewGuid();
                int part = Rules.EquipPart(item.cfgindex);
                item.bagpos = -(part + 1);
                g.equipments[part] = item.guid;
                g.equipitems.Add(item);
                ItemRules.ApplyProps(g, item, 1);
            }
            return g;
        }

        /// <summary>
        /// The fight's end. The client computes the fight; its outcome is the side of the last
        /// recorded attack (the blow that ended it). A QTE's record (part WEAPON) is no attack.
        /// </summary>
        void OnArenaOperations(Session s, ArenaOperations ops)
        {
            Fight f;
            if (!fights.TryGetValue(ops.guid, out f) || f.account != s.account)
            {
                s.Send(new ArenaResult { result = (int)Result.E_ARENA_FAILED, type = ArenaType.ARENA_TYPE_BLACK });
                return;
            }
            fights.Remove(ops.guid);
            Player p = s.account.player;
            List<ArenaOperations.Operation> attacks = ops.operations.Where(o => o.part != Gladiatus.PartType.WEAPON).ToList();
            bool win = attacks.Count > 0 && attacks[attacks.Count - 1].op_index < f.home.Count;
            ArenaResult r = new ArenaResult { result = win ? 0 : (int)Result.E_ARENA_FAILED, type = f.type };
            switch (f.type)
            {
                case ArenaType.ARENA_TYPE_BLACK:
                    PveResult(p, f, win, attacks.Count(o => o.op_index >= f.home.Count), r);
                    break;
                case ArenaType.ARENA_TYPE_AREA_OF_DAY:
                    PvpResult(p, f, win, r);
                    break;
                case ArenaType.ARENA_TYPE_BOSS:
                    // The damage done: each home attack counts its attacker's attack, up to the boss's hit points left.
                    uint damage = (uint)Math.Min(BossHpLeft(f.boss), (ulong)attacks.Where(o => o.op_index < f.home.Count).Sum(o => (long)f.home[o.op_index].attack));
                    AddBossDamage(s.account, f.boss, damage);
                    uint rank, total;
                    BossStanding(s.account, f.boss, out rank, out total);
                    r.result = 0;
                    r.rank = (int)damage;
                    r.pvp_rank = (int)total;
                    break;
            }
            // A lost fight injures the team: each fighter leaves it to be treated.
            if (!win)
                foreach (Gladiatus g in f.home)
                {
                    g.state = Gladiatus.State.TREAT;
                    g.liveability = g.liveability > 10 ? g.liveability - 10 : 0;
                    g.battle_type = g.battle_team_pos = 0;
                    g.train_time_or_target = 300;
                    r.guids.Add(g.guid);
                    r.treat_times.Add(300);
                    r.liveabilities.Add(g.liveability);
                }
            Wear(p, f, r);
            s.Send(r);
        }

        /// <summary>
        /// A PvE win scores 100 less 5 for each enemy attack and rewards by the level's place; a
        /// score at silver or better opens the next level, as the client moves on.
        /// </summary>
        void PveResult(Player p, Fight f, bool win, int enemyAttacks, ArenaResult r)
        {
            r.pve_location = (int)f.location;
            r.pve_level = (int)f.level;
            if (!win)
                return;
            List<XElement> levels = accounts.data.pveMap.Descendants("level").ToList();
            XElement level = levels.First(l => (uint)l.Parent.Attribute("id") == f.location && (uint)l.Attribute("id") == f.level);
            int index = levels.IndexOf(level);
            r.rank = Math.Max(0, 100 - 5 * enemyAttacks);
            r.reward = new Reward { coin = (uint)(100 * (index + 1)), exp = (uint)(20 * (index + 1)) };
            Give(f.account, r.reward);
            if (r.rank >= (int)level.Attribute("silver_rank") && p.pve_location == f.location && p.pve_level == f.level)
            {
                if (level.Parent.Elements("level").Count() > f.level)
                    p.pve_level++;
                else if (levels.Any(l => (uint)l.Parent.Attribute("id") == f.location + 1))
                {
                    p.pve_location++;
                    p.pve_level = 1;
                }
            }
            if (p.pve_ranks[index] < r.rank)
                p.pve_ranks[index] = (uint)r.rank;
        }

        /// <summary>A PvP win takes the rival's place when it ranks higher (a rank of 0 is unranked).</summary>
        void PvpResult(Player p, Fight f, bool win, ArenaResult r)
        {
            Player t = f.target.player;
            p.pvp_battle_count++;
            if (win)
            {
                p.pvp_battle_success_count++;
                p.pvp_battle_streak_success_count++;
                if (p.pvp_rank == 0 || t.pvp_rank < p.pvp_rank)
                {
                    uint mine = p.pvp_rank;
                    p.pvp_rank = t.pvp_rank;
                    t.pvp_rank = mine;
                }
            }
            else
                p.pvp_battle_streak_success_count = 0;
            r.pvp_rank = (int)p.pvp_rank;
        }

        /// <summary>
        /// Every item worn in the fight loses 1 wear (five entries a home fighter); one worn out
        /// leaves the fighter and the bag. PvP gear wears at the round's end (EndPvpRound) instead.
        /// </summary>
        static void Wear(Player p, Fight f, ArenaResult r)
        {
            uint loss = f.type == ArenaType.ARENA_TYPE_AREA_OF_DAY ? 0u : 1u;
            foreach (Gladiatus g in f.home)
                for (int slot = 0; slot < 5; slot++)
                    r.wearLost.Add(slot < g.equipments.Count ? (int)Wear(p, g, slot, loss) : 0);
        }
    }
}
