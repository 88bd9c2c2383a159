/*
 * Builds the scrolling list of recipes for one making type. Show destroys the previous rows and
 * creates one creativeItemHandler row per recipe in the group, each given the player's proficiency
 * for that type. It registers the first row with the guide and then asks the grid to reposition.
 * OnReposition refreshes the scroll view and reports the list as opened to the guide, and
 * OnDisable reports it as closed and unregisters the row.
 */
using UnityEngine;

namespace Game
{
    public class creativeItemList : MonoBehaviour
    {
        public UILabel textTitle;
        public UIScrollBar scrollBar;
        public UIScrollView view;
        public UIGrid listRoot;
        public GameObject itemPrefab;
        public GameObject btnBack;

        void Start()
        {
        }

        void Update()
        {

        }

        void OnEnable()
        {
           

        }
        void OnDisable()
        {
            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "making_list");
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_MAKING_LIST);
            }
        }

        public void Show(Beltefen.MakingType type, GladiatorData gd, blacksmithShopHandler root)
        {
            btnBack.SetActive(true);

            listRoot.onReposition = OnReposition;
            // The title shows the current proficiency for the type against a fixed maximum of 999.
            textTitle.text = Game.creative.GetTypeName((int)type) + "打造熟练度" + gd.making[(int)type] + "/999";

            // 移除已有的
            for (int i = 0; i < listRoot.transform.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so counting by childCount while
                // destroying still visits every old row.
                Destroy(listRoot.transform.GetChild(i).gameObject);
            }
            // 如果引导占用了
            if (Game.guide != null)
            {
                // Clears any earlier registration before the first new row is registered.
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_MAKING_LIST);
            }
            var list = Game.creative.GetGroup((uint)type);
            uint prof = gd.making[(int)type];
            for (int i = 0; i < list.Count; i++)
            {
                creativeItemHandler any = NGUITools.AddChild(listRoot.gameObject, itemPrefab).GetComponent<creativeItemHandler>();
                any.SetData(list[i], prof, root);
                if (Game.guide != null && i == 0)
                {
                    Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_BLACKSMITH_MAKING_LIST, any.transform);
                }
            }
            // Resets the scroll to its start; the grid lays out the rows and then calls
            // OnReposition.
            scrollBar.value = 0;
            listRoot.repositionNow = true;
        }

        /// <summary>
        /// Only lays out the existing rows again; no row data is refreshed.
        /// </summary>
        public void ReUpdate()
        {
            listRoot.repositionNow = true;
        }

        void OnReposition()
        {
            view.UpdatePosition();

            if (Game.guide != null)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "making_list");
            }
        }
    }
}
