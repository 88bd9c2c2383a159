/*
 * Guides the player through equipping the newly made weapon. It points at the equipment entry, the
 * weapon slot, a bag item and the equip button in turn, then moves to stage 15 when the equipment
 * panel closes. State kept across events is a talk counter and a flag that limits the bag hint to
 * the first time the bag opens.
 */
using UnityEngine;

using Beltefen;

namespace Game
{
	public class stage005 : GuideStage
	{
		public stage005()
		{
		}
		
		public void OnEnter()
		{
			if(Game.procedure.CurrentProcedure == "login")
				Game.procedure.ChangeProcedure("home", "home");
		}
		
		int talk_idx = 0;
		/// <summary>
		/// Set on the first group_bag open, so later opens of the bag do not point at the list
		/// again.
		/// </summary>
		bool weapon_selected = false;
		
		public bool OnStageEvent(GuideEvent evt, string param)
		{
			// The notice is also shown on GE_PRUCEDURE_ENTER, so the equip prompt appears again after a reload.
			if((evt == GuideEvent.GE_PANEL_CLOSE && param == "blacksmith") || evt == GuideEvent.GE_PRUCEDURE_ENTER)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_EQUIPMENT, "点击装备");
			}
			else if(evt == GuideEvent.GE_PANEL_OPEN)// 面板事件
			{
				if(param == "equipment")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					Game.guide.ShowTalk(0, "选择您的角斗士，并给他装备武器");
				}			
				else if(param == "group_bag")
				{
					if(!weapon_selected)
						Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_GROUP_BAG_LIST, "点击装备物品");
					weapon_selected = true;
				}
			}
			else if(evt == GuideEvent.GE_PANEL_CLOSE)// 关闭面板事件
			{
				if(param == "message_box")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					// Closing a message box clears the notice and returns false instead of the
					// usual true.
					return false;
				}
				else if(param == "equipment")
				{
					Game.guide.ChangeStage(15);
				}
			}
			else if(evt == GuideEvent.GE_TALK_END)
			{
				switch(talk_idx)
				{
				case 0:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_EQUIPMENT_WEAPON, "点击武器");
					break;
				}
				talk_idx++;		
				return false;
			}
			else if(evt == GuideEvent.GE_BUTTON_CLICKED)// 点击事件(包括关闭面板事件)
			{	
				if(param == "group_bag_slot")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_EQUIPEMENT_CHANGE, "点击装备");
				}
				else if(param != "equip_slot")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
				}
			}
			else if(evt == GuideEvent.GE_EQUIPEMNT)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭");
			}
			else if(evt == GuideEvent.GE_SHOW_GLADIATOR_INFO)
			{
				return false;
			}
			return true;
		}
		
		public void OnLeave()
		{
			Umeng.Analytics.Event("GuideStage_Equip");
		}
	}
}
