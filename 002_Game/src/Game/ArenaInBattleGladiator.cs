/*
 * Shows one slot of an arena battle team. SetData picks one of three looks from the player's
 * level, the slot's unlock level and the gladiator it is given. The looks are a lock with the
 * required level, an empty add-member slot, or the gladiator's head, quality-coloured name, stars
 * and battle state. The selected property swaps the name frame texture, and locked records whether
 * the slot is still level-locked.
 */
using System;
using UnityEngine;
using Beltefen;

namespace Game
{
	public class ArenaInBattleGladiator : MonoBehaviour
	{
		public GameObject panelUnlock;
		public GameObject panelLocked;
		public UITextureDynamic spriteLocked;
		public UILabel textLockedLevel;
		public UILabel textLockedLabel;
		public headIcon2 headIcon;
		public UILabel textName;
		public gladiatorStarPanel starPanel;
		public UILabel textStatus;
		public UITextureDynamic spriteInBattle;
		public GladiatorData _gd;
		public Int32 index;
		public Boolean locked;
		public UITextureDynamic spriteBackground;

		private Boolean _selected;
		public Boolean selected
		{
			get { return _selected; }
			set 
			{ 
				_selected = value;
				spriteBackground.texPath = _selected ? "UI/ArenaNameFrameSelected" : "UI/ArenaNameFrame";
			}
		}
		void Start ()
		{
		
		}

		// Update is called once per frame
		void Update ()
		{
		
		}

		public void SetData(GladiatorData gd, UInt32 lockLevel, Int32 idx)
		{
			index = idx;
			_gd = gd;
			// The level check comes first, so a locked slot shows the lock even without a
			// gladiator; e.g. lockLevel 20 and player level 15 give the 30 by 39 lock icon and a
			// label with 20.
			if(lockLevel > Game.player.level || gd==null)
			{
				panelUnlock.gameObject.SetActive(false);
				panelLocked.gameObject.SetActive(true);
				if(lockLevel > Game.player.level)
				{
					spriteLocked.texPath = "Icon/ArenaIconLock";
					spriteLocked.width = 30;
					spriteLocked.height = 39;
					textLockedLevel.text = lockLevel.ToString();
					textLockedLabel.text = "解锁等级 " + lockLevel;
					locked = true;
				}
				else
				{
					spriteLocked.texPath = "Icon/IconAddItem";
					spriteLocked.width = 48;
					spriteLocked.height = 48;
					textLockedLevel.text = null;
					textLockedLabel.text = "添加队员";
					locked = false;
				}
			}
			else
			{
				panelUnlock.gameObject.SetActive(true);
				panelLocked.gameObject.SetActive(false);
				headIcon.SetData(gd);
				textName.text = Game.creative.GetQualityColor(gd.quality) + gd.name + "[-]";
				starPanel.SetStar(gd.star);
				if(gd.state==Beltefen.Gladiatus.State.BATTLE)
				{
					spriteInBattle.gameObject.SetActive(true);
					// A battle_type of 0 shows the PvE flag and any other value the PvP flag; the
					// status text is cleared while a flag is up.
					spriteInBattle.texPath = (gd.battle_type==0 ? "Icon/ArenaFlagInBattle" : "Icon/ArenaFlagInBattlePvp");
					textStatus.text = null;
				}
				else
				{
					spriteInBattle.gameObject.SetActive(false);
					textStatus.text = gladiatorShowPanel.GetStateString(gd, false);
				}
				locked = false;
			}
		}
	}
}
