/*
 * Handles how the boss looks. When armor breaks, it swaps that part's equipment sprites for
 * damaged versions, and on setup it restores that look from the armor hp in the data. It also
 * starts the boss attack animation and supplies the attack target and the position offset. The
 * human-styled subclass instead shows the real equipment's id and disables the part rather than
 * swapping sprites.
 */
using UnityEngine;

namespace Game
{
	public class BossShow :GladiatorShow
	{
		public Transform attackTargetPos;
        public Transform offsetPos;
        private uint[] fake_equip_id = new uint [] {
            10000, 
            20000, 
            30000, 
            40000,
            1000};
		public BossShow ()
		{

		}
		/// <summary>
		/// Each renderer of the part gets the sprite of the same name from the damaged atlas for
		/// this sex. A renderer with no matching name ends up with no sprite. part indexes both
		/// fake_equip_id and m_EquipSpriteRender, so its integer value must be within both arrays.
		/// </summary>
		public virtual void show_damage_part(GladiatorData.BodyPart part, bool notice = true)
		{
            if (notice)
            {
                show_destroy_part(part, fake_equip_id[(int)part]);
            }
			SpriteRenderer[] render = m_EquipSpriteRender[(int)part];
			if(render == null)
			{
				Debug.LogWarning("glad " + gameObject.GetHashCode() + " part " + part + " may not initialize");
				return;
			}
			Sprite[] res = Game.resource.LoadAllSprite("Boss/equipment_"	+ m_strSex + "_d");
			if(res == null)
			{
				Debug.LogWarning("glad " + gameObject.GetHashCode() + " part " + part + " not have damage part");
				return;
			}
			for(int i = 0; i < render.Length; i++)
			{
				Sprite s = null;
				for(int j = 0; j < res.Length; j++)
				{
					if(res[j].name == render[i].name)
					{
						s = res[j];
						break;
					}
				}
				render[i].sprite = s;
			}
		}

		public void do_boss_attack()
		{
			// The attack flags and callbacks are reset before the animation trigger is set.
			is_attacked = false;
			attacking = true;
			onAttack = on_attack;
			onAnimationEnd = on_attack_done;
			anim.SetTrigger("boss_attack");
		}

		public void InitBossEquipment()
		{
			// Checks only the first four parts and redraws any with no armor left, without showing
			// a notice.
			for(int i = 0; i < 4; i++)
			{
                int hp = m_data.getPartArmorHp((GladiatorData.BodyPart)i);
				if (hp == 0)
                    show_damage_part((GladiatorData.BodyPart)i, false);	
					
			}
		}

        public override Vector3 pos_offset()
        {
            return (offsetPos != null) ? offsetPos.localPosition :
               base.pos_offset();
        }

        public override bool is_human()
        {
            return false;
        }


	}

    public class BossShowHuman : BossShow
    {
        public BossShowHuman()
        {
        }
        public override void show_damage_part(GladiatorData.BodyPart part, bool notice = true)
        {
            if (notice)
            {
                Equipment equip = m_data.GetEquipment((Beltefen.Gladiatus.EquipmentType)part);
                if (equip != null)
                    show_destroy_part(part, equip.data.id);
            }
            disable_part(part);
        }
        public override bool is_human()
        {
            return true;
        }
    }
}
