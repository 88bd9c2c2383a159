/*
 * Runs the friend panel, a lazily created singleton that shows the player's own standing and lets
 * them add, delete, buy, redeem and free friends. Each action is checked locally against
 * Game.player data and usually confirmed in a message box before a request is sent. The replies
 * come back through handlers that are registered in OnEnable and removed in OnDisable. Those
 * handlers update Game.player's friend records, which raise the player events this panel listens
 * to. Start reads the price rates from config once per process, registers the request/reply pairs
 * and wires the click handlers. Disabling the panel destroys it and clears the singleton, so the
 * next access to instance builds a fresh one.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
    public class friendHander : MonoBehaviour
    {
        /// <summary>
        /// Serves as the panel resource name passed to AddPanel and as the page name reported to
        /// Umeng analytics in OnEnable and OnDisable.
        /// </summary>
        static string uiName = "FriendPanel";
        private static friendHander _instance;
        /// <summary>
        /// Nothing in this class changes this flag. While it is true, OnDisable destroys the panel
        /// object and nulls _instance.
        /// </summary>
        private static bool destroyOnDisable = true;
        public static friendHander instance
        {
            // Builds the panel on first access, and again after OnDisable has destroyed it and
            // cleared _instance.
            get {
                if (_instance == null) {
                    _instance = Game.resource.AddPanel<friendHander>(uiName);
                }
                return _instance;
            }
        }

        public UITextureDynamic texHead;
        public UILabel textName;
        public UIButtonTex btnMyHistory;
        public UILabel textState;
        public UILabel textMaster;
        public UILabel textMoney;
        public UILabel textGs;
        public UILabel textSlaveCount;
        public UIProgressBar progressProtected;
        public UILabel textProtected;

        public friendDetailHandler detail;
        /// <summary>
        /// Both arrays are indexed by (int)friendPageButton.Type, so OnPageClicked assumes the
        /// three enum values are 0, 1 and 2.
        /// </summary>
        public UIButtonTex[] pageBtns = new UIButtonTex[3];
        public GameObject[] pages = new GameObject[3];

        /// <summary>
        /// Holds a moment on the Time.realtimeSinceStartup clock. A value of zero means no
        /// protection countdown is running, and Update animates the bar only while it is positive.
        /// </summary>
        private float lock_finish_time;
        private float lock_total_time;
        
        /// <summary>
        /// This flag is static, so the config is read once per process and the rates are shared by
        /// every panel instance created later.
        /// </summary>
        static bool init_friend_treat_rate = false;
        /// <summary>
        /// These defaults stay in use when the config has no tax entry. Each rate multiplies the
        /// current price; for a price of 1000 they give a tax of 35, a friend profit of 10 and a
        /// previous-owner share of 50.
        /// </summary>
        static float friend_treat_tax_rate = 0.035f;
        static float friend_profit_rate = 0.01f;
        static float friend_last_owner_profit_rate = 0.05f;

        void Start()
        {
            if (!init_friend_treat_rate)
            {
                init_friend_treat_rate = true;
                string str = Game.framework.get_config("friend_treat_tax_rate");
                // Only the tax rate's entry is tested for emptiness. When it has a value, all
                // three rates are read from config and replace the defaults.
                if (str != string.Empty)
                {
                    friend_treat_tax_rate = (float)System.Convert.ToDouble(Game.framework.get_config("friend_treat_tax_rate"));
                    friend_profit_rate = (float)System.Convert.ToDouble(Game.framework.get_config("friend_profit_rate"));
                    friend_last_owner_profit_rate = (float)System.Convert.ToDouble(Game.framework.get_config("friend_last_owner_profit_rate"));
                }
            }

            // All three page buttons share one handler, which learns the chosen page from the
            // friendPageButton component on the clicked object.
            UIEventListener.Get(pageBtns[0].gameObject).onClick = OnPageClicked;
            UIEventListener.Get(pageBtns[1].gameObject).onClick = OnPageClicked;
            UIEventListener.Get(pageBtns[2].gameObject).onClick = OnPageClicked;
            UIEventListener.Get(btnMyHistory.gameObject).onClick = OnHistoryClicked;
            UIEventListener.Get(tipsLockTime).onClick = OnLockTimeTips;
            UIEventListener.Get(tipsRestTime).onClick = OnRestTimeTips;
            UIEventListener.Get(tipsPrice).onClick = OnPriceTips;
            UIEventListener.Get(tipsGs).onClick = OnGsTips;
            UIEventListener.Get(tipsSlaveCount).onClick = OnSlaveCountTips;

            // These pairings are made in Start rather than OnEnable, so they happen once for each
            // panel object that is created.
            Game.network.RegisterRequestReply(typeof(FriendDeleteRequest), typeof(FriendDeleteReply));
            Game.network.RegisterRequestReply(typeof(FriendBuyRequest), typeof(FriendBuyReply));
            Game.network.RegisterRequestReply(typeof(FriendFreeRequest), typeof(FriendFreeReply));
            Game.network.RegisterRequestReply(typeof(FriendDetailRequest), typeof(FriendDetailReply));
            Game.network.RegisterRequestReply(typeof(FriendJoinRequest), typeof(FriendJoinReply));
            Game.network.RegisterRequestReply(typeof(FriendConfirmRequest), typeof(FriendConfirmReply));

            // The guide hooks run only when a guide exists. The first two page buttons become its
            // highlight targets, and OnDisable unregisters them.
            if (Game.guide != null)
            {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_FRIEND_LIST, pageBtns[0].transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_FRIEND_SEARCH, pageBtns[1].transform);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "friend");
            }
            // Fills in the player's own info and the slave count before the first frame, because
            // the events that refresh them only fire on later changes.
            UpdateSelf();
            OnFriendGladiatorUpdate();
        }

        void OnLockTimeTips(GameObject btn)
        {
            // This tip depends on the friend detail currently loaded in the detail panel, so it
            // shows nothing until OnFriendDetail has supplied data. The gladiator's lock_time is
            // in seconds and is divided by 60 for the message; for example, 1800 gives 30.
            if (this.detail._data == null) return;
            friend_gladiator fg = Game.arena.GetFriendGladiator(this.detail._data.gs);
            if (fg == null) return;
            ShowTips(string.Format("再次被买为奴隶的最短间隔为{0}分钟，赎身后的保护时间为{0}分钟", fg.lock_time / 60));
        }

        void OnRestTimeTips(GameObject btn)
        {
            ShowTips("好友奴隶每次战斗结束需要时间休整，死亡后休整的时间更长");
        }

        void OnPriceTips(GameObject btn)
        {
            ShowTips("连续登陆和被买卖可以增加自己的身价");
        }

        void OnGsTips(GameObject btn)
        {
            ShowTips("连续登陆可以增加自己的战力指数");
        }

        void OnSlaveCountTips(GameObject btn)
        {
            ShowTips("您最多能拥有2名好友作为奴隶");
        }
        /// <summary>
        /// Remembers which collider opened the tooltip. Update hides the tooltip as soon as
        /// UICamera.lastHit points at a different collider.
        /// </summary>
        Collider tipsCollider = null;
        void ShowTips(string str)
        {
            // The collider of the click that triggered the tip handler anchors the tooltip's
            // position. If there is no collider, no tip is shown.
            tipsCollider = UICamera.lastHit.collider;
            if (tipsCollider != null)
            {
                this.textTips.gameObject.SetActive(true);
                this.textTips.text = str;
                this.textTips.transform.position = tipsCollider.transform.position;
            }
        }

        public GameObject tipsLockTime;
        public GameObject tipsRestTime;
        public GameObject tipsPrice;
        public GameObject tipsGs;
        public GameObject tipsSlaveCount;

        public GameObject spriteRequestNotify;
        public UILabel textRequestCount;
        public UILabel textTips;

        void Update()
        {
            // Worked example: with a total of 600 s, a finish time of 1000 and a current time of
            // 700, remain is 300 and the bar is (600-300)/600 = 0.5. Clamping remain at zero makes
            // the bar reach 1 and the label read zero before the countdown resets.
            if (lock_finish_time > 0)
            {
                float remain_time = lock_finish_time - Time.realtimeSinceStartup;
                if (remain_time <= 0)
                    remain_time = 0;
                this.progressProtected.value = (lock_total_time - remain_time) / lock_total_time;
                this.textProtected.text = "购买保护：" + gladiatorShowPanel.GetProgressTimeString((uint)remain_time);
                if (remain_time <= 0)
                {
                    // Resetting both values to zero stops further countdown work in later frames.
                    lock_total_time = lock_finish_time = 0;
                }
            }

            // Hides the tooltip once the player has clicked elsewhere.
            if (this.tipsCollider != null && this.tipsCollider != UICamera.lastHit.collider)
            {
                this.tipsCollider = null;
                this.textTips.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Starts at the enum's default value of 0, so the handler treats page 0 as the one shown
        /// at the beginning.
        /// </summary>
        private friendPageButton.Type _last_type;

        void OnPageClicked(GameObject btn)
        {
            friendPageButton fpb = btn.GetComponent<friendPageButton>();
            // Clicking the page that is already shown changes nothing.
            if (fpb.type != _last_type)
            {
                pages[(int)_last_type].gameObject.SetActive(false);
                pages[(int)fpb.type].gameObject.SetActive(true);

                // Only the newly selected button also gets its tweenTarget texture swapped to the
                // selected image.
                pageBtns[(int)_last_type].normalSprite = "UI/PageUnselect";
                pageBtns[(int)fpb.type].normalSprite = "UI/PageSelect";
                pageBtns[(int)fpb.type].tweenTarget.GetComponent<UITextureDynamic>().texPath =
                    "UI/PageSelect";

                _last_type = fpb.type;
            }
        }

        /// <summary>
        /// Shows the request badge with the pending count, or hides it when there are no pending
        /// requests.
        /// </summary>
        void onFriendReqUpdate()
        {
            if (Game.player.friend_request_count > 0)
            {
                spriteRequestNotify.SetActive(true);
                textRequestCount.text = Game.player.friend_request_count + "";
            }
            else
            {
                spriteRequestNotify.SetActive(false);
            }
        }

        /// <summary>
        /// Every registration here is undone in OnDisable. The badge is refreshed right away
        /// because the request count may have changed while the panel was hidden.
        /// </summary>
        void OnEnable()
        {
            Game.DoUiHelper(true, this.gameObject);
            Game.network.Register<FriendDeleteReply>(OnFriendDelete);
            Game.network.Register<FriendBuyReply>(OnFriendBuy);
            Game.network.Register<FriendFreeReply>(OnFriendFree);
            Game.network.Register<FriendDetailReply>(OnFriendDetail);
            Game.network.Register<FriendJoinReply>(OnFriendJoinReply);
            Game.player.OnFriendUpdate += OnFriendUpdate;
            Game.player.OnFriendGladiatorChanged += OnFriendGladiatorUpdate;
            Game.player.OnFriendRequestCountChanged += onFriendReqUpdate;
            onFriendReqUpdate();
            Umeng.Analytics.PageBegin(uiName);
        }

        void OnDisable()
        {
            Game.DoUiHelper(false, this.gameObject);
            Game.network.UnRegister<FriendDeleteReply>( OnFriendDelete);
            Game.network.UnRegister<FriendBuyReply>( OnFriendBuy);
            Game.network.UnRegister<FriendFreeReply>( OnFriendFree);
            Game.network.UnRegister<FriendDetailReply>( OnFriendDetail);
            Game.network.UnRegister<FriendJoinReply>( OnFriendJoinReply);
            Game.player.OnFriendUpdate -= OnFriendUpdate;
            Game.player.OnFriendGladiatorChanged -= OnFriendGladiatorUpdate;
            Game.player.OnFriendRequestCountChanged -= onFriendReqUpdate;
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_FRIEND_LIST);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_FRIEND_SEARCH);
                Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "friend");
            }
            // Destroying the panel and unloading unused assets frees its textures. A later access
            // to instance then reloads the panel.
            if (destroyOnDisable) {
                _instance = null;
                GameObject.DestroyObject(gameObject);
                Resources.UnloadUnusedAssets();
            }
            Umeng.Analytics.PageEnd(uiName);
        }

        /// <summary>
        /// Reacts only to update events about the player's own entry. Events about other friends do
        /// not change this header.
        /// </summary>
        void OnFriendUpdate(ulong target, FriendState state, Friend data)
        {
            if (target == Game.player.guid && state == FriendState.FS_UPDATE)
            {
                UpdateSelf();
            }
        }

        void OnFriendGladiatorUpdate()
        {
            // The limit of 2 is fixed in the display text and matches the slave-count tip.
            textSlaveCount.text = Game.player.friend_gladiator + "/2";
        }

        void UpdateSelf()
        {
            this.textName.text = Game.player.name;
            this.texHead.texPath = "HeadIcon/" + Game.player.head;
            // An owner of 0 means the player is free. Any other value means the player belongs to
            // owner_name.
            this.textState.text = Game.player.owner == 0 ? "自由身" : "奴隶";
            this.textMaster.text = Game.player.owner == 0 ? "无" : Game.player.owner_name;
            this.textMoney.text = Game.player.money + "";
            this.textGs.text = Game.arena.GetFriendGladiator(Game.player.gs).gs.ToString();

            friend_gladiator fg = Game.arena.GetFriendGladiator(Game.player.gs);

            // Game.player.lock_time is compared with realtimeSinceStartup, so it is treated as an
            // absolute time on that clock. The total duration comes from the gladiator table so
            // that the fraction of elapsed protection can be drawn.
            if (Game.player.lock_time > Time.realtimeSinceStartup)
            {
                this.lock_finish_time = Game.player.lock_time;
                this.lock_total_time = fg.lock_time;

                float remain_time = lock_finish_time - Time.realtimeSinceStartup;
                this.progressProtected.value = (lock_total_time - remain_time) / lock_total_time;
                this.textProtected.text = "购买保护：" + gladiatorShowPanel.GetProgressTimeString((uint)remain_time);
            }
            else
            {
                // With no active protection, the bar is full, the time reads zero and Update does
                // no countdown work.
                lock_finish_time = lock_total_time = 0;
                this.progressProtected.value = 1;
                this.textProtected.text = "购买保护：" + gladiatorShowPanel.GetProgressTimeString(0);
            }
            // Forces the progress bar to redraw at once instead of waiting for its own refresh.
            progressProtected.ForceUpdate();
        }

        /// <summary>
        /// AddFriend sets this field and the join reply consumes it. Only one pending add is
        /// tracked, so a second AddFriend before the reply arrives replaces the first target.
        /// </summary>
        Friend _op_target = null;
        void OnFriendJoinReply(dorvaVik.Network.Connection conn, FriendJoinReply reply)
        {
            // The target is taken and cleared before the switch, so failure results also release
            // it.
            Friend t = _op_target;
            _op_target = null;
            Debug.Log("friend join of " + reply.guid + " got result " + reply.result);
            // A result of 0 records the target as an outgoing request (FS_REQUEST) using the
            // Friend data kept from AddFriend. Code 160 and any unlisted code show the same
            // generic retry message.
            switch (reply.result)
            {
                case 0:
                    {
                        Game.player.UpdateFriend(reply.guid, FriendState.FS_REQUEST, t);
                        Umeng.Analytics.Event("FriendJoin");
                        break;
                    }
                case 160:
                    Game.MsgBox("好友添加", "好友添加失败，请稍后重试", Game.MessageType.INFO, null, "确定");
                    break;
                case 161:
                    Game.MsgBox("好友添加", "好友添加失败，您的好友列表已满", Game.MessageType.INFO, null, "确定");
                    break;
                case 162:
                    Game.MsgBox("好友添加", "好友添加失败，对方的好友列表已满", Game.MessageType.INFO, null, "确定");
                    break;
                case 163:
                    Game.MsgBox("好友添加", "好友添加失败，对方已请求您为好友，请到申请列表进行确认", Game.MessageType.INFO, null, "确定");
                    break;
                default:
                    Game.MsgBox("好友添加", "好友添加失败，请稍后重试", Game.MessageType.INFO, null, "确定");
                    break;
            }
        }

        /// <summary>
        /// On success, removes the friend from the player's records through UpdateFriend with
        /// FS_DELETE. Any other result shows a generic failure message.
        /// </summary>
        void OnFriendDelete(dorvaVik.Network.Connection conn, FriendDeleteReply reply)
        {
            Debug.Log("friend delete of " + reply.guid + " got result " + reply.result);
            switch (reply.result)
            {
                case 0:
                    {
                        Game.player.UpdateFriend(reply.guid, FriendState.FS_DELETE, null);
                        Umeng.Analytics.Event("FriendDelete");
                        break;
                    }
                default:
                    Game.MsgBox("好友删除", "好友删除失败，请稍后重试", Game.MessageType.INFO, null, "确定");
                    break;
            }
        }

        /// <summary>
        /// Handles both buying a friend and redeeming oneself; a reply guid equal to the player's
        /// own guid means redemption.
        /// </summary>
        void OnFriendBuy(dorvaVik.Network.Connection conn, FriendBuyReply reply)
        {
            Debug.Log("friend bub " + reply.guid + " got result " + reply.result + " cost "+reply.coin);
            switch (reply.result)
            {
                case 0:
                    {
                        // On success, reply.coin is subtracted from the player's coins, and the
                        // purchase message reports the same value as the friend's new price. The
                        // success message appears only when the guid is a key in the friends map.
                        if (reply.coin > 0)
                        {
                            Game.player.coin -= reply.coin;
                            if (Game.player.friends.ContainsKey(reply.guid))
                            {
                                if (reply.guid != Game.player.guid)
                                {
                                    Friend _f = Game.player.friends[reply.guid];
                                    Game.MsgBox("好友购买", "购买成功！[00ff00]"+_f.name + "[-]身价涨到了" + reply.coin, Game.MessageType.INFO, null, "确定");
                                    Umeng.Analytics.Event("BuyFriend");
                                }
                                else
                                {
                                    Game.MsgBox("自我赎身", "赎身成功！您现在是自由身了", Game.MessageType.INFO, null, "确定");
                                    Umeng.Analytics.Event("BuySelf");
                                }
                            }
                        }

                        // A successful purchase can include the bought gladiator, which is added
                        // to the player's roster.
                        if (reply.glad != null)
                        {
                            Game.player.AddFriendGlad(reply.glad);
                        }

                        if (Game.player.friends.ContainsKey(reply.guid))
                        {
                            Friend f = Game.player.friends[reply.guid];

                            // This runs for self-redemption too, because the player's own guid can
                            // be a key here. A bought friend gets the player as owner; a redeemed
                            // self entry gets no owner.
                            f.owner = reply.guid != Game.player.guid ? Game.player.guid : 0;
                            f.ownername = reply.guid != Game.player.guid ? Game.player.name : null;
                            f.money = reply.coin > 0 ? reply.coin : f.money;
                            // Adds the current realtimeSinceStartup to the relative protection
                            // time from the server, so the stored value can be compared directly
                            // with the clock in BuyFriend. For example, 600 s received at time 100
                            // is stored as 700.
                            f.lock_time = reply.lock_time + (uint)Time.realtimeSinceStartup;

                            Game.player.UpdateFriend(f.guid, FriendState.FS_UPDATE, f);
                        }

                        // 在新手引导中BUY奴隶
                        if (Game.guide != null)
                        {
                            Game.guide.OnGuideEvent(GuideEvent.GE_FRIEND_BUYED, null);
                        }

                        break;
                    }
                // Each non-zero code maps to its own failure message. Codes 164 and 50 choose the
                // wording by whether the guid is the player's own.
                case 165:
                    Game.MsgBox("好友购买", "好友购买失败，不能购买非好友", Game.MessageType.INFO, null, "确定");
                    break;
                case 166:
                    Game.MsgBox("好友购买", "好友购买失败，最多只能拥有2名好友奴隶", Game.MessageType.INFO, null, "确定");
                    break;
                case 167:
                    Game.MsgBox("自我赎身", "您目前不是好友的奴隶，不能进行赎身", Game.MessageType.INFO, null, "确定");
                    break;
                case 164:
                    if (reply.guid != Game.player.guid)
                    {
                        Game.MsgBox("好友购买", "好友购买失败，好友处在购买保护期中，不能进行购买", Game.MessageType.INFO, null, "确定");
                    }
                    else
                    {
                        Game.MsgBox("自我赎身", "自我赎身失败，当前处在购买保护期中，不能进行赎身", Game.MessageType.INFO, null, "确定");
                    }
                    break;
                case 56:
                    Game.MsgBox("好友购买", "好友购买失败，无法拥有更多角斗士", Game.MessageType.INFO, null, "确定");
                    break;
                case 50:
                    if (reply.guid != Game.player.guid)
                    {
                        Game.MsgBox("好友购买", "好友购买失败，金币不足，无法购买", Game.MessageType.INFO, null, "确定");
                    }
                    else
                    {
                        Game.MsgBox("自我赎身", "自我赎身失败，金币不足，无法进行赎身",  Game.MessageType.INFO, null, "确定");
                    }
                    break;
                default:
                    Game.MsgBox("好友购买", "好友购买失败，请稍后重试", Game.MessageType.INFO, null, "确定");
                    break;
            }
        }

        /// <summary>
        /// On success, the freed gladiator is removed by glad_guid before the friend lookup, so it
        /// is removed even when the friend entry is missing. The entry's owner and rest timers are
        /// then cleared.
        /// </summary>
        void OnFriendFree(dorvaVik.Network.Connection conn, FriendFreeReply reply)
        {
            Debug.Log("friend free " + reply.guid + " got result " + reply.result);
            switch (reply.result)
            {
                case 0:
                    {
                        Game.player.RemoveFriendGlad(reply.glad_guid);

                        if (Game.player.friends.ContainsKey(reply.guid))
                        {
                            Friend f = Game.player.friends[reply.guid];
                            f.owner = 0;
                            f.ownername = null;
                            f.rest_time = 0;
                            f.rest_total_time = 0;
                            Game.player.UpdateFriend(f.guid, FriendState.FS_UPDATE, null);

                            Game.MsgBox("好友释放", "[00ff00]"+f.name+ "[-]现在是自由身了", Game.MessageType.INFO, null, "确定");
                        }
                        Umeng.Analytics.Event("FriendFree");
                        break;
                    }
                case 167:
                    Game.MsgBox("好友释放", "好友释放失败，好友不是您的奴隶，无法进行释放", Game.MessageType.INFO, null, "确定");
                    break;
                default:
                    Game.MsgBox("好友释放", "好友释放失败，请稍后重试", Game.MessageType.INFO, null, "确定");
                    break;
            }
        }

        /// <summary>
        /// A reply with no friend data is treated as a failure. Otherwise the whole reply goes to
        /// the detail panel, whose data OnLockTimeTips later reads.
        /// </summary>
        void OnFriendDetail(dorvaVik.Network.Connection conn, FriendDetailReply reply)
        {
            if (reply.f == null)
            {
                Game.MsgBox("好友详情", "获取好友详情失败，请稍后重试", Game.MessageType.INFO, null, "确定");
                return;
            }
            detail.SetData(reply);
        }

        /// <summary>
        /// The answer arrives asynchronously through OnFriendDetail while the panel is enabled.
        /// </summary>
        public void QueryFriendDetail(ulong guid)
        {
            FriendDetailRequest request = new FriendDetailRequest();
            request.guid = guid;
            Game.network.Send(request, 20, null);
        }

        /// <summary>
        /// The player's own history is shown by requesting the detail for the player's own guid.
        /// </summary>
        void OnHistoryClicked(GameObject btn)
        {
            QueryFriendDetail(Game.player.guid);
        }

        /// <summary>
        /// Ignores the player's own guid. If the target already has an entry, its state picks a
        /// message and no request is sent. Otherwise the target is stored in _op_target for the
        /// join reply.
        /// </summary>
        public void AddFriend(Friend target)
        {
            if (target.guid == Game.player.guid)
                return;
            if (Game.player.friends.ContainsKey(target.guid))
            {
                Friend t = Game.player.friends[target.guid];
                switch (t.state)
                { 
                    case FriendState.FS_INFO:
                        Game.MsgBox("好友添加", "好友添加失败，对方已是您的好友", Game.MessageType.INFO, null, "确定");
                        return;
                    case FriendState.FS_REQUEST:
                        Game.MsgBox("好友添加", "好友添加失败，您已申请添加对方为好友，请勿重复申请", Game.MessageType.INFO, null, "确定");
                        return;
                    case FriendState.FS_REQUESTED:
                        Game.MsgBox("好友添加", "好友添加失败，对方已申请添加您为好友", Game.MessageType.INFO, null, "确定");
                        return;
                    default:
                        Game.MsgBox("好友添加", "好友添加失败，请稍后重试", Game.MessageType.INFO, null, "确定");
                        return;
                }
                    
            }

            _op_target = target;
            FriendJoinRequest request = new FriendJoinRequest();
            request.guid = _op_target.guid;
            Game.network.Send(request, 20, null);
        }

        /// <summary>
        /// Does nothing for unknown guids. For a known friend, it sends the delete request only
        /// after the player answers YES in the confirmation box.
        /// </summary>
        public void DeleteFriend(ulong target)
        {
            if (!Game.player.friends.ContainsKey(target))
                return;
            Friend t = Game.player.friends[target];
            if (t != null)
            {
                Game.MsgBox("好友删除", "您是否要删除好友[00ff00]" + t.name + "[-]，这将解除双方的好友关系", Game.MessageType.ASK, (type) =>
                {
                    if (type == MessageBox.ButtonType.YES)
                    {
                        FriendDeleteRequest request = new FriendDeleteRequest();
                        request.guid = target;
                        Game.network.Send(request, 20, null);
                    }
                }, "确定");
            }
        }

        /// <summary>
        /// Builds the price breakdown and total cost, checks the player's coins and asks for
        /// confirmation before sending the request. Redeeming oneself is refused for a player who
        /// is not owned or who is under purchase protection.
        /// </summary>
        public void BuyFriend(ulong target)
        {
            string title, message, sub_message;
            ulong c_pri = 0, coin = 0;
            int profit = 0, last_owner_profi = 0, treat_tax = 0;

            // 自己赎身
            if (target == Game.player.guid)
            {
                if (Game.player.owner == 0)
                {
                    Game.MsgBox("自我赎身", "您当前不是奴隶，无需赎身", Game.MessageType.INFO, null, "确定");
                    return;
                }

                if (Game.player.lock_time > Time.realtimeSinceStartup)
                {
                    Game.MsgBox("自我赎身", "您当前处于购买保护期中，无法进行赎身", Game.MessageType.INFO, null, "确定");
                    return;
                }
                title = "自我赎身";
                message = "您想给自己赎身？需要花费";
                // For redemption, the price is the player's own money, and profit and the
                // previous-owner share are zero. The tax is still counted in total_cost, so a
                // price of 1000 shows a new price of 1000 but costs 1035 with the default rate.
                c_pri = Game.player.money;
                profit = 0;
                last_owner_profi = 0;
                treat_tax = Mathf.FloorToInt(c_pri * friend_treat_tax_rate);
                coin = c_pri;
            }
            else
            {
                if (!Game.player.friends.ContainsKey(target))
                    return;
                Friend t = Game.player.friends[target];

                // Buying is refused while the friend's absolute lock_time still lies ahead on the
                // realtimeSinceStartup clock.
                if (t.lock_time > Time.realtimeSinceStartup)
                {
                    Game.MsgBox("好友购买", "您的好友目前在购买保护期中，无法进行购买", Game.MessageType.INFO, null, "确定");
                    return;
                }

                // Buying is also refused when the player already holds the maximum number of
                // warrior gladiators that GetMaxGladiator returns.
                if (Game.player.GetGladiatorTypeCount(Beltefen.Gladiatus.Type.WARRIOR) >= Game.player.GetMaxGladiator(Beltefen.Gladiatus.Type.WARRIOR, 0))
                {
                    Game.MsgBox("好友购买", "已到达最大角斗士数，请转职为其他职业后再来购买。",  Game.MessageType.INFO, null, "确定");
                    return;
                }

                title = "好友购买";
                message = "您想购买好友[00ff00]" + t.name + "[-]为奴？需要花费";
                c_pri = t.money;
                treat_tax = Mathf.FloorToInt(c_pri * friend_treat_tax_rate);
                profit = Mathf.FloorToInt(c_pri * friend_profit_rate);
                // The previous owner is paid only when the friend currently has an owner.
                if (t.owner != 0)
                {
                    last_owner_profi = Mathf.FloorToInt(c_pri * friend_last_owner_profit_rate);
                }
                // Worked example with the default rates: an owned friend priced at 1000 costs 1000
                // + 10 + 50 + 35 = 1095, and the breakdown lists that figure as the new price.
                coin = c_pri + (uint)profit + (uint)last_owner_profi + (uint)treat_tax;
            }

            sub_message = "当前身价   " + c_pri + "\n";
            sub_message += "好友收益   " + profit + "\n";
            sub_message += "原主人收益 " + last_owner_profi + "\n";
            sub_message += "人口交易税 " + treat_tax + "\n";
            sub_message += "---------------------------\n";
            sub_message += "新身价     " + coin;

            // The coin check runs locally before the confirmation box. The server can still refuse
            // with code 50, which OnFriendBuy reports.
            ulong total_cost = c_pri + (uint)profit + (uint)last_owner_profi + (uint)treat_tax;

            if (total_cost > Game.player.coin)
            {
                Game.MsgBox(title, target == Game.player.guid ? "金币不足，无法赎身" : "金币不足，无法购买好友", Game.MessageType.INFO, null, "确定");
                return;
            }

            // The box shows the breakdown and the total in coins, and the buy request is sent only
            // when the player answers YES.
            Game.MsgBoxWithMoney(title, message, sub_message, Game.MessageType.ASK, Game.MoneyType.COIN, (uint)total_cost, (type) =>
            {
                if (type == MessageBox.ButtonType.YES)
                {
                    FriendBuyRequest request = new FriendBuyRequest();
                    request.guid = target;
                    Game.network.Send(request, 20, null);
                }
            }, "确定");
        }

        /// <summary>
        /// Only the friend's current owner may free them. The request is sent after the player
        /// confirms, and freeing refunds nothing.
        /// </summary>
        public void FreeFriend(ulong target)
        {
            if (!Game.player.friends.ContainsKey(target))
                return;
            Friend t = Game.player.friends[target];
            if (t.owner != Game.player.guid)
            {
                Game.MsgBox("好友释放", "您当前不是该好友的主人，无法释放好友", Game.MessageType.INFO, null, "确定");
                return;
            }
            Game.MsgBox("好友释放", "您要免费释放[00ff00]" + t.name + "[-]？\n您将无法获得购买该好友时支付的金币", Game.MessageType.ASK, (type) =>
            {
                if (type == MessageBox.ButtonType.YES)
                {
                    FriendFreeRequest request = new FriendFreeRequest();
                    request.guid = target;
                    Game.network.Send(request, 20, null);
                }
            }, "确定");
        }
    }
}
