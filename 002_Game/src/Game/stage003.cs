/*
 * Runs the job change tutorial. After the purchased slave arrives, talk ends step through
 * explanations and notices on the gladiator button and list. Selection, the job change panel, its
 * confirmation box and the close button are then each pointed at in turn, and closing the
 * gladiators panel moves to stage 15. OnEnter switches from login to home first.
 */
using Beltefen;
namespace Game
{
	public class stage003 : GuideStage
	{
		int talk_idx = 0;
		public void OnEnter()
		{
			if(Game.procedure.CurrentProcedure == "login")
			{
				Game.procedure.ChangeProcedure("home", "home");
			}
		}
		public bool OnStageEvent(GuideEvent evt, string param)
		{
			// && binds tighter than ||, so this matches closing the slave market panel, or
			// entering any procedure.
			if(evt == GuideEvent.GE_PANEL_CLOSE && param == "slave_market" || evt == GuideEvent.GE_PRUCEDURE_ENTER)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
				Game.guide.ShowTalk(0, "主人，您刚才购买的奴隶已经送到了，我们去看看吧。");
			}
			else if(evt == GuideEvent.GE_TALK_END)
			{
				switch(talk_idx)
				{
				case 0:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_GLADIATOR, "点击奴隶");
					break;
				case 1:
					Game.guide.ShowTalk(0, "您的奴隶可以从事“角斗士”“铁匠”“训练师”“矿工”这四种职业。");
					break;
				case 2:
					Game.guide.ShowTalk(0, "品质高的奴隶可以当角斗士，白色和灰色的奴隶可以当矿工或者铁匠。");
					break;
				case 3:
					Game.guide.ShowTalk(0, "您目前可以先让一名奴隶成为铁匠，稍后他将可以为您制造装备。");
					break;
				case 4:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_GLADIATOR_LIST, "选择一个奴隶");
					break;
				}
				// The increment follows the switch: indexes 0 to 4 map to the five talk steps, and
				// later talk ends match no case.
				++talk_idx;
				return false;
			}
			else if(evt == GuideEvent.GE_PANEL_OPEN)
			{
				if(param == "gladiators")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
					Game.guide.ShowTalk(0, "他们中有的素质太差了，我无法想象他们站在角斗场上的样子，给他找点活儿干吧！");
				}
				else if(param == "job_change")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_GLADIATOR_JOB_CHANGE_BLACKSMITH, "点击转职", guideHandler.ShowDirection.SD_UP);
				}
				else if(param == "message_box")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定", guideHandler.ShowDirection.SD_UP);
					return false;
				}
			}
			else if(evt == GuideEvent.GE_PANEL_CLOSE && param == "gladiators")
			{
				// The stage changes whenever the gladiators panel closes, whether or not a job was
				// changed.
				Game.guide.ChangeStage(15);
			}
			else if(evt == GuideEvent.GE_MESSAGE_BOX_CLICKED)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
			}
			else if(evt == GuideEvent.GE_GLADIATOR_LIST_SELECTED)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_GLADIATOR_JOB_CHANGE, "点击转职");
			}
			else if(evt == GuideEvent.GE_JOB_CHANGED)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭");
			}
			return true;
		}
		public void OnLeave()
		{
			Umeng.Analytics.Event("GuideStage_ChangeJob");
		}
	}
}
