/*
 * Pop-up list of the bag items in one group, for example one equipment slot or health packs, from
 * which the caller picks an item. It is a lazily created singleton panel. A caller runs ShowGroup,
 * which stores the group, the gladiator and two callbacks and then activates the object.
 * Activation runs OnEnable, which rebuilds the slot list from those stored values, so they must be
 * set first. Slot clicks keep a single selection and report it through the item callback. OK
 * passes the selection to the OK callback and closes the panel only when that callback returns
 * true.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game {
public class GroupBag : MonoBehaviour 
{
    public delegate bool OnItemCallback(ItemBase i);
    public delegate void VoidHandler(GroupBag self);

    static bool destroyOnDisable = false;

    private static string uiName = "GroupBag";
    /// <summary>
    /// Cleared by DestroySelf, so the next read of instance loads a fresh panel.
    /// </summary>
    private static GroupBag _instance;

    public static GroupBag instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = Game.resource.AddPanel<GroupBag>(uiName);
            }
            return _instance; 
        }
    }

    public static void DestroySelf()
    {
        if (_instance != null)
        {
            // The static is nulled before the destroy, so nothing reading instance afterwards sees
            // a destroyed object.
            GameObject tmp = _instance.gameObject;
            _instance = null;
            DestroyObject(tmp);
        }
    }

    public UILabel textTitle;
    public UIButton btnClose;
    public UIScrollView listView;
    public UITable listRoot;
    public GameObject listItemPrefab;
    public UIButton btnOk;
    public UILabel btnOkLabel;
    public UIScrollBar listScroll;

    private OnItemCallback _itemSelectCallback;
    private OnItemCallback _okCallback;
    private BagManager.Group _group;
    private GladiatorData _gd;

    public VoidHandler onClose;
    public VoidHandler onOpen;

    private bool notice_open = false;

    /// <summary>
    /// Title word for the group; any group not listed falls back to a generic word.
    /// </summary>
    private string GetGroupName(BagManager.Group group)
    {
        switch (group)
        {
            case BagManager.Group.EQUIP_BODY:
                return "胸甲";
            case BagManager.Group.EQUIP_HEAD:
                return "头盔";
            case BagManager.Group.EQUIP_ARM:
                return "臂甲";
            case BagManager.Group.EQUIP_LEG:
                return "腿甲";
            case BagManager.Group.EQUIP_WEAPON:
                return "武器";
            case BagManager.Group.COMMON_HEALTH:
                return "血包";
        }
        return "物品";
    }

    /// <summary>
    /// The fields are assigned before SetActive(true) because OnEnable, triggered by it, reads
    /// _group and _gd to build the list.
    /// </summary>
    public void ShowGroup(int xpos, BagManager.Group group, GladiatorData gd, OnItemCallback itemClickCb, OnItemCallback okCb)
    {
        textTitle.text = "已有" + GetGroupName(group);
        _gd = gd;
        _group = group;
        _itemSelectCallback = itemClickCb;
        _okCallback = okCb;
        gameObject.SetActive(true);
        // The position is shrunk only for scale rates above 1, e.g. xpos 300 at rate 1.5 becomes
        // 200.
        if(Game.scale_rate>1.0f)
        {
            xpos=(int)(xpos/Game.scale_rate);
        }
        gameObject.transform.localPosition = new Vector3(xpos, 0, 0);
    }

	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(this.btnClose.gameObject).onClick = this.OnCloseClicked;
        UIEventListener.Get(this.btnOk.gameObject).onClick = this.OnOkClicked;
	}
	
    void OnEnable()
    {
        Game.DoUiHelper(true, gameObject);
        // Object.Destroy is deferred to the end of the frame, so the loop still walks the old
        // children by index safely.
        for (int i = 0; i < this.listRoot.transform.childCount; i++)
            Object.Destroy(this.listRoot.transform.GetChild(i).gameObject);

        if (Game.guide != null)
        {
            Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_GROUP_BAG_LIST);
            Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_GROUP_BAG_EQUIPMENT, btnOk.transform);
        }

        // A null list leaves the panel empty but still opens it.
        List<ItemBase> list = Game.bag.GetGroupItem(_group);
        if (list != null)
        {
            if (this._group == BagManager.Group.COMMON_HEALTH)
            {
                bool noticed = false;
                for (int i = 0; i < list.Count; i++)
                {
                    bagSlot slot = NGUITools.AddChild(listRoot.gameObject, listItemPrefab).GetComponent<bagSlot>();
                    slot.SetData(list[i]);
                    UIEventListener.Get(slot.gameObject).onClick = this.OnSlotClicked;

                    // The guide marker goes on the first slot whose item config id matches, and
                    // only once.
                    if (!noticed && Game.guide != null && list[i].data.id == 2000000)
                    {
                        noticed = true;
                        Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_GROUP_BAG_LIST, slot.transform);
                    }
                }
            }
            else
            {
                bool noticed = false;
                for (int i = 0; i < list.Count; i++)
                {
                    Equipment equipment = list[i] as Equipment;
                    if (equipment == null)
                        continue;

                    // Equipped items have negative bagpos encoding the gladiator slot: bagpos -1
                    // is equipmentItem[0]. Items equipped on another gladiator are skipped.
                    if (equipment.bagpos < 0 && _gd.equipmentItem[-equipment.bagpos - 1] != equipment.guid)
                    {
                        continue;
                    }

                    bagSlot slot = NGUITools.AddChild(listRoot.gameObject, listItemPrefab).GetComponent<bagSlot>();
                    slot.SetData(list[i]);
                    UIEventListener.Get(slot.gameObject).onClick = this.OnSlotClicked;

                    // The guide marker goes on the first unequipped piece.
                    if (!noticed && Game.guide != null && equipment.bagpos >= 0)
                    {
                        noticed = true;
                        Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_GROUP_BAG_LIST, slot.transform);
                    }
                }
            }
        }

        this._currentSelectedSlot = null;
        this.listRoot.repositionNow = true;
        this.listRoot.onReposition = this.OnReposition;
        
        // The open event is sent from Update, one frame later, rather than here.
        this.notice_open = true;
        if (onOpen != null)
        {
            onOpen(this);
        }
        // Pushes the escape handler; OnDisable pops the same delegate, so the two stay paired.
        Game.PushEscapeClicked(OnClose);
		Umeng.Analytics.PageBegin(uiName);
    }

    void Update() 
    {
        if (Game.guide != null && notice_open)
        {
            // Cleared first, so the event fires once per enable.
            this.notice_open = false;
            Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "group_bag");
        }
    }

    void OnDisable()
    {
        Game.DoUiHelper(false, gameObject);
        if (Game.guide != null)
        {
            Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_GROUP_BAG_EQUIPMENT);
            Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "group_bag");
        }

        if (onClose != null)
        {
            onClose(this);
        }
        Game.PopEscapeClicked(OnClose);
		Umeng.Analytics.PageEnd(uiName);
    }

    void OnClose()
    {
        OnCloseClicked(btnClose.gameObject);
    }

    void OnCloseClicked(GameObject btn)
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes only when the OK callback accepts the item; without a callback the panel stays open.
    /// </summary>
    void OnOkClicked(GameObject btn)
    {
        bool ret = false;
        if (this._okCallback != null)
        {
            // Unity's bool conversion makes a destroyed or missing slot pass null.
            ret = this._okCallback(_currentSelectedSlot ? _currentSelectedSlot.item : null);
        }

        if (ret)
        {
            this.gameObject.SetActive(false);
        }
    }

    private bagSlot _currentSelectedSlot;

    void OnSlotClicked(GameObject s)
    {
        bagSlot slot = s.GetComponent<bagSlot>();
        // Clicking the already selected slot does nothing and does not re-fire the callback.
        if (_currentSelectedSlot == slot)
            return;

        if (_currentSelectedSlot != null)
        {
            _currentSelectedSlot.selected = false;
        }

        if (slot != null)
        {
            slot.selected = true;
        }

        _currentSelectedSlot = slot;

        if (this._itemSelectCallback != null)
        {
            this._itemSelectCallback(_currentSelectedSlot ? _currentSelectedSlot.item : null);
        }

        if (Game.guide != null)
        {
            Game.guide.OnGuideEvent(GuideEvent.GE_BUTTON_CLICKED, "group_bag_slot");
        }
    }

    public bagSlot currentSelectSlot
    {
        get { return _currentSelectedSlot; }
    }

    /// <summary>
    /// After the table lays out new rows, the scroll is reset to the start of the list.
    /// </summary>
    void OnReposition()
    {
        listScroll.value = 0f;
        listView.UpdatePosition();
    }
	
}
}
