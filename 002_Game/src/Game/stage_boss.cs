/*
 * Guides the player into the boss battlefield: it unlocks the icon if needed, then points through
 * arena select, boss entry, team preparation and battle start. talk_idx starts at 0 for the
 * arena-icon step. It is set to 100 when the battle procedure is entered, and to 1000 when the
 * arena request fails or no warrior can be picked. GE_TALK_END acts on the current value and then
 * increments it. Step 1000 clears the boss state, skips the boss guide and leaves through
 * ChangeStage(15); closing the boss event or starting a battle also leaves through
 * ChangeStage(15).
 */
using UnityEngine;
using static Game.Game;
using Beltefen;

namespace Game
{
	// 14-15 上古战场
	public class stage_boss : GuideStage
	{
        private int talk_idx;
        public stage_boss() {}

        public void OnEnter()
        {
            // When the icon is newly opened, the talk waits for GE_MESSAGE_BOX_CLICKED at step 0.
            // When the icon was already open, the talk starts at once. Either way, its end reaches
            // case 0.
            if (!player.IsIconOpened(PlayerManager.IconId.II_BOSS))
            {
                guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                guide.ShowTalk(0, null);
                player.OpenIcon(PlayerManager.IconId.II_BOSS);
                MsgBox("功能开放", "[ff0000]上古战场[-]开放", MessageType.INFO, null, "确定");
            }
            else
            {
                guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                guide.ShowTalk(0, "上古战场中似乎有阴影弥漫开来了，去看一看吧");
            }
        }

        public bool OnStageEvent(GuideEvent evt, string param)
        {
            if (evt == GuideEvent.GE_PRUCEDURE_ENTER)
            {
                if (param == "battle")
                {
                    guide.ShowTalk(0, "看来是场魔神战，我们要做好充分的准备，魔神战中没有死亡惩罚和装备消耗，准备战斗吧");
                    this.talk_idx = 100;
                }
            }
            else if (evt == GuideEvent.GE_TALK_END)
            {
                // Values with no case, such as 1 after the arena notice or 101 after the start
                // notice, only advance the counter.
                int step = this.talk_idx;
                switch (step)
                {
                    case 0:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA, "点击竞技场", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case 100:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_START_BUTTON, "点击开始战斗", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    // Reached when the failure talk or the no-warrior talk ends, because both set
                    // 1000 just before showing that talk.
                    case 1000:
                        guide.SetBossState(false);
                        guide.SkipBossGuide();
                        guide.ChangeStage(15);
                        break;
                    default:
                        break;
                }
                ++this.talk_idx;
                return false;
            }
            else if (evt == GuideEvent.GE_ARENA_REQUEST_FAILED)
            {
                guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                guide.ShowTalk(0, "看来我们来晚了，这轮上古战场已经结束了，请等待下一场战场开启吧");
                this.talk_idx = 1000;
            }
            else if (evt == GuideEvent.GE_MESSAGE_BOX_CLICKED)
            {
                if (this.talk_idx == 0)
                {
                    guide.ShowTalk(0, "上古战场中似乎有阴影弥漫开来了，去看一看吧");
                }
            }
            else if (evt == GuideEvent.GE_PANEL_OPEN)
            {
                switch (param)
                {
                    case "arena_select":
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_BOSS, "点击进入", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case "arena_boss":
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_BOSS_ENTER, "点击进入", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case "pve_prepare":
                        // first stays true only when all five slots in row 0 of team_member are
                        // null. For example, one member in slot 3 sends the player to the start
                        // button instead of team management.
                        bool first = true;
                        for (int i = 0; i < 5; ++i)
                        {
                            if (player.team_member[0, i] != null)
                            {
                                first = false;
                                break;
                            }
                        }
                        if (first)
                        {
                            guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_TEAM_PREPARE, "点击队伍管理", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        }
                        else
                        {
                            guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_PVE_ENTER, "点击开始战斗", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        }
                        break;
                    case "team_prepare":
                        // A false result leads to the 1000 step, which ends the stage once the
                        // explanation talk ends.
                        if (!select_warrior())
                        {
                            guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                            guide.ShowTalk(0, "没有合适的角斗士参加上古战场，请去市场购买角斗士或治疗受伤的角斗士来参加上古战场，上古战场中角斗士不会死亡和损坏装备");
                            this.talk_idx = 1000;
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (evt == GuideEvent.GE_WARRIOR_SELECTED)
            {
                guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_TEAM_ENTER, "点击加入队伍", guideHandler.ShowDirection.SD_INVALID, 10.0f);
            }
            else if (evt == GuideEvent.GE_ARENA_TEAM_MEMBER_CHANGED)
            {
                // Because of ||, select_warrior runs only when has_pos is true. The back button is
                // shown when no position is free or no warrior can be selected.
                if (!has_pos() || !select_warrior())
                {
                    guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_TEAM_BACK, "点击返回", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                }
            }
            else if (evt == GuideEvent.GE_BOSS_CLOSED)
            {
                // This leaves at once without waiting for a talk end, and unlike step 1000 it does
                // not call SkipBossGuide.
                guide.SetBossState(false);
                guide.ChangeStage(15);
            }
            else if (evt == GuideEvent.GE_BATTLE_START)
            {
                guide.ChangeStage(15);
            }
            return true;
        }

        public void OnLeave()
        {
            Umeng.Analytics.Event("GuideStage_Boss");
        }

        /// <summary>
        /// Forwards to the guide's pve position check. stage_pvp has the same pair of helpers,
        /// wired to the pvp checks.
        /// </summary>
        bool has_pos()
        {
            return guide.has_pve_pos();
        }
        bool select_warrior()
        {
            return guide.select_pve_warrior();
        }
	} // stage_boss
}
