/*
 * Lists incoming friend requests, the entries in state FS_REQUESTED, as rows created from listItem
 * under a grid. OnEnable rebuilds the rows from the player's friend map and subscribes to friend
 * updates and confirm replies; OnDisable unsubscribes from both. OnFriendConfirm passes each
 * successful reply to Game.player.UpdateFriend. Separately, friend update events add, remove or
 * refresh single rows.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
	public class friendNoticeHandler : MonoBehaviour
	{
		public UIScrollView	list;
		public UIGrid		listRoot;
		public UIScrollBar	listBar;
		public GameObject	listItem;

		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		void OnEnable()
		{
			Game.player.OnFriendUpdate += OnFriendUpdate;
			Game.network.Register<FriendConfirmReply>(OnFriendConfirm);

			// Rows left from an earlier opening are destroyed before the current requests are
			// added; the friend map must already be loaded at this point.
			for(int i = 0; i < listRoot.transform.childCount; ++i)
			{
				GameObject.Destroy(listRoot.transform.GetChild(i).gameObject);
			}
			foreach (var v in Game.player.friends)
			{
				if (v.Value.state == FriendState.FS_REQUESTED)
				{
					GameObject go = NGUITools.AddChild(listRoot.gameObject, listItem);
					friendNoticeItem item = go.GetComponent<friendNoticeItem>();
					item.SetData(v.Value);
				}
			}
			// Starts at the top of the list; the grid lays out the rows when it repositions, and
			// then calls OnReposition.
			listBar.value = 0;
			listRoot.onReposition = OnReposition;
			listRoot.repositionNow = true;
		}

		void OnDisable()
		{
			Game.player.OnFriendUpdate -= OnFriendUpdate;
			Game.network.UnRegister<FriendConfirmReply>(OnFriendConfirm);
		}

		/// <summary>
		/// Lets the scroll view recompute its position after the grid has moved its rows.
		/// </summary>
		void OnReposition()
		{
			list.UpdatePosition();
		}

		/// <summary>
		/// The friend state changes only on S_OK; every failure shows a message and returns
		/// first.
		/// </summary>
		private void OnFriendConfirm(dorvaVik.Network.Connection conn, FriendConfirmReply reply)
		{
			Debug.Log("friend confirm of " + reply.guid + " confirm " + reply.confirm + " got result " + reply.result);
			switch (reply.result)
			{
			case (int)Beltefen.Result.S_OK:
				break ;
			case (int)Beltefen.Result.E_FRIEND_OP_FAILED:
				Game.MsgBox("好友确认", "好友确认失败，请稍后重试", Game.MessageType.INFO, null, "确定");
				return;
			case (int)Beltefen.Result.E_FRIEND_LIST_FULL:
				Game.MsgBox("好友确认", "好友确认失败，您的好友列表已满", Game.MessageType.INFO, null, "确定");
				return;
			case (int)Beltefen.Result.E_FRIEND_LIST_TARGET_FULL:
				Game.MsgBox("好友确认", "好友确认失败，对方的好友列表已满", Game.MessageType.INFO, null, "确定");
				return;
			default:
				Game.MsgBox("好友确认", "好友确认失败，请稍后重试", Game.MessageType.INFO, null, "确定");
				return;
			}
			// Acceptance becomes FS_CONSTRUCT and refusal becomes FS_DELETE, with no data
			// attached; the analytics event name follows the same choice.
			Game.player.UpdateFriend(reply.guid, reply.confirm ? FriendState.FS_CONSTRUCT : FriendState.FS_DELETE, null);
			Umeng.Analytics.Event(reply.confirm ? "FriendAccept" : "FriendDenine");
		}

		private void OnFriendUpdate(ulong guid, FriendState state, Friend data)
		{
			// An accepted or refused request leaves the list: the matching row is destroyed and
			// the scrollbar is adjusted.
			if (state == FriendState.FS_CONSTRUCT || state == FriendState.FS_DELETE)
			{
				for(int i = 0; i < listRoot.transform.childCount; ++i)
				{
					GameObject go = listRoot.transform.GetChild(i).gameObject;
					friendNoticeItem item = go.GetComponent<friendNoticeItem>();
					if (item._data.guid == guid)
					{
						GameObject.Destroy(go);

						int count = listRoot.transform.childCount ;
						// With at most five rows the bar goes back to the top. Otherwise the value
						// is scaled by count / (count + 1), so 0.5 with count 9 becomes 0.45.
						if (count <= 5)
						{
							listBar.value = 0;
						}
						else
						{
							listBar.value *= (float)count / (count + 1);
						}

						listRoot.repositionNow = true;
						break ;
					}
				}
			}
			else if (state == FriendState.FS_REQUESTED)
			{
				// A new request adds a row built from the player's map entry for that guid.
				GameObject go = NGUITools.AddChild(listRoot.gameObject, listItem);
				friendNoticeItem item = go.GetComponent<friendNoticeItem>();
				item.SetData(Game.player.friends[guid]);

				listRoot.repositionNow = true;
			}
			else if (state == FriendState.FS_UPDATE)
			{
				for(int i = 0; i < listRoot.transform.childCount; ++i)
				{
					GameObject go = listRoot.transform.GetChild(i).gameObject;
					friendNoticeItem item = go.GetComponent<friendNoticeItem>();
					if (item._data.guid == guid)
					{
						item.SetData(Game.player.friends[guid]);
						break ;
					}
				}
			}
		}
	}
}
