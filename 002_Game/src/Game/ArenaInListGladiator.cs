/*
 * Shows one gladiator in the arena team list and keeps its battle flag or status text in step with
 * the gladiator's state changes. SetData moves the state-change subscription from the old
 * gladiator to the new one, and OnDestroy drops it. Init hands over the team table that receives
 * this item's NGUI drag, drop and press messages; until Init is called, those messages are
 * ignored.
 */
using System;
using UnityEngine;
using Beltefen;

namespace Game
{
	public class ArenaInListGladiator : MonoBehaviour
	{
		public headIcon2 headIcon;
		public UILabel textName;
		public gladiatorStarPanel starPanel;
		public UILabel textStatus;
		public UITextureDynamic spriteInBattle;
		public GladiatorData _gd;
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

		private ArenaTeamManagerTable _root;
		public void Init(ArenaTeamManagerTable root)
		{
			_root = root;
		}

		void Start ()
		{
		
		}

		// Update is called once per frame
		void Update ()
		{
		
		}

		void OnDisable()
		{
		}

		void OnDestroy()
		{
			if(_gd!=null)
			{
				_gd.onStateChanged -= OnStateChanged;
			}
		}

		public void SetData(GladiatorData gd)
		{
			// Unsubscribing first stops a reused item from reacting to its previous gladiator;
			// passing null only unsubscribes and leaves the old visuals in place.
			if(_gd!=null)
			{
				_gd.onStateChanged -= OnStateChanged;
			}
			_gd = gd;
			if(_gd!=null)
			{
				_gd.onStateChanged += OnStateChanged;
				headIcon.SetData(gd);
				textName.text = Game.creative.GetQualityColor(gd.quality) + gd.name + "[-]";
				starPanel.SetStar(gd.star);
				if(gd.state==Beltefen.Gladiatus.State.BATTLE)
				{
					spriteInBattle.gameObject.SetActive(true);
					spriteInBattle.texPath = (gd.battle_type==0 ? "Icon/ArenaFlagInBattle" : "Icon/ArenaFlagInBattlePvp");
					textStatus.text = null;
				}
				else
				{
					spriteInBattle.gameObject.SetActive(false);
					textStatus.text = gladiatorShowPanel.GetStateString(gd, false);
				}
			}
		}

		/// <summary>
		/// Uses the newState it is given rather than reading gd.state, so the display matches the
		/// state this event reports.
		/// </summary>
		void OnStateChanged(GladiatorData gd, Beltefen.Gladiatus.State newState, Beltefen.Gladiatus.State oldState)
		{
			if(newState==Beltefen.Gladiatus.State.BATTLE)
			{
				spriteInBattle.gameObject.SetActive(true);
				spriteInBattle.texPath = (gd.battle_type==0 ? "Icon/ArenaFlagInBattle" : "Icon/ArenaFlagInBattlePvp");
				textStatus.text = null;
			}
			else
			{
				spriteInBattle.gameObject.SetActive(false);
				textStatus.text = gladiatorShowPanel.GetStateString(gd, false);
			}
		}

		// 当拖动卡牌时执行
		void OnDrag(Vector2 delta)
		{
			// 把正在拖动的卡牌坐标传递出来
			if(_root!=null)
			{
				_root.OnDraged(gameObject, delta);
			}
		}
		
		// 当放开拖动卡牌时执行
		void OnDrop(GameObject go)
		{
			// 把正在拖动的卡牌 和 放置目标 坐标传递出来
			if(_root!=null)
			{
				_root.OnDroped(gameObject, go);
			}
		}

		/// <summary>
		/// Both press and release are forwarded, with pressed telling them apart.
		/// </summary>
		void OnPress(Boolean pressed)
		{
			if(_root!=null)
			{
				_root.OnPressed(gameObject, pressed);
			}
		}
	}
}
