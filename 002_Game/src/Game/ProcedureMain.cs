/*
 * Main state. While active it listens for Arena messages, and each one hands the arena to the
 * arena manager, switches to battle and logs a StartBattle event.
 */
using UnityEngine;
using Game;
using Beltefen;
using dorvaVik.Network;

namespace Game
{
	class ProcedureMain : ProcedureBase
	{
		public ProcedureMain() : base("main", false)
		{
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

			UnityEngine.Debug.Log("进入Main流程");

			Game.network.Register<Arena>(onArena);
		}

		internal override void OnLeave()
		{
			base.OnLeave();

			Game.network.UnRegister<Arena>(onArena);
		}
	}
}
