/*
 * Detail panel for one player record shown from the friend list or a search. SetData takes a
 * FriendDetailReply, caches its Friend record through Game.player, draws it with UpdateShow and
 * then writes the slave list and the trade history. UpdateShow also arms two countdowns, purchase
 * protection and post-battle rest, which Update advances each frame until they end. While enabled
 * the panel follows Game.player's friend updates for the shown player and closes on escape, and
 * its buttons ask friendHander to delete, free, buy or add that player.
 */
using UnityEngine;
using dorvaVik.Network;
using Beltefen;

namespace Game
{
    public class friendDetailHandler : MonoBehaviour {
        public UITextureDynamic texHead = null;
        public UILabel textName = null;
        public UILabel textState = null;
        public UILabel textMaster = null;
        public UILabel textMoney = null;
        public UILabel textGs = null;
        public UILabel textSlave = null;
        public UILabel textSlaves = null;
        public UIProgressBar progressLock = null;
        public UIProgressBar progressRest = null;
        public UILabel textLock = null;
        public UILabel textRest = null;

        public GameObject btnDelete = null;
        public GameObject btnOp = null;
        public GameObject btnClose = null;

        public UILabel textOp = null;

        public UILabel textHistory = null;

        /// <summary>
        /// Finish times are on the Time.realtimeSinceStartup clock; a finish time of 0 means no
        /// countdown is running.
        /// </summary>
        private float lock_finish_time = 0;
        private float lock_total_time = 0;

        private float rest_finish_time = 0;
        private float rest_total_time = 0;

        /// <summary>
        /// Set by SetData or by an FS_REQUESTED update; UpdateShow and the handlers read its fields
        /// directly, so SetData must run before them.
        /// </summary>
        public Friend _data = null;

        // Use this for initialization
        void Start () {
            UIEventListener.Get(btnDelete).onClick = OnDeleteClicked;
            UIEventListener.Get(btnOp).onClick = OnOpClicked;
            UIEventListener.Get(btnClose).onClick = OnCloseClicked;
        }

        // Update is called once per frame
        void Update () {

            // Example: total 600 and finish 150 seconds from now give left 150 and a bar at (600 -
            // 150) / 600 = 0.75.
            if (lock_finish_time > 0)
            {
                float left = lock_finish_time - Time.realtimeSinceStartup;
                if (left <= 0)
                {
                    left = 0;
                }
                progressLock.value = (lock_total_time - left) / lock_total_time;
                textLock.text = "购买保护：" + gladiatorShowPanel.GetProgressTimeString((uint)left);
                // After the frame that draws the full bar the countdown is reset to 0 and stops
                // updating.
                if (left <= 0)
                {
                    lock_finish_time = lock_total_time = 0;
                }
            }

            if (rest_finish_time > 0)
            {
                float left = rest_finish_time - Time.realtimeSinceStartup;
                if (left <= 0)
                {
                    left = 0;
                }
                progressRest.value = (rest_total_time - left) / rest_total_time;
                textRest.text = "战后修整：" + gladiatorShowPanel.GetProgressTimeString((uint)left);
                if (left <= 0)
                {
                    rest_finish_time = rest_total_time = 0;
                }
            }

        }

        void OnEnable()
        {
            Game.PushEscapeClicked(OnClose);
            Game.player.OnFriendUpdate += OnFriendUpdate;
        }

        void OnDisable()
        {
            Game.PopEscapeClicked(OnClose);
            Game.player.OnFriendUpdate -= OnFriendUpdate;
        }

        void OnFriendUpdate(ulong target, FriendState state, Friend data)
        {
            // Updates about other players are ignored.
            if (target != _data.guid)
            {
                return;
            }
            if (state==FriendState.FS_CONSTRUCT || state == FriendState.FS_DELETE || state == FriendState.FS_REQUEST
                || state == FriendState.FS_REQUESTED || state == FriendState.FS_UPDATE)
            {
                if (state == FriendState.FS_UPDATE && !Game.player.friends.ContainsKey(target))
                {
                    //只是对查找界面中某条查询记录的同步更新
                    Friend f = _data;
                    // f refers to the same object as _data, since Friend is a reference type, so
                    // these writes change the shown record.
                    f.money = data.money;
                    f.gs = data.gs;
                    f.owner = data.owner;
                    f.ownername = data.ownername;
                    f.level = data.level;
                    f.rest_time = data.rest_time;
                    f.lock_time = data.lock_time;
                    f.rest_total_time = data.rest_total_time;
                }
                if (state == FriendState.FS_REQUESTED)
                {
                    // A reply to a request replaces the record.
                    _data = data;
                }
                UpdateShow();
            }
        }

