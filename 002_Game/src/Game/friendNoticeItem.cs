/*
 * Shows one pending friend request with accept and deny buttons. Each button sends a
 * FriendConfirmRequest after local checks. No reply callback is passed; friendNoticeHandler
 * registers for FriendConfirmReply instead.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
	public class friendNoticeItem : friendItemBaseHandler
	{
		public GameObject btnAccept;
		public GameObject btnDenine;

		// Use this for initialization
		void Start ()
		{
			UIEventListener.Get(btnAccept).onClick = OnAcceptClicked;
			UIEventListener.Get(btnDenine).onClick = OnDenineClicked;
			UIEventListener.Get(gameObject).onClick = OnSelfClicked;
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		public override void SetData (Friend f)
		{
			base.SetData (f);
		}

		private void OnAcceptClicked(GameObject btn)
		{
			SendFriendConfirm(true);
		}
		
		private void OnDenineClicked(GameObject btn)
		{
			SendFriendConfirm(false);
		}

		private void SendFriendConfirm(bool confirm)
		{
			// A request is sent only for another player's guid that is in the friend map in state
			// FS_REQUESTED. Other cases show a message box, except the player's own guid, which
			// returns silently.
			if (_data.guid == Game.player.guid)
			{
				return ;
			}

			if (!Game.player.friends.ContainsKey(_data.guid))
			{
				Game.MsgBox("好友确认", "好友确认失败，对方未请求你为好友", Game.MessageType.INFO, null, "确定");
				return;
			}
			Friend f = Game.player.friends[_data.guid];
			if (f.state != FriendState.FS_REQUESTED)
			{
				Game.MsgBox("好友确认", "好友确认失败，没有好友请求", Game.MessageType.INFO, null, "确定");
				return;
			}

			FriendConfirmRequest request = new FriendConfirmRequest();
			request.guid = _data.guid;
			request.confirm = confirm;

			Game.network.Send(request, 20, null);
		}

		private void OnSelfClicked(GameObject btn)
		{
			friendNoticeItem sitem = btn.GetComponent<friendNoticeItem>();
			friendHander.instance.QueryFriendDetail(sitem._data.guid);
		}
	}
}
