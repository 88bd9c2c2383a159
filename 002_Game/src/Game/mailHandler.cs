/*
 * Shows a mail panel built from Game.player._mails. Each mail gets a list entry, and the details
 * pane shows the selected mail's title, content and up to four attachment slots. Opening the panel
 * subscribes to player mail updates, which can rebuild the list or redraw the selected mail. The
 * attachment slots and the receive-all button send ReceiveMailItem requests for the selected mail.
 * Closing unsubscribes, releases the escape handler and destroys the panel, so the next access to
 * instance builds a new one.
 */
#define debug

using UnityEngine;
using ProtoBuf;
namespace Game
{
	public class mailHandler : MonoBehaviour
	{
        private static mailHandler _instance;
        public static mailHandler instance
        {
            get
            {
                if (_instance == null)
                {
                    // Lazily creates the panel from the resource named by uiName. OnDisable clears
                    // _instance, so a closed panel is rebuilt here on next use.
                    _instance = Game.resource.AddPanel<mailHandler>(mailHandler.uiName);
                }
                return _instance;
            }
        }

        public UIButton btnClose;
        public UIButton btnReceiveAll;
        public UILabel textMailTitle;
        public UILabel textMailContent;
        /// <summary>
        /// Four fixed attachment slots; Start and ShowMail index 0 to 3, so all four entries must
        /// be assigned.
        /// </summary>
        public mailItemItem[] items = new mailItemItem[4];

        public UIGrid listRoot;
        public UIScrollView list;
        public UIScrollBar listBar;

        public GameObject prefabItem;
        private mailItem _currentSelectMail;

        public UIScrollView mailView;
        public UIScrollBar mailBar;
        public UITable mailRoot;

		void Start () 
		{
            UIEventListener.Get(btnClose.gameObject).onClick = OnCloseClicked;
            UIEventListener.Get(btnReceiveAll.gameObject).onClick = OnReceiveAllClicked;
            for (int i = 0; i < 4; ++i)
            {
                UIEventListener.Get(items[i].gameObject).onClick = OnMailItemItemClicked;
            }
		}
		void Update () {}

        private static string uiName = "Mail";
        /// <summary>
        /// Being true, closing the panel destroys it and unloads unused assets in OnDisable.
        /// </summary>
        private static bool destroyOnDisable = true;

        void OnCloseClicked(GameObject btn)
        {
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable, so only an open panel reacts to mail
            // changes.
            Game.player.onMailUpdate += OnMailUpdate;
            RefreshMailList();
            // While the panel is open, escape routes to OnClose; OnDisable pops the same delegate.
            Game.PushEscapeClicked(OnClose);
            Umeng.Analytics.PageBegin(mailHandler.uiName);
        }
        void OnDisable()
        {
            Game.player.onMailUpdate -= OnMailUpdate;
            Game.PopEscapeClicked(OnClose);
            if (destroyOnDisable)
            {
                _instance = null;
                GameObject.DestroyObject(gameObject);
                Resources.UnloadUnusedAssets();
            }
            Umeng.Analytics.PageEnd(mailHandler.uiName);
        }

        void OnClose()
        {
            OnCloseClicked(btnClose.gameObject);
        }

        void OnReposition()
        {
            listBar.value = 0;
            list.UpdatePosition();
        }

        void OnMailReposition()
        {
            mailBar.value = 0;
            mailView.UpdatePosition();
        }

