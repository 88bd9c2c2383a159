/*
 * Guides another arena PVE match. It talks on entering, then points through the arena icon, PVE
 * entry, map, the current level, team preparation and the start button, choosing each notice from
 * the panel that opens. talk_idx is 0 for the arena-icon step and 1000 when no warrior can be
 * picked; GE_TALK_END acts on it and then increments it. The stage leaves through ChangeStage(15)
 * when the battle starts or when the talk at step 1000 ends.
 */
using UnityEngine;
using static Game.Game;
using Beltefen;

namespace Game
{
	// 11-12 竞技场Pve
	public class stage_pve : GuideStage
	{
        private int talk_idx;
        public stage_pve() {}

        public void OnEnter() {
            guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
            guide.ShowTalk(0, "继续进行下一场比赛吧。");
        }

        public bool OnStageEvent(GuideEvent evt, string param)
        {
            if (evt == GuideEvent.GE_TALK_END)
            {
                // Only 0 and 1000 act. Other values, such as 1 after the arena notice, only
                // advance the counter.
                switch (this.talk_idx)
                {
                    case 0:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA, "点击竞技场", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case 1000:
                        guide.ChangeStage(15);
                        break;
                    default:
                        break;
                }
                ++this.talk_idx;
                return false;
            }
            else if (evt == GuideEvent.GE_PANEL_OPEN)
            {
                // Panel names with no case here are ignored.
                switch(param)
                {
                    case "arena":
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_PVE, "点击进入", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case "pve_map":
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_PVE_MAP_ENTER, "点击进入", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case "pve_level":
                        // Levels map onto consecutive indexes from PVE_LEVEL. For example, pve_level
                        // 3 points at PVE_LEVEL + 2.
                        guide.ShowNotice((GuideObjectIndex)((uint)GuideObjectIndex.GOI_HOME_ARENA_PVE_LEVEL + (uint)player.pve_level - 1), "点击关卡", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case "pve_prepare":
                        // first stays true only when all five slots in row 0 of team_member are
                        // null.
                        bool first = true;
                        for (int i = 0; i < 5; ++i)
                        {
                            if (player.team_member[0, i] != null)
                            {
                                first = false;
                                break;
                            }
                        }
                        // Team management is pointed at when the team is empty, or when a free
                        // position and a resting warrior both exist; otherwise the start button
                        // is. For example, a team with a free slot but no resting warrior goes
                        // straight to the start button.
                        if (first || (guide.has_pve_pos() && guide.has_rest_warrior()))
                        {
                            guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_TEAM_PREPARE, "点击队伍管理", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        }
                        else
                        {
                            guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_PVE_ENTER, "点击开始战斗", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        }
                        break;
                    case "team_prepare":
                        // A false result sets 1000, so the end of the explanation talk leaves
                        // through ChangeStage(15).
                        if (!guide.select_pve_warrior())
                        {
                            guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                            guide.ShowTalk(0, "没有合适的角斗士参加地下竞技场，请去市场购买角斗士或治疗受伤的角斗士来参加地下竞技场。");
                            this.talk_idx = 1000;
                        }
                        break;
                }
            }
            else if (evt == GuideEvent.GE_WARRIOR_SELECTED)
            {
                guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_TEAM_ENTER, "点击加入队伍", guideHandler.ShowDirection.SD_INVALID, 10.0f);
            }
            else if (evt == GuideEvent.GE_ARENA_TEAM_MEMBER_CHANGED)
            {
                // Because of ||, select_pve_warrior runs only when a position is free. The back
                // button is shown when no position is free or no warrior can be selected.
                if (!guide.has_pve_pos() || !guide.select_pve_warrior())
                {
                    guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_TEAM_BACK, "点击返回", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                }
            }
            else if (evt == GuideEvent.GE_PRUCEDURE_ENTER)
            {
                if (param == "battle")
                {
                    guide.ShowTalk(0, null);
                    guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_START_BUTTON, "点击开始战斗", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                }
            }
            else if (evt == GuideEvent.GE_BATTLE_START)
            {
                guide.ChangeStage(15);
            }
            return true;
        }

        public void OnLeave()
        {
            Umeng.Analytics.Event("GuideStage_Pve");
        }


	} // stage_pve
}
