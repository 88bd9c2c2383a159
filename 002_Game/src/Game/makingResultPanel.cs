/*
 * Shows the result of crafting an item. Show opens the panel and looks up the item's data by
 * cfgindex. It then fills the quality-colored name, durability, quality and icon textures, and an
 * optional proficiency line. Next it rebuilds the property list: the item's main property goes to
 * the large value label, and every other extended property becomes a row. The go-to-equip button
 * closes this panel and the blacksmith panel and opens the gladiator info panel. Opening and
 * closing also register the guide notice target, the escape handler and Umeng page tracking, and
 * closing destroys the panel.
 */
#define debug

using UnityEngine;
using ProtoBuf;

namespace Game
{
	public class makingResultPanel : MonoBehaviour
	{
        private static makingResultPanel _instance;
        public static makingResultPanel instance
        {
            get
            {
                if (_instance == null)
                {
                    // Lazily created from the resource named by uiName; cleared in OnDisable so a
                    // closed panel is rebuilt.
                    _instance = Game.resource.AddPanel<makingResultPanel>(makingResultPanel.uiName);
                }
                return _instance;
            }
        }	
        public UILabel textName;
        public UILabel textWear;
        public UITextureDynamic spriteQuality;
        public UITextureDynamic spriteIcon;
        public UILabel textSpecPropValue;
        public UITable listRoot;
        public UIScrollView list;
        public UIScrollBar listBar;
        public GameObject prefabItem;

        public UILabel textProf;

        public GameObject btnOk;
        public GameObject btnGotoEquip;

        void Start()
        {
            UIEventListener.Get(btnOk.gameObject).onClick = OnCloseClicked;
            UIEventListener.Get(btnGotoEquip.gameObject).onClick = OnGotoEquipClicked;
        }

        void Update() { }

        public void Show(Beltefen.Item ib, bool add_prof = false)
        {
            gameObject.SetActive(true);
            ItemData data = Game.itemmgr.GetItemData(ib.cfgindex);
            // Show reads equipment.type further down, so the item passed in is expected to be
            // equipment.
            EquipmentData equipment = data as EquipmentData;
            textName.text = Game.creative.GetQualityColor(data.quality) + data.name + "[-]";
            textWear.text = "耐久度" + ib.wear + "/" + ib.max_wear;
            // Hidden by default; shown only when add_prof is set and the item has a creative
            // entry.
            textProf.gameObject.SetActive(false);
            if (add_prof)
            {
                CreativeItem ci = Game.creative.GetCreativeItem(data.id);
                if (ci != null)
                {
                    textProf.gameObject.SetActive(true);
                    textProf.text = Game.creative.GetTypeName((int)ci.type) + "打造熟练度+1";
                }
            }
            spriteQuality.texPath = "Quality/" + Game.creative.GetQualitySprite(data.quality);
            spriteIcon.texPath = "Item/" + data.icon;
            // Clears the rows from the previous Show; Destroy is deferred to frame end, so the
            // loop count stays stable.
            for (int i = 0; i < listRoot.transform.childCount; i++)
            {
                GameObject.Destroy(listRoot.transform.GetChild(i).gameObject);
            }
            // Picks the equipment's main property: weapons use ATTACK, and other types map to
            // property 16 plus the type's value. For example, a type value of 2 gives property 18.
            Beltefen.GladiatusPropertyType range = Beltefen.GladiatusPropertyType.INVALID;
            if (equipment.type == Beltefen.Gladiatus.EquipmentType.EQUIPMENT_WEAPON)
            {
                range = Beltefen.GladiatusPropertyType.ATTACK;
            }
            else
            {
                range = (Beltefen.GladiatusPropertyType)(16 + (int)equipment.type);
            }
            for (int i = 0; i < ib.extend.Count; i++)
            {
                // The main property fills the large value label and gets no row; if several
                // entries match, the last one wins.
                if (ib.extend[i].type == range)
                {
                    textSpecPropValue.text = "[b]" + ib.extend[i].value.ToString() + "[/b][sub]" + Game.creative.GetPropertyName(range) + "[/sub]";
                    continue;
                }
                UILabel label = NGUITools.AddChild(listRoot.gameObject, prefabItem).GetComponent<UILabel>();
                // A nonzero type becomes a "+value name" row in an NGUI color tag.
                if (ib.extend[i].type != 0)
                {
                    label.text = "[617fa9]+" + ib.extend[i].value + " " + Game.creative.GetPropertyName(ib.extend[i].type) + "[-]";
                }
                else
                {
                    // For type 0, the value is a skill id. A found skill produces two rows: its
                    // name and then its description in parentheses.
                    Skill skill = Game.skillmgr.GetSkill(ib.extend[i].value);
                    if (skill != null)
                    {
                        label.text = "[ff06b6]有几率习得技能 " + skill.name + "[-]";
                        label = NGUITools.AddChild(listRoot.gameObject, prefabItem).GetComponent<UILabel>();
                        label.text = "(" + skill.desc + ")";
                    }
                }
            }
            // The callback is set before requesting a reposition, so the scroll bar resets to the
            // top once rows are laid out.
            listRoot.onReposition = OnReposition;
            listRoot.repositionNow = true;
        }

        void OnReposition()
        {
            listBar.value = 0;
            list.UpdatePosition();
        }

        void OnCloseClicked(GameObject btn)
        {
            gameObject.SetActive(false);
        }

        void OnGotoEquipClicked(GameObject btn)
        {
            gameObject.SetActive(false);
            // Going to equipment also hides the blacksmith shop and opens the gladiator info
            // panel.
            blacksmithShopHandler.instance.gameObject.SetActive(false);
            gladiatorInfoHandler.instance.gameObject.SetActive(true);
        }

        private static string uiName = "MakingResultPanel";
        /// <summary>
        /// Being true, closing destroys the panel and unloads unused assets.
        /// </summary>
        private static bool destroyOnDisable = true;
        void OnEnable()
        {
            if (Game.guide != null)
            {
                // Registers the go-to-equip button as the guide's target and reports the panel
                // opening; OnDisable reverses both.
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_RESULT_OK, btnGotoEquip.transform);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "making_result");
            }
            // Escape closes this panel while it is open; popped again in OnDisable.
            Game.PushEscapeClicked(OnClose);
            Umeng.Analytics.PageBegin(makingResultPanel.uiName);
        }
        void OnDisable()
        {
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_RESULT_OK);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "making_result");
            }
            Game.PopEscapeClicked(OnClose);
            if (destroyOnDisable)
            {
                _instance = null;
                GameObject.DestroyObject(gameObject);
                Resources.UnloadUnusedAssets();
            }
            Umeng.Analytics.PageEnd(makingResultPanel.uiName);
        }

        void OnClose()
        {
            gameObject.SetActive(false);
        }
	}
}
