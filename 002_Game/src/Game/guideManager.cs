/*
 * Runs the tutorial guide. A saved progress value picks one of a fixed set of numbered guide
 * stages, and bit flags in the same value record which side tutorials (treat, mining, bosses, PvP)
 * are still pending. Game code reports events through OnGuideEvent, which passes each one to the
 * current stage and may start a side stage, queue the next numbered stage on level-up, or refuse a
 * coin or diamond spend. ChangeStage moves between stages and ends the guide once no stage
 * remains. A guideHandler overlay, created on each procedure entry, shows dialogs and notices, and
 * a registry maps guide object ids to the scene transforms those notices point at.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Beltefen;
using static Beltefen.Gladiatus;

namespace Game
{
	public class GuideManager
	{
		public GuideManager(Int32 guide_stage)
		{
			// The low four bits hold the stage index (0–15), and each higher bit marks a finished
			// side tutorial, so a clear bit means that guide is still needed. For example 0x13
			// gives stage 3 with the treat guide already done.
			_guide_stage = guide_stage & 0x0F;
			need_treat = (guide_stage & 0x10) == 0;
			need_mining = (guide_stage & 0x20) == 0;
			need_skill = (guide_stage & 0x40) == 0;
			need_normal_boss = (guide_stage & 0x400) == 0;
			need_boss = (guide_stage & 0x800) == 0;
			need_pvp = (guide_stage & 0x200) == 0;
			need_pvp_success = (guide_stage & 0x1000) == 0;

			Debug.Log("guide stage = " + _guide_stage + "," + need_treat + "," + need_mining + "," + need_mining);
			
			// Array position is the stage index used by _guide_stage and ChangeStage, which is why
			// stage006 sits at index 2; an index of 10 or more, such as 15, means no numbered
			// stage.
			_stages = new GuideStage[] { 
				new stage000(), //0
				new stage001(),
				new stage006(), //2
				new stage002(), //3
				new stage003(), //4
				new stage004(), //5
				new stage005(), //6
				new stage007(), //7
				new stage008(), //8
				new stage009(), //9
			};
		}
		
		public Boolean IsGuiding{ get{ return _current_stage != null; } }
		public Boolean IsNeedTreat{ get{ return need_treat; } }
		
		public void Init()
		{
			// A saved stage past the array means the numbered guide is complete, so the game goes
			// straight to the home procedure.
			if (_guide_stage < _stages.Length)
			{
				_current_stage = _stages[_guide_stage];
				_current_stage.OnEnter();
			}
			else
			{
				Game.procedure.ChangeProcedure("home", "home");
			}

			// Destroy removes this handler again; removing a new delegate instance works because
			// delegates compare by target and method.
			Game.framework.onPreUpdate += new Game.EventNotify(OnUpdate);
		}
		
		public void Destroy()
		{
			Game.framework.onPreUpdate -= new Game.EventNotify(OnUpdate);
			Game.guide = null;
		}
		
		private void OnUpdate()
		{
			// Counts down the seconds set by SetTimeOut and fires GE_TIMEOUT once when they run
			// out; zero means no timer.
			if( _current_timeout > 0 )
			{
				_current_timeout -= Time.deltaTime;
				if( _current_timeout <= 0 )
				{
					_current_timeout = 0;
					OnGuideEvent( GuideEvent.GE_TIMEOUT, null );
				}
			}
		}
		
		public void OnEnterProcedure(String procedure)
		{
			// Every procedure except login gets a new guide overlay under the 2D UI root, with
			// identity local position and scale, before the stage hears about the entry. Login
			// instead leaves the current stage and tears the guide manager down.
			if( procedure != "login" )
			{
				GameObject gp = Game.resource.GetObject("GuideObject") as GameObject;
				guide = (UnityEngine.Object.Instantiate(gp) as GameObject).GetComponent<guideHandler>();
				
				GameObject go = GameObject.Find("UI Root (2D)");
				if( go == null )
				{
					Debug.LogError("OnEnterProcedure failed, UI Root (2D) not exist");
				}
				guide.transform.parent = go.transform;
				guide.transform.localPosition = Vector3.zero;
				guide.transform.localScale = Vector3.one;
				
				OnGuideEvent( GuideEvent.GE_PRUCEDURE_ENTER, procedure );
			}
			else
			{
				Debug.Log("quit guide of stage " + _current_stage);
				
				if( _current_stage != null )
				{
					_current_stage.OnLeave();
				}
				
				Game.guide.Destroy();
			}
		}
		
		public void OnGuideScale(Single rate)
		{
			if(guide != null && guide.uiCamera != null)
			{
				guide.uiCamera.orthographicSize = rate;
			}
		}
		
		public void OnPreChangeScene()
		{
			// Registered transforms belong to the scene being left, so the registry is emptied
			// before a scene change.
			notice_objs.Clear();
		}
		
		/// <summary>
		/// Registering an id again replaces the earlier transform.
		/// </summary>
		public void RegisterNoticeObject(GuideObjectIndex id, Transform obj)
		{
			if( !notice_objs.ContainsKey(id) )
			{
				notice_objs.Add(id, obj);
			}
			else
			{
				notice_objs[id] = obj;
			}
		}
		
		public void UnRegisterNoticeObject(GuideObjectIndex id)
		{
			notice_objs.Remove(id);
		}
		
		public Transform GetNoticeObject(GuideObjectIndex id)
		{
			if( notice_objs.ContainsKey(id) )
			{
				return notice_objs[id];
			}
			return null;
		}
		
		public void ShowTalk(Int32 gender, String ctx, Boolean skip_event = false)
		{
			if( String.IsNullOrEmpty(ctx) )
			{
				guide.ResetDialog();
			}
			else
			{
				guide.ShowDialog(gender == 1, ctx, skip_event);
			}
		}
		
		public void ShowNotice(GuideObjectIndex id, String notice = null, guideHandler.ShowDirection sd = guideHandler.ShowDirection.SD_INVALID, Single moff = 10)
		{
			if( guide == null ) return;
			
			if( id == GuideObjectIndex.GOI_INVALID )
			{
				guide.HideNotice();
			}
			else
			{
				guide.ShowNotice(id, notice, sd, moff);
			}
		}
		
		public void ShowBlack(Boolean sb)
		{
			guide.ShowBlack(sb);
		}
		
		public void ShowIndicator(PartType type)
		{
			if( type == PartType.INVALID )
			{
				guide.ResetIndicator();
			}
			else
			{
				guide.ShowIndicator( type );
			}
		}
		
		public void Pause( Boolean p )
		{
			if( guide != null )
			{
				guide.Pause(p);
			}
		}
		
		public void SetTimeOut( UInt32 sec )
		{
			_current_timeout = sec;
		}
		
		public void SetBossState(Boolean open)
		{
			can_boss = open;
		}
		
		public void SkipBossGuide()
		{
			need_boss = false;
		}
		
		public void SkipPvpGuide()
		{
			need_pvp = false;
		}
		
		public void SetPvpDoneTime(UInt32 overtime)
		{
			pvp_over_time = DateTime.Now + new TimeSpan(0,0,(Int32)overtime);
		}

		public Boolean OnGuideEvent( GuideEvent evt, String param = null )
		{
			// While the overlay exists but is inactive, every event is accepted and ignored.
			if (guide != null && !guide.gameObject.activeSelf) {
					return true;
			}
			Boolean ok = true;
			
			if( _current_stage != null )
			{
				// The current stage's answer becomes the return value unless a spending check
				// below overrides it.
				ok = _current_stage.OnStageEvent(evt, param);
			}
			
			// pvp_over_time comes from SetPvpDoneTime, and the talk shows that clock time as
			// hh:mm:ss.
			if( need_pvp_success && evt == GuideEvent.GE_BATTLE_INFO && param == "pvp_done" )
			{
				need_pvp_success = false;
				ShowTalk(0, String.Format("赢得漂亮，您可以留下这些角斗士保护您的胜利果实，也可以继续进行更高的挑战，{0:d2}:{1:d2}:{2:d2}后就可以领取奖励了！", pvp_over_time.Hour, pvp_over_time.Minute, pvp_over_time.Second), true);
			}
			
			if( need_treat )
			{
				// An injury starts the treat guide, and a cure clears the flag so the guide does
				// not start again.
				if( evt == GuideEvent.GE_GLADIATOR_INJURYED )
				{
					channelInterface.OnGuideStart();
					_current_stage = new stage_treat();
					_current_stage.OnEnter();
				}
				
				if( evt == GuideEvent.GE_GLADIATOR_CURED )
				{
					need_treat = false;
				}
			}
			
			if( need_mining )
			{
				if( evt == GuideEvent.GE_MAKING_RESOURCE_NOT_ENOUGH )
				{
					// The mining guide starts only if the current stage accepted the event and no
					// mining is running; if mining is already running, the guide is dropped for
					// good.
					if( ok )
					{
						if( !Game.player.IsMining() )
						{
							channelInterface.OnGuideStart();
							_current_stage = new stage_mining();
							_current_stage.OnEnter();
						}
						else
						{
							//矿场已经被占用
							need_mining = false;
						}
					}
				}
				
				if( evt == GuideEvent.GE_MINING_RESULT )
				{
					need_mining = false;
				}
			}
			
			if( need_normal_boss )
			{
				if( evt == GuideEvent.GE_ARENA )
				{
					// Location 1, level 5 is where the normal boss guide runs; finishing a battle
					// there clears it and arms the main boss guide.
					if( Game.player.pve_location == 1 && Game.player.pve_level == 5 )
					{
						channelInterface.OnGuideStart();
						_current_stage = new stage_normal_boss();
						_current_stage.OnEnter();
					}
				}
				
				if( evt == GuideEvent.GE_BATTLE_END )
				{
					if( Game.player.pve_location == 1 && Game.player.pve_level == 5 )
					{
						need_normal_boss = false;
						need_boss = true;
					}
				}
			}
			
			if( need_boss && can_boss && _current_stage == null )
			{
				// && binds tighter than ||, so this fires either when all panels close at home and
				// the last battle was a boss fight or no procedure change is underway, or when the
				// home procedure is entered.
				if( evt == GuideEvent.GE_PANEL_CLOSE_ALL && (Game.procedure.CurrentProcedure == "home" && (Game.player.lastBattleType == Beltefen.ArenaType.ARENA_TYPE_BOSS || !Game.procedure.ChangingProcedure)) || evt == GuideEvent.GE_PRUCEDURE_ENTER && param == "home" )
				{
					channelInterface.OnGuideStart();
					_current_stage = new stage_boss();
					_current_stage.OnEnter();
					need_boss = false;
				}
				
				if( evt == GuideEvent.GE_BATTLE_INFO && param == "boss_done" )
				{
					need_boss = false;
				}
			}
			
			//此前未获得引导强开PVP，且需要强开PVP
			if( (!Game.player.IsIconOpened(PlayerManager.IconId.II_PVP))
			    && evt == GuideEvent.GE_BATTLE_PVE_LOCATION_UPDATE
			    && param=="2")
			{
				// Reaching PvE location 2 before the PvP icon is open re-arms both PvP guides,
				// even if their saved bits said they were done.
				need_pvp = true;
				need_pvp_success = true;
			}
			
			if( need_pvp )
			{
				if(evt == GuideEvent.GE_PRUCEDURE_ENTER && param == "home" && _current_stage == null)
				{
					channelInterface.OnGuideStart();
					_current_stage = new stage_pvp();
					_current_stage.OnEnter();
				}

				if( evt  == GuideEvent.GE_BATTLE_END )
				{
					need_pvp = false;
				}
			}
			
			if( Game.player.level < 7 && _current_stage == null )
			{
				if( evt == GuideEvent.GE_COIN_COST )
				{
					// Below level 7 the player must keep a reserve after spending. For coins it is
					// 3000 plus 2000 per level below 6, so at level 4 the reserve is 7000. A spend
					// that would leave less starts the forced PvE guide and returns false to
					// refuse it; diamonds use 100 plus 100 per level below 6.
					UInt32 needLevel = 6 - Game.player.level;
					UInt32 force = 3000 + needLevel * 2000;
					
					UInt32 cost = Convert.ToUInt32(param);
					if( (Game.player.coin - cost) < force )
					{
						channelInterface.OnGuideStart();
						_current_stage = new stage_pve_force();
						_current_stage.OnEnter();
						return false; //拒绝扣钱
					}
				}
				else if( evt == GuideEvent.GE_DIAMONDS_COST )
				{
					UInt32 diamonds = Convert.ToUInt32(param);
					UInt32 needLevel = 6 - Game.player.level;
					
					if( (Game.player.diamonds - diamonds) < 100 + needLevel * 100)
					{
						channelInterface.OnGuideStart();
						_current_stage = new stage_pve_force();
						_current_stage.OnEnter();
						return false;
					}
				}
			}
			
			if( evt == GuideEvent.GE_LEVELUP )
			{
				// A level-up queues a numbered stage: reaching level 2 queues 3, level 3 queues 5,
				// level 6 queues 7, level 7 queues 8, and any other level queues 15, meaning none.
				// While a stage is running, the queued value waits until ChangeStage calls
				// TryCreateEventStage.
				switch( param )
				{
				case "2":
					_new_guide_stage = 3;
					break;
				case "3":
					_new_guide_stage = 5;
					break;
				case "6":
					_new_guide_stage = 7;
					break;
				case "7":
					_new_guide_stage = 8;
					break;
				default:
					_new_guide_stage = 15;
					break;
				}
				TryCreateEventStage(true);
			}
			
			if( evt == GuideEvent.GE_FREE_TIMEOUT)
			{
				// An idle timeout starts the PvE guide only when nothing is guiding and no escape
				// panel is open.
				if( _current_stage == null && !Game.HasEscapePanel())
				{
					channelInterface.OnGuideStart();
					_current_stage = new stage_pve();
					_current_stage.OnEnter();
				}
			}
			
			return ok;
		}
		
		/// <summary>
		/// Does nothing while a stage is active. Otherwise it takes a queued numbered stage and
		/// resets the queue to 15; failing that, it starts the boss guide if that guide is pending,
		/// allowed, and the player is settled at home. With enter false, the caller calls OnEnter
		/// itself.
		/// </summary>
		private void TryCreateEventStage(Boolean enter = false)
		{
			if( _current_stage != null )
			{
				return;
			}
			Debug.Log("TryCreateEventStage " + _new_guide_stage);
			if( _new_guide_stage < _stages.Length )
			{
				_guide_stage = _new_guide_stage;
				_current_stage = _stages[_guide_stage];
				_new_guide_stage = 15;
				if( enter )
				{
					_current_stage.OnEnter();
				}
				
				channelInterface.OnGuideStart();
			}
			else if( need_boss && can_boss && _current_stage == null && Game.procedure.CurrentProcedure == "home" && (!Game.procedure.ChangingProcedure && !Game.HasEscapePanel()) )
			{
				_current_stage = new stage_boss();
				if( enter )
				{
					_current_stage.OnEnter();
				}
				
				channelInterface.OnGuideStart();
				need_boss = false;
			}
		}
		
		public void ChangeStage(Int32 stage)
		{
			Debug.Log("change stage to " + stage);
			// An index past the array ends the numbered sequence, though TryCreateEventStage may
			// still supply a queued or boss stage, which is entered once below.
			GuideStage new_stage = stage < _stages.Length ? _stages[stage] : null;
			
				_current_stage.OnLeave();
			_current_stage = new_stage;
			TryCreateEventStage();
			
			if( _current_stage != null )
			{
				Debug.Log("enter guide " + _current_stage.GetType().FullName);
				_current_stage.OnEnter();
			}
			else {
				Debug.Log("finish guide");
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
				Game.guide.ShowTalk(0, null);
				
				// The manager is destroyed only once the treat, mining and skill guides are no
				// longer needed; until then it stays to catch their trigger events.
				if(!need_treat && !need_mining && !need_skill)
				{
					Game.guide.Destroy();
				}
				
				channelInterface.OnGuideFinish();
			}
		}
		
		/// <summary>
		/// Named changes switch to stages outside the numbered array; unknown names are ignored and
		/// the current stage keeps running.
		/// </summary>
		public void ChangeStage(String stage)
		{
			Debug.Log("change stage to " + stage);
			if( stage == "treat_making" )
			{
				GuideStage new_stage = new stage_treat_making();
				_current_stage.OnLeave();
				_current_stage = new_stage;
				_current_stage.OnEnter();
			}
			else if( stage == "treat_making_mining" )
			{
				GuideStage new_stage = new stage_mining();
				_current_stage.OnLeave();
				_current_stage = new_stage;
				_current_stage.OnEnter();
			}
			else if( stage == "stage_pve" )
			{
				GuideStage new_stage = new stage_pve();
				_current_stage.OnLeave();
				_current_stage = new_stage;
				_current_stage.OnEnter();
			}
		}
		
		/// <summary>
		/// Sorts the warriors with SortByHp, looks at the first eleven, and picks the resting one
		/// with the largest body plus armour HP; on a tie the earlier one stays. Its position in
		/// the sorted list offsets the notice id, so the highlighted slot matches the list order.
		/// </summary>
		public Boolean select_pve_warrior()
		{
			GladiatorData best = null;
			Int32 index = -1;
			List<GladiatorData> slaves = Game.player.getGladiators(Beltefen.Gladiatus.Type.WARRIOR);
			slaves.Sort(ArenaTeamManagerTable.SortByHp);
			for (Int32 i = 0; i < slaves.Count && i <= 10; i++ )
			{
				GladiatorData data = slaves[i];
				if (data.state != State.REST)
				{
					continue;
				}
				if (best == null)
				{
					best = data;
					index = i;
				}
				else if (data.GetProp(GladiatusPropertyType.PART_HP_0) + data.GetProp(GladiatusPropertyType.PART_ARMOR_HP_0) >
					best.GetProp(GladiatusPropertyType.PART_HP_0) + best.GetProp(GladiatusPropertyType.PART_ARMOR_HP_0))
				{
					best = data;
					index = i;
				}
			}
			if (best != null)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_WARRIOR + index, "选择角斗士");
			}
			return best != null;
		}
		
		/// <summary>
		/// True when any of the five slots in team row 0 is unlocked at the player's level by the
		/// black arena's unlock table and is still empty.
		/// </summary>
		public Boolean has_pve_pos()
		{
			team_unlock tu = Game.arena.GetTeamUnlock(Beltefen.ArenaType.ARENA_TYPE_BLACK);
			for (Int32 i = 0; i < 5; i++)
			{
				if (Game.player.level >= tu.unlock_level[i] && Game.player.team_member[0, i] == null)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Checks only the first nine warriors, in the order getGladiators returns them.
		/// </summary>
		public Boolean has_rest_warrior()
		{
			List<GladiatorData> slaves = Game.player.getGladiators(Beltefen.Gladiatus.Type.WARRIOR);
			for (Int32 i = 0; i < slaves.Count && i <= 8; i++)
			{
				GladiatorData data = slaves[i];
				if (data.state == State.REST)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Works like select_pve_warrior, except that a warrior in battle also qualifies unless its
		/// battle_type is 1.
		/// </summary>
		public Boolean select_pvp_warrior()
		{
			GladiatorData best = null;
			Int32 index = -1;
			List<GladiatorData> slaves = Game.player.getGladiators(Beltefen.Gladiatus.Type.WARRIOR);
			slaves.Sort(ArenaTeamManagerTable.SortByHp);
			for (Int32 i = 0; i < slaves.Count && i <= 10; i++ )
			{
				GladiatorData data = slaves[i];
				if (data.state != State.REST &&
					data.state != State.BATTLE) //此种情况允许：当前角斗士正在做pvp
				{
					continue;
				}
				//选择已放置pvp角斗士不会发送error，所以此种情况允许。
				if( data.state == State.BATTLE &&
				    data.battle_type == 1)
				{
					continue;
				}
				
				if (best == null)
				{
					best = data;
					index = i;
				}
				else if (data.GetProp(GladiatusPropertyType.PART_HP_0) + data.GetProp(GladiatusPropertyType.PART_ARMOR_HP_0) >
					best.GetProp(GladiatusPropertyType.PART_HP_0) + best.GetProp(GladiatusPropertyType.PART_ARMOR_HP_0))
				{
					best = data;
					index = i;
				}
			}
			if (best != null)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_HOME_ARENA_WARRIOR + index, "选择角斗士");
			}
			return best != null;
		}
		
		/// <summary>
		/// Works like has_pve_pos but checks team row 1 against the day arena's unlock levels.
		/// </summary>
		public Boolean has_pvp_pos()
		{
			team_unlock tu = Game.arena.GetTeamUnlock(Beltefen.ArenaType.ARENA_TYPE_AREA_OF_DAY);
			for (Int32 i = 0; i < 5; i++)
			{
				if (Game.player.level >= tu.unlock_level[i] && Game.player.team_member[1, i] == null)
				{
					return true;
				}
			}
			return false;
		}
		
		private Int32 _guide_stage;
		/// <summary>
		/// 15 means nothing is queued; TryCreateEventStage ignores any value of 10 or more.
		/// </summary>
		private Int32 _new_guide_stage = 15;
		private Boolean need_treat;
		private Boolean need_mining;
		private Boolean need_skill;
		private Boolean need_normal_boss;
		private Boolean need_boss;
		private Boolean need_pvp;
		private Boolean need_pvp_success;
		private Boolean should_pvp;
		private Boolean can_boss;
		private DateTime pvp_over_time;
		
		private Dictionary<GuideObjectIndex, Transform> notice_objs = new Dictionary<GuideObjectIndex, Transform>();
		private GuideStage[] _stages;
		private GuideStage _current_stage;
		private Single _current_timeout = 0;
		
		private String delay_enter_procedure;
		private guideHandler guide;
	}
}
