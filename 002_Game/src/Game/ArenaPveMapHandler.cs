/*
 * Shows the arena PvE map with one point per location and lets the player drag the map within
 * fixed bounds, pick a location and enter it. The first OnEnable creates the points. Every
 * OnEnable refreshes them from the player's progress, selects a location, centres the map on it
 * and updates the gold-rank bar. The enter button sends the location held in currentSelect to the
 * root given through Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class ArenaPveMapHandler : MonoBehaviour
	{
		public UI2DSprite spriteMap;
		public GameObject locationPrefab;
		public UILabel textName;
		public UILabel textDesc;
		public UIButton btnEnter;
		public UIButton btnBack;
		public GameObject spriteNameBg;

		public UIProgressBar progressGoldRank;
		public UILabel textGoldRank;

		private List<ArenaMapPoint> locations;
		private ArenaMapPoint currentSelect;

		/// <summary>
		/// These are the bounds for the map's local position in OnDragMap; mapBottom has no
		/// initializer, so it is 0 unless set in the inspector.
		/// </summary>
		public Single mapLeft = -39;
		public Single mapBottom;
		public Single mapRight = 169;
		public Single mapTop = 144;
		public Vector3 defPos;

		private arenaHandler _root;

		// Use this for initialization
		void Start ()
		{
			UIEventListener.Get(btnEnter.gameObject).onClick = OnEnterClicked;  
			UIEventListener.Get(btnBack.gameObject).onClick = OnBackClicked;  
			UIEventListener.Get(gameObject).onDrag = OnDragMap;
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		public void Init(arenaHandler root)
		{
			_root = root;
		}

		void OnEnable()
		{
			if(locations==null)
			{
				locations = new List<ArenaMapPoint>();
				Rect rect = spriteMap.sprite2D.textureRect;
				
				Single half_w = spriteMap.width / 2;
				Single half_h = spriteMap.height / 2;
				
				Int32 count = Game.arena.GetMapLocationCount();
				Debug.Log("create location "+count+","+rect);
				for(Int32 i=0; i<count; i++)
				{
					map_location map = Game.arena.GetMapLocation(i);
					GameObject go = NGUITools.AddChild(spriteMap.gameObject, locationPrefab);
					// Converts map pixel coordinates, measured from the top-left with y pointing
					// down, into local coordinates centred on the sprite. For example, a 400 by
					// 300 map and point (100, 50) give (-94, 123) after the fixed offsets of 6 and
					// 23.
					go.transform.localPosition = new Vector3(map.pos.x - half_w + 6, half_h - map.pos.y + 23, 0);
					ArenaMapPoint point = go.GetComponent<ArenaMapPoint>();
					locations.Add(point);
					
					UIEventListener.Get(go).onClick = OnMapLocationClicked;
				}
				defPos = spriteMap.transform.localPosition;
			}

			for(Int32 i=0; i<locations.Count; i++)
			{
				ArenaMapPoint handler = locations[i];
				handler.SetData( Game.arena.GetMapLocation(i) );
				// A selection kept from an earlier showing stays; otherwise the first OPEN
				// location is picked.
				if(currentSelect==null && handler.state == ArenaMapPoint.State.OPEN)
				{
					OnMapLocationClicked(handler.gameObject);
				}
			}
			// With no OPEN location the last one is tried; if it is CLOSED, the click handler
			// leaves currentSelect null and the map is not centred.
			if(currentSelect==null)
			{
				OnMapLocationClicked(locations[locations.Count-1].gameObject);
			}
			if(currentSelect!=null)
			{
				spriteMap.transform.localPosition = defPos;
				// Resetting to defPos first makes the drag offset absolute, so the selected point
				// ends at x -60, y 0 relative to defPos unless the bounds clamp it.
				this.OnDragMap(null, new Vector2(-60-currentSelect.transform.localPosition.x, -currentSelect.transform.localPosition.y));
			}
			
			progressGoldRank.value = (Single)Game.player.pve_gold_rank / Game.player.pve_ranks.Count;
			textGoldRank.text = Game.player.pve_gold_rank + "/" +  Game.player.pve_ranks.Count;
			if(Game.guide!=null)
			{
				Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVE_MAP_ENTER, btnEnter.transform);
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "pve_map");
			}
			Umeng.Analytics.PageBegin("ArenaPveMap");
		}

		void OnDisable()
		{
			if(Game.guide!=null)
			{
				Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_PVE_MAP_ENTER);
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "pve_map");
			}
			Umeng.Analytics.PageEnd("ArenaPveMap");
		}

		void OnMapLocationClicked(GameObject l)
		{
			if(currentSelect!=null)
			{
				currentSelect.selected = false;
			}
			ArenaMapPoint point = l.GetComponent<ArenaMapPoint>();
			if(point.state == ArenaMapPoint.State.CLOSED)
			{
				spriteNameBg.SetActive(true);
				textName.text = point.data.id + point.data.name;
				textDesc.text = "未解锁";
				btnEnter.gameObject.SetActive(false);
				// Clearing the selection leaves the now hidden enter button with no location to
				// send.
				currentSelect = null;
				return;
			}
			else
			{
				btnEnter.gameObject.SetActive(true);
				spriteNameBg.SetActive(true);
				currentSelect = point;
				textName.text = point.data.id + point.data.name;
				textDesc.text = point.data.desc;
				currentSelect.selected = true;
			}
		}

		void OnEnterClicked(GameObject btn)
		{
			_root.EnterMapLocation(currentSelect.data);
		}

		void OnBackClicked(GameObject btn)
		{
			_root.Back();
		}

		void OnDragMap(GameObject obj, Vector2 offset)
		{
			Vector3 pos = spriteMap.transform.localPosition;
			pos += new Vector3(offset.x, offset.y);
			
			
			// Each axis is clamped on its own; e.g. a drag that takes x to 200 stops at mapRight,
			// 169.
			if(pos.x < mapLeft)
				pos.x = mapLeft;
			if(pos.x > mapRight)
				pos.x = mapRight;
			
			if(pos.y < mapBottom)
				pos.y = mapBottom;
			if(pos.y > mapTop)
				pos.y = mapTop;
				
			spriteMap.transform.localPosition = pos;
		}
	}
}
