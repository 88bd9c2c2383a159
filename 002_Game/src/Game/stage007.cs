/*
 * Opens the mission icon and guides the player to claim a mission reward, then moves to stage 15
 * when the mission panel closes. The same icon check runs from OnEnter when already at home, and
 * from OnStageEvent when home is entered or one of the listed home panels closes. An open icon
 * gets a prompt talk, while an unopened one is opened and announced with a message box. The reward
 * flag stops the mission panel from pointing at the reward again after GE_MISSION_REWARD.
 */
using UnityEngine;

using Beltefen;

namespace Game
{
	public class stage007 : GuideStage
	{
		public stage007()
		{
		}
		
		public void OnEnter()
		{
			// The login case only changes procedure. The prompt then comes from the GE_PRUCEDURE_ENTER home
			// event instead.
			if(Game.procedure.CurrentProcedure == "login")
				Game.procedure.ChangeProcedure("home", "home");
			else
			if(Game.procedure.CurrentProcedure == "home" && !Game.HasEscapePanel())
			{
				if(Game.player.IsIconOpened(PlayerManager.IconId.II_MISSION))
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					Game.guide.ShowTalk(1, "您回来了，去看看额外的奖励吧？");
				}
				else
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					Game.guide.ShowTalk(0, null);
					Game.player.OpenIcon(PlayerManager.IconId.II_MISSION);
					Game.MsgBox("功能开放", "[ff0000]领奖[-]功能开放", Game.MessageType.INFO);
				}
			}
		}
		
		int talk_idx = 0;
		bool reward = false;
		
		public bool OnStageEvent(GuideEvent evt, string param)
		{
			if((evt == GuideEvent.GE_PRUCEDURE_ENTER && param == "home") 
				|| (evt == GuideEvent.GE_PANEL_CLOSE && (param == "treat" || param == "blacksmith" || param == "gladiatorInfo" || param == "mining" || param == "slave_market" || param == "levelup")))
			{
				// With an escape panel still open after a level-up, only the close button is
				// pointed at and the icon check is skipped.
				if(evt == GuideEvent.GE_PANEL_CLOSE && param == "levelup" && Game.HasEscapePanel())
				{
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭");
					return true;
				}
				
				if(Game.player.IsIconOpened(PlayerManager.IconId.II_MISSION))
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					Game.guide.ShowTalk(1, "您回来了，去看看额外的奖励吧？");
				}
				else
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					Game.guide.ShowTalk(0, null);
					Game.player.OpenIcon(PlayerManager.IconId.II_MISSION);
					Game.MsgBox("功能开放", "[ff0000]领奖[-]功能开放", Game.MessageType.INFO);
				}
			}
			else if(evt == GuideEvent.GE_MESSAGE_BOX_CLICKED)
			{
				// The follow-up talk after the feature message box is only given while no talk has
				// ended yet.
				if(talk_idx == 0)
					Game.guide.ShowTalk(1, "您回来了，去看看额外的奖励吧？");
			}
			else if(evt == GuideEvent.GE_TALK_END)
			{
				switch(talk_idx)
				{
				case 0:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_MISSION, "点击领奖");
					break;
				}
				talk_idx++;
				return false;
			}
			else if(evt == GuideEvent.GE_PANEL_OPEN)
			{
				if(param == "mission")
				{
					if(!reward)
					{
						Game.guide.ShowTalk(1, "达成了任务目标就能领取奖励。");
						Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_MISSION_REWARD, "点击领奖");
					}
				}
			}
			else if(evt == GuideEvent.GE_PANEL_CLOSE)
			{
				// mission is not in the first branch's close list, so its close reaches here and
				// ends the stage.
				if(param == "mission")
				{
					Game.guide.ChangeStage(15);
				}
			}
			else if(evt == GuideEvent.GE_BUTTON_CLICKED)
			{
				// Any button click hides both the talk and the notice.
				Game.guide.ShowTalk(0, null);
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
			}
			else if(evt == GuideEvent.GE_MISSION_REWARD)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭");
				reward = true;
			}
			return true;
		}	
		
		public void OnLeave()
		{
			Umeng.Analytics.Event("GuideStage_Mission");
		}
	}
}
