/*
 * A closable panel listing the boss damage ranking. SetData clears the old rows and adds one
 * bossDamageRankItem per entry. On enable, the panel registers its close with Game's escape
 * handling and requests a grid reposition. The reposition callback resets the scroll bar.
 */
using UnityEngine;

namespace Game
{
    public class bossDamageRank : MonoBehaviour
    {
        public UIButton btnClose;
        public UIScrollView list;
        public UIGrid listRoot;
        public UnityEngine.GameObject listItme;
        public UIScrollBar listBar;

        void Start()
        {
            UIEventListener.Get(btnClose.gameObject).onClick = OnCloseClicked;
        }

        void Update()
        {

        }

        void OnEnable()
        {
            // Paired with PopEscapeClicked in OnDisable, so the back key closes the panel only
            // while it is active.
            Game.PushEscapeClicked(OnClose);
            list.UpdatePosition();
            listRoot.repositionNow = true;
            listRoot.onReposition = OnReposition;
        }

        void OnDisable()
        {
            Game.PopEscapeClicked(OnClose);
        }

        void OnClose()
        {
            OnCloseClicked(btnClose.gameObject);
        }

        void OnCloseClicked(UnityEngine.GameObject btn)
        {
            gameObject.SetActive(false);
        }

        public void SetData(Beltefen.BossInfoReply reply)
        {

            // Destroy is deferred until the end of the frame, so old rows are detached from the grid
            // before the new rows are added.
            for (int i = 0; i < listRoot.transform.childCount; i++)
                Destroy(listRoot.transform.GetChild(i).gameObject);
            listRoot.transform.DetachChildren();
            listRoot.repositionNow = true;

            // An empty or null ranking leaves the list empty.
            if (reply.rank == null || reply.rank.Count == 0)
                return;

            for (int i = 0; i < reply.rank.Count; i++)
            {
                bossDamageRankItem item = NGUITools.AddChild(listRoot.gameObject, listItme).GetComponent<bossDamageRankItem>();
                // Rank numbers come from position in the reply, starting at 1.
                item.SetData(reply.rank[i], (uint)(i + 1));
            }

            listRoot.onReposition = OnReposition;
        }
        void OnReposition()
        {
            listBar.value = 0.0f;
            list.UpdatePosition();
        }
    }
}
