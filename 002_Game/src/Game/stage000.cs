/*
 * Runs the opening demo battle. OnEnter resets GladiatorData's counters, builds six gladiators
 * from an LFSR113 generator with fixed seeds, three added with true and three with false, hands
 * that generator to the arena and switches to the battle procedure. OnStageEvent greets on
 * entering battle, points at the start button after the talk, clears the notice when the battle
 * starts and moves to stage 1 when it ends.
 */
using dorvaVik.Network;
using Beltefen;
namespace Game
{
	public class stage000 : GuideStage
	{
		int talk_idx = 0;
		public void OnEnter()
		{
			Umeng.GA.SetUserLevel(1);
			var rand = new LFSR113(205, 2005, 20005, 200005);
			Game.arena.levelName = "level_show";
			// Resetting these counters along with the fixed seeds makes the generated roster
			// identical on every run.
			GladiatorData.guid_idx = 0;
			GladiatorData.female_name_idx = 0;
			GladiatorData.male_name_idx = 0;
			Game.arena.AddGladiator(new GladiatorData(rand), true);
			Game.arena.AddGladiator(new GladiatorData(rand), true);
			Game.arena.AddGladiator(new GladiatorData(rand), true);
			Game.arena.AddGladiator(new GladiatorData(rand), false);
			Game.arena.AddGladiator(new GladiatorData(rand), false);
			Game.arena.AddGladiator(new GladiatorData(rand), false);
			Game.arena.SetRng(rand);
			Game.procedure.ChangeProcedure("battle", "battle");
		}
		public bool OnStageEvent(GuideEvent evt, string param)
		{
			if(evt == GuideEvent.GE_PRUCEDURE_ENTER && param == "battle")
			{
				Game.guide.ShowTalk(0, "主人！欢迎来到斯巴达克斯，这里是地下竞技场，在您的角斗士上场前，先欣赏一场高水平的战斗吧！");
			}
			else if(evt == GuideEvent.GE_TALK_END)
			{
				Game.guide.ShowTalk(0, null);
				Game.guide.ShowNotice(GuideObjectIndex.GOI_BATTLE_START_BUTTON, "点击开始战斗");
			}
			else if(evt == GuideEvent.GE_BATTLE_START)
			{
				Game.guide.ShowNotice(GuideObjectIndex.GOI_INVALID, null);
			}
			else if(evt == GuideEvent.GE_BATTLE_END)
			{
				Umeng.GA.FinishLevel(Game.arena.levelName);
				Game.guide.ChangeStage(1);
				return false;
			}
			else if(evt == GuideEvent.GE_BATTLE_ATTACK_PART)
			{
				return false;
			}
			return true;
		}
		public void OnLeave()
		{
			Umeng.Analytics.Event("GuideStage_Show");
		}
	}
}
