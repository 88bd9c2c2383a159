/*
 * Builds the property list of one equipment piece and its GS score. The piece's special property
 * is ATTACK for weapons and otherwise derived from the equipment type. It is shown in a large
 * label, while every other property gets its own row. Each property adds value times its GS weight
 * to the score, and a skill property adds a flat 5.
 */
using UnityEngine;

namespace Game {
public class bagEquipDetailHandler : MonoBehaviour
{
    public UITable listRoot;
    public UIScrollView list;
    public UIScrollBar listBar;
    public GameObject prefabItem;
    public UILabel textGs;
    public UILabel textType;
    public UILabel textWear;
    public UILabel textSpecValue;

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetData(Equipment e)
    {
        // Destroy is deferred, so old rows are gone by next frame while new ones are added now.
        for (int i = 0; i < this.listRoot.transform.childCount; i++)
            Object.Destroy(this.listRoot.transform.GetChild(i).gameObject);

        Beltefen.GladiatusPropertyType specType = Beltefen.GladiatusPropertyType.INVALID;
        if (e.equipData.type == Beltefen.Gladiatus.EquipmentType.EQUIPMENT_WEAPON)
        {
            specType = Beltefen.GladiatusPropertyType.ATTACK;
        }
        else
        {
            // For non-weapons the property is 16 plus the type's integer, e.g. type 2 gives
            // property 18.
            specType = (Beltefen.GladiatusPropertyType)(16 + (int)(e.equipData.type));
        }


        float totalGsValue = 0;
        for (int i = 0; i < e.props.Count; i++)
        {
            if (specType == e.props[i].type)
            {
                // The special property gets no list row, only the big label.
                this.textSpecValue.text = "[b]" + e.props[i].value.ToString()
                    + "[/b][sub]" + Game.creative.GetPropertyName(specType) + "[/sub]";

                totalGsValue += e.props[i].value * Game.creative.GetPropertyGsValue(e.props[i].type);
                continue;
            }

            UILabel info = NGUITools.AddChild(this.listRoot.gameObject, this.prefabItem).GetComponent<UILabel>();
            // Property type 0 holds a skill id in its value instead of an amount.
            if (e.props[i].type != 0)
            {
                totalGsValue += e.props[i].value * Game.creative.GetPropertyGsValue(e.props[i].type);
                info.text = "[617fa9]+" + (e.props[i].value) + " " + Game.creative.GetPropertyName(e.props[i].type) + "[-]";
            }
            else
            {
                Skill skill = Game.skillmgr.GetSkill(e.props[i].value);
                if (skill != null)
                {
                    // A learnable skill counts a flat 5 toward GS, then gets a name row and a
                    // description row.
                    totalGsValue += 5;
                    info.text = "[ff06b6]有几率习得技能 " + skill.name + "[-]";
                    info = NGUITools.AddChild(this.listRoot.gameObject, this.prefabItem).GetComponent<UILabel>();
                    info.text = "(" + skill.desc + ")";
                }
            }
        }

        this.listRoot.repositionNow = true;
        this.listRoot.onReposition = this.OnReposition;
        // The score is truncated, not rounded, e.g. 12.7 shows as 12.
        this.textGs.text = "GS评分:" + ((uint)totalGsValue).ToString();
        this.textType.text = equipInfoPanel.GetTypeName(e.equipData.type);
        this.textWear.text = "耐久度：" + e.wear + "/" + e.max_wear;
    }

    void OnReposition()
    {
        listBar.value = 0f;
        list.UpdatePosition();
    }
}
}
