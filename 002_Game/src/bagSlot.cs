/*
 * One cell of an item list, showing the quality frame, icon, equipped mark, new mark and stack
 * count. Setting selected shows the highlight and clears the item's new flag.
 */
using UnityEngine;


namespace Game {
public class bagSlot : MonoBehaviour 
{
    public UITextureDynamic spriteQuality;
    public UITextureDynamic spriteIcon;
    public GameObject spriteSelection;
    public GameObject spriteEquiped;
    public GameObject spriteNew;
    public UILabel textCount;

    public ItemBase item;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetData(ItemBase i)
    {
        this.item = i;

        // A null item clears the textures and count but leaves the equipped and new marks as they
        // were.
        if (this.item == null)
        {
            this.spriteQuality.texPath = null;
            this.spriteIcon.texPath = null;
            this.textCount.text = string.Empty;
        }
        else
        {
            this.spriteQuality.texPath = "Quality/" + Game.creative.GetQualitySprite(this.item.data.quality);
            this.spriteIcon.texPath = "Item/" + item.data.icon;
            // A negative bagpos means the item is worn.
            this.spriteEquiped.SetActive(this.item.bagpos < 0);
            this.spriteNew.SetActive(this.item.newGain);
            Item it = this.item as Item;
            // Only Item stacks above 1 show a number; other item kinds show nothing.
            this.textCount.text = (it != null) ? ((it.count > 1)?it.count.ToString():string.Empty) : string.Empty;
        }
    }

    public bool selected
    {
        get
        {
            return spriteSelection.gameObject.activeSelf;
        }

        // Needs a non-null item, since it reads item.newGain.
        set
        {
            spriteSelection.gameObject.SetActive(value);
            if (item.newGain)
            {
                item.newGain = false;
                this.spriteNew.SetActive(false);
            }
        }
    }

}
}
