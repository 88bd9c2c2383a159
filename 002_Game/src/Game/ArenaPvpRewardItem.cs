/*
 * Fills one row of the PVP reward table with a rank-range label built from the reward's start and
 * end, plus up to three item icons with counts, hiding unused icon slots.
 */
using UnityEngine;

namespace Game {
	public class ArenaPvpRewardItem : MonoBehaviour {
		public UILabel number;
		public UITextureDynamic[] tex = new UITextureDynamic[3];
		public UILabel[] count = new UILabel[3];

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		public void SetData(pvp_reward r) {
			// An end of uint.MaxValue marks an open-ended range starting at start; equal start and
			// end show a single rank.
			if (r.end == uint.MaxValue) {
				number.text = string.Format ("第{0}名及之后", r.start);
			} else if(r.start == r.end) {
				number.text = string.Format ("第{0}名", r.start);
			} else {
				number.text = string.Format ("第{0}-{1}名", r.start, r.end);
			}

			// Items past tex.Length are ignored, and count needs at least as many labels as tex.
			for (int i = 0; i < r.items.Count && i < tex.Length; i++) {
				pvp_reward_item it = r.items[i];
				
				tex [i].gameObject.SetActive (true);
				tex [i].texPath = "Item/" + it.id;
				count [i].text = "x" + it.count;
			}
			// Starts at the item count, so no slot is hidden when there are three or more items.
			for (int i = r.items.Count; i < tex.Length; i++) {
					tex [i].gameObject.SetActive (false);
			}
		}
	}
}
