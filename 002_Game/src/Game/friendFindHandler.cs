/*
 * Friend search panel with four result rows. The first Update sends one refresh request, and both
 * that request and a name search are answered with FriendResult, which fills rows from the top and
 * hides the rest. searchName remembers the last searched name, so an empty answer to a search, but
 * not to a refresh, shows a not-found notice. While enabled the panel also redraws rows on
 * Game.player friend updates and points the guide at the first row's add button.
 */
using UnityEngine;
using dorvaVik.Network;
using Beltefen;

namespace Game
{
    public class friendFindHandler : MonoBehaviour {

        public UIInput inputName = null;
        public UIButtonTex btnSearch = null;
        public UIButtonTex btnRefresh = null;

        public UILabel textSearchNotice = null;

        /// <summary>
        /// Rows are filled from index 0 without gaps, which RefreshData relies on.
        /// </summary>
        public friendFindItem[] items = new friendFindItem[4];

        /// <summary>
        /// Never reset, so the automatic refresh happens once per component, not on each enable.
        /// </summary>
        private bool haveContent = false;
        private string searchName = null;

        // Use this for initialization
        void Start () {
            Game.network.RegisterRequestReply(typeof(FriendSearch), typeof(FriendResult));
            Game.network.RegisterRequestReply(typeof(FriendRefresh), typeof(FriendResult));
            UIEventListener.Get(btnSearch.gameObject).onClick = OnSearchClicked;
            UIEventListener.Get(btnRefresh.gameObject).onClick = OnRefreshClicked;
        }

        // Update is called once per frame
        void Update () {
            if (!haveContent)
            {
                // Set before sending so the request goes out on one frame only.
                haveContent = true;
                FriendRefresh req = new FriendRefresh();
                Game.network.Send(req, 20, null);
            }
        }

        void OnEnable()
        {
            Game.player.OnFriendUpdate += OnFriendUpdate;
            Game.network.Register<FriendResult>(OnFriendResult);
            if (Game.guide != null)
            {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_FRIEND_ADD, items[0].btnAdd.transform);
            }
            searchName = null;
            // On later enables the rows from the last result are drawn again from their stored
            // data; no request is sent.
            if (haveContent)
            {
                RefreshData();
            }
        }

        void OnDisable()
        {
            Game.player.OnFriendUpdate -= OnFriendUpdate;
            Game.network.UnRegister<FriendResult>(OnFriendResult);
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_FRIEND_ADD);
            }
        }

        void OnFriendResult(Connection conn, FriendResult result)
        {
            textSearchNotice.text = null;
            // At most four friends are shown; each record is cached through Game.player first.
            for (int i = 0; i < result.friends.Count && i<4; ++i)
            {
                items[i].gameObject.SetActive(true);
                items[i].SetData(Game.player.TryCacheFriendData(result.friends[i]));
            }
            // Rows past the result count are hidden; with four or more results none are.
            for (int i = result.friends.Count; i < 4; ++i)
            {
                items[i].gameObject.SetActive(false);
            }
            // searchName is null after a refresh, so an empty refresh result shows no notice;
            // clearing it makes the notice appear once per search.
            if (result.friends.Count == 0 && searchName!=null)
            {
                textSearchNotice.text = "不存在名为\"" + searchName + "\"的玩家";
                searchName = null;
            }
            if (Game.guide != null)
            {
                // The guide hears about the panel when results arrive, not when it is enabled.
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "friend_search");
            }
        }

        void RefreshData()
        {
            for (int i = 0; i < items.Length; ++i)
            {
                if (items[i].gameObject.activeSelf)
                {
                    items[i].SetData(items[i]._data);
                }
                else
                {
                    // The first hidden row ends the pass, as rows are filled from the top.
                    break;
                }
            }
        }

        void OnFriendUpdate(ulong guid, FriendState state, Friend data = null)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                if (items[i]._data.guid == guid)
                {
                    // An update with no data redraws the row from the record it already holds.
                    items[i].SetData(data == null ? items[i]._data : data);
                    break;
                }
            }
        }

        void OnSearchClicked(GameObject btn)
        {
            // Names must have at least two characters and contain no space or listed punctuation;
            // either failure shows a box and sends nothing.
            if (inputName.value.Length < 2)
            {
                Game.MsgBox("好友查询", "查询好友姓名不能少于两个字符，请确认输入", Game.MessageType.INFO, null, "确定");
                return;
            }
            if (inputName.value.IndexOfAny(new char[]{' ','\\','\'','"','.',',',';',':','?'}) >=0)
            {
                Game.MsgBox("好友查询", "名称中禁止出现空格及以下字符\n \\ ' \" . , ; : ?", Game.MessageType.INFO, null, "确定");
                return;
            }
            FriendSearch req = new FriendSearch();
            // Stored before sending so OnFriendResult can name it if nothing is found.
            searchName = req.name = inputName.value;
            Game.network.Send(req, 20, null);
            Umeng.Analytics.Event("FriendSearch");
        }

        void OnRefreshClicked(GameObject btn)
        {
            // Cleared so an empty result is not reported as a failed search.
            searchName = null;
            FriendRefresh req = new FriendRefresh();
            Game.network.Send(req, 20, null);
            Umeng.Analytics.Event("FriendRefresh");
        }
    }

}
