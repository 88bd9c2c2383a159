/*
 * Shows one result in the friend search list. The shared base fills the common labels, and this
 * item then shows either an add button or a status label, judged against the player's own friend
 * map. Clicking the add button passes the stored friend to friendHander.AddFriend. Clicking the
 * row asks friendHander for that friend's details.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
	public class friendFindItem : friendItemBaseHandler
	{
		public GameObject btnAdd;
		public GameObject textAdd;

		public UILabel	textDist;

		// Use this for initialization
		void Start ()
		{
			UIEventListener.Get(btnAdd).onClick  = OnAddClicked;
			UIEventListener.Get(gameObject).onClick = OnSelfClicked;
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		public override void SetData (Friend f)
		{
			base.SetData (f);

			textDist.text = to_dist_string(f.dist);

			var py = Game.player;
			// A result that is already in the player's map is judged by the player's own copy of
			// the entry, not by the state carried in the search result.
			if (py.friends != null && py.friends.ContainsKey(f.guid))
			{
				Friend pf = py.friends[f.guid];
				if (pf.state == FriendState.FS_INFO || pf.state == FriendState.FS_REQUEST || pf.state == FriendState.FS_REQUESTED)
				{
					btnAdd.SetActive(false);
					textAdd.SetActive(true);
					textAdd.GetComponent<UILabel>().text = pf.state == FriendState.FS_INFO ? "好友" : pf.state == FriendState.FS_REQUEST ? "已请求" : "待通过";
				}
				else
				{
					btnAdd.SetActive(true);
					textAdd.SetActive(false);
				}
			}
			else
			{
				// An entry that is not in the map is recognised as the player by comparing names,
				// and shows a fixed label instead of the add button.
				if (f.name == Game.player.name)
				{
					btnAdd.SetActive(false);
					textAdd.SetActive(true);
					textAdd.GetComponent<UILabel>().text = "自己";
				}
				else
				{
					btnAdd.SetActive(true);
					textAdd.SetActive(false);
				}
			}
		}

		public void UpdateState(FriendState state)
		{

		}

		private string to_dist_string(uint dist)
		{
			if (dist < 100)
			{
				return "距离" + 100 + "米以内";
			}
			else if (dist < 1000)
			{
				// Rounds up to the next hundred metres using integer division: dist 350 gives 350
				// / 100 = 3, plus 1, times 100 = 400.
				return "距离" + (Mathf.FloorToInt((float)(dist / 100)) + 1) * 100 + "米以内";
			}
			else if (dist < 10000)
			{
				return "距离" + (Mathf.FloorToInt((float)(dist / 1000)) + 1) * 1000 + "米以内";
			}
			else if (dist < 200000)
			{
				// From 10000 on, the unit switches to kilometres, so dist 25000 gives 25 + 1 = 26.
				// From 200000 on, no number is shown at all.
				return "距离" + (Mathf.FloorToInt((float)(dist / 1000)) + 1) + "千米以内";
			}
			else
			{
				return "距离无法获得";
			}
		}

		private void OnAddClicked(GameObject btn)
		{
			friendHander.instance.AddFriend(_data);
		}

		private void OnSelfClicked(GameObject btn)
		{
			friendFindItem sitem = btn.GetComponent<friendFindItem>();
			friendHander.instance.QueryFriendDetail(sitem._data.guid);
		}
	}
}
