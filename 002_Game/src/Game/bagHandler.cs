/*
 * Runs the inventory panel as a lazily created singleton that is destroyed again when it is
 * disabled. A slot grid reports clicks, and the clicked item fills the name, sell price and either
 * the equipment detail view or the text description. The sell and use buttons work on that
 * selected item, and the type tabs filter the grid. Selling goes through a confirmation box, and
 * the sale itself is done by the bag manager through the item's bag position.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
    public class bagHandler : MonoBehaviour
    {
        private static bagHandler _instance;

        static string uiName = "Bag";
        static bool destroyOnDisable = true;

        public static bagHandler instance
        {
            get
            {
                if (_instance == null)
                    _instance = Game.resource.AddPanel<bagHandler>(uiName);
                return _instance;
            }
        }

        public bagSlotsHandler bagSlots;
        public UILabel textName;
        public UILabel textSellGold;
        public UILabel panelItemDesc;
        public bagEquipDetailHandler panelEquipInfo;
        public UIButtonTex btnSell;
        public UIButtonTex btnUse;

        /// <summary>
        /// Tab buttons are indexed by the bag type enum value plus one, as used in SetType.
        /// </summary>
        public UIButtonTex[] btnTypes = new UIButtonTex[5];

        /// <summary>
        /// Starts as ALL, so the first SetType(ALL) in OnEnable leaves the tab sprites unchanged.
        /// </summary>
        BagManager.Type _last_type = BagManager.Type.ALL;

        /// <summary>
        /// Set by each slot click, including to null; the sell and use handlers depend on the
        /// buttons being enabled only while an item is selected.
        /// </summary>
        ItemBase currentSelectItem;

        // Use this for initialization
        void Start()
        {
            // Every tab button shares one handler, which reads the bag type from that button's
            // bagGroupButton component.
            bagSlots.onItemSlotClicked = OnItemSlotClicked;
            for (int i = 0; i < btnTypes.Length; ++i )
                UIEventListener.Get(btnTypes[i].gameObject).onClick = OnTypeButtonClicked;
            UIEventListener.Get(btnSell.gameObject).onClick = OnSellClicked;
            UIEventListener.Get(btnUse.gameObject).onClick = OnUseClicked;
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Each opening starts with no selection: the detail fields are empty and both buttons are
        /// disabled until a slot is clicked.
        /// </summary>
        void OnEnable()
        {
            Game.DoUiHelper(true, gameObject);

            btnSell.isEnabled = false;
            btnUse.isEnabled = false;
            textName.text = null;
            textSellGold.text = null;
            panelItemDesc.text = null;
            panelEquipInfo.gameObject.SetActive(false);
            bagSlots.LoadDefault();
            SetType(BagManager.Type.ALL);
            Umeng.Analytics.PageBegin(uiName);
        }

        void OnDisable()
        {
            Game.DoUiHelper(false, gameObject);
            // Puts the buttons back in their enabled state when the panel closes.
            btnSell.isEnabled = true;
            btnUse.isEnabled = true;

            if (destroyOnDisable)
            {
                _instance = null;
                DestroyObject(gameObject);

                Resources.UnloadUnusedAssets();
            }
            Umeng.Analytics.PageEnd(uiName);
        }

        /// <summary>
        /// A null item, an empty slot, clears the details and disables both buttons.
        /// </summary>
        void OnItemSlotClicked(ItemBase item)
        {
            currentSelectItem = item;
            if (item == null)
            {
                textName.text = null;
                textSellGold.text = null;
                panelItemDesc.text = null;
                panelEquipInfo.gameObject.SetActive(false);
                btnSell.isEnabled = false;
                btnUse.isEnabled = false;
            }
            else
            {
                // The quality colour tag is opened before the name and closed with "[-]", which is
                // NGUI label colour markup.
                textName.text = Game.creative.GetQualityColor(item.data.quality) + item.data.name + "[-]";
                textSellGold.text = item.sellcoin.ToString();
                Equipment equip = item as Equipment;
                if (equip != null)
                {
                    panelItemDesc.text = null;
                    panelEquipInfo.gameObject.SetActive(true);
                    panelEquipInfo.SetData(equip);
                }
                else
                {
                    panelItemDesc.text = item.data.desc;
                    panelEquipInfo.gameObject.SetActive(false);
                }

                // Any item can be sold, except that while the guide's treat step is pending an
                // item whose id divided by 1,000,000 is 2 cannot be sold.
                btnSell.isEnabled = true;

                // 新手引导：未收治结果
                if (Game.guide != null && Game.guide.IsNeedTreat && item.data.id / 1000000 == 2) btnSell.isEnabled = false;

                // Integer division takes the millions digit of the id: 3000105 / 1000000 = 3, so
                // only ids from 3,000,000 to 3,999,999 enable the use button.
                btnUse.isEnabled = item.data.id / 1000000 == 3;
            }
        }

        void OnTypeButtonClicked(GameObject btn)
        {
            bagGroupButton button = btn.GetComponent<bagGroupButton>();
            SetType(button.type);
        }

        void SetType(BagManager.Type type)
        {
            // Only a change of tab swaps the selected and unselected sprites, but the slot grid is
            // filtered again on every call.
            if (type != _last_type)
            {
                btnTypes[(int)_last_type + 1].normalSprite = "UI/PageUnselect";
                btnTypes[(int)type + 1].normalSprite = "UI/PageSelect";
                btnTypes[(int)type + 1].tweenTarget.GetComponent<UITextureDynamic>().texPath = "UI/PageSelect";
            }
            bagSlots.SetType(type, true);
            _last_type = type;
        }

        /// <summary>
        /// Builds a confirmation message with the quantity and total price, then sells the selected
        /// item's bag position only on YES.
        /// </summary>
        void OnSellClicked(GameObject btn)
        {
            Item item = currentSelectItem as Item;
            Equipment equip = currentSelectItem as Equipment;
            uint value = currentSelectItem.data.coin;
            string name = "出售[-]" + Game.creative.GetQualityColor(currentSelectItem.data.quality) + currentSelectItem.data.name + "[-] [00ff00]";
            // A stackable Item is priced at unit coin times count, for example 5 coin and 12 items
            // give 60. Anything else is treated as Equipment, counted as 1 and priced at its own
            // sell value.
            if (item != null)
            {
                name += item.count;
                value *= item.count;
            }
            else
            {
                name += "1";
                value = equip.sellcoin;
            }
            name += "[-]" + MessageBox.DefaultColor + "个\n将获得";

            Game.MsgBoxWithMoney("贩卖物品", name, "是否出售？", Game.MessageType.ASK, Game.MoneyType.COIN, (uint)value,
                delegate(MessageBox.ButtonType type)
                {
                    // The callback reads currentSelectItem when the box is answered, not when it
                    // was opened.
                    if (type == MessageBox.ButtonType.YES)
                    {
                        Game.bag.Sell(currentSelectItem.bagpos);
                    }
                }, "确定");
        }

        /// <summary>
        /// Uses the selected item through its bag position; the button is enabled only for the item
        /// ids allowed in OnItemSlotClicked.
        /// </summary>
        void OnUseClicked(GameObject btn)
        {
            Game.bag.Use(currentSelectItem.bagpos);
        }
    }
}
