/*
 * Runs the battle state. Entering builds the arena and listens for ArenaResult messages, which are
 * passed on to the arena manager. Each frame ticks the arena. Leaving removes the listener, so
 * results are never handled outside battle.
 */
using UnityEngine;
using Game;
using Beltefen;
using dorvaVik.Network;

namespace Game
{
	class ProcedureBattle : ProcedureBase
	{
		public ProcedureBattle() : base("battle", false)
		{
			Game.network.RegisterRequestReply(typeof(ArenaOperations), typeof(ArenaResult));
		}

		void onArenaResult(Connection conn, ArenaResult arenaResult) {
			Game.arena.onArenaResult(conn, arenaResult);
		}

		internal override void OnEnter()
		{
			base.OnEnter();
			Game.arena.BuildArena();
			Game.network.Register<ArenaResult>(onArenaResult);
		}

		internal override void OnUpdate()
		{
			Game.arena.Update();
		}

		internal override void OnLeave()
		{
			base.OnLeave();

			Game.network.UnRegister<ArenaResult>(onArenaResult);
		}
	}
}
