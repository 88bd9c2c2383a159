/*
 * Drives the daily arena PVP ranking screen. Enabling registers the reply handlers and the
 * player's rank-notify event, and each notify refreshes the player's stats and sets need_request
 * so the next Update sends one ArenaInfoRequest. The ArenaRoster reply rebuilds the list from
 * prefab rows, scrolls to the player's row, fills the three reward slots and starts the round
 * countdown that Update redraws every frame. Viewing another player sends an
 * ArenaRosterInfoRequest whose reply goes to the root arenaHandler, and a PvpRewardReply resets
 * the reward area after a claim.
 */
using UnityEngine;
using System;
using dorvaVik.Network;

namespace Game {
	public class ArenaPvpRankListHandler : MonoBehaviour {

		public UIButton btnBack;
		public UIButtonTex btnReward;
		public UILabel textRewardBtn;
		public UIButton btnTeamManager;
		public UILabel textRank;
		public UILabel textBattleWinCount;		// 胜利场数
		public UILabel textBattleFailedCount;	// 失败场数
		public UILabel textBattleWinRate;		// 胜率
		public UILabel textBattleStreakWinCount;		// 连胜场次

		public UITextureDynamic spriteHeadIcon;	// 头像

		public UIGrid listRoot;
		public UIScrollView list;
		public UIScrollBar listBar;
		public GameObject prefabItem;

		// 排行榜
		public UILabel textRewardInfo;
		/// <summary>
		/// Three slots are assumed: the reward fill loops in OnArenaRoster index up to 2, so this
		/// array needs at least three entries.
		/// </summary>
		public ArenaRankRewardItemHandler[] rewardItem = new ArenaRankRewardItemHandler[3];
		public UILabel textRewardTips;
		/// <summary>
		/// Collider of the reward slot whose tip is open, or null when none is; Update closes the
		/// tip once the last hit is another collider.
		/// </summary>
		Collider tipsCollider;

		// 倒计时
		public UIProgressBar progressCountDown;
		public UILabel textCountDown;
		public UILabel textRewardCountDown;
		uint pvp_rank_index;		// 排名回合id
		/// <summary>
		/// Seconds in one round, used only as the denominator of the countdown progress bar.
		/// </summary>
		float rankTotalTime = 6900f;		// 一轮时间
		/// <summary>
		/// Wall-clock end of the round, computed in OnArenaRoster and shown by OnRewardClicked when
		/// nothing can be claimed.
		/// </summary>
		DateTime pvp_rank_over_time;
		/// <summary>
		/// Holds an absolute realtimeSinceStartup deadline; 0 means no countdown, so Update skips
		/// drawing.
		/// </summary>
		float rankOverTime;		// 到时间的秒数 (rank_time - realtimeSinceStartup)

		public UIButton btnPvpRewardTips;
		public ArenaPvpRewardTips arenaPvpRewardTips;

		arenaHandler _root;

		/// <summary>
		/// Set by OnPvpRankNotify and consumed by Update, so several notifies in one frame still
		/// send only one request.
		/// </summary>
		bool need_request;

		void Start() {
			UIEventListener.Get (btnBack.gameObject).onClick = OnBackClicked;
			UIEventListener.Get (btnReward.gameObject).onClick = OnRewardClicked;
			UIEventListener.Get (btnTeamManager.gameObject).onClick = OnTeamManagerClicked;
            UIEventListener.Get(btnPvpRewardTips.gameObject).onClick = OnPvpRewardTipsClicked;
			for (int i = 0; i < rewardItem.Length; i++) {
				UIEventListener.Get(rewardItem[i].gameObject).onClick = OnRewardItemClicked;
			}

			// Pairs each request type with the reply type it expects on the shared network object.
			Game.network.RegisterRequestReply (typeof(Beltefen.ArenaInfoRequest), typeof(Beltefen.ArenaRoster));
			Game.network.RegisterRequestReply (typeof(Beltefen.ArenaRosterInfoRequest), typeof(Beltefen.ArenaRosterInfoReply));
		}

