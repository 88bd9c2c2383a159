/*
 * Shows the detail panel for one crafting recipe and decides what the craft button does. SetData,
 * called with a blacksmithShopHandler as root, fills the title, icon, price and up to four
 * material slots. It also caches three blocking conditions: a failure rate of 100 or more at the
 * given proficiency, a price above the matching balance, and any material slot that reports
 * not_enough. OnMakingClicked tests those conditions in that order and shows the first one that
 * applies; otherwise it opens a confirmation box whose YES answer sends the stored recipe id to
 * root.OnMakingRequest. Clicking a material slot toggles a tooltip, and Update hides the tooltip
 * once the last UI hit is a different collider.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public class creativeItemDeatil : MonoBehaviour
    {
        public UILabel textTitle;
        public UILabel textTitle2;
        public UILabel textName;
        public UITextureDynamic spriteQuality;
        public UITextureDynamic spriteIcon;
        public UILabel textNeedProf;
        public UITextureDynamic spriteMoney;
        public UILabel textMoney;
        public UIButton btnMaking;
        /// <summary>
        /// SetData fills one slot per depletion entry by index and hides the slots from
        /// depletion.Length up to 4, so a recipe is limited to four materials.
        /// </summary>
        public creativeDepletionItem[] dep_items = new creativeDepletionItem[4];
        public UILabel depTips;
        public genPropertyPanel panelGenProperty;
        /// <summary>
        /// Set back to true on each SetData and cleared if any material slot reports not_enough;
        /// OnMakingClicked reads it only after the proficiency and money checks pass.
        /// </summary>
        bool can_make = true;
        #region 事件处理
        blacksmithShopHandler root;
        /// <summary>
        /// Recipe id saved by SetData; the click handler looks the recipe up again by this id
        /// instead of holding the CreativeItem.
        /// </summary>
        uint makingItem;

        /// <summary>
        /// Registers the craft button with the guide and reports this panel as opened; OnDisable
        /// unregisters it and reports the close under the same panel name.
        /// </summary>
        void OnEnable()
        {
            if (Game.guide != null)
            {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_MAKEING, btnMaking.transform);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "making_item_detail");
            }
        }
        void OnDisable()
        {
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_MAKEING);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "making_item_detail");
            }
        }
        /// <summary>
        /// The click handler reads only the flags computed here, so they reflect proficiency, money
        /// and materials as they were at the last SetData call.
        /// </summary>
        public void SetData(CreativeItem item, uint prof, blacksmithShopHandler _root)
        {
            root = _root;
            makingItem = item.id;
            EquipmentData ed = Game.itemmgr.GetItemData(item.id) as EquipmentData;
            // The title colour comes from the failure rate at the given proficiency, the same rate
            // that sets prof_not_enough below.
            textTitle.text = Game.creative.GetFailRateColor(item.fail_rate_at(prof)) + "图纸：" + ed.name + "[-]";
            textTitle2.text = Game.creative.GetTypeName((int)item.type) + "图纸";
            textName.text = Game.creative.GetQualityColor(ed.quality) + ed.name + "[-]";
            textNeedProf.text = Game.creative.GetFailRateColor(item.fail_rate_at(prof)) + "需要" + Game.creative.GetTypeName((int)item.type) + "熟练度(" + item.start_prof + ")[-]";
            // A rate of 100 or above blocks crafting; for example, 100 sets the flag, while 99
            // only affects the colour.
            prof_not_enough = (item.fail_rate_at(prof) >= 100);
            spriteIcon.texPath = "Item/" + ed.icon;
            spriteQuality.texPath = "Quality/" + Game.creative.GetQualitySprite(ed.quality);

            can_make = true;
            // Each visible slot computes its own not_enough from the material and count, and a
            // single short material blocks the whole craft.
            for (int i = 0; i < item.depletion.Length; i++)
            {
                dep_items[i].gameObject.SetActive(true);
                dep_items[i].SetData(item.depletion[i].item, item.depletion[i].count);
                if (dep_items[i].not_enough)
                {
                    can_make = false;
                }
            }

            // Hides the unused slots; with two materials, slots 2 and 3 are deactivated.
            for (int i = item.depletion.Length; i < 4; i++)
            {
                dep_items[i].gameObject.SetActive(false);
            }
            
            panelGenProperty.SetData(item);
            
            // Any money type other than COIN is shown and checked as diamonds.
            spriteMoney.texPath = "Icon/" + (item.money_type != Game.MoneyType.COIN ? "IconDiamonds" : "IconCoin");
            ulong mo = item.money_type != Game.MoneyType.COIN ? Game.player.diamonds : Game.player.coin;
            // The price turns red only when it exceeds the balance; a balance equal to the price,
            // such as 500 held for 500 needed, stays white.
            textMoney.text = (item.money > mo ? "[e03636]" : "[ffffff]") + item.money.ToString() + "[-]";

            // Stores the full price only when it can't be paid, so 0 means affordable; the
            // shortfall box later shows the whole price, not the difference.
            money_need = item.money > mo ? item.money : 0;
        }

        /// <summary>
        /// Set by SetData from the failure rate and checked first in OnMakingClicked.
        /// </summary>
        bool prof_not_enough;
        uint money_need;
        /// <summary>
        /// Runs the checks in a fixed priority (proficiency, then money, then materials) and
        /// reports only the first that fails.
        /// </summary>
        void OnMakingClicked(GameObject btn)
        {
            if (prof_not_enough)
            {
                Game.ShowNotice("熟练度不够", Color.yellow);
                Game.MsgBox("打造失败", "熟练度不够，请打造其他装备以提升熟练度", Game.MessageType.INFO, null, "确定");
            }
            else if (money_need > 0)
            {
                // The currency is read again from the recipe table by id, using the same COIN test
                // that SetData used.
                bool coin = Game.creative.GetCreativeItem(makingItem).money_type == Game.MoneyType.COIN;
                Game.ShowNotice(coin ? "金币不足" : "钻石不足", Color.yellow);
                Game.MsgBoxWithMoney("打造失败", "本次打造需要", coin ? "当前金币不足，无法开始打造" : "当前钻石不足，无法开始打造", Game.MessageType.INFO, coin ? Game.MoneyType.COIN : Game.MoneyType.DIAMONDS, money_need, null, "确定");
                if (Game.guide != null)
                {
                    Game.guide.OnGuideEvent(GuideEvent.GE_NOT_ENOUGH_MONEY, null);
                }
            }
            else if (!can_make)
            {
                Game.ShowNotice("打造所需材料不足，请去矿洞采集", Color.yellow);
                Game.MsgBox("装备打造", "打造所需材料不足，请去矿洞采矿以获得足够的打造材料", Game.MessageType.INFO, OnNotify, "前往");
            }
            else
            {
                CreativeItem ci = Game.creative.GetCreativeItem(makingItem);
                if (Game.guide != null)
                {
                    // If the guide returns false for the cost event, the click ends here and no
                    // dialog opens.
                    if (!Game.guide.OnGuideEvent(ci.money_type == Game.MoneyType.DIAMONDS ? GuideEvent.GE_DIAMONDS_COST : GuideEvent.GE_COIN_COST, ci.money.ToString()))
                    {
                        return;
                    }
                }

                var data = Game.itemmgr.GetItemData(ci.id);

                // 需要
                string cost = "打造[-]" + Game.creative.GetQualityColor(data.quality) + data.name + "[-]" + MessageBox.DefaultColor + "需要";
                // Builds a flat list of alternating icon name and count for the item message box;
                // for example, two materials give four strings.
                List<string> items = new List<string>();
                for (int i = 0; i < ci.depletion.Length; i++)
                {
                    items.Add(ci.depletion[i].item.icon);
                    items.Add(ci.depletion[i].count.ToString());
                }

                // Crafting is requested only when the player answers YES; any other button does
                // nothing.
                Game.MsgBoxWithItem("装备打造", cost, "是否确认打造？             ", Game.MessageType.ASK, ci.money_type, ci.money, items, (MessageBox.ButtonType type) =>
                {
                    if (type == MessageBox.ButtonType.YES)
                    {
                        root.OnMakingRequest(makingItem);
                    }
                }, "确定");

                if (Game.guide != null)
                {
                    Game.guide.OnGuideEvent(GuideEvent.GE_BUTTON_CLICKED, "making");
                }
            }
        }
        /// <summary>
        /// Callback of the missing-materials box; it ignores the button type, hides the blacksmith
        /// shop and opens the mineral point panel.
        /// </summary>
        void OnNotify(MessageBox.ButtonType type)
        {
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_MAKING_RESOURCE_NOT_ENOUGH, null);
            }
            root.gameObject.SetActive(false);
            mineralPointHandler.instance.gameObject.SetActive(true);
        }

        /// <summary>
        /// Handlers are attached once, in Start, to every slot in dep_items, whether that slot is
        /// hidden or not.
        /// </summary>
        void Start()
        {
            UIEventListener.Get(btnMaking.gameObject).onClick = OnMakingClicked;

            foreach (var dep in dep_items)
            {
                UIEventListener.Get(dep.gameObject).onClick = OnDepItemClicked;
            }
        }

        /// <summary>
        /// Collider of the slot whose tooltip is showing, or null when no tooltip is open.
        /// </summary>
        Collider currentSelectDep;
        /// <summary>
        /// The first click on a slot shows its tips at the slot's local position; a second click on
        /// the same collider hides them.
        /// </summary>
        void OnDepItemClicked(GameObject btn)
        {
            if (currentSelectDep == null || currentSelectDep != UICamera.lastHit.collider)
            {
                var dep = btn.GetComponent<creativeDepletionItem>();
                if (dep == null && dep.item.tips != null)
                {
                    return;
                }

                currentSelectDep = UICamera.lastHit.collider;
                depTips.gameObject.SetActive(true);
                depTips.transform.localPosition = btn.transform.localPosition;
                depTips.text = dep.item.tips;
            }
            else
            {
                depTips.gameObject.SetActive(false);
                currentSelectDep = null;
            }
        }

        /// <summary>
        /// Closes the tooltip as soon as the last UI hit is a different collider, so clicking
        /// anywhere else dismisses it.
        /// </summary>
        void Update()
        {
            if (currentSelectDep != null && currentSelectDep != UICamera.lastHit.collider)
            {
                depTips.gameObject.SetActive(false);
                currentSelectDep = null;
            }
        }
        #endregion

    }
}
