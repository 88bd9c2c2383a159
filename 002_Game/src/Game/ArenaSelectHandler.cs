/*
 * Arena selection list. Each enable queues an ArenaStatisRequest for the next Update. The reply is
 * stored on the root, passed to the PVP panel, used to rebuild the boss entries, and paging is
 * then recalculated. Paging moves the scroll bar three entries per page and shows the arrows based
 * on its position. Enter clicks from the PVE, PVP and boss entries all reach OnEnterClicked, and
 * boss entries set the root's boss_id first.
 */
using UnityEngine;
using dorvaVik.Network;

namespace Game {
	public class ArenaSelectHandler : MonoBehaviour {
		public ArenaTypePve panelPve;
		public ArenaTypePvp panelPvp;
		public UIScrollView scrollView;
		public UIGrid listRoot;
		public UIScrollBar scrollBar;
		public GameObject listItem;

		public GameObject pageLeft;
		public GameObject pageRight;
		/// <summary>
		/// Must be assigned before enabling, since OnEnable copies it into both panels.
		/// </summary>
		public ArenaType.EnterHandler OnEnterClicked;
		int total_page;	// 总页数
		int total_element;	// 多少个条目
		int current_page;	// 当前页码

		bool need_req;
		arenaHandler _root;

		public void Init(arenaHandler root) {
			_root = root;
		}

		// Use this for initialization
		void Start () {
			Game.network.RegisterRequestReply (typeof(Beltefen.ArenaStatisRequest), typeof(Beltefen.ArenaStatisReply));
			UIEventListener.Get(pageLeft).onClick = OnPageLeftClicked;
			UIEventListener.Get(pageRight).onClick = OnPageRightClicked;
		}
		void OnPageLeftClicked (GameObject btn) {
			current_page--;
			if (current_page < 0)
				current_page = 0;
			UpdatePage (current_page);
		}
		void OnPageRightClicked (GameObject btn) {
			current_page ++;
			if (current_page >= total_page)
				current_page = total_page;
			UpdatePage (current_page);
		}
		/// <summary>
		/// With three or fewer entries nothing scrolls, and the arrows keep the state set by
		/// UpdatePageParam.
		/// </summary>
		void UpdatePage(int page) {
			if (total_element <= 3)
				return;
			// Each page moves three entries. Example: 7 entries on page 1 give 3 / 4 = 0.75.
			scrollBar.value = (float)(page * 3) / (total_element - 3);
			scrollView.UpdatePosition ();
			// The small margins absorb float error at either end of the scroll bar.
			pageLeft.SetActive (scrollBar.value > 0.001f);
			pageRight.SetActive (scrollBar.value < 0.999f);
		}
		void UpdatePageParam() {
			total_element = listRoot.transform.childCount;
			// Integer ceiling: 7 entries give 3 pages, 6 give 2.
			total_page = (total_element + 3 - 1) / 3;
			current_page = 0;
			pageLeft.SetActive (false);
			pageRight.SetActive (total_page > 1);
		}
		// Update is called once per frame
		void Update () {
			if(need_req) {
				need_req = false;
				Beltefen.ArenaStatisRequest req = new global::Beltefen.ArenaStatisRequest();
				Game.network.Send(req);
			}
		}

		void OnEnable() {
			listRoot.onReposition = OnReposition;
			panelPve.onEnterClicked = OnEnterClicked;
			panelPvp.onEnterClicked = OnEnterClicked;

			Game.network.Register<Beltefen.ArenaStatisReply> (onArenaStatisReply);

			// The request is sent by the next Update rather than here.
			need_req = true;
			UpdatePageParam ();
			Umeng.Analytics.PageBegin("ArenaSelect");
		}

		void OnDisable() {
			Game.network.UnRegister<Beltefen.ArenaStatisReply> (onArenaStatisReply);
			if (Game.guide != null) {
				// Treats all but two children as boss entries, matching the per-boss guide indices
				// registered in onArenaStatisReply.
				int count = listRoot.transform.childCount - 2;
				for (int i = 0; i < count; i++) {
					Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_BOSS + i);
				}
			}
			Umeng.Analytics.PageEnd("ArenaSelect");
		}

		void OnReposition() {
			scrollBar.value = 0;
			scrollView.ResetPosition ();
			if (Game.guide != null) {
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "arena_select");
			}
		}

		void onArenaStatisReply(Connection conn, Beltefen.ArenaStatisReply reply) {
			_root.arenaStatis = reply;

			panelPvp.SetData(reply);

			// Iterates backwards because detaching a child shifts the indices of the ones after
			// it.
			for (int i = listRoot.transform.childCount - 1; i >= 0; i--) {
				Transform ch = listRoot.transform.GetChild(i);
				if (ch.name == "ArenaTypeAncient") {
					ch.gameObject.SetActive(false);
					ch.parent = null;
					GameObject.DestroyObject(ch.gameObject);
				}
			}
			for (int i = 0; i < reply.bosses.Count; i++) {
				ArenaTypeAncient anc = NGUITools.AddChild (listRoot.gameObject, listItem).GetComponent<ArenaTypeAncient> ();
				anc.name = "ArenaTypeAncient";

				anc.SetData (reply.bosses [i]);

				// Each lambda captures its own anc, so the root receives the boss_id of the
				// clicked entry.
				anc.onEnterClicked = (type) => {
					_root.boss_id = anc.boss_id;
					OnEnterClicked(type);
				};

				if (Game.guide != null) {
					Game.guide.RegisterNoticeObject (GuideObjectIndex.GOI_HOME_ARENA_BOSS + i, anc.btnEnter.transform);
					if (i == 0) {
						// Only the first boss's status is passed to the guide.
						Game.guide.SetBossState (reply.bosses[i].boss_status == 1);
					}
				}
			}

			scrollBar.value = 0;
			listRoot.repositionNow = true;
			// Old boss entries were detached above, so total_element counts only current entries.
			UpdatePageParam ();
		}
	}
}
