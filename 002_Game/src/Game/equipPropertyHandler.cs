/*
 * Fills the property list and GS score for an equipment item, either on its own or against another
 * item. ShowItem lists each property of one Equipment and moves the slot's featured property into
 * textSpecValue. It sums GS as value times the per-property weight, adding 5 for each skill that
 * resolves. ShowCompareItem maps both items' properties into a table indexed by property type, and
 * ShowComparePropData then writes one row per type present in either item. Each row shows the
 * replacement's value and its difference from the existing value, and both GS totals accumulate.
 * Both methods first clear the old rows and ask for a table reposition only while this object is
 * active; OnReposition scrolls back to the top.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
    public class equipPropertyHandler : MonoBehaviour
    {
        public UILabel textName;
        public UILabel textWear;

        public UILabel textGS;

        public UIScrollView listView;

        public UITable listRoot;
        public GameObject listItemPrefab;
        public UIScrollBar listScroll;

        public UIButton btnUnequip;

        public UIButton btnSwitch;
        public UILabel textSwitch;

        public UILabel textSpecValue;

        /// <summary>
        /// For each property type, holds the index of that property in each item's props list, or
        /// -1 when the item lacks it.
        /// </summary>
        private class ComparePropData
        {
            public int existIdx;
            public int replaceIdx;
            public ComparePropData()
            {
                existIdx = replaceIdx = -1;
            }
            public void Reset()
            {
                existIdx = replaceIdx = -1;
            }
        }

        /// <summary>
        /// Write-only hooks that let the owning panel attach click handlers to the unequip and
        /// switch buttons.
        /// </summary>
        public UIEventListener.VoidDelegate OnUnequipClicked
        {
            set { UIEventListener.Get(btnUnequip.gameObject).onClick = value; }
        }

        public UIEventListener.VoidDelegate OnSwitchClicked
        {
            set { UIEventListener.Get(btnSwitch.gameObject).onClick = value; }
        }

        void OnEnable()
        {
            if (Game.guide != null)
            {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_EQUIPEMENT_CHANGE, btnSwitch.transform);
            }
        }
        void OnDisable()
        {
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_EQUIPEMENT_CHANGE);
            }
        }

        void Start()
        {
            listRoot.onReposition = OnReposition;
        }

        public void ShowItem(ItemBase i, bool noOp = false)
        {
            Equipment e = i as Equipment;

            // A null item clears the name; a non-Equipment item still shows its name, but its
            // wear, GS and featured value are cleared and no rows are added.
            textName.text = i != null ? (Game.creative.GetQualityColor(i.data.quality) + i.data.name + "[-]") : string.Empty ;           
            textWear.text = e != null ? ("耐久度：" + e.wear + "/" + e.max_wear) : string.Empty;

            // noOp hides both action buttons for a read-only view.
            btnUnequip.gameObject.SetActive(!noOp);
            btnSwitch.gameObject.SetActive(!noOp);

            // 移除已有的
            for (int i1 = 0; i1 < listRoot.transform.childCount; i1++)
            {
                // Destroy takes effect at the end of the frame, so the loop by childCount still
                // reaches every old row.
                Destroy(listRoot.transform.GetChild(i1).gameObject);
            }

            // Weapons feature ATTACK. Other slots map to PART_ARMOR_HP_0 plus the slot's enum value,
            // which relies on both enums sharing the same order.
            if (e != null)
            {
                GladiatusPropertyType specProp = GladiatusPropertyType.INVALID;
                if (e.equipData.type == Beltefen.Gladiatus.EquipmentType.EQUIPMENT_WEAPON)
                {
                    specProp = GladiatusPropertyType.ATTACK;
                }
                else
                {
                    specProp = GladiatusPropertyType.PART_ARMOR_HP_0 + (int)e.equipData.type;
                }
                // gs数值
                float sum_value = 0.0f;
                for (int i1 = 0; i1 < e.props.Count; i1++)
                {
                    // The featured property counts toward GS like any other but appears only in
                    // textSpecValue, not as a list row.
                    if (specProp == e.props[i1].type)
                    {
                        textSpecValue.text = "[b]" + e.props[i1].value + "[/b][sub]" + Game.creative.GetPropertyName(specProp) + "[/sub]";
                        sum_value += e.props[i1].value * Game.creative.GetPropertyGsValue(e.props[i1].type);
                    }
                    else
                    {
                        UILabel item = NGUITools.AddChild(listRoot.gameObject, listItemPrefab).GetComponent<UILabel>();
                        // A regular property adds value times its weight; for example, 20 of a
                        // property weighted 1.5 adds 30.
                        if (e.props[i1].type != GladiatusPropertyType.SKILL)
                        {
                            sum_value += e.props[i1].value * Game.creative.GetPropertyGsValue(e.props[i1].type);
                            item.text = "[617fa9]+" + e.props[i1].value + " " + Game.creative.GetPropertyName(e.props[i1].type) + "[-]";
                        }
                        else
                        {
                            // For SKILL the value is a skill id; a skill that resolves adds a flat
                            // 5 to GS and a second row with its description.
                            var skill = Game.skillmgr.GetSkill(e.props[i1].value);
                            if (skill != null)
                            {
                                sum_value += 5.0f;
                                item.text = "[ff06b6]有几率习得技能 " + skill.name + "[-]";
                                item = NGUITools.AddChild(listRoot.gameObject, listItemPrefab).GetComponent<UILabel>();
                                item.text = "(" + skill.desc + ")";
                            }
                        }

                    }
                }
                // The float total is truncated for display; for example, 57.9 shows as 57.
                textGS.text = "GS评分：" + (uint)sum_value;
                if (gameObject.activeSelf)
                {
                    listRoot.repositionNow = true;
                }
            }
            else
            {
                textGS.text = string.Empty;
                textSpecValue.text = string.Empty;
            }
        }

        /// <summary>
        /// Reused across calls and indexed directly by property type, so every property type value
        /// must be below 32.
        /// </summary>
        ComparePropData[] _tmpComparePropData = new ComparePropData[32];
        public void ShowCompareItem(ItemBase exist, ItemBase replace)
        {
            // Entries are allocated on the first call and reset to -1 on later calls.
            if (_tmpComparePropData[0] == null)
            {
                for (int i = 0; i < _tmpComparePropData.Length; i++)
                {
                    _tmpComparePropData[i] = new ComparePropData();
                }
            }
            else
            {
                for (int i = 0; i < _tmpComparePropData.Length; i++)
                {
                    _tmpComparePropData[i].Reset();
                }
            }

            Equipment e = exist as Equipment;
            Equipment r = replace as Equipment;
            // The guard tests exist but reads e, so a non-null exist is expected to be an
            // Equipment.
            if (exist != null)
            {
                for (int i = 0; i < e.props.Count; i++)
                {
                    // If an item lists the same type twice, the later index is the one kept.
                    _tmpComparePropData[(int)e.props[i].type].existIdx = i;
                }
            }
            if (r != null)
            {
                for (int i = 0; i < r.props.Count; i++)
                {
                    _tmpComparePropData[(int)r.props[i].type].replaceIdx = i;
                }
            }

            // 移除已有的
            for (int i1 = 0; i1 < listRoot.transform.childCount; i1++)
            {
                Destroy(listRoot.transform.GetChild(i1).gameObject);
            }

            // 按照profo枚举的顺序进行比较
            GladiatusPropertyType specProp = GladiatusPropertyType.INVALID;
            // The featured property follows the replacement's slot; with no replacement, specProp
            // stays INVALID and the featured text is cleared.
            if (r != null)
            {
                if (r.equipData.type == Beltefen.Gladiatus.EquipmentType.EQUIPMENT_WEAPON)
                {
                    specProp = GladiatusPropertyType.ATTACK;
                }
                else
                {
                    specProp = GladiatusPropertyType.PART_ARMOR_HP_0 + (int)r.equipData.type;
                }
            }
            else
            {
                textSpecValue.text = string.Empty;
            }

            float sum_value = 0;
            float sum_r_value = 0.0f;
            // Types 1 to 31 are written first and type 0 is deferred to the end of the list.
            for (int i = 1; i < _tmpComparePropData.Length; i++)
            {
                ShowComparePropData(_tmpComparePropData[i], i, e, r, ref sum_value, ref sum_r_value, specProp);
            }
            ShowComparePropData(_tmpComparePropData[0], 0, e, r, ref sum_value, ref sum_r_value, specProp);
            // A missing replace clears the name, and a non-equipment replace clears the wear.
            textName.text = replace != null ? (Game.creative.GetQualityColor(replace.data.quality) + replace.data.name + "[-]") : string.Empty;

            textWear.text = r != null ? ("耐久度：" + r.wear + "/" + r.max_wear) : string.Empty;

            // The difference of the two totals is truncated toward zero; for example, 120.4
            // against 98.9 gives 21.
            int gs_offset = (int)(sum_r_value - sum_value);
            // The colour and opening bracket come from GetOffsetString, so +21 renders in green as
            // (+21).
            textGS.text = "GS评分：" + (int)sum_r_value + GetOffsetString(gs_offset) + gs_offset + ")[-]";
            if (gameObject.activeSelf)
            {
                listRoot.repositionNow = true;
            }
        }

        /// <summary>
        /// Writes the row or rows for one property type; a type that neither item has adds nothing.
        /// </summary>
        void ShowComparePropData(ComparePropData cpd, int i, Equipment ee, Equipment re, ref float existTotal, ref float replaceTotal, GladiatusPropertyType specProp)
        {
            if (cpd.existIdx == -1 && cpd.replaceIdx == -1)
            {
                return;
            }
            UILabel item = NGUITools.AddChild(listRoot.gameObject, listItemPrefab).GetComponent<UILabel>();

            // A property missing on one side counts as 0 for that side.
            uint v1 = cpd.existIdx != -1 ? ee.props[cpd.existIdx].value : 0;
            uint v2 = cpd.replaceIdx != -1 ? re.props[cpd.replaceIdx].value : 0;
            if (i != (int)GladiatusPropertyType.SKILL)
            {
                // Both values are uint, so the subtraction is unsigned and then cast; in the
                // default unchecked context, 5 minus 8 wraps and the cast yields -3.
                int offset = (int)(v2 - v1);
                // gs数值
                existTotal += v1 * Game.creative.GetPropertyGsValue((GladiatusPropertyType)i);
                replaceTotal += v2 * Game.creative.GetPropertyGsValue((GladiatusPropertyType)i);

                item.text = "[617fa9]+" + v2 + " " + Game.creative.GetPropertyName((GladiatusPropertyType)i)
                     + "[-]" + GetOffsetString(offset) + offset + ")[-]";
                // The featured value comes from the replacement, or is 0 when only the existing
                // item has the property.
                if (i == (int)specProp)
                {
                    textSpecValue.text = "[b]" + v2 + "[/b][sub]" + Game.creative.GetPropertyName(specProp) + "[/sub]";
                }
            }
            else
            {
                // Each side counts a flat 5 when it has any skill id, even one that doesn't
                // resolve.
                existTotal += v1 != 0 ? 5 : 0;
                replaceTotal += v2 != 0 ? 5 : 0;
                // Only the replacement's skill is displayed; if it has none, or the id resolves to
                // nothing, the row just created is removed.
                Skill skill = (v2 != 0) ? Game.skillmgr.GetSkill(v2) : null;
                if (skill != null)
                {
                    item.text = "[ff06b6]有几率习得[-][00ff00] "
                        + skill.name + "[-]";
                    item = NGUITools.AddChild(listRoot.gameObject, listItemPrefab).GetComponent<UILabel>();
                    item.text = "(" + skill.desc + ")";
                }
                else
                {
                    UnityEngine.Object.Destroy(item.gameObject);
                }
            }
        }

        /// <summary>
        /// Returns the colour tag and opening bracket for a difference: white for 0, red for a
        /// negative value and green with a plus sign for a positive one. The caller appends the
        /// number and the closing bracket.
        /// </summary>
        string GetOffsetString(int offset)
        {
            if (offset == 0)
            {
                return "[ffffff](";
            }
            if (offset < 0)
            {
                return "[ff0000](";
            }
            return "[00ff00](+";
        }

        /// <summary>
        /// Runs after the table lays out its rows and returns the scroll bar to its start.
        /// </summary>
        void OnReposition()
        {
            listScroll.value = 0;
            listView.UpdatePosition();
        }
    }

}