        void UpdateShow()
        {
            Friend data = _data;
            textName.text = data.name;
            // Gender 0 picks the first path; face is padded to two digits, so face 3 with gender 1
            // gives "HeadIcon/man03".
            texHead.texPath = string.Format((data.gender == 0 ? "HeadIcon/waman" : "HeadIcon/man") + "{0:d2}", data.face);
            textState.text = data.owner == 0 ? "自由身" : "奴隶";
            textMaster.text = data.owner == 0 ? "无" : data.ownername;
            textMoney.text = "" + data.money;
            // The shown gs value and the full protection time come from the friend_gladiator entry
            // looked up by data.gs, not from the record itself.
            friend_gladiator fg = Game.arena.GetFriendGladiator(data.gs);
            textGs.text = fg.gs.ToString();
            // rest_time is an absolute finish time on the same clock as Update; a past time shows
            // a full bar and zero time left.
            if (data.rest_time > Time.realtimeSinceStartup)
            {
                float left = data.rest_time - Time.realtimeSinceStartup;
                rest_finish_time = data.rest_time;
                // The rest total comes with the record, while the lock total below comes from the
                // looked-up entry.
                rest_total_time = data.rest_total_time;
                progressRest.value = (rest_total_time - left) / rest_total_time;
                textRest.text = "战后修整：" + gladiatorShowPanel.GetProgressTimeString((uint)left);
            }
            else
            {
                rest_finish_time = rest_total_time = 0;
                progressRest.value = 1;
                textRest.text = "战后修整：" + gladiatorShowPanel.GetProgressTimeString(0);
            }
            progressRest.ForceUpdate();
            if (data.lock_time > Time.realtimeSinceStartup)
            {
                float left = data.lock_time - Time.realtimeSinceStartup;
                lock_finish_time = data.lock_time;
                lock_total_time = fg.lock_time;
                progressLock.value = (lock_total_time - left) / lock_total_time;
                textLock.text = "购买保护：" + gladiatorShowPanel.GetProgressTimeString((uint)left);
            }
            else
            {
                lock_total_time = lock_finish_time = 0;
                progressLock.value = 1;
                textLock.text = "购买保护：" + gladiatorShowPanel.GetProgressTimeString(0);
            }
            progressLock.ForceUpdate();

            bool self = (data.guid == Game.player.guid);
            // Pronoun for the labels: first person for the viewer, otherwise chosen by gender.
            string prenom = self ? "我" : data.gender == 0 ? "她" : "他";
            bool friend = false;
            // Only a completed friendship (stored as FS_INFO) counts. Pending requests fall to the
            // non-friend branch.
            if (Game.player.friends.ContainsKey(data.guid) && Game.player.friends[data.guid].state == FriendState.FS_INFO)
            {
                friend = true;
            }
            btnDelete.SetActive(friend);
            btnOp.SetActive(true);
            if (friend)
            {
                // The label matches OnOpClicked: free when the viewer owns this player, buy
                // otherwise.
                textOp.text = (data.owner == Game.player.guid ? "释放" : "购买") + prenom;
            }
            else
            {
                // The add label is shown only for others with no entry at all; pending requests
                // fall through to the owner check.
                if (!self && !Game.player.friends.ContainsKey(data.guid))
                {
                    textOp.text = "加为好友";
                }
                else if (Game.player.owner != 0)
                {
                    textOp.text = "我要赎身";
                }
                else
                {
                    // With no action left the button is hidden.
                    btnOp.SetActive(false);
                }
            }
        }

