/*
 * Keeps the client copy of the player's state: gladiators, slave market, arena teams, mining,
 * crafting, currency, missions, mail, sign-in and friends. Init registers one handler per server
 * message and pairs each request type with its reply type. onPlayer then replaces everything from
 * the login snapshot. Public request methods only send messages; the matching reply handler later
 * changes state, deducts costs and fires the C# events that UI code listens to. Server durations
 * are stored as absolute Time.realtimeSinceStartup values, so "finished" means the stored time is
 * at or before the current realtimeSinceStartup.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;
using Beltefen;

namespace Game
{
    public class PlayerManager : IManager
    {
        public enum BattleEndOp
        {
            BEO_NORMAL = 0,
            BEO_RESTART,
            BEO_NEXT
        }
        public BattleEndOp battleEndOp = BattleEndOp.BEO_NORMAL;
        private ulong _guid;
        /// <summary>
        /// Every gladiator the player holds, keyed by guid, including artifact-quality ones, which
        /// are counted as friend gladiators. Code that adds or removes entries raises
        /// onGladiatorAdded or onGladiatorRemoved, and that is what attaches or detaches
        /// state-change forwarding.
        /// </summary>
        private Dictionary<ulong, GladiatorData> _gladiators = new Dictionary<ulong, GladiatorData>();
        /// <summary>
        /// Slave market offers keyed by guid. onPlayer and onSlaveList replace the whole map, and
        /// onSlaveBuyReply removes the entry that was bought.
        /// </summary>
        private Dictionary<ulong, GladiatorData> _slaves = new Dictionary<ulong, GladiatorData>();
        /// <summary>
        /// The IRONWORKER subset of _gladiators. onPlayer rebuilds it and onJobReply keeps it in
        /// step; UpdateMakingAndMining scans only this map.
        /// </summary>
        private Dictionary<ulong, GladiatorData> _ironworkers;
        /// <summary>
        /// Arena teams indexed [battle_type, battle_team_pos]: two teams of five slots, where null
        /// means an empty slot. onPlayer seats each BATTLE gladiator in the slot its own battle
        /// fields name.
        /// </summary>
        GladiatorData[,] _team_members = new GladiatorData[2, 5];
        /// <summary>
        /// Absolute realtimeSinceStartup at which the slave market refreshes. The server sends
        /// seconds remaining, and the current time is added to them.
        /// </summary>
        public float _next_slave_refresh_time;
        public float _slave_refresh_interval;
        private bool _show_making_result = false;
        public List<uint> _decorate;
        /// <summary>
        /// Absolute realtimeSinceStartup for the next mission refresh, set in onPlayer either from
        /// an extra pve rank entry or from the next local midnight.
        /// </summary>
        public float _mission_refresh_time = 0;
        public List<Beltefen.Mission> _missions;

        /// <summary>
        /// The latest arena rank result waiting to be shown. OnPvpRankResult sets it and
        /// ProcessPvpRankResult clears it after showing it.
        /// </summary>
        PvpRankResult pvpRankResult;
        /// <summary>
        /// Queue of arena notices shown one message box at a time. OnPvpRankNotify pops the head
        /// each time a box closes.
        /// </summary>
        List<string> pvpRankResultNotify = new List<string>();
        public List<Mail> _mails = new List<Mail>();

        private ulong _coin;
        private ulong _diamonds;
        private uint _slave_count;

        private string _name;
        private byte _gender;
        private string _head;
        private uint _level;
        private uint _exp;
        /// <summary>
        /// _levelup_exp[n] is the exp needed at level n. Index 0 is unused, and Length - 1 is the
        /// maximum level.
        /// </summary>
        private uint[] _levelup_exp;

        private uint _pve_location;
        private uint _pve_level;
        public uint pvp_rank;
        public uint pvp_battle_count;
        public uint pvp_battle_success_count;
        public uint pvp_battle_streak_success_count;
        public Beltefen.ArenaType lastBattleType = Beltefen.ArenaType.ARENA_TYPE_INVALID;
        public uint pve_gold_rank;
        /// <summary>
        /// The first map_level.sg_level_count entries are per-level ranks. An extra entry, when
        /// present, holds the seconds until mission refresh.
        /// </summary>
        private List<uint> _pve_ranks;

        /// <summary>
        /// Stat values indexed by stat id; OnStatUpdate patches them in place.
        /// </summary>
        public List<uint> mission_stat;

        /// <summary>
        /// Active mining jobs keyed by mining point. A point holds at most one job, because
        /// Dictionary.Add throws on a repeated key.
        /// </summary>
        Dictionary<uint, Mining> _mining;

        // reward need refresh
        public uint reward;

        /// <summary>
        /// Number of gladiators in TREAT, DEAD or CURED state as counted at load. The
        /// treat_gladiator setter fires onTreatUpdate on every write.
        /// </summary>
        private uint _treat_gladiator;
        /// <summary>
        /// Gladiator count per Gladiatus.Type, indexed by the enum's integer value. onPlayer
        /// allocates five slots.
        /// </summary>
        private uint[] _gladiator_type_count;
        
        /// <summary>
        /// Nonzero when an arena reward is waiting. onPlayer copies pvp_index into it, and
        /// ProcessPvpRankResult sets it to 1.
        /// </summary>
        public uint pvp_has_reward;
        public uint lastBattleLocation;
        public uint lastBattleLevel;

        bool _can_signin;
        /// <summary>
        /// Eight sign-in reward items copied from the snapshot; OnSigninUpdate can replace one
        /// entry.
        /// </summary>
        public uint[] signin_reward_item = new uint[8];
        /// <summary>
        /// Up to three sign-in option items; onPlayer zeroes any slot the snapshot does not fill.
        /// </summary>
        public uint[] signin_option_item = new uint[3];
        public uint signin_change_pos;
        public uint signin_old_reward;

        /// <summary>
        /// Server clock minus local clock. Adding it to DateTime.Now gives server time.
        /// </summary>
        public TimeSpan system_time_diff;

        public uint boss_id;
        public uint boss_schedule_id;
        public uint boss_rank;
        public ulong boss_damage;
        /// <summary>
        /// Tunable defaults. InitCost overwrites them from config whenever player data arrives.
        /// Times are in seconds, and a cost type of 1 means diamonds while any other value means
        /// coin, matching GetMoney.
        /// </summary>
        public uint sg_slave_refresh_time = 6 * 60 * 60;
        public uint sg_slave_refresh_cost = 480;
        public uint sg_slave_refresh_cost_type = 1;
        public uint sg_speedup_base_cost = 5;
        public uint sg_speedup_delta_cost = 5;
        public uint sg_speedup_base_time = 5 * 60;
        public uint sg_speedup_delta_time = 5 * 60;
        public uint sg_speedup_cost_type = 1;
        public uint sg_revive_cost = 20;
        public uint sg_revive_cost_type = 1;
        public float sg_coin_diamonds_exchange_rate = 50.0f;
        public float sg_boss_qte_force_block_rate = 0.4f;
        public uint sg_signin_opt_cost = 500;
        public uint sg_signin_opt_cost_type;
        public uint sg_shop_coin_start_page = 1;
        public uint sg_shop_diamonds_start_page;

        public Dictionary<ulong, Friend> friends;
        public uint friend_request_count;

        public ulong owner = 0;
        public string owner_name;
        public uint gs;
        public uint money;
        /// <summary>
        /// lock_time and rest_time hold absolute realtimeSinceStartup values, or 0 when unset;
        /// rest_total_time stays a plain duration.
        /// </summary>
        public float lock_time = 0;
        public float rest_time = 0;
        public float rest_total_time = 0;

        /// <summary>
        /// Number of artifact-quality gladiators in _gladiators. Writing through the
        /// friend_gladiator property fires OnFriendGladiatorChanged.
        /// </summary>
        private uint _friend_gladiator;
        
        /// <summary>
        /// Bitmask of opened home icons: bit n belongs to the IconId with value n. onPlayer seeds
        /// it from guide_stage.
        /// </summary>
        uint icon_;

        public float pvp_over_time;

        //count of slave refresh
        private int _slave_refresh_count;
        /// <summary>
        /// Finished but uncollected mining and making jobs. UpdateMakingAndMining recomputes these
        /// counts and onPlayer seeds them.
        /// </summary>
        private int _mining_finish_count;
        private int _making_finish_count;

        /// <summary>
        /// Next free buy_index, and next free type_index per type, for non-artifact gladiators.
        /// onPlayer sets each to one past the highest index seen, and the rebuild methods compact
        /// them once they reach 65535.
        /// </summary>
        public uint gladiator_buy_index = 0;
        public uint[] gladiator_type_index;
        public int pay_channel = 0;

        private static MessageBox.OnButtonClicked gf;

        static ulong sg_friend_gladiator_id_mask = 0xf000000000000000;

        /// <summary>
        /// Forwards each added gladiator's state changes as onGladiatorStateUpdated.
        /// OnGladiatorRemoved detaches the handler again, so a removed gladiator stops reporting.
        /// </summary>
        void OnGladiatorAdded(GladiatorData gd)
        {
            gd.onStateChanged += OnGladiatorStateChanged;
        }

        void OnGladiatorRemoved(GladiatorData gd)
        {
            gd.onStateChanged -= OnGladiatorStateChanged;
        }

        void OnGladiatorStateChanged(GladiatorData gd, Gladiatus.State newState, Gladiatus.State oldState)
        {
            if (onGladiatorStateUpdated != null)
            {
                onGladiatorStateUpdated(gd);
            }
        }

        /// <summary>
        /// Subscribes to this manager's own add/remove events, registers every server message
        /// handler, and pairs request types with reply types on the network layer. It must run
        /// before the player snapshot arrives so that onPlayer and the reply handlers receive their
        /// messages.
        /// </summary>
        public void Init()
        {
            onGladiatorAdded += OnGladiatorAdded;
            onGladiatorRemoved += OnGladiatorRemoved;

            //register network handler
            Game.network.Register<Player>(onPlayer);
            Game.network.Register<SlaveList>(onSlaveList);
            Game.network.Register<SlaveBuyReply>(onSlaveBuyReply);
            Game.network.Register<TrainReply>(onTrainReply);
            Game.network.Register<TrainFinishReply>(onTrainFinishReply);
            Game.network.Register<TrainCancelReply>(onTrainCancelReply);

            Game.network.Register<JobReply>(onJobReply);

            Game.network.Register<MiningReply>(onMiningReply);
            Game.network.Register<MiningFinishReply>(onMiningFinishReply);

            Game.network.Register<MakingReply>(onMakingReply);
            Game.network.Register<MakingResultReply>(onMakingResultReply);
            Game.network.Register<MakingCancelReply>(onMakingCancelReply);
            Game.network.Register<MakingFinishReply>(onMakingFinishReply);

            Game.network.Register<GameMasterCommandAddEquipItemReply>(onGmAddEquipReply);

            Game.network.Register<ReviveReply>(OnReviveReply);
            Game.network.Register<UseTreatItemReply>(onUseTreatItemReply);
            Game.network.Register<TreatFinishReply>(onTreatFinishReply);
            Game.network.Register<BuryReply>(onBuryReply);
            Game.network.Register<CuredFinishReply>(onCuredFinishReply);

            Game.network.Register<ArenaBattleChangeMemeberReply>(OnArenaTeamChangedReply);
            Game.network.Register<DropSkillReply>(OnDropSkillReply);

            Game.network.Register<Mails>(OnMails);
            Game.network.Register<Mail>(OnMail);
            Game.network.Register<MailItemReply>(OnMailItemReply);

            Game.network.Register<DecorateReply>(OnDecorateReply);

            Game.network.Register<ReceiveRewardReply>(OnReceiveRewardReply);
            Game.network.Register<MissionUpdate>(OnMissionUpdate);

            Game.network.Register<KickNotify>(OnKickNotify);

            Game.network.Register<GladiatorChangeNameReply>(OnChangeGladiatorNameReply);

            Game.network.Register<StatUpdate>(OnStatUpdate);

            Game.network.Register<PvpRankResult>(OnPvpRankResult);

            Game.network.Register<SigninUpdate>(OnSigninUpdate);

            Game.network.Register<FriendList>(OnFriendList);
            Game.network.Register<Friend>(OnFriend);
            Game.network.Register<FriendFinishNap>(OnFriendFinishNap);
            Game.network.Register<FriendGladRemove>(OnFriendGladRemoved);

            //register network request and reply
            Game.network.RegisterRequestReply(typeof(SlaveRefresh), typeof(SlaveList));
            Game.network.RegisterRequestReply(typeof(SlaveBuyRequest), typeof(SlaveBuyReply));

            Game.network.RegisterRequestReply(typeof(TrainRequest), typeof(TrainReply));
            Game.network.RegisterRequestReply(typeof(TrainFinishRequest), typeof(TrainFinishReply));
            Game.network.RegisterRequestReply(typeof(TrainCancelRequest), typeof(TrainCancelReply));

            Game.network.RegisterRequestReply(typeof(JobRequest), typeof(JobReply));

            Game.network.RegisterRequestReply(typeof(MiningRequest), typeof(MiningReply));
            Game.network.RegisterRequestReply(typeof(MiningFinishRequest), typeof(MiningFinishReply));

            Game.network.RegisterRequestReply(typeof(MakingRequest), typeof(MakingReply));
            Game.network.RegisterRequestReply(typeof(MakingResultRequest), typeof(MakingResultReply));
            Game.network.RegisterRequestReply(typeof(MakingCancelRequest), typeof(MakingCancelReply));
            Game.network.RegisterRequestReply(typeof(MakingFinishRequest), typeof(MakingFinishReply));

            Game.network.RegisterRequestReply(typeof(ReviveRequest), typeof(ReviveReply));
            Game.network.RegisterRequestReply(typeof(UseTreatItemRequest), typeof(UseTreatItemReply));
            Game.network.RegisterRequestReply(typeof(TreatFinishRequest), typeof(TreatFinishReply));
            Game.network.RegisterRequestReply(typeof(BuryRequest), typeof(BuryReply));
            Game.network.RegisterRequestReply(typeof(CuredFinishRequest), typeof(CuredFinishReply));
            Game.network.RegisterRequestReply(typeof(ArenaBattleChangeMemberRequest), typeof(ArenaBattleChangeMemeberReply));
            Game.network.RegisterRequestReply(typeof(DropSkillRequest), typeof(DropSkillReply));

            Game.network.RegisterRequestReply(typeof(MailItemRequest), typeof(MailItemReply));

            Game.network.RegisterRequestReply(typeof(DecorateRequest), typeof(DecorateReply));

            Game.network.RegisterRequestReply(typeof(ReceiveRewardRequest), typeof(ReceiveRewardReply));

            Game.network.RegisterRequestReply(typeof(GladiatorChangeNameRequest), typeof(GladiatorChangeNameReply));
        }

        /// <summary>
        /// Loads the levelup config XML into _levelup_exp. A missing asset or a parse error is
        /// logged and leaves the table unchanged. Each child of a levelup element supplies exp_need
        /// for the next level starting at 1, so three children give a length-4 array with max level
        /// 3.
        /// </summary>
        public void LoadLevelUpInfo()
        {
            TextAsset data = Game.resource.GetConfig("levelup");
            if (data == null)
            {
                Debug.LogError("levelup data not exist");
                return;
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(data.text);
            }
            catch (Exception e)
            {
                Debug.LogError("levelup data parse failed:" + e.ToString());
                return;
            }

            try
            {
                XmlNodeList xml = doc.GetElementsByTagName("levelup");
                foreach (XmlNode xe in xml)
                {
                    // The array is reallocated for each levelup element, so when several exist the
                    // last one wins.
                    _levelup_exp = new uint[xe.ChildNodes.Count + 1];
                    int level = 1;
                    for (XmlNode n = xe.FirstChild; n != null; n = n.NextSibling)
                    {
                        // A child without exp_need, or with a non-numeric value, throws. The catch
                        // logs it and leaves a partly filled array.
                        _levelup_exp[level++] = Convert.ToUInt32(n.Attributes["exp_need"].Value);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("levelup data load failed:" + e.ToString() + " \n " + e.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Returns null for an unknown guid instead of throwing.
        /// </summary>
        public GladiatorData FindGladiator(ulong guid)
        {
            if (_gladiators.ContainsKey(guid))
            {
                return _gladiators[guid];
            }
            return null;
        }

        /// <summary>
        /// Linear scan that returns the first gladiator whose name matches exactly, or null.
        /// onPlayer uses it to match friend GS changes by name.
        /// </summary>
        public GladiatorData FindGladiatorByName(string name)
        {
            foreach (KeyValuePair<ulong, GladiatorData> pair in _gladiators)
            {
                if (pair.Value.name == name)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        public int getGladiatorCount()
        {
            return _gladiators.Count;
        }

        public Dictionary<ulong, GladiatorData> getGladiators()
        {
            return _gladiators;
        }

        /// <summary>
        /// Comparer that places artifact-quality gladiators after all others and orders artifacts
        /// among themselves by guid. Other gladiators are ordered by the type_index difference: 2
        /// against 5 gives -3, so 2 sorts first, and equal indices return 0.
        /// </summary>
        public static int SortByTypeIndexWithFriend(GladiatorData l, GladiatorData r)
        {
            if (l.quality == Quality.QUALITY_ARTIFACT || r.quality == Quality.QUALITY_ARTIFACT)
            {
                if (l.quality == r.quality)
                {
                    return l.guid < r.guid ? -1 : 1;
                }
                return (l.quality == Quality.QUALITY_ARTIFACT) ? 1 : -1;
            }
            return (int)(l.type_index - r.type_index);
        }
        /// <summary>
        /// Same ordering as SortByTypeIndexWithFriend, but keyed on buy_index.
        /// </summary>
        public static int SortByBuyIndexWithFriend(GladiatorData l, GladiatorData r)
        {
            if (l.quality == Quality.QUALITY_ARTIFACT || r.quality == Quality.QUALITY_ARTIFACT)
            {
                if (l.quality == r.quality)
                {
                    return l.guid < r.guid ? -1 : 1;
                }
                return (l.quality == Quality.QUALITY_ARTIFACT) ? 1 : -1;
            }
            return (int)(l.buy_index - r.buy_index);
        }
        /// <summary>
        /// A new list of all gladiators sorted by buy_index with artifacts last. Callers can
        /// reorder it without touching _gladiators.
        /// </summary>
        public List<GladiatorData> getAllGladiators()
        {
            List<GladiatorData> gds = new List<GladiatorData>();
            foreach (GladiatorData gd in _gladiators.Values)
            {
                gds.Add(gd);
            }
            gds.Sort(SortByBuyIndexWithFriend);
            return gds;
        }
        /// <summary>
        /// Gladiators of one type. Trainers sort by buy_index and every other type by type_index;
        /// artifacts come last in both cases.
        /// </summary>
        public List<GladiatorData> getGladiators(Gladiatus.Type type)
        {
            List<GladiatorData> gds = new List<GladiatorData>();
            foreach (GladiatorData gd in _gladiators.Values)
            {
                if (type != gd.type)
                {
                    continue;
                }
                gds.Add(gd);
            }
            if (type == Gladiatus.Type.TRAINER)
            {
                gds.Sort(SortByBuyIndexWithFriend);
            }
            else
            {
                gds.Sort(SortByTypeIndexWithFriend);
            }
            return gds;
        }
        public Dictionary<ulong, GladiatorData> getSlaves()
        {
            return _slaves;
        }
        /// <summary>
        /// Rebuilds the whole client state from the login snapshot, then either starts the guide or
        /// enters the home procedure. Coin, diamonds and slave count are written to their backing
        /// fields, so their change events do not fire here.
        /// </summary>
        void onPlayer(dorvaVik.Network.Connection conn, Player player)
        {
            Debug.Log("got player data " + player + "@" + Time.realtimeSinceStartup);
            // Config tunables are refreshed on every snapshot, before any cost is computed.
            InitCost();

            lastBattleType = Beltefen.ArenaType.ARENA_TYPE_INVALID;

            _guid = player.guid;
            // Team slots, type counts and index counters are recreated so nothing carries over
            // from an earlier snapshot.
            _team_members = new GladiatorData[2, 5];
            _gladiator_type_count = new uint[5];
            _friend_gladiator = 0;
            _gladiators.Clear();
            treat_gladiator = 0;
            _ironworkers = new Dictionary<ulong, GladiatorData>();
            _making_finish_count = 0;
            
            gladiator_type_index = new uint[5];
            gladiator_buy_index = 0;

            List<GladiatorData> trainees = new List<GladiatorData>();
            foreach (Gladiatus glad in player.gladiatus)
            {
                GladiatorData gd = new GladiatorData(glad);
                _gladiators.Add(gd.guid, gd);
                if (onGladiatorAdded != null)
                {
                    onGladiatorAdded(gd);
                }
                Debug.Log("add gladiatus: " + gd.guid + " " + gd.name + " " + gd.buy_index + " " + gd.type_index);
                // Keeps one past the largest index seen: buy indices 0, 4, 2 leave
                // gladiator_buy_index at 5. The same rule applies per type for type_index.
                if (gd.buy_index >= gladiator_buy_index)
                {
                    gladiator_buy_index = gd.buy_index + 1;
                }
                if (gd.type_index >= gladiator_type_index[(int)gd.type])
                {
                    gladiator_type_index[(int)gd.type] = gd.type_index + 1;
                }
                if (gd.state == Gladiatus.State.BATTLE)
                {
                    _team_members[gd.battle_type,gd.battle_team_pos] = gd;
                }
                if (gd.type == Gladiatus.Type.TRAINER)
                {
                    trainees.Add(gd);
                }
                if (gd.type == Gladiatus.Type.IRONWORKER)
                {
                    _ironworkers.Add(gd.guid, gd);
                    // Making jobs that are already due when the snapshot loads count as ready at
                    // once.
                    if (gd.state == Gladiatus.State.MAKING && 
                        gd.progress_finish_time <= Time.realtimeSinceStartup)
                    {
                        _making_finish_count += 1;
                    }
                }
                // TREAT, DEAD and CURED all count toward treat_gladiator. Each increment goes
                // through the setter, so onTreatUpdate fires once per gladiator.
                if (gd.state == Gladiatus.State.TREAT
                    || gd.state == Gladiatus.State.DEAD
                    || gd.state == Gladiatus.State.CURED)
                {
                    treat_gladiator++;
                }
                _gladiator_type_count[(int)gd.type]++;
                if (gd.quality == Quality.QUALITY_ARTIFACT)
                {
                    _friend_gladiator++;
                }
            }

            // Trainer links are resolved only after every gladiator is loaded, because a target
            // can appear later in the list. A train_target missing from _gladiators throws
            // KeyNotFoundException.
            for (int i = 0; i < trainees.Count; i++)
            {
                if (trainees[i].train_target != 0)
                {
                    GladiatorData target = _gladiators[trainees[i].train_target];
                    target.trainer = trainees[i].guid;
                }
            }

             //slaves
            _slave_refresh_count = (int)player.slave_refresh_count;
            // slave_refresh is seconds remaining and is turned into an absolute time.
            _next_slave_refresh_time = player.slave_refresh + Time.realtimeSinceStartup;
            _slave_refresh_interval = player.slave_refresh_total;
            _slaves.Clear();
            foreach (Gladiatus gd in player.slaves)
            {
                GladiatorData data = new GladiatorData(gd);
                _slaves.Add(data.guid, data);
            }

            //items
            Game.bag.Reset();
            foreach (Beltefen.Item item in player.items)
            {
                Game.bag.AddItem(item, false);
            }

            //mining
            _mining_finish_count = 0;
            _mining = new Dictionary<uint, Mining>();
            foreach (Beltefen.Mining mining in player.minings)
            {
                Mining m = new Mining();
                m.id = mining.point;
                m.type = mining.type;
                // left_time is seconds remaining. A left_time of zero makes the job count as
                // finished immediately.
                m.finish_time = Time.realtimeSinceStartup + mining.left_time;
                if (m.finish_time <= Time.realtimeSinceStartup)
                {
                    _mining_finish_count += 1;
                }
                _mining.Add(m.id, m);
            }

            _coin = player.coin;
            _slave_count = player.slave;
            _diamonds = player.diamonds;

            _name = player.name;
            _gender = (byte)player.gender;
            // The head sprite name is a gender-chosen prefix (gender 0 picks the first) followed
            // by the head number padded to two digits, so head 7 gives the prefix plus 07.
            _head = string.Format((_gender == 0 ? "waman" : "man") + "{0:d2}", player.head);
            pay_channel = player.pay_channel;

            _level = player.level;
            _exp = player.exp;

            _pve_location = player.pve_location;
            _pve_level = player.pve_level;
            _pve_ranks = player.pve_ranks;
            // An entry beyond the per-level ranks carries the seconds until mission refresh.
            // Without it the refresh falls at the next local midnight.
            if (_pve_ranks.Count > map_level.sg_level_count)
            {
                _mission_refresh_time = Time.realtimeSinceStartup + _pve_ranks[(int)map_level.sg_level_count];
            }
            else
            {
                // Stripping the time of day gives today's local midnight, and one day is added. At
                // 22:30 local time the difference is 1.5 hours, so the refresh lands 5400 s from
                // now.
                DateTime dt = DateTime.Now;
                dt = dt.AddHours(-dt.Hour);
                dt = dt.AddMinutes(-dt.Minute);
                dt = dt.AddSeconds(-dt.Second);
                dt = dt.AddMilliseconds(-dt.Millisecond);
                dt = dt.AddDays(1);
                TimeSpan next = dt - DateTime.Now;
                _mission_refresh_time = Time.realtimeSinceStartup + (float)next.TotalSeconds;
            }

            pve_gold_rank = 0;
            // Counts levels whose rank reaches the level's gold_rank. _pve_ranks needs at least
            // sg_level_count entries and the arena levels must be loaded, or the indexing throws.
            for (int i = 0; i < map_level.sg_level_count; ++i)
            {
                map_level map_i = Game.arena.pve_levels[i];
                if (_pve_ranks[i] >= map_i.gold_rank)
                {
                    pve_gold_rank++;
                }
            }

            pvp_has_reward = player.pvp_index;
            pvp_rank = player.pvp_rank;
            pvp_battle_count = player.pvp_battle_count;
            pvp_battle_success_count = player.pvp_battle_success_count;
            pvp_battle_streak_success_count = player.pvp_battle_streak_success_count;
            // A pending reward means the PVP_REWARD alarm is no longer needed.
            if (pvp_has_reward != 0)
            {
                Game.UnregisterAlarm("PVP_REWARD");
            }

            //mission
            _mails = player.mail;
            _decorate = player.decorate;
            _missions = player.missions;
            // reward counts missions that are finished but not yet received; UpdateMission keeps
            // it current afterwards.
            reward = 0;
            if (_missions != null)
            {
                for (int i = 0; i < _missions.Count; i++)
                {
                    Beltefen.Mission mission = _missions[i];
                    if (mission.finished && !mission.received)
                    {
                        ++reward;
                    }
                }
            }
            mission_stat = player.stat_data;

            //sign
            _can_signin = player.can_signin;
            // Exactly eight reward entries are copied, so signin_rewards needs at least eight.
            // signin_options may hold at most three, and slots past the ones sent are zeroed.
            for (int i = 0; i < signin_reward_item.Length; ++i)
            {
                signin_reward_item[i] = player.signin_rewards[i];
            }
            for (int i = 0; i < player.signin_options.Count; ++i)
            {
                signin_option_item[i] = player.signin_options[i];
            }
            for (int i = player.signin_options.Count; i < signin_option_item.Length; ++i)
            {
                signin_option_item[i] = 0;
            }
            signin_change_pos = player.signin_change_pos;
            signin_old_reward = player.signin_old_reward;

            // system_now is seconds since a fixed epoch. Seconds times 10^7 gives 100 ns TimeSpan
            // ticks: 60 becomes 600,000,000 ticks, which is 60 s. The resulting offset from the
            // local clock feeds GetServerDayMinute.
            ulong now = player.system_now;
            DateTime start = new DateTime(1400, 1, 1, 0, 0, 0);
            TimeSpan delta = new TimeSpan((long)now * 1000L * 1000L * 10L);
            DateTime system_now = start + delta;

            system_time_diff = system_now - DateTime.Now;

            owner = player.owner;
            owner_name = player.owner_string;
            gs = player.gs;
            money = player.money;
            // Lock and rest durations become absolute times, and 0 stays 0, meaning none.
            lock_time = player.lock_time == 0 ? 0 : Time.realtimeSinceStartup + player.lock_time;
            rest_time = player.rest_time == 0 ? 0 : Time.realtimeSinceStartup + player.rest_time;
            rest_total_time = player.rest_total_time;

            Game.notice.ParsePlayerNotice(player.notice, player.activity);

            // Friend GS changes queue arena notices that ProcessPvpRankResult shows later. A name
            // no longer among the gladiators queues a bought-away notice. A positive gs queues a
            // stronger notice and a negative one a weaker notice, with |gs| selecting the
            // friend_gladiator config whose gs is displayed; gs 0 queues nothing.
            pvpRankResultNotify.Clear();
            for (int i = 0; i < player.friend_gs.Count; ++i)
            {
                Beltefen.Player.FriendGs change = player.friend_gs[i];
                var friend_gladiator_found = FindGladiatorByName(change.name);

                if (friend_gladiator_found == null)
                {
                    pvpRankResultNotify.Add("好友角斗士" + change.name + "被其他人买走了");
                }
                else
                {
                    if (change.gs != 0)
                    {
                        friend_gladiator fg = Game.arena.GetFriendGladiator((uint)Mathf.Abs(change.gs));

                        if (change.gs > 0)
                        {
                            pvpRankResultNotify.Add("好友角斗士" + change.name + "实力变强了，当前GS " + fg.gs);
                        }
                        else
                        {
                            pvpRankResultNotify.Add("好友" + change.name + "昨日未登录，角斗士实力变弱了，当前GS " + fg.gs);
                        }
                    }
                }
            }

            // guide_stage doubles as the icon mask. A value of -1 casts to all bits set, so every
            // icon reads as opened; it also means no guide runs, so the home procedure starts
            // directly.
            icon_ = (uint)player.guide_stage;
            Debug.Log("icon mask is " + icon_);

            if (player.guide_stage != -1)
            {
                Game.guide = new GuideManager(player.guide_stage);
                Game.guide.Init();
            }
            else
            {
                Game.procedure.ChangeProcedure("home", "home");
            }
            channelInterface.OnPlayerLoaded();
            Umeng.GA.ProfileSignIn(guid.ToString());
        }

        /// <summary>
        /// Minutes elapsed since midnight in server time: a server time of 13:45 gives 825.
        /// </summary>
        public uint GetServerDayMinute()
        {
            DateTime local = DateTime.Now;
            DateTime server = local + system_time_diff;
            DateTime prime_chengdu = new DateTime(server.Year, server.Month, server.Day);
            return (uint)(server - prime_chengdu).TotalMinutes;
        }

        /// <summary>
        /// Applies a slave market refresh; a nonzero result is only logged. On success it charges
        /// the paid amount, restarts the timer when a positive interval arrives, replaces all
        /// offers, adds refresh_count to the refresh counter, notifies listeners, and passes the
        /// reply's public key to the network layer.
        /// </summary>
        void onSlaveList(dorvaVik.Network.Connection conn, SlaveList list)
        {
            if (list.result != 0)
            {
                Debug.Log("refresh slave list failed: " + list.result);
                return;
            }
            Debug.Log("refresh slave list: " + list.refresh_interval + " cost coin: " + list.coin);
        
            if (list.coin > 0)
            {
                // CostMoney deducts only when the balance covers the amount.
                CostMoney(sg_slave_refresh_cost_type, list.coin);
                Umeng.GA.Buy("SlaveRefresh", 1, list.coin);
                Umeng.Analytics.Event("SlaveRefresh");
            }
            
            if (list.refresh_interval > 0)
            {
                _next_slave_refresh_time = list.refresh_interval + Time.realtimeSinceStartup;
                _slave_refresh_interval = list.refresh_interval;
            }
            _slaves.Clear();
            foreach (Gladiatus gd in list.slaves)
            {
                GladiatorData data = new GladiatorData(gd);
                _slaves.Add(data.guid, data);
                Debug.Log("add slave: " + data.guid + " " + data.name);
            }
            if (list.refresh_count != 0)
            {
                // Goes through the property, which clamps at zero and fires
                // onSlaveRefreshCountUpdate.
                slave_refresh_count += list.refresh_count;
            }
            if (onSlaveListUpdate != null)
            {
                onSlaveListUpdate();
            }

            Game.network.SetPubKey(list.publickey);
        }

        /// <summary>
        /// Adds a gladiator received from the server and returns its data. For non-artifact
        /// gladiators the buy and type counters advance, compacting first at 65535; the new
        /// GladiatorData keeps the indices carried by glad. A guid already present makes
        /// Dictionary.Add throw. With notice set, a yellow on-screen notice shows the name.
        /// </summary>
        public GladiatorData AddGladiator(Gladiatus glad, bool notice = false)
        {
            if (glad.quality != Quality.QUALITY_ARTIFACT)
            {
                if (gladiator_buy_index >= 65535u)
                {
                    rebuild_gladiator_buy_index();
                }
                if (gladiator_type_index[(int)glad.type] >= 65535u)
                {
                    rebuild_gladiator_index(glad.type);
                }
                gladiator_buy_index++;
                gladiator_type_index[(int)glad.type] += 1u;
                Debug.Log("on glad add " + gladiator_buy_index + " " + gladiator_type_index[(int)glad.type]);                
            }
            GladiatorData gd = new GladiatorData(glad);
            _gladiators.Add(gd.guid, gd);
            if (onGladiatorAdded != null)
            {
                onGladiatorAdded(gd);
            }
            Debug.Log("add gladiatus: " + gd.guid + " " + gd.name + " " + gd.buy_index + " " + gd.type_index);
            _gladiator_type_count[(int)gd.type]++;
            if (notice)
            {
                Game.ShowNotice("获得 角斗士 - " + gd.name, Color.yellow);
            }
            return gd;
        }

        /// <summary>
        /// On success it removes the offer from the market, deducts coin, tells onSlaveBuy
        /// listeners, adds the bought gladiator, grants any exp through the bag and raises the
        /// guide event.
        /// </summary>
        void onSlaveBuyReply(dorvaVik.Network.Connection conn, SlaveBuyReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("buy slave:" + reply.guid + " failed:" + reply.result);
                return;
            }
            Debug.Log("buy slave:" + reply.guid + " cost:" + reply.coin);
            if (!_slaves.Remove(reply.guid))
            {
                Debug.Log("_slaves.Remove return false");
            }

            coin -= reply.coin;
            if (onSlaveBuy != null)
            {
                onSlaveBuy(reply.guid);
            }

            GladiatorData glad = AddGladiator(reply.glad);

            if (reply.exp > 0)
            {
                Game.bag.AddExp(reply.exp);
            }
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_SLAVE_BUYED);
            }
        }

        /// <summary>
        /// Request senders like this one only send the message; every state change waits for the
        /// matching reply handler.
        /// </summary>
        public void BuySlave(ulong key)
        {
            SlaveBuyRequest req = new SlaveBuyRequest();
            req.guid = key;
            Game.network.Send(req);
        }

        public void RefreshSlaveList()
        {
            SlaveRefresh req = new SlaveRefresh();
            Game.network.Send(req);
        }

        /// <summary>
        /// Starts training. It charges coin when money_type is 0 and diamonds otherwise, applies
        /// equipment wear, links trainer and trainee, sets the countdown, and registers a GLAD_
        /// alarm keyed by guid that finishing or cancelling later removes.
        /// </summary>
        void onTrainReply(dorvaVik.Network.Connection conn, TrainReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("train gladiatus " + reply.guid + " failed with result " + reply.result);
                // Result 141 gets its own message box; every other failure is only logged.
                if (reply.result == 141)
                {
                    Game.MsgBox("竞技场", "荣耀竞技场关闭中，暂时无法训练角斗士。", Game.MessageType.INFO);
                }
                return;
            }
            Debug.Log("train gladiatus " + reply.guid + " start with trainer " + reply.trainer + " with time " + reply.cost);
            if (reply.money != 0)
            {
                if (reply.money_type == 0)
                {
                    coin -= reply.money;
                }
                else
                {
                    diamonds -= reply.money;
                    // The analytics item is named by whole hours of training: a cost of 7200 s
                    // gives Train_2.
                    Umeng.GA.Buy("Train_" + reply.cost / 3600, 1, reply.money);
                }
            }

            GladiatorData trainee = _gladiators[reply.guid];
            // The team slot is freed first so team_member never holds a gladiator that is
            // training.
            if (trainee.state == Gladiatus.State.BATTLE)
            {
                team_member[trainee.battle_type, trainee.battle_team_pos] = null;
                trainee.battle_type = trainee.battle_team_pos = 0;
            }
            ProcessGladiatorWearLost(trainee, reply.wear_lost);

            if (reply.trainer != 0)
            {
                GladiatorData trainer = _gladiators[reply.trainer];
                trainer.train_target = trainee.guid;
                trainer.state = Gladiatus.State.TRAIN;
                trainee.trainer = reply.trainer;
            }
            trainee.progress_total_time = reply.cost;
            trainee.progress_finish_time = reply.cost + Time.realtimeSinceStartup;
            trainee.state = Gladiatus.State.TRAIN;

            Game.RegisterAlarm("GLAD_" + trainee.guid, (int)reply.cost, "训练完成", trainee.name + "完成了训练。");

            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_HOME_TRAIN_START);
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("quality", trainee.quality.ToString());
            param.Add("proplevel", trainee.prop_level.ToString());
			Umeng.Analytics.Event("Train", param);
        }

        /// <summary>
        /// Completes training, including a paid speed-up; failure codes 50, 59 and others each get
        /// a message box. On success the trainer returns to REST, the trained property gains value,
        /// any paid money is deducted, and an optional skill is learned or levelled. The result
        /// panel then opens, and the trainee returns to REST with its alarm removed.
        /// </summary>
        void onTrainFinishReply(dorvaVik.Network.Connection conn, TrainFinishReply reply)
        {
            if (reply.result != 0)
            {
                switch (reply.result)
                {
                    case 50: //coin not enough:
                        Game.MsgBox("加速失败", "金币不足，无法加速完成训练。", Game.MessageType.INFO);
                        break;
                    case 59: //diamond not enough
                        Game.MsgBox("加速失败", "蓝钻不足，无法加速完成训练。", Game.MessageType.INFO);
                        break;
                    default: //unknown error
                        Game.MsgBox("加速失败", "加速完成训练发生错误，错误码:" + reply.result, Game.MessageType.INFO);
                        break;
                }
                Debug.Log("train finish gladiatus " + reply.guid + " failed with result " + reply.result);
                return;
            }
            Debug.Log("train finish gladiatus " + reply.guid + " with trainer " + reply.trainer + " with prompt prop " + reply.prop + " with value " + reply.value);

            GladiatorData trainee = _gladiators[reply.guid];
            if (trainee.trainer != 0)
            {
                _gladiators[trainee.trainer].state = Gladiatus.State.REST;
                _gladiators[trainee.trainer].train_target = 0;
                trainee.trainer = 0;
            }
            if (reply.prop != GladiatusPropertyType.INVALID)
            {
                trainee.AddPropLevel((GladiatusPropertyType)reply.prop, (uint)reply.value);
            }
            if (reply.money != 0)
            {
                if (reply.money_type == 0)
                {
                    coin -= reply.money;
                }
                else
                {
                    diamonds -= reply.money;
                    Umeng.GA.Buy("TrainSpeedup", 1, reply.money);
                }
                Umeng.Analytics.Event("TrainSpeedup");
            }

            // A skill the trainee already has is re-levelled, with its effect moved from the old
            // level to the new. A new skill is appended with its effect applied while fewer than
            // five exist. With exactly five it becomes a sixth entry without the effect, and with
            // more than five it overwrites index 5. So four skills grow to five with the effect
            // applied.
            if (reply.skill != 0)
            {
                Skill skill = Game.skillmgr.GetSkill((uint)reply.skill);
                int i = 0;
                for (; i < trainee.skills.Count; ++i)
                {
                    if ((long)trainee.skills[i].skill.id == reply.skill)
                    {
                        trainee.ProcessSkillEffect(skill, (int)trainee.skills[i].level, reply.skillLevel);
                        trainee.skills[i].level = (uint)reply.skillLevel;
                        break;
                    }
                }
                if (i == trainee.skills.Count)
                {
                    SkillData skillData = new SkillData();
                    skillData.skill = skill;
                    skillData.level = 0;
                    if(trainee.skills.Count <= 5)
                    {
                        if(trainee.skills.Count < 5)
                        {
                            trainee.ProcessSkillEffect(skill, -1, 0);
                        }
                        trainee.skills.Add(skillData);
                    }
                    else
                    {                        
                        trainee.skills[5] = skillData;
                    }
                }
            }

            trainResultPanel.instance.ShowResult(reply);

            trainee.progress_total_time = 0;
            trainee.progress_finish_time = 0;
            trainee.state = Gladiatus.State.REST;
            Game.UnregisterAlarm("GLAD_" + trainee.guid);
        }

        /// <summary>
        /// Undoes a training: frees the trainer, clears the countdown, returns the trainee to REST
        /// and removes the alarm. No money is changed here.
        /// </summary>
        void onTrainCancelReply(dorvaVik.Network.Connection conn, TrainCancelReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("train cancel gladiatus " + reply.guid + " failed with result " + reply.result);
                return;
            }
            Debug.Log("train cancel gladiatus " + reply.guid);
            GladiatorData trainee = _gladiators[reply.guid];
            if (trainee.trainer != 0)
            {
                _gladiators[trainee.trainer].state = Gladiatus.State.REST;
                _gladiators[trainee.trainer].train_target = 0;
                trainee.trainer = 0;
            }
            trainee.progress_total_time = 0;
            trainee.progress_finish_time = 0;
            trainee.state = Gladiatus.State.REST;


            Game.UnregisterAlarm("GLAD_" + trainee.guid);
            Umeng.Analytics.Event("TrainCancel");
        }

        public void TrainGladiatus(ulong trainee, ulong trainer, TrainType type)
        {
            TrainRequest req = new TrainRequest();
            req.guid = trainee;
            req.trainer = trainer;
            req.type = type;
            Game.network.Send(req);
        }

        public void FinishTrainGladiatus(ulong trainee)
        {
            TrainFinishRequest req = new TrainFinishRequest();
            req.guid = trainee;
            Game.network.Send(req);
        }

        public void EndTrainGladiatus(ulong trainee)
        {
            TrainEndRequest req = new TrainEndRequest();
            req.guid = trainee;
            Game.network.Send(req);
        }

        public void CancelTrainGladiatus(ulong trainee)
        {
            TrainCancelRequest req = new TrainCancelRequest();
            req.guid = trainee;
            Game.network.Send(req);
        }

        /// <summary>
        /// Moves gladiators to a new job. Success requires exactly one result entry equal to 0;
        /// otherwise every result is logged and a failure notice is shown. onPreJobChange and
        /// onPostJobChange bracket the whole batch.
        /// </summary>
        void onJobReply(dorvaVik.Network.Connection conn, JobReply reply)
        {
            if (reply.result.Count != 1 || reply.result[0] != 0)
            {
                for (int i = 0; i < reply.result.Count; ++i)
                {
                    Debug.Log("gladiatus " + reply.guid[i] + " job change failed " + reply.result[i]);
                }
                Game.ShowNotice("转职失败", Color.yellow);
                return;
            }
            if (onPreJobChange != null)
            {
                onPreJobChange();
            }

            for (int i = 0; i < reply.guid.Count; ++i)
            {
                Debug.Log("gladiatus " + reply.guid[i] + " job change to " + reply.type);
                GladiatorData gd = _gladiators[reply.guid[i]];
                // The type count and the ironworker map move from the old type to the new one
                // before the type field changes.
                _gladiator_type_count[(int)gd.type]--;
                if (gd.type == Gladiatus.Type.IRONWORKER)
                {
                    _ironworkers.Remove(gd.guid);
                }
                if (reply.type == Gladiatus.Type.IRONWORKER)
                {
                    _ironworkers.Add(gd.guid, gd);
                }

                // Turning into a slave removes the gladiator from _gladiators and adds one to
                // slave_count instead.
                if (reply.type == Gladiatus.Type.SLAVE)
                {
                    _gladiators.Remove(reply.guid[i]);
                    slave_count++;
                    if (onGladiatorRemoved != null)
                    {
                        onGladiatorRemoved(gd);
                    }
                }
                else
                {
                    // The new type_index comes from the target type's counter: a counter of 7
                    // gives type_index 7 and leaves the counter at 8. The gladiator still has its
                    // old type during a rebuild, so that rebuild does not renumber it.
                    if (gladiator_type_index[(int)reply.type] >= 65535u)
                    {
                        rebuild_gladiator_index(reply.type);
                    }
                    gd.type_index = gladiator_type_index[(int)reply.type]++;
                    Debug.Log("gladiator new type idx " + gd.type_index);
                    gd.type = reply.type;
                    if (onGladiatorUpdated != null)
                    {
                        onGladiatorUpdated(gd);
                    }
                    _gladiator_type_count[(int)gd.type]++;
                }
                if (Game.guide != null)
                {
                    Game.guide.OnGuideEvent(GuideEvent.GE_JOB_CHANGED);
                }
                // The guide event and the success notice fire once per gladiator in the batch.
                Game.ShowNotice("转职成功", Color.yellow);
            }
            if (onPostJobChange != null)
            {
                onPostJobChange();
            }
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("target", reply.type.ToString());
			param.Add("count", reply.guid.Count.ToString());
			Umeng.Analytics.Event("JobChange", param);
        }

        /// <summary>
        /// Sends only gladiators that are not already of the target type. The request goes out even
        /// when none remain.
        /// </summary>
        public void JobRequest(List<GladiatorData> gdList, Gladiatus.Type type)
        {
            JobRequest req = new JobRequest();
            for (int i = 0; i < gdList.Count; ++i)
            {
                if (gdList[i].type != type)
                {
                    req.guid.Add(gdList[i].guid);
                }
            }
            req.type = type;
            Game.network.Send(req);
        }

        /// <summary>
        /// Starts mining at a point; failures get a message box by code. On success reply.slave is
        /// taken from slave_count, and the cost comes from diamonds or coin according to
        /// isdiamonds. A Mining entry keyed by point is added with an absolute finish time, then
        /// listeners and the guide are told and an MM_ alarm is set for the point.
        /// </summary>
        void onMiningReply(dorvaVik.Network.Connection conn, MiningReply reply)
        {
            if (reply.result != 0)
            {
                switch (reply.result)
                {
                    case 50: //coin not enough:
                        Game.MsgBox("开采失败", "金币不足，无法开始采矿。", Game.MessageType.INFO);
                        break;
                    case 59: //diamond not enough
                        Game.MsgBox("开采失败", "蓝钻不足，无法开始采矿。", Game.MessageType.INFO);
                        break;
                    default: //unknown error
                        Game.MsgBox("开采失败", "开始采矿发生错误，错误码:" + reply.result, Game.MessageType.INFO);
                        break;
                }
                Debug.Log("mining " + reply.point + " failed :" + reply.result);
                return;
            }

            Debug.Log("mining " + reply.point + " start with " + reply.slave + " will cost " + reply.time + " seconds");
            slave_count -= reply.slave;
            Umeng.GA.Use("777", (int)reply.slave, 0);
            if (reply.isdiamonds)
            {
                diamonds -= reply.coin;
                Umeng.GA.Buy(String.Format("Mining_{0}_{1}", reply.point, (int)reply.type), 1, reply.coin);
            }
            else
            {
                coin -= reply.coin;
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("point", reply.point.ToString());
            param.Add("type", reply.type.ToString());
            Umeng.Analytics.Event("Mining", param);

            Mining m = new Mining();
            m.id = reply.point;
            m.type = reply.type;
            m.finish_time = Time.realtimeSinceStartup + (float)reply.time;
            _mining.Add(m.id, m);
            if (onMiningPointUpdated != null)
            {
                onMiningPointUpdated(m.id);
            }
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_MINING_START);
            }

            // Mineral data is indexed from zero while points start at 1, so point 1 reads entry 0.
            MineralData mineralData = Game.mineral.GetMineralData((int)m.id - 1);
            Game.RegisterAlarm("MM_" + reply.point, (int)reply.time, "采矿完成", mineralData.name + "的采矿工作已经完成。");
        }

        /// <summary>
        /// Collects a mining result, including after a paid speed-up. Result 57 proceeds like
        /// success but ends with a bag-full notice; other nonzero codes show an error box. The
        /// reward goes through the bag and is summarized in a message box. The cost is deducted,
        /// and the point's entry and alarm are removed.
        /// </summary>
        void onMiningFinishReply(dorvaVik.Network.Connection conn, MiningFinishReply reply)
        {
            if (reply.result != 0 && reply.result != 57)
            {
                switch (reply.result)
                {
                    case 50: //coin not enough:
                        Game.MsgBox("加速失败", "金币不足，无法加速完成采矿。", Game.MessageType.INFO);
                        break;
                    case 59: //diamond not enough
                        Game.MsgBox("加速失败", "蓝钻不足，无法加速完成采矿。", Game.MessageType.INFO);
                        break;
                    default: //unknown error
                        Game.MsgBox("加速失败", "加速完成采矿发生错误，错误码:" + reply.result, Game.MessageType.INFO);
                        break;
                }                
                Debug.Log("mining finish " + reply.point + " failed: " + reply.result);
                return;
            }

            uint itemCount = 0;
            Dictionary<uint, uint> itemIDs = new Dictionary<uint, uint>();
            Debug.Log("mining finish " + reply.point + " cost coin " + reply.coin + " and gain item:");

            Game.bag.ProcessReward("mining", reply.reward);

            // Totals the items and merges counts per config index: (A,2), (B,1), (A,3) gives 6 in
            // all, listed as A×5 and B×1.
            foreach (Beltefen.Item item in reply.reward.items)
            {
                itemCount += item.count;
                if (itemIDs.ContainsKey(item.cfgindex))
                {
                    itemIDs[item.cfgindex] += item.count;
                }
                else
                {
                    itemIDs.Add(item.cfgindex, item.count);
                }
            }

            string sCondition = Game.mineral.GetHour(reply.type) + "小时开采矿石" + itemCount + "块，其中    \n\n";
            // Bracketed hex codes are colour markup in the message text, and [-] ends a colour.
            sCondition += "[ffa303]";
            foreach (KeyValuePair<uint, uint> itemCount2 in itemIDs)
            {
                ItemData itemdata = Game.itemmgr.GetItemData(itemCount2.Key);
                sCondition += itemdata.name + "X" + itemCount2.Value + "\n";
            }
            sCondition += "[-]\n";
            sCondition += "[e74336]" + reply.reward.slave + "矿工侥幸生还[-]";
            Game.MsgBox("矿石开采", sCondition, Game.MessageType.INFO);


            if (reply.isdiamonds)
            {
                diamonds -= reply.coin;
                Umeng.GA.Buy(String.Format("MiningSpeedup_{0}_{1}", reply.point, (int)reply.type), 1, reply.coin);
            }
            else
            {
                coin -= reply.coin;
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("point", reply.point.ToString());
            param.Add("type", reply.type.ToString());
            Umeng.Analytics.Event("MiningSpeedup", param);

            _mining.Remove(reply.point);
            if (onMiningPointUpdated != null)
            {
                onMiningPointUpdated(reply.point);
            }
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_MINING_RESULT);
            }

            if (reply.result != 0)
            {
                //bag full
                Game.ShowNotice("背包满了", Color.yellow);
				Umeng.Analytics.Event("BagFull");
            }

            Game.UnregisterAlarm("MM_" + reply.point);
        }

        public void Mining(uint point, MiningType type)
        {
            MiningRequest req = new MiningRequest();
            req.point = point;
            req.type = type;
            Game.network.Send(req);
        }

        public void MiningFinish(uint point)
        {
            MiningFinishRequest req = new MiningFinishRequest();
            req.point = point;
            Game.network.Send(req);
        }

        public void MiningResult(uint point)
        {
            MiningResultRequest req = new MiningResultRequest();
            req.point = point;
            Game.network.Send(req);
        }

        public Mining GetMining(uint point)
        {
            if (_mining.ContainsKey(point))
            {
                return _mining[point];
            }
            return null;
        }

        void ConsumeItems(List<Beltefen.Item> items)
        {
            Game.bag.ConsumeItems(items);
        }

        /// <summary>
        /// Starts crafting. It consumes the materials, charges diamonds or coin, stamps the
        /// gladiator with the item, total time and absolute finish time, registers an alarm and
        /// switches the gladiator to MAKING.
        /// </summary>
        void onMakingReply(dorvaVik.Network.Connection conn, MakingReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("making " + reply.cfgidx + " by " + reply.guid + " failed :" + reply.result);
                return;
            }

            Debug.Log("making " + reply.cfgidx + " by " + reply.guid + " start");
            ConsumeItems(reply.items);
            if (reply.isdiamonds)
            {
                diamonds -= reply.coin;
                Umeng.GA.Buy(reply.cfgidx.ToString(), 1, reply.coin);
            }
            else
            {
                coin -= reply.coin;
            }
            Umeng.Analytics.Event("Making", reply.cfgidx.ToString());
            
            GladiatorData glad = Game.player.FindGladiator(reply.guid);
            glad.making_item = (uint)reply.cfgidx;
            glad.progress_total_time = reply.time;
            glad.progress_finish_time = reply.time + Time.realtimeSinceStartup;
            
            ItemData item = Game.itemmgr.GetItemData((uint)reply.cfgidx);
            Game.RegisterAlarm("GLAD_" + glad.guid, (int)reply.time, "打造完成", glad.name + "已经完成了" + item.name + "的打造。");

            glad.state = Gladiatus.State.MAKING;
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_MAKING_START);
            }
        }

        /// <summary>
        /// A paid speed-up. The finish time becomes now while the state stays MAKING, so
        /// UpdateMakingAndMining counts the job as ready. The item itself arrives through
        /// MakingResult.
        /// </summary>
        void onMakingFinishReply(dorvaVik.Network.Connection conn, MakingFinishReply reply)
        {
            if (reply.result != 0)
            {
                switch (reply.result)
                {
                    case 50: //coin not enough:
                        Game.MsgBox("加速失败", "金币不足，无法加速完成打造。", Game.MessageType.INFO);
                        break;
                    case 59: //diamond not enough
                        Game.MsgBox("加速失败", "蓝钻不足，无法加速完成打造。", Game.MessageType.INFO);
                        break;
                    default: //unknown error
                        Game.MsgBox("加速失败", "加速完成打造发生错误，错误码:" + reply.result, Game.MessageType.INFO);
                        break;
                }
                Debug.Log("making finish by " + reply.guid + " failed :" + reply.result);
                return;
            }
            GladiatorData glad = Game.player.FindGladiator(reply.guid);
            if (reply.isdiamonds)
            {
                diamonds -= reply.coin;
                Umeng.GA.Buy("MakingSpeedup", 1, reply.coin);
            }
            else
            {
                coin -= reply.coin;
            }
            Umeng.Analytics.Event("MakingSpeedup");
            glad.progress_finish_time = Time.realtimeSinceStartup;
            glad.state = Gladiatus.State.MAKING;
            Game.UnregisterAlarm("GLAD_" + glad.guid);

            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_MAKING_FINISH);
            }
        }

        /// <summary>
        /// Collects a crafted item; result 57 proceeds and ends with a bag-full notice. A null
        /// equipment means the craft failed, and a message names the gladiator; an item with guid 0
        /// is not added to the bag. The gladiator returns to REST, proficiency slot proficiency - 1
        /// gains one point, and exp is granted before the result panel opens.
        /// </summary>
        void onMakingResultReply(dorvaVik.Network.Connection conn, MakingResultReply reply)
        {
            if (reply.result != 0 && reply.result != 57)
            {
                Debug.Log("making by " + reply.guid + " failed :" + reply.result);
                return;
            }
            GladiatorData glad = Game.player.FindGladiator(reply.guid);
            Beltefen.Item item = reply.equipment;
            if (item != null)
            {
                Debug.Log("create equipment " + item.guid + " of " + item.cfgindex + " on " + item.bagpos);
                if (item.guid != 0)
                {
                    Game.bag.AddItem(item);
                }
            }
            else
            {
                string msg = "打造失败，铁匠[-]" +
                        Game.creative.GetQualityColor(glad.quality) + glad.name + "[-]" +
                        MessageBox.DefaultColor + "浪费了一份材料。";
                Game.MsgBox("装备打造", msg, Game.MessageType.INFO);
            }
            glad.progress_total_time = 0;
            glad.progress_finish_time = 0;
            glad.state = Gladiatus.State.REST;

            Game.UnregisterAlarm("GLAD_" + glad.guid);

            if (reply.proficiency > 0)
            {
                glad.AddMakingProf((uint)(reply.proficiency - 1), 1u);
            }

            // When AddExp returns true, the result panel waits for its level-up callback. It then
            // opens if a guide was running when the reply arrived, or if no guide is running at
            // callback time. When AddExp returns false the panel opens at once.
            if (reply.exp > 0)
            {
                var guiding = Game.guide != null && Game.guide.IsGuiding;
                if (!Game.bag.AddExp(reply.exp, true, true, new BagManager.OnLevelupClosed(() =>
                {
                    if (item != null)
                    {
                        if (guiding || Game.guide == null || !Game.guide.IsGuiding)
                        {
                            makingResultPanel.instance.Show(item, (reply.proficiency != 0));
                        }
                    }
                })))
                {
                    if (item != null)
                    {
                        makingResultPanel.instance.Show(item, (reply.proficiency != 0));
                    }
                }
            }
            else if (item != null)
            {
                makingResultPanel.instance.Show(item, (reply.proficiency != 0));
            }
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_MAKING_RESULT);
            }

            if (reply.result != 0)
            {
                //bag full
                Game.ShowNotice("背包满了", Color.yellow);
				Umeng.Analytics.Event("BagFull");
            }
        }

        /// <summary>
        /// Cancels crafting: the gladiator returns to REST, the countdown clears and the alarm is
        /// removed. No bag or money change happens here.
        /// </summary>
        void onMakingCancelReply(dorvaVik.Network.Connection conn, MakingCancelReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("making cancel by " + reply.guid + " failed: " + reply.result);
                return;
            }
            GladiatorData glad = Game.player.FindGladiator(reply.guid);
            glad.progress_total_time = 0;
            glad.progress_finish_time = 0;
            glad.state = Gladiatus.State.REST;

            Game.UnregisterAlarm("GLAD_" + glad.guid);

            Debug.Log("making cancel by " + reply.guid);
            Umeng.Analytics.Event("MakingCancel");
        }

        public void Making(ulong guid, uint id)
        {
            MakingRequest req = new MakingRequest();
            req.guid = guid;
            req.cfgidx = (int)id;
            Game.network.Send(req);
        }

        //指定角斗士立即完成制作
        public void MakingFinish(ulong guid)
        {
            MakingFinishRequest req = new MakingFinishRequest();
            req.guid = guid;
            Game.network.Send(req);
        }

        public void MakingResult(ulong guid)
        {
            MakingResultRequest req = new MakingResultRequest();
            req.guid = guid;
            Game.network.Send(req);
        }

        public void MakingCancel(ulong guid)
        {
            MakingCancelRequest req = new MakingCancelRequest();
            req.guid = guid;
            Game.network.Send(req);
        }

        //gm commands
        public void GameMasterCommand(string command)
        {
            GameMasterCommand gmc = new GameMasterCommand();
            gmc.name = command;
            Game.network.Send(gmc);
        }

        /// <summary>
        /// Adds equipment created by a game master command straight to the bag. No result code is
        /// checked.
        /// </summary>
        void onGmAddEquipReply(dorvaVik.Network.Connection conn, GameMasterCommandAddEquipItemReply reply)
        {
            Beltefen.Item item = reply.equipment;
            Debug.Log("gm add equipment " + item.guid + " of " + item.cfgindex + " on " + item.bagpos);
            Game.bag.AddItem(item);
        }

        /// <summary>
        /// Prices revival as the revive cost times prop_level, so 20 × 3 = 60, in the revive cost
        /// type. If the balance is short an info box appears; otherwise a confirmation box sends
        /// ReviveRequest only on YES.
        /// </summary>
        public void ReviveGladiator(GladiatorData gd)
        {
            uint cost = sg_revive_cost;
            cost *= gd.prop_level;
            if (cost > GetMoney(sg_revive_cost_type))
            {
                Game.MsgBoxWithMoney("复活", "购买复活药需要", "当前" +
                    Game.creative.GetCostTypeString(sg_revive_cost_type) +
                    "不足，不能购买复活药！",
                    Game.MessageType.INFO, (Game.MoneyType)sg_revive_cost_type, cost);
            }
            else
            {
                Game.MsgBoxWithMoney("复活", "购买复活药需要", "是否购买？",
                    Game.MessageType.ASK, (Game.MoneyType)sg_revive_cost_type, cost,
                    delegate(MessageBox.ButtonType type)
                    {
                        if (type == MessageBox.ButtonType.YES)
                        {
                            ReviveRequest req = new ReviveRequest();
                            req.guid = gd.guid;
                            Game.network.Send(req);
                        }
                    }
                );
            }
        }

        /// <summary>
        /// On success it charges the paid amount through CostMoney and marks the gladiator CURED
        /// with its countdown cleared; CuredFinish later moves it to REST.
        /// </summary>
        void OnReviveReply(dorvaVik.Network.Connection conn, ReviveReply reply)
        {
            if (reply.result != 0)
            {
                switch (reply.result)
                {
                    case 50: //coin not enough:
                        Game.MsgBox("复活失败", "金币不足，无法复活角斗士。", Game.MessageType.INFO);
                        break;
                    case 59: //diamond not enough
                        Game.MsgBox("复活失败", "蓝钻不足，无法复活角斗士。", Game.MessageType.INFO);
                        break;
                    default: //unknown error
                        Game.MsgBox("复活失败", "复活角斗士发生错误，错误码:" + reply.result, Game.MessageType.INFO);
                        break;
                }
                Debug.Log("revive gladiator " + reply.guid + " failed:" + reply.result);
                return;
            }
            if (reply.coin != 0)
            {
                CostMoney(sg_revive_cost_type, reply.coin);
                Umeng.GA.Buy("ReviveItem", 1, reply.coin);
            }
            GladiatorData gd = _gladiators[reply.guid];
            gd.progress_total_time = gd.progress_finish_time = 0;
            gd.state = Gladiatus.State.CURED;
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("quality", gd.quality.ToString());
			param.Add("proplevel", gd.prop_level.ToString());
			Umeng.Analytics.Event("Revive", param);
        }

        public void UseTreatItem(uint cfgidx, uint count, ulong guid)
        {
            UseTreatItemRequest req = new UseTreatItemRequest();
            req.itemidx = cfgidx;
            req.itemcount = count;
            req.guid = guid;
            Game.network.Send(req);
        }

        /// <summary>
        /// Consumes the used items and stores the liveability the server sends, narrowed to a byte.
        /// </summary>
        void onUseTreatItemReply(dorvaVik.Network.Connection conn, UseTreatItemReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("use treat item on gladiatus " + reply.guid + " failed : " + reply.result);
                return;
            }
            ConsumeItems(reply.items);
            GladiatorData gd = _gladiators[reply.guid];
            gd.liveablity = (byte)reply.liveability;
            
            Debug.Log("use treat item on gladiatus " + reply.guid + " success modify liveablity to " + reply.liveability);

            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_TREAT_ITEM_USED);
            }
        }

        /// <summary>
        /// Asks to finish treatment at once. The remaining seconds, clamped at 0, are priced by
        /// GetSpeedupCost; the local named time holds that price. A short balance shows an info box
        /// and raises a guide event; otherwise TreatFinishRequest is sent on YES.
        /// </summary>
        public void TreatFinish(ulong guid, float finish_time)
        {
            float left_time = finish_time - Time.realtimeSinceStartup;
            uint time = GetSpeedupCost(left_time > 0 ? (uint)left_time : 0 );
            if (time > GetMoney(sg_speedup_cost_type))
            {
                Game.MsgBoxWithMoney("治疗", "立即完成治疗需要花费", "当前" +
                    Game.creative.GetCostTypeString(sg_speedup_cost_type) +
                    "不足，不能立即完成治疗！",
                    Game.MessageType.INFO, (Game.MoneyType)sg_speedup_cost_type, time);
                if (Game.guide != null)
                {
                    Game.guide.OnGuideEvent(GuideEvent.GE_NOT_ENOUGH_MONEY);
                }
            }
            else
            {
                Game.MsgBoxWithMoney("治疗", "立即完成治疗需要花费", "是否立即完成治疗？",
                    Game.MessageType.ASK, (Game.MoneyType)sg_speedup_cost_type, time,
                    delegate(MessageBox.ButtonType type)
                    {
                        if (type == MessageBox.ButtonType.YES)
                        {
                            TreatFinishRequest req = new TreatFinishRequest();
                            req.guid = guid;
                            Game.network.Send(req);
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Applies the state the server reports after treatment. DEAD starts a burial countdown of
        /// bury_time seconds, and any other state clears the countdown. A paid amount is charged in
        /// the speed-up cost type.
        /// </summary>
        void onTreatFinishReply(dorvaVik.Network.Connection conn, TreatFinishReply reply)
        {
            if (reply.result != 0)
            {
                switch (reply.result)
                {
                    case 50: //coin not enough:
                        Game.MsgBox("加速失败", "金币不足，无法加速治疗角斗士。", Game.MessageType.INFO);
                        break;
                    case 59: //diamond not enough
                        Game.MsgBox("加速失败", "蓝钻不足，无法加速治疗角斗士。", Game.MessageType.INFO);
                        break;
                    default: //unknown error
                        Game.MsgBox("加速失败", "加速治疗角斗士发生错误，错误码:" + reply.result, Game.MessageType.INFO);
                        break;
                }
                Debug.Log("treat finish on gladiatus " + reply.guid + " failed : " + reply.result);
                return;
            }
            if (reply.coin > 0)
            {
                CostMoney(sg_speedup_cost_type, reply.coin);
                Umeng.GA.Buy("TreatSpeedup", 1, reply.coin);
                Umeng.Analytics.Event("TreatSpeedup");
            }
            GladiatorData gd = _gladiators[reply.guid];
            if (reply.state == Gladiatus.State.DEAD)
            {
                gd.progress_total_time = reply.bury_time;
                gd.progress_finish_time = gd.progress_total_time + Time.realtimeSinceStartup;
            }
            else
            {
                gd.progress_total_time = gd.progress_finish_time = 0;
            }
            gd.state = reply.state;
            Debug.Log("treat finish on gladiatus " + reply.guid + " success, current state is " + reply.state + " and cost coin " + reply.coin);

            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_TREAT_FINISH);
            }
        }

        public void CuredFinish(ulong guid)
        {
            CuredFinishRequest req = new CuredFinishRequest();
            req.guid = guid;
            Game.network.Send(req);
        }

        void onCuredFinishReply(dorvaVik.Network.Connection conn, CuredFinishReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("cured finish on gladiatus " + reply.guid + " failed : " + reply.result);
                return;
            }
            // A missing guid is logged instead of thrown, so the guide event below still fires.
            try
            {
                GladiatorData gd = _gladiators[reply.guid];
                gd.progress_total_time = gd.progress_finish_time = 0;
                gd.state = Gladiatus.State.REST;
            }
            catch (Exception e)
            {
                Debug.LogError(e + "\n" + e.StackTrace);
            }

            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_GLADIATOR_CURED);
            }


            Debug.Log("cured finish on gladiatus " + reply.guid + " succeed");
        }

        public void Bury(ulong guid, BuryRequest.BuryType type)
        {
            BuryRequest req = new BuryRequest();
            req.guid = guid;
            req.type = type;
            Game.network.Send(req);
        }

        /// <summary>
        /// Buries a gladiator. It deducts any coin, removes the gladiator from _gladiators,
        /// notifies listeners, and lowers treat_gladiator and the per-type count.
        /// </summary>
        void onBuryReply(dorvaVik.Network.Connection conn, BuryReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("bury gladiatus " + reply.guid + " failed : " + reply.result);
                return;
            }
            if (reply.coin > 0)
            {
                coin -= reply.coin;
            }
            GladiatorData gd = _gladiators[reply.guid];
            _gladiators.Remove(reply.guid);
            if (onGladiatorRemoved != null)
            {
                onGladiatorRemoved(gd);
            }
            treat_gladiator--;
            if (onTreatUpdate != null)
            {
                onTreatUpdate();
            }

            Debug.Log("bury gladiatus " + reply.guid + " success, cost coin " + reply.coin);
            _gladiator_type_count[(int)gd.type]--;
			Umeng.Analytics.Event("Bury");
        }

        /// <summary>
        /// Takes the first REST or BATTLE gladiator in dictionary order and marks it locally as
        /// TREAT for 600 s with liveability 50. It then sends a game master command naming that
        /// guid and returns the guid, or 0 when no gladiator qualifies.
        /// </summary>
        public ulong SelectGladiatorInjury()
        {
            foreach (KeyValuePair<ulong, GladiatorData> gl in _gladiators)
            {
                if (gl.Value.state == Gladiatus.State.REST
                    || gl.Value.state == Gladiatus.State.BATTLE)
                {
                    gl.Value.progress_total_time = 600;
                    gl.Value.progress_finish_time = gl.Value.progress_total_time + Time.realtimeSinceStartup;
                    gl.Value.liveablity = 50;
                    gl.Value.state = Gladiatus.State.TREAT;

                    GameMasterCommand req = new GameMasterCommand();
                    req.name = "sgi " + gl.Value.guid;
                    Game.network.Send(req);

                    return gl.Value.guid;
                }
            }
            return 0;
        }

        public void GladiatorDropSkill(GladiatorData gd, SkillData sd)
        {
            DropSkillRequest req = new DropSkillRequest();
            req.guid = gd.guid;
            // The request carries the skill id in its pos field.
            req.pos = (int)sd.skill.id;
            Game.network.Send(req);
        }

        void OnDropSkillReply(dorvaVik.Network.Connection conn, DropSkillReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("gladiator " + reply.guid + " drop skill " + reply.pos + " failed:" + reply.result);
                return;
            }
            GladiatorData gd = FindGladiator(reply.guid);
            gd.DropSkill(reply.pos);
            Debug.Log("gladiator " + reply.guid + " drop skill " + reply.pos);
            Umeng.Analytics.Event("DropSkill", reply.pos.ToString());
        }

        /// <summary>
        /// Keeps the result and cancels the reward alarm. The result is shown now only in the home
        /// procedure; otherwise it waits for a later ProcessPvpRankResult call.
        /// </summary>
        void OnPvpRankResult(dorvaVik.Network.Connection conn, PvpRankResult result)
        {
            Game.UnregisterAlarm("PVP_REWARD");
            pvpRankResult = result;

            if (Game.procedure.CurrentProcedure == "home")
            {
                ProcessPvpRankResult();
            }
        }

        /// <summary>
        /// Shows pending arena news and returns true when it shows anything. Without a stored
        /// result, only queued notices are shown. With one, the rank message joins the back of the
        /// queue if notices are waiting, or otherwise shows first. Equipment broken in the arena is
        /// removed and queued as loss notices, then the pvp statistics reset, pvp_has_reward
        /// becomes 1 and onPvpRankNotify fires.
        /// </summary>
        public bool ProcessPvpRankResult()
        {
            if(pvpRankResult == null)
            {
                if(pvpRankResultNotify.Count > 0)
                {
                    OnPvpRankNotify(MessageBox.ButtonType.YES);
                    return true;
                }
                return false;
            }
            string msg = "恭喜您在荣耀竞技场获得排名 " + pvpRankResult.rank + "\n您现在可以去竞技场领取奖励了。";

            if (pvpRankResultNotify.Count > 0)
            {
                pvpRankResultNotify.Add(msg);
                msg = null;
            }

            for (int i = 0; i < pvpRankResult.wear_lost.Count; ++i)
            {
                ulong guid = pvpRankResult.wear_lost[i].guid;
                List<uint> wear_lost = pvpRankResult.wear_lost[i].wear_lost;

                GladiatorData gd = FindGladiator(guid);
                string loss = string.Empty;
                for (int j = 0; j < wear_lost.Count; ++j)
                {
                    if (wear_lost[j] == 0)
                    {
                        continue;
                    }
                    // Index j is the equipment slot. A slot whose item is not found in the bag is
                    // skipped.
                    Equipment eqp = Game.bag.GetItemByGuid(gd.equipmentItem[j]) as Equipment;
                    if (eqp != null)
                    {
                        eqp.wear -= wear_lost[j];
                        // A wear of zero, or any value above max_wear, counts as broken. The item
                        // is unequipped, its props are subtracted from the gladiator, it is
                        // deleted from the bag and it is listed in the notice.
                        if (eqp.wear == 0 || eqp.wear > eqp.max_wear)
                        {
                            eqp.wear = 0;
                            gd.setEquipment((Beltefen.Gladiatus.EquipmentType)j, 0, 0);
                            for (int k = 0; k < eqp.props.Count; ++k)
                            {
                                gd.AddProp(eqp.props[k].type, -(int)eqp.props[k].value);
                            }
                            Game.bag.DelItem(eqp.guid);

                            loss += equipInfoPanel.GetTypeName(eqp.equipData.type) +
                                " [-]" +
                                Game.creative.GetQualityColor(eqp.data.quality) +
                                eqp.data.name + "[-]\n" + MessageBox.DefaultColor;
                        }
                    }
                }

                if (loss != string.Empty)
                {
                    string lossMsg = "角斗士 [-]" +
                        Game.creative.GetQualityColor(gd.quality) + gd.name +
                        " [-]" + MessageBox.DefaultColor +
                        "的以下装备\n";
                    lossMsg += loss;
                    lossMsg += "在荣耀竞技场损坏了，请及时补充相应装备。";
                    pvpRankResultNotify.Add(lossMsg);
                }
            }

            // msg is null when the rank message went into the queue, so the queue is started
            // directly instead.
            if (msg != null)
            {
                Game.MsgBox("竞技场", msg, Game.MessageType.INFO, OnPvpRankNotify);
            }
            else
            {
                OnPvpRankNotify(MessageBox.ButtonType.YES);
            }
            pvpRankResult = null;
            Game.player.pvp_battle_count = 0;
            Game.player.pvp_battle_streak_success_count = 0;
            Game.player.pvp_battle_success_count = 0;
            Game.player.pvp_rank = 0;
            Game.player.pvp_has_reward = 1;
            if (onPvpRankNotify != null)
            {
                onPvpRankNotify();
            }
            return true;
        }

        /// <summary>
        /// Pops and shows one queued notice, passing itself as the close callback, so each closed
        /// box shows the next until the queue is empty. The button type is ignored.
        /// </summary>
        void OnPvpRankNotify(MessageBox.ButtonType type)
        {
            if (pvpRankResultNotify.Count == 0)
            {
                return;
            }
            string notify = pvpRankResultNotify[0];
            pvpRankResultNotify.RemoveAt(0);
            Game.MsgBox("竞技场", notify, Game.MessageType.INFO, OnPvpRankNotify);
        }

        /// <summary>
        /// Applies per-slot wear loss sent by the server to the gladiator's equipped items. Broken
        /// items are removed as in ProcessPvpRankResult, and all losses are listed in one message
        /// box. A null list does nothing.
        /// </summary>
        public void ProcessGladiatorWearLost(GladiatorData gd, List<uint> wear_lost)
        {
            if (wear_lost != null)
            {
                string loss = string.Empty;
                for (int i = 0; i < wear_lost.Count; ++i)
                {
                    uint wear_loss = wear_lost[i];
                    if (wear_loss == 0)
                    {
                        continue;
                    }
                    // Every slot with a nonzero loss has to hold equipment that is present in the
                    // bag.
                    Equipment eqp = Game.bag.GetItemByGuid(gd.equipmentItem[i]) as Equipment;
                    eqp.wear -= wear_loss;
                    if (eqp.wear == 0 || eqp.wear > eqp.max_wear)
                    {
                        eqp.wear = 0;
                        gd.setEquipment((Beltefen.Gladiatus.EquipmentType)i, 0, 0);
                        for (int j = 0; j < eqp.props.Count; ++j)
                        {
                            gd.AddProp(eqp.props[j].type, -(int)eqp.props[j].value);
                        }
                        Game.bag.DelItem(eqp.guid);

                        loss += equipInfoPanel.GetTypeName(eqp.equipData.type) + " " +
                            Game.creative.GetQualityColor(eqp.data.quality) +
                            eqp.data.name + "[-]\n";
                    }
                }

                if (loss != string.Empty)
                {
                    string lossMsg = "角斗士 [-]" +
                        Game.creative.GetQualityColor(gd.quality) + gd.name +
                        "[-]" + MessageBox.DefaultColor +
                        " 的以下装备\n";
                    lossMsg += loss;
                    lossMsg += "在荣耀竞技场损坏，请及时补充相关装备。";
                    Game.MsgBox("竞技场", lossMsg, Game.MessageType.INFO);
                }
            }
        }

        /// <summary>
        /// Applies a team slot change. The gladiator for reply.guid, which is null for an unknown
        /// or zero guid, takes the slot; if it was already in battle, its previous slot is cleared
        /// and it takes the new battle fields. The displaced gladiator goes to REST and has wear
        /// applied, and OnArenaTeamChanged receives both.
        /// </summary>
        void OnArenaTeamChangedReply(dorvaVik.Network.Connection conn, ArenaBattleChangeMemeberReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("Change arena team " + reply.type + " of pos " + reply.pos + " by target guid " + reply.guid + " failed: " + reply.result);
                if (reply.result == 141)
                {
                    Game.MsgBox("竞技场", "荣耀竞技场关闭中，暂时无法替换角斗士。", Game.MessageType.INFO);
                }
                return;
            }
            GladiatorData newgd = Game.player.FindGladiator(reply.guid);
            GladiatorData oldgd = Game.player.team_member[(int)reply.type, (int)reply.pos];
            Game.player.team_member[(int)reply.type, (int)reply.pos] = newgd;

            if (newgd != null)
            {
                if (newgd.state == Gladiatus.State.BATTLE)
                {
                    Game.player.team_member[(int)newgd.battle_type, (int)newgd.battle_team_pos] = null;
                }
                newgd.battle_type = (int)reply.type;
                newgd.battle_team_pos = (int)reply.pos;
                newgd.state = Gladiatus.State.BATTLE;
                
            }
            if (oldgd != null)
            {
                oldgd.state = Gladiatus.State.REST;
                oldgd.battle_type = 0;
                oldgd.battle_team_pos = 0;

                ProcessGladiatorWearLost(oldgd, reply.wear_lost);
            }
            if (OnArenaTeamChanged != null)
            {
                OnArenaTeamChanged(reply.type, (int)reply.pos, newgd, oldgd);
            }
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_ARENA_TEAM_MEMBER_CHANGED);
            }

            Debug.Log("Change arena team " + reply.type + " of pos " + reply.pos + " by target guid " + reply.guid);
        }

        public void ChangeArenaTeam(Beltefen.ArenaType type, int pos, ulong guid)
        {
            ArenaBattleChangeMemberRequest req = new ArenaBattleChangeMemberRequest();
            req.type = type;
            req.pos = (uint)pos;
            req.guid = guid;
            Game.network.Send(req);
        }

        public void ReceiveMailItem(ulong guid, int pos)
        {
            MailItemRequest req = new MailItemRequest();
            req.guid = guid;
            req.pos = pos;
            Game.network.Send(req);
        }

        /// <summary>
        /// Each mail in the batch goes through OnMail, so deletions and events behave as they do
        /// for single mails.
        /// </summary>
        void OnMails(dorvaVik.Network.Connection conn, Mails ms)
        {
            for (int i = 0; i < ms.mails.Count; ++i)
            {
                OnMail(conn, ms.mails[i]);
            }
        }
        /// <summary>
        /// Appends the mail and notifies. A nonzero del_guid removes that other mail, which
        /// listeners receive with left set to 0 as the sign of deletion.
        /// </summary>
        void OnMail(dorvaVik.Network.Connection conn, Mail m)
        {
            Debug.Log("receive mail from " + m.from_guid + " title " + m.title);
            _mails.Add(m);
            if (onMailUpdate != null)
            {
                onMailUpdate(m);
            }
            if (m.del_guid != 0)
            {
                Mail delm = null;
                for(int i = 0; i < _mails.Count; ++i)
                {
                    if (_mails[i].guid == m.del_guid)
                    {
                        delm = _mails[i];
                        _mails.RemoveAt(i);
                        break;
                    }
                }
                if (delm != null && onMailUpdate != null)
                {
                    delm.left = 0;
                    onMailUpdate(delm);
                }
            }
        }

        /// <summary>
        /// Takes mail attachments. Result 57 processes the reward, shows a bag-full notice and
        /// leaves the mail list alone. With del set, guid 0 clears every mail and listeners get
        /// null, while any other guid removes that one mail, reported with left 0. Without del, the
        /// item whose bagpos equals reply.pos gets count 0.
        /// </summary>
        void OnMailItemReply(dorvaVik.Network.Connection conn, MailItemReply reply)
        {
            if (reply.result != 0 && reply.result != 57)
            {
                Debug.Log("mail " + reply.guid + " item " + reply.pos + " failed: " + reply.result);
                return;
            }
            Game.bag.ProcessReward("mail", reply.reward);

            if (reply.result != 0)
            {
                //bag full
                Game.ShowNotice("背包满了", Color.yellow);
				Umeng.Analytics.Event("BagFull");
                return;
            }
            if (reply.del)
            {
                if (reply.guid == 0)
                {
                    _mails.Clear();
                    if (onMailUpdate != null)
                    {
                        onMailUpdate(null);
                    }
                }
                else
                {
                    Mail delMail = null;
                    for (int i = 0; i < _mails.Count; ++i)
                    {
                        if (_mails[i].guid == reply.guid)
                        {
                            delMail = _mails[i];
                            _mails.RemoveAt(i);
                            break;
                        }
                    }
                    if (delMail != null && onMailUpdate != null)
                    {
                        delMail.left = 0;
                        onMailUpdate(delMail);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _mails.Count; ++i)
                {
                    if (_mails[i].guid == reply.guid)
                    {
                        for (int j = 0; j < _mails[i].item.Count; ++j)
                        {
                            if (_mails[i].item[j].bagpos == reply.pos)
                            {
                                _mails[i].item[j].count = 0;
                                if (onMailUpdate != null)
                                {
                                    onMailUpdate(_mails[i]);
                                }
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Failures show a box by code and refresh the panel. Success deducts coin and diamonds,
        /// adds the gained items, and stores each chosen decoration in _decorate at the index of
        /// its type.
        /// </summary>
        void OnDecorateReply(dorvaVik.Network.Connection conn, DecorateReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("decorate reply failed : " + reply.result);

                switch (reply.result)
                {
                    case 50: //coin not enough:
                        Game.MsgBox("购买失败", "金币不足，无法购买装饰", Game.MessageType.INFO);
                        break;
                    case 59: //diamond not enough
                        Game.MsgBox("购买失败", "蓝钻不足，无法购买装饰", Game.MessageType.INFO);
                        break;
                    default: //unknown error
                        Game.MsgBox("购买失败", "暂时无法购买装饰，请稍后重试。错误码：" + reply.result, Game.MessageType.INFO);
                        break;
                }
                decoratePanelHandler.instance.Refresh();
                return;
            }

            Debug.Log("decorate reply ok");
            if (reply.coin != 0)
            {
                coin -= reply.coin;
            }
            if (reply.diamonds != 0)
            {
                diamonds -= reply.diamonds;
                Umeng.GA.Buy("Decorate", 1, reply.diamonds);
            }
            Game.bag.GainItems("decorate", reply.gainitems, false);
            for (int i = 0; i < reply.items.Count; ++i)
            {
                _decorate[(int)reply.items[i].type] = (uint)reply.items[i].item;
            }
            decoratePanelHandler.instance.Refresh();
        }

        /// <summary>
        /// Mission reward claim. Result 57 still updates the mission and grants the reward, then
        /// shows a bag-full notice.
        /// </summary>
        void OnReceiveRewardReply(dorvaVik.Network.Connection conn, ReceiveRewardReply reply)
        {
            if (reply.result != 0 && reply.result != 57)
            {
                Debug.Log("receive reward reply failed : " + reply.result);
                return;
            }
            UpdateMission(reply.mission);
            Game.bag.ProcessReward("mission", reply.reward);
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_MISSION_REWARD);
            }
            if (reply.result != 0)
            {
                //bag full
                Game.ShowNotice("背包满了", Color.yellow);
				Umeng.Analytics.Event("BagFull");
            }
			Umeng.Analytics.Event("FinishMission", reply.mission.group_id.ToString());
        }

        void OnMissionUpdate(dorvaVik.Network.Connection conn, MissionUpdate update)
        {
            for (int i = 0; i < update.mission.Count; ++i)
            {
                UpdateMission(update.mission[i], false);
            }
        }

        /// <summary>
        /// data is a flat list of stat index and value pairs: [3, 10, 7, 2] sets stat 3 to 10 and
        /// stat 7 to 2. An odd trailing entry is ignored.
        /// </summary>
        void OnStatUpdate(dorvaVik.Network.Connection conn, StatUpdate update)
        {
            for (int i = 0; i < update.data.Count/2; ++i)
            {
                mission_stat[(int)update.data[i*2]] = update.data[i*2+1];
            }
        }

        /// <summary>
        /// Merges one mission by group_id. An unknown group is added unless its mission_id is
        /// uint.MaxValue, which marks an ended group. The reward count drops the old entry's share
        /// and adds the new one's, so finished-unreceived turning into received gives -1. The entry
        /// is removed on MaxValue or received and updated otherwise; single is passed through to
        /// listeners.
        /// </summary>
        void UpdateMission(Beltefen.Mission m, bool single = true)
        {
            Beltefen.Mission mission = null;
            for (int i = 0; i < _missions.Count; ++i)
            {
                if (_missions[i].group_id == m.group_id)
                {
                    mission = _missions[i];
                    break;
                }
            }

            if (mission == null && m.mission_id != uint.MaxValue)
            {
                //add mission
                mission = new Beltefen.Mission();
                mission.group_id = m.group_id;
                mission.mission_id = m.mission_id;
                _missions.Add(mission);
            }

            // An unknown group that arrives with uint.MaxValue is logged and ignored.
            if (mission == null)
            {
                Debug.LogError("invalid mission data " + m.group_id + " " + m.mission_id);
                return;
            }
            if (mission.finished == true && !mission.received)
            {
                --reward;
            }
            if (m.finished == true && !m.received)
            {
                ++reward;
            }
            if (onRewardUpdate != null)
            {
                onRewardUpdate();
            }
            if (m.mission_id == uint.MaxValue || m.received)
            {
                _missions.Remove(mission);
                
                if (onMissionUpdate != null)
                {
                    onMissionUpdate(mission, true, single);
                }
            }
            else
            {
                mission.mission_id = m.mission_id;
                mission.finished = m.finished;
                mission.received = m.received;
                if (onMissionUpdate != null)
                {
                    onMissionUpdate(mission, false, single);
                }
            }
        }

        /// <summary>
        /// The requested name waits in new_name and becomes name only when the reply succeeds.
        /// </summary>
        public void ChangeGladiatorName(ulong guid, string name)
        {
            GladiatorData gd = FindGladiator(guid);
            gd.new_name = name;
            GladiatorChangeNameRequest req = new GladiatorChangeNameRequest();
            req.guid = guid;
            req.name = name;
            Game.network.Send(req);
        }

        void OnChangeGladiatorNameReply(dorvaVik.Network.Connection conn, GladiatorChangeNameReply reply)
        {
            if (reply.result != 0)
            {
                Debug.Log("gladiator " + reply.guid + " change name failed, error code: " + reply.result);
                return;
            }

            GladiatorData gd = FindGladiator(reply.guid);
            gd.name = gd.new_name;
            if (onGladiatorUpdated != null)
            {
                onGladiatorUpdated(gd);
            }

            Umeng.Analytics.Event("GladiatorChangeName");
        }

        /// <summary>
        /// Capacity per job at a level, where 0 means the current level. Slaves are unlimited,
        /// trainers get level × 2 + 2 and other types level × 2, so level 5 allows 12 trainers and
        /// 10 of each other type.
        /// </summary>
        public uint GetMaxGladiator(Gladiatus.Type type, uint level = 0)
        {
            if (level == 0)
            {
                level = _level;
            }
            if (type == Gladiatus.Type.SLAVE)
            {
                return uint.MaxValue;
            }
            if (type == Gladiatus.Type.TRAINER)
            {
                return level * 2 + 2;
            }
            return level * 2;
        }

        public uint GetGladiatorTypeCount(Gladiatus.Type type)
        {
            return _gladiator_type_count[(int)type];
        }

        /// <summary>
        /// Handles a login from elsewhere. It stops and destroys any guide, sets network
        /// user_handling, and shows a message whose button turns off cached auth and switches to
        /// the login procedure if not already there. The network is shut down right away, without
        /// waiting for the button.
        /// </summary>
        void OnKickNotify(dorvaVik.Network.Connection conn, KickNotify notify)
        {
            if (Game.guide != null)
            {
                Game.guide.Pause(true);
                Game.guide.Destroy();
            }
            Game.network.user_handling = true;
            Game.MsgBox("账号登陆", "您的账号在其他地方登陆，如果本次登陆不是您本人操作，请尽快修改密码以确保账号安全",
                Game.MessageType.INFO, delegate(MessageBox.ButtonType type) {
                    loginUiHandler.use_cache_auth = false;
                    if (Game.procedure.CurrentProcedure != "login")
                    {
                        Game.procedure.ChangeProcedure("login", "login");
                    }
                }
            );
            Game.network.Shutdown();
        }

        /// <summary>
        /// A nonzero old item records a swap at reward_change_pos, which must be below eight.
        /// Sign-in is then always enabled, and that fires onSigninNotify.
        /// </summary>
        void OnSigninUpdate(dorvaVik.Network.Connection conn, SigninUpdate notify)
        {
            if (notify.reward_old_item != 0)
            {
                signin_old_reward = notify.reward_old_item;
                signin_change_pos = notify.reward_change_pos;
                signin_reward_item[signin_change_pos] = notify.reward_new_item;
            }
            can_signin = true;
        }

        /// <summary>
        /// Currency and count events pass the new value first and the old value second.
        /// </summary>
        public delegate void CoinChangedHandler(ulong newCoin, ulong oldCoin);
        public event CoinChangedHandler onCoinChanged;

        public delegate void DiamondsChangedHandler(ulong newDiamonds, ulong oldDiamonds);
        public event DiamondsChangedHandler onDiamondsChanged;

        public delegate void SlaveListUpdateHandler();
        public event SlaveListUpdateHandler onSlaveListUpdate;

        public delegate void SlaveBuyHandler(ulong guid);
        public event SlaveBuyHandler onSlaveBuy;

        public delegate void SlaveRefreshCountUpdateHandler();
        public event SlaveRefreshCountUpdateHandler onSlaveRefreshCountUpdate;

        public delegate void MakingFinishCountUpdateHandler();
        public event MakingFinishCountUpdateHandler onMakingFinishCountUpdate;

        public delegate void MiningFinishCountUpdateHandler();
        public event MiningFinishCountUpdateHandler onMiningFinishCountUpdate;

        public delegate void GladiatorAddHandler(GladiatorData gd);
        public event GladiatorAddHandler onGladiatorAdded;

        public delegate void GladiatorRemoveHandler(GladiatorData gd);
        public event GladiatorRemoveHandler onGladiatorRemoved;

        public delegate void GladiatorUpdateHandler(GladiatorData gd);
        public event GladiatorUpdateHandler onGladiatorUpdated;

        public delegate void GladiatorJobHandler();
        public event GladiatorJobHandler onPreJobChange;
        public event GladiatorJobHandler onPostJobChange;
        public event GladiatorUpdateHandler onGladiatorStateUpdated;

        public delegate void ExpLevelChangeHandler();
        public event ExpLevelChangeHandler onExpChanged;
        public event ExpLevelChangeHandler onLevelChanged;

        public delegate void SlaveCountChangedHandler(uint newSlave, uint oldSlave);
        public event SlaveCountChangedHandler onSlaveCountChanged;

        public delegate void MiningPointUpdateHandler(uint point);
        public event MiningPointUpdateHandler onMiningPointUpdated;

        public delegate void ArenaTeamChangeHandler(Beltefen.ArenaType type, int pos, GladiatorData gd, GladiatorData oldgd);
        public event ArenaTeamChangeHandler OnArenaTeamChanged;

        public delegate void MailUpdateHandler(Mail m);
        public event MailUpdateHandler onMailUpdate;

        public delegate void MissionUpdateHandler(Beltefen.Mission m, bool del, bool single);
        public event MissionUpdateHandler onMissionUpdate;

        public delegate void RewardUpdateHandler();
        public event RewardUpdateHandler onRewardUpdate;

        public delegate void TreatUpdateHandler();
        public event TreatUpdateHandler onTreatUpdate;

        public delegate void PvpRankNotifyHandler();
        public event PvpRankNotifyHandler onPvpRankNotify;

        public delegate void SigninNotifyHandler();
        public event SigninNotifyHandler onSigninNotify;

        /// <summary>
        /// The event fires before the field is written, so a listener reading coin still sees the
        /// old value. It fires even when the value is unchanged.
        /// </summary>
        public ulong coin
        {
            get
            {
                return _coin;
            }
            set
            {
                if (onCoinChanged != null)
                {
                    onCoinChanged(value, _coin);
                }
                _coin = value;
            }
        }

        /// <summary>
        /// Same event ordering as coin.
        /// </summary>
        public ulong diamonds
        {
            get
            {
                return _diamonds;
            }
            set
            {
                if (onDiamondsChanged != null)
                {
                    onDiamondsChanged(value, _diamonds);
                }
                _diamonds = value;
            }
        }

        /// <summary>
        /// Same event ordering as coin; mining and job changes adjust slaves through this property.
        /// </summary>
        public uint slave_count
        {
            get
            {
                return _slave_count;
            }
            set
            {
                if (onSlaveCountChanged != null)
                {
                    onSlaveCountChanged(value, _slave_count);
                }
                _slave_count = value;
            }
        }

        public ulong guid
        {
            get
            {
                return _guid;
            }
        }

        public string name
        {
            get
            {
                return _name;
            }
        }

        public byte gender
        {
            get
            {
                return _gender;
            }
        }

        public string head
        {
            get
            {
                return _head;
            }
        }

        /// <summary>
        /// Clamps to max_level and fires onLevelChanged only when the stored level actually
        /// changes. With 51 entries the maximum is 50, so setting 60 stores 50. LoadLevelUpInfo
        /// must have run first.
        /// </summary>
        public uint level
        {
            get
            {
                return _level;
            }
            set
            {
                uint old = _level;
                _level = value;
                if (_level >= _levelup_exp.Length)
                {
                    _level = (uint)(_levelup_exp.Length - 1);
                }
                if (old != _level && onLevelChanged != null)
                {
                    onLevelChanged();
                }
            }
        }

        /// <summary>
        /// Highest level the loaded table allows; this throws if LoadLevelUpInfo has not filled
        /// _levelup_exp.
        /// </summary>
        public uint max_level
        {
            get
            {
                return (uint)(_levelup_exp.Length - 1);
            }
        }

        /// <summary>
        /// onExpChanged fires only when the value really changes.
        /// </summary>
        public uint exp
        {
            get
            {
                return _exp;
            }
            set
            {
                uint old = _exp;
                _exp = value;
                if (old != _exp && onExpChanged != null)
                {
                    onExpChanged();
                }
            }
        }

        /// <summary>
        /// Exp needed at the current level, read straight from the table.
        /// </summary>
        public uint levelup_exp
        {
            get
            {
                return _levelup_exp[_level];
            }
        }

        public uint pve_location
        {
            get
            {
                return _pve_location;
            }
            set
            {
                _pve_location = value;
            }
        }

        public uint pve_level
        {
            get
            {
                return _pve_level;
            }
            set
            {
                _pve_level = value;
            }
        }

        public List<uint> pve_ranks
        {
            get
            {
                return _pve_ranks;
            }
        }

        /// <summary>
        /// Returns the live array, so writing through it changes the team directly, as the arena
        /// handlers do.
        /// </summary>
        public GladiatorData[,] team_member
        {
            get
            {
                return _team_members;
            }
        }

        public bool show_making_result
        {
            set
            {
                _show_making_result = value;
            }
        }

        /// <summary>
        /// Fires onTreatUpdate on every write, including each increment and decrement.
        /// </summary>
        public uint treat_gladiator
        {
            get
            {
                return _treat_gladiator;
            }
            set
            {
                _treat_gladiator = value;
                if (onTreatUpdate != null)
                {
                    onTreatUpdate();
                }
            }
        }

        /// <summary>
        /// Fires onSigninNotify on every write, whatever the value.
        /// </summary>
        public bool can_signin
        {
            get
            {
                return _can_signin;
            }
            set
            {
                _can_signin = value;
                if (onSigninNotify != null)
                {
                    onSigninNotify();
                }
            }
        }

        /// <summary>
        /// Rebuilds the friend map. lock_time and rest_time arrive as seconds remaining and become
        /// absolute times in whole seconds, since realtimeSinceStartup is truncated; 0 stays 0.
        /// FS_REQUESTED entries set friend_request_count, and a repeated guid makes Add throw.
        /// </summary>
        void OnFriendList(dorvaVik.Network.Connection conn, FriendList fl)
        {
            friends = new Dictionary<ulong, Friend>();
            friend_request_count = 0;
            for (int i = 0; i < fl.friends.Count; ++i)
            {
                Friend friend = fl.friends[i];
                friend.lock_time = friend.lock_time != 0 ? friend.lock_time + (uint)Time.realtimeSinceStartup : 0;
                friend.rest_time = friend.rest_time != 0 ? friend.rest_time + (uint)Time.realtimeSinceStartup : 0;
                friends.Add(fl.friends[i].guid, friend);
                if (fl.friends[i].state == FriendState.FS_REQUESTED)
                {
                    friend_request_count++;
                }
            }
        }

        /// <summary>
        /// Converts the times the same way, then routes the friend through UpdateFriend by its
        /// state.
        /// </summary>
        void OnFriend(dorvaVik.Network.Connection conn, Friend f)
        {
            f.lock_time = f.lock_time != 0 ? f.lock_time + (uint)Time.realtimeSinceStartup : 0;
            f.rest_time = f.rest_time != 0 ? f.rest_time + (uint)Time.realtimeSinceStartup : 0;
            UpdateFriend(f.guid, f.state, f);
        }
        /// <summary>
        /// A friend gladiator's nap ends: it returns to REST with its countdown cleared. Unknown
        /// guids are ignored.
        /// </summary>
        void OnFriendFinishNap(dorvaVik.Network.Connection conn, FriendFinishNap f)
        {
            GladiatorData gd = FindGladiator(f.guid);
            if (gd != null)
            {
                gd.progress_total_time = gd.progress_finish_time = 0;
                gd.state = Gladiatus.State.REST;
            }
        }

        void OnFriendGladRemoved(dorvaVik.Network.Connection conn, FriendGladRemove f)
        {
            RemoveFriendGlad(f.guid);
        }

        /// <summary>
        /// Removes a friend gladiator, clears its team slot if it was in battle, marks it NAP and
        /// notifies. Decrementing friend_gladiator fires OnFriendGladiatorChanged.
        /// </summary>
        public void RemoveFriendGlad(ulong gid)
        {
            GladiatorData gd = FindGladiator(gid);
            if (gd != null)
            {
                _gladiators.Remove(gid);
                if (gd.state == Gladiatus.State.BATTLE)
                {
                    team_member[gd.battle_type, gd.battle_team_pos] = null;
                }
                gd.state = Gladiatus.State.NAP;
                if (onGladiatorRemoved != null)
                {
                    onGladiatorRemoved(gd);
                }
                friend_gladiator--;
                _gladiator_type_count[(int)gd.type]--;
            }
        }

        /// <summary>
        /// Adds a friend gladiator without advancing the buy or type counters, unlike AddGladiator.
        /// A duplicate guid throws.
        /// </summary>
        public void AddFriendGlad(Gladiatus g)
        {
            GladiatorData gd = new GladiatorData(g);
            _gladiators.Add(gd.guid, gd);
            if (onGladiatorAdded != null)
            {
                onGladiatorAdded(gd);
            }
            friend_gladiator++;
            _gladiator_type_count[(int)gd.type]++;
        }

        public delegate void FriendUpdateHandler(ulong guid, FriendState state, Friend data);
        public event FriendUpdateHandler OnFriendUpdate;
        public delegate void FriendRequestCountChangeHandler();
        public event FriendRequestCountChangeHandler OnFriendRequestCountChanged;
        /// <summary>
        /// Applies one friend event to friends, then always fires OnFriendUpdate with the resolved
        /// data, which is the cached entry when one exists. FS_INFO only looks up the cached entry.
        /// FS_REQUEST and FS_REQUESTED set the state and add unknown friends, and FS_REQUESTED also
        /// raises the request count. FS_UPDATE copies live fields onto the cached entry, and
        /// FS_DELETE removes it.
        /// </summary>
        public void UpdateFriend(ulong guid, FriendState state, Friend data = null)
        {
            switch (state)
            {
                case FriendState.FS_INFO:
                    if (friends.ContainsKey(guid))
                    {
                        data = friends[guid];
                    }
                    break;
                case FriendState.FS_REQUEST:
                case FriendState.FS_REQUESTED:
                    if (data != null)
                    {
                        data.state = state;
                    }
                    if(friends.ContainsKey(guid))
                    {
                        friends[guid].state = state;
                        data = friends[guid];
                    }
                    else
                    {
                        // A new guid is stored even when data is null.
                        friends.Add(guid, data);
                    }
                    if (state == FriendState.FS_REQUESTED)
                    {
                        friend_request_count++;
                        if (OnFriendRequestCountChanged != null)
                        {
                            OnFriendRequestCountChanged();
                        }
                    }
                    break;
                // The friendship becomes FS_INFO. The request count drops if the cached entry was
                // FS_REQUESTED, and the guide is told.
                case FriendState.FS_CONSTRUCT:
                    if (data != null)
                    {
                        data.state = FriendState.FS_INFO;
                    }
                    if (friends.ContainsKey(guid))
                    {
                        if (friends[guid].state == FriendState.FS_REQUESTED)
                        {
                            friend_request_count--;
                            if (OnFriendRequestCountChanged != null)
                            {
                                OnFriendRequestCountChanged();
                            }
                        }
                        friends[guid].state = FriendState.FS_INFO;
                        data = friends[guid];
                    }
                    else
                    {
                        friends.Add(guid, data);
                    }
                    if (Game.guide != null)
                    {
                        Game.guide.OnGuideEvent(GuideEvent.GE_FRIEND_ADDED);
                    }
                    break;
                case FriendState.FS_UPDATE:
                    if (friends.ContainsKey(guid))
                    {
                        if (data != null)
                        {
                            Friend f = friends[guid];
                            f.money = data.money;
                            f.gs = data.gs;
                            f.owner = data.owner;
                            f.ownername = data.ownername;
                            f.level = data.level;
                            f.rest_time = data.rest_time;
                            f.lock_time = data.lock_time;
                            f.rest_total_time = data.rest_total_time;
                            data = f;
                        }
                    }
                    // For the player's own guid, the updated fields are mirrored into this
                    // manager.
                    if (this.guid == guid && data != null)
                    {
                        money = data.money;
                        gs = data.gs;
                        owner = data.owner;
                        owner_name = data.ownername;
                        rest_time = data.rest_time;
                        lock_time = data.lock_time;
                        rest_total_time = data.rest_total_time;
                    }
                    break;
                case FriendState.FS_DELETE:
                    // Deleting a pending FS_REQUESTED entry lowers the request count before
                    // removal.
                    if (friends.ContainsKey(guid) && friends[guid].state == FriendState.FS_REQUESTED)
                    {
                        friend_request_count--;
                        if (OnFriendRequestCountChanged != null)
                        {
                            OnFriendRequestCountChanged();
                        }
                    }
                    friends.Remove(guid);
                    break;
                default:
                    break;
            }
            if (OnFriendUpdate != null)
            {
                OnFriendUpdate(guid, state, data);
            }
        }

        public uint friend_gladiator
        {
            get
            {
                return _friend_gladiator;
            }
            set
            {
                _friend_gladiator = value;
                if (OnFriendGladiatorChanged != null)
                {
                    OnFriendGladiatorChanged();
                }
            }
        }

        public delegate void OnFriendGladiatorChangedHandler();
        public event OnFriendGladiatorChangedHandler OnFriendGladiatorChanged;

        /// <summary>
        /// For FS_INFO or FS_UPDATE data, converts the remaining times to absolute ones, merges
        /// them through FS_UPDATE, and returns the cached instance when the friend is known,
        /// otherwise f. Other states return f unchanged. friends must already exist.
        /// </summary>
        public Friend TryCacheFriendData(Friend f)
        {
            if (f.state == FriendState.FS_INFO || f.state == FriendState.FS_UPDATE)
            {
                f.lock_time = f.lock_time != 0 ? f.lock_time + (uint)Time.realtimeSinceStartup : 0;
                f.rest_time = f.rest_time != 0 ? f.rest_time + (uint)Time.realtimeSinceStartup : 0;
                UpdateFriend(f.guid, FriendState.FS_UPDATE, f);
                if (friends.ContainsKey(f.guid))
                {
                    return friends[f.guid];
                }
            }
            return f;
        }

        /// <summary>
        /// Each value is a bit position in icon_.
        /// </summary>
        public enum IconId
        {
            II_SLAVE = 14,
            II_MAKING = 15,
            II_MISSION = 16,
            II_TRAIN = 17,
            II_FRIEND = 18,
            II_PVP = 19,
            II_BOSS = 20,
            II_TREAT = 21
        }
        public delegate void IconOpenedHandler(IconId ii);
        public event IconOpenedHandler OnIconOpened;
        /// <summary>
        /// Sets the icon's bit, so II_SLAVE (14) sets 0x4000, then fires OnIconOpened. The &amp; 31
        /// keeps the shift inside a 32-bit mask.
        /// </summary>
        public void OpenIcon(IconId ii)
        {
            icon_ |= (uint)(1 << ((int)ii & 31));
            if (OnIconOpened != null)
            {
                OnIconOpened(ii);
            }
        }

        public bool IsIconOpened(IconId ii)
        {
            bool b = ((icon_ & (uint)(1 << (int)ii)) != 0);
            return b;
        }

        /// <summary>
        /// Type 1 reads diamonds and any other value reads coin.
        /// </summary>
        public ulong GetMoney(uint type)
        {
            return type == 1 ? _diamonds : _coin;
        }

        /// <summary>
        /// Returns false and changes nothing when the balance is short. Otherwise it deducts
        /// through the property, so the change event fires.
        /// </summary>
        public bool CostMoney(uint type, ulong cost)
        {
            if (type == 1)
            {
                if (cost > diamonds)
                {
                    return false;
                }
                diamonds -= cost;
            }
            else
            {
                if (cost > coin)
                {
                    return false;
                }
                coin -= cost;
            }
            return true;
        }

        /// <summary>
        /// Reads tunables from the framework config. The first ten keys are converted without a
        /// presence check, so each must hold a number. The later keys apply only when not empty;
        /// otherwise the field keeps its current value.
        /// </summary>
        void InitCost()
        {
            sg_slave_refresh_time = Convert.ToUInt32(Game.framework.get_config("slave_refresh_time"));
            sg_slave_refresh_cost = Convert.ToUInt32(Game.framework.get_config("slave_refresh_cost"));
            sg_slave_refresh_cost_type = Convert.ToUInt32(Game.framework.get_config("slave_refresh_cost_type"));
            sg_speedup_base_cost = Convert.ToUInt32(Game.framework.get_config("speedup_cost_base"));
            sg_speedup_delta_cost = Convert.ToUInt32(Game.framework.get_config("speedup_cost_plus"));
            sg_speedup_base_time = Convert.ToUInt32(Game.framework.get_config("speedup_cost_base_time"));
            sg_speedup_delta_time = Convert.ToUInt32(Game.framework.get_config("speedup_cost_plus_time"));
            sg_speedup_cost_type = Convert.ToUInt32(Game.framework.get_config("speedup_cost_type"));
            sg_revive_cost = Convert.ToUInt32(Game.framework.get_config("revive_cost"));
            sg_revive_cost_type = Convert.ToUInt32(Game.framework.get_config("revive_cost_type"));
            if (Game.framework.get_config("coin_diamonds_exchange_rate") != string.Empty)
            {
                sg_coin_diamonds_exchange_rate = Convert.ToSingle(Game.framework.get_config("coin_diamonds_exchange_rate"));
            }
            if (Game.framework.get_config("boss_qte_force_block_rate") != string.Empty)
            {
                sg_boss_qte_force_block_rate = Convert.ToSingle(Game.framework.get_config("boss_qte_force_block_rate"));
            }
            if (Game.framework.get_config("signin_opt_cost") != string.Empty)
            {
                sg_signin_opt_cost = Convert.ToUInt32(Game.framework.get_config("signin_opt_cost"));
            }
            if (Game.framework.get_config("signin_opt_cost_type") != string.Empty)
            {
                sg_signin_opt_cost_type = Convert.ToUInt32(Game.framework.get_config("signin_opt_cost_type"));
            }
            if (Game.framework.get_config("shop_coin_start_page") != string.Empty)
            {
                sg_shop_coin_start_page = Convert.ToUInt32(Game.framework.get_config("shop_coin_start_page"));
            }
            if (Game.framework.get_config("shop_diamonds_start_page") != string.Empty)
            {
                sg_shop_diamonds_start_page = Convert.ToUInt32(Game.framework.get_config("shop_diamonds_start_page"));
            }
        }

        /// <summary>
        /// Price to finish a job with time seconds left. The base cost covers up to the base time,
        /// and each started delta period beyond it adds the delta cost. With the defaults of 300 s
        /// and 5, 700 s leaves 400 s over, ceil(400/300) = 2, so the price is 5 + 2 × 5 = 15.
        /// sg_speedup_delta_time must not be zero.
        /// </summary>
        public uint GetSpeedupCost(uint time)
        {
            if (time <= sg_speedup_base_time)
            {
                return sg_speedup_base_cost;
            }
            time -= sg_speedup_base_time;
            // Adding delta - 1 before dividing rounds a partial period up.
            uint count = (time + sg_speedup_delta_time - 1) / sg_speedup_delta_time;
            return sg_speedup_base_cost + count * sg_speedup_delta_cost;
        }

        public bool IsMining()
        {
            return _mining.Count > 0;
        }

        /// <summary>
        /// Clamped at zero, and fires onSlaveRefreshCountUpdate on every set.
        /// </summary>
        public int slave_refresh_count
        {
            get
            {
                return _slave_refresh_count;
            }
            set
            {
                _slave_refresh_count = value;
                if (_slave_refresh_count < 0)
                {
                    _slave_refresh_count = 0;
                }
                if (onSlaveRefreshCountUpdate != null)
                {
                    onSlaveRefreshCountUpdate();
                }
            }
        }
        public int mining_finish_count
        {
            get
            {
                return _mining_finish_count;
            }
            set
            {
                _mining_finish_count = value;
            }
        }
        public int making_finish_count
        {
            get
            {
                return _making_finish_count;
            }
            set
            {
                _making_finish_count = value;
            }
        }

        /// <summary>
        /// Recounts ironworkers in MAKING whose finish time has passed, and mining jobs past their
        /// finish time. Both counts are stored, and each count's event fires only when the count
        /// changed. Jobs stay counted until their results are collected and their entries cleared.
        /// </summary>
        public void UpdateMakingAndMining()
        {
            int finish_count = 0;
            
            foreach (var iron in _ironworkers)
            {
                GladiatorData gd = iron.Value;
                if (gd.state == Gladiatus.State.MAKING
                    && gd.progress_finish_time <= Time.realtimeSinceStartup)
                {
                    finish_count++;
                }
            }
            bool update = (making_finish_count != finish_count);
            making_finish_count = finish_count;
            if (update && onMakingFinishCountUpdate != null)
            {
                onMakingFinishCountUpdate();
            }

            finish_count = 0;
            
            foreach (KeyValuePair<uint, Mining> m in _mining)
            {
                Mining mine = m.Value;
                if (mine.finish_time <= Time.realtimeSinceStartup)
                {
                    finish_count++;
                }
            }
            update = (mining_finish_count != finish_count);
            mining_finish_count = finish_count;
            if (update && onMiningFinishCountUpdate != null)
            {
                onMiningFinishCountUpdate();
            }
        }

        /// <summary>
        /// Total order by buy_index with guid breaking ties, so two different gladiators never
        /// compare equal.
        /// </summary>
        public static int SortByBuyIndex(GladiatorData l, GladiatorData r)
        {
            if (l.buy_index == r.buy_index)
            {
                return l.guid < r.guid ? -1 : 1;
            }
            return (int)(l.buy_index - r.buy_index);
        }

        public static int SortByTypeIndex(GladiatorData l, GladiatorData r)
        {
            if (l.type_index == r.type_index)
            {
                return l.guid < r.guid ? -1 : 1;
            }
            return (int)(l.type_index - r.type_index);
        }

        /// <summary>
        /// Renumbers non-artifact gladiators' buy_index to 0..n-1, keeping their current order, and
        /// sets the counter to n. Indices 3, 10 and 65535 become 0, 1 and 2, with the counter at 3.
        /// Artifacts keep their indices.
        /// </summary>
        public void rebuild_gladiator_buy_index()
        {
            List<GladiatorData> gds = new List<GladiatorData>();
            foreach (GladiatorData gd in _gladiators.Values)
            {
                if (gd.quality == Quality.QUALITY_ARTIFACT)
                {
                    continue;
                }
                gds.Add(gd);
            }
            gds.Sort(SortByBuyIndex);
            for (int i = 0; i < gds.Count; ++i)
            {
                gds[i].buy_index = (uint)i;
            }
            gladiator_buy_index = (uint)gds.Count;
        }

        /// <summary>
        /// Same compaction as rebuild_gladiator_buy_index, applied to type_index within one type
        /// and its counter.
        /// </summary>
        public void rebuild_gladiator_index(Gladiatus.Type type)
        {
            List<GladiatorData> gds = new List<GladiatorData>();
            foreach (GladiatorData gd in _gladiators.Values)
            {
                if (gd.quality == Quality.QUALITY_ARTIFACT)
                {
                    continue;
                }
                if (gd.type != type)
                {
                    continue;
                }
                gds.Add(gd);
            }
            gds.Sort(SortByTypeIndex);
            for (int i = 0; i < gds.Count; ++i)
            {
                gds[i].type_index = (uint)i;
            }
            gladiator_type_index[(int)type] = (uint)gds.Count;            
        }
    }
}
