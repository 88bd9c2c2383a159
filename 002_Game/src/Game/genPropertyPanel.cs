/*
 * Fills a scrolling list with one row per generated property of an equipment item, showing each
 * property's name and maximum value, and shows the item's wear.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
	public class genPropertyPanel : MonoBehaviour {
		public UIScrollBar scrollProperty;
		public UIGrid listRoot;
		public UILabel textWear;
		public GameObject itemPrefab;

		// Use this for initialization
		void Start () {

		}

		// Update is called once per frame
		void Update () {

		}

		public void SetData(CreativeItem item) {
			for (int i = 0; i < listRoot.transform.childCount; ++i) {
				GameObject.Destroy (listRoot.transform.GetChild (i).gameObject);
			}

			var d = Game.itemmgr.GetItemData (item.id) as EquipmentData;
			// Without generated properties the old rows are still cleared, but the wear label and
			// scrollbar keep their previous values.
			if (d.genProperties == null) {
				return;
			}

			for (int i = 0; i < d.genProperties.Length; i++) {
				var label = NGUITools.AddChild(listRoot.gameObject, itemPrefab).GetComponent<UILabel>();
				label.text = "+ " + Game.creative.GetPropertyName(d.genProperties[i].type) + " " + d.genProperties[i].maxValue;
			}
			listRoot.repositionNow = true;
			listRoot.onReposition = OnReposition;

			textWear.text = "耐久度 " + d.wear + "/" + d.wear;
		}

		void OnReposition() 
		{
			// Scrolls back to the top once the grid has placed the new rows.
			scrollProperty.value = 0;
		}
	}
}
