/*
 * PVE arena card: on enable it fills the info text, the location-level progress and the gold rank
 * count, and registers its enter button with the guide, which OnDisable undoes.
 */
using UnityEngine;

namespace Game
{
	public class ArenaTypePve : ArenaType
	{
		public UILabel textGoldProgress;
		public UILabel textLevelProgress;

		void OnEnable()
		{
			card.reset();
			this.textInfo.text = Game.dict.Translate("PVE_ARENA_INFO");
			// Map locations are looked up by zero-based index while pve_location is shown as is,
			// so location 3 at level 2 reads 3-2 followed by map entry 2's name.
			map_location location = Game.arena.GetMapLocation((int)Game.player.pve_location - 1);
			textLevelProgress.text = Game.player.pve_location + "-" + Game.player.pve_level + location.name;
			textGoldProgress.text = Game.player.pve_gold_rank + "/" + Game.player.pve_ranks.Count;
			if (Game.guide != null)
			{
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVE, this.btnEnter.transform);
			}
		}
		
		void OnDisable()
		{
			btnEnter.isEnabled = true;
			if (Game.guide != null)
			{
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVE);
			}
		}
	}
}
