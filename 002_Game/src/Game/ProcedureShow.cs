/*
 * Equipment show state, which only runs the base enter logic and logs its entry.
 */
using UnityEngine;
using Game;
using dorvaVik.Network;

namespace Game
{
	class ProcedureShow : ProcedureBase
	{
		public ProcedureShow() : base("show", false)
		{
		}

		internal override void OnEnter()
		{
			base.OnEnter();

            UnityEngine.Debug.Log("enter equipment show");
		}
	}
}
