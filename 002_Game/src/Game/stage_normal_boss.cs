/*
 * Guides a monster boss fight. It talks on entering, points at the start button, then pauses the
 * arena for hints on the first boss QTE and on each part hit, resuming when each talk ends.
 * notice_qte records talk_idx at the QTE hint, so attack and QTE-continue checks return false
 * until that talk has ended. GE_BATTLE_INFO opens the boss icon and calls ChangeStage(15).
 */
using UnityEngine;
using static Game.Game;
using Beltefen;

namespace Game
{
	// 13 怪物战
	public class stage_normal_boss : GuideStage
	{
        private int talk_idx;
        private int notice_qte;
        public stage_normal_boss() {}

        public void OnEnter()
        {
        }

        public bool OnStageEvent(GuideEvent evt, string param)
        {
            if (evt == GuideEvent.GE_PRUCEDURE_ENTER)
            {
                guide.ShowTalk(0, "看来来了个难缠的家伙，我们需要小心应对");
            }
            else if (evt == GuideEvent.GE_TALK_END)
            {
                // Every talk end after the first one also unpauses the arena, undoing the
                // Pause(true) made by the QTE and part-damage hints.
                switch (this.talk_idx)
                {
                    case 0:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_START_BUTTON, "点击“开始战斗”", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    default:
                        guide.ShowTalk(0, null);
                        arena.Pause(false);
                        break;
                }
                ++this.talk_idx;
                return false;
            }
            else if (evt == GuideEvent.GE_BATTLE_START)
            {
                guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
            }
            else if (evt == GuideEvent.GE_BOSS_QTE)
            {
                // Zero means no QTE hint has been given. Example: after the start-button talk
                // ends, talk_idx is 1, so notice_qte becomes 1 and the checks below return false
                // until the QTE talk ends and talk_idx reaches 2.
                if (this.notice_qte == 0)
                {
                    guide.ShowTalk(0, "在动画播放完毕前完成手势，连续手势操作以便反击");
                    arena.Pause(true);
                    this.notice_qte = this.talk_idx;
                }
            }
            else if (evt == GuideEvent.GE_BATTLE_ATTACK_PART)
            {
                return this.talk_idx > this.notice_qte;
            }
            else if (evt == GuideEvent.GE_BOSS_QTE_GOON_CHECK)
            {
                return this.talk_idx > this.notice_qte;
            }
            else if (evt == GuideEvent.GE_BOSS_PART_DAMAGE)
            {
                // Unlike the QTE hint, this talk and pause come on every part-damage event.
                guide.ShowTalk(0, "漂亮的一击，他似乎有点招架不住了，加把劲吧！");
                arena.Pause(true);
            }
            else if (evt == GuideEvent.GE_BATTLE_INFO)
            {
                player.OpenIcon(PlayerManager.IconId.II_BOSS);
                guide.ChangeStage(15);
            }
            return true;
        }

        public void OnLeave()
        {
            Umeng.Analytics.Event("GuideStage_NormalBoss");
        }

	} // stage_normal_boss
}
