/*
 * Shows the player's mission list as a lazily created panel that builds one row per mission each
 * time it is enabled and destroys itself when disabled. Rows are kept in a map keyed by mission
 * group id, so mission update events from the player can refresh, add or remove one row without
 * rebuilding the list. While enabled, the panel listens for those events, registers its reward
 * buttons and close button with the guide system, and pushes an escape handler. OnDisable releases
 * these again. Every frame it also redraws a countdown to the next mission refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using Beltefen;

namespace Game
{
    public class missionHandler : MonoBehaviour
    {
        static string uiName = "MissionPanel";
        static bool destroyOnDisable = true;
        static missionHandler _instance;

        /// <summary>
        /// Creates the panel through the resource loader on first access; because OnDisable clears
        /// _instance, the next access after closing loads a fresh panel.
        /// </summary>
        public static missionHandler instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Game.resource.AddPanel<missionHandler>(uiName);
                }
                return _instance;
            }
        }

        //child ui object
        public UIGrid listRoot;
        public UIScrollView list;
        public UIScrollBar listBar;

        public GameObject listItem;

        public UILabel textRefresh;

        //close
        public GameObject btnClose;

        // Use this for initialization
        void Start()
        {
            UIEventListener.Get(btnClose).onClick = OnCloseClicked;
        }

        // Update is called once per frame
        void Update()
        {
            // Refresh time and Time.realtimeSinceStartup are both in seconds, and a refresh time
            // already passed is clamped to zero. Example: 3725 seconds left gives 3725/3600 = 1
            // hour and (3725/60)%60 = 62%60 = 2 minutes.
            float time = Game.player._mission_refresh_time - Time.realtimeSinceStartup;
            if (time < 0.0f)
                time = 0.0f;
            textRefresh.text = "距下次更新时间:" + (int)(time / 3600) + "小时" + (int)(time / 60) % 60 + "分";
        }

        void OnEnable()
        {
            Game.DoUiHelper(true, gameObject);

            // delete children
            for (int i = 0; i < listRoot.transform.childCount; ++i)
            {
                GameObject.Destroy(listRoot.transform.GetChild(i).gameObject);

                if (Game.guide != null)
                    Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_MISSION_REWARD + i);
            }

            map.Clear();

            // create new
            for (int i = 0; i < Game.player._missions.Count; ++i)
            {
                missionItemHandler h = NGUITools.AddChild(listRoot.gameObject, listItem).GetComponent<missionItemHandler>();
                h.SetData(Game.player._missions[i]);
                // Dictionary.Add throws if two missions share a group id, since every row is keyed
                // by it.
                map.Add(h.mission.group_id, h);

                // regist guide object
                if (Game.guide != null)
                    Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_MISSION_REWARD + i, h.btnReceive.transform);
            }

            listRoot.onReposition = OnReposition;
            listRoot.repositionNow = true;

            Game.player.onMissionUpdate += OnMissionUpdate;

            // regist guide object
            if (Game.guide != null)
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, btnClose.transform);

            Game.PushEscapeClicked(OnClose);

            Umeng.Analytics.PageBegin(uiName);
        }

        void OnDisable()
        {
            Game.DoUiHelper(true, gameObject);

            Game.player.onMissionUpdate -= OnMissionUpdate;

            if (Game.guide != null)
            {
                // delete children
                for (int i = 0; i < listRoot.transform.childCount; ++i)
                {
                    GameObject.Destroy(listRoot.transform.GetChild(i).gameObject);
                    Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_MISSION_REWARD + i);
                }

                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_PANEL_CLOSE);
            }

            Game.PopEscapeClicked(OnClose);

            if (destroyOnDisable)
            {
                _instance = null;
                GameObject.DestroyObject(gameObject);
                Resources.UnloadUnusedAssets();
            }

            Umeng.Analytics.PageEnd(uiName);
        }

        void OnClose()
        {
            OnCloseClicked(btnClose);
        }

        void OnCloseClicked(GameObject btn)
        {
            if (Game.guide != null)
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "mission");
            gameObject.SetActive(false);
        }

        void OnReposition()
        {
            listBar.value = 0.0f;
            list.UpdatePosition();

            if (Game.guide != null)
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "mission");
        }

        void OnMissionUpdate(Beltefen.Mission m, bool del, bool single)
        {
            // Single updates go through the row itself, which is handed this panel as a parameter;
            // other updates are handled by the panel's UpdateMission.
            if (single)
                map[m.group_id].UpdateMission(this, m, del);
            else
                UpdateMission(m, del);
        }

        public void UpdateMission(Beltefen.Mission m, bool del)
        {
            // Deleted or received missions lose their row, and this path expects the group id to
            // be in map, as the indexer throws otherwise. Rows added in the else branch are not
            // registered with the guide.
            if (del || m.received) // we suppose `received' value of `m' will only be set after client send SendMissionUpdate
            {
                GameObject.Destroy(map[m.group_id].gameObject);
                map.Remove(m.group_id);
            }
            else
            {
                if (map.ContainsKey(m.group_id))
                {
                    map[m.group_id].SetData(m);
                }
                else
                {
                    missionItemHandler h = NGUITools.AddChild(listRoot.gameObject, listItem).GetComponent<missionItemHandler>();
                    h.SetData(m);
                    map.Add(h.mission.group_id, h);
                }
            }

            // Flags the grid to lay out again, which later calls OnReposition and resets the
            // scroll bar.
            listRoot.repositionNow = true;
        }

        Dictionary<uint, missionItemHandler> map = new Dictionary<uint, missionItemHandler>();
    }
}