		void Update() {
			if (need_request) {
				need_request = false;

				Beltefen.ArenaInfoRequest req = new global::Beltefen.ArenaInfoRequest ();
				req.type = global::Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY;
				Game.network.Send (req);
			}

			// A tap anywhere other than the open slot hides the tip.
			if (tipsCollider != null && tipsCollider != UICamera.lastHit.collider) {
				textRewardTips.gameObject.SetActive(false);
				tipsCollider = null;
			}

			if (rankOverTime > 0) {
				// Holds seconds remaining despite its name. Example: deadline 1000 and now 400
				// give 600, so the bar shows (6900 - 600) / 6900, about 0.91.
				float passed = rankOverTime - Time.realtimeSinceStartup;
				// Clamping and zeroing the deadline draws 0 once, then stops further countdown
				// updates.
				if (passed < 0) {
					passed = 0;
					rankOverTime = 0;
				}
				textCountDown.text = "本轮结束 " + gladiatorShowPanel.GetProgressTimeString ((uint)passed);
				textRewardCountDown.text = gladiatorShowPanel.GetProgressTimeString ((uint)passed);
				progressCountDown.value = (rankTotalTime - passed) / rankTotalTime;
			}
		}

		void OnRewardItemClicked(GameObject btn) {
			ArenaRankRewardItemHandler handler = btn.GetComponent<ArenaRankRewardItemHandler>();
			if (handler == null || handler.tips == null) {
				return;
			}

			// A second tap on the slot whose tip is already open hides it instead of showing it
			// again.
			if (tipsCollider == UICamera.lastHit.collider) {
				textRewardTips.gameObject.SetActive(false);
                return;
			} else {
				tipsCollider = UICamera.lastHit.collider;
			}

			textRewardTips.gameObject.SetActive(true);
			textRewardTips.text = handler.tips;
			textRewardTips.transform.localPosition = btn.transform.localPosition;
		}

		public void Init(arenaHandler root) {
			_root = root;
		}

		void OnBackClicked (GameObject btn) {
			_root.Back();
		}
		void OnRewardClicked(GameObject btn) {
			// Nonzero means a previous-round reward is claimable; the root sends the claim and the
			// reply lands in OnPvpRewardReply.
			if (Game.player.pvp_has_reward != 0) {
				_root.RequestPvpReward();
			} else {
				// Uses the wall-clock end time derived from close_left_time in OnArenaRoster.
				string msg = "本场奖励将在本轮挑战结束后领取，本轮挑战结束时间为" + string.Format("{0,2:d}:{1,2:d}:{2,2:d}", pvp_rank_over_time.Hour, pvp_rank_over_time.Minute, pvp_rank_over_time.Second);
				Game.MsgBox ("竞技场", msg, Game.MessageType.INFO, null, "确定");
			}
		}
		void OnTeamManagerClicked(GameObject btn) {
			_root.ShowTeamManager ();
		}

		void OnEnable() {
			Game.network.Register<Beltefen.ArenaRoster> (OnArenaRoster);
			Game.network.Register<Beltefen.ArenaRosterInfoReply> (OnArenaRosterInfoReply);
			Game.network.Register<Beltefen.PvpRewardReply> (OnPvpRewardReply);

			Game.player.onPvpRankNotify += OnPvpRankNotify;
			// Called directly once so stats are filled and a request is queued as soon as the
			// panel opens.
			OnPvpRankNotify ();

			if (Game.guide != null) {
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVP_TEAM, btnTeamManager.transform);
			}

			Umeng.Analytics.PageBegin("ArenaPvpRankList");
		}

