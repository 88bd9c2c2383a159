/*
 * Shows the PVP entry of the arena screen. On enable it shows the player's stored PVP rank, or a
 * placeholder when no PVP battle has been fought. It shows the lock flag while the PVP icon is not
 * opened, and it keeps the enter button registered with the guide until disable. SetData copies
 * the rank from an arena statistics reply onto the player.
 */
using UnityEngine;

namespace Game
{
    public class ArenaTypePvp : ArenaType
    {
        public UILabel textRank;
        public GameObject flagLocked;
		
		public ArenaTypePvp(){}

        void OnEnable()
        {
            card.reset();
            textInfo.text = Game.dict.Translate("PVP_ARENA_INFO");
			uint rank = Game.player.pvp_rank;
			if (Game.player.pvp_battle_count == 0)   //没有参加pvp
			{
				textRank.text = "未参加";
			}
			else
           		 textRank.text = rank.ToString();
            flagLocked.SetActive(!Game.player.IsIconOpened(PlayerManager.IconId.II_PVP));
            if (Game.guide != null)
            {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVP, btnEnter.transform);
            }
        }

        void OnDisable()
        {
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVP);
            }
        }

        public void SetData(Beltefen.ArenaStatisReply reply)
        {
            Game.player.pvp_rank = reply.pvp_rank;

			if (reply.pvp_rank == 0)
			{
				textRank.text = "未参加";
				// OnEnable tests the battle count, not the rank, so zeroing the count here makes
				// later enables show the placeholder too.
				Game.player.pvp_battle_count = 0;
				Game.player.pvp_battle_streak_success_count = 0;
				Game.player.pvp_battle_success_count = 0;
			}
			else
            	textRank.text = reply.pvp_rank.ToString();
        }
    }
}
