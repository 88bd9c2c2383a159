/*
 * One row of the recipe list. SetData shows the recipe name, the proficiency the recipe would
 * grant and the proficiency it requires, all coloured by the failure rate at the given
 * proficiency. A click passes this row to the blacksmithShopHandler through
 * OnCreativeItemSelected.
 */
using UnityEngine;

namespace Game
{
    public class creativeItemHandler : MonoBehaviour
    {
        public UILabel textName;
        public UILabel textProfAdd;
        public UILabel textProfNeed;
        public UITextureDynamic spriteBg;
        
        public CreativeItem item;
        public uint prof;
        private blacksmithShopHandler root;

        void Start()
        {
            UIEventListener.Get(gameObject).onClick = OnClicked;
        }

        void Update()
        {

        }

        public void SetData(CreativeItem _item, uint _prof, blacksmithShopHandler _root)
        {
            item = _item;
            prof = _prof;
            root = _root;
            EquipmentData ed = (Game.itemmgr.GetItemData(item.id) as EquipmentData);
            UnityEngine.Debug.Log("get equip data " + item.id + " of " + ed);
            textName.text = Game.creative.GetFailRateColor(item.fail_rate_at(prof)) + "图纸：" + ed.name + "[-]";
            // The gain text follows the failure rate: 10 or below shows +0, 100 or above shows
            // that proficiency is lacking, and anything in between shows +1. For example, 10 gives
            // +0 and 11 gives +1.
            uint fail_rate = item.fail_rate_at(prof);
            if (fail_rate <= 10)
            {
                textProfAdd.text = Game.creative.GetFailRateColor(item.fail_rate_at(prof)) + "熟练度 +0[-]";
            }
            else if (fail_rate >= 100)
            {
                textProfAdd.text = Game.creative.GetFailRateColor(item.fail_rate_at(prof)) + "熟练度不足[-]";
            }
            else
            {
                textProfAdd.text = Game.creative.GetFailRateColor(item.fail_rate_at(prof)) + "熟练度 +1[-]";
            }
            textProfNeed.text = Game.creative.GetFailRateColor(item.fail_rate_at(prof)) + "需要" + Game.creative.GetTypeName((int)_item.type) + "熟练度(" + item.start_prof + ")[-]";
        }

        /// <summary>
        /// Write-only; switches the background texture between the selected and the normal button
        /// art.
        /// </summary>
        public bool selected
        {
            set
            {
                if (value)
                {
                    spriteBg.texPath = "UI/ButtonCreativeItemSelected";
                }
                else
                {
                    spriteBg.texPath = "UI/ButtonCreativeItem";
                }
            }
        }

        #region 事件处理
        void OnClicked(GameObject btn)
        {
            root.OnCreativeItemSelected(this);
        }
        #endregion

    }
}
