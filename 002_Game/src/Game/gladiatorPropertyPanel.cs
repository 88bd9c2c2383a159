/*
 * Builds and fills a scrollable list of one gladiator's stats: crafting proficiency for weapon and
 * equipment parts, combat values, and hit points per body part. OnEnable creates every row once
 * under listRoot and groups each section's title, separators and item rows into a PropertyGroup.
 * It also records the combat and HP rows in propItems by property type index. SetData fills values
 * and progress bars from a GladiatorData, shows the two crafting sections only for ironworkers,
 * and subscribes to onPropertyChanged so later changes update the matching row. If SetData runs
 * before the first OnEnable, it only stores the gladiator, and OnEnable applies it once the rows
 * exist.
 */
using System;
using UnityEngine;
using ProtoBuf;
using Beltefen;

namespace Game
{
    public class gladiatorPropertyPanel : MonoBehaviour
    {
        public UIScrollView propertyView;
        public UIScrollBar propertyScrollBar;

        /// <summary>
        /// Parent of every generated row; rows are added as its children in the order OnEnable
        /// creates them.
        /// </summary>
        public UIGrid listRoot;

        public GameObject prefabTitle;
        public GameObject prefabItem;
        /// <summary>
        /// prefabSepreator goes under each section title; prefabBlackSepreator is used at the top
        /// of the list, after each item row and at the end of each section.
        /// </summary>
        public GameObject prefabSepreator;
        public GameObject prefabBlackSepreator;


        private PropertyGroup mWeaponMaking;
        private PropertyGroup mEquipmentMaking;
        private PropertyGroup mAttribute;
        private PropertyGroup mHp;

        /// <summary>
        /// Set by the first OnEnable so rows are built only once, however often the panel is
        /// enabled.
        /// </summary>
        private bool mInitialize;

        /// <summary>
        /// Pairs a row label with an index: a slot of GladiatorData.making for the crafting tables,
        /// or a GladiatusPropertyType value for the property tables.
        /// </summary>
        public struct PartName
        {
            public string name;
            public int idx;
        } 

        /// <summary>
        /// Maps a GladiatusPropertyType integer value to its row, for the combat and HP rows only;
        /// OnPropertyChanged looks rows up here by type.
        /// </summary>
        private propertyItem[] propItems=new propertyItem[16];
        /// <summary>
        /// Table order sets row order, and idx picks the making slot independently; for example,
        /// the first row reads gd.making[5].
        /// </summary>
        static private PartName[] sgWeaponNames = new PartName[]{
            new PartName{ name = " 双手武器打造", idx = 5},
            new PartName{ name = " 双刀武器打造", idx = 6},
            new PartName{ name = " 单手武器打造", idx = 7},
            new PartName{ name = " 投掷武器打造", idx = 4}
            };

        /// <summary>
        /// Same layout for armour parts; here the second row reads gd.making[0].
        /// </summary>
        static private PartName[] sgEquipmentNames = new PartName[]{
            new PartName{ name = " 头盔打造", idx = 1},
            new PartName{ name = " 护胸打造", idx =0},
            new PartName{ name = " 护腕打造", idx = 2},
            new PartName{ name = " 护腿打造", idx = 3}
            };

        /// <summary>
        /// Each idx is both the enum value passed to GetProp and GetMaxProp and the slot its row
        /// takes in propItems.
        /// </summary>
        static public PartName[] sgPropertyNames = new PartName[]{
            new PartName{ name = " 速度", idx = (int)GladiatusPropertyType.SPEED},
            new PartName{ name = " 攻击", idx = (int)GladiatusPropertyType.ATTACK},
            new PartName{ name = " 防御", idx = (int)GladiatusPropertyType.DEFENCE},
            new PartName{ name = " 命中", idx = (int)GladiatusPropertyType.HIT},
            new PartName{ name = " 闪避", idx = (int)GladiatusPropertyType.DODGE},
            new PartName{ name = " 格挡", idx = (int)GladiatusPropertyType.BLOCK},
            new PartName{ name = " 暴击", idx = (int)GladiatusPropertyType.CRIT},
            new PartName{ name = " 格挡率", idx = (int)GladiatusPropertyType.BLOCK_RATE},
            new PartName{ name = " 暴击率", idx = (int)GladiatusPropertyType.CRIT_RATE}
            };

