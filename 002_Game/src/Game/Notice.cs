/*
 * Keeps the client's notices and activities. Login notices come from XML, while player notices and
 * activities come from the server, and later server updates add, replace or delete entries by id.
 * Every server-driven change raises onNoticeUpdate, and the home notice panel opens once per batch
 * of new notices when nothing else blocks it. Activity rewards are claimed through RequestReward,
 * whose reply refreshes the activity and hands the reward to the bag. Init must run first, since
 * it creates both collections and registers the network handlers.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using Game;

namespace Game
{
    public class Notice
    {
        public ulong id;
        public string name;
        public string title;
        public string content;
        public Notice(Beltefen.Notice n)
        {
            this.id = n.id;
            this.name = n.name;
            this.title = n.title;
            this.content = n.content;
        }
        /// <summary>
        /// XML notices carry no id, so all of them get 0; the name, title and content attributes
        /// are required.
        /// </summary>
        public Notice(XmlNode data)
        {
            this.id = 0;
            this.name = data.Attributes["name"].Value;
            this.title = data.Attributes["title"].Value;
            this.content = data.Attributes["content"].Value;
        }
    }
    /// <summary>
    /// Activity snapshot copied from a server message. State 1 is the only state that
    /// GetActivityRewardCount counts and that RequestReward accepts.
    /// </summary>
    public class Activity
    {
        public ulong id;
        public int state;
        public ulong counter;
        public ulong target;
        public Activity(Beltefen.Activity a)
        {
            id = a.id;
            state = a.state;
            counter = a.counter;
            target = a.target;
        }
    }
    public class NoticeManager : IManager
    {
        public List<Notice> notices;
        public Dictionary<ulong, Activity> activities;
        /// <summary>
        /// Set when new player notices arrive, and cleared once CheckShowHomeNotice opens the
        /// panel.
        /// </summary>
        bool has_new_notice;
        
        public delegate void NoticeUpdateHandler();
        public event NoticeUpdateHandler onNoticeUpdate;

        public NoticeManager()
        {
        }

        public void Init()
        {
            notices = new List<Notice>();
            activities = new Dictionary<ulong, Activity>();
            Game.network.Register<Beltefen.NoticeUpdate>(OnNoticeUpdate);
            Game.network.Register<Beltefen.ActivityUpdate>(OnActivityUpdate);
            Game.network.Register<Beltefen.ActivityRewardReply>(OnActivityRewardReply);
            Game.network.RegisterRequestReply(typeof(Beltefen.ActivityRewardRequest), typeof(Beltefen.ActivityRewardReply));
        }

        public void Clear()
        {
            // Both parse methods call this, so each parse replaces the current data instead of
            // merging with it.
            notices.Clear();
            activities.Clear();
            has_new_notice = false;
        }

        public void ParseLoginNotice(XmlNodeList nlist)
        {
            Clear();
            // A null or empty list leaves no notices, so CheckShowLoginNotice shows nothing. Login
            // notices never set has_new_notice.
            if (nlist == null || nlist.Count == 0)
                return;

            for (int i = 0; i < nlist.Count; ++i)
            {
                Notice n = new Notice(nlist.Item(i));
                notices.Add(n);
            }
        }

        public bool CheckShowLoginNotice()
        {
            // The panel is shown only in the login procedure, only when no version check is
            // running, and only with notices loaded.
            if (Game.procedure.CurrentProcedure != "login")
                return false;
            if (Game.resource.IsCheckVersion)
                return false;
            if (notices.Count == 0)
                return false;
            
            noticeHandler.instance.gameObject.SetActive(true);
            return true;
        }

        public void ParsePlayerNotice(List<Beltefen.Notice> nlist, List<Beltefen.Activity> alist)
        {
            // Replaces all notices and activities with the server's lists, and any notice sets
            // has_new_notice. Activity ids must be unique within alist, since Dictionary.Add
            // throws on a repeated key.
            Clear();
            
            if (nlist != null && nlist.Count > 0)
            {
                for (int i = 0; i < nlist.Count; ++i)
                {
                    Notice n = new Notice(nlist[i]);
                    notices.Add(n);
                    has_new_notice = true;
                }
            }
            if (alist != null && alist.Count > 0)
            {
                for (int i = 0; i < alist.Count; ++i)
                {
                    Activity a = new Activity(alist[i]);
                    activities.Add(a.id, a);
                }
            }
        }

        public Activity GetActivity(ulong id)
        {
            if (activities.ContainsKey(id))
                return activities[id];
            return null;
        }

        static int CompareNotice(Notice l, Notice r)
        {
            // Sort comparison that puts higher ids first. With l.id 3 and r.id 7 it returns 7 - 3
            // = 4, so 3 sorts after 7.
            return (int)r.id - (int)l.id;
        }

        public int GetActivityRewardCount()
        {
            int ret = 0;
            foreach (var pair in activities)
            {
                if (pair.Value.state == 1)
                    ret++;
            }
            return ret;
        }

        public void RequestReward(ulong aid)
        {
            // Sends only for a known activity in state 1. Because Init registers the request type,
            // the waiting screen stays up until the reply arrives.
            if (!activities.ContainsKey(aid))
                return;
            Activity a = activities[aid];
            if (a.state != 1)
                return;
            Beltefen.ActivityRewardRequest req = new Beltefen.ActivityRewardRequest();
            req.aid = aid;
            Game.network.Send(req);
        }

        void OnActivityRewardReply(dorvaVik.Network.Connection conn, Beltefen.ActivityRewardReply reply)
        {
            // Result 57 does not take this failure branch: it goes on to process the reward and
            // then gets the extra notice at the end.
            if (reply.result != 0 && reply.result != 57)
            {
                //54	活动奖励领取失败
                //57	奖励背包已满
                //191	活动条件未达成
                if (reply.result == 54)
                    Game.MsgBox("活动奖励", "活动奖励获取失败，请稍后重试");
                else if (reply.result == 191)
                    Game.MsgBox("活动奖励", "活动奖励获取失败，活动条件还未达成");
                else
                    Game.MsgBox("活动奖励", "活动奖励获取失败，错误号：" + reply.result);
                Debug.Log("activity " + reply.aid + " reward failed:" + reply.result);
                return;
            }

            // Only activities already known are replaced; an unknown activity in the reply is
            // ignored.
            if (reply.activity != null && activities.ContainsKey(reply.activity.id))
            {
                activities[reply.activity.id] = new Activity(reply.activity);
                if (onNoticeUpdate != null)
                    onNoticeUpdate();
            }

            Game.bag.ProcessReward("activity", reply.reward, true);
            if (reply.result != 0)
            {
                Game.ShowNotice("背包满了", Color.yellow);
                Umeng.Analytics.Event("BagFull");
            }
        }

        void OnActivityUpdate(dorvaVik.Network.Connection conn, Beltefen.ActivityUpdate up)
        {
            // Adds each activity or replaces it by id, and listeners are notified even when the
            // list is empty.
            for (int i = 0; i < up.activity.Count; ++i)
            {
                Activity a = new Activity(up.activity[i]);
                if (activities.ContainsKey(a.id))
                    activities[a.id] = a;
                else
                    activities.Add(a.id, a);
            }
            if (onNoticeUpdate != null)
                onNoticeUpdate();
        }

        void OnNoticeUpdate(dorvaVik.Network.Connection conn, Beltefen.NoticeUpdate up)
        {
            // Each updated notice replaces the one with the same id, or is appended if no notice
            // has that id.
            for (int i = 0; i < up.update.Count; ++i)
            {
                Notice n = new Notice(up.update[i]);
                int j = 0;
                for (; j < notices.Count; ++j)
                {
                    if (notices[j].id == n.id)
                    {
                        notices[j] = n;
                        break;
                    }
                }
                if (j == notices.Count)
                    notices.Add(n);
                Debug.Log("add notice " + n.id);
            }
            // Sorting happens before deletions, and removing entries keeps the remaining order.
            notices.Sort(CompareNotice);
            for (int i = 0; i < up.del.Count; ++i)
            {
                ulong id = up.del[i];
                // Only the first notice with a matching id is removed.
                for (int j = 0; j < notices.Count; ++j)
                {
                    if (notices[j].id == id)
                    {
                        Debug.Log("del notice " + id);
                        notices.RemoveAt(j);
                        break;
                    }
                }
            }

            for (int i = 0; i < up.activity.Count; ++i)
            {
                Activity a = new Activity(up.activity[i]);
                if (activities.ContainsKey(a.id))
                    activities[a.id] = a;
                else
                    activities.Add(a.id, a);
            }
            for (int i = 0; i < up.del_activity.Count; ++i)
            {
                ulong id = up.del_activity[i];
                // Removing an unknown id does nothing.
                activities.Remove(id);
            }

            // A batch that only deletes does not set the flag, and neither does one that leaves no
            // notices.
            if (notices.Count > 0 && up.update.Count > 0)
                has_new_notice = true;
            
            if (onNoticeUpdate != null)
                onNoticeUpdate();

            // Tried after listeners run, so the panel opens right away when the home screen is
            // free.
            CheckShowHomeNotice();
        }

        public bool CheckShowHomeNotice()
        {
            // The panel opens only in the home procedure, only with unseen notices, and only when
            // no guide is running, no escape panel is open, no notice panel instance exists and
            // the loading screen is hidden. Clearing the flag afterwards stops it reopening until
            // new notices arrive.
            if (Game.procedure.CurrentProcedure != "home")
                return false;
            if (notices.Count == 0)
                return false;
            if (!has_new_notice)
                return false;
            if (Game.guide != null && Game.guide.IsGuiding)
                return false;
            if (Game.HasEscapePanel())
                return false;
            if (noticeHandler.hasInstance)
                return false;
            if (loadingHandler.loading.gameObject.activeSelf)
                return false;
            
            noticeHandler.instance.gameObject.SetActive(true);
            has_new_notice = false;
            return true;
        }
    }
}
