/*
 * Displays one shop goods entry and passes its purchase on. SetData fills the name, icon, owned
 * count, price and info from a ShopReply.Goods, reading the coin, SLAVE and diamond types below
 * MIN_MALL_ITEM from player fields and other items from the item manager and bag. The buy button
 * invokes OnBuy with the stored goods, and the info button rotates the card.
 */
using System;
using UnityEngine;
using ProtoBuf;
using Beltefen;

namespace Game
{
    public class goodsItem : MonoBehaviour
    {
        public UILabel textName;
        public UITextureDynamic spriteIcon;
        public UILabel textHave;
        public UIButton btnBuy;
        public UITextureDynamic spriteMoneyType;
        public UILabel textCoin;
        public UILabel textInfo;
        public GameObject btnInfo;

        public cardHandler card;

        /// <summary>
        /// The listener receives the goods last passed to SetData; if OnBuy is unset, the buy
        /// button does nothing.
        /// </summary>
        public delegate void BuyHandler(ShopReply.Goods goods);
        public BuyHandler OnBuy;
        public ShopReply.Goods _goods;

		void Start ()
        {
            UIEventListener.Get(btnBuy.gameObject).onClick = OnBuyGoodsClicked;
            UIEventListener.Get(btnInfo).onClick = OnInfoClicked;
		}
		
		void Update ()
        {
		
		}

        public void SetData(ShopReply.Goods goods)
        {
            _goods = goods;

            // Resets the card before refilling it.
            card.reset();

            // Ids below MIN_MALL_ITEM are matched against three special types; a low id matching
            // none of them leaves the name, icon and owned text as they were.
            if (goods.item < (int)Beltefen.Item.ITEM_TYPE.MIN_MALL_ITEM)
            {
                if (goods.item == (int)Beltefen.Item.ITEM_TYPE.ITEM_TYPE_COIN)
                {
                    // A count above 1 appends x and the count, for example x10; a count of 1 shows
                    // the bare name.
                    textName.text = "金币" + (_goods.item_count > 1 ? " x" + _goods.item_count : string.Empty);
                    // The coin icon is chosen by the item manager from the amount.
                    spriteIcon.texPath = "Item/" + Game.itemmgr.GetCoinItemIcon((uint)_goods.item_count);
                    textHave.text = "已拥有" + Game.player.coin;
                }
                else if (goods.item == (int)Beltefen.Item.ITEM_TYPE.ITEM_TYPE_SLAVE)
                {
                    textName.text = "矿工" + (_goods.item_count > 1 ? " x" + _goods.item_count : string.Empty);
                    spriteIcon.texPath = "Item/" + 777;
                    textHave.text = "已拥有" + Game.player.slave_count;
                }
                else if (goods.item == (int)Beltefen.Item.ITEM_TYPE.ITEM_TYPE_DIAMOND)
                {
                    textName.text = "蓝钻" + (_goods.item_count > 1 ? " x" + _goods.item_count : string.Empty);
                    spriteIcon.texPath = "Item/" + 888;
                    textHave.text = "已拥有" + Game.player.diamonds;
                }
            }
            else
            {
                // Ids at or above MIN_MALL_ITEM are looked up as items, and the owned count comes
                // from the bag.
                ItemData item = Game.itemmgr.GetItemData((uint)goods.item);
                textName.text = item.name + (_goods.item_count > 1 ? " x" + _goods.item_count : string.Empty);
                spriteIcon.texPath = "Item/" + item.icon;
                textHave.text = "已拥有" + Game.bag.GetItemCount(item.id).ToString();
            }

            // Any money type other than RMB shows an icon and a bare number, with COIN getting the
            // coin icon and every other type the diamond icon. RMB clears the icon and shows the
            // amount after a yuan sign.
            if (goods.money_type != (int)Game.MoneyType.RMB)
            {
                spriteMoneyType.texPath = goods.money_type == (int)Game.MoneyType.COIN ? "Icon/IconCoin" : "Icon/IconDiamonds";
                textCoin.text = goods.money.ToString();
            }
            else
            {
                spriteMoneyType.texPath = null;
                textCoin.text = "￥ " + goods.money.ToString() + "   ";
            }

            textInfo.text = goods.info;
        }

        void OnBuyGoodsClicked(GameObject btn)
        {
            if (OnBuy != null)
            {
                OnBuy(_goods);
            }
        }

        void OnInfoClicked(GameObject btn)
        {
            card.rotate();
        }
    }
}
