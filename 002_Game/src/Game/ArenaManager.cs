/*
 * Runs one arena battle and loads the arena's XML configuration tables. onArena resets the
 * manager, seeds rng from the message and fills the home, visitor and extra-visitor data lists.
 * BuildArena turns those lists into live fighters sorted by speed, and Start moves the state to
 * RUNNING. Each Update then advances run gauges, queues the fighters that are ready and hands one
 * attacker at a time to onGladiatorAction. OnDead counts each side down. OnOver either adds the
 * extra wave and waits for Start again, or sends the recorded operations and waits for
 * onArenaResult. Init must run first, because map levels look up PvE gladiators and add themselves
 * to pve_levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using Umeng;

namespace Game
{
    public class ArenaManager : IManager
    {
        public string battle_filed;
        // -------------------------------------------------------------------------
        public delegate void GladiatorHandler( GladiatorInArena2 g, int totalCount );
        /// <summary>
        /// Raised once for each home and first-wave visitor fighter as BuildArena creates it.
        /// </summary>
        public event GladiatorHandler onGladiatorAdd;
        /// <summary>
        /// Raised for each extra-wave fighter that OnOver adds after the first visitor wave is
        /// wiped out.
        /// </summary>
        public event GladiatorHandler onGladiatorExtAdd;
        public delegate void ShowTimeHandler();
        public event ShowTimeHandler onShowTimeStart;
        /// <summary>
        /// Raised by DoneAction after an attack show finishes and the attacker's gauge has been
        /// reset.
        /// </summary>
        public event ShowTimeHandler onShowTimeEnd;
        public delegate void GladiatorAction ( GladiatorInArena2 attacker, GladiatorInArena2 defencer );
        /// <summary>
        /// A plain field, not an event: Update calls it with no null check, so it must be assigned
        /// before fighters can become ready in RUNNING.
        /// </summary>
        public GladiatorAction onGladiatorAction;

        /// <summary>
        /// A pending action polled every Update. While it returns false, Update does nothing else;
        /// once it returns true, Update clears it and carries on.
        /// </summary>
        public delegate bool WaitAction();
        public WaitAction waitAction;

        public delegate void ResultHandler ( Beltefen.ArenaResult rst );
        /// <summary>
        /// Raised by onArenaResult after the state has moved to ENDING.
        /// </summary>
        public event ResultHandler onResultGot;

        public delegate void ResetHandler ();
        public event ResetHandler onReset;

        public delegate void BuildHandler ( bool boss_arena );
        /// <summary>
        /// boss_arena is true when any fighter built in that pass has sex of 2 or more and was
        /// created as a BossInArena.
        /// </summary>
        public event BuildHandler onBuildDone;
        public event BuildHandler onExtBuildDone;

        // -------------------------------------------------------------------------

        public enum ArenaState
        {
            /// <summary>
            /// State after BuildArena and while paused; Start leaves it for RUNNING.
            /// </summary>
            WAITING_BEGIN = 0,
            /// <summary>
            /// Update only advances the battle in RUNNING or ACTION.
            /// </summary>
            RUNNING,
            ACTION,
            /// <summary>
            /// Set by OnOver once the extra wave is in place; Start resumes from here and resets
            /// every run gauge.
            /// </summary>
            WAITING_EXTEND,
            /// <summary>
            /// Set once the operations have been handed to the network (or dropped by the guide);
            /// over reports true only in this state.
            /// </summary>
            WAITING_RESULT,
            /// <summary>
            /// Set when the server result arrives, which makes over false again.
            /// </summary>
            ENDING
        }

        // -------------------------------------------------------------------------
        ulong _guid;

        ArenaState _state;
        /// <summary>
        /// Seeded in onArena from the message's 16 AI bytes, or replaced through SetRng. AddOp
        /// draws one value from it for each recorded operation.
        /// </summary>
        public dorvaVik.Network.LFSR113 rng;
        /// <summary>
        /// Created fresh by BuildArena, filled by AddOp and sent by OnOver. OnOver sets it to null
        /// when the guide stops the send, and AddOp must not run after that.
        /// </summary>
        Beltefen.ArenaOperations _ops = null;

        float _show_time;

        /// <summary>
        /// Living fighters per side. OnDead decrements these, and reaching zero ends the wave.
        /// </summary>
        int _home_count;
        int _visitor_count;

        public List<GladiatorData> _listHomeGladiatorData;
        List<GladiatorData> _listVisitorGladiatorData;
        List<GladiatorData> _listExtVisitorGladiatorData;
        /// <summary>
        /// Index into _listGladiator chosen by the player for home attackers; -1 means no choice,
        /// so GetTarget falls back to the first living enemy.
        /// </summary>
        int _target = -1;

        /// <summary>
        /// Holds every fighter of the battle: home fighters first, then visitors, then any extra
        /// wave. Each fighter's arena index equals its position here.
        /// </summary>
        List<GladiatorInArena2> _listGladiator;
        /// <summary>
        /// Living fighters in speed order whose run gauges Update advances. BuildArena creates this
        /// list, so it is null until the first build.
        /// </summary>
        List<GladiatorInArena2> _runGladiator;
        /// <summary>
        /// FIFO queue of fighters whose gauge is full and who are waiting to attack; Update takes
        /// one from the front per frame.
        /// </summary>
        List<GladiatorInArena2> _actionGladiator;
        public string levelName = "level_unknown";

        // -----PvE配置------
        Dictionary<uint, pve_gladiator> pve_gladiators = null;
        /// <summary>
        /// Keyed by location id; only locations with a nonzero position are stored.
        /// </summary>
        Dictionary<uint, map_location> pve_location = null;
        List<boss_schedule> boss_schedules = null;
        public List<map_level> pve_levels = null;
        List<friend_gladiator> friend_gladiators = null;
        List<pvp_reward_level> pvp_reward_levels = null;

        /// <summary>
        /// The run and action queues are not created here, only in BuildArena, so Update, OnDead
        /// and RealEnd need a prior BuildArena.
        /// </summary>
        public ArenaManager ()
        {
            _listGladiator = new List<GladiatorInArena2> ();
            _listHomeGladiatorData = new List<GladiatorData> ();
            _listVisitorGladiatorData = new List<GladiatorData> ();
            _listExtVisitorGladiatorData = new List<GladiatorData> ();
        }

        /// <summary>
        /// Gathers the self and target effect names of every skill into pes. The name is both key
        /// and value, so an effect shared by several skills is stored once and empty names are
        /// skipped.
        /// </summary>
        void GetGladiatorDataSkillEffect(GladiatorData gg, Dictionary<string, string> pes)
        {
            for ( int n = 0; n < gg.skills.Count; n++ )
            {
                SkillData sd = gg.skills[n];
                if ( !string.IsNullOrEmpty(sd.skill.self_effect) && !pes.ContainsKey(sd.skill.self_effect) )
                {
                    pes.Add(sd.skill.self_effect, sd.skill.self_effect);
                }

                if ( !string.IsNullOrEmpty(sd.skill.target_effect) && !pes.ContainsKey(sd.skill.target_effect) )
                {
                    pes.Add(sd.skill.target_effect, sd.skill.target_effect);
                }
            }
        }

        /// <summary>
        /// Requests each collected effect name from the resource manager, so the objects are loaded
        /// before the battle uses them.
        /// </summary>
        void PreLoadEffect(Dictionary<string, string> pes)
        {
            foreach (var pair in pes)
            {
                Game.resource.GetObject(pair.Value);
            }
        }

        /// <summary>
        /// Expects _listGladiator to be empty, as Reset leaves it, because the index arithmetic
        /// below counts from its current size. The final analytics events open a wait timer that
        /// Start closes.
        /// </summary>
        public void BuildArena()
        {
            // Each battle records its operations into a fresh container, so AddOp calls from an
            // earlier battle are not resent.
            _ops = new Beltefen.ArenaOperations();

            _home_count = 0;
            _visitor_count = 0;

            Dictionary<string, string> pes = new Dictionary<string, string>();

            int index = 0;
            foreach ( GladiatorData gg in _listHomeGladiatorData )
            {
                // For home fighters the arena index and side index are the same: with three home
                // fighters they get 0, 1 and 2.
                index = _listGladiator.Count;
                // Resets the home fighter's data before building; onArena also resets it when
                // collecting it.
                gg.Reset();

                GladiatorInArena2 gia = new GladiatorInArena2(gg, true, index, index);
                gia.onDead += OnDead;

                _listGladiator.Add(gia);
                _home_count++;
                if ( onGladiatorAdd != null )
                {
                    onGladiatorAdd(gia, _listHomeGladiatorData.Count);
                }
                if ( Game.guide != null )
                {
                    // Guide ids are GOI_BATTLE_HOME_GLADIATOR plus the side index for home fighters and
                    // GOI_BATTLE_VISITOR_GLADIATOR plus it for visitors. UnRegisterGuideObject rebuilds
                    // the same ids and must stay in step with these offsets.
                    Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_HOME_GLADIATOR + gia.side_index, gia.gs.transform);
                }
            }

            bool boss_arena = false;

            foreach ( GladiatorData gg in _listVisitorGladiatorData )
            {
                // Side index counts from zero within the visitors. With three home fighters, the
                // first visitor gets arena index 3 and side index 0.
                index = _listGladiator.Count - _listHomeGladiatorData.Count;
                // A sex value below 2 builds an ordinary fighter; 2 or more builds a BossInArena
                // and marks the arena as a boss arena.
                GladiatorInArena2 gia = gg.sex < 2 ?
                    new GladiatorInArena2(gg, false, _listGladiator.Count, index) : 
                    new BossInArena(gg, false, _listGladiator.Count, index);

                if (gg.sex >= 2)
                    boss_arena = true;

                gia.onDead += OnDead;

                _listGladiator.Add(gia);
                _visitor_count++;
                if ( onGladiatorAdd != null )
                {
                    onGladiatorAdd(gia, _listVisitorGladiatorData.Count);
                }
                if ( Game.guide != null )
                {
                    Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_VISITOR_GLADIATOR + gia.side_index, gia.gs.transform);
                }
            }

            _actionGladiator = new List<GladiatorInArena2> ();
            // The run list starts as a copy of every fighter, sorted by speed, and this order
            // decides whose gauge is checked first each frame.
            _runGladiator = new List<GladiatorInArena2>(_listGladiator);
            GladiatorInArena2.BubbleSortBySpeed(_runGladiator);

            _state = ArenaState.WAITING_BEGIN;
            _target = -1;
            if ( onBuildDone != null )
            {
                onBuildDone.Invoke(boss_arena);
            }
            Umeng.Analytics.EventBegin("BattleWaitStart");
            Umeng.GA.StartLevel(Game.arena.levelName);
        }

        /// <summary>
        /// Only the upper bound is checked. An index past the end gives null, but a negative index
        /// is passed to the list.
        /// </summary>
        public GladiatorInArena2 GetGladiator( int idx )
        {
            if ( idx < _listGladiator.Count )
            {
                return _listGladiator[idx];
            }
            return null;
        }

        /// <summary>
        /// Scans in arena order, so the home or visitor fighter with the lowest index that is still
        /// alive wins.
        /// </summary>
        public GladiatorInArena2 GetNextAliveGladiator( bool isHome )
        {
            foreach ( GladiatorInArena2 gia in _listGladiator )
            {
                if ( gia.home == isHome && !gia.death )
                {
                    return gia;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the part to the first home fighter, in speed order, whose target_selected flag is
        /// false, and returns that fighter. It returns null when every home fighter has already
        /// selected. The flag itself is not changed here.
        /// </summary>
        public GladiatorInArena2 SetHomeAttackPart ( GladiatorData.BodyPart part )
        {
            foreach ( GladiatorInArena2 gia in _runGladiator )
            {
                if ( gia.home && !gia.target_selected )
                {
                    gia.target_part = part;
                    return gia;
                }
            }
            return null;
        }

        /// <summary>
        /// The index is not range-checked here; GetTarget reads _listGladiator at this index for
        /// every home attacker while it is not -1.
        /// </summary>
        public void SetHomeAttackTarget(int targetIndex)
        {
            _target = targetIndex;
        }

        public void Start ()
        {
            // If no visitors were built, the battle is won at once. OnOver then either brings in
            // the extra wave or goes straight to sending the result.
            if ( _state == ArenaState.WAITING_BEGIN )
            {
                Umeng.Analytics.EventEnd("BattleWaitStart");
                _state = ArenaState.RUNNING;
                if (Game.guide != null)
                {
                    Game.guide.OnGuideEvent(GuideEvent.GE_BATTLE_START, null);
                }

                UnityEngine.Debug.Log ("gladiatus start");
                if ( _visitor_count == 0 )
                {
                    OnOver(true);
                }
            }
            else if ( _state == ArenaState.WAITING_EXTEND )
            {
                // Resuming after the extra wave: the old target index may point at a first-wave
                // visitor, so it is cleared, and all living gauges restart through reset_all.
                _state = ArenaState.RUNNING;
                _target = -1;

                reset_all();
            }
            else
            {
                UnityEngine.Debug.LogError("arena state error, recive run in a none waiting state");
            }
        }

        /// <summary>
        /// Pausing reuses WAITING_BEGIN, which stops Update. Unpausing sets RUNNING no matter which
        /// state was active before the pause.
        /// </summary>
        public void Pause ( bool pause )
        {
            if ( pause )
            {
                _state = ArenaState.WAITING_BEGIN;
            }
            else
            {
                _state = ArenaState.RUNNING;
            }
        }

        /// <summary>
        /// Called when an attacker's show is finished. It frees the attacker, restarts its run
        /// gauge and updates its auras. It also lowers any pending QTE wait by one, reports "self"
        /// or "target" to the guide, then raises onShowTimeEnd.
        /// </summary>
        public void DoneAction ( GladiatorInArena2 gia )
        {
            gia.is_busy = false;
            gia.reset_run(false);
            gia.update_auras();

            // Update stays frozen while qte_wait is positive, so each finished action releases one
            // pending wait.
            if ( ArenaShowManager.instance.qte_wait > 0 )
            {
                ArenaShowManager.instance.qte_wait--;
            }

            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_BATTLE_ACTION_RESET, gia.home ? "self" : "target");
            }
            if ( onShowTimeEnd != null )
            {
                onShowTimeEnd();
            }
        }

        /// <summary>
        /// Subscribed on every fighter built. When a side's count reaches zero, the wave ends with
        /// OnOver before the dead fighter is removed from the queues.
        /// </summary>
        void OnDead ( GladiatorInArena2 gia )
        {
            if (gia.home)
            {
                _home_count--;
                if (_home_count <= 0)
                {
                    OnOver(false);
                }
            }
            else
            {
                _visitor_count--;
                if (_visitor_count <= 0)
                {
                    OnOver(true);
                }
            }

            // Matches by reference, so only this fighter is removed from the run list and the
            // action queue, including any later duplicates.
            Predicate<GladiatorInArena2> pred = delegate(GladiatorInArena2 t)
            {
                return t == gia;
            };

            _runGladiator.RemoveAll(pred);
            _actionGladiator.RemoveAll(pred);

        }

        void OnOver(bool win)
        {
            // The extra wave is used only after a win and only once, because its data list is
            // cleared at the end of this branch; a loss always goes straight to the result.
            if (win && _listExtVisitorGladiatorData.Count > 0)
            {
                UnityEngine.Debug.Log("build extend enemy");
                _runGladiator.Clear();
                _actionGladiator.Clear();
                _visitor_count = 0;


                bool boss_arena = false;
                int index = 0;
                //重写所有的取消selectable
                for (index = 0; index < _listGladiator.Count; index++)
                {
                    GladiatorInArena2 gg = _listGladiator[index];
                    // First-wave visitors stay in _listGladiator and keep their indexes, but they
                    // can no longer be selected.
                    if (!gg.home)
                        gg.selectable = false;
                }

                for (index = 0; index < _listExtVisitorGladiatorData.Count; index++)
                {
                    GladiatorData gg = _listExtVisitorGladiatorData[index];

                    // Extra fighters get arena indexes continuing from the list size and side
                    // indexes counted from 0 in the extra list. With 3 home, 2 visitors and 2
                    // extras, the extras get arena 5 and 6, side 0 and 1.
                    GladiatorInArena2 gia = gg.sex < 2 ?
                        new GladiatorInArena2(gg, false, _listGladiator.Count, index) :
                        new BossInArena(gg, false, _listGladiator.Count, index);
                    if (gg.sex >= 2)
                        boss_arena = true;

                    gia.onDead += OnDead;

                    _listGladiator.Add(gia);
                    _visitor_count++;
                    if (onGladiatorExtAdd != null)
                    {
                        onGladiatorExtAdd(gia, _listExtVisitorGladiatorData.Count);
                    }
                }

                // The run list is rebuilt from every fighter not marked dead, home survivors
                // included, and sorted by speed again.
                for (index=0; index<_listGladiator.Count; index++)
                {
                    GladiatorInArena2 gia = _listGladiator[index];
                    if (!gia.death)
                        _runGladiator.Add(gia);
                }
                GladiatorInArena2.BubbleSortBySpeed(_runGladiator);

                _state = ArenaState.WAITING_EXTEND;
                _listExtVisitorGladiatorData.Clear();
                if (onExtBuildDone != null)
                {
                    onExtBuildDone.Invoke(boss_arena);
                }
            }
            else
            {
                _state = ArenaState.WAITING_RESULT;
                _runGladiator.Clear();
                _actionGladiator.Clear();

                // The arena guid from onArena goes with the operations so the server can match
                // them to the battle.
                _ops.guid = _guid;

                // Every fighter, dead or alive, loses its auras and is recovered before the result
                // is requested.
                for (int n = 0; n < _listGladiator.Count; n++)
                {
                    _listGladiator[n].remove_all_auras();
                    _listGladiator[n].recover();
                }

                if ( Game.guide != null )
                {
                    // The guide can stop the send: when it returns false, the operations are
                    // dropped and nothing goes to the network.
                    if ( !Game.guide.OnGuideEvent(GuideEvent.GE_BATTLE_END, null) )
                    {
                        _ops = null;
                        return;
                    }
                }

                Game.network.Send(_ops, 20, null);
            }
        }
        /// <summary>
        /// True only between sending the operations and receiving the result.
        /// </summary>
        public bool over {
            get {
                return _state == ArenaState.WAITING_RESULT;
            }
        }


        /// <summary>
        /// Records one operation for the server. op_data is drawn from rng with the bounds 0 and
        /// 999, so the values depend on how many draws came before. Needs _ops from BuildArena.
        /// </summary>
        public void AddOp(int selfIdx, int targetIdx, GladiatorData.BodyPart attackPart)
        {
            Beltefen.ArenaOperations.Operation aop = new Beltefen.ArenaOperations.Operation();
            aop.op_index = selfIdx;
            aop.target_index = targetIdx;
            aop.part = (Beltefen.Gladiatus.PartType)attackPart;
            aop.op_data = (uint) rng.rgen ( 0, 999 );

            _ops.operations.Add(aop);
            Debug.LogWarning("AddOp " + selfIdx + " to " + targetIdx + " of " + ((int)attackPart) + " test " + aop.op_data);
        }

        /// <summary>
        /// Runs one step per frame, and nothing happens outside RUNNING and ACTION. While any
        /// fighter is queued to act, gauges are not advanced, so time effectively stops until the
        /// queue drains.
        /// </summary>
        public void Update ()
        {
            if ( _state == ArenaState.RUNNING ||
                _state == ArenaState.ACTION )
            {
                float deltaTime = Time.deltaTime;
                // An active QTE, or any QTE still waiting to be released by DoneAction, blocks the
                // whole battle for this frame.
                if ( ArenaShowManager.instance.qte || ArenaShowManager.instance.qte_wait > 0 )
                {
                    return;
                }
                if ( waitAction != null )
                {
                    if ( !waitAction() )
                    {
                        return;
                    }
                    else
                    {
                        waitAction = null;
                    }
                }

                if ( _actionGladiator.Count > 0 )
                {
                    GladiatorInArena2 attacker = _actionGladiator[0];
                    _actionGladiator.RemoveAt(0);
                    // An attacker with no living enemy is dropped from the queue without acting.
                    GladiatorInArena2 target = GetTarget(attacker);
                    if ( target != null )
                    {
                        if ( !attacker.is_busy && !target.is_busy )
                        {
                            onGladiatorAction(attacker, target);
                        }
                        else
                        {
                            // When either side is busy, the action is deferred. The closure gives
                            // up if the attacker has died, picks a new target if the old one died,
                            // and acts once both are free. It keeps blocking Update until one of
                            // these happens.
                            waitAction = delegate()
                            {
                                if ( attacker.death )
                                {
                                    return true;
                                }

                                if ( target.death )
                                {
                                    target = GetTarget(attacker);
                                }
                                if ( target == null )
                                {
                                    return true;
                                }

                                if ( !attacker.is_busy && !target.is_busy )
                                {
                                    onGladiatorAction(attacker, target);
                                    return true;
                                }
                                return false;
                            };
                        }
                    }
                }
                else
                {
                    // Every gauge advances by the frame time in speed order. Fighters that report
                    // ready this frame are collected, ordered by BubbleSortByDist when more than
                    // one is ready, then queued behind any earlier ones.
                    List<GladiatorInArena2> runList = new List<GladiatorInArena2> ();
                    for ( int n = 0; n < _runGladiator.Count; n++ )
                    {
                        if ( _runGladiator[n].update_run(deltaTime) )
                        {
                            runList.Add(_runGladiator[n]);
                        }
                    }
                    if ( runList.Count > 1 )
                    {
                        GladiatorInArena2.BubbleSortByDist(runList);
                    }

                    for ( int n =0; n < runList.Count; n++ )
                    {
                        _actionGladiator.Add(runList[n]);
                    }
                }
            }
        }

        /// <summary>
        /// Home attackers prefer the player's chosen index if that fighter is alive and on the
        /// other side. Otherwise, and always for visitors, the first living opponent in arena order
        /// is used. Example: _target 4 is dead, so a home attacker falls back to the living visitor
        /// with the lowest index.
        /// </summary>
        GladiatorInArena2 GetTarget(GladiatorInArena2 gia)
        {
            if ( gia.home && _target != -1 )
            {
                GladiatorInArena2 g = _listGladiator[_target];
                if ( !g.death && g.home != gia.home )
                {
                    return g;
                }
            }
            foreach ( GladiatorInArena2 g in _listGladiator )
            {
                if ( !g.death && g.home != gia.home )
                {
                    return g;
                }
            }
            return null;
        }

        /// <summary>
        /// Called from Reset and onArenaResult while _listGladiator is still filled, since the ids
        /// are rebuilt from each fighter's side and side index.
        /// </summary>
        void UnRegisterGuideObject()
        {
            if ( Game.guide == null )
            {
                return;
            }

            for ( int n = 0; n < _listGladiator.Count; n++ )
            {
                Game.guide.UnRegisterNoticeObject ( (_listGladiator[n].home ? GuideObjectIndex.GOI_BATTLE_HOME_GLADIATOR : GuideObjectIndex.GOI_BATTLE_VISITOR_GLADIATOR) + _listGladiator[n].side_index);
            }
        }

        /// <summary>
        /// Unregisters guide objects before clearing, since their ids come from the list. The run
        /// and action queues and the state are left as they are; BuildArena rebuilds them.
        /// </summary>
        public void Reset ()
        {
            UnityEngine.Debug.Log("ArenaManager reset");

            UnRegisterGuideObject();

            _listGladiator.Clear();
            _listHomeGladiatorData.Clear();
            _listVisitorGladiatorData.Clear();
            _listExtVisitorGladiatorData.Clear();

            waitAction = null;
            if ( onReset != null )
            {
                onReset();
            }
        }

        /// <summary>
        /// Handles the server's arena message: clears the previous battle, stores the guid used by
        /// OnOver, and fills the data lists for the next BuildArena.
        /// </summary>
        public void onArena(dorvaVik.Network.Connection conn, Beltefen.Arena arena)
        {
            Reset();

            _guid = arena.guid;

            Beltefen.Arena.AiType aiType = arena.ai_type;
            byte[] aiData = arena.ai_data;

            UnityEngine.Debug.Log("角斗场开启，敌方AI为:" + aiType + ", AI:" + aiData);
            // The AI data must be exactly 16 bytes, four 32-bit seeds for the generator. Otherwise
            // the method stops after Reset, with empty lists and rng unchanged.
            if ( aiData==null || aiData.Length != 16 )
            {
                UnityEngine.Debug.LogError("角斗场开启失败,无效的ai数据");
                return;
            }

            // BitConverter reads each seed in the machine's byte order, from offsets 0, 4, 8 and
            // 12.
            rng = new dorvaVik.Network.LFSR113 (
                BitConverter.ToUInt32(aiData, 0),
                BitConverter.ToUInt32(aiData, 4),
                BitConverter.ToUInt32(aiData, 8),
                BitConverter.ToUInt32(aiData, 12));

            foreach ( ulong guid in arena.gladiatus )
            {
                // Home fighters are looked up among the player's own gladiators by guid; a guid
                // with no match is logged and left out, so fewer fighters than requested may be
                // built.
                GladiatorData ga = Game.player.FindGladiator(guid);
                if ( ga == null )
                {
                    UnityEngine.Debug.LogError("不存在己方角斗士: " + guid);
                }
                else
                {
                    ga.Reset();
                    _listHomeGladiatorData.Add(ga);
                }
            }

            foreach ( Beltefen.Gladiatus gs in arena.enemies )
            {
                GladiatorData gg = new GladiatorData(gs);
                _listVisitorGladiatorData.Add(gg);
                UnityEngine.Debug.Log("角斗场添加角斗士：" + gg.guid);
            }
            //额外
            for ( int n = 0; n < arena.ext_enemies.Count; n++ )
            {
                GladiatorData gg = new GladiatorData(arena.ext_enemies[n]);
                _listExtVisitorGladiatorData.Add(gg);
                UnityEngine.Debug.Log("角斗场添加额外角斗士：" + gg.guid);
            }
            //boss
            if (arena.boss_hp != 0)
            {
                _listVisitorGladiatorData[0].BuildBossHp(arena.boss_hp);
            }
            if ( Game.guide != null )
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_ARENA, null);
            }
        }

        /// <summary>
        /// Unregisters guide objects, then moves to ENDING, which makes over false, and passes the
        /// result to the listeners. Fighters stay in the lists until RealEnd or Reset.
        /// </summary>
        public void onArenaResult(dorvaVik.Network.Connection conn, Beltefen.ArenaResult arenaResult)
        {
            UnRegisterGuideObject();

            UnityEngine.Debug.Log("arean result " + arenaResult.result);

            _state = ArenaState.ENDING;
            if ( onResultGot != null )
            {
                onResultGot(arenaResult);
            }
        }


        /// <summary>
        /// Appends to the home or visitor data list without any reset; the data is used by the next
        /// BuildArena.
        /// </summary>
        public void AddGladiator (GladiatorData gd, bool self)
        {
            if ( self )
            {
                _listHomeGladiatorData.Add(gd);
            }
            else
            {
                _listVisitorGladiatorData.Add(gd);
            }
        }

        public void SetRng (dorvaVik.Network.LFSR113 rng)
        {
            this.rng = rng;
        }

        /// <summary>
        /// Clears every list, including the queues that only BuildArena creates, then switches the
        /// procedure to home.
        /// </summary>
        public void RealEnd()
        {
            Debug.Log("ArenaManager RealEnd");
            _listHomeGladiatorData.Clear();
            _listVisitorGladiatorData.Clear();
            _listExtVisitorGladiatorData.Clear();

            _listGladiator.Clear();
            _runGladiator.Clear();
            _actionGladiator.Clear();

            Game.procedure.ChangeProcedure("home", "home");
        }

        /// <summary>
        /// Restarts the run gauge of every living fighter through reset_run(true), and drops any
        /// queued attackers and deferred action, so the next wave starts from a clean queue.
        /// </summary>
        public void reset_all()
        {
            for ( int n = 0; n < _listGladiator.Count; n++ )
            {
                if ( _listGladiator[n].death )
                {
                    continue;
                }
                _listGladiator[n].reset_run(true);
            }
            _actionGladiator.Clear();
            waitAction = null;
        }

        /// <summary>
        /// Returns null for an unknown id. Needs LoadPveGladiator to have created the table, which
        /// Init does before loading the map.
        /// </summary>
        public pve_gladiator GetPveGladiator ( uint id )
        {
            if ( pve_gladiators.ContainsKey(id) )
            {
                return pve_gladiators[id];
            }

            return null;
        }

        /// <summary>
        /// gs counts from 1. Example with five entries: gs 3 gives index 2 and gs 9 gives the last
        /// entry. For gs 0, the unsigned gs - 1 wraps to the largest uint, so the first test fails
        /// and the second branch returns the first entry.
        /// </summary>
        public friend_gladiator GetFriendGladiator(uint gs)
        {
            if ( gs - 1 < friend_gladiators.Count )
            {
                return friend_gladiators[(int)(gs-1)];
            }
            return gs == 0 ?  friend_gladiators[0] : friend_gladiators[friend_gladiators.Count - 1];
        }

        /// <summary>
        /// Here the level is a zero-based index into the file order. Any level past the end falls
        /// back to the first entry, not the last.
        /// </summary>
        public pvp_reward_level GetPvpRewardLevel ( uint level )
        {
            if ( level < pvp_reward_levels.Count )
            {
                return pvp_reward_levels[(int)level];
            }
            return pvp_reward_levels[0];
        }

        /// <summary>
        /// Counts only locations stored by LoadPveMap, which skips those at position zero.
        /// </summary>
        public int GetMapLocationCount()
        {
            return pve_location.Count;
        }

        /// <summary>
        /// Locations are keyed by id, and ids are taken to start at 1, so idx 0 looks up id 1; null
        /// past the last one.
        /// </summary>
        public map_location GetMapLocation(int idx)
        {
            map_location ml;
            return pve_location.TryGetValue((uint)(idx + 1), out ml) ? ml : null;
        }


        /// <summary>
        /// Two slots indexed by the numeric value of the arena type, filled by LoadTeamUnlock.
        /// </summary>
        team_unlock[] team_unlocks = new team_unlock[ 2 ];

        public team_unlock GetTeamUnlock ( Beltefen.ArenaType type )
        {
            // Boss arenas use the black arena's unlock table. Any type whose value is not 0 or 1
            // after this mapping falls outside the two slots.
            if ( type == Beltefen.ArenaType.ARENA_TYPE_BOSS )
            {
                type = Beltefen.ArenaType.ARENA_TYPE_BLACK;
            }
            return team_unlocks[(int)type];
        }

        /// <summary>
        /// No bounds check; idx must be below the number of schedules loaded from the boss config.
        /// </summary>
        public boss_schedule GetBossSchedule( int idx )
        {
            return boss_schedules[idx];
        }

        public void Init()
        {
            // Level indexes come from this static counter, so resetting it makes them restart at 0
            // for each Init. LoadPveGladiator must run before LoadPveMap, because map levels
            // resolve their gladiators by id.
            map_level.sg_level_count = 0;

            LoadPveGladiator();
            LoadFriendGladiator();
            LoadPveMap();
            LoadTeamUnlock();
            LoadBoss();
            LoadPvpReward();
        }

        void LoadPveMap()
        {
            TextAsset textAsset = Game.resource.GetConfig("pve_map");
            if ( textAsset == null )
            {
                Debug.LogError("pve_map data not exist");
                return;
            }

            XmlDocument xml = new XmlDocument ();
            // With no resolver, the XML parser does not fetch external entities or DTDs referenced
            // by the config text.
            xml.XmlResolver = null;
            try
            {
                xml.LoadXml(textAsset.text);
            }
            catch ( Exception e )
            {
                Debug.LogError("pve_map data parse failed:" + e.ToString());
                return;
            }

            // The level list is created before any location is parsed, because each map_level adds
            // itself to it as it is built.
            pve_levels = new List<map_level> ();
            pve_location = new Dictionary<uint, map_location> ();

            try
            {
                XmlNodeList list_gladiator = xml.GetElementsByTagName("locations");
                foreach ( XmlNode xmlnodeLevels in list_gladiator )
                {
                    for ( XmlNode node = xmlnodeLevels.FirstChild; node != null; node = node.NextSibling )
                    {
                        map_location ml = new map_location(node);
                        // Locations at position zero are not stored, but their levels were already
                        // built and added to pve_levels by the constructors.
                        if ( ml.pos != Vector2.zero )
                        {
                            pve_location.Add(ml.id, ml);
                        }
                    }
                }
            }
            catch ( Exception e )
            {
                Debug.LogError("pve_map data load failed:" + e.ToString());
                // Application.Quit does not stop this method, so it returns with whatever was
                // loaded before the error. A duplicate id also ends up here, because
                // Dictionary.Add throws on it.
                Application.Quit();
            }
        }

        /// <summary>
        /// A missing asset or unparsable text only logs and leaves the table null. Any error while
        /// building entries, including a duplicate id, quits the application.
        /// </summary>
        void LoadPveGladiator()
        {
            TextAsset textAsset = Game.resource.GetConfig("pve_gladiator");
            if ( textAsset == null )
            {
                Debug.LogError("gladiator data not exist");
                return;
            }

            XmlDocument xml = new XmlDocument ();
            xml.XmlResolver = null;
            try
            {
                xml.LoadXml(textAsset.text);
            }
            catch ( Exception e )
            {
                Debug.LogError("gladiator data parse failed:" + e.ToString());
                return;
            }

            pve_gladiators = new Dictionary<uint, pve_gladiator> ();
            try
            {
                XmlNodeList list_gladiator = xml.GetElementsByTagName("gladiators");
                foreach ( XmlNode xmlnodeGladiators in list_gladiator )
                {
                    for ( XmlNode node = xmlnodeGladiators.FirstChild; node != null; node = node.NextSibling )
                    {
                        pve_gladiator pg = new pve_gladiator(node);
                        pve_gladiators.Add(pg.id, pg);
                    }
                }
            }
            catch ( Exception e )
            {
                Debug.LogError("gladiator data load failed:" + e.ToString());
                Application.Quit();
            }
        }

        /// <summary>
        /// Entries keep file order, because GetFriendGladiator indexes them by gs - 1.
        /// </summary>
        void LoadFriendGladiator()
        {
            TextAsset textAsset = Game.resource.GetConfig("friend_gladiator");
            if ( textAsset == null )
            {
                Debug.LogError("friend_gladiator data not exist");
                return;
            }

            XmlDocument xml = new XmlDocument ();
            xml.XmlResolver = null;
            try
            {
                xml.LoadXml(textAsset.text);
            }
            catch ( Exception e )
            {
                Debug.LogError("friend_gladiator data parse failed:" + e.ToString());
                return;
            }

            friend_gladiators = new List<friend_gladiator> ();
            try
            {
                XmlNodeList list_gladiator = xml.GetElementsByTagName("gladiators");
                foreach ( XmlNode xmlnodeGladiators in list_gladiator )
                {
                    for ( XmlNode node = xmlnodeGladiators.FirstChild; node != null; node = node.NextSibling )
                    {
                        friend_gladiator fg = new friend_gladiator(node);
                        friend_gladiators.Add(fg);
                    }
                }
            }
            catch ( Exception e )
            {
                Debug.LogError("friend_gladiator data load failed:" + e.ToString());
                Application.Quit();
            }
        }

        /// <summary>
        /// The two-slot array is not cleared first, so a later entry of the same type overwrites an
        /// earlier one. A type value outside 0 and 1 throws and leads to Application.Quit.
        /// </summary>
        void LoadTeamUnlock()
        {
            TextAsset textAsset = Game.resource.GetConfig("team_unlock");
            if ( textAsset == null )
            {
                Debug.LogError("team_unlock data not exist");
                return;
            }

            XmlDocument xml = new XmlDocument ();
            xml.XmlResolver = null;
            try
            {
                xml.LoadXml(textAsset.text);
            }
            catch ( Exception e )
            {
                Debug.LogError("team_unlock data parse failed:" + e.ToString());
                return;
            }

            try
            {
                XmlNodeList list_gladiator = xml.GetElementsByTagName("unlocks");
                foreach ( XmlNode xmlnodeUnlocks in list_gladiator )
                {
                    for ( XmlNode node = xmlnodeUnlocks.FirstChild; node != null; node = node.NextSibling )
                    {
                        team_unlock tu = new team_unlock(node);
                        team_unlocks[(int)tu.type] = tu;
                    }
                }
            }
            catch ( Exception e )
            {
                Debug.LogError("team_unlock data load failed:" + e.ToString());
                Application.Quit();
            }
        }

        /// <summary>
        /// Schedules keep file order, and GetBossSchedule indexes them directly.
        /// </summary>
        void LoadBoss()
        {
            TextAsset textAsset = Game.resource.GetConfig("boss");
            if ( textAsset == null )
            {
                Debug.LogError("boss data not exist");
                return;
            }

            XmlDocument xml = new XmlDocument ();
            xml.XmlResolver = null;
            try
            {
                xml.LoadXml(textAsset.text);
            }
            catch ( Exception e )
            {
                Debug.LogError("boss data parse failed:" + e.ToString());
                return;
            }

            boss_schedules = new List<boss_schedule> ();
            try
            {
                XmlNodeList list_gladiator = xml.GetElementsByTagName("schedule");
                foreach ( XmlNode xmlnodeGladiators in list_gladiator )
                {
                    for ( XmlNode node = xmlnodeGladiators.FirstChild; node != null; node = node.NextSibling )
                    {
                        boss_schedule bs = new boss_schedule(node);
                        boss_schedules.Add(bs);
                    }
                }
            }
            catch ( Exception e )
            {
                Debug.LogError("boss load failed:" + e.ToString());
                Application.Quit();
            }
        }

        /// <summary>
        /// Reward levels keep file order, and GetPvpRewardLevel uses the level value as the index.
        /// </summary>
        void LoadPvpReward ()
        {
            TextAsset textAsset = Game.resource.GetConfig("pvp_rewards");
            if ( textAsset == null )
            {
                Debug.LogError("pvp_reward data not exist");
                return;
            }

            XmlDocument xml = new XmlDocument ();
            xml.XmlResolver = null;
            try
            {
                xml.LoadXml(textAsset.text);
            }
            catch ( Exception e )
            {
                Debug.LogError("pvp_reward data parse failed:" + e.ToString());
                return;
            }

            pvp_reward_levels = new List<pvp_reward_level> ();
            try
            {
                XmlNodeList list_gladiator = xml.GetElementsByTagName("rewards");
                foreach ( XmlNode xmlnodeRewards in list_gladiator )
                {
                    for ( XmlNode node = xmlnodeRewards.FirstChild; node != null; node = node.NextSibling )
                    {
                        pvp_reward_level prl = new pvp_reward_level(node);
                        pvp_reward_levels.Add(prl);
                    }
                }
            }
            catch ( Exception e )
            {
                Debug.LogError("pvp_reward load failed:" + e.ToString());
                Application.Quit();
            }
        }

        //================================================================================
    };

    ///PVE
    public class map_level
    {
        /// <summary>
        /// Set from the static counter at construction, so indexes run 0, 1, 2 across every
        /// location in the order the map file lists its levels.
        /// </summary>
        public int index;
        public uint id;
        public string name;
        public uint gold_rank;
        public uint silver_rank;
        public List<pve_gladiator> gladiators = new List<pve_gladiator> ();
        public static int sg_level_count = 0;
        /// <summary>
        /// Reads required attributes; a missing one throws, and LoadPveMap catches the exception.
        /// Only children named gladiator are read. An id that GetPveGladiator does not know adds a
        /// null entry. The finished level adds itself to Game.arena.pve_levels, which must already
        /// exist.
        /// </summary>
        public map_level ( XmlNode data )
        {
            index = sg_level_count;
            sg_level_count++;
            id = Convert.ToUInt32(data.Attributes["id"].Value);
            name = data.Attributes["name"].Value;
            gold_rank = Convert.ToUInt32(data.Attributes["gold_rank"].Value);
            silver_rank = Convert.ToUInt32(data.Attributes["silver_rank"].Value);
            for ( XmlNode xmlnodeAttribute = data.FirstChild; xmlnodeAttribute != null; xmlnodeAttribute = xmlnodeAttribute.NextSibling )
            {
                if ( xmlnodeAttribute.Name == "gladiator" )
                {
                    uint gid = Convert.ToUInt32(xmlnodeAttribute.Attributes["id"].Value);
                    gladiators.Add(Game.arena.GetPveGladiator(gid));
                }
            }
            Game.arena.pve_levels.Add(this);
        }
    }

    public class map_location
    {
        public uint id;
        public string name;
        public string desc;
        public Vector2 pos;
        public List<map_level> levels = new List<map_level> ();
        public int unlock_level_count;
        /// <summary>
        /// An empty posx or posy counts as 0, and an empty unlock_level_count counts as -1. The
        /// coordinates are read as unsigned integers before being stored in the float vector. Every
        /// child node is built as a map_level.
        /// </summary>
        public map_location ( XmlNode data )
        {
            id = Convert.ToUInt32(data.Attributes["id"].Value);
            name = data.Attributes["name"].Value;
            desc = data.Attributes["desc"].Value;
            pos = new Vector2 ();
            pos.x = Convert.ToUInt32(data.Attributes["posx"].Value != string.Empty ? data.Attributes["posx"].Value : "0");
            pos.y = Convert.ToUInt32(data.Attributes["posy"].Value != string.Empty ? data.Attributes["posy"].Value : "0");
            unlock_level_count = Convert.ToInt32(data.Attributes["unlock_level_count"].Value != string.Empty ? data.Attributes["unlock_level_count"].Value : "-1");
            for ( XmlNode xmlnodeAttribute = data.FirstChild; xmlnodeAttribute != null; xmlnodeAttribute = xmlnodeAttribute.NextSibling )
            {
                map_level ml = new map_level(xmlnodeAttribute);
                levels.Add(ml);
            }
        }
    }

    public class friend_gladiator
    {
        public uint id;
        public uint gs;
        public uint lock_time;
        public uint rest_time;
        public friend_gladiator ( XmlNode data )
        {
            id = Convert.ToUInt32(data.Attributes["id"].Value);
            gs = Convert.ToUInt32(data.Attributes["gs"].Value);
            // Both times are stored as 60 times the file value, so 5 in the file becomes 300.
            lock_time = Convert.ToUInt32(data.Attributes["lock_time"].Value) * 60;
            rest_time = Convert.ToUInt32(data.Attributes["rest_time"].Value) * 60;
        }
    }

    public class pve_gladiator
    {
        public uint id;
        public uint sex;
        public uint face;
        public uint hair;
        public uint beard;
        public uint helmet;
        public string name;
        /// <summary>
        /// Reads id, sex and name from attributes, then scans the children. A show child sets face,
        /// hair and beard. An equip child turns the head item id into that equipment's show value,
        /// or 0 when the item is not equipment. Other children are ignored, and a repeated child
        /// overwrites the previous values.
        /// </summary>
        public pve_gladiator ( XmlNode data )
        {
            id = Convert.ToUInt32(data.Attributes["id"].Value);
            sex = Convert.ToUInt32(data.Attributes["sex"].Value);
            name = data.Attributes["name"].Value;
            for ( XmlNode xmlnodeAttribute = data.FirstChild; xmlnodeAttribute != null; xmlnodeAttribute = xmlnodeAttribute.NextSibling )
            {
                string str = xmlnodeAttribute.Name;
                switch ( str )
                {
                    case "show":
                    face = Convert.ToUInt32(xmlnodeAttribute.Attributes["face"].Value);
                    hair = Convert.ToUInt32(xmlnodeAttribute.Attributes["hair"].Value);
                    beard = Convert.ToUInt32(xmlnodeAttribute.Attributes["beard"].Value);
                    break;

                    case "equip":
                    helmet = Convert.ToUInt32(xmlnodeAttribute.Attributes["head"].Value);
                    EquipmentData ed = Game.itemmgr.GetItemData(helmet) as EquipmentData;
                    helmet = (uint)(ed != null ? ed.show : 0);
                    break;

                    default:
                    break;
                }
            }
        }

        static Dictionary<string, int> fy;
    }

    /// <summary>
    /// 解锁类型
    /// </summary>
    public class team_unlock
    {
        public Beltefen.ArenaType type;
        /// <summary>
        /// Five slots indexed by count - 1, so count must be 1 to 5. Example: count 3 fills slot 2.
        /// A count of 0 wraps to the largest uint and falls outside the array.
        /// </summary>
        public uint[] unlock_level = new uint[5];
        public team_unlock(XmlNode data)
        {
            // The type is parsed as unsigned and then cast to the enum; the value must be 0 or 1
            // to fit ArenaManager's two-slot array.
            type = (Beltefen.ArenaType)(int)Convert.ToUInt32(data.Attributes["type"].Value);
            for ( XmlNode xmlnodeAttribute = data.FirstChild; xmlnodeAttribute != null; xmlnodeAttribute = xmlnodeAttribute.NextSibling )
            {
                uint leval = Convert.ToUInt32(xmlnodeAttribute.Attributes["count"].Value);
                unlock_level[leval - 1] = Convert.ToUInt32(xmlnodeAttribute.Attributes["unlock_level"].Value);
            }
        }
    }
}
