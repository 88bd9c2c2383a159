/*
 * Sends the player to the arena PVE stage. After a talk, it points at the close button, and when a
 * panel closes it switches to "stage_pve". If an escape panel is present when a panel closes, it
 * instead closes all panels once and then switches. should_close_all and close_all keep their
 * values between events.
 */
using UnityEngine;
using static Game.Game;
using Beltefen;

namespace Game
{
	// 10 竞技场Pve
	public class stage_pve_force : GuideStage
	{
        private int talk_idx;
        private bool should_close_all;
        private bool close_all;
        public stage_pve_force() {}

        public void OnEnter()
        {
            guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
            guide.ShowTalk(1, "主人，这些资金后面还有用，请您先去竞技场提升等级。");
        }

        public bool OnStageEvent(GuideEvent evt, string param)
        {
            if (evt == GuideEvent.GE_TALK_END)
            {
                switch (this.talk_idx)
                {
                    case 0:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    default:
                        break;
                }
                ++this.talk_idx;
                return false;
            }
            else if (evt == GuideEvent.GE_PANEL_CLOSE)
            {
                // If an escape panel is present at close time, the need to close everything is
                // marked and the plain switch below is skipped.
                if (HasEscapePanel() && !close_all)
                {
                    should_close_all = true;
                }

                if (!close_all)
                {
                    if (!should_close_all)
                    {
                        guide.ChangeStage("stage_pve");
                    }
                }
            }
            // Checked after every event except talk ends, which return earlier. close_all is set
            // before ForceCloseAll, so this block runs at most once.
            if (should_close_all)
            {
                if (!close_all)
                {
                    close_all = true;
                    ForceCloseAll();
                    guide.ChangeStage("stage_pve");
                }
            }
            return true;
        }

        public void OnLeave()
        {
            Umeng.Analytics.Event("GuideStage_PveForce");
        }

	} // stage_pve_force
}