		void OnDisable() {
			// Re-enables the reward button so the next roster reply decides its state again.
			btnReward.isEnabled = true;
			Game.network.UnRegister<Beltefen.ArenaRoster> (OnArenaRoster);
			Game.network.UnRegister<Beltefen.ArenaRosterInfoReply> (OnArenaRosterInfoReply);
			Game.network.UnRegister<Beltefen.PvpRewardReply> (OnPvpRewardReply);

			Game.player.onPvpRankNotify -= OnPvpRankNotify;

			if (Game.guide != null) {
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVP_TEAM);
				// Removes the last-row guide target registered in OnArenaRoster.
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVP_RANK_ITEM_LAST);
			}

			Umeng.Analytics.PageEnd("ArenaPvpRankList");
		}

		// 自己信息提示
		void OnPvpRankNotify() {
			need_request = true;
			// Shows a placeholder rank until at least one battle has been counted.
			textRank.text = Game.player.pvp_battle_count == 0 ? "未参赛" : Game.player.pvp_rank.ToString () + "名";
			textBattleWinCount.text = "胜" + Game.player.pvp_battle_success_count;
			textBattleFailedCount.text = "负" + (Game.player.pvp_battle_count - Game.player.pvp_battle_success_count);
			if (Game.player.pvp_battle_count != 0) {
				// Integer percentage truncates: 2 wins in 3 battles gives 66%. The count check
				// above prevents division by zero.
				textBattleWinRate.text = "胜率" + (Game.player.pvp_battle_success_count * 100 / Game.player.pvp_battle_count) + '%';
			} else {
				textBattleWinRate.text = "胜率0%";
			}
			textBattleStreakWinCount.text = Game.player.pvp_battle_streak_success_count + "场";
			spriteHeadIcon.texPath = "HeadIcon/" + Game.player.head;
		}

		void OnArenaRoster(Connection conn, Beltefen.ArenaRoster reply) {
			// Destroy is deferred to the end of the frame, so childCount stays stable during this
			// loop while new rows are added below.
			for (int i = 0; i < listRoot.transform.childCount; i++) {
				Destroy(listRoot.transform.GetChild(i).gameObject);
			}

			int selfIndex = -1;
			ArenaRankItemHandler lastItem = null;
			for (int i = 0; i < reply.rosters.Count; i++) {
				ArenaRankItemHandler item = NGUITools.AddChild(listRoot.gameObject, prefabItem).GetComponent<ArenaRankItemHandler>();
				item.SetData(reply.rosters[i], OnViewClicked);

				// SetData sets self by comparing the roster name with the player's name, and the
				// rank from that row overwrites the player's stored rank.
				if (item.self) {
					Game.player.pvp_rank = item.roster.rank;
					textRank.text = Game.player.pvp_rank + "名";
					selfIndex = i;
				} else {
					// Ends as the last row that is not the player's; the guide points at its view
					// button.
					lastItem = item;
				}
			}

			if (Game.guide != null && lastItem != null) {
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVP_RANK_ITEM_LAST, lastItem.btnView.transform);
			}

			// When the player is not in the list, the stored rank becomes 0 and the list scrolls
			// to the top.
			if (selfIndex == -1) {
				Game.player.pvp_rank = 0;
				selfIndex = 0;
			}
			// scroll position
			listBar.value = ((float)selfIndex) / (reply.rosters.Count - 1);
			// If the guide exists and the PVP guide event returns false, the list jumps to the end
			// instead.
			if (Game.guide != null && !Game.guide.OnGuideEvent (GuideEvent.GE_PVP_GUIDE, null)) {
				listBar.value = 1;
			}

			listRoot.repositionNow = true;
			// OnReposition refreshes the scroll view and raises the panel-open guide event once
			// the grid has laid out the new rows.
			listRoot.onReposition = OnReposition;

			Debug.Log ("pvp index " + Game.player.pvp_has_reward + "，" + reply.index);
			// With no claimable reward, the slots are cleared and the round countdown label is
			// shown; otherwise the slots show the reply's reward items.
			if (Game.player.pvp_has_reward == 0) {
				textRewardInfo.text = "本轮奖励";
				textRewardBtn.text = "等待领取";
				btnReward.isEnabled = false;
				for (int i = 0; i < rewardItem.Length; i++) {
					rewardItem[i].SetData(0,0);
				}
				textRewardCountDown.gameObject.SetActive(true);
			} else {
				textRewardInfo.text = "上轮奖励";
				textRewardBtn.text = "领取奖励";
				btnReward.isEnabled = true;
				for (int i = 0; i < reply.items.Count && i < 3; i++) {
					rewardItem[i].SetData(reply.items[i].item, reply.items[i].count);
				}
				// Clears the slots past the reply's item count; nothing runs when there are three
				// or more items.
				for (int i = reply.items.Count; i < 3; i++) {
					rewardItem[i].SetData(0, 0);
				}
				textRewardCountDown.gameObject.SetActive(false);
			}
			
			pvp_rank_index = reply.index;
			// close_left_time is in seconds and becomes both a wall-clock end for messages and a
			// realtimeSinceStartup deadline for Update.
			TimeSpan offTime = new TimeSpan(0, 0, (int)reply.close_left_time);
			pvp_rank_over_time = DateTime.Now + offTime;
			Debug.LogWarning("close on " + offTime.TotalSeconds + " seconds");
			Game.player.pvp_over_time = rankOverTime = Time.realtimeSinceStartup + reply.close_left_time;
			if (Game.guide != null) {
				// The guide gets the close time plus five minutes.
				Game.guide.SetPvpDoneTime(reply.close_left_time + 5 * 60);
			}

			// reply.page is kept as the PVP level on the root and on the reward tips popup, which
			// builds its table from that level when enabled.
			_root.pvp_level = reply.page;
			arenaPvpRewardTips.SetPvpLevel (reply.page);
		}

		void OnReposition() {
			list.UpdatePosition ();
			if (Game.guide != null) {
				Game.guide.OnGuideEvent (GuideEvent.GE_PANEL_OPEN, "arena_pvp");
			}
		}

		void OnArenaRosterInfoReply(Connection conn, Beltefen.ArenaRosterInfoReply reply) {
			// Failed lookups are dropped without a message.
			if (reply.result != 0) {
				return;
			}

			_root.ShowMaster (reply);
		}

		void OnViewClicked(GameObject btn) {
			// ArenaRankItemHandler.Start added this helper to the view button, linking the button
			// to its row and roster.
			ArenaRankItemHelper helper = btn.GetComponent<ArenaRankItemHelper> ();
			ArenaRankItemHandler item = helper.handler;
			Beltefen.ArenaRosterInfoRequest req = new global::Beltefen.ArenaRosterInfoRequest ();
			req.type = global::Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY;
			req.guid = item.roster.guid;
			Game.network.Send (req);
		}

		void OnPvpRewardReply(Connection conn, Beltefen.PvpRewardReply reply) {
			// Results other than 0 and 57 are logged and ignored; 57 still applies the reward and
			// resets the panel, then shows the notice below.
			if( reply.result != 0 && reply.result != 57) {
				Debug.Log("request pvp reward failed, error code " + reply.result);
				return;
			}
			
			Game.bag.ProcessReward ("pvp reward", reply.reward, true);

			Debug.Log("request pvp reward success");
			// Clearing the flag makes the next reward click show the round-end message instead of
			// sending another claim.
			Game.player.pvp_has_reward = 0;
			textRewardInfo.text = "本轮奖励";
			textRewardBtn.text = "等待领取";
			btnReward.isEnabled = false;
			textRewardCountDown.gameObject.SetActive(true);
			for (int i = 0; i < rewardItem.Length; i++) {
				rewardItem[i].SetData(0,0);
			}
			if (reply.result != 0) {
				Game.ShowNotice("背包满了", UnityEngine.Color.yellow);
				Umeng.Analytics.Event ("BagFull");
			}
		}

        void OnPvpRewardTipsClicked(GameObject bnt)
        {
            arenaPvpRewardTips.gameObject.SetActive(true);
        }
	}
}
