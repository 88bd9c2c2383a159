/*
 * Drives the equipment-making tutorial step of the guide by reacting to guide events one at a time
 * in OnStageEvent. The field talk_idx is the only state kept between calls. Each GE_TALK_END runs
 * the switch case for its current value and then advances it. Panel events jump it to 6 or 10, or
 * back to 0, to enter side paths such as hiring a blacksmith from the gladiator list. OnEnter
 * moves a login procedure on to home, closing the making result panel hands over to stage 6, and
 * OnLeave sends an analytics event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Beltefen;

namespace Game
{
	public class stage004 : GuideStage
	{
		public stage004()
		{
		}
		
		public void OnEnter()
		{
			if(Game.procedure.CurrentProcedure == "login")
				Game.procedure.ChangeProcedure("home", "home");
		}
		
		/// <summary>
		/// Step counter for the talk sequence. Several panel branches also read it to decide
		/// whether to prompt, so any reassignment below changes which switch case the next
		/// GE_TALK_END reaches.
		/// </summary>
		int talk_idx = 0;
		
		private static int SortByGuid(GladiatorData l, GladiatorData r)
		{
			long result = (long)l.guid - (long)r.guid;
			return (result == 0) ? 0 : (result < 0 ? -1 : 1);
		}
		
		public bool OnStageEvent(GuideEvent evt, string param)
		{
			// The slave_market close is caught here, before the general GE_PANEL_CLOSE branch
			// further down, so that branch never sees it.
			if(evt == GuideEvent.GE_PRUCEDURE_ENTER || (evt == GuideEvent.GE_PANEL_CLOSE && param == "slave_market"))
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
				// When the making icon is already open, the prompt talk is shown directly.
				// Otherwise the icon is opened and a message box is shown, and the prompt then
				// comes from the GE_MESSAGE_BOX_CLICKED branch while talk_idx is still 0.
				if(Game.player.IsIconOpened(PlayerManager.IconId.II_MAKING))
				{
					Game.guide.ShowTalk(0, "主人，您可以为角斗士打造装备了！您可以双击屏幕铁匠铺，或者从“打造”找到他。");
				}
				else
				{
					Game.player.OpenIcon(PlayerManager.IconId.II_MAKING);
					Game.MsgBox("功能开放", "[ff0000]采矿[-]、[ff0000]打造[-]、[ff0000]背包[-]、[ff0000]装备[-]、[ff0000]技能[-]功能开放", Game.MessageType.INFO);
				}
			}	
			else if(evt == GuideEvent.GE_MESSAGE_BOX_CLICKED)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
				if(talk_idx == 0)
					Game.guide.ShowTalk(0, "主人，您可以为角斗士打造装备了！您可以双击屏幕铁匠铺，或者从“打造”找到他。");
			}
			else if(evt == GuideEvent.GE_TALK_END)
			{
				// Cases 0 to 6 walk through the making screens in order. Case 3 shows a talk
				// instead of a notice, so the following GE_TALK_END reaches case 4. Values 10 and
				// 11 are reached only after the message_box branch sets talk_idx to 10.
				switch(talk_idx)
				{
				case 0:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_BLACKSMITH, "点击打造");
					break;
				case 1:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_BLACKSMITH_WEAPON_HEAVY, "点击双手武器");
					break;
				case 2:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_BLACKSMITH_MAKING_LIST, "点击武器图纸");
					break;
				case 3:
					Game.guide.ShowTalk(0, "这把武器打造出来是什么样？您一定无法想象！它的最终属性，是根据铁匠的手艺决定的！");
					break;
				case 4:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_BLACKSMITH_MAKEING, "点击打造");
					break;
				case 5:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_BLACKSMITH_SPEEDUP, "点击加速");
					break;
				case 6:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_BLACKSMITH_RESULT_OK, "点击立即装备");
					break;
				case 10:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定", guideHandler.ShowDirection.SD_UP);
					break;
				case 11:
					List<GladiatorData> gladiators = Game.player.getAllGladiators();
					int index = -1;
					Beltefen.Quality quality = Beltefen.Quality.QUALITY_LEGENDARY;
					for(int i = 0; i < gladiators.Count && i < 5/*最多显示5个角斗士*/; ++i)
					{	
						if(gladiators[i].state != Beltefen.Gladiatus.State.REST)
							continue;
						// A lower enum value replaces the current pick, so the lowest quality
						// among REST gladiators is kept. The first match wins on ties.
						if((int)gladiators[i].quality < (int)quality)
						{
							index = i;
							quality = gladiators[i].quality;
						}
						// If every REST gladiator is legendary, the strict comparison never
						// matches, so the first REST one is chosen instead. If none is REST,
						// index stays -1 and the notice targets the slot just before the first
						// icon.
						if(index == -1) //如果都是传奇，就选一个，防止，第一个角斗士为index==0时，没有选项
						{
							index = i;
						}
					}
					
					Game.guide.ShowTalk(0, null);
					// Icon notices are laid out consecutively, so the base index plus the slot
					// number gives that slot's target. For example, slot 2 gives
					// GOI_HOME_GLADIATOR_LIST + 2.
					Game.guide.ShowNotice((GuideObjectIndex)((int)GuideObjectIndex.GOI_HOME_GLADIATOR_LIST + index), "选择一个奴隶");
					break;
				}
				// Every talk end advances the counter, including values with no case, such as 7 or
				// 12, which then only advance it further.
				talk_idx++;
				return false;
			}
			else if(evt == GuideEvent.GE_PANEL_OPEN)// 面板事件
			{
				if(param == "blacksmith")
				{
					GladiatorData maker = null;
					// Only the first ironworker is checked. With none, neither branch below runs
					// and the panel opens with no guide change.
					List<GladiatorData> blacksmiths = Game.player.getGladiators(Beltefen.Gladiatus.Type.IRONWORKER);
					if(blacksmiths.Count > 0)
						maker = blacksmiths[0];
		
					if(maker != null)
					{
						if(maker.making_item != 0)
						{
							//正在制造、制造结束 
							Game.guide.ShowTalk(0, null);
							Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_BLACKSMITH_SPEEDUP, "点击加速");
							// Jumping to 6 means the next GE_TALK_END lands on case 6 and points
							// at the result confirm button, skipping the earlier making steps.
							talk_idx = 6;
						}
						else //未开始制造
						{
							Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
							Game.guide.ShowTalk(0, "为角斗士打造一把趁手的武器");
						}			
					
					}
				}
				else if(param == "making_list")
				{
					// The list hint is given only while the sequence is before step 3, so
					// reopening the list later in the flow does not repeat it.
					if(talk_idx < 3)
					{
						Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
						Game.guide.ShowTalk(0, "铁匠能打造的图纸随着熟练度而增加。选择绿色的图纸，成功率比较高！");
					}
				}
				else if(param == "making_item_detail")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					Game.guide.ShowTalk(0, "材料充足的情况下，就让铁匠开始打造吧！");
				}
				else if(param == "message_box")
				{
					// Past step 1 the box is treated as a confirm and the Yes button is pointed
					// at. At step 1 it starts the blacksmith-hiring path: setting 10 makes the
					// next talk end point at Yes (case 10) and the one after pick a gladiator
					// (case 11). At step 0 nothing is shown.
					if(talk_idx > 1)
						Game.guide.ShowNotice(GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定", guideHandler.ShowDirection.SD_UP);
					else if(talk_idx == 1)
					{
						Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
						Game.guide.ShowTalk(0, "看来我们需要一位铁匠！");
						talk_idx = 10;
					}
					return false;
				}
				else if(param == "making_result")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					Game.guide.ShowTalk(0, "噢！不错的武器，给您的角斗士穿上吧");
				}
				else if(param == "gladiators")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					Game.guide.ShowTalk(0, "让我们选择一个不能参加竞技场的奴隶来为我们制造装备吧");
				}
				else if(param == "job_change")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_GLADIATOR_JOB_CHANGE_BLACKSMITH, "点击转职", guideHandler.ShowDirection.SD_UP);
				}
				else if(param == "levelup")
				{
					//转职时升级
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_LEVELUP_CLOSE, "点击确定");
				}
			}
			else if(evt == GuideEvent.GE_GLADIATOR_LIST_SELECTED)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_GLADIATOR_JOB_CHANGE, "点击转职");
			}
			else if(evt == GuideEvent.GE_JOB_CHANGED)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭");
			}
			else if(evt == GuideEvent.GE_PANEL_CLOSE)// 关闭面板事件
			{
				if(param == "making_result")
				{
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭");
					// Closing the result panel ends this stage, and the close notice is set before
					// the stage switch.
					Game.guide.ChangeStage(6);
				}
				else if(param == "gladiators")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					Game.guide.ShowTalk(0, "主人，您现在可以为角斗士打造装备了！");		
					// After a blacksmith is hired the sequence restarts, so the next talk end
					// begins again from case 0.
					talk_idx = 0;		
				}
				else if(param == "levelup" && talk_idx == 0)
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭");
				}
			}
			else if(evt == GuideEvent.GE_BUTTON_CLICKED)// 点击事件(包括关闭面板事件)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
			}
			else if(evt == GuideEvent.GE_MAKING_START)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
				Game.guide.ShowTalk(0, "让铁匠加把劲！");
			}
			else if(evt == GuideEvent.GE_MAKING_FINISH)
			{
				Game.guide.ShowTalk(0, null);
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_BLACKSMITH_SPEEDUP, "点击提取");
			}
				
			return true;
		}
		
		public void OnLeave()
		{
			Umeng.Analytics.Event("GuideStage_Making");
		}
	}
}