        /// <summary>
        /// Per-part HP rows, indexed by the PART_HP_ property types in the same way as the combat
        /// rows.
        /// </summary>
        static public PartName[] sgPartNames = new PartName[]{
            new PartName{ name = " 身体血量", idx = (int)GladiatusPropertyType.PART_HP_0},
            new PartName{ name = " 头部血量", idx = (int)GladiatusPropertyType.PART_HP_1},
            new PartName{ name = " 手部血量", idx = (int)GladiatusPropertyType.PART_HP_2},
            new PartName{ name = " 腿部血量", idx = (int)GladiatusPropertyType.PART_HP_3}
            };

		void Start ()
        {		
		}
		
		void Update ()
        {

		}

        void OnEnable()
        {
            // Later enables return here, leaving the existing rows and their values as they are.
            if (mInitialize) return;
            mInitialize = true;

            // Leading black separator above the first section.
            NGUITools.AddChild(listRoot.gameObject, prefabBlackSepreator);
            mWeaponMaking = new PropertyGroup();
            // Each section has the same shape: a title, a separator, one item row plus a black
            // spacer per table entry, then a closing black separator. The group keeps its title,
            // both separators and its items so they can be shown or hidden together.
            mWeaponMaking.title = NGUITools.AddChild(listRoot.gameObject, prefabTitle).GetComponent<propertyTitle>();
            mWeaponMaking.title.title = " 武器打造熟练度";
            mWeaponMaking.sepreatorTitle = NGUITools.AddChild(listRoot.gameObject, prefabSepreator);
            mWeaponMaking.items = new propertyItem[sgWeaponNames.Length];
            for (int i = 0; i < sgWeaponNames.Length; i++)
            {
                mWeaponMaking.items[i] = NGUITools.AddChild(listRoot.gameObject, prefabItem).GetComponent<propertyItem>();
                mWeaponMaking.items[i].prop = sgWeaponNames[i].name;
                // Placeholder until SetData supplies real proficiency; 999 is the same cap SetData
                // divides by.
                mWeaponMaking.items[i].value = "0/999";
                mWeaponMaking.items[i].perchGo = NGUITools.AddChild(listRoot.gameObject, prefabBlackSepreator);
            }
            mWeaponMaking.sepreatorBottom = NGUITools.AddChild(listRoot.gameObject, prefabBlackSepreator);

            mEquipmentMaking = new PropertyGroup();
            mEquipmentMaking.title = NGUITools.AddChild(listRoot.gameObject, prefabTitle).GetComponent<propertyTitle>();
            mEquipmentMaking.title.title = " 装备打造熟练度";
            mEquipmentMaking.sepreatorTitle = NGUITools.AddChild(listRoot.gameObject, prefabSepreator);
            mEquipmentMaking.items = new propertyItem[sgEquipmentNames.Length];
            for (int i = 0; i < sgEquipmentNames.Length; i++)
            {
                mEquipmentMaking.items[i] = NGUITools.AddChild(listRoot.gameObject, prefabItem).GetComponent<propertyItem>();
                mEquipmentMaking.items[i].prop = sgEquipmentNames[i].name;
                mEquipmentMaking.items[i].value = "0/999";
                mEquipmentMaking.items[i].perchGo = NGUITools.AddChild(listRoot.gameObject, prefabBlackSepreator);
            }
            mEquipmentMaking.sepreatorBottom = NGUITools.AddChild(listRoot.gameObject, prefabBlackSepreator);

            mAttribute = new PropertyGroup();
            mAttribute.title = NGUITools.AddChild(listRoot.gameObject, prefabTitle).GetComponent<propertyTitle>();
            mAttribute.title.title = " 战斗数值";
            mAttribute.sepreatorTitle = NGUITools.AddChild(listRoot.gameObject, prefabSepreator);
            mAttribute.items = new propertyItem[sgPropertyNames.Length];
            for (int i = 0; i < sgPropertyNames.Length; i++)
            {
                // The row is stored both in the group, for SetData's ordered fill, and in
                // propItems under its property type, for lookup by type. Property type values must
                // stay below 16, the length of propItems, or this assignment throws.
                propItems[sgPropertyNames[i].idx] = mAttribute.items[i] = NGUITools.AddChild(listRoot.gameObject, prefabItem).GetComponent<propertyItem>();
                mAttribute.items[i].prop = sgPropertyNames[i].name;
                mAttribute.items[i].value = "0/0";
                mAttribute.items[i].perchGo = NGUITools.AddChild(listRoot.gameObject, prefabBlackSepreator);
            }
            mAttribute.sepreatorBottom = NGUITools.AddChild(listRoot.gameObject, prefabBlackSepreator);

            mHp = new PropertyGroup();
            mHp.title = NGUITools.AddChild(listRoot.gameObject, prefabTitle).GetComponent<propertyTitle>();
            mHp.title.title = " 部位血量";
            mHp.sepreatorTitle = NGUITools.AddChild(listRoot.gameObject, prefabSepreator);
            mHp.items = new propertyItem[sgPartNames.Length];
            for (int i = 0; i < sgPartNames.Length; i++)
            {
                // HP rows are registered in propItems by type, just like the combat rows.
                propItems[sgPartNames[i].idx] = mHp.items[i] = NGUITools.AddChild(listRoot.gameObject, prefabItem).GetComponent<propertyItem>();
                mHp.items[i].prop = sgPartNames[i].name;
                mHp.items[i].value = "0/0";
                mHp.items[i].perchGo = NGUITools.AddChild(listRoot.gameObject, prefabBlackSepreator);
            }
            mHp.sepreatorBottom = NGUITools.AddChild(listRoot.gameObject, prefabBlackSepreator);

            // Resets the scroll bar to its start after building.
            propertyScrollBar.value = 0;

            // A gladiator passed to SetData before the rows existed was only stored; it is applied
            // now.
            if (mCurrentGladiator != null) SetData(mCurrentGladiator);
        }

