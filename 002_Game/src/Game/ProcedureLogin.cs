/*
 * Resets the session on entering login. It starts GPS, clears notices, checks the version,
 * destroys the guide, drops the friend list, signs the analytics profile off and shuts the network
 * down.
 */
using UnityEngine;
using Game;
using dorvaVik.Network;

namespace Game
{
	internal class ProcedureLogin : ProcedureBase
	{
		public ProcedureLogin() : base("login", false)
		{
		}

		internal override void OnEnter()
		{
			base.OnEnter();
			UnityEngine.Debug.Log("进入Login流程");

			Game.resource.StartGps();
			if (Game.notice != null) {
				Game.notice.Clear();
			}
			Game.resource.CheckVersion();
			if (Game.guide != null) {
				Game.guide.Destroy();
			}
			if (Game.player != null) {
				Game.player.friends = null;
			}
			Umeng.GA.ProfileSignOff();
			Game.network.Shutdown();
			Game.network.user_handling = false;
		}
	}
}
