/*
 * Shows one bag slot: SetData fills or clears the quality frame, icon, selection highlight, new
 * flag and count. Clicks, drags, drops and presses go to the enclosing bagSlotsHandler, and a
 * click also clears the item's new flag.
 */
using UnityEngine;
namespace Game
{
    public class itemSlotHandler : MonoBehaviour
    {
	    public UITextureDynamic spriteQuality;
	    public UITextureDynamic spriteIcon;
	    public GameObject spriteSelected;
	    public GameObject spriteNewFlag;
	    public UILabel textCount;
        private bagSlotsHandler _bagSlots;

		public ItemBase data;

	    // Use this for initialization
	    void Start ()
	    {
            // The parent is looked up in Start, so any event that arrives before Start is not
            // forwarded.
            _bagSlots = GetComponentInParent<bagSlotsHandler>();
		    UIEventListener.Get(gameObject).onClick = OnClicked;
	    }

	    // Update is called once per frame
	    void Update ()
	    {
	    
	    }
	    void OnClicked(GameObject btn)
	    {
            // The bag hears about the click even for an empty slot; only the new-flag handling
            // needs data.
            if (_bagSlots != null) _bagSlots.OnItemSlotClicked(this);
			if(data == null)
			{
				return;
			}
			if (data.newGain) {
				data.newGain = false;
				spriteNewFlag.SetActive(false); 
			}
	    }
		/// <summary>
		/// OnDrag, OnDrop and OnPress are NGUI messages sent to this object, passed on together
		/// with the slot's GameObject.
		/// </summary>
		void OnDrag(Vector2 delta)
		{
             if (_bagSlots != null) _bagSlots.OnDraged(this.gameObject, delta);
		}
		void OnDrop(GameObject go)
		{
             if (_bagSlots != null) _bagSlots.OnDroped(this.gameObject, go);
		}

		void OnPress(bool pressed)
		{
            if (_bagSlots != null) _bagSlots.OnPressed(this.gameObject, pressed);
		}

		public void SetData(ItemBase ib, bool selected)
	    {
			data = ib;
		    if (ib == null) {
				spriteQuality.texPath = null;
				spriteIcon.texPath = null;
				spriteSelected.SetActive (false);
				spriteNewFlag.SetActive (false);
				textCount.text = null;
		    
		    } else {
				spriteSelected.SetActive (selected);
				spriteNewFlag.SetActive (ib.newGain);
				spriteQuality.texPath = "Quality/" + Game.creative.GetQualitySprite(ib.data.quality);
				spriteIcon.texPath = "Item/" + ib.data.icon;
				var item = ib as Item;
				// Only Item instances carry a count; other ItemBase types leave the label empty.
				textCount.text = item != null ? item.count.ToString() : null;
			}
		}

	    public bool selected
	    {
		    get{return spriteSelected.activeSelf;}
		    set{spriteSelected.SetActive(value);}
	    }
    }
}
