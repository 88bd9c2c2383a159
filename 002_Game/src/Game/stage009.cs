/*
 * Guides the player through the friend feature: unlocking its icon, opening the friend list,
 * searching for and adding a friend, buying that friend as a gladiator, then closing the panel.
 * OnEnter and OnStageEvent share talk_idx. GE_TALK_END acts on the current value of talk_idx and
 * then adds one, while panel, message-box and friend events jump it to another value or read it to
 * pick the next talk or notice. The stage ends with guide.ChangeStage(15), either when the friend
 * panel closes or when the friend list opens at step 1 with a gladiator already owned. OnLeave
 * only records an analytics event.
 */
using UnityEngine;
using static Game.Game;
using Beltefen;

namespace Game
{
    // 3-4 好友
	public class stage009 : GuideStage
	{
        /// <summary>
        /// Step counter, starting at 0. Steps 1 to 5 are the add-friend steps, 100 is the buy step,
        /// and 200 and 201 are the closing talks after a gladiator is owned.
        /// </summary>
        private int talk_idx;
        public stage009() {}

        public void OnEnter()
        {
            // Only the "login" and "home" procedures are handled here; in any other procedure
            // nothing is shown until an event arrives.
            if (procedure.CurrentProcedure == "login")
            {
                // From login this only switches to home. The unlock-or-talk logic below is
                // repeated in the GE_PRUCEDURE_ENTER branch of OnStageEvent.
                procedure.ChangeProcedure("home", "home");
            }
            else if (procedure.CurrentProcedure == "home")
            {
                // If the icon is already open, the intro talk starts at once. Otherwise the icon
                // is opened and the unlock box is shown, and the intro talk waits for
                // GE_MESSAGE_BOX_CLICKED while talk_idx is still 0.
                if (player.IsIconOpened(PlayerManager.IconId.II_FRIEND))
                {
                    guide.ShowTalk(1, "您可以探访一下其他的奴隶主，并与他们进行一些不错的”贸易“。");
                }
                else
                {
                    player.OpenIcon(PlayerManager.IconId.II_FRIEND);
                    MsgBox("功能开放", "[ff0000]好友[-]功能开放", MessageType.INFO, null, "确定");
                }
            }
        }

