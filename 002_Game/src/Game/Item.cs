/*
 * Wraps an item received from the Beltefen layer, copying its bag slot, stack count and config
 * entry, and prices a sale as count times unit coin.
 */
using UnityEngine;
using Beltefen;

namespace Game {
public class Item : ItemBase {

	public uint count;

	public Item(Beltefen.Item i) {
		guid = i.guid;
		bagpos = i.bagpos;
		count = i.count;
		data = Game.itemmgr.GetItemData(i.cfgindex);
	}

	public ItemData itemData {
		get {
			return data;
		}
	}

	public override uint sellcoin 
	{ 
		get {
			return count * data.coin;
		}
	}
}
}
