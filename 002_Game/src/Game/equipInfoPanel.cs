/*
 * Singleton popup that shows one equipment item under a slot-type title. The instance is created
 * lazily through Game.resource.AddPanel and removed by DestroySelf. ShowItem positions the popup
 * horizontally, dividing the offset by scale_rate when that rate is above 1, activates the popup
 * and hands the item to its equipPropertyHandler. While the popup is enabled, it holds the
 * GroupBag open and close callbacks, an escape handler and Umeng page tracking; OnDisable releases
 * them and hides GroupBag.
 */
using UnityEngine;
using static Beltefen.Gladiatus;

namespace Game
{
    public class equipInfoPanel : MonoBehaviour
    {

        private static bool destroyOnDisable;
        private static string uiName = "EquipInfo";
        static equipInfoPanel _instance;

        /// <summary>
        /// The first access creates the panel, so even reading instance to check its state
        /// instantiates it.
        /// </summary>
        public static equipInfoPanel instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Game.resource.AddPanel<equipInfoPanel>(uiName);
                }
                return _instance;
            }
        }

        public static void DestroySelf()
        {
            if (_instance != null)
            {
                var i = _instance.gameObject;
                // The static field is cleared before the object is destroyed, so a later access to
                // instance builds a fresh panel.
                _instance = null;
                DestroyObject(i);
            }
        }

        public UIButton btnClose;
        public UILabel textTitel;
        public equipPropertyHandler panelEquipInfo;

        public EquipmentType type;

        void Start()
        {
            UIEventListener.Get(btnClose.gameObject).onClick = OnCloseClicked;
        }

        void Update()
        {

        }

        /// <summary>
        /// While the group bag is open, its confirm button is hidden and the switch label changes;
        /// OnGroupBagClose restores both.
        /// </summary>
        void OnGroupBagOpen(GroupBag gb)
        {
            // 在更换面板中，不能进行更换操作
            gb.btnOk.gameObject.SetActive(false);
            panelEquipInfo.textSwitch.text = "装备";
        }

        void OnGroupBagClose(GroupBag gb)
        {
            gb.btnOk.gameObject.SetActive(true);
            panelEquipInfo.textSwitch.text = "更换";
        }

        void OnEnable()
        {
            // [Guide]
            Game.DoUiHelper(true, gameObject);

            GroupBag.instance.onOpen = OnGroupBagOpen;
            GroupBag.instance.onClose = OnGroupBagClose;
            // Pushed here and popped in OnDisable; escape is routed through OnClose to the close
            // button handler.
            Game.PushEscapeClicked(OnClose);
            Umeng.Analytics.PageBegin(uiName);
        }
        void OnDisable()
        {
            // [Guide]
            Game.DoUiHelper(false, gameObject);

            // Closing this popup also hides the group bag and detaches its callbacks from this
            // panel.
            GroupBag.instance.gameObject.SetActive(false);
            GroupBag.instance.onOpen = null;
            GroupBag.instance.onClose = null;
            Game.PopEscapeClicked(OnClose);
            Umeng.Analytics.PageEnd(uiName);
        }

        void OnClose()
        {
            OnCloseClicked(btnClose.gameObject);
        }

        /// <summary>
        /// Types not listed fall back to the generic equipment name.
        /// </summary>
        public static string GetTypeName(EquipmentType t)
        {
            switch (t)
            {
                case EquipmentType.EQUIPMENT_BODY:
                    return "胸甲";
                case EquipmentType.EQUIPMENT_HEAD:
                    return "头盔";
                case EquipmentType.EQUIPMENT_ARM:
                    return "臂甲";
                case EquipmentType.EQUIPMENT_LEG:
                    return "腿甲";
                case EquipmentType.EQUIPMENT_WEAPON:
                    return "武器";
                default:
                    return "装备";
            }
        }

        public void ShowItem(int xoffset, EquipmentType t, ItemBase i, bool noOp = false)
        {
            if (Game.scale_rate > 1.0f)
            {
                // For example, an offset of 300 at scale_rate 1.5 becomes 200; rates of 1 or below
                // leave the offset unchanged.
                xoffset = (int)(xoffset / Game.scale_rate);
            }
            transform.localPosition = new Vector3(xoffset, 0, 0);
            gameObject.SetActive(true);
            type = t;

            panelEquipInfo.ShowItem(i, noOp);
            textTitel.text = GetTypeName(type);
        }

        #region 事件处理
        void OnCloseClicked(GameObject btn)
        {
            gameObject.SetActive(false);
        }
        #endregion
    }
}
