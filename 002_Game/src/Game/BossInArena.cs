/*
 * A boss fighter whose incoming damage is spread across body parts in a fixed order, with armor
 * absorbing damage before hp. The boss dies only when the Body part's hp reaches zero. It relies
 * on its BossShow reference for part-break visuals and for the attack position.
 */
using UnityEngine;

namespace Game
{
	public class BossInArena :GladiatorInArena2
	{
        public BossShow bs;
        private GladiatorData.BodyPart[] attack_seq = new GladiatorData.BodyPart[] {
            GladiatorData.BodyPart.Leg,
            GladiatorData.BodyPart.Arm,
            GladiatorData.BodyPart.Head,
            GladiatorData.BodyPart.Body };
		public BossInArena (GladiatorData g, bool home, int idx, int sideIndex) : base(g, home, idx, sideIndex)
		{

		}
		/// <summary>
		/// Each pass of the while loop targets the first part in attack_seq that has hp left, so
		/// the part argument is overwritten. Example: 30 damage against leg armor 10 and leg hp 15
		/// breaks the armor and leaves 20. Leg hp then drops to 0 with 5 left over, and the next
		/// pass sends those 5 to the arm. If every part is at 0 hp, the scan ends on Body with hp
		/// 0, which kills the boss and stops the loop.
		/// </summary>
		public override void damage (int value, GladiatorData.BodyPart part, int block_damage, bool crited, bool blocked, bool show_hit = true)
		{
			bool partdestroyed = false;
			while(value > 0)
			{
				int hp = 0;
				int armor_hp = 0;
                for (int i = 0; i < attack_seq.Length; i++ )
                {
                    part = attack_seq[i];
                    hp = data.getPartHp(part);
                    if (hp == 0)
                        continue;
                    armor_hp = data.getPartArmorHp(part);
                    break;
                }

				gs.show_damage(part, value, block_damage, crited, blocked);
				if(armor_hp > 0)
				{
					// Armor exactly equal to the incoming damage counts as broken.
					if(armor_hp > value)
					{
						armor_hp -= value;
						value = 0;
						data.setPartArmorHp(part, armor_hp);
					}
					else
					{
						value -= armor_hp;
						armor_hp = 0;
						bs.show_damage_part(part);
						data.setPartArmorHp(part, armor_hp);
						partdestroyed = true;
					}
				}
				if(value > 0)
				{
					hp -= value;
					if(hp < 0)
					{
						value = -hp;
						hp = 0;
					}
					else
						value = 0;
					
					data.setPartHp(part, hp);	
				}
				if(hp == 0 && part == GladiatorData.BodyPart.Body)
				{
				
					death = true;
					gs.show_death();
					OnDead();
					break;
				}

			}
            // The guide event fires only if some armor broke during this hit and the boss
            // survived.
            if (Game.guide != null && partdestroyed && !death)
            {
                Game.guide.OnGuideEvent(GuideEvent.GE_BOSS_PART_DAMAGE, null);
            }
            gs.m_showManager.UpdateBoard(this);
			if(!death && show_hit)
				gs.show_hit();
			
		}
        public override UnityEngine.Vector3 attack_pos
        {
            get
            {
                return bs.attackTargetPos.position;
            }
        }
        public override bool is_boss
        {
            get
            {
                return true;
            }
        }
    }
}