        /// <summary>
        /// A null mail clears both labels and hides every slot. Otherwise the title and content are
        /// wrapped in an NGUI color tag.
        /// </summary>
        void ShowMail(Beltefen.Mail m)
        {
            if (m == null)
            {
                textMailTitle.text = null;
                textMailContent.text = null;
                for (int i = 0; i < 4; ++i)
                {
                    items[i].gameObject.SetActive(false);
                }
            }
            else
            {
                textMailTitle.text = "[000000]" + m.title + "[-]";
                textMailContent.text = "[000000]" + m.content + "[-]"; ;
                int cur = 0;
                // Fills slots only with attachments whose cfgindex is above zero, packing them to
                // the front. For example, cfgindex values [0, 5, 7] put item 1 in slot 0 and item
                // 2 in slot 1, and slots 2 and 3 are hidden below.
                for (int i = 0; i < m.item.Count && cur < 4; ++i)
                {
                    if (m.item[i].cfgindex > 0)
                    {
                        items[cur].gameObject.SetActive(true);
                        items[cur].SetData(m.item[i]);
                        ++cur;
                    }
                }
                for (; cur < 4; ++cur)
                {
                    items[cur].gameObject.SetActive(false);
                }
                // After the table lays out the content, OnMailReposition scrolls the content view
                // back to the top.
                mailRoot.repositionNow = true;
                mailRoot.onReposition = OnMailReposition;
            }
        }

        void RefreshMailList()
        {
            // Destroy takes effect after the current frame's update, so childCount does not shrink
            // while this loop runs.
            for (int i = 0; i < listRoot.transform.childCount; i++)
            {
                GameObject.Destroy(listRoot.transform.GetChild(i).gameObject);
            }
            _currentSelectMail = null;
            // Walks the mails from last to first, so the last mail appears at the top and is the
            // one selected. With three mails, index 2 is added first and shown.
            for (int i = Game.player._mails.Count - 1; i >= 0; i--)
            {
                Beltefen.Mail m = Game.player._mails[i];
                GameObject mail = NGUITools.AddChild(listRoot.gameObject, prefabItem);
                mailItem im = mail.GetComponent<mailItem>();
                UIEventListener.Get(mail).onClick = OnMailItemClicked;
                im.SetData(m);
                if (_currentSelectMail == null)
                {
                    _currentSelectMail = im;
                    _currentSelectMail.selected = true;
                    ShowMail(m);
                }
            }
            // Receive-all is only offered while at least one mail exists.
            if (Game.player._mails.Count > 0)
            {
                btnReceiveAll.gameObject.SetActive(true);
            }
            else
            {
                btnReceiveAll.gameObject.SetActive(false);
            }
            // With no mails, the details pane is cleared.
            if (_currentSelectMail == null)
            {
                ShowMail(null);
            }
            listRoot.repositionNow = true;
            listRoot.onReposition = OnReposition;
        }

        void OnMailUpdate(Beltefen.Mail m)
        {
            // A rebuild happens when the list emptied, the update carries no mail, or the mail has
            // nothing left. A rebuild resets the selection to the top entry.
            if (Game.player._mails.Count == 0 || m == null || m.left == 0)
            {
                RefreshMailList();
            }
            // Redraws the details when the updated mail is the selected one, so received
            // attachments disappear from the slots.
            if (_currentSelectMail != null && _currentSelectMail.mail == m)
            {
                ShowMail(m);
            }
        }

        void OnReceiveAllClicked(GameObject btn)
        {
            if (_currentSelectMail != null)
            {
                // Passes -1 instead of a bag position for the selected mail.
                Game.player.ReceiveMailItem(_currentSelectMail.mail.guid, -1);
            }
        }

        void OnMailItemItemClicked(GameObject btn)
        {
            if (_currentSelectMail != null)
            {
                mailItemItem it = btn.GetComponent<mailItemItem>();
                // Requests the single attachment at the clicked slot's bag position.
                Game.player.ReceiveMailItem(_currentSelectMail.mail.guid, it.item.bagpos);
            }
        }

        void OnMailItemClicked(GameObject btn)
        {
            mailItem m = btn.GetComponent<mailItem>();
            // Clicking the already selected entry changes nothing.
            if (m == _currentSelectMail)
            {
                return;
            }
            if (_currentSelectMail != null)
            {
                _currentSelectMail.selected = false;
            }
            _currentSelectMail = m;
            if (_currentSelectMail != null)
            {
                _currentSelectMail.selected = true;
            }
            ShowMail(_currentSelectMail != null ? _currentSelectMail.mail : null);
        }
    }
}
