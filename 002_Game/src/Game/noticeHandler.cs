/*
 * Shows a notice panel with up to four notice buttons, a detail area for the selected notice, and
 * a reward button driven by that notice's activity state. Opening the panel subscribes to notice
 * updates and runs one refresh, which fills the buttons from the notice list and selects the
 * first; later updates only refresh the selected notice's activity. Selecting a notice copies its
 * title and content into the detail labels and sets the reward button's text and enabled state.
 * The panel hides itself during a version check, and on disable it unsubscribes, destroys itself
 * and asks the player to process the PVP rank result.
 */
using System;
using UnityEngine;
using Beltefen;

namespace Game
{
    public class noticeHandler : MonoBehaviour
    {
        static string uiName = "NoticePanel";
        static bool destroyOnDisable = true;
        static noticeHandler _instance;
        public static noticeHandler instance
        {
            get
            {
                if (_instance == null)
                    _instance = Game.resource.AddPanel<noticeHandler>(uiName);
                return _instance;
            }
        }
        /// <summary>
        /// Lets callers test for an open panel without the instance getter creating one.
        /// </summary>
        public static bool hasInstance
        {
            get
            {
                return _instance != null;
            }
        }

        //close
        public GameObject btnClose;

        //detail
        public UILabel textTitle;
        public UILabel textContent;

        //footer
        public UILabel textSystemTime;

        //list
        public UIScrollView list;
        public UITable listRoot;
        public UIScrollBar listBar;
        /// <summary>
        /// Start wires a click handler on every entry, so none of them may be null.
        /// </summary>
        public noticeButtonHandler[] notices = new noticeButtonHandler[4];

        //reward
        public UIButtonTex btnReward;
        public UILabel textReward;

        //state
        public UILabel textState;

        //data////////////////////////////////////////////////////////////////
        noticeButtonHandler current_notice = null;

        // Use this for initialization
        void Start()
        {
            UIEventListener.Get(btnClose).onClick = OnCloseClicked;
            UIEventListener.Get(btnReward.gameObject).onClick = OnRewardClicked;
            for (int i = 0; i < notices.Length; ++i)
                UIEventListener.Get(notices[i].gameObject).onClick = OnNoticeClicked;
        }

        void Update()
        {
            // Closes the panel as soon as the resource manager reports a version check; the return
            // skips the clock update for this frame.
            if (gameObject.activeSelf && Game.resource.IsCheckVersion)
            {
                gameObject.SetActive(false);
                return;
            }

            if (Game.player != null)
            {
                // Adds the player's system time difference to local time; the "u" format prints
                // the yyyy-MM-dd HH:mm:ssZ pattern.
                DateTime now = DateTime.Now + Game.player.system_time_diff;
                textSystemTime.text = "系统时间：" + now.ToString("u");
            }
        }

        void OnNoticeUpdate()
        {
            // A null selection means this instance has not built its list yet, so the whole list
            // is rebuilt; once a notice is selected, updates only touch its activity.
            if (current_notice == null)
            {
                // update all notice
                for (int i = 0; i < Game.notice.notices.Count && i < notices.Length; ++i)
                {
                    // Indexes notices[] by Game.notice.notices position; notices beyond the
                    // button count are not shown.
                    notices[i].gameObject.SetActive(true);
                    notices[i].notice = Game.notice.notices[i];
                    Activity activity = Game.notice.GetActivity(Game.notice.notices[i].id);
                    // State 1 is the receivable state, so a button shows its reward marker only
                    // for a notice with an unclaimed reward.
                    notices[i].reward = activity == null ? false : (activity.state == 1);
                    notices[i].selected = false;
                }

                // hide other button
                for (int i = Game.notice.notices.Count; i < notices.Length; ++i)
                    notices[i].gameObject.SetActive(false);

                // select default notice
                current_notice = null;
                // Selecting the first notice fills the detail area and sets current_notice, so
                // later update events take the single-notice branch.
                if (Game.notice.notices.Count > 0)
                    OnNoticeClicked(notices[0].gameObject);

                // register reposition event
                listRoot.onReposition = OnReposition;
            }
            else
            {
                if (Game.notice.GetActivity(current_notice.notice.id) != null)  // only update current notice
                    UpdateActivity();
            }
        }
        void OnEnable()
        {
            Game.DoUiHelper(true, gameObject);
            Game.PushEscapeClicked(OnClose);

            Game.notice.onNoticeUpdate += OnNoticeUpdate;
            OnNoticeUpdate();

            Umeng.Analytics.PageBegin(uiName);
        }

