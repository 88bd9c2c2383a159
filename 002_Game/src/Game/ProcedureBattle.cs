using UnityEngine;
using Game;
using Beltefen;
using lorviDor.Debug;
using dorvaVik.Network.Manager;
using dorvaVik.Network;

namespace Game
{
	/// <summary>
	/// Battle stage; it owns the arena result handler only while active.
	/// </summary>
	class ProcedureBattle : ProcedureBase
	{
		public ProcedureBattle() : base("battle", false)
		{
			network.RegisterRequestReply(typeof(ArenaOperations), typeof(ArenaResult));
		}

		void onArenaResult(Connection conn, ArenaResult arenaResult) {
			arena.onArenaResult(conn, arenaResult);
		}

		internal override void OnEnter()
		{
			base.OnEnter();
			arena.BuildArena();
			// Registered after the arena is built, so results always find it ready.
			network.Register<ArenaResult>(onArenaResult);
		}

		internal override void OnUpdate()
		{
			arena.Update();
		}

		internal override void OnLeave()
		{
			base.OnLeave();

			// Unregistered on leave so a late result does not reach a torn-down arena.
			network.UnRegister<ArenaResult>(onArenaResult);
		}
	}
}
