/*
 * One reward slot: SetData maps an item id and count to an icon path, a count label and the tip
 * text that the rank list shows on tap. Id 0 clears the slot, ids 666 and 888 use fixed icon paths
 * and tips, and any other id is looked up through Game.itemmgr.
 */
using UnityEngine;

namespace Game {
	public class ArenaRankRewardItemHandler : MonoBehaviour {
		public string tips;
		public UITextureDynamic spriteIcon;
		public UILabel textCount;

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		public void SetData(uint id, uint count) {
			if (id == 0) {
				// A null tip makes OnRewardItemClicked ignore taps on an empty slot.
				tips = null;
				spriteIcon.texPath = null;
				textCount.text = null;
				return;
			} else if (id == 666) {
				tips = count + "枚金币";
				spriteIcon.texPath = "Item/666";
				textCount.text = count.ToString ();
			} else if (id == 888) {
				tips = count + "个蓝钻";
				spriteIcon.texPath = "Item/888";
				textCount.text = count.ToString ();
			} else {
				ItemData i = Game.itemmgr.GetItemData(id);
				spriteIcon.texPath = "Item/" + i.icon;
				textCount.text = count.ToString();
				// Falls back to the item description when the item has no tips.
				tips = i.tips != null ? i.tips : i.desc;
			}
		}
	}
}
