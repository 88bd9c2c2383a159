/*
 * Draws one entry in the arena level list: cleared flag, number, name, up to five enemy heads and
 * a medal based on the player's recorded rank. SetData fills the entry and wires the enter button.
 * It attaches a helper that points back to this item, so a shared click handler can tell which
 * level was pressed.
 */
using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// 竞技场关卡列表元素
	/// </summary>
	public class ArenaLevelInfoHandler : MonoBehaviour
	{
		public map_level data;
		public UITextureDynamic spriteBg;
		public UITextureDynamic spriteFlag;
		public UILabel textLevel;
		public UILabel textName;
		public UITextureDynamic spriteGold;
		public UILabel textRank;
		public headIcon2[] heads = new headIcon2[5];
		public UIButton btnEnter;
		private arenaHandler _root;

		public UIWidget goViewArea;

		// Use this for initialization
		void Start ()
		{
			UIEventListener.Get(goViewArea.gameObject).onClick = OnLevelViewClicked;  
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		void OnLevelViewClicked(GameObject btn)
		{
			_root.ViewLevel(data.id);
		}

		public Boolean selected
		{
			set 
			{ 
				spriteBg.texPath = value ? "UI/ArenaNameFrameSelected" : "UI/ArenaNameFrame";
			}
		}

		public void SetData(map_level d, arenaHandler r, UIEventListener.VoidDelegate onClick, Boolean disabled=false)
		{
			data = d;
			_root = r;
			// A rank of 0 marks a level never cleared; it selects the plain flag and leaves the
			// rank text empty.
			UInt32 rank = Game.player.pve_ranks[data.index];
			spriteFlag.texPath = (rank==0) ? "Icon/ArenaLevel" : "Icon/ArenaLevelDone";
			textLevel.text = data.id.ToString();
			textName.text = data.name;
			for(Int32 i=0; i<data.gladiators.Count; i++)
			{
				heads[i].gameObject.SetActive(true);
				heads[i].SetData(data.gladiators[i]);
			}
			// The clickable view area grows by 50 units per enemy, e.g. three gladiators give a
			// width of 150.
			goViewArea.width = 50 * data.gladiators.Count;
			for(Int32 i=data.gladiators.Count; i<5; i++)
			{
				heads[i].gameObject.SetActive(false);
			}

			// Higher ranks are better: with silver_rank 2 and gold_rank 3, rank 3 shows gold and
			// rank 2 silver, and both get the cleared label.
			if(rank>=data.silver_rank)
			{
				spriteGold.gameObject.SetActive(true);
				if(rank>=data.gold_rank)
					spriteGold.texPath = "Icon/ArenaGold";
				else
					spriteGold.texPath = "Icon/ArenaSilvel";
				textRank.text = "通关\n" + rank;
			}
			else
			{
				spriteGold.gameObject.SetActive(false);
				textRank.text = (rank==0) ? null : rank.ToString();
			}

			btnEnter.isEnabled = !disabled;
			goViewArea.gameObject.SetActive(!disabled);
			ArenaLevelEnterHelper helper = btnEnter.gameObject.AddComponent<ArenaLevelEnterHelper>();
			helper.root = this;
			UIEventListener.Get(btnEnter.gameObject).onClick = onClick;
		}
	}
}
