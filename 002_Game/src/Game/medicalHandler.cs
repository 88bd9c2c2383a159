/*
 * Lets the player choose a healing item and a quantity to raise a survival rate. Init sets the
 * base rate and clears the choice. Choosing an item, through the group bag's OK callback or
 * through SelectItem, sets the bonus per item and a starting count; the plus and minus buttons
 * then change the count. UpdateShow caps the total at 100 percent, and when it does, Update fades
 * the bonus text from white to green over one second.
 */
using UnityEngine;

namespace Game
{
    public class medicalHandler : MonoBehaviour
    {
        public delegate void OnMedicalSelected();
		public static Color32 sgAdditionColor = new Color32(0x00, 0xff, 0x00, 0xff);
        public static Color32 sgNotifyColor = new Color32(0xff, 0xff, 0xff, 0xff);
        public GameObject medicalSlot;
        public UITextureDynamic spriteIcon;
		public UILabel textName;
		public UILabel textNumber;
		
		public UIButton btnMinus;
		public UIButton btnPlus;

		public UILabel textLiveablity;
		public UILabel textRate;

        public GroupBag panelGroupBag;

        public uint item;

        public uint count;

        uint ratePreItem;

        uint itemMaxCount;

        int liveablity;

        public OnMedicalSelected onMedicalSelected;

        public int addition;

        public Color32 additionColor = sgAdditionColor;

        public float finishTime = 0;
        // Use this for initialization
        void Start()
        {

			UIEventListener.Get(btnMinus.gameObject).onClick = OnMinusClicked;
			UIEventListener.Get(btnPlus.gameObject).onClick = OnPlusClicked;
        }

        void Update()
        {
            if (finishTime != 0)
            {
				float timeLeft = finishTime - Time.realtimeSinceStartup;
				if(timeLeft <= 0)
				{
					finishTime = 0;
					additionColor = sgAdditionColor; 
				}
				else
				{
					// t runs from 0 to 1 as timeLeft falls from 1 second to 0, moving the colour
					// from white to green.
					additionColor = Color32.Lerp(sgNotifyColor, sgAdditionColor, 1 - timeLeft); 
				}
                // The colour is written as an NGUI hex tag such as [00ff00] in front of the bonus.
                textRate.text = "[ff0000]" + liveablity + "%[-][" + string.Format("{0:x2}{1:x2}{2:x2}", additionColor.r, additionColor.g, additionColor.b) + "]+" + addition + "%[-]";
            }
        }
        public void Init(int lb)
        {
            liveablity = lb;
            spriteIcon.texPath = null;
            textNumber.text = null;
            textName.text = null;
            textLiveablity.text = "提高存活率 0%";
            textRate.text = "[ff0000]" + liveablity + "%[-]";
            spriteIcon.texPath = "Icon/IconAddItem";
            item = 0;
            ratePreItem = 0;
            itemMaxCount = 0;
            count = 0;
        }
        void OnMedicalClicked(GameObject btn)
        {
            panelGroupBag.ShowGroup(35, BagManager.Group.COMMON_HEALTH,null, OnItemSelected, OnItemOk);
        }

        bool OnItemSelected(ItemBase i)
        {
            return true;
        }
        bool OnItemOk(ItemBase i)
        {
            SelectItem(i.data.id);
            return true;
        }

        public void SelectItem(uint i)
        {
            item = i;
            ItemData itemData = Game.itemmgr.GetItemData(i);
            spriteIcon.texPath = "Item/" + itemData.icon;
            textName.text = itemData.name;
            // Example: item id 2000002 gives (2000002 - 2000000 + 1) * 10 = 30 points per item.
            ratePreItem = (item - 2000000 + 1) * 10;
            itemMaxCount = Game.bag.GetItemCount(itemData.id);

            int remainLiveablity = 100 - liveablity;
            if (remainLiveablity < 0) remainLiveablity = 1;
            // Rounds up to the fewest items that reach 100. A base of 45 leaves 55, and with 30
            // per item (55 + 29) / 30 = 2; the result is then capped by how many the bag holds.
            count = (uint)(remainLiveablity + ratePreItem - 1) / ratePreItem;

            if (count > itemMaxCount) count = itemMaxCount;

            UpdateShow();

            if (onMedicalSelected != null)
                onMedicalSelected();
        }
        void UpdateShow()
        {
            textLiveablity.text = "提高存活率 " + (ratePreItem * count) + "%";
            textNumber.text = count.ToString();
            addition = (int)(ratePreItem * count);
            // Example: a base of 80 with 30 per item and a count of 1 goes past 100, so the bonus
            // shown is 20 and the white flash starts.
            if (addition + (uint)liveablity > 100)
            {
                addition = 100 - liveablity;
                additionColor = sgNotifyColor;
                finishTime = Time.realtimeSinceStartup + 1;
            }
            else
            {
                additionColor = sgAdditionColor;
            }
            textRate.text = "[ff0000]" + liveablity + "%[-][" + string.Format("{0:x2}{1:x2}{2:x2}", additionColor.r, additionColor.g, additionColor.b) + "]+" + addition + "%[-]";
        }
		void OnMinusClicked(GameObject btn)
		{
		    // Once an item is chosen, the count does not drop below 1 here.
		    if (item == 0 || count == 0)
		        return;
			count --;
			if(count < 1)
				count = 1;
			UpdateShow();
		}
		void OnPlusClicked(GameObject btn)
		{
		    if (item == 0)
		        return;
			count ++;
			// With none in the bag, itemMaxCount is 0, so plus leaves the count at 0.
			if(count > itemMaxCount)
				count = itemMaxCount;
			UpdateShow();
		}
    }
}
