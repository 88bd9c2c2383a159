/*
 * One reward icon on the arena screen, showing either a fixed diamond texture or a configured item
 * with its count. A count is written only when it is above 1; otherwise the label is cleared.
 */
using UnityEngine;

namespace Game {
public class arenaRewardItem : MonoBehaviour
{
    public UITexture spriteIcon;

    public UILabel textCount;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetDiamonds(int count)
    {
        Game.resource.AssignTexture("Item/888", this.spriteIcon);

        if (count > 1)
        {
            this.textCount.text = count.ToString();
        }
        else
        {
            this.textCount.text = null;
        }
    }

    public void SetData(Beltefen.Item ib)
    {
        if (ib != null)
        {
            // The config index is looked up in the item manager to get the icon name.
            ItemData itemData = Game.itemmgr.GetItemData(ib.cfgindex);
            Game.resource.AssignTexture("Item/" + itemData.icon, spriteIcon);
            if (ib.count > 1)
            {
                textCount.text = ib.count.ToString();
            }
            else
            {
                textCount.text = null;
            }
        }
        else
        {
            this.spriteIcon.mainTexture = null;
            this.textCount.text = null;
        }
    }
}
}
