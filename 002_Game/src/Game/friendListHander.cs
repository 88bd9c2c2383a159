/*
 * Runs the friend list page. It sets up the grid in Awake and waits for the friend map if it has
 * not arrived. Once data exists it starts in gs order, and it rebuilds or refreshes the grid on
 * order button clicks and friend updates. Init has to run in Awake because OnEnable may already
 * rebuild the list, and that uses the rest positions Init records.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
	public class friendListHander : MonoBehaviour
	{
		public friendListGrid	listRoot;
		public friendListOrderType	btnOrderByGs;
		public friendListOrderType	btnOrderByMoney;

		private bool wait_friend_list;
		// Use this for initialization
		private void Awake()
		{
			listRoot.Init(this);
		}

		void Start ()
		{
			UIEventListener.Get(btnOrderByGs.gameObject).onClick = OnOrderTypeClicked;
			UIEventListener.Get(btnOrderByMoney.gameObject).onClick  = OnOrderTypeClicked;

			// Friend data is not loaded yet, so the waiting overlay is shown and Update polls
			// until the map appears.
			if (Game.player.friends == null)
			{
				Game.network.ShowWaiting(30, OnFriendListWaitTimeOut);
				wait_friend_list = true;
			}
		}
		
		void Update ()
		{
			if (wait_friend_list && Game.player.friends != null)
			{
				wait_friend_list = false;
				Game.ShowWaiting(false);
				InitFriendList();
			}
		}

		void OnEnable()
		{
			Game.player.OnFriendUpdate += OnFriendUpdate;
			if (Game.player.friends != null)
			{
				InitFriendList();
			}
		}

		void OnDisable()
		{
			Game.player.OnFriendUpdate -= OnFriendUpdate;
			if (Game.guide != null)
			{
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "friend_list");
			}
		}

		/// <summary>
		/// On timeout the polling flag is cleared, so Update no longer waits for the map.
		/// </summary>
		private bool OnFriendListWaitTimeOut()
		{
			Debug.LogError("wait friend list timeout");
			wait_friend_list = false;
			return true;
		}

		private void OnOrderTypeClicked(GameObject btn)
		{
			friendListOrderType otype = btn.GetComponent<friendListOrderType>();

			btnOrderByGs.selected = otype.type == btnOrderByGs.type;
			btnOrderByMoney.selected = otype.type == btnOrderByMoney.type;

			listRoot.orderType = otype.type;
		}

		private void InitFriendList()
		{
			listRoot.orderType = friendListGrid.OrderType.ORDER_BY_GS;

			btnOrderByGs.selected = true;
			btnOrderByMoney.selected = false;

			if (Game.guide != null)
			{
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "friend_list");
			}
		}

		/// <summary>
		/// Delete, construct and update events all go through Refresh, which keeps the scroll
		/// position; every other state is ignored here.
		/// </summary>
		private void OnFriendUpdate(ulong guid, FriendState state, Friend data)
		{
			if (state == FriendState.FS_DELETE)
			{
				listRoot.Refresh();
			}
			else if (state == FriendState.FS_CONSTRUCT)
			{
				listRoot.Refresh();
			}
			else if (state == FriendState.FS_UPDATE)
			{
				listRoot.Refresh();
			}
		}
	}
}