        void OnDisable()
        {

        }

        private GladiatorData mCurrentGladiator;
        /// <summary>
        /// Switches the panel to gd. It first unsubscribes from the previous gladiator, so only one
        /// gladiator's changes reach OnPropertyChanged. A null gd hides the scroll view; otherwise
        /// every row is refilled and the grid is told to reposition.
        /// </summary>
        public void SetData(GladiatorData gd)
        {
            if (mCurrentGladiator != null) mCurrentGladiator.onPropertyChanged -= OnPropertyChanged;

            // Stored before the initialization check so OnEnable can apply it later.
            mCurrentGladiator = gd;
            if (gd == null)
            {
                propertyView.gameObject.SetActive(false);
            }
            else
            {
                // Rows are not built yet, so this returns without subscribing; OnEnable calls
                // SetData again once the rows exist.
                if (mWeaponMaking == null) return;

                propertyView.gameObject.SetActive(true);

                // Both crafting sections are visible only for the IRONWORKER type, but their
                // values are still written below for every type.
                bool ironwork = gd.type == Beltefen.Gladiatus.Type.IRONWORKER;
                mWeaponMaking.SetActive(ironwork);
                mEquipmentMaking.SetActive(ironwork);

                for (int i = 0; i < sgWeaponNames.Length; i++)
                {
                    // Proficiency is shown against a fixed cap of 999; for example, a making value
                    // of 333 gives the text 333/999 and a progress of about 0.333.
                    mWeaponMaking.items[i].value = gd.making[sgWeaponNames[i].idx] + "/999";
                    mWeaponMaking.items[i].progress = gd.making[sgWeaponNames[i].idx] / (float)999;
                }
                for (int i = 0; i < sgEquipmentNames.Length; i++)
                {
                    mEquipmentMaking.items[i].value = gd.making[sgEquipmentNames[i].idx] + "/999";
                    mEquipmentMaking.items[i].progress = gd.making[sgEquipmentNames[i].idx] / (float)999;
                }
                for (int i = 0; i < sgPropertyNames.Length; i++)
                {
                    // The text is current/max and the progress is their ratio; for example, 30 of
                    // 120 gives 30/120 and 0.25.
                    mAttribute.items[i].value = gd.GetProp((Beltefen.GladiatusPropertyType)sgPropertyNames[i].idx) + "/" + gd.GetMaxProp((Beltefen.GladiatusPropertyType)sgPropertyNames[i].idx);
                    mAttribute.items[i].progress = gd.GetProp((Beltefen.GladiatusPropertyType)sgPropertyNames[i].idx) / (float)gd.GetMaxProp((Beltefen.GladiatusPropertyType)sgPropertyNames[i].idx);
                }
                for (int i = 0; i < sgPartNames.Length; i++)
                {
                    mHp.items[i].value = gd.GetProp((Beltefen.GladiatusPropertyType)sgPartNames[i].idx) + "/" + gd.GetMaxProp((Beltefen.GladiatusPropertyType)sgPartNames[i].idx);
                    mHp.items[i].progress = gd.GetProp((Beltefen.GladiatusPropertyType)sgPartNames[i].idx) / (float)gd.GetMaxProp((Beltefen.GladiatusPropertyType)sgPartNames[i].idx);
                }

                // Subscribes only after every row has been filled.
                mCurrentGladiator.onPropertyChanged += OnPropertyChanged;
                // Rows may have been shown or hidden, so the grid lays out again; when it
                // finishes, OnReposition returns the view to its start.
                listRoot.repositionNow = true;
                listRoot.onReposition = OnReposition;
            }
        }

