/*
 * Drives the on-screen side of an arena battle by listening to Game.arena events, spawning a
 * GladiatorShow per gladiator at a formation slot, and keeping the statistic boards, target arrows
 * and progress bar in step. Taps and drawn gestures become target and body-part choices passed
 * back to Game.arena. Each gladiator action runs as a ProcessAction coroutine that animates
 * movement, rolls hit, crit, block and damage, applies them, plays skill events and ends with
 * Game.arena.DoneAction. A boss QTE has the player draw three shapes against timers counted down
 * in Update; its outcome forces a block or a crit and then starts a counterattack by every living
 * home gladiator. A second wave of visitors is parked off-screen, run into place by ExtInit, and
 * the arena is restarted once all have arrived.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Beltefen;

// 竞技场演示管理器
namespace Game
{
	public class ArenaShowManager : MonoBehaviour
	{
		/// <summary>
		/// Hidden by startButtonClicked once the battle starts and shown again by onReset.
		/// </summary>
		public UIButton startButton = null;
		public endPanelHandler endPanel = null;

		public statisticBoard homeBoard = null;
		public statisticBoardBase normalVisitorBoard = null;
		public statisticBoardBase bossVisitorBoard = null;
		/// <summary>
		/// Points at normalVisitorBoard or bossVisitorBoard, whichever matches the current visitor;
		/// it stays null from onReset until the first visitor is added or ExtInit runs, so code
		/// that shows statistics through it relies on a visitor already existing.
		/// </summary>
		private statisticBoardBase visitorBoard = null;

		public attackTargetArrow attackArrow = null;
		public attackTargetArrow selfArrow = null;

		public progressIndicator gladiatorProgressIndicator = null;

		public GameObject skillNameBoard =  null;
		public skillNameHandler homeSkillName = null;
		public skillNameHandler visitorSkillName = null;

		public TapRecognizer tapRecognizer = null;
		public PointCloudRegognizer pointCloudRecognizer = null;

		public attackPartIndicator prefabAttackPartIndicator = null;
		public GladiatorShow prefabGladiatorMale = null;
		public GladiatorShow prefabGladiatorFemale = null;

		public AudioClip bossBgMusic = null;
		public AudioSource battleBgPlayer = null;

		/// <summary>
		/// Assigned in Start, not Awake, so it is still null while other objects run their Awake.
		/// </summary>
		public static ArenaShowManager instance = null;

		public UITextureDynamic qteIndicator = null;
		public GameObject qteIndicatorHand = null;
		public GameObject qteIndicatorPanel = null;
		/// <summary>
		/// One icon per QTE stage; InitQte and OnCustomGesture index it from 0 to qte_stage_count -
		/// 1, so it needs at least that many entries.
		/// </summary>
		public UITextureDynamic[] qteIndicatorIcon = new UITextureDynamic[3];
		private const int qte_stage_count = 3;

		/// <summary>
		/// Holds an arena result that arrived during show time until onShowTimeEnd passes it to the
		/// end panel; while it is non-null, gestures and taps are ignored.
		/// </summary>
		private Beltefen.ArenaResult _result = null;
		private bool _show_time = false;
		/// <summary>
		/// Arena index of the visitor shown on the board and marked by attackArrow; -1 means none
		/// yet, which makes AddGladiator pick the first visitor added.
		/// </summary>
		private int _current_visitor = -1;
		/// <summary>
		/// Same as _current_visitor for the home side and selfArrow.
		/// </summary>
		private int _current_home = -1;

		/// <summary>
		/// Maps point-cloud template names to the body part they select; filled in Start, and a
		/// recognized template with no entry here makes the lookups in OnCustomGesture throw
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<string, GladiatorShow.LogicPart> _action2part = new Dictionary<string, GladiatorShow.LogicPart>();
		public SpriteRenderer _battle_field;
		/// <summary>
		/// Five formation slots per side, filled in Awake; home slots have negative x and visitor
		/// slots mirror them with positive x.
		/// </summary>
		private List<Vector2> _listHomePosition = new List<Vector2>();
		private List<Vector2> _listVisitorPosition = new List<Vector2>();

		/// <summary>
		/// Row n-1 lists which formation slots an n-strong side uses, indexed by side_index; a side
		/// of two takes slots 1 and 2, i.e. home positions (-3.2, 0.6) and (-3.2, -0.7), leaving
		/// front slot 0 empty, while a side of three adds slot 0 between them.
		/// </summary>
		private static int[][] offset = new int[][]
		{
			new int[]{0},
			new int[]{1,2},
			new int[]{0,1,2},
			new int[]{0,1,2,3},
			new int[]{0,1,2,3,4},
		};

		/// <summary>
		/// Maps the elapsed fraction of a QTE stage, from 0 up to below 1, to the guide hand's
		/// local position on the indicator.
		/// </summary>
		delegate Vector3 GetHandPosition (float delta);
		private GetHandPosition qteGetHandPosition = null;
		/// <summary>
		/// indicatorName and indicatorHandPos are both indexed by the same body-part value, so the
		/// shape image and the hand path only match while the two arrays keep the same order.
		/// </summary>
		private static string[] indicatorName = new string[]{ "Indicator/triangle", "Indicator/circle", "Indicator/line", "Indicator/stroke" };
		private static GetHandPosition[] indicatorHandPos = new GetHandPosition[]{
            new GetHandPosition(getHandPositionTriangle),
            new GetHandPosition(getHandPositionCircle),
            new GetHandPosition(getHandPositionLine),
            new GetHandPosition(getHandPositionStroke),
		};

		/// <summary>
		/// Radius of the circle the guide hand traces in getHandPositionCircle.
		/// </summary>
		private static float sg_circle_dist = 102;
		/// <summary>
		/// Triangle corners in drawing order; the first corner is repeated at the end so
		/// getHandPositionTriangle can always lerp from point sector to sector + 1, closing the
		/// third edge.
		/// </summary>
		private static Vector3[] sg_triangle_point = new Vector3[]{
			new Vector3(8, 100, 0),
			new Vector3(-96, -108, 0),
			new Vector3(96, -108, 0),
			new Vector3(8, 100, 0),
		};



		/// <summary>
		/// Indexed by side_index; five entries match the longest row of offset.
		/// </summary>
		private GladiatorShow[] _listGladiatorsHome = new GladiatorShow[5];
		private GladiatorShow[] _listGladiatorsVisitor = new GladiatorShow[5];
		/// <summary>
		/// Second-wave visitors created by onGladiatorExtAdd while the first wave is still shown;
		/// ExtInit swaps them into _listGladiatorsVisitor slot by slot.
		/// </summary>
		private GladiatorShow[] _listExtGladiatorsVisitor = new GladiatorShow[5];

        /// <summary>
        /// Returns the scene to its pre-battle state. Coroutines stop before the gladiator objects
        /// are destroyed so no running ProcessAction or ProcessRun keeps working on them, and
        /// extInitCount is zeroed because those ProcessRun coroutines will never decrement it.
        /// </summary>
        void onReset() 
		{
            _current_visitor = -1;
            _current_home = -1;
			StopAllCoroutines();
			extInitCount = 0;
			for(int i = 0; i < 5; i++) 
			{
				if(_listGladiatorsHome[i] != null) 
				{
					GameObject.Destroy(_listGladiatorsHome[i].gameObject);
					_listGladiatorsHome[i] = null;
				}
			}
			for(int i = 0; i < 5; i++) 
			{
				if(_listGladiatorsVisitor[i] != null) 
				{
					GameObject.Destroy(_listGladiatorsVisitor[i].gameObject);
					_listGladiatorsVisitor[i] = null;
				}
			}
			for(int i = 0; i < 5; i++) 
			{
				if(_listExtGladiatorsVisitor[i] != null) 
				{
					GameObject.Destroy(_listExtGladiatorsVisitor[i].gameObject);
					_listExtGladiatorsVisitor[i] = null;
					// The saved arrival position is cleared only for slots that held an ext
					// gladiator; other slots keep their old value until overwritten.
					_listExtVisitorPosition[i] = Vector2.zero;
				}
			}
			gladiatorProgressIndicator.Reset();
			homeBoard.Reset();
			normalVisitorBoard.Reset();
			bossVisitorBoard.Reset();
			// Boards default to the normal visitor board; AddGladiator or ExtInit switch to the
			// boss board when the shown visitor is a boss.
			normalVisitorBoard.gameObject.SetActive(true);
			bossVisitorBoard.gameObject.SetActive(false);
			visitorBoard = null;
			attackArrow.SetTarget(null);
			selfArrow.SetTarget(null);
			startButton.gameObject.SetActive(true);
		}

		/// <summary>
		/// Handler for Game.arena.onGladiatorAdd; totalCount is the size of the gladiator's side
		/// and picks the offset row.
		/// </summary>
		void onGladiatorAdd(GladiatorInArena2 gia, int totalCount) 
		{
			AddGladiator(gia, totalCount, false);

		}

		/// <summary>
		/// Handler for Game.arena.onGladiatorExtAdd; the gladiator goes into the ext array and is
		/// parked off-screen.
		/// </summary>
		void onGladiatorExtAdd(GladiatorInArena2 gia, int totalCount) 
		{
			AddGladiator(gia, totalCount, true);
		}

		/// <summary>
		/// Creates and configures the show object for one gladiator, registers it with the progress
		/// indicator and, if its side has no shown gladiator yet, makes it that side's board and
		/// arrow target. Finally it subscribes to the gladiator's run, aura and death events.
		/// </summary>
		void AddGladiator(GladiatorInArena2 gia, int totalCount, bool ext) 
		{
			GladiatorData gd = gia.data;
			Vector3 pos;
			GladiatorShow[] listgs;
			GladiatorShow.Direction direction = GladiatorShow.Direction.Left;
			if(gia.home) 
			{
				// totalCount must be 1 to 5 and side_index must be inside that offset row, or the
				// lookup throws; e.g. totalCount 2, side_index 0 gives offset[1][0] = 1, position
				// (-3.2, 0.6).
				pos = _listHomePosition[offset[totalCount-1][gia.side_index]];
				listgs = _listGladiatorsHome;
				direction = GladiatorShow.Direction.Right;
			}
			else 
			{
                // Data sex below 2 means a human gladiator, placed by formation like home; 2 and
                // above is a boss, which always starts at _bossPosition.
                if (gd.sex < 2)
                {
                    pos = _listVisitorPosition[offset[totalCount - 1][gia.side_index]];
                }
                else 
                {
                    pos = _bossPosition;
                }
				listgs = ext ? _listExtGladiatorsVisitor : _listGladiatorsVisitor;
				direction = GladiatorShow.Direction.Left;
			}
            // Only rates above 1 change the position: rate 2 turns (3.2, 0.6) into (1.6, 0.3).
            if (Game.scale_rate > 1)
            {
                pos /= Game.scale_rate;
            }
			GladiatorShow gs;
			if(gd.sex == 1) 
			{
				gs = GameObject.Instantiate(prefabGladiatorMale, pos, Quaternion.identity) as GladiatorShow;
			}
			else if (gd.sex == 0)
			{
				gs = GameObject.Instantiate(prefabGladiatorFemale, pos, Quaternion.identity) as GladiatorShow;
			}
            else 
            {
                // The boss prefab name comes from sex - 1 padded to three digits, so sex 2 loads
                // "boss_001".
                UnityEngine.Object boss = Game.resource.GetObject(string.Format("boss_{0:d3}", gd.sex - 1));
                GameObject b = GameObject.Instantiate(boss, pos, Quaternion.identity) as GameObject;
                gs = b.GetComponent<BossShow>();
                // The boss's own pos_offset is added to the spawn point; a boss that reports
                // is_human is instead moved to the front formation slot.
                gs.transform.position += gs.pos_offset();
                if (gs.is_human())
                {
                    // offset[0] has a single entry, so this lookup only succeeds for side_index 0.
                    gs.transform.position = _listVisitorPosition[offset[0][gia.side_index]];
                }
            }
			// An ext gladiator's formation position is remembered for ProcessRun, then it is
			// parked at _extPosition, x 6.0, until ExtInit runs it back in.
			if(ext) {
				_listExtVisitorPosition[gia.side_index] = gs.transform.position;
				gs.transform.position = _extPosition;
			}
			// A failed boss component lookup leaves gs null; the error is logged and the
			// configuration below is skipped.
			if(gs == null) {
				Debug.LogError("创建角斗士失败: isHome: " + gia.home + " index: " + gia.index);
			}
			else 
			{
				gs.SetData(gd);
				gs.SetSex(gd.sex);
				gs.SetDirection(direction);
				gs.SetHomeVisitor(gia.home);
				// Only human-shaped gladiators take outline and equipment; equipment slot 4 is
				// passed as the weapon.
				if (gs.is_human())
				{
					gs.SetOutline(gd.outline);
					gs.SetEquipment(gd.equipment);
					gs.SetWeapon(gd.equipment[4]);
				}
				// Any sex of 2 or more is treated as a boss here, so the cast to BossShow expects
				// a boss prefab.
				if (gd.sex >= 2) 
				{
					BossShow bs = gs as BossShow;
					bs.InitBossEquipment();
				}
				gs.SetIndexPosition(gia.index);
				gs.SetArenaShowManager(this);
				// Stored by side_index, which is how onHitOver and ExtInit find the object later.
				listgs[gia.side_index] = gs;
				gia.gs = gs;
				if(gd.sex >= 2) 
				{
					((BossInArena)gia).bs = gs as BossShow;
				}
			}
			// Every gladiator gets a progress marker starting at 0; the returned index is kept on
			// gia for the run and death handlers.
			gia.progress_index = gladiatorProgressIndicator.AddIndicator(gd.sex, gd.outline, gd.equipment, 
					0.0f, 0.0f, gia.home, gia.side_index);

			// The first visitor added becomes the attack target, and the visitor board switches
			// between boss and normal layouts to match it.
			if(!gia.home && _current_visitor == -1) 
			{
				_current_visitor = gia.index;
                attackArrow.SetTarget(gs.gameObject);
				visitorBoard = gia.is_boss ? bossVisitorBoard : normalVisitorBoard;
				bossVisitorBoard.gameObject.SetActive(gia.is_boss);
				normalVisitorBoard.gameObject.SetActive(!gia.is_boss);
				ShowStatistics(gia, visitorBoard);
			}
			if(gia.home && _current_home == -1) 
			{
				_current_home = gia.index;
				selfArrow.SetTarget(gs.gameObject);
				ShowStatistics(gia, homeBoard);
			}

			// These four handlers are attached per gladiator, so each added gladiator feeds its
			// own progress marker and board updates.
			gia.onRunUpdate += onGladiatorRunUpdate;
			gia.onRunReset += onGladiatorRunReset;
			gia.onAuraRefrush += onGladiatorRefrushAura;
			gia.onDead += onGladiatorDead;
		}
		void onGladiatorDead(GladiatorInArena2 gia)
		{
			// Removes the dead gladiator's marker from the progress bar.
			gladiatorProgressIndicator.deleteIndicator(gia.progress_index, gia.home);
		}

		/// <summary>
		/// Refreshes a board only when the gladiator whose aura changed is the one currently shown
		/// on it.
		/// </summary>
		void onGladiatorRefrushAura(GladiatorInArena2 gia) 
		{
			if(gia.home && gia.index == _current_home) 
			{
				ShowStatistics(gia, homeBoard);
			}
			if(!gia.home && gia.index == _current_visitor) 
			{
				ShowStatistics(gia, visitorBoard);
			}
		}

		/// <summary>
		/// Moves the gladiator's progress marker, clamping the value at 1; a reported 1.3 is drawn
		/// as 1.0. Dead gladiators are skipped so a removed marker is not moved.
		/// </summary>
		void onGladiatorRunUpdate(GladiatorInArena2 gia, float current_run) 
		{
			if(gia.death) 
			{
				return;
			}
			gladiatorProgressIndicator.UpdatePosition(gia.progress_index, gia.home, 
					current_run > 1.0 ? 1.0f : current_run);
		}
		void onGladiatorRunReset(GladiatorInArena2 gia) 
		{
			if(gia.death) 
			{
				return;
			}
			// Sends a living gladiator's marker back to the start.
			gladiatorProgressIndicator.resetIndicator(gia.progress_index, gia.home);
		}

		void onShowTimeStart() 
		{
			// While show time is on, onResult holds back the end panel.
			_show_time = true;
			gladiatorProgressIndicator.ShowTime(true);
		}
		void onShowTimeEnd() 
		{
			_show_time = false;
			gladiatorProgressIndicator.ShowTime(false);
			// Shows a result that arrived during show time, then clears it so gestures and taps
			// work again.
			if(_result != null) 
			{
				endPanel.Show(_result);
				_result = null;
			}
		}

		void onResult(Beltefen.ArenaResult result) 
		{
			// The result is stored first; outside show time it is shown at once and cleared,
			// otherwise onShowTimeEnd shows it.
			_result = result;
			if(!_show_time) 
			{
				endPanel.Show(_result);
				_result = null;
			}
		}

		public void startButtonClicked() 
		{
			// Starts the arena logic, hides the start button and reveals the progress bar.
			Game.arena.Start();
			startButton.gameObject.SetActive(false);
            gladiatorProgressIndicator.gameObject.SetActive(true);
		}
		public void endButtonClicked()
		{
			Game.arena.RealEnd();
		}
		/// <summary>
		/// Handles a recognized drawn shape. Strokes under six raw points are rejected and the
		/// guide may veto the shape; during a QTE the shape is checked against the current stage,
		/// otherwise it sets the body part the home side will attack and places an indicator where
		/// it was drawn.
		/// </summary>
		public void OnCustomGesture(PointCloudGesture gesture)
		{
            if (_result != null)
			{
				return;
			}
			Debug.Log("Recognized custom gesture: " + gesture.RecognizedTemplate.name + ", match score: " + gesture.MatchScore + ", match distance: " + gesture.MatchDistance);
            // The point-count check comes before any template lookup, so a short scribble never
            // reaches _action2part.
            if (gesture.RawPoints.Count < 6)
			{
                if (Game.guide != null)
                {
                    Game.guide.OnGuideEvent(GuideEvent.GE_BATTLE_GESTURE_TOO_SHORT, null);
                }
                Debug.Log("gesture.RawPoints.Count: " + gesture.RawPoints.Count);
				return;
			}
            // A guide that returns false for this event stops the gesture from having any effect.
            if (Game.guide != null && !Game.guide.OnGuideEvent(GuideEvent.GE_BATTLE_ATTACK_PART, gesture.RecognizedTemplate.name))
            {
                return;
            }
            if (qte_processing) 
            {
                GladiatorData.BodyPart part = (GladiatorData.BodyPart)_action2part[gesture.RecognizedTemplate.name];
                // Each drawn part is appended as a base-4 digit, mirroring how InitQte builds
                // qte_target; drawing parts 2, 0, 1 in order gives ((2 * 4) + 0) * 4 + 1 = 33.
                qte_self *= 4;
                qte_self += (int)part;
                // A wrong shape marks the stage red and fails the QTE; a right one marks it green
                // and either loads the next stage's shape and time or, after the third, succeeds.
                if (part != qte_part[qte_stage])
                {
                    qteIndicatorIcon[qte_stage].color = Color.red;
                    FinishQte(false);
                }
                else 
                {
                    qteIndicatorIcon[qte_stage].color = Color.green;
                    qte_stage++;
                    if (qte_stage < qte_stage_count)
                    {
                        ShowIndicator(qte_part[qte_stage]);
                        qte_duration = qte_stage_duration[qte_stage];
                    }
                    else
                    {
                        FinishQte(true);
                    }
                }
                return;
            }
            // The indicator is spawned at the average of the stroke's screen points, converted to
            // world space with the main camera.
            Vector2 center = new Vector2(0, 0);
            foreach (PointCloudRegognizer.Point p in gesture.RawPoints) 
            {
                center += p.Position;
            }
            center /= gesture.RawPoints.Count;
            Vector2 v_center = Camera.main.ScreenToWorldPoint(center);
            attackPartIndicator ind = GameObject.Instantiate(prefabAttackPartIndicator, v_center, Quaternion.identity) as attackPartIndicator;
            if (ind != null) 
            {
                ind.Set(gesture.RecognizedTemplate.name);
                GladiatorData.BodyPart part = (GladiatorData.BodyPart)_action2part[gesture.RecognizedTemplate.name];
                // Returns the gladiator that took the part, or null; on null the indicator is
                // deleted at once instead of being handed to the progress bar.
                GladiatorInArena2 gia = Game.arena.SetHomeAttackPart(part);
                if (gia != null)
                {
                    Debug.Log("action setup");
                    gladiatorProgressIndicator.SetAttackPart((int)part, gia.index, ind);
                }
                else 
                {
                    Debug.Log("no action setup");
                    ind.Delete();
                }
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("type", gesture.RecognizedTemplate.name);
                Umeng.Analytics.Event("BattleAction", dict);
            }
            else 
            {
                Debug.Log("indicator create failed" + prefabAttackPartIndicator);
            }
        }

		public void OnTap(TapGesture gesture)
		{
            // Taps are ignored with no selection, while a result is pending, outside the "battle"
            // procedure or during a procedure change.
            if (gesture.Selection == null || _result != null
                || Game.procedure.CurrentProcedure != "battle"
                || Game.procedure.ChangingProcedure) 
			{
				return;
			}

			// The root object is used so a tap on any child part of a gladiator resolves to its
			// GladiatorShow.
			GameObject selectObject = gesture.Selection.transform.root.gameObject;
			if(selectObject)
			{
				Debug.Log("tap object: " + selectObject.name);

				GladiatorShow gs = selectObject.GetComponent<GladiatorShow>();
				if(gs == null)
				{
					return;
				}
				Dictionary<string, string> dict = new Dictionary<string, string>();
                GladiatorInArena2 gia = Game.arena.GetGladiator(gs.GetIndexPosition());
				if(gia == null) 
				{
					Debug.LogError("角斗士不再角斗场存在。。。。 " + gs.GetIndexPosition());
					return;
				}
                // Gladiators marked not selectable cannot become a board or arrow target.
                if (!gia.selectable) 
                {
                    return;
                }
				ShowStatistics(gia, gs.GetHomeVisitor() ? homeBoard : visitorBoard);
                // Tapping a visitor also changes the home side's attack target in Game.arena;
                // tapping a home gladiator only changes what is shown.
                if (!gs.GetHomeVisitor())
                {
                    _current_visitor = gs.GetIndexPosition();
                    attackArrow.SetTarget(selectObject);
                    Game.arena.SetHomeAttackTarget(_current_visitor);
					dict.Add("type", "enemy");
                }
                else
                {
                    _current_home = gs.GetIndexPosition();
                    selfArrow.SetTarget(selectObject);
					dict.Add("type", "self");
                }
				Umeng.Analytics.Event("BattleTargetSelect", dict);
			}
		}

		/// <summary>
		/// Refreshes the hit gladiator's board. On a fatal hit to the currently shown gladiator of
		/// either side, the arrow, board and current index move to the next living gladiator of
		/// that side; for visitors the home attack target moves with it.
		/// </summary>
		public void onHitOver(int index, bool fatal) 
		{
			GladiatorInArena2 gia = Game.arena.GetGladiator(index);
			if(gia != null) 
			{
				ShowStatistics(gia, gia.home ? homeBoard : visitorBoard);
			}
			if(fatal) 
			{
				if(gia.index != _current_home && gia.index != _current_visitor) 
				{
					return;
				}
				GladiatorInArena2 next_gia = Game.arena.GetNextAliveGladiator(gia.home);
				if(next_gia != null) 
				{
					if(gia.home) 
					{
						// The next gladiator's show object is looked up by side_index in the
						// regular arrays, which after ExtInit hold the second wave.
						GladiatorShow gs = _listGladiatorsHome[next_gia.side_index];
						selfArrow.SetTarget(gs.gameObject);
						ShowStatistics(next_gia, homeBoard);
						_current_home = next_gia.index;
					}
					else 
					{
						GladiatorShow gs = _listGladiatorsVisitor[next_gia.side_index];
						attackArrow.SetTarget(gs.gameObject);
						ShowStatistics(next_gia, visitorBoard);
						Game.arena.SetHomeAttackTarget(next_gia.index);
						_current_visitor = next_gia.index;
					}
					gladiatorProgressIndicator.deleteIndicator(gia.progress_index, gia.home);
				}
			}
		}

		/// <summary>
		/// Plays a skill-name animation by trigger; the "forward" flag picks the direction from the
		/// side.
		/// </summary>
		public void ShowSkillName(string skillName, bool isHome) 
		{
			Debug.Log("----------ShowSkillName " + skillName);
			Animator animator = skillNameBoard.GetComponent<Animator>();
			animator.SetBool("forward", isHome);
			animator.SetTrigger(skillName);
		}

		void Awake() 
		{
			// Without the progress indicator nothing is subscribed, so the manager stays inert.
			if(gladiatorProgressIndicator == null) 
			{
				Debug.LogError("progress bar is null");
				return;
			}

			//home
			_listHomePosition.Add(new Vector2(-2.5f, -0.1f));
			_listHomePosition.Add(new Vector2(-3.2f,  0.6f));
			_listHomePosition.Add(new Vector2(-3.2f, -0.7f));
			_listHomePosition.Add(new Vector2(-1.5f,  0.6f));
			_listHomePosition.Add(new Vector2(-1.5f, -0.7f));

			//visitor
			_listVisitorPosition.Add(new Vector2(2.5f,  -0.1f));
			_listVisitorPosition.Add(new Vector2(3.2f,   0.6f));
			_listVisitorPosition.Add(new Vector2(3.2f,  -0.7f));
			_listVisitorPosition.Add(new Vector2(1.5f,   0.6f));
			_listVisitorPosition.Add(new Vector2(1.5f,  -0.7f));

			// Every handler attached here is detached again in OnDestroy.
			Game.arena.onGladiatorAdd += onGladiatorAdd;
			Game.arena.onGladiatorExtAdd += onGladiatorExtAdd;
			Game.arena.onResultGot += onResult;
			Game.arena.onShowTimeEnd += onShowTimeEnd;
			Game.arena.onShowTimeStart += onShowTimeStart;
			Game.arena.onGladiatorAction += onGladiatorAction;
            Game.arena.onReset += onReset;
            Game.arena.onBuildDone += onBuildDone;
            Game.arena.onExtBuildDone += onExtBuildDone;
		}

		// Use this for initialization
		void Start() 
		{
			// Template names must match the names of the point-cloud templates the recognizer
			// returns.
			instance = this;
			_action2part.Add("line", GladiatorShow.LogicPart.Arm);
			_action2part.Add("triangle", GladiatorShow.LogicPart.Body);
			_action2part.Add("circle", GladiatorShow.LogicPart.Head);
			_action2part.Add("stroke", GladiatorShow.LogicPart.Leg);

			gladiatorProgressIndicator.Pause();
			attackArrow.SetTarget(null);
            if (Game.guide != null)
            {
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_START_BUTTON, startButton.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_HOME_BOARD, homeBoard.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_VISIOTOR_BOARD, normalVisitorBoard.transform);
                Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_HOME_PART_NOTICE, homeBoard.noticeHelper.transform);
            }
            // A pending battlefield sprite name is applied once and then cleared in Game.arena.
            if (Game.arena.battle_filed != null)
            {
                Game.resource.AssignSprite("Scene/" + Game.arena.battle_filed, Game.arena.battle_filed, _battle_field);
                Game.arena.battle_filed = null;
            }
		}

		/// <summary>
		/// Detaches every arena handler attached in Awake and stops coroutines, so a destroyed
		/// manager receives no more arena events.
		/// </summary>
		void OnDestroy() 
		{
			Game.arena.onGladiatorAdd -= onGladiatorAdd;
			Game.arena.onGladiatorExtAdd -= onGladiatorExtAdd;
			Game.arena.onResultGot -= onResult;
			Game.arena.onShowTimeEnd -= onShowTimeEnd;
			Game.arena.onShowTimeStart -= onShowTimeStart;
			Game.arena.onGladiatorAction -= onGladiatorAction;
            Game.arena.onReset -= onReset;
            Game.arena.onBuildDone -= onBuildDone;
            Game.arena.onExtBuildDone -= onExtBuildDone;
            StopAllCoroutines();
            if (Game.guide != null)
            {
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_START_BUTTON);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_HOME_BOARD);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_VISIOTOR_BOARD);
                Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_BATTLE_HOME_PART_NOTICE);
            }
		}

         /// <summary>
         /// Normal battles play the clip already on battleBgPlayer; boss battles switch to
         /// bossBgMusic first.
         /// </summary>
         void onBuildDone(bool boss_arena) 
		{
            if (boss_arena)
            {
                PlayBossBg();
            }
            else
            {
                battleBgPlayer.Play();
            }
        }
        void onExtBuildDone(bool boss_arena) 
		{
            StartCoroutine(ExtInit(boss_arena));
		}
        /// <summary>
        /// Brings the second visitor wave in: after a second it shows the first ext visitor, swaps
        /// every filled ext slot into the regular array, runs each back to its formation slot,
        /// shows a boss banner, waits until all have arrived, then restarts the arena.
        /// </summary>
        IEnumerator ExtInit(bool boss_arena)
        {
            yield return new WaitForSeconds(1);
            // Reads ext slot 0 before the swap, so that slot must hold a gladiator.
            GladiatorShow gs = _listExtGladiatorsVisitor[0];
            GladiatorInArena2 gia = Game.arena.GetGladiator(gs.GetIndexPosition());
            _current_visitor = gia.index;
            attackArrow.SetTarget(gs.gameObject);
            visitorBoard = gia.is_boss ? bossVisitorBoard : normalVisitorBoard;
            bossVisitorBoard.gameObject.SetActive(gia.is_boss);
            normalVisitorBoard.gameObject.SetActive(!gia.is_boss);
            ShowStatistics(gia, visitorBoard);

            // After the swap the regular array holds the second wave and the ext array holds the
            // first wave's objects.
            for (int i = 0; i < _listExtGladiatorsVisitor.Length; i++)
            {
                if (_listExtGladiatorsVisitor[i] == null)
                {
                    continue;
                }
                GladiatorShow ref_gs = _listExtGladiatorsVisitor[i];
                _listExtGladiatorsVisitor[i] = _listGladiatorsVisitor[i];
                _listGladiatorsVisitor[i] = ref_gs;
                // The counter rises before each ProcessRun starts, so the wait loop below only
                // ends once every started run has finished.
                extInitCount += 1;
                StartCoroutine(ProcessRun(i));
            }
            if (boss_arena)
            {
                PlayBossBg();
            }
			GameObject bossExtend = null;
			UnityEngine.Object prefab = Game.resource.GetObject("ArenaExtendBoss");
			if( prefab != null ){
				bossExtend = NGUITools.AddChild(qteIndicator.gameObject, prefab as GameObject);
			}
			// Polls once per frame until every ProcessRun has decremented extInitCount.
			while (extInitCount > 0) 
			{
				yield return new WaitForEndOfFrame();
			}
            yield return new WaitForSeconds(1);
			if( bossExtend != null ){
				Destroy(bossExtend);
			}
            // Arena logic restarts only after all runs plus one more second.
            Game.arena.Start();
        }

        int extInitCount = 0;
        /// <summary>
        /// Sets the gladiator's home position to the slot saved by AddGladiator and runs it there
        /// from its parking spot, decrementing extInitCount when it stops running.
        /// </summary>
        IEnumerator ProcessRun(int idx) 
        {
            GladiatorShow gs = _listGladiatorsVisitor[idx];
            gs.ResetHomePos(_listExtVisitorPosition[idx]);
            gs.run_back();
            while (gs.update_running()) 
            {
                yield return new WaitForEndOfFrame();
            }
            extInitCount--;
        }

		/// <summary>
		/// Off-screen spot to the right of the visitor formation where ext gladiators wait.
		/// </summary>
		private Vector2 _extPosition = new Vector2(6.0f, -0.1f);
        private Vector2 _bossPosition = new Vector2(2.5f, 0.8f);
		private Vector2[] _listExtVisitorPosition = new Vector2[5];

		/// <summary>
		/// Writes a gladiator's values to a board and one icon per aura slot; empty slots are set
		/// to null with layer 0 so icons from a previously shown gladiator do not remain.
		/// </summary>
		private void ShowStatistics(GladiatorInArena2 gia, statisticBoardBase board) 
		{
			GladiatorData gd = gia.data;
            board.ShowValue(gd);

			GladiatorInArena2.AuraInArena[] auras = gia.auras;
			for(int i = 0; i < auras.Length; i++) 
			{
				if(auras[i] != null) 
				{
					Aura aur = auras[i].aura;
					board.SetIcon(i, aur.icon, (int)auras[i].layer);
				}
				else 
				{
					board.SetIcon(i, null, 0);
				}
			}
		}

		/// <summary>
		/// Every arena action gets its own coroutine, so actions can overlap, as the QTE
		/// counterattacks do.
		/// </summary>
		void onGladiatorAction(GladiatorInArena2 attacker, GladiatorInArena2 defencer) 
        {
            StartCoroutine(ProcessAction(attacker, defencer));
		}

        /// <summary>
        /// Makes a projectile by cloning the attacker's child object named "left", removing its
        /// children, halving its scale and turning its local up axis toward the defender; the last
        /// FlyTo argument is -120 for home attackers and 150 for visitors.
        /// </summary>
        Bullete create_bullet(GladiatorInArena2 attacker, GladiatorInArena2 defencer)
        {
            GameObject prefab = null;
            Transform[] t_list = attacker.gs.GetComponentsInChildren<Transform>();
            foreach (Transform t in t_list) 
            {
                if (t.gameObject.name == "left") 
                {
                    prefab = t.gameObject;
                    break;
                }
            }         
            GameObject ng = GameObject.Instantiate(prefab) as GameObject;
            for (int i = 0; i < ng.transform.childCount; i++) 
			{
                GameObject.Destroy(ng.transform.GetChild(i).gameObject);
            }
           
            ng.transform.position = prefab.transform.position;
            ng.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            Vector3 direction = defencer.gs.transform.position - attacker.gs.transform.position;
			direction.Normalize();
            ng.transform.localRotation = Quaternion.FromToRotation(Vector3.up, direction);
			Bullete bullet = ng.AddComponent<Bullete>();
            bullet.FlyTo(defencer.gs.gameObject, 30, attacker.home ? -120 : 150);
            return bullet;
        }

        /// <summary>
        /// Keeps the second projectile hidden until the current throw animation ends and a second
        /// throw has released, then shows it.
        /// </summary>
        System.Collections.IEnumerator WaitThrowDone(GladiatorInArena2 attacker)
        {
            attacker.bullet1.gameObject.SetActive(false);
            while (attacker.gs.is_throwing)
            {
                yield return new WaitForEndOfFrame();
            }
            attacker.gs.do_throw();
            while (!attacker.gs.is_throw_out)
            {
                yield return new WaitForEndOfFrame();
            }
            attacker.bullet1.gameObject.SetActive(true);
        }

        /// <summary>
        /// Plays one attack from start to finish. The order is: skill start, optional QTE, approach
        /// or throw, hit and damage rolls, optional double hit, skill events, return, optional
        /// counterattack, then DoneAction. Each wait pairs ResetWaitTime with IsTimeOut so a flag
        /// that never clears does not stall the action.
        /// </summary>
        IEnumerator ProcessAction(GladiatorInArena2 attacker, GladiatorInArena2 defencer, bool no_skill_event = false) 
        {
            attacker.is_busy = defencer.is_busy = true;
            Coroutine double_hit_corout = null;
            // Actions started with no_skill_event, the QTE counterattacks, record no op, use no
            // skill and always hit.
            if (!no_skill_event)
            {
                Game.arena.AddOp(attacker.index, defencer.index, attacker.target_part);
            }
            GladiatorInArena2.SkillInArena skill = no_skill_event? null : attacker.gen_skill();
            // Hit chance is (100 + hit) / (100 + hit + dodge); hit 20 against dodge 30 gives 120 /
            // 150 = 0.8, and the roll minus 0.8 is kept for the hit test after the animation.
            float hitRate = (float)(100 + attacker.data.hit) / (float)(100 + attacker.data.hit + defencer.data.dodge);
            hitRate = (float)Game.arena.rng.fgen() - hitRate;
            // These rolls are taken before any wait, so the order of rng draws for an action does
            // not depend on animation timing.
            int damage_range = (int)Game.arena.rng.rgen(95, 104);
            int crit_rate = (int)Game.arena.rng.rgen(0, 99);
            int block_rate = (int)Game.arena.rng.rgen(0, 99);
            attacker.ResetWaitTime(2);
            while (is_show_skill_name && !attacker.IsTimeOut())
            {
                yield return new WaitForEndOfFrame();
            }

            bool target_skill = false;
            if (skill != null)
            {
                // Self-target skills apply at once; a double-hit aura sets target_skill only for
                // the moment, and it is cleared again before the attack animation is chosen.
                if (skill.skill.target_type == Skill.TargetType.kSelf)
                {
                    skill.Apply(attacker, defencer);
                    if (skill.aura as AuraDoubleHit != null)
                    {
                        target_skill = true;
                    }
                }
                else 
                {
                    target_skill = true;
                    skill.Prepare(attacker);
                    // Other skills are prepared now and applied to each defender after damage; a
                    // QTE-type skill sets qte, which the next block consumes.
                    if (skill.skill.target_type == Skill.TargetType.kQte) 
                    {
                        qte = true;
                    }
                }
                attacker.ResetWaitTime(2);
                while (attacker.gs.is_show_skill && !attacker.IsTimeOut())
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            bool throw_weapon = false;
            Equipment equip = attacker.data.GetEquipment(Beltefen.Gladiatus.EquipmentType.EQUIPMENT_WEAPON);
            // Weapon ids whose thousands value is 1 count as thrown, so id 1042 throws while 2042
            // does not.
            if (equip != null && equip.data.id / 1000 == 1)
            {
                throw_weapon = true;
            }

            bool force_block = false;
            bool force_crit = false;
            bool force_hit = false;
            bool qte_skill = false;
            List<GladiatorInArena2> defencers = new List<GladiatorInArena2>();
            if (qte)
            {
                // Runs the QTE and waits for Update or OnCustomGesture to end it.
                qte_wait = 1;
                InitQte();
                if (Game.guide != null)
                {
                    Game.guide.OnGuideEvent(GuideEvent.GE_BOSS_QTE, null);
                }
                while (qte_processing) 
                {
                    yield return new WaitForEndOfFrame();
                }
                // Records the QTE as an op, passing qte_self and qte_target where attacker and
                // defender indexes normally go.
                Game.arena.AddOp(qte_self, qte_target, GladiatorData.BodyPart.Weapon);
                // A success forces a block and a failure forces a crit; either way the hit is
                // forced.
                force_block = qte_success;
                force_crit = !qte_success;
                force_hit = true;
                qte_skill = true;
                // Collects living home gladiators by arena index and stops at the first visitor,
                // so it relies on home gladiators holding the lowest indexes.
                for (int i = 0; i < 5; ++i) 
                {
                    GladiatorInArena2 gia = Game.arena.GetGladiator(i);
                    if (!gia.home) 
                    {
                        break;
                    }
                    if (gia.death) 
                    {
                        continue;
                    }
                    defencers.Add(gia);
                }
                qteIndicatorPanel.gameObject.SetActive(false);

				GameObject resultIndicator = null;
				if(force_block){
					UnityEngine.Object prefab = Game.resource.GetObject("ArenaQteSuccess");
					if( prefab != null ){
						resultIndicator = NGUITools.AddChild(qteIndicator.gameObject, prefab as GameObject);
					}
                    for (int i = 0; i < defencers.Count; ++i) 
                    {
                        defencers[i].gs.show_particle("Shield", "body", true);
                    }
				}
				else{
					UnityEngine.Object prefab = Game.resource.GetObject("ArenaQteFailed");
					if( prefab != null ){
						resultIndicator = NGUITools.AddChild(qteIndicator.gameObject, prefab as GameObject);
					}
				}
				// Waits a full second when a result banner was shown, half a second otherwise.
				yield return new WaitForSeconds( resultIndicator != null ? 1.0f : 0.5f );
				if( resultIndicator != null ){
					Destroy(resultIndicator);
				}
                qte = false;
            }
            else 
            {
                defencers.Add(defencer);
            }

            attacker.ResetWaitTime(2);
            while (is_show_skill_name && !attacker.IsTimeOut())
            {
                yield return new WaitForEndOfFrame();
            }
            // The attack animation is chosen in this order: QTE attack, weapon throw, targeted
            // skill, plain melee.
            if (qte_skill)
            {
                BossShow shower = attacker.gs as BossShow;
                if (shower != null)
                {
                    shower.do_boss_attack();
                }
                else 
                {
                    attacker.gs.do_skill_attack();
                }
                attacker.ResetWaitTime(2);
                while (!attacker.gs.is_attacked && !attacker.IsTimeOut())
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            else if (throw_weapon)
            {
                attacker.gs.do_throw();
                attacker.ResetWaitTime(5);
                while (!attacker.gs.is_throw_out && !attacker.IsTimeOut())
                {
                    yield return new WaitForEndOfFrame();
                }
                // The second projectile exists only for a double hit; WaitThrowDone is started by
                // name so StopCoroutine("WaitThrowDone") can end it during cleanup.
                attacker.bullet0 = create_bullet(attacker, defencer);
                if (attacker.double_hit) 
                {
                    attacker.bullet1 = create_bullet(attacker, defencer);
                    double_hit_corout = StartCoroutine("WaitThrowDone", attacker);
                }
                attacker.ResetWaitTime(3);
                while (attacker.bullet0.is_flying && !attacker.IsTimeOut())
                {
                    yield return new WaitForEndOfFrame();
                }
                // The first projectile is removed once it lands or its wait times out.
                if (attacker.bullet0 != null) 
                {
                    GameObject.Destroy(attacker.bullet0.gameObject);
                    attacker.bullet0 = null;
                }
            }
            else if (target_skill)
            {
                // Human attackers leap to the defender before a targeted skill.
                if (attacker.is_human && !qte_skill) 
                {
                    attacker.gs.jump_to(defencer);
                    attacker.ResetWaitTime(2);
                    while (attacker.gs.update_running() && !attacker.IsTimeOut())
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
                // A double-hit aura uses the plain attack animation rather than the skill one.
                if (skill != null && skill.aura as AuraDoubleHit != null)
                {
                    target_skill = false;
                }
                if (target_skill)
                {
                    attacker.gs.do_skill_attack();
                    attacker.ResetWaitTime(2);
                    while (!attacker.gs.is_attacked && !attacker.IsTimeOut())
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
                else
                {
                    attacker.gs.do_attack();
                    attacker.ResetWaitTime(2);
                    while (!attacker.gs.is_attacked && !attacker.IsTimeOut())
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
            else 
            {
                // Human attackers run to the defender before a plain attack.
                if (attacker.is_human && !qte_skill)
                {
                    attacker.gs.run_to(defencer);
                    attacker.ResetWaitTime(2);
                    while (attacker.gs.update_running() && !attacker.IsTimeOut())
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
                attacker.gs.do_attack();
                attacker.ResetWaitTime(2);
                while (!attacker.gs.is_attacked && !attacker.IsTimeOut())
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            bool hit = true;
            // Misses only when the roll exceeds the chance: a roll of 0.85 against 0.8 gives
            // (int)(0.05 * 10000) = 500 > 0, a miss; forced and no-skill-event actions always hit.
            if (!no_skill_event && !force_hit && (int)(hitRate * 10000) > 0)
            {
                hit = false;
            }
            Debug.LogWarning("hit rate " + hitRate);
            bool blocked = false;
            bool crited = false;
            if (hit)
            {
				if(!defencer.death){
                    // The first defender uses the rolls taken at the start; each further defender
                    // gets fresh ones.
                    for (int i = 0; i < defencers.Count; ++i)
                    {
                        if (i != 0)
                        {
                            damage_range = (int)Game.arena.rng.rgen(95, 104);
                            crit_rate = (int)Game.arena.rng.rgen(0, 99);
                            block_rate = (int)Game.arena.rng.rgen(0, 99);
                        }
                        GladiatorInArena2 gia_def = defencers[i];
                        // Base damage is attack squared over attack plus defence, scaled by the
                        // range roll: attack 100 against defence 50 gives 10000 / 150 = 66.7, and
                        // a roll of 98 makes it 65.3.
                        float damage = (float)attacker.data.attack * (float)attacker.data.attack / (attacker.data.attack + gia_def.data.defence);
						damage *= damage_range/100.0f;
						if(damage < 0.0f) {
							damage = 1.0f;
						}
						
						// A crit happens when the 0 to 99 roll is below the attacker's crit rate,
						// e.g. roll 20 against rate 25; a forced block cancels the rolled crit.
						crited = crit_rate - attacker.data.crit_rate < 0;
                        if (force_block)
                        {
                            crited = false;
                        }
						// A crit multiplies by crit / 100 and floors: 65.3 at crit 150 becomes 97.
						// A forced crit or the attacker's own force_crit also leads here, and the
						// latter is consumed.
						if(force_crit || crited || attacker.force_crit) {
							damage *= attacker.data.crit/100.0f;
							damage = Mathf.Floor(damage);
							crited = true;
							attacker.force_crit = false;
						}
						
						// Pre-block damage is kept for the double hit's second strike.
						float non_block_damage = damage;
						// Block chance works like crit against the defender's block rate; the
						// share absorbed is block / 100 plus the QTE force-block rate when forced,
						// capped at 1, so block 40 on 97 damage absorbs 38.8 and leaves 58.2.
						blocked = block_rate - gia_def.data.block_rate < 0;
						float block_damage = 0.0f;
						if(force_block || blocked) {
							blocked = true;
							float b_rate = 0.0f;
							if(force_block) {
								b_rate += Game.player.sg_boss_qte_force_block_rate;
							}
							if(blocked) {
								b_rate += gia_def.data.block/100.0f;
							}
							if(b_rate > 1.0f) {
								b_rate = 1.0f;
							}
							block_damage = damage*b_rate;
							damage -= block_damage;
							if(damage < 0) {
								damage = 0.0f;
							}
						}
						
						// A body part already at zero hp is replaced by Body for this and later
						// hits of the attacker.
						if(gia_def.data.getPartHp(attacker.target_part) <= 0) {
							attacker.target_part = GladiatorData.BodyPart.Body;
						}

                        // Damage and blocked amount are truncated to int here.
                        gia_def.damage((int)damage, attacker.target_part, (int)block_damage, crited, blocked);
						// The second strike of a double hit lands only if the defender survived
						// the first, after the bullet or attack animation finishes.
						if(!gia_def.death && attacker.double_hit) {
                            if (throw_weapon)
                            {
                                GameObject.Destroy(attacker.bullet0);
                                attacker.bullet0 = null;
                                attacker.ResetWaitTime(3);
                                while (attacker.bullet1.is_flying && !attacker.IsTimeOut())
                                {
                                    yield return new WaitForEndOfFrame();
                                }
                                if (attacker.bullet1 != null)
                                {
                                    GameObject.Destroy(attacker.bullet1.gameObject);
                                    attacker.bullet1 = null;
                                }
                            }
                            else
                            {
                                attacker.ResetWaitTime(2);
                                while (attacker.gs.attacking && !attacker.IsTimeOut())
                                {
                                    yield return new WaitForEndOfFrame();
                                }
                                if (!force_hit)
                                {
                                    if (target_skill)
                                    {
                                        attacker.gs.do_skill_attack();
                                        attacker.ResetWaitTime(2);
                                        while (!attacker.gs.is_attacked && !attacker.IsTimeOut())
                                        {
                                            yield return new WaitForEndOfFrame();
                                        }
                                    }
                                    else
                                    {
                                        attacker.gs.do_attack();
                                        attacker.ResetWaitTime(2);
                                        while (!attacker.gs.is_attacked && !attacker.IsTimeOut())
                                        {
                                            yield return new WaitForEndOfFrame();
                                        }
                                    }
                                }
                                else
                                {
                                    (attacker.gs as BossShow).do_boss_attack();
                                    attacker.ResetWaitTime(2);
                                    while (!attacker.gs.is_attacked && !attacker.IsTimeOut())
                                    {
                                        yield return new WaitForEndOfFrame();
                                    }
                                }
                            }
                          
							// The second strike deals half the pre-block damage, is never blocked
							// and reuses the first strike's crit flag; double_hit is then
							// consumed.
							gia_def.damage((int)(non_block_damage * 0.5), attacker.target_part, 0, crited, false);
							attacker.double_hit = false;
						}
						
                        Debug.LogWarning("damage " + damage);
                        // A targeted skill takes effect on each defender after its damage.
                        if (target_skill)
                        {
                            skill.Apply(attacker, gia_def);
                        }
                        // Waits a tenth of a second between defenders but not after the last.
                        if (i != defencers.Count - 1 && defencers.Count > 1)
                        {
                            attacker.ResetWaitTime(0.1f);
                            while (!attacker.IsTimeOut())
                            {
                                yield return new WaitForEndOfFrame();
                            }
                        }
                    }
					// Waits for the attack or throw animation to finish before skill events begin.
					if(!throw_weapon){
						attacker.ResetWaitTime(2);
						while(attacker.gs.attacking && !attacker.IsTimeOut()) {
							yield return new WaitForEndOfFrame();
						}
					}
					else{
						attacker.ResetWaitTime(2);
						while(attacker.gs.is_throwing && !attacker.IsTimeOut()) {
							yield return new WaitForEndOfFrame();
						}
					}
                    attacker.ResetWaitTime(2);
                    while (is_show_skill_name && !attacker.IsTimeOut())
                    {
                        yield return new WaitForEndOfFrame();
                    }
					// show skill event
					if(!no_skill_event && !force_hit)
                    {
						// Attacker events fire in the order hit, crit, be-blocked; the defender's
						// damage, be-crit and block events follow only if it is still alive. Each
						// waits for the skill display and skill name to end.
						attacker.on_skill_event(Skill.EventType.EVENT_HIT, attacker, defencer);
						attacker.ResetWaitTime(2);
						while(attacker.gs.is_show_skill && !attacker.IsTimeOut()) {
							yield return new WaitForEndOfFrame();
						}
						attacker.ResetWaitTime(2);
						while (is_show_skill_name && !attacker.IsTimeOut())
						{
							yield return new WaitForEndOfFrame();
						}

						if(crited)
                        {
							attacker.on_skill_event(Skill.EventType.EVENT_CRIT, attacker, defencer);
							attacker.ResetWaitTime(2);
							while(attacker.gs.is_show_skill && !attacker.IsTimeOut()) {
								yield return new WaitForEndOfFrame();
							}
							attacker.ResetWaitTime(2);
							while (is_show_skill_name && !attacker.IsTimeOut())
							{
								yield return new WaitForEndOfFrame();
							}
						}
						if(blocked) {
							attacker.on_skill_event(Skill.EventType.EVENT_BEBLOCK, attacker, defencer);
							attacker.ResetWaitTime(2);
							while(attacker.gs.is_show_skill && !attacker.IsTimeOut()) {
								yield return new WaitForEndOfFrame();
							}
							attacker.ResetWaitTime(2);
							while (is_show_skill_name && !attacker.IsTimeOut())
							{
								yield return new WaitForEndOfFrame();
							}
						}
						if(!defencer.death) {
							defencer.on_skill_event(Skill.EventType.EVENT_DAMAGE, defencer, attacker);
							defencer.ResetWaitTime(2);
							while(defencer.gs.is_show_skill && !defencer.IsTimeOut()) {
								yield return new WaitForEndOfFrame();
							}
							defencer.ResetWaitTime(2);
							while (is_show_skill_name && !defencer.IsTimeOut())
							{
								yield return new WaitForEndOfFrame();
							}
                            if (crited)
                            {
								defencer.on_skill_event(Skill.EventType.EVENT_BECRIT, defencer, attacker);
								defencer.ResetWaitTime(2);
								while(defencer.gs.is_show_skill && !defencer.IsTimeOut()) {
									yield return new WaitForEndOfFrame();
								}
								defencer.ResetWaitTime(2);
								while (is_show_skill_name && !defencer.IsTimeOut())
								{
									yield return new WaitForEndOfFrame();
								}
							}
							if(blocked) {
								defencer.on_skill_event(Skill.EventType.EVENT_BLOCK, defencer, attacker);
								defencer.ResetWaitTime(2);
								while(defencer.gs.is_show_skill && !defencer.IsTimeOut()) {
									yield return new WaitForEndOfFrame();
								}
								defencer.ResetWaitTime(2);
								while (is_show_skill_name && !defencer.IsTimeOut())
								{
									yield return new WaitForEndOfFrame();
								}
								
								attacker.ResetWaitTime(2);
								while(attacker.gs.hitting && !attacker.IsTimeOut()) {
									yield return new WaitForEndOfFrame();
								}
							}
						}
					}
				}
            }
            else
            {
                // On a miss the defender dodges, then the attacker's be-dodged and the defender's
                // dodge events run.
                defencer.gs.do_dodge();
                defencer.ResetWaitTime(2);
                while (defencer.gs.dodging && !defencer.IsTimeOut())
                {
                    yield return new WaitForEndOfFrame();
                }
				if(!throw_weapon){
					attacker.ResetWaitTime(2);
					while(attacker.gs.attacking && !attacker.IsTimeOut()) {
						yield return new WaitForEndOfFrame();
					}
				}
                attacker.ResetWaitTime(2);
                while (is_show_skill_name && !attacker.IsTimeOut())
                {
                    yield return new WaitForEndOfFrame();
                }
                // avoid event
				attacker.on_skill_event(Skill.EventType.EVENT_BEDODGE, attacker, defencer);
				attacker.ResetWaitTime(2);
				while(attacker.gs.is_show_skill && !attacker.IsTimeOut()) {
					yield return new WaitForEndOfFrame();
				}
				attacker.ResetWaitTime(2);
				while (is_show_skill_name && !attacker.IsTimeOut())
				{
					yield return new WaitForEndOfFrame();
				}
				defencer.on_skill_event(Skill.EventType.EVENT_DODGE, defencer, attacker);
				defencer.ResetWaitTime(2);
				while(defencer.gs.is_show_skill && !defencer.IsTimeOut()) {
					yield return new WaitForEndOfFrame();
				}
				defencer.ResetWaitTime(2);
				while (is_show_skill_name && !defencer.IsTimeOut())
				{
					yield return new WaitForEndOfFrame();
				}
            }
            // The defender is freed before the attacker returns, while the attacker stays busy
            // until the end.
            defencer.is_busy = false;
            if (throw_weapon)
            {
                if (double_hit_corout != null) 
                {
                    // Stops the named WaitThrowDone coroutine so it cannot show a second
                    // projectile that is being destroyed here.
                    StopCoroutine("WaitThrowDone");
                    double_hit_corout = null;
                }
                if (attacker.bullet0 != null)
                {
                    GameObject.Destroy((attacker.bullet0 as Bullete).gameObject);
                    attacker.bullet0 = null;
                }
                if (attacker.bullet1 != null)
                {
                    GameObject.Destroy((attacker.bullet1 as Bullete).gameObject);
                    attacker.bullet1 = null;
                }
                // Throwers stay in place and only pause 0.7 seconds; human melee attackers run
                // back instead.
                attacker.ResetWaitTime(0.7f);
                while (!attacker.IsTimeOut())
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            else if (attacker.is_human && !qte_skill)
            {
                attacker.gs.run_back();
                attacker.ResetWaitTime(2);
                while (attacker.gs.update_running() && !attacker.IsTimeOut())
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            // After a successful QTE, shield particles are removed from home gladiators up to the
            // first visitor index, including dead ones, before the living ones counterattack.
            if (force_block)
            {
                for (int i = 0; i < 5; ++i) 
                {
                    GladiatorInArena2 gia = Game.arena.GetGladiator(i);
                    if (!gia.home) 
                    {
                        break;
                    }
                    gia.gs.remove_static_particle();
                }
                for (int i = 0; i < 5; ++i)
                {
                    GladiatorInArena2 gia = Game.arena.GetGladiator(i);
                    if (!gia.home)
                    {
                        break;
                    }
                    if (gia.death)
                    {
                        continue;
                    }
                    qte_wait++;
                    // Each counterattack is a ProcessAction with no_skill_event against the boss,
                    // started 0.1 seconds apart so they overlap.
                    StartCoroutine(ProcessAction(gia, attacker, true));
                    yield return new WaitForSeconds(0.1f);
                }
                // Runs after the counterattacks are started, not after they finish.
                Game.arena.reset_all();
            }
            // The arena is told the action is done only after every step above, including a
            // counterattack launch.
            attacker.is_busy = false;
            Game.arena.DoneAction(attacker);
		}

		/// <summary>
		/// Sets is_show_skill_name until DoneSkillNameShow clears it; ProcessAction polls this flag
		/// between phases, so a name that never reports done holds each such wait until its
		/// timeout.
		/// </summary>
		public void ShowSkillName(GladiatorShow gs, Skill skill, Aura aura, bool home, bool upper = false) 
        {
            is_show_skill_name = true;
			if(home) 
			{
				homeSkillName.Show(gs, skill, aura, upper);
			}
			else 
			{
				visitorSkillName.Show(gs, skill, aura, upper);
			}
		}

        public void DoneSkillNameShow() 
        {
            is_show_skill_name = false;
        }

		//@描述：UI显示更新接口
		public void UpdateBoard(GladiatorInArena2 gia)
		{
			ShowStatistics(gia, gia.home ? homeBoard : visitorBoard);
		}

		public bool is_show_skill_name = false;
        public int qte_wait = 1;
        public bool qte = false;
        public bool qte_processing = false;
        public bool qte_success = false;
		GladiatorData.BodyPart[] qte_part = new GladiatorData.BodyPart[qte_stage_count];
		/// <summary>
		/// Time per QTE stage in seconds, shrinking from 4 to 3 to 2.
		/// </summary>
		float[] qte_stage_duration = new float[] { 4.0f, 3.0f, 2.0f };
        /// <summary>
        /// Expected shapes as base-4 digits, built in InitQte.
        /// </summary>
        private int qte_target = 0;
        /// <summary>
        /// Shapes drawn so far as base-4 digits, finished by FinishQte.
        /// </summary>
        private int qte_self = 0;
        /// <summary>
        /// Current stage, 0 to qte_stage_count - 1 while the QTE runs.
        /// </summary>
        private int qte_stage = 0;
        private float qte_duration = 0.0f;
        private Vector3 qteHandOffset = new Vector3(4, -20, 0);


		/// <summary>
		/// Picks three random shapes, shows them as grey icons, starts stage 0 with its 4 second
		/// timer and guide hand. Parts 2, 0, 1 give qte_target ((2 * 4) + 0) * 4 + 1 = 33.
		/// </summary>
		private void InitQte()
		{
			qte_processing = true;
			qte_success = false;
			qte_target = 0;
            qte_self = 0;
			qte_stage = 0;

			for(int i = 0; i < qte_stage_count; i++)
			{
				// Each stage draws a value from rgen(0, 3), used as the part and as the index into
				// indicatorName.
				qte_part[i] = (GladiatorData.BodyPart)Game.arena.rng.rgen(0, 3);
				qte_target *= 4;
				qte_target += (int)qte_part[i];
                qteIndicatorIcon[i].texPath = indicatorName[(int)qte_part[i]];
                qteIndicatorIcon[i].color = Color.grey;
			}

            qte_duration = qte_stage_duration[qte_stage];
            qteIndicatorPanel.gameObject.SetActive(true);
			ShowIndicator(qte_part[qte_stage]);
		}

		/// <summary>
		/// Counts down the current QTE stage and moves the guide hand; running out of time fails
		/// the QTE on that stage.
		/// </summary>
		private void Update() 
		{
			if (qte_processing) 
			{
                if (Game.guide != null)
                {
                    // The guide may hold the countdown by returning false.
                    if (!Game.guide.OnGuideEvent(GuideEvent.GE_BOSS_QTE_GOON_CHECK, null)) 
                    {
                        return;
                    }
                }
				qte_duration -= Time.deltaTime;
				if (qte_duration <= 0)
				{
					qteIndicatorIcon[qte_stage].color = Color.red;
					FinishQte(false);
				}
				else
				{
					float fullTime = qte_stage_duration[qte_stage];
					// The hand follows the elapsed fraction of the stage: 1.2 seconds left of 3
					// gives (3 - 1.2) / 3 = 0.6. This branch runs only while time remains, so the
					// fraction stays below 1.
					qteIndicatorHand.transform.localPosition = qteGetHandPosition((fullTime - qte_duration) / fullTime) + qteHandOffset;
				}
			}
		}

		private void ShowIndicator(GladiatorData.BodyPart part)
		{
			// BodyPart.Max hides the shape and the hand.
			if (part == GladiatorData.BodyPart.Max)
			{
                qteIndicator.texPath = null;
                qteIndicatorHand.SetActive(false);
            }
            else 
            {
				qteIndicator.texPath = indicatorName[(int)part];
                qteGetHandPosition = indicatorHandPos[(int)part];
                qteIndicatorHand.SetActive(true);
                qteIndicatorHand.transform.localPosition = qteGetHandPosition(0) + qteHandOffset;
            }
		}

        /// <summary>
        /// Ends the QTE and hides the indicator; qte_self gets a last step of times 13 plus 11 on
        /// success or 5 on failure, so drawing 33 and succeeding gives 33 * 13 + 11 = 440.
        /// </summary>
        private void FinishQte(bool done)
        {
            qte_self *= 13;
            qte_self += done ? 11 : 5;
            qte_processing = false;
            ShowIndicator(GladiatorData.BodyPart.Max);
            qte_success = done;
        }

        private static Vector3 getHandPositionCircle(float delta)
        {
            // Starts at the top, (0, 102), and turns counter-clockwise, reaching (-102, 0) at a
            // quarter.
            float angle = Mathf.PI * 2 * delta;
            return new Vector3(-sg_circle_dist * Mathf.Sin(angle), sg_circle_dist * Mathf.Cos(angle), 0);
        }

        private static Vector3 getHandPositionLine(float delta)
        {
            // Left to right at y -3, from x -110 to 130.
            return new Vector3(-110 + 240 * delta, -3, 0);
        }

        private static Vector3 getHandPositionStroke(float delta)
        {
            // Top to bottom at x 3, from y 100 to -100.
            return new Vector3(3, 100 - 200 * delta, 0);
        }

        private static Vector3 getHandPositionTriangle(float delta)
        {
            // Splits progress into three edges: 0.5 gives sector 1 and t 0.5, the midpoint of
            // (-96, -108) and (96, -108), i.e. (0, -108). Progress of 1 would reach sector 3 and
            // index past the array.
            int sector = Mathf.FloorToInt(delta * 3);
            return Vector3.Lerp(sg_triangle_point[sector], sg_triangle_point[sector + 1], delta * 3 - sector);
        }

		private void PlayBossBg() 
		{
			// Replaces whatever clip battleBgPlayer had before playing.
			battleBgPlayer.clip = bossBgMusic;
			battleBgPlayer.Play();
		}
	}
}
