/*
 * Guides the mine. After the blacksmith panel closes, it explains mining, points at the mine
 * button, points at the same button again to speed up, then points at OK on the result box.
 * talk_idx uses 0 to 2 for the intro, 5000 once mining starts and 10000 once a result arrives;
 * GE_TALK_END acts on it and then increments it. A lack of money or slaves calls
 * ChangeStage(65535). After the result box is clicked, return_making chooses between
 * ChangeStage("treat_making") and ChangeStage(10000).
 */
using UnityEngine;
using static Game.Game;
using Beltefen;

namespace Game
{
	// 5-6 矿场
	public class stage_mining : GuideStage
	{
        /// <summary>
        /// Set by every constructor call, so it refers to the most recently created stage_mining.
        /// </summary>
        public static stage_mining instance;
        /// <summary>
        /// Read only when a message box is clicked at step 10000 or later, where it picks the next
        /// stage.
        /// </summary>
        public bool return_making;
        private int talk_idx;
        public stage_mining() {
            instance = this;
        }

        public void OnEnter()
        {
            guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭", guideHandler.ShowDirection.SD_INVALID, 10f);
        }

        public bool OnStageEvent(GuideEvent evt, string param)
        {
            if (evt == GuideEvent.GE_PANEL_CLOSE)
            {
                if (param == "blacksmith")
                {
                    guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                    guide.ShowTalk(0, "天气不错我的主人，看看您的矿洞为您准备了什么");
                }
            }
            else if (evt == GuideEvent.GE_NOT_ENOUGH_MONEY ||
                evt == GuideEvent.GE_NOT_ENOUGH_SLAVE)
            {
                guide.ChangeStage(65535);
            }
            else if (evt == GuideEvent.GE_TALK_END)
            {
                switch (this.talk_idx)
                {
                    case 0:
                        guide.ShowTalk(0, "开采需要一定数量的矿工，开采时间由您而定");
                        break;
                    case 1:
                        guide.ShowTalk(0, "派遣矿工去收取您的馈赠吧");
                        break;
                    case 2:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_MINING_DO_BUTTON, "点击开采", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case 5000:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_MINING_DO_BUTTON, "点击加速", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case 10000:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定", guideHandler.ShowDirection.SD_UP, 10.0f);
                        break;
                    default:
                        break;
                }
                ++this.talk_idx;
                return false;
            }
            else if (evt == GuideEvent.GE_PANEL_OPEN)
            {
                if (param == "mining")
                {
                    guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                    guide.ShowTalk(0, "这里有丰富的矿藏，可供铁匠打造更多的防具和武器！");
                }
                else if (param == "message_box")
                {
                    // Below 10000 the box is pointed at here and false is returned. At 10000 and
                    // above, the OK notice comes from case 10000 of the talk end instead, and this
                    // branch returns true.
                    if (this.talk_idx < 10000)
                    {
                        guide.ShowNotice(GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定", guideHandler.ShowDirection.SD_UP, 10.0f);
                        return false;
                    }
                }
            }
            else if (evt == GuideEvent.GE_MESSAGE_BOX_CLICKED)
            {
                guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                // At step 0 the click does nothing beyond clearing the notice.
                if (this.talk_idx == 0)
                {
                    return true;
                }
                else if(this.talk_idx < 10000)
                {
                    guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                    guide.ShowTalk(0, null);
                }
                else
                {
                    if (this.return_making)
                    {
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        guide.ChangeStage("treat_making");
                    }
                    else
                    {
                        guide.ChangeStage(10000);
                    }
                }
            }
            else if (evt == GuideEvent.GE_MINING_START)
            {
                guide.ShowTalk(0, "让矿工加把劲！点击加速完成采矿");
                // Setting 5000 routes the next talk end to the speed-up notice on the same mine
                // button.
                this.talk_idx = 5000;
            }
            else if (evt == GuideEvent.GE_MINING_RESULT)
            {
                guide.ShowTalk(0, "上帝的礼物！让我们满载而归");
                // Setting 10000 makes the next talk end point at OK and makes the box click below
                // choose the next stage.
                this.talk_idx = 10000;
            }
            return true;
        }

        public void OnLeave()
        {
            Umeng.Analytics.Event("GuideStage_Mining");
        }
	} // stage_mining
}
