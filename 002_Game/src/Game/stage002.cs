/*
 * Runs the slave market tutorial at home. OnEnter switches from login to home. Entering home
 * either unlocks the slave icon with an announcement box, whose click starts the greeting, or
 * greets directly. Each talk end advances talk_idx through lines and notices on the market and its
 * refresh button. Opening a panel explains quality colours, refreshing points to buy, and buying
 * points to close and moves to stage 4.
 */
using Beltefen;
namespace Game
{
	public class stage002 : GuideStage
	{		int talk_idx = 0;
		public void OnEnter()
		{
			if(Game.procedure.CurrentProcedure == "login")
			{
				Game.procedure.ChangeProcedure("home", "home");
			}
		}
		public bool OnStageEvent(GuideEvent evt, string param)
		{
			if(evt == GuideEvent.GE_PRUCEDURE_ENTER)
			{ 
				if(!Game.player.IsIconOpened(PlayerManager.IconId.II_SLAVE))
				{
					Game.player.OpenIcon(PlayerManager.IconId.II_SLAVE);
					Game.MsgBox("功能开放", "[ff0000]市场[-]、[ff0000]转职[-]功能开放", Game.MessageType.INFO, null, "确定");
				}
				else
				{
					Game.guide.ShowTalk(1, "您回家了，我的主人!");
				}
			}
			else if(evt == GuideEvent.GE_TALK_END)
			{
				// After the refresh notice talk_idx becomes 6, which the message box branch below
				// checks; case 6 itself shows nothing.
				switch(talk_idx)
				{
				case 0:
					Game.guide.ShowTalk(1, "刚才您的角斗士表现英勇，您需要更多的了解他们。");
					break;
				case 1:
					Game.guide.ShowTalk(1, "您可以先去市场挑选一批奴隶。");
					break;
				case 2:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_SLAVE_MARKET, "点击奴隶市场");
					break;
				case 3:
					Game.guide.ShowTalk(1, "品质低的奴隶可以担任工作，品质高的可以送去角斗场。");
					break;
				case 4:
					Game.guide.ShowTalk(1, "主人，想不想看看更好的奴隶？点击“刷新”换一批。");
					break;
				case 5:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_SLAVE_MARKET_REFRESH, "点击刷新");
					break;
				case 6:
					break;
				}
				++talk_idx;
				return false;
			}
			else if(evt == GuideEvent.GE_PANEL_OPEN)
			{
				// Any panel other than the message box triggers the colour explanation. Each
				// colour code is closed by "[-]", and guideHandler's reveal appends such tags
				// whole without spending reveal time on them.
				if(param != "message_box")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
					Game.guide.ShowTalk(1, "名字颜色代表了奴隶的品质，由低到高依次为："
						+ Game.creative.GetQualityColor(Quality.QUALITY_POOR) + "灰[-]，"
						+ Game.creative.GetQualityColor(Quality.QUALITY_NORMAL) + "白[-]，"
						+ Game.creative.GetQualityColor(Quality.QUALITY_UNCOMMON) + "绿[-]，"
						+ Game.creative.GetQualityColor(Quality.QUALITY_RARE) + "蓝[-]，"
						+ Game.creative.GetQualityColor(Quality.QUALITY_EPIC) + "紫[-]，"
						+ Game.creative.GetQualityColor(Quality.QUALITY_LEGENDARY) + "橙[-]。");
				}
				else if(talk_idx == 6)
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定", guideHandler.ShowDirection.SD_UP);
					return false;
				}
			}
			else if(evt == GuideEvent.GE_MESSAGE_BOX_CLICKED)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
				// talk_idx 0 means the box was the unlock announcement, so its click starts the
				// greeting.
				if(talk_idx == 0)
				{
					Game.guide.ShowTalk(1, "您回家了，我的主人！");
				}
			}
			else if(evt == GuideEvent.GE_SLAVE_REFRESH)
			{
				Game.guide.ShowTalk(0, null);
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_SLAVE_MARKET_BUY, "点击购买", guideHandler.ShowDirection.SD_LEFT);
			}
			else if(evt == GuideEvent.GE_SLAVE_BUYED)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭");
				Game.guide.ChangeStage(4);
			}
			return true;
		}
		public void OnLeave()
		{
			Umeng.Analytics.Event("GuideStage_BuySlave");
		}
	}
}
