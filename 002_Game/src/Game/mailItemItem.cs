/*
 * Shows one mail attachment's icon and count, and keeps a reference to the item in item.
 */
using UnityEngine;
using Beltefen;
namespace Game
{
    public class mailItemItem : MonoBehaviour
    {
	    public UITextureDynamic spriteIcon;
	    public UILabel textCount;

        public Beltefen.Item item;

	    // Use this for initialization
	    void Start ()
	    {
	    
	    }
    
	    // Update is called once per frame
	    void Update ()
	    {
	    
	    }

        public void SetData(Beltefen.Item i)
        {
            item = i;
            spriteIcon.texPath = "Item/" + i.cfgindex.ToString();
            // A count of 0 or less leaves the label empty.
            textCount.text = i.count > 0 ? i.count.ToString() : null;
            // For cfgindex 666, the icon path is replaced by one the item manager picks from the
            // count.
            if (i.cfgindex == 666){
				spriteIcon.texPath = "Item/" + Game.itemmgr.GetCoinItemIcon(i.count);
			}
        }
    }
}
