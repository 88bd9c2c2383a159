using UnityEngine;
using System;

namespace Game
{
	/// <summary>
	/// Opens the configured "flash_url" in the platform browser as soon as this procedure is
	/// entered; it keeps no state and adds nothing of its own on leave.
	/// </summary>
	public class FlashRedirectProcedure : ProcedureBase
	{
		public FlashRedirectProcedure() : base("flash", false)
		{
		}

		internal override void OnEnter()
		{
			base.OnEnter();
            Application.OpenURL(Game.framework.get_config("flash_url"));
		}

		internal override void OnLeave()
		{
			base.OnLeave();
		}
	}
}
