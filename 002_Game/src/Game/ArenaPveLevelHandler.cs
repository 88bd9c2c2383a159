/*
 * Lists the levels of one arena location and passes clicks to the arena root set through Init.
 * Each OnEnable rebuilds the list from the player's progress, registers every enter button with
 * the guide by index, scrolls toward the current level and starts listening for roster replies.
 * OnDisable destroys the items and undoes those registrations.
 */
using System;
using UnityEngine;
using Beltefen;

namespace Game
{
	public class ArenaPveLevelHandler : MonoBehaviour
	{
		public map_location location;
		public UIGrid listRoot;
		public UIScrollView list;
		public UIScrollBar listBar;
		public UIButton btnBack;
		public UIButton btnNext;
		public GameObject prefabItem;
		private arenaHandler _root;

		/// <summary>
		/// Set in OnEnable and consumed in the next Update, so the guide's panel-open event fires
		/// after the list has been built.
		/// </summary>
		private Boolean show_notice = false;

		// Use this for initialization
		void Start ()
		{
			UIEventListener.Get(btnBack.gameObject).onClick = OnBackClicked;   
			UIEventListener.Get(btnNext.gameObject).onClick = OnNextClicked; 
			Game.network.RegisterRequestReply(typeof(ArenaRosterInfoRequest), typeof(ArenaRosterInfoReply));
		}

		// Update is called once per frame
		void Update ()
		{
			if(show_notice)
			{
				show_notice = false;
				if(Game.guide!=null)
				{
					Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "pve_level");
				}
			}
		}

		public void Init(arenaHandler root)
		{
			_root = root;
		}

		void OnEnable()
		{
			for(Int32 i=0; i<listRoot.transform.childCount; i++ )
			{
				// Destroy takes effect at the end of the frame, so childCount stays fixed while
				// this loop runs.
				GameObject.Destroy(listRoot.transform.GetChild(i).gameObject);
				
				if(Game.guide!=null)
				{
					Game.guide.UnRegisterNoticeObject( GuideObjectIndex.GOI_HOME_ARENA_PVE_LEVEL + i );					
				}
			}
			// A location behind the player's current one is finished: every level can be entered
			// and the next-location button is shown.
			if(Game.player.pve_location > location.id)
			{
				for(Int32 i=0; i<location.levels.Count; i++ )
				{
					GameObject go = NGUITools.AddChild(listRoot.gameObject, prefabItem);
					ArenaLevelInfoHandler item = go.GetComponent<ArenaLevelInfoHandler>();
					item.SetData(location.levels[i], _root, OnLevelEnterClicked);
					
					if(Game.guide!=null)
					{
						Game.guide.RegisterNoticeObject( GuideObjectIndex.GOI_HOME_ARENA_PVE_LEVEL + i, item.btnEnter.transform);					
					}
				}
				btnNext.gameObject.SetActive(true);
			}
			else
			{
				for(Int32 i=0; i<location.levels.Count; i++ )
				{
					GameObject go = NGUITools.AddChild(listRoot.gameObject, prefabItem);
					ArenaLevelInfoHandler item = go.GetComponent<ArenaLevelInfoHandler>();
					// Only the first pve_level entries stay enabled, and the last of them is
					// highlighted; e.g. pve_level 3 enables items 0 to 2 and selects item 2.
					item.SetData(location.levels[i], _root, OnLevelEnterClicked, (i >= Game.player.pve_level));
					if(Game.player.pve_level-1==i)
						item.selected = true;
					
					if(Game.guide!=null)
					{
						Game.guide.RegisterNoticeObject( GuideObjectIndex.GOI_HOME_ARENA_PVE_LEVEL + i, item.btnEnter.transform);					
					}
					
				}
				// With pve_level 3 of 10 levels the bar goes to (3-1)/10 = 0.2; with pve_level 7
				// it goes to (7+2)/10 = 0.9. The half uses integer division, so 11 levels give 5.
				if(Game.player.pve_level < location.levels.Count/2)
				{
					// 不足半屏，从首个未完成关卡开始显示
					listBar.value = (Single)(Game.player.pve_level-1)/location.levels.Count;
				}
				else
				{
					// 完成之后两个关卡为起点显示
					listBar.value = (Single)(Game.player.pve_level+2)/location.levels.Count;
				}
				btnNext.gameObject.SetActive(false);
			}
			listRoot.repositionNow = true;
			listRoot.onReposition = OnReposition;
			show_notice = true;

			// Paired with the UnRegister in OnDisable, so roster replies reach this panel only
			// while it is shown.
			Game.network.Register<ArenaRosterInfoReply>(OnArenaRosterInfoReply);
			Umeng.Analytics.PageBegin("ArenaPveLevel");
		}

		void OnDisable()
		{
			for(Int32 i=0; i<listRoot.transform.childCount; i++ )
			{
				GameObject.Destroy(listRoot.transform.GetChild(i).gameObject);
				if(Game.guide!=null)
				{
					Game.guide.UnRegisterNoticeObject( GuideObjectIndex.GOI_HOME_ARENA_PVE_LEVEL + i );					
				}
			}
			
			if(Game.guide!=null)
			{
				for(Int32 i=0; i<listRoot.transform.childCount; i++ )
				{
					GameObject.Destroy(listRoot.transform.GetChild(i).gameObject);
					
					Game.guide.UnRegisterNoticeObject( GuideObjectIndex.GOI_HOME_ARENA_PVE_LEVEL + i );
				}
				Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "pve_level");
			}

			Game.network.UnRegister<ArenaRosterInfoReply>(OnArenaRosterInfoReply);
			listRoot.repositionNow = false;
			
			Umeng.Analytics.PageEnd("ArenaPveLevel");
		}

		void OnArenaRosterInfoReply(dorvaVik.Network.Connection conn, ArenaRosterInfoReply reply)
		{
			if(reply.result==0)
			{
				_root.ShowMaster(reply);
			}
		}

		void OnReposition()
		{
			list.UpdatePosition();
		}
		
		void OnLevelEnterClicked(GameObject btn)
		{
			// Relies on SetData having added the helper to every enter button.
			ArenaLevelEnterHelper helper = btn.GetComponent<ArenaLevelEnterHelper>();
			ArenaLevelInfoHandler info = helper.root;
			_root.EnterMapLevel(info.data);
		}

		void OnBackClicked(GameObject btn)
		{
			_root.Back();
		}
		
		void OnNextClicked(GameObject btn)
		{
			_root.NextLocation();
		}
	}
}
