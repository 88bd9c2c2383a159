/*
 * Popup listing the reward tiers for the PVP level that the rank list passes in through
 * SetPvpLevel. Each enable destroys the old rows, rebuilds them from Game.arena's reward data for
 * that level and scrolls to the top. It also pushes an escape handler that is popped on disable,
 * so both escape and the close button deactivate the popup.
 */
using UnityEngine;

namespace Game {
	public class ArenaPvpRewardTips : MonoBehaviour {
		public UIScrollView list;
		
		public UIGrid listRoot;
		public UIScrollBar listBar;
		public GameObject listItem;

		public GameObject btnClose;
		/// <summary>
		/// OnEnable reads this, so SetPvpLevel must be called before the popup opens; until then it
		/// stays 0.
		/// </summary>
		uint pvp_level = 0;

		// Use this for initialization
		void Start () {
			UIEventListener.Get (btnClose).onClick = OnCloseClicked;
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		public void SetPvpLevel(uint l) {
            pvp_level = l;
        }

		void OnEnable() {
			// Old rows are destroyed at the end of the frame while the new ones are added now.
			for (int i = 0; i < listRoot.transform.childCount; i++) {
				Destroy(listRoot.transform.GetChild(i).gameObject);
			}

			// 刷出排行榜等级
			pvp_reward_level rl = Game.arena.GetPvpRewardLevel(pvp_level);
			for (int i = 0; i < rl.rewards.Count; i++) {
				ArenaPvpRewardItem item = NGUITools.AddChild(listRoot.gameObject, listItem).GetComponent<ArenaPvpRewardItem>();
				item.SetData(rl.rewards[i]);
			}
			
			listBar.value = 0;
			listRoot.onReposition = OnReposition;
			listRoot.repositionNow = true;

			// Registered on every enable and removed in OnDisable, so the escape hook is active
			// only while the popup is open.
			Game.PushEscapeClicked(OnClose);
		}

		void OnDisable() {
			Game.PopEscapeClicked(OnClose);
		}
		
		void OnReposition() {
			list.UpdatePosition ();
		}

		void OnClose() {
			OnCloseClicked (btnClose);
		}

		void OnCloseClicked (GameObject btn) {
			gameObject.SetActive (false);
		}
	}
}
