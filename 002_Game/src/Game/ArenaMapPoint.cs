/*
 * Marks one arena location on the PvE map. SetData compares the location id with the player's
 * current location to set CLOSED, OPEN or FINISH and a matching grey, red or green flag. Open or
 * finished points also show how many of their levels reach gold rank, such as 3/8. The selected
 * property is simply the battle effect's active state.
 */
using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// 竞技场关卡定位地标
	/// </summary>
	public class ArenaMapPoint : MonoBehaviour
	{
		public map_location data;
		public UITextureDynamic spriteFlag;
		public UILabel textName;
		public GameObject spriteGold;
		public UILabel textProgress;
		public GameObject effectBattle;

		public enum State
		{
			CLOSED,
			OPEN,
			FINISH,
		};

		public ArenaMapPoint.State state;

		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		public Boolean selected
		{
			get
			{
				return effectBattle.activeSelf;
			}

			set
			{
				effectBattle.SetActive(value);
			}
		}

		public void SetData(map_location d)
		{
			data = d;
			textName.text = data.name;
			if(data.id > Game.player.pve_location)
			{
				spriteFlag.texPath = "Arena/ArenaMapGrayFlag";
				spriteGold.SetActive(false);
				state = State.CLOSED;
			}
			else if(data.id == Game.player.pve_location)
			{
				spriteFlag.texPath = "Arena/ArenaMapRedFlag";
				spriteGold.SetActive(true);
				textName.text = data.name + "     ";
				textProgress.text = GetLocationProgress() + "/" + d.levels.Count;
				state = State.OPEN;
			}
			else
			{
				spriteFlag.texPath = "Arena/ArenaMapGreenFlag";
				spriteGold.SetActive(true);
				textName.text = data.name + "     ";
				textProgress.text = GetLocationProgress() + "/" + d.levels.Count;
				state = State.FINISH;
			}
		}

		public String GetLocationProgress()
		{
			UInt32 c = 0;
			for(Int32 i=0; i<data.levels.Count; i++)
			{
				map_level level = data.levels[i];
				// A level counts once the player's stored rank at its index is at least its gold
				// rank.
				if(level.gold_rank<=Game.player.pve_ranks[level.index])
				{
					c ++ ;					
				}
			}
			return c.ToString();
		}
	}
}
