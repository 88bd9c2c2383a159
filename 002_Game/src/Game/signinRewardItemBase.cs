/*
 * Fills a sign-in reward slot with icon, name and count from the reward data looked up by index.
 * All names and counts use the artifact quality color.
 */
using UnityEngine;

namespace Game {
public class signinRewardItemBase : MonoBehaviour {
	public UITextureDynamic icon;
	public UILabel itemname;
	public UILabel count;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetData( uint idx ) {
		SigninReward reward = Game.signinmgr.GetRewardData( idx );
		// Ids below 1000 are special rewards. 666 picks a coin icon sized by the amount, 777 and
		// 888 have fixed names, and other ids use a generic name; except for coin, the icon path
		// is the id itself.
		if(reward._item < 1000) {
			if(reward._item == 666) { // coin
				icon.texPath = "Item/" + Game.itemmgr.GetCoinItemIcon(reward._count);
				itemname.text = Game.creative.GetQualityColor(Beltefen.Quality.QUALITY_ARTIFACT) + "金币[-]";
			}
			else {
				if(reward._item == 777) { // miner
					itemname.text = Game.creative.GetQualityColor(Beltefen.Quality.QUALITY_ARTIFACT) + "矿工[-]";
				}
				else if(reward._item == 888) { // blue
					itemname.text = Game.creative.GetQualityColor(Beltefen.Quality.QUALITY_ARTIFACT) + "蓝钻[-]";
				}
				else {
					itemname.text = Game.creative.GetQualityColor(Beltefen.Quality.QUALITY_ARTIFACT) + "特殊[-]";
				}
				icon.texPath = "Item/" + reward._item;
			}
			count.text = Game.creative.GetQualityColor(Beltefen.Quality.QUALITY_ARTIFACT) + "x " + reward._count.ToString() + "[-]";
		}
		else {
			// Ids of 1000 and above take their icon and name from the item manager.
			ItemData idata = Game.itemmgr.GetItemData( reward._item );
			icon.texPath = "Item/" + idata.icon;
			itemname.text = Game.creative.GetQualityColor(Beltefen.Quality.QUALITY_ARTIFACT) + idata.name + "[-]";
			count.text = Game.creative.GetQualityColor(Beltefen.Quality.QUALITY_ARTIFACT) + "x " + reward._count.ToString() + "[-]";
		}
	}
}
}