        /// <summary>
        /// Runs after the grid repositions: resets the scroll bar and makes the scroll view
        /// recompute its position for the new layout.
        /// </summary>
        private void OnReposition()
        {
            propertyScrollBar.value = 0;
            propertyView.UpdatePosition();
        }
        
        /// <summary>
        /// Updates one row when the current gladiator reports a property change: finds the row by
        /// type in propItems and rewrites its text and progress from the new value and GetMaxProp.
        /// Crafting rows are not in propItems, so they are not updated here.
        /// </summary>
        private void OnPropertyChanged(GladiatusPropertyType type, int value)
        {
            // Types at or beyond the length of the lookup table are ignored.
            if ((int)type >= propItems.Length) return;

            propertyItem o = propItems[(int)type];
            // Slots never assigned a row stay null and are skipped.
            if (o != null)
            {
                o.value = value + "/" + mCurrentGladiator.GetMaxProp(type);
                o.progress = value / (float)mCurrentGladiator.GetMaxProp(type);
            }
        }

        /// <summary>
        /// Holds one section's generated objects so the whole section can be shown or hidden at
        /// once.
        /// </summary>
        private class PropertyGroup
        {
            public propertyTitle title;
            public GameObject sepreatorTitle, sepreatorBottom;
            public propertyItem[] items;

            public void SetActive(bool a)
            {
                title.gameObject.SetActive(a);
                sepreatorTitle.gameObject.SetActive(a);
                sepreatorBottom.gameObject.SetActive(a);
                for (int i = 0; i < items.Length; i++) items[i].gameObject.SetActive(a);
            }
        }
    }
}
