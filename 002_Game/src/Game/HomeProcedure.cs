/*
 * Home procedure: on entry a coroutine waits one frame and then loads the home panel group; Init
 * and OnLeave do nothing.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Game
{
	public class HomeProcedure : ProcedureBase
	{
		public override void Init()
		{
		}

		public override void OnEnter(System.Object context)
		{
            StartCoroutine(DelayLoadHome());
		}

		public override void OnLeave()
		{
		}

        public IEnumerator DelayLoadHome()
        {
            yield return null;
		    Game.ui.LoadUIGroup(PanelGroup.PG_HOME);
        }
	}
}