        public bool OnStageEvent(GuideEvent evt, string param)
        {
            if (evt == GuideEvent.GE_PRUCEDURE_ENTER)
            {
                if (player.IsIconOpened(PlayerManager.IconId.II_FRIEND))
                {
                    guide.ShowTalk(1, "您可以探访一下其他的奴隶主，并与他们进行一些不错的”贸易“。");
                }
                else
                {
                    player.OpenIcon(PlayerManager.IconId.II_FRIEND);
                    MsgBox("功能开放", "[ff0000]好友[-]功能开放", MessageType.INFO, null, "确定");
                }
            }
            else if (evt == GuideEvent.GE_MESSAGE_BOX_CLICKED)
            {
                // Every click first clears the notice. At step 0 the click comes from the unlock
                // box, so the intro talk follows; at later steps only a click with a gladiator
                // owned moves the guide on.
                guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                if (this.talk_idx == 0)
                {
                   guide.ShowTalk(1, "您可以探访一下其他的奴隶主，并与他们进行一些不错的”贸易“。");
                }
                else
                {
                    if (player.friend_gladiator > 0)
                    {
                        // friend_name starts empty and is replaced only by the name of the first
                        // friend whose key passes the test, so the talk can show an empty name.
                        string friend_name = string.Empty;
                        foreach (var f in player.friends)
                        {
                            if (f.Key > uint.MaxValue)
                            {
                                friend_name = f.Value.name;
                                break;
                            }
                        }
                        guide.ShowTalk(1, "您将[00ff11]" + friend_name + "[-]变为您的角斗士了。");
                        // Jumping to 200 sends the next two talk ends to the growth talk and then
                        // to the close-panel notice.
                        this.talk_idx = 200;
                    }
                }
            }
            else if (evt == GuideEvent.GE_TALK_END)
            {
                // Each case acts on the current step, and the shared increment below then moves
                // on. For example, at 0 the friend icon is pointed at and talk_idx becomes 1; at 3
                // the add button is pointed at and it becomes 4.
                switch (this.talk_idx)
                {
                    case 0:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_FRIEND, "点击好友", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case 1:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_FRIEND_SEARCH, "点击添加好友", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case 2:
                        guide.ShowTalk(1, "让我们先添加一位好友吧");
                        break;
                    case 3:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_FRIEND_ADD, "点击添加好友", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case 4:
                        guide.ShowTalk(1, "让我们回到好友列表，购买他来帮助您参加后续的战斗吧");
                        break;
                    case 5:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_FRIEND_LIST, "点击好友列表", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        // This is set to 100 before the increment, so the counter ends at 101 and
                        // case 100 is skipped. The buy notice then comes from the friend_list
                        // branch of GE_PANEL_OPEN.
                        this.talk_idx = 100;
                        break;
                    // Reached when the friend_list branch set 100 before its own talk. When that
                    // talk ends, this case points at the buy button and the counter moves to 101.
                    case 100:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_FRIEND_BUY, "点击购买好友", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                        break;
                    case 200:
                        guide.ShowTalk(1, "他不需要额外穿着装备，也不需要训练，只要他每天都登陆游戏，就会一天天变强");
                        break;
                    case 201:
                        guide.ShowTalk(0, null);
                        guide.ShowNotice(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, "点击关闭", guideHandler.ShowDirection.SD_INVALID, 10f);
                        break;
                    default:
                        break;
                }
                // Runs on every talk end, including values with no case, so unmatched steps still
                // advance.
                ++this.talk_idx;
                // Talk ends return false, while most other events fall through to return true.
                return false;
            }
            else if(evt == GuideEvent.GE_PANEL_OPEN)
            {
                if (param == "friend_list")
                {
                    // With no friends yet, the list only explains itself. The next talk end,
                    // normally at step 1, then points at the search button.
                    if (player.friends.Count == 0)
                    {
                        guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                        guide.ShowTalk(1, "这里是您的好友列表，您可以购买好友作为自己的角斗士参加竞技场，但首先您需要添加一位好友。");
                    }
                    else
                    {
                        if (player.friend_gladiator == 0)
                        {
                            // Step 1 means the list was opened from the first friend-icon notice.
                            // At any other step the buy button is pointed at directly.
                            if (this.talk_idx == 1)
                            {
                                 guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                                 guide.ShowTalk(1, "您现在可以购买好友，将其作为自己的角斗士了。");
                                 this.talk_idx = 100;
                            }
                            else
                            {
                                guide.ShowTalk(0, null);
                                guide.ShowNotice(GuideObjectIndex.GOI_HOME_FRIEND_BUY, "点击购买好友", guideHandler.ShowDirection.SD_INVALID, 10.0f);
                            }
                        }
                        else
                        {
                            if (this.talk_idx == 1)
                            {
                                // 只要拿到好友，就跳到15
                                guide.ChangeStage(15);
                            }
                        }
                    }
                }
                else if (param == "friend_search")
                {
                    guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                    guide.ShowTalk(1, "在这里您可以获取附近玩家，或者搜索特定名称的玩家。");
                }
                else if (param == "message_box")
                {
                    // The OK button is pointed at only after step 1. At steps 0 and 1 the box gets
                    // no notice, yet this branch still returns false.
                    if (this.talk_idx > 1)
                    {
                        guide.ShowNotice(GuideObjectIndex.GOI_MESSAGE_BOX_YES, "点击确定", guideHandler.ShowDirection.SD_UP, 10.0f);
                    }
                    return false;
                }
            }
            else if (evt == GuideEvent.GE_PANEL_CLOSE)
            {
                // Closing the friend panel ends the stage, whatever the step.
                if (param == "friend")
                {
                    guide.ChangeStage(15);
                }
            }
            else if (evt == GuideEvent.GE_FRIEND_ADDED)
            {
                guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
                // After the add notice at step 3, this talk's end lands on case 4, which leads
                // back to the friend list.
                guide.ShowTalk(1, "好友添加后，需要等待对方通过，看来这位朋友很快通过了您的请求。");
            }
            return true;
        }

        public void OnLeave()
        {
            Umeng.Analytics.Event("GuideStage_Friend");
        }
	} // stage009
}
