/*
 * Scripts the blacksmith crafting tutorial that follows treatment: OnStageEvent reacts to panel,
 * talk, button and crafting events by showing talks and notices. talk_idx goes up once per
 * finished talk, and when it reaches 3, opening the equipment panel moves to stage 15; list_show
 * limits the recipe-list notice to the list's first opening. Lacking money or ironworkers moves to
 * stage 65535, and lacking materials hands off to the mining stage.
 */
using UnityEngine;

namespace Game
{
	public class stage_treat_making : GuideStage
	{
		/// <summary>
		/// Incremented on every talk end; cases 0 to 2 point at build, speed-up and equip in turn.
		/// </summary>
		private int talk_idx;
		private bool list_show;

		public stage_treat_making ()
		{
		}
		
		public void OnEnter ()
		{

		}

		public bool OnStageEvent (GuideEvent evt, string param)
		{
			if(evt == GuideEvent.GE_PANEL_CLOSE)
			{
				if(param == "treat")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID,null, guideHandler.ShowDirection.SD_INVALID, 10f);
					Game.guide.ShowTalk(0, "看来你的对手变强了，去铁匠那里看看有什么东西可以武装自己。", false);
				}
				else if(param == "mining")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID,null, guideHandler.ShowDirection.SD_INVALID, 10f);
					Game.guide.ShowTalk(0, "材料准备齐了，让铁匠继续打造装备吧。", false);
				}
				else if(param == "making_result")
				{
					Game.guide.ShowTalk(0, null, false);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭", guideHandler.ShowDirection.SD_INVALID, 10f);
				}
			}
			else if (evt == GuideEvent.GE_NOT_ENOUGH_MONEY) {
				Game.guide.ChangeStage (65535);
			}
			else if (evt == GuideEvent.GE_TALK_END) {
				// Example: the first talk end (idx 0) highlights the blacksmith and leaves
				// talk_idx at 1; after the third, talk_idx is 3, the value the equipment branch
				// checks for.
				switch (talk_idx){
				case 0:
					Game.guide.ShowTalk(0, null, false);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_BLACKSMITH, "点击打造", guideHandler.ShowDirection.SD_INVALID, 10f);
					break;
				case 1:
					Game.guide.ShowTalk(0, null, false);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_BLACKSMITH_SPEEDUP, "点击加速", guideHandler.ShowDirection.SD_INVALID, 10f);
					break;
				case 2:
					Game.guide.ShowTalk(0, null, false);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_BLACKSMITH_RESULT_OK, "点击立即装备", guideHandler.ShowDirection.SD_INVALID, 10f);
					break;
				}
				talk_idx++;
				return false;
			} else if (evt == GuideEvent.GE_PANEL_OPEN) {
				if(param == "blacksmith")
				{
					// With no ironworkers, the stage moves to 65535 instead of highlighting the
					// breastplate.
					if(blacksmithShopHandler.instance.mIronWorkers.Count == 0)
					{
						Game.guide.ChangeStage (65535);
					}
					else
					{
						Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_BLACKSMITH_BODY, "点击胸甲",guideHandler.ShowDirection.SD_INVALID, 10f);
					}
				}
				else if(param == "making_list")
				{
					// The flag is set after the first opening, so reopening the list shows no
					// notice.
					if(list_show == false)
					{
						Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_BLACKSMITH_MAKING_LIST, "点击胸甲图纸",guideHandler.ShowDirection.SD_INVALID, 10f);
					}
					list_show = true;
				}
				else if(param == "making_item_detail")
				{
					Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_BLACKSMITH_MAKEING, "点击打造",guideHandler.ShowDirection.SD_INVALID, 10f);
				}
				else if(param == "message_box")
				{
					Game.guide.ShowNotice (GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定",guideHandler.ShowDirection.SD_UP, 10f);
					// The paths that return false are this one, talk end and missing materials;
					// every other path returns true.
					return false;
				}
				else if(param == "making_result")
				{
					Game.guide.ShowNotice (GuideObjectIndex.GOI_INVALID, null,guideHandler.ShowDirection.SD_INVALID, 10f);
					Game.guide.ShowTalk(0, "噢！不错的装备，去给您的角斗士穿上吧", false);
				}
				else if(param == "equipment")
				{
					if(talk_idx == 3)
					{
						Game.guide.ChangeStage (15);
					}
				}
				else if(param == "levelup")
				{
					Game.guide.ShowTalk(0, null, false);
					Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_LEVELUP_CLOSE, "点击确定", guideHandler.ShowDirection.SD_INVALID, 10f);
				}
			} else if (evt == GuideEvent.GE_MESSAGE_BOX_CLICKED) {
				Game.guide.ShowNotice (GuideObjectIndex.GOI_INVALID,null, guideHandler.ShowDirection.SD_INVALID, 10f);
			} else if (evt == GuideEvent.GE_MAKING_RESOURCE_NOT_ENOUGH) {
				Game.guide.ChangeStage ("treat_making_mining");
				// return_making is set on the mining stage's shared instance right after the stage
				// change, so the flag lives outside this stage's own fields.
				stage_mining.instance.return_making = true;
				return false;
			} else if (evt == GuideEvent.GE_BUTTON_CLICKED) {
				Game.guide.ShowNotice (GuideObjectIndex.GOI_INVALID, null,guideHandler.ShowDirection.SD_INVALID, 10f);
			} else if (evt == GuideEvent.GE_MAKING_START) {
				Game.guide.ShowNotice (GuideObjectIndex.GOI_INVALID, null,guideHandler.ShowDirection.SD_INVALID, 10f);
				Game.guide.ShowTalk(0, "让铁匠加把劲！", false);
			} else if (evt == GuideEvent.GE_MAKING_FINISH) {
				Game.guide.ShowTalk(0, null, false);
				Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_BLACKSMITH_SPEEDUP, "点击提取", guideHandler.ShowDirection.SD_INVALID, 10f);
			}
			return true;
		}

		public void OnLeave ()
		{
			Umeng.Analytics.Event("GuideStage_TreatMaking");
		}
	}
}
