/*
 * Runs the home screen state. It listens for an Arena message, which hands the arena to the arena
 * manager, switches to the battle procedure and logs a StartBattle event. Entering home also
 * restores the panel that fits how the last battle ended, unless a home notice, a PvP rank result
 * or an active guide takes priority. For players at level 5 or lower, a post-update hook counts
 * idle seconds so the guide can react when nothing is pressed.
 */
using UnityEngine;
using Game;
using Beltefen;
using dorvaVik.Network;

namespace Game
{
	class ProcedureHome : ProcedureBase
	{
		private float freeTime;

		public ProcedureHome() : base("home", false)
		{
			// ArenaRequest3 is paired with both Arena and ArenaReply3 as possible replies.
			Game.network.RegisterRequestReply(typeof(ArenaRequest3), typeof(Arena));
			Game.network.RegisterRequestReply(typeof(ArenaRequest3), typeof(ArenaReply3));
		}

		private void onArena(Connection conn, Arena arena)
		{
			Game.arena.onArena(conn, arena);
			Game.procedure.ChangeProcedure("battle", "battle");
			Umeng.Analytics.Event("StartBattle");
		}

		internal override void OnEnter()
		{
			base.OnEnter();

            Debug.Log("enter home");

			Game.network.Register<Arena>(onArena);

			freeTime = 0.0f;

			// The idle timer is hooked only for low-level players, and OnLeave uses the same level
			// test to remove it.
			if (Game.player.level <= 5) {
                Game.framework.onPostUpdate += OnPostUpdate;
			}
			// The chain picks one follow-up: a shown notice wins, then a processed PvP rank
			// result, then an active guide. Only when none of these applies is a battle panel
			// reopened.
			if (!Game.notice.CheckShowHomeNotice()) {
				if (Game.player.ProcessPvpRankResult()) {
				}
				else {
					if (Game.guide != null && Game.guide.IsGuiding) {
						// This early return also skips channelInterface.OnHomeEnter below.
						return;
					}
					else {
						switch (Game.player.lastBattleType) {
							case Beltefen.ArenaType.ARENA_TYPE_BLACK:
								// For PvE, restart reopens the same level's preparation, next
								// opens the preparation for level + 1 (level 3 leads to 4), and
								// any other end op shows the level list.
								switch (Game.player.battleEndOp) {
									case PlayerManager.BattleEndOp.BEO_RESTART:
									arenaHandler.instance.ShowPvePrepare(Game.player.lastBattleLocation, Game.player.lastBattleLevel);
									break;
									case PlayerManager.BattleEndOp.BEO_NEXT:
									arenaHandler.instance.ShowPvePrepare(Game.player.lastBattleLocation, Game.player.lastBattleLevel + 1);
									break;
									default:
									arenaHandler.instance.ShowPveLevel();
									break;
								}
								break;

							case Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY:
								arenaHandler.instance.ShowPvpRank();
								break;

							case Beltefen.ArenaType.ARENA_TYPE_BOSS:
								// For a boss battle, restart reopens boss preparation, and any
								// other end op shows the boss statistics.
								switch (Game.player.battleEndOp) {
									case PlayerManager.BattleEndOp.BEO_RESTART:
										arenaHandler.instance.ShowBossPrepare();
									break;
									default:
										arenaHandler.instance.ShowBossStatis();
									break;
								}
								break;
						}
					}
				}
			}

			channelInterface.OnHomeEnter();
		}

		internal override void OnLeave()
		{
			freeTime = 0.0f;
			base.OnLeave();
			Game.network.UnRegister<Arena>(onArena);
			if (Game.player.level <= 5) {
                Game.framework.onPostUpdate -= OnPostUpdate;
			}
			channelInterface.OnHomeLeave();
		}

		/// <summary>
		/// Counts idle time once per frame. Any key press resets it to zero. The guide timeout
		/// fires once, on the frame the count first reaches 20 seconds. For example, 19.99 + 0.02
		/// gives 20.01 and fires, and later frames add nothing until a key resets the count.
		/// </summary>
		private void OnPostUpdate() {
			if (Input.anyKeyDown) {
				Debug.Log("free time rest");
				freeTime = 0.0f;
				return;
			}
			if (freeTime < 20.0f) {
				freeTime += Time.deltaTime;
				if (freeTime >= 20.0f) {
				Debug.Log("free time now is " + freeTime);
					if (Game.guide != null) {
                    	Game.guide.OnGuideEvent(GuideEvent.GE_FREE_TIMEOUT);
					}
				}
			}
		}
	}
}