        public void SetData(FriendDetailReply reply)
        {
            gameObject.SetActive(true);
            // The cached record is kept in _data so later updates and button actions use it.
            _data = Game.player.TryCacheFriendData(reply.f);
            UpdateShow();

            Friend data = _data;
            textSlaves.text = string.Empty;
            if (reply.slave != null)
            {
                for (int i = 0; i < reply.slave.Count; ++i)
                {
                    // One slave name per line.
                    textSlaves.text += reply.slave[i] + "\n";
                }
            }
            bool self = (data.guid == Game.player.guid);
            string prenom = self ? "我" : data.gender == 0 ? "她" : "他";

            textSlave.text = prenom + "的奴隶：";
            // The history block is wrapped in green NGUI color markup, closed after the loop.
            textHistory.text = prenom + "的买卖历史（最近5条）\n[00ff00]";
            string name = data.name;
            for (int i = 0; i < reply.history.Count; ++i)
            {
                FriendDetailReply.FriendBuyHisotry h = reply.history[i];
                string str;
                // Each entry is phrased from the role the shown player had: the one traded (who),
                // the previous owner (from) or the buyer; cost 0 means release, and who equal to
                // buyer means buying oneself free.
                if (h.who == name)
                {
                    if (h.cost == 0)
                    {
                        str = prenom + "被" + to_name(h.from) + "释放";
                    }
                    else
                    {
                        if (h.who == h.buyer)
                        {
                            str = prenom + "从" + to_name(h.from) + "手中花费金币" + h.cost + "赎身";
                        }
                        else
                        {
                            // An empty from means there was no previous owner, so the phrase
                            // naming one is left out.
                            str = prenom + "被" + to_name(h.buyer) + (h.from.Length == 0 ? string.Empty : "从" + to_name(h.from) + "手中")
                                + "花费金币" + h.cost + "购买";
                        }
                    }
                }
                else if (h.from == name)
                {
                    if (h.cost == 0)
                    {
                        str = prenom + "释放了" + to_name(h.who);
                    }
                    else
                    {
                        if (h.who == h.buyer)
                        {
                            str = to_name(h.buyer) + "从" + prenom + "手中花费金币" + h.cost + "赎身";
                        }
                        else
                        {
                            str = to_name(h.buyer) + "从" + prenom + "手中花费金币" + h.cost + "购买了" + to_name(h.who);
                        }
                    }
                }
                else if (h.buyer == name)
                {
                    if (h.who == h.buyer)
                    {
                        str = prenom + "从" + to_name(h.from) + "手中花费金币" + h.cost + "赎身";
                    }
                    else
                    {
                        str = prenom + (h.from.Length == 0 ? string.Empty : "从" + to_name(h.from) + "手中")
                            + "花费金币" + h.cost + "购买了" + to_name(h.who);
                    }
                }
                else
                {
                    // An entry in which the shown player has no role is logged and skipped.
                    Debug.LogError("invalid history " + name + "," + h.who + "," + h.from + "," + h.buyer + "," + h.duration + "," + h.cost);
                    continue;
                }
                // Each line starts with the age of the entry, a few spaces, then the sentence.
                str = to_duration_string(h.duration) + "   " + str + "\n";
                textHistory.text += str;
            }
            textHistory.text += "[-]";
        }

        string to_name(string name)
        {
            // The viewer's own name becomes the first-person pronoun.
            if (name ==Game.player.name)
            {
                return "我";
            }
            return name;
        }

        /// <summary>
        /// d is in minutes, with months counted as 30 days and years as 365. Example: 90 gives 1
        /// hour, 3000 gives 3000 / 60 / 24 = 2 days, 50000 gives 1 month.
        /// </summary>
        string to_duration_string(uint d)
        {
            if (d < 60)
            {
                return d + "分钟前";
            }
            if (d < 1440)
            {
                return (d / 60).ToString() + "小时前";
            }
            if (d < 43200)
            {
                return (d / 60 / 24).ToString() + "天前";
            }
            // 525600 minutes is 365 days; 43200 above is 30 days.
            if (d < 525600)
            {
                return (d / 60 / 24 / 30).ToString() + "月前";
            }
            return (d / 60 / 24 / 365).ToString() + "年前";
        }


        void OnClose()
        {
            OnCloseClicked(btnClose);
        }

        void OnCloseClicked(GameObject btn)
        {
            gameObject.SetActive(false);
        }

        void OnDeleteClicked(GameObject btn)
        {
            friendHander.instance.DeleteFriend(_data.guid);
        }
        void OnOpClicked(GameObject btn)
        {
            bool self = (_data.guid == Game.player.guid);
            bool friend = false;
            // Friend state is checked again at click time so the action follows the current list,
            // not the state when drawn.
            if (Game.player.friends.ContainsKey(_data.guid) && Game.player.friends[_data.guid].state == FriendState.FS_INFO)
            {
                friend = true;
            }
            if (friend)
            {
                if (_data.owner == Game.player.guid)
                {
                    friendHander.instance.FreeFriend(_data.guid);
                }
                else
                {
                    friendHander.instance.BuyFriend(_data.guid);
                }
            }
            else
            {
                if (self)
                {
                    // Only a viewer who has an owner can buy their own freedom; otherwise the
                    // click does nothing.
                    if (Game.player.owner != 0)
                    {
                        friendHander.instance.BuyFriend(_data.guid);
                    }
                }
                else
                {
                    // Players already in the list, including pending requests, are not added
                    // again.
                    if (!Game.player.friends.ContainsKey(_data.guid))
                    {
                        friendHander.instance.AddFriend(_data);
                    }
                }
            }
        }
    }
}
