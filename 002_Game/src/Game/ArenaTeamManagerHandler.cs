/*
 * Drives the arena team editing panel: five team slots on top, a sortable gladiator list
 * (ArenaTeamManagerTable) below, and one action button that adds the current target gladiator to
 * the shown team or takes it out. Init must run before the panel is enabled, because OnEnable
 * reads _root to choose which team to show, and RefreshData then redraws the slots, selects slot 0
 * and re-sorts the list. Slot clicks and list clicks both end in OnGladiatorClicked, which sets
 * _currentSelect and the action caption. Team edits go to Game.player.ChangeArenaTeam, and slots
 * are redrawn from its OnArenaTeamChanged event.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
    public class ArenaTeamManagerHandler : MonoBehaviour
    {
        public UIButton btnBack;
        public ArenaTeamManagerTable list;
        public UITexture spriteInTeamBg;
        public UIButton btnView;
        public UIButton btnOp;
        public UILabel textOp;
        //自定义
        public UnityEngine.GameObject switchPanel;
        public UIButton btnPageLeft;
        public UIButton btnPageRight;
        public UILabel textTeamName;
        /// <summary>
        /// The five team slots; a slot's array index is the team position passed to ChangeArenaTeam
        /// and the second index into team_member.
        /// </summary>
        public ArenaInBattleGladiator[] inBattleGladiator = new ArenaInBattleGladiator[5];
        /// <summary>
        /// Sort tabs for the list; the first one is chosen again every time the panel opens,
        /// because OnEnable clears currentTypeButton.
        /// </summary>
        public ArenaTeamManagerOrderTypeButton[] orderTypeButton = new ArenaTeamManagerOrderTypeButton[4];

        /// <summary>
        /// Null means no tab is chosen yet, which makes RefreshData select orderTypeButton[0]
        /// instead of re-sorting with the current tab.
        /// </summary>
        private ArenaTeamManagerOrderTypeButton currentTypeButton;
        /// <summary>
        /// The team being shown; it indexes the first dimension of team_member and is compared with
        /// a gladiator's battle_type to decide whether it already belongs to this team.
        /// </summary>
        private Beltefen.ArenaType teamType = Beltefen.ArenaType.ARENA_TYPE_INVALID;

        private arenaHandler _root;

        /// <summary>
        /// Slot background tint: the pve colour is used for the AREA_OF_DAY team and the pvp colour
        /// for every other team type.
        /// </summary>
        private static Color pveBgColor = new Color32(88, 13, 1, 255);
        private static Color pvpBgColor = new Color32(61, 13, 85, 255);

        void Start()
        {
            UIEventListener.Get(btnBack.gameObject).onClick = OnBackClicked;
            UIEventListener.Get(btnView.gameObject).onClick = OnViewClicked;
            UIEventListener.Get(btnOp.gameObject).onClick = OnOpClicked;
            UIEventListener.Get(btnPageLeft.gameObject).onClick = OnBlackTeamClicked;
            UIEventListener.Get(btnPageRight.gameObject).onClick = OnDayTeamClicked;
            for (int i = 0; i < orderTypeButton.Length; i++)
            {
                UIEventListener.Get(orderTypeButton[i].gameObject).onClick = OnOrderTypeSeleced;
            }

            // The page buttons stay disabled while the PVP icon is closed, so only the team picked
            // in OnEnable can be edited.
            if (!Game.player.IsIconOpened(PlayerManager.IconId.II_PVP))
            {
                btnPageLeft.isEnabled = false;
                btnPageRight.isEnabled = false;
            }
            // Viewing gladiator details needs the II_MAKING icon to be open.
            if (!Game.player.IsIconOpened(PlayerManager.IconId.II_MAKING))
            {
                btnView.isEnabled = false;
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Stores the owning arena handler and hands this panel to the list, so that list clicks
        /// can call back into OnGladiatorClicked.
        /// </summary>
        public void Init(arenaHandler root)
        {
            this._root = root;
            list.Init(this);
        }

        /// <summary>
        /// Left page button: switches the view to the black team and redraws the slots; it is only
        /// enabled while the day team is shown.
        /// </summary>
        private void OnBlackTeamClicked(GameObject btn)
        {
            teamType = Beltefen.ArenaType.ARENA_TYPE_BLACK;

            UpdateInTeamMember(teamType);
        }

        /// <summary>
        /// Right page button: switches back to the day team; it is only enabled while the black
        /// team is shown.
        /// </summary>
        private void OnDayTeamClicked(GameObject btn)
        {
            teamType = Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY;
            UpdateInTeamMember(teamType);
        }

        private void OnBackClicked(GameObject btn)
        {
            _root.Back();
        }

        /// <summary>
        /// The gladiator the action and view buttons act on; it can come from a team slot or from
        /// the list.
        /// </summary>
        private GladiatorData _currentSelect;
        /// <summary>
        /// The highlighted team slot, used by OnOpClicked to choose the position to fill or
        /// replace.
        /// </summary>
        private ArenaInBattleGladiator _currentInBattleSelect;

        /// <summary>
        /// Undoes what OnEnable registered, so team and removal events do not reach a hidden panel.
        /// </summary>
        void OnDisable()
        {
            Game.player.OnArenaTeamChanged -= OnArenaTeamChanged;
            Game.player.onGladiatorRemoved -= OnGladiatorRemoved;
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_TEAM_ENTER);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_TEAM_BACK);
            }
            this.btnView.isEnabled = true;
            Umeng.Analytics.PageEnd("ArenaTeamManager");
        }

        /// <summary>
        /// Redraws the five slots for the given team from Game.player.team_member, together with
        /// each position's unlock level, the title, the tint and the page buttons.
        /// </summary>
        private void UpdateInTeamMember(Beltefen.ArenaType type)
        {
            this.spriteInTeamBg.color = type == Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY ? pveBgColor : pvpBgColor;
            team_unlock team = Game.arena.GetTeamUnlock(type);
            GladiatorData[,] team_member = Game.player.team_member;
            for (int idx = 0; idx < 5; idx++)
            {
                inBattleGladiator[idx].SetData(team_member[(int)type, idx], team.unlock_level[idx], idx);
                // The click handler is bound again on each redraw; assigning onClick replaces the
                // earlier binding, so it does not stack.
                UIEventListener.Get(inBattleGladiator[idx].gameObject).onClick = OnInBattleClicked;
            }

            this.textTeamName.text = type == Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY ? "荣耀竞技场队伍" : "地下竞技场队伍";

            // Each page button points to the other team, so only one of them is enabled, and
            // neither is while the PVP icon is closed.
            this.btnPageLeft.isEnabled = type == Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY && Game.player.IsIconOpened(PlayerManager.IconId.II_PVP);
            this.btnPageRight.isEnabled = type == Beltefen.ArenaType.ARENA_TYPE_BLACK && Game.player.IsIconOpened(PlayerManager.IconId.II_PVP);
            
            // The action caption depends on teamType, so after a team switch it is worked out
            // again for the same target.
            if (_currentSelect != null)
            {
                OnGladiatorClicked(_currentSelect);
            }
        }

        /// <summary>
        /// Full reset of the panel state: slots redrawn, slot selection cleared, slot 0 selected,
        /// then the list re-sorted.
        /// </summary>
        void RefreshData()
        {
            this.UpdateInTeamMember(this.teamType);
            this._currentSelect = null;
            if (this._currentInBattleSelect != null) { this._currentInBattleSelect.selected = false; }
            _currentInBattleSelect = null;
            // Selecting slot 0 targets its gladiator. If the slot is empty, it targets the list's
            // previous selection instead.
            this.OnInBattleClicked(this.inBattleGladiator[0].gameObject);
            // Either branch reloads the list and selects its first entry when there is one, and
            // that entry then replaces the slot-0 target through the list's callback.
            if (this.currentTypeButton == null)
            {
                this.OnOrderTypeSeleced(this.orderTypeButton[0].gameObject);
            }
            else
            {
                list.SetOrderType(currentTypeButton.type);
            }
        }

        /// <summary>
        /// A removed gladiator may sit in a slot or in the list, so everything is rebuilt.
        /// </summary>
        void OnGladiatorRemoved(GladiatorData gd)
        {
            RefreshData();
        }

        void OnEnable()
        {
            // In team-edit mode the back button is hidden and the team switch panel is shown;
            // outside it the reverse holds.
            this.btnBack.gameObject.SetActive(!_root.teamEdit);
            this.switchPanel.gameObject.SetActive(_root.teamEdit);

            Game.player.onGladiatorRemoved += OnGladiatorRemoved;
            Game.player.OnArenaTeamChanged += OnArenaTeamChanged;
            
            // Team-edit mode always opens on the day team; otherwise the team follows the arena
            // the player came from, cast straight to Beltefen.ArenaType.
            teamType = _root.teamEdit ? Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY : (Beltefen.ArenaType)_root.arenaType;
            // The boss arena has no team of its own here, so it shows the black team.
            if (teamType == Beltefen.ArenaType.ARENA_TYPE_BOSS) teamType = Beltefen.ArenaType.ARENA_TYPE_BLACK;
            // Clears the tab choice so RefreshData falls back to the first sort tab.
            if (this.currentTypeButton != null)
            {
                this.currentTypeButton.selected = false;
            }
            this.currentTypeButton = null;

            RefreshData();
            if (Game.guide != null)
            {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_TEAM_ENTER, this.btnOp.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_TEAM_BACK, this.btnBack.transform);
            }
            //检测引导
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "team_prepare");
            }
            Umeng.Analytics.PageBegin("ArenaTeamManager");
        }

        /// <summary>
        /// Moves the slot highlight to the clicked slot. A filled slot makes its gladiator the
        /// target; an empty slot keeps the list's selection as the target, so it can be placed into
        /// that slot. If both are empty, the target is left as it was.
        /// </summary>
        void OnInBattleClicked(GameObject btn)
        { 
            ArenaInBattleGladiator igm = btn.GetComponent<ArenaInBattleGladiator>();
            if (_currentInBattleSelect != null) { _currentInBattleSelect.selected = false; }
            _currentInBattleSelect = igm;
            if (_currentInBattleSelect != null) { _currentInBattleSelect.selected = true; }
            if (igm._gd != null)
            {
                OnGladiatorClicked(igm._gd);
            }
            else if (list.currentSelect != null)
            {
                OnGladiatorClicked(list.currentSelect);
            }
        }

        /// <summary>
        /// Sets the action target and the caption. A gladiator already in the shown team gets the
        /// remove caption. A resting gladiator, or one in another team, gets the join caption. Any
        /// other state hides the button, and so does null.
        /// </summary>
        public void OnGladiatorClicked(GladiatorData gd)
        {
            _currentSelect = gd;
            if (_currentSelect == null)
            {
                btnOp.gameObject.SetActive(false);
            }
            else
            {
                btnOp.gameObject.SetActive(true);
                // battle_type is stored as an int, so teamType is cast to compare; a gladiator in
                // the other team falls through to the join branch.
                if (_currentSelect.state == Gladiatus.State.BATTLE && _currentSelect.battle_type == (int)teamType)
                {
                    textOp.text = "退出队伍";
                }
                else if (_currentSelect.state == Gladiatus.State.REST || _currentSelect.state == Gladiatus.State.BATTLE)
                {
                    textOp.text = "加入队伍";
                    //添加引导
                    if (Game.guide != null)
                    {
                        // Tells the guide system that a joinable warrior has been selected.
                        Game.guide.OnGuideEvent(GuideEvent.GE_WARRIOR_SELECTED, null);
                    } 
                }
                else
                {
                    btnOp.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Applies the action button to _currentSelect. This method does not redraw the slots; they
        /// change when OnArenaTeamChanged arrives.
        /// </summary>
        void OnOpClicked(GameObject btn)
        {
            if(_currentSelect != null)
            {
                // Only BATTLE or REST gladiators can be moved; the same states OnGladiatorClicked
                // shows the button for.
                if (_currentSelect.state != Gladiatus.State.BATTLE && _currentSelect.state != Gladiatus.State.REST)
                    return;
                if (_currentSelect.state == Gladiatus.State.BATTLE && _currentSelect.battle_type == (int)teamType)
                {
                    // A member of the shown team is taken out by sending 0 in place of a guid for
                    // its current position.
                    Game.player.ChangeArenaTeam(teamType, _currentSelect.battle_team_pos, 0);
                    return;
                }
                // Finds the first empty, unlocked slot, scanning from position 0.
                int posIdx = -1;
                for (int idx = 0; idx < 5; idx++)
                {
                    if (inBattleGladiator[idx]._gd == null && !inBattleGladiator[idx].locked)
                    {
                        posIdx = idx;
                        break;
                    }
                }
                // With no free slot, the highlighted slot is replaced, unless it is locked, in
                // which case a message box is shown and nothing changes.
                if (posIdx == -1 && _currentInBattleSelect != null)
                {
                    if (!_currentInBattleSelect.locked)
                    {
                        Game.player.ChangeArenaTeam(teamType, _currentInBattleSelect.index, _currentSelect.guid);
                    }
                    else
                    {
                        Game.MsgBox("队伍管理", "当前队伍位置处于锁定状态", Game.MessageType.INFO, null, "确定");
                    }
                }
                else
                {
                    // A free slot exists. The highlighted slot wins if it is itself empty and
                    // unlocked. For example, with slots 2 and 3 empty and slot 3 highlighted, the
                    // scan finds 2 but position 3 is used.
                    if (posIdx == -1) { posIdx = 0; }
                    if (_currentInBattleSelect._gd == null && !_currentInBattleSelect.locked) { posIdx = _currentInBattleSelect.index; }
                    Game.player.ChangeArenaTeam(teamType, posIdx, _currentSelect.guid);
                }
            }
        }

        /// <summary>
        /// Opens the detail view for the target; on close the list is re-sorted, as the viewed
        /// gladiator's stats may have changed.
        /// </summary>
        void OnViewClicked(GameObject btn)
        {
            if (_currentSelect != null)
            {
                gladiatorInfoHandler.instance.Show(false, _currentSelect, OnViewClosed);
            }
        }

        void OnViewClosed()
        {
            this.list.Refresh();
        }

        /// <summary>
        /// Reacts to any team change. The slot is redrawn only when the change is in the shown
        /// team, and the caption is redone when the target was the one added or removed.
        /// </summary>
        void OnArenaTeamChanged(Beltefen.ArenaType type, int pos, GladiatorData gd, GladiatorData oldgd)
        {
            if (type == teamType)
            {
                // pos is used directly as the slot index, so it must be within 0 to 4.
                inBattleGladiator[pos].SetData(gd, Game.arena.GetTeamUnlock(type).unlock_level[pos], pos);
            }
            //处理显示
            if (_currentSelect == null) return;
            if (gd == _currentSelect)
            {
                OnGladiatorClicked(gd);
            }
            // When the target was the gladiator taken out of a position, the caption is redone.
            // The target then moves to the list's selection, if that differs, which may be null
            // and hide the button.
            if (oldgd == _currentSelect)
            {
                OnGladiatorClicked(oldgd);
                if (list.currentSelect != oldgd)
                {
                    OnGladiatorClicked(list.currentSelect);
                }
            }
        }

        /// <summary>
        /// Sort tab click: moves the tab highlight and makes the list reload and re-sort, which
        /// also resets its scroll and selection.
        /// </summary>
        void OnOrderTypeSeleced(GameObject btn)
        {
            var typebtn = btn.GetComponent<ArenaTeamManagerOrderTypeButton>();
            if (currentTypeButton != null && currentTypeButton != typebtn)
            {
                this.currentTypeButton.selected = false;
            }
            this.currentTypeButton = typebtn;
            currentTypeButton.selected = true;
            list.SetOrderType(currentTypeButton.type);
        }
    }
}
