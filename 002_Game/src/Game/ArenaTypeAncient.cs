/*
 * Boss arena card: OnEnable clears the texts and keeps enter disabled until SetData brings a boss
 * schedule. With no schedule, SetData shows placeholder texts instead.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
	public class ArenaTypeAncient : ArenaType
	{
		public UILabel textName;
		public UILabel textRank;
		public UILabel textDamage;
		public UITexture texIcon;
		public UILabel textTime;
		public GameObject flagLocked;

		public uint boss_id = 0;

		void OnEnable()
		{
			card.reset();
			btnEnter.isEnabled = false;

			textName.text = null;
			textRank.text = null;
			textDamage.text = null;
		}


		void OnDisable()
		{
			btnEnter.isEnabled = true;
		}

		/// <summary>
		/// A missing schedule leaves boss_id at its earlier value and enter disabled.
		/// </summary>
		public void SetData(ArenaStatisReply.BossStatis reply)
		{
			boss_schedule schedule = Game.arena.GetBossSchedule((int)reply.schedule_id);
			if(schedule == null)
			{
				textRank.text = "敬请期待";
				textTime.text = "待开放";
				btnEnter.isEnabled = false;
				flagLocked.SetActive(false);
			}
			else
			{
				Game.resource.AssignTexture("Arena/" + schedule.icon, texIcon);
				textName.text = schedule.glad.name;
				textRank.text = reply.boss_damage == 0 ? "无排名" : "排名：" + reply.boss_rank;
				textDamage.text = "伤害：" + reply.boss_damage;
				textInfo.text = schedule.desc;

				// The schedule's times are divided by 60 with integer division, so start_time 1200
				// with duration 120 gives 20 and 22.
				uint start = schedule.start_time / 60;
				uint end = (schedule.start_time + schedule.duration) / 60;
				textTime.text = start + "点到" + end + "点";
				btnEnter.isEnabled = true;
				// The lock flag reflects the boss icon only; enter stays enabled either way.
				flagLocked.SetActive(!Game.player.IsIconOpened(PlayerManager.IconId.II_BOSS));
				boss_id = schedule.bossid;
			}
		}
	}
}
