/*
 * Runs the first online battle tutorial. OnEnter registers OnArena and sends an arena request; the
 * reply goes to Game.arena and starts the battle procedure. talk_idx walks talk-end steps that
 * point at parts of the battle screen. Once the battle starts, the arena pauses for each attack
 * gesture in the order line, stroke, triangle, circle, and resumes when the drawn part matches.
 * GE_BATTLE_INFO sets talk_idx to 100, so the next talk end points at the finish button and moves
 * to stage 2.
 */
using dorvaVik.Network;
using Beltefen;
using static Beltefen.Gladiatus;
namespace Game
{
	public class stage001 : GuideStage
	{		int talk_idx = 0;
		/// <summary>
		/// attack_part is the gesture name expected next. attack_notice is the prompt to repeat:
		/// null before the battle starts, "skip" after a correct gesture until the next prompt, and
		/// "end" once the circle has been drawn.
		/// </summary>
		string attack_part;
		string attack_notice;
		public void OnEnter()
		{
			Game.network.Register<Arena>(OnArena);
			var ar = new ArenaRequest3();
			ar.type = Beltefen.ArenaType.ARENA_TYPE_BLACK;
			ar.location = 1;
			ar.level = 1;
			Game.arena.levelName = "pve_1_1";
			Game.network.Send(ar);
			UnityEngine.Debug.Log("stage 001 enter");
		}
		public bool OnStageEvent(GuideEvent evt, string param)
		{
			if(evt == GuideEvent.GE_TIMEOUT || evt == GuideEvent.GE_PRUCEDURE_ENTER)
			{
				// The first entry greets; later timeouts or procedure entries clear the notice and
				// resume the arena.
				if(talk_idx == 0)
				{
					Game.guide.ShowBlack(false);
					Game.guide.ShowTalk(0, "主人！您的角斗士准备上场了，我们去看看吧。");
				}
				else
				{
					Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
					Game.arena.Pause(false);
				}
			}
			else if(evt == GuideEvent.GE_TALK_END)
			{
				switch(talk_idx)
				{
				case 0:
					Game.guide.ShowTalk(0, "这个色雷斯人看起来很结实的样子，看看她能干点什么吧。");
					Game.guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_HOME_GLADIATOR, null, guideHandler.ShowDirection.SD_INVALID, 50);
					break;
				case 1:
					Game.guide.ShowTalk(0, "左上方为您的角斗士的状态信息。");
					Game.guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_HOME_BOARD, "我的角斗士");
					break;
				case 2:
					Game.guide.ShowTalk(0, "右上方为对方角斗士的状态信息。");
					Game.guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_VISIOTOR_BOARD, "对方的角斗士");
					break;
				case 3:
					Game.guide.ShowTalk(0, "找准对手的弱点，才能出奇制胜，这里有手势提示");
					Game.guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_HOME_PART_NOTICE, "不同图形对应不同部位");
					break;
				case 4:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_START_BUTTON, "点击“开始战斗”");
					break;
				case 100:
					Game.guide.ShowTalk(0, null);
					Game.guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_FINISH_BUTTON, "点击确定");
					Game.guide.ChangeStage(2);
					break;
				}
				// The increment follows the switch, so each talk end shows the step for the
				// current index; after case 100 the index is 101 and no case matches.
				++talk_idx;
				return false;
			}
			else if(evt == GuideEvent.GE_BATTLE_START)
			{
				Game.arena.Pause(true);
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
				Game.guide.ShowTalk(0, "对手穿着重重的盔甲，不过裸露的手臂和双腿是他的弱点，在屏幕上画“-”攻击手臂");
				Game.guide.ShowIndicator(PartType.ARM);
				attack_part = "line";
				attack_notice = "在屏幕上画“-”攻击手臂";
			}
			else if(evt == GuideEvent.GE_BATTLE_ATTACK_PART)
			{
				if(attack_notice == null)
				{
					return false;
				}
				if(attack_notice == "skip")
				{
					return false;
				}
				if(attack_notice == "end")
				{
					return true;
				}
				// A wrong gesture repeats the prompt and returns false; the right one resumes the
				// arena and hides the indicator.
				if(attack_part != param)
				{
					Game.guide.ShowTalk(0, attack_notice);
					return false;
				}
				Game.arena.Pause(false);
				Game.guide.ShowTalk(0, null);
				Game.guide.ShowIndicator(PartType.INVALID);
				attack_notice = "skip";
				if(attack_part == "circle")
				{
					attack_notice = "end";
				}
			}
			else if(evt == GuideEvent.GE_BATTLE_GESTURE_TOO_SHORT)
			{
				if(attack_notice == null)
				{
					return false;
				}
				if(attack_notice == "skip")
				{
					return false;
				}
				if(attack_notice == "end")
				{
					return true;
				}
				Game.guide.ShowTalk(0, "画的太浅了，再画长点！");
			}
			else if(evt == GuideEvent.GE_BATTLE_ACTION_RESET)
			{
				// When the player's own action finishes, the arena pauses and the next target is
				// prompted; nothing follows the circle step.
				if(param == "self")
				{
					if(attack_part == "line")
					{
						Game.arena.Pause(true);
						Game.guide.ShowTalk(0, "干得漂亮，在屏幕上画“｜”攻击双腿");
						Game.guide.ShowIndicator(PartType.LEG);
						attack_part = "stroke";
						attack_notice = "在屏幕上画“｜”攻击双腿";
					}
					else if(attack_part == "stroke")
					{
						Game.arena.Pause(true);
						Game.guide.ShowTalk(0, "好的，他已经无力再战了，趁机攻击他的胸口，在屏幕画“△”");
						Game.guide.ShowIndicator(PartType.BODY);
						attack_part = "triangle";
						attack_notice = "在屏幕画“△”攻击胸口";
					}
					else if(attack_part == "triangle")
					{
						Game.arena.Pause(true);
						Game.guide.ShowTalk(0, "他已经奄奄一息了，上去砍下他的头颅吧！在屏幕上画“○”");
						Game.guide.ShowIndicator(PartType.HEAD);
						attack_part = "circle";
						attack_notice = "在屏幕上画“○”攻击头部";
					}
				}
			}
			else if(evt == GuideEvent.GE_BATTLE_VISITOR_DEAD)
			{
				// The opponent's death returns true only once the final circle step has been
				// reached.
				if(attack_part == "circle")
				{
					return true;
				}
				return false;
			}
			else if(evt == GuideEvent.GE_BATTLE_INFO)
			{
				Game.guide.ShowTalk(0, "首次胜利，让我们再挑战一次吧！");
				talk_idx = 100;
			}
			return true;
		}
		public void OnLeave()
		{
			Game.network.UnRegister<Arena>(OnArena);
			Umeng.Analytics.Event("GuideStage_FirstBattle");
		}
		void OnArena(Connection conn, Arena a)
		{
			Game.arena.onArena(conn, a);
			Game.procedure.ChangeProcedure("battle", "battle");
		}
	}
}
