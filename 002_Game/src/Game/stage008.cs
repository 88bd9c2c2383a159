/*
 * Guides the training step. It opens the train icon and has the player tap a gladiator on the home
 * screen, with a detour through treatment when the gladiator is hurt, and switches to stage 9
 * after training finishes. talk_idx drives the talk sequence and is jumped to 100 or 100000 to
 * enter the treatment return and the ending. wait_op blocks home taps while the train menu waits,
 * and speedup decides whether that menu points at start or speed-up. OnEnter seeds speedup from
 * the first warrior's current state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Beltefen;

namespace Game
{
	public class stage008 : GuideStage
	{
		public stage008()
		{
		}
		
		public void OnEnter()
		{
			if(Game.procedure.CurrentProcedure == "login")
				Game.procedure.ChangeProcedure("home", "home");
			else if(Game.procedure.CurrentProcedure == "home")
			{
				homeOpPanel.instance.Reset();
				
				if(!Game.HasEscapePanel())
				{
					if(Game.player.IsIconOpened(PlayerManager.IconId.II_TRAIN))
					{
						Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
						Game.guide.ShowTalk(0, "主人，我们不能高兴地太早还有更利害的对手在等着您挑战。");
					}
					else
					{
						Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
						Game.guide.ShowTalk(0, null);
						Game.player.OpenIcon(PlayerManager.IconId.II_TRAIN);
						Game.MsgBox("功能开放", "[ff0000]训练[-]功能开放", Game.MessageType.INFO);
					}
				}
			}
			
			// This runs after either procedure branch, login included. Only the first warrior is
			// read: if it is training, the train menu later points at speed-up. With no warriors,
			// speedup keeps its earlier value.
			List<GladiatorData> gladiators = Game.player.getGladiators(Beltefen.Gladiatus.Type.WARRIOR);
			//多个格斗士的多个训练状态
			if(gladiators.Count > 0)
				speedup = (gladiators[0].state == Beltefen.Gladiatus.State.TRAIN);
		}
		
		int talk_idx = 0;
		bool wait_op = false;
		/// <summary>
		/// True once a warrior is known to be training. It is set from OnEnter and by
		/// GE_HOME_TRAIN_START.
		/// </summary>
		bool speedup = false;
		
		public bool OnStageEvent(GuideEvent evt, string param)
		{
			if((evt == GuideEvent.GE_PRUCEDURE_ENTER && param == "home") 
			    || (evt == GuideEvent.GE_PANEL_CLOSE && (param == "treat" || param == "blacksmith" || param == "gladiatorInfo" || param == "mining" || param == "slave_market" || param == "levelup")))
			{
				if(evt == GuideEvent.GE_PANEL_CLOSE && param == "levelup" && Game.HasEscapePanel())
				{
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭");
					return true;
				}
				
				if(talk_idx == 0)//治疗完成的时候点击一次才不重复提示
				{
					if(Game.player.IsIconOpened(PlayerManager.IconId.II_TRAIN))
					{
						Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
						Game.guide.ShowTalk(0, "主人，我们不能高兴地太早还有更利害的对手在等着您挑战。");
					}
					else
					{
						Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
						Game.guide.ShowTalk(0, null);
						Game.player.OpenIcon(PlayerManager.IconId.II_TRAIN);
						Game.MsgBox("功能开放", "[ff0000]训练[-]功能开放", Game.MessageType.INFO);
					}
				}
				else if(param == "treat")
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					Game.guide.ShowTalk(0, "我的主人，您现在可以训练您的角斗士了。");
					talk_idx = 100;
				}
			}
			else if(evt == GuideEvent.GE_MESSAGE_BOX_CLICKED)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
				if(talk_idx == 0)
					Game.guide.ShowTalk(0, "主人，我们不能高兴地太早还有更利害的对手在等着您挑战。");
			}
			else if(evt == GuideEvent.GE_TALK_END)
			{
				if(talk_idx == 0)
				{
					Game.guide.ShowTalk(0, "良好的训练会提升您的角斗士战斗力，点击屏幕中的一名角斗士");
				}
				else if(talk_idx == 1 || talk_idx == 100)
				{
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_TRAIN_GLADIATOR, "点击角斗士");
					Game.guide.ShowBlack(false);
					homeOpPanel.instance.ShowMask(true);
				}
				else if(talk_idx == 2)
				{
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_TREAT_OK, "点击操作");
				}
				else if(talk_idx == 100000)
				{
					Game.guide.ShowTalk(0, null);
					Game.guide.ChangeStage(9);
				}
				
				talk_idx++;
				return false;
			}
			else if(evt == GuideEvent.GE_PANEL_OPEN)
			{
				if(param == "train_menu")
				{
					// While the train menu is open, home taps return false until train_time or
					// train_result opens and clears the flag.
					wait_op = true;
					homeOpPanel.instance.ShowMask(false);
					if(!speedup)
						Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_TRAIN_START, "点击训练");
					else
						Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_TRAIN_SPEEDUP, "点击加速");
				}
				else if(param == "train_time")
				{
					wait_op = false;
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_TRAIN_TIME_START, "点击训练");
				}
				else if(param == "train_result")
				{
					wait_op = false;
					
					Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_TRAIN_RESULT_DONE, "点击确定");
				}
				
				else if(param == "message_box")
				{
					if(talk_idx > 1)
						Game.guide.ShowNotice(GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定", guideHandler.ShowDirection.SD_UP);
					
					return false;
				}
				else if(param == "treat")
				{
					homeOpPanel.instance.ShowMask(false);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
					Game.guide.ShowTalk(0, "他受伤了，您需要先把他治好。");
				}
			}
			else if(evt == GuideEvent.GE_HOME_OP_DRAG || evt == GuideEvent.GE_HOME_OP_DBCLICK)
			{
				return false;
			}
			else if(evt == GuideEvent.GE_HOME_OP_CLICK)
			{
				// Returns false only while waiting for a train menu action, whereas drags and
				// double taps above always return false.
				return !wait_op;
			}
			else if(evt == GuideEvent.GE_BUTTON_CLICKED)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
			}
			else if(evt == GuideEvent.GE_HOME_TRAIN_START)
			{
				Game.guide.ShowTalk(0, null);
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_TRAIN_GLADIATOR, "点击角斗士");
				Game.guide.ShowBlack(false);
				homeOpPanel.instance.ShowMask(true);
				
				// After training starts, the next train menu open points at speed-up instead of
				// start.
				speedup = true;
			}
			else if(evt == GuideEvent.GE_PANEL_CLOSE && param == "train_result")
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID);
				Game.guide.ShowTalk(0, "好了，我的主人，请继续挑战更多的敌人，去荣耀决斗场和其他玩家一较高下！！");	
				talk_idx = 100000;
			}
			else if(evt == GuideEvent.GE_TREAT_FINISH)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_TREAT_OK, "点击离开");
				Game.guide.ShowTalk(1, "他已经恢复健康了，带他离开这里吧");
			}
			else if(evt == GuideEvent.GE_GLADIATOR_CURED)
			{
				Game.guide.ShowTalk(0, null);
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭");
			}
			
			return true;
		}	
		
		public void OnLeave()
		{
			Umeng.Analytics.Event("GuideStage_Train");
		}	
	}
}
