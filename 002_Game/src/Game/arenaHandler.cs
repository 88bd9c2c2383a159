/*
 * Runs the arena window as a lazily created singleton panel whose child panels are shown one at a
 * time through a stack: Push hides the current top and shows the new one, and Pop reverses that.
 * Entering a mode (select, PVE map, location, level, prepare, PVP rank list, boss statistics, team
 * manager) pushes a panel, and the Show* entry points rebuild a stack on top of the select panel
 * after the window is reopened. The chosen arena type, location, level, opponent roster and boss
 * schedule id are kept here and read by StartArena to build the battle request and the analytics
 * level name. While two or more panels are stacked, the title bar close button is hidden and Pop
 * is registered as the escape handler. Disabling the window clears the stack and destroys the
 * whole panel, so the next access to instance builds a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;
using Beltefen;

namespace Game
{
    public class arenaHandler : MonoBehaviour
    {
        /// <summary>
        /// Cleared in OnDisable when the panel is destroyed, so a later access to instance creates
        /// a new panel instead of returning a destroyed object.
        /// </summary>
        private static arenaHandler _instance;

        static string uiName = "Arena";
        static bool destroyOnDisable = true;

        /// <summary>
        /// Creates the panel on first access through the resource loader; every static entry point
        /// below goes through this, so calling any of them can load the UI.
        /// </summary>
        public static arenaHandler instance
        {
            get
            {
                if (_instance == null)
                    _instance = Game.resource.AddPanel<arenaHandler>(uiName);
                return _instance;
            }
        }

        public ArenaSelectHandler panelSelect;
        public ArenaPveMapHandler panelPveMap;
        public ArenaPveLevelHandler panelPveLevel;
        public ArenaPvePrepareHandler panelPvePrepare;
        public ArenaPvpRankListHandler panelPvpRankList;
        public ArenaTeamManagerHandler panelTeamManager;
        public ArenaBossStatis panelBossStatis;
        public titleBarHandler titleBar; // 标题头

        /// <summary>
        /// Panel navigation stack; only the last entry is active, and Push and Pop keep that true
        /// when they change it.
        /// </summary>
        List<GameObject> panelStack = new List<GameObject>();

        Beltefen.ArenaType _type;
        public uint location { get { return _location; } }
        uint _location;
        public uint level { get { return _level; } }
        uint _level;

        public Beltefen.ArenaType arenaType { get { return _type; } }
        public uint boss_id;
        public uint pvp_level;

        /// <summary>
        /// Set by ShowTeam before activating the window so that OnEnable skips pushing the select
        /// panel; cleared again in OnDisable.
        /// </summary>
        bool _teamEdit;
        public bool teamEdit { get { return _teamEdit; } }

        /// <summary>
        /// Opponent roster for the prepare panel; null means a non-PVP prepare, and StartArena
        /// reads its guid for PVP battles.
        /// </summary>
        public ArenaRosterInfoReply master;
        public ArenaStatisReply arenaStatis; // Boss战数据统计

        /// <summary>
        /// Boss schedule sent as the level of a boss battle; it keeps this starting value until
        /// ShowBossPrepare(uint) sets it.
        /// </summary>
        private uint boss_schedule_id = uint.MaxValue;

        /// <summary>
        /// Hides the current top before adding, so after the call only the new panel is active.
        /// </summary>
        void Push(GameObject panel)
        {
            if (panelStack.Count > 0)
                panelStack[panelStack.Count - 1].SetActive(false);
            panelStack.Add(panel);
            panel.SetActive(true);

            // 第二次push才能pop
            if (panelStack.Count > 1)
            {
                // The close button is still showing only on the first push beyond one panel, so
                // Pop is registered as the escape handler exactly once; later pushes see it
                // already hidden and add nothing.
                bool canPop = titleBar.showClose;
                titleBar.showClose = false;

                // pop处理
                if (canPop)
                    Game.PushEscapeClicked(Pop);
            }
        }

        /// <summary>
        /// Removes the top panel and shows the one under it; for example, with the stack [select,
        /// PVE map] one Pop leaves only the select panel active.
        /// </summary>
        void Pop()
        {
            if (panelStack.Count > 0)
                panelStack[panelStack.Count - 1].SetActive(false);
            panelStack.RemoveAt(panelStack.Count - 1);
            if (panelStack.Count > 0)
                panelStack[panelStack.Count - 1].SetActive(true);

            // Back at one panel or none: the close button comes back, and the escape handler
            // registered by Push is removed only if the button had been hidden, matching the
            // single registration.
            if (panelStack.Count <= 1)
            {
                bool canPop = titleBar.showClose;
                titleBar.showClose = true;

                if (!canPop)
                    Game.PopEscapeClicked(Pop);
            }
        }

        /// <summary>
        /// Used on disable: hides the top panel, empties the stack and removes the escape handler
        /// unconditionally.
        /// </summary>
        void Reset()
        {
            if (panelStack.Count > 0)
                panelStack[panelStack.Count - 1].SetActive(false);
            panelStack.Clear();

            Game.PopEscapeClicked(Pop);
        }

        /// <summary>
        /// Every child panel is initialised with this handler before anything is pushed, and the
        /// select panel always becomes the root unless ShowTeam is opening the team editor.
        /// </summary>
        void OnEnable()
        {
            Game.DoUiHelper(true, gameObject);

            panelSelect.OnEnterClicked = OnArenaTypeSelected;
            panelSelect.Init(this);
            panelPveMap.Init(this);
            panelPveLevel.Init(this);
            panelPvePrepare.Init(this);
            panelPvpRankList.Init(this);
            panelTeamManager.Init(this);
            panelBossStatis.Init(this);

            // Show* callers activate the window first, so this push runs before theirs; for
            // example, ShowPvpRank ends with the stack [select, PVP rank list].
            if (!_teamEdit)
            {
                Push(panelSelect.gameObject);
            }

            if (Game.guide != null)
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "arena");

            Umeng.Analytics.PageBegin(uiName);
        }

        /// <summary>
        /// Order matters: the stack is reset and the team-edit flag cleared before the panel is
        /// destroyed, so nothing from this session remains for the next instance.
        /// </summary>
        void OnDisable()
        {
            Game.DoUiHelper(false, gameObject);
            if (Game.guide != null)
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "arena");

            Reset();
            _teamEdit = false;

            // Also destroys the equipment info and group bag panels and unloads assets that are no
            // longer referenced.
            if (destroyOnDisable)
            {
                _instance = null;
                DestroyObject(gameObject);

                equipInfoPanel.DestroySelf();
                GroupBag.DestroySelf();

                Resources.UnloadUnusedAssets();
            }
            Umeng.Analytics.PageEnd(uiName);
        }

        /// <summary>
        /// Callback from the select panel, also used by ShowPveMap; it stores the arena type and
        /// pushes the panel for that mode.
        /// </summary>
        void OnArenaTypeSelected(ArenaType.Type type)
        {
            // Relies on ArenaType.Type values matching Beltefen.ArenaType numerically.
            _type = (Beltefen.ArenaType)type;

            switch (type)
            {
                case ArenaType.Type.ARENA_PVE:
                    Push(panelPveMap.gameObject);
                    break;
                case ArenaType.Type.ARENA_PVP:
                    // PVP and the ancient battlefield each depend on a player icon being unlocked;
                    // otherwise a message box is shown and the stack is left as it is.
                    if (Game.player.IsIconOpened(PlayerManager.IconId.II_PVP))
                        Push(panelPvpRankList.gameObject);
                    else
                        Game.MsgBox("功能锁定", "需要完成地下竞技场1-10的挑战来解锁荣耀角斗场", Game.MessageType.INFO, null, "确定");
                    break;
                case ArenaType.Type.ARENA_ANCIENT:
                    if (Game.player.IsIconOpened(PlayerManager.IconId.II_BOSS))
                        Push(panelBossStatis.gameObject);
                    else
                        Game.MsgBox("功能锁定", "需要完成地下竞技场1-5的挑战来解锁上古战场", Game.MessageType.INFO, null, "确定");
                    break;
                default:
                    UnityEngine.Debug.LogError("aaaaa");
                    break;
            }
        }

        // --步骤二，选取具体某大块的时候响应
        public void EnterMapLocation(map_location ml)
        {
            // The location id is kept for ViewLevel, NextLocation and the PVE level name built in
            // StartArena.
            _location = ml.id;
            panelPveLevel.location = ml;
            Push(panelPveLevel.gameObject);
        }

        public void Back()
        {
            Pop();
        }

        /// <summary>
        /// Pops the current level panel, then pushes the level panel again for the next location;
        /// if there is none, the view stays on the panel below.
        /// </summary>
        public void NextLocation()
        {
            Pop();
            // ShowPvePrepare looks up a location by its id minus one, so the current id used as
            // the index returns the following location.
            map_location next = Game.arena.GetMapLocation((int)_location);
            if (next != null)
            {
                _location = next.id;
                panelPveLevel.location = next;
                Push(panelPveLevel.gameObject);
            }
        }
        // --步骤三，这个是在拉起地图页面的时候，选中的时候响应的
        public void EnterMapLevel(map_level ml)
        {
            // Clears any earlier opponent, so the prepare panel opens as a non-PVP battle for the
            // chosen level.
            master = null;
            _level = ml.id;
            Push(panelPvePrepare.gameObject);

        }

        public void ShowTeamManager()
        {
            Push(panelTeamManager.gameObject);
        }

        /// <summary>
        /// The flag must be set before SetActive so that OnEnable sees it and the team manager
        /// becomes the root of the stack.
        /// </summary>
        public void ShowTeam()
        {
            _teamEdit = true;
            gameObject.SetActive(true);
            Push(panelTeamManager.gameObject);
        }

        /// <summary>
        /// Asks the server for the roster of a PVE level; only the level is stored here, and the
        /// location comes from the earlier EnterMapLocation.
        /// </summary>
        public void ViewLevel(uint levelid)
        {
            _level = levelid;
            ArenaRosterInfoRequest request = new ArenaRosterInfoRequest();
            request.type = Beltefen.ArenaType.ARENA_TYPE_BLACK;
            // Location goes in the high 16 bits and level in the low bits: location 3 and level 7
            // give (3 << 16) | 7 = 196615.
            request.guid = (_location << 16 | levelid);
            Game.network.Send(request, 20, null);
        }

        /// <summary>
        /// Checks that the relevant team has a member, then sends the battle request with fields
        /// that depend on the arena type and sets Game.arena.levelName, which the end panel passes
        /// to analytics.
        /// </summary>
        public void StartArena()
        {
            bool empty = true;

            // Boss battles use the team slots of the black arena type, so the emptiness check
            // looks there.
            Beltefen.ArenaType type = _type == Beltefen.ArenaType.ARENA_TYPE_BOSS ? Beltefen.ArenaType.ARENA_TYPE_BLACK : _type;

            for (int i = 0; i < 5; ++i)
            {
                if (Game.player.team_member[(int)type, i] != null)
                    empty = false;
            }
            // An empty PVP team opens the team manager; for the other types only a message is
            // shown and no request is sent.
            if (empty)
            {
                if (type == Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY)
                {
                    ShowTeamManager();
                }
                else
                {
                    Game.MsgBox("竞技场", "没有参战的角斗士，无法开战", Game.MessageType.INFO, null, "确定");
                }
            }
            else
            {
                // The type is stored on the player as well, and the Show* methods read it back
                // when the window is reopened.
                ArenaRequest3 request = new ArenaRequest3();
                Game.player.lastBattleType = request.type = _type;
                if (_type == Beltefen.ArenaType.ARENA_TYPE_BLACK)
                {
                    // The PVE location and level are also stored on the player; location 2 and
                    // level 5 produce the level name "pve_2_5".
                    Game.player.lastBattleLocation = request.location = location;
                    Game.player.lastBattleLevel = request.level = _level;
                    Game.arena.battle_filed = null;
                    Game.arena.levelName = string.Format("pve_{0}_{1}", _location, _level);
                }
                else if (_type == Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY)
                {
                    // The PVP target is the opponent stored by ShowMaster.
                    request.targetguid = master.guid;
                    Game.arena.battle_filed = null;
                    Game.arena.levelName = string.Format("pvp_{0}", pvp_level);
                }
                else if (_type == Beltefen.ArenaType.ARENA_TYPE_BOSS)
                {
                    // A boss request carries no location; the schedule id takes the place of the
                    // level.
                    request.location = 0;
                    request.level = boss_schedule_id;
                    Game.arena.levelName = string.Format("boss_{0}_{1}",boss_id, boss_schedule_id);
                }

                Game.network.Send(request, 20, null);
            }
        }

        public void EnterPvpPrepare()
        {
            master = null;
            Push(panelPvePrepare.gameObject);
        }

        /// <summary>
        /// Stores the opponent roster and opens the prepare panel with it.
        /// </summary>
        public void ShowMaster(ArenaRosterInfoReply result)
        {
            master = result;
            Push(panelPvePrepare.gameObject);
        }

        public void RequestPvpReward()
        {
            PvpRewardRequest request = new PvpRewardRequest();
            Game.network.Send(request, 20, null);
        }

        /// <summary>
        /// Rebuilds the path map, location, level, prepare on top of the select panel for a stored
        /// location and level, both 1-based.
        /// </summary>
        public void ShowPvePrepare(uint location, uint level)
        {
            gameObject.SetActive(true);
            _type = Game.player.lastBattleType;
            Push(panelPveMap.gameObject);
            map_location ml = Game.arena.GetMapLocation((int)location - 1);
            map_level ml2 = null;
            // When the level is past the end of its location, the first level of the next location
            // is used, or the last level of this one if there is no next location; for a 10-level
            // location, level 11 becomes level 1 of the next location.
            if (ml.levels.Count >= level)
            {
                ml2 = ml.levels[(int)level - 1];
            }
            else
            {
                map_location next = Game.arena.GetMapLocation((int)location);
                if (next != null)
                {
                    ml = next;
                    ml2 = ml.levels[0];
                }
                else
                {
                    ml2 = ml.levels[ml.levels.Count - 1];
                }
            }
            // Each of these calls pushes a panel, so the stack ends as [select, PVE map, PVE
            // level, prepare].
            EnterMapLocation(ml);
            EnterMapLevel(ml2);
        }

        /// <summary>
        /// Copies this handler's boss_id onto the player and stores the schedule id that StartArena
        /// will send.
        /// </summary>
        public void ShowBossPrepare(uint id)
        {
            Game.player.boss_id = boss_id;
            boss_schedule_id = id;
            master = null;
            Push(panelPvePrepare.gameObject);
        }

        /// <summary>
        /// Restores the boss and arena type from the player, then stacks boss statistics and the
        /// prepare panel on top of it for the player's stored schedule.
        /// </summary>
        public void ShowBossPrepare()
        {
            gameObject.SetActive(true);

            _type = Game.player.lastBattleType;
            boss_id = Game.player.boss_id;
            Push(panelBossStatis.gameObject);

            ShowBossPrepare(Game.player.boss_schedule_id);
        }

        public void ShowBossStatis()
        {
            gameObject.SetActive(true);

            _type = Game.player.lastBattleType;
            boss_id = Game.player.boss_id;
            Push(panelBossStatis.gameObject);
        }

        /// <summary>
        /// Goes through the type-select callback, so the arena type is set the same way as a click
        /// on the select panel.
        /// </summary>
        public void ShowPveMap()
        {
            gameObject.SetActive(true);
            OnArenaTypeSelected(ArenaType.Type.ARENA_PVE);
        }

        /// <summary>
        /// Opens the level list of the player's current PVE location, which is stored 1-based like
        /// the other location ids.
        /// </summary>
        public void ShowPveLevel()
        {
            gameObject.SetActive(true);
            _type = Game.player.lastBattleType;
            Push(panelPveMap.gameObject);
            map_location ml = Game.arena.GetMapLocation((int)Game.player.pve_location - 1);
            EnterMapLocation(ml);
        }

        public void ShowPvpRank()
        {
            gameObject.SetActive(true);
            _type = Game.player.lastBattleType;
            Push(panelPvpRankList.gameObject);
        }
    }
}
