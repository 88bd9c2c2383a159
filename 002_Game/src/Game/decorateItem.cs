/*
 * One decoration entry with two display modes. SetData(DecorateData) shows a catalog entry with
 * its price, or a purchased label if the bag already holds the item, and hides the sell button.
 * SetData(ItemBase) shows an owned item with the price icon hidden and the sell button visible.
 * Both overloads mark the entry selected when its id matches the panel's current decoration for
 * its type, and then pass it to decoratePanelHandler.SetSelectedItem.
 */
using UnityEngine;

namespace Game
{
    public class decorateItem : MonoBehaviour
    {
        public UITextureDynamic spriteIcon;
        public UILabel textName;
        public UITextureDynamic spriteMoneyType; //金币图片类型
        public UILabel textMoney;
        public UIButton btnSell;
        public GameObject spriteSelected;

        public DecorateData item;
        /// <summary>
        /// Set only by the ItemBase overload; the sell handler reads its data id, so selling
        /// depends on that overload having run.
        /// </summary>
        ItemBase ib;
        void Start()
        {
            UIEventListener.Get(btnSell.gameObject).onClick = OnSellClicked;
        }

        void Update()
        {

        }

        void OnSellClicked(GameObject btn)
        {
            Game.bag.Sell((int)ib.data.id);
        }

        public void SetData(DecorateData data)
        {
            item = data;
            spriteIcon.texPath = "Item/" + data.icon;
            textName.text = data.name;

            spriteMoneyType.gameObject.SetActive(true);

            if (Game.bag.GetDecorateItem(item.id) != null)
            {
                // No currency icon once the item is bought; the label takes the place of the
                // price.
                spriteMoneyType.texPath = null;
                textMoney.text = "已购买";
            }
            else
            {
                // money_type is compared with COIN as an int, and any other value shows the
                // diamond icon.
                spriteMoneyType.texPath = (data.money_type != (int)Game.MoneyType.COIN) ? "Icon/IconDiamonds" : "Icon/IconCoin";
                textMoney.text = data.money.ToString();
            }

            btnSell.gameObject.SetActive(false);
            selected = (item.id == decoratePanelHandler.instance.GetCurrentDecorateItem(item.type));
            if (selected)
            {
                decoratePanelHandler.instance.SetSelectedItem(this);
            }
        }

        public void SetData(ItemBase i)
        {
            ib = i;
            ItemData data = i.data;
            DecorateData di = data as DecorateData;
            item = di;
            spriteIcon.texPath = "Item/" + di.icon;
            textName.text = di.name;

            spriteMoneyType.gameObject.SetActive(false);

            btnSell.gameObject.SetActive(true);
            selected = (item.id == decoratePanelHandler.instance.GetCurrentDecorateItem(item.type));
            if (selected)
            {
                decoratePanelHandler.instance.SetSelectedItem(this);
            }
        }

        /// <summary>
        /// Backed by the active state of the selection marker rather than by a separate field.
        /// </summary>
        public bool selected
        {
            get { return spriteSelected.gameObject.activeSelf; }
            set { spriteSelected.gameObject.SetActive(value); }
        }
    }
}
