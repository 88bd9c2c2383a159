/*
 * Guides the second PVE battle. Entering home opens the PVE map, panel opens point at the level
 * and start buttons, and entering the battle procedure points at its start button. A victory
 * (GE_BATTLE_INFO) sets talk_idx to 10000, so the next talk end points at the finish button and
 * switches to stage 15.
 */
using UnityEngine;

using Beltefen;

namespace Game
{
	public class stage006 : GuideStage
	{
		public stage006()
		{
		}
		
		public void OnEnter()
		{
			if(Game.procedure.CurrentProcedure == "login")
				Game.procedure.ChangeProcedure("home", "home");
		}
		
		int talk_idx = 0;
		
		public bool OnStageEvent(GuideEvent evt, string param)
		{
			if(evt == GuideEvent.GE_PRUCEDURE_ENTER && param == "home")
			{
				arenaHandler.instance.ShowPveMap();
			}
			else if(evt == GuideEvent.GE_TALK_END)
			{
				switch(talk_idx)
				{
				case 0:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_PVE_MAP_ENTER, "点击进入");
					break;
				// Reached after GE_BATTLE_INFO sets the counter. Counting up from 0 only passes
				// through 1, 2 and so on, which have no case.
				case 10000:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_FINISH_BUTTON, "点击返回");
					Game.guide.ChangeStage(15);
					break;
				}
				talk_idx++;
				return false;
			}
			else if(evt == GuideEvent.GE_PANEL_OPEN)// 面板事件
			{
				switch(param)
				{
				case "pve_map":
					Game.guide.ShowTalk(0, "让我们继续下一场战斗吧");
					break;	
				case "pve_level":
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_PVE_LEVEL, "点击关卡");
					break;
				case "pve_prepare":
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_PVE_ENTER, "点击开始战斗");
					break;
				}
			}
			else if(evt == GuideEvent.GE_PRUCEDURE_ENTER && param == "battle")
			{
				Game.guide.ShowTalk(0, null);
				Game.guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_START_BUTTON, "点击开始战斗");
			}
			else if(evt == GuideEvent.GE_BATTLE_START)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
			}
			else if(evt == GuideEvent.GE_BATTLE_INFO)
			{
				Game.guide.ShowTalk(0, "恭喜主人挑战胜利，请继续进行挑战升级！");
				talk_idx = 10000;
			}
			
			return true;
		}
		
		public void OnLeave()
		{
			Umeng.Analytics.Event("GuideStage_SecondBattle");
		}
	}
}
