/*
 * Guides the player into the PVP arena. It unlocks the icon if needed, then points through the
 * arena select, PVP entry, team building or the ranking list, and the battle start. talk_idx runs
 * 0 to 2 for the icon and team steps, 50 when a team already exists, 100 once the battle procedure
 * is entered, and 1000 when the request fails or no warrior can be picked. GE_TALK_END acts on the
 * current value and then increments it. Step 1000 skips the PVP guide and calls ChangeStage(15),
 * as does starting a battle.
 */
using UnityEngine;
using static Game.Game;
using Beltefen;

namespace Game
{
	// 17-18 PVP
	public class stage_pvp : GuideStage
	{
        private int talk_idx;
        public stage_pvp() {}

        public void OnEnter()
        {
            // When the icon is newly opened, the talk waits for GE_MESSAGE_BOX_CLICKED at step 0.
            // When it was already open, the talk starts at once and its end reaches case 0.
            if (!player.IsIconOpened(PlayerManager.IconId.II_PVP))
            {
                player.OpenIcon(PlayerManager.IconId.II_PVP);
                MsgBox("功能开放", "[ff0000]荣耀角斗场[-]开放", MessageType.INFO, null, "确定");
            }
            else
            {
                guide.ShowTalk(0, "尝试一下新的战斗吧，跟其他奴隶主，堂堂正正的进行较量。");
            }
        }

        public bool OnStageEvent(GuideEvent evt, string param)
        {
            if (evt == GuideEvent.GE_PRUCEDURE_ENTER)
            {
                if (param == "battle")
                {
                    guide.ShowTalk(0, "在荣耀角斗场获胜100场的角斗士将可以转职为训练师，为您训练更多更强的角斗士，努力获得胜利吧！");
                    this.talk_idx = 100;
                }
            }
            else if (evt == GuideEvent.GE_MESSAGE_BOX_CLICKED)
            {
                if (talk_idx == 0)
                {
                    guide.ShowTalk(0, "尝试一下新的战斗吧，跟其他奴隶主，堂堂正正的进行较量。");
                }
            }
            else if (evt == GuideEvent.GE_TALK_END)
            {
                int step = this.talk_idx;
                // Values with no case, such as 3 after the team notice or 51 after the ranking
                // notice, only advance the counter.
                switch (step)
                {
                    case 0:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA, "点击竞技场", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case 1:
                        guide.ShowTalk(0, "首先您需要建立一支在荣耀角斗场战斗的角斗士队伍。");
                        break;
                    case 2:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_PVP_TEAM, "点击我的队伍", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case 50:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_PVP_RANK_ITEM_LAST, "点击查看", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case 100:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_START_BUTTON, "点击开始战斗", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    // Reached after the failure talk or the no-warrior talk, because both set 1000
                    // just before showing that talk.
                    case 1000:
                        guide.SkipPvpGuide();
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
                guide.ShowTalk(0, "看来我们来的时间不好，荣耀角斗场每2小时进行一轮，其中有5分钟的修整时间，稍后我们再来挑战吧。");
                this.talk_idx = 1000;
            }
            else if (evt == GuideEvent.GE_PANEL_OPEN)
            {
                switch (param)
                {
                    case "arena_select":
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_PVP, "点击进入", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case "arena_pvp":
                        // An empty slot 0 in row 1 of team_member means no PVP team yet. The
                        // ranking talk then leaves talk_idx unchanged, so its end continues steps
                        // 1 and 2 toward the my-team notice. With a team, talk_idx jumps to 50,
                        // and the talk end points at the last ranking entry.
                        if (player.team_member[1, 0] == null)
                        {
                            guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                            guide.ShowTalk(0, "这里就是荣耀角斗场了，您可以在左边查看其他奴隶主在角斗场的排名，查看他的角斗士并对他进行挑战");
                        }
                        else
                        {
                            guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                            guide.ShowTalk(0, "现在您可以选择一名奴隶主，并向他发起挑战了");
                            this.talk_idx = 50;
                        }
                        break;
                    case "pve_prepare":
                        // Unlike the PVE stages, this step has no team check; the start button is
                        // pointed at directly.
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_PVE_ENTER, "点击开始战斗", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case "team_prepare":
                        // A false result sets 1000, so the explanation talk's end skips the PVP
                        // guide and leaves.
                        if (!select_warrior())
                        {
                            guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                            guide.ShowTalk(0, "没有合适的角斗士参加荣耀角斗场，请去市场购买角斗士或治疗受伤的角斗士来参加荣耀角斗场。");
                            this.talk_idx = 1000;
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (evt == GuideEvent.GE_WARRIOR_SELECTED)
            {
                // 选中，出现加入队伍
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
            else if (evt == GuideEvent.GE_BATTLE_START)
            {
                guide.ChangeStage(15);
            }
            else if (evt == GuideEvent.GE_PVP_GUIDE)
            {
                // GE_PVP_GUIDE is the only event besides talk ends that returns false here.
                return false;
            }
            return true;
        }

        public void OnLeave()
        {
            Umeng.Analytics.Event("GuideStage_Pvp");
        }

        /// <summary>
        /// Forwards to the guide's pvp position check. stage_boss has the same pair of helpers,
        /// wired to the pve checks.
        /// </summary>
        bool has_pos()
        {
            return guide.has_pvp_pos();
        }
        bool select_warrior()
        {
            return guide.select_pvp_warrior();
        }
	} // stage_pvp
}
