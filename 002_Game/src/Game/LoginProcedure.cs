/*
 * Login procedure: on entry it loads the login panel group unless the connection is closing, and
 * one frame later it reports loading complete if the loading screen exists. Leaving unloads the
 * login group.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
	public class LoginProcedure : ProcedureBase
	{
		public override void Init()
		{
		}

        public override void OnEnter(System.Object context)
		{
            if (Game.network.Status != dorvaVik.Network.ConnectionStatus.CS_CLOSING)
                 Game.ui.LoadUIGroup(PanelGroup.PG_LOGIN);
            StartCoroutine(CloseLoadingPanel());
		}

        private IEnumerator CloseLoadingPanel()
        {
            yield return null;
            if (load.instance != null)
                load.package_load_complete();
        }

		public override void OnLeave()
		{
            Game.ui.UnloadUIGroup(PanelGroup.PG_LOGIN);
		}
	}
}
