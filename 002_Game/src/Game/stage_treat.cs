/*
 * Scripts the treatment tutorial as a guide stage: OnStageEvent takes each guide event and answers
 * by showing talk bubbles and highlight notices, and it moves to another stage when the script
 * ends or money or slaves run short. Two counters hold the progress: talk_idx picks the next step
 * each time a talk ends, and notice_idx picks the answer to button clicks. OnLeave records an
 * analytics event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Game
{
	public class stage_treat : GuideStage
	{
		/// <summary>
		/// Counts talk-end events; only steps 0 to 2 are scripted, and higher values match no case
		/// even though the counter keeps growing.
		/// </summary>
		private int talk_idx;
		/// <summary>
		/// Counts button clicks; only the first click points at the equipment tab, and every later
		/// one clears the notice.
		/// </summary>
		private int notice_idx;

		public stage_treat ()
		{
		}
		
		public void OnEnter ()
		{
		}

		public bool OnStageEvent (GuideEvent evt, string param)
		{
			// On arriving home with the treat icon already open, the talk starts at once;
			// otherwise the icon is opened and a message box announces it, and the talk waits
			// until that box is clicked.
			if (evt == GuideEvent.GE_PRUCEDURE_ENTER && param == "home") {
				if (Game.player.IsIconOpened (PlayerManager.IconId.II_TREAT) == true) {
					Game.guide.ShowTalk (1, "主人，您的角斗士在战斗中受伤了，快去疗伤室看一下吧。", false);
				} else {
					Game.player.OpenIcon (PlayerManager.IconId.II_TREAT);

					Game.MsgBox ("功能开放",
						"[ff0000]疗伤[-]功能开放",
						Game.MessageType.INFO, null, "确定");
				}
			} else if (evt == GuideEvent.GE_MESSAGE_BOX_CLICKED) {
				Game.guide.ShowNotice (GuideObjectIndex.GOI_INVALID, null, guideHandler.ShowDirection.SD_INVALID, 10f);
				// Example: on a first visit with the icon closed, talk_idx is still 0, so clicking
				// the box shows the opening talk; once a talk has ended talk_idx is above 0, and a
				// click only clears the notice.
				if (talk_idx == 0) {
					Game.guide.ShowTalk (1, "主人，您的角斗士在战斗中受伤了，快去疗伤室看一下吧。", false);
				}
			} else if (evt == GuideEvent.GE_NOT_ENOUGH_MONEY || evt == GuideEvent.GE_NOT_ENOUGH_SLAVE) {
				Game.guide.ChangeStage (65535);
			} else if (evt == GuideEvent.GE_TALK_END) {
				switch (talk_idx) {
				case 0:
					Game.guide.ShowTalk (0, null, false);
					Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_TREAT, "点击疗伤室", guideHandler.ShowDirection.SD_INVALID, 10f);
					break;
				case 1:
					Game.guide.ShowNotice (GuideObjectIndex.GOI_INVALID, null, guideHandler.ShowDirection.SD_INVALID, 10f);
					Game.guide.ShowTalk (1, "幸好他只受了点轻伤，对他使用“小血包”来帮助恢复。", false);
					break;
				case 2:
					Game.guide.ShowTalk (0, null, false);
					Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_TREAT_ITEM_USE, "点击使用", guideHandler.ShowDirection.SD_INVALID, 10f);
					break;
				}
				talk_idx++;
				// Talk-end is the only event here that returns false; every other path reaches the
				// final return true.
				return false;
			} else if (evt == GuideEvent.GE_PANEL_OPEN) {
				if (param == "treat") {
					Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_TREAT_LIVEABILITY, "这是他的存活率", guideHandler.ShowDirection.SD_INVALID, 10f);
					Game.guide.ShowTalk (1, "您该为他做点什么，不然他可能会不治身亡的。", false);
				} else if (param == "group_bag") {
					Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_GROUP_BAG_LIST, "点击小血包", guideHandler.ShowDirection.SD_INVALID, 10f);
				} else if (param == "message_box" && talk_idx > 0) {
					Game.guide.ShowTalk (0, null, false);
					Game.guide.ShowNotice (GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定", guideHandler.ShowDirection.SD_UP, 10f);
				}
			} else if (evt == GuideEvent.GE_BUTTON_CLICKED) {
				switch (notice_idx) {
				case 0:
					Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_GROUP_BAG_EQUIPMENT, "点击装备", guideHandler.ShowDirection.SD_INVALID, 10f);
					break;
				default :
					Game.guide.ShowNotice (GuideObjectIndex.GOI_INVALID, null, guideHandler.ShowDirection.SD_INVALID, 10f);
					break;
				}
				notice_idx++;
			} else if (evt == GuideEvent.GE_PANEL_CLOSE) {
				if (param == "group_bag") {
					Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_TREAT_ITEM_USE, "点击使用", guideHandler.ShowDirection.SD_INVALID, 10f);
				} else if (param == "treat") {
					Game.guide.ShowNotice (GuideObjectIndex.GOI_INVALID, null, guideHandler.ShowDirection.SD_INVALID, 10f);
					Game.guide.ShowTalk (0, null, false);
					Game.guide.ChangeStage (15);
				}
			} else if (evt == GuideEvent.GE_TREAT_ITEM_USED) {
				Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_TREAT_OK, "点击加速", guideHandler.ShowDirection.SD_INVALID, 10f);
				Game.guide.ShowTalk (1, "点击“加速”完成恢复。", false);
			} else if (evt == GuideEvent.GE_TREAT_FINISH) {
				Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_TREAT_OK, "点击离开", guideHandler.ShowDirection.SD_INVALID, 10f);
				Game.guide.ShowTalk (1, "太好了！他已经恢复健康了，带他离开这里吧", false);
			} else if (evt == GuideEvent.GE_GLADIATOR_CURED) {
				Game.guide.ShowTalk (0, null, false);
				Game.guide.ShowNotice (GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭", guideHandler.ShowDirection.SD_INVALID, 10f);
				if (Game.player.IsIconOpened (PlayerManager.IconId.II_MAKING) == true) {
					// The follow-up stage needs all of these: at least 10 slaves, at least 2000
					// coin, more than 200 diamonds, and no mining in progress.
					if (Game.player.slave_count >= 10 && Game.player.coin >= 2000 &&
					    Game.player.diamonds > 200 && Game.player.IsMining () == false) {
						bool done = false;
						List<GladiatorData> gd = Game.player.getGladiators (Beltefen.Gladiatus.Type.IRONWORKER);
						// Only the first ironworker in the list is checked, and it must be
						// resting; an empty list leaves the stage unchanged.
						if (gd.Count > 0 && gd [0].state == Beltefen.Gladiatus.State.REST) {
							done = true;
						}

						if (done == true) {
							Game.guide.ChangeStage ("treat_making");
						}
					}
				}
			}
			return true;
		}
		
		public void OnLeave ()
		{
			Umeng.Analytics.Event("GuideStage_Treat");
		}
	}
}