        void OnDisable()
        {
            Game.DoUiHelper(false, gameObject);
            Game.PopEscapeClicked(OnClose);

            Game.notice.onNoticeUpdate -= OnNoticeUpdate;

            if (destroyOnDisable)
            {
                _instance = null;
                GameObject.DestroyObject(gameObject);
                Resources.UnloadUnusedAssets();
            }

            Game.player.ProcessPvpRankResult();

            Umeng.Analytics.PageEnd(uiName);
        }

        void OnReposition()
        {
            listBar.value = 0.0f;
            list.UpdatePosition();
        }

        void OnClose()
        {
            OnCloseClicked(btnClose);
        }

        void OnCloseClicked(GameObject btn)
        {
            gameObject.SetActive(false);
        }

        void UpdateActivity()
        {
            Activity activity = Game.notice.GetActivity(current_notice.notice.id);

            // The button starts enabled and is visible only when the notice has an activity; the
            // switch below then sets its text and enabled state.
            btnReward.isEnabled = true;
            btnReward.gameObject.SetActive(activity != null);

            if (activity != null)
            {
                switch (activity.state)
                {
                    case 0: // not finish
                        btnReward.isEnabled = false;
                        textReward.text = "未完成";
                        break;

                    case 1: // receivable
                        btnReward.isEnabled = true;
                        textReward.text = "领取";
                        break;

                    case 2: // received
                        btnReward.isEnabled = false;
                        textReward.text = "已领取";
                        break;
                    // Unknown states hide the button but leave it enabled.
                    default:
                        btnReward.isEnabled = true;
                        btnReward.gameObject.SetActive(false);
                        break;
                }

                // update progress
                textState.text = "当前进度：" + (activity.counter > activity.target ? activity.target : activity.counter) + "/" + activity.target;
            }

            // Keeps the button's reward marker in step with the activity, clearing it when the
            // notice has no activity.
            current_notice.reward = activity == null ? false : (activity.state == 1);
        }

        //Event Handler
        void OnNoticeClicked(GameObject btn)
        {
            noticeButtonHandler h = btn.GetComponent<noticeButtonHandler>();
            // Clicking the selected button again does nothing, so the detail labels and scroll
            // position stay as they are.
            if (h == current_notice)return;//duplicate

            // clear select state
            if (current_notice != null)
                current_notice.selected = false;

            // set select state
            current_notice = h;
            if (current_notice != null)
            {

                current_notice.selected = true;

                textTitle.text = current_notice.notice.title;
                textContent.text = current_notice.notice.content;

                UpdateActivity();
            }
            else
            {
                // A button without a noticeButtonHandler clears the selection, empties the detail
                // labels and hides the reward button.
                textTitle.text = textContent.text = null;
                btnReward.isEnabled = true;
                btnReward.gameObject.SetActive(false);
            }

            // Resets the scroll bar and requests a table layout, whose OnReposition callback, set
            // during the list rebuild, resets it again once layout finishes.
            listBar.value = 0.0f;
            listRoot.repositionNow = true;
        }

        void OnRewardClicked(GameObject btn)
        {
            if (current_notice != null)
                Game.notice.RequestReward(current_notice.notice.id);
        }
    }
}
