using UnityEngine;
using System;

namespace Game
{
	/// <summary>
	/// Opens the configured "flash_url" in the platform browser as soon as this procedure is
	/// entered; it keeps no state and does nothing on leave.
	/// </summary>
	public class FlashRedirectProcedure : ProcedureBase
	{
		public override void Init()
		{
		}

		public override void OnEnter(System.Object context)
		{
            Application.OpenURL(Game.framework.get_config("flash_url"));
		}

		public override void OnLeave()
		{
		}
	}
}
