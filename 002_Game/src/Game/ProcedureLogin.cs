using UnityEngine;
using Game;
using lorviDor.Debug;
using dorvaVik.Network.Manager;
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

			// The login stage resets session state: it clears notices, the guide and friends,
			// signs out of analytics and shuts down the network.
			resource.StartGps();
			if (notice != null) {
				notice.Clear();
			}
			resource.CheckVersion();
			if (guide != null) {
				guide.Destroy();
			}
			if (player != null) {
				player.friends = null;
			}
			Umeng.GA.ProfileSignOff();
			network.Shutdown();
			// Set after Shutdown so no user handling carries into the next session.
			network.user_handling = false;
		}
	}
}
