/*
 * Entry state. On entering it moves straight to the login procedure and does not call
 * base.OnEnter.
 */
using UnityEngine;
using Game;
using dorvaVik.Network;

namespace Game
{
	public class ProcedureInit : ProcedureBase
	{
		public ProcedureInit() : base("init", true)
		{

		}

		internal override void OnEnter()
		{
			ChangeProcedure("login", "login");
		}

		internal override void OnLeave()
		{
		}
	}
}
