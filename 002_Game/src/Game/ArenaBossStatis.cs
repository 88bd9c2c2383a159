/*
 * Drives the arena boss status panel. Enabling it registers the BossInfoReply handler and raises
 * need_request, so the next Update sends a single BossInfoRequest for the root's boss_id. The
 * reply fills the labels, caches the schedule id and status, copies rank and damage onto
 * Game.player, and hands itself to damageRank. The start button later uses the cached id and
 * status, together with the server minute of the day, to choose between the boss preparation
 * screen and an error box.
 */
using UnityEngine;
using Beltefen;
using dorvaVik.Network;

namespace Game{
public class ArenaBossStatis : MonoBehaviour {

	public UITextureDynamic texHead;
	public UITextureDynamic texBackground;

	public UILabel textRank;
	public UILabel textDamage;
	public UILabel textStatis;
	public UILabel textHp;
	public UILabel textName;
	public UILabel textTime;

	public UIButton btnRank;
	public UIButton btnStart;
	public UIButton btnBack;

	public UIProgressBar progressHp;

	public bossDamageRank damageRank;

	private	arenaHandler 	_root;

	private bool need_request = false;

	private uint _boss_schedule_id;
	private int _boss_status;

	/// <summary>
	/// Indexed by boss_schedule.start_day, where 0 means every day and 1 to 7 mean Monday to
	/// Sunday.
	/// </summary>
	private string[] day_str = new string[8]{"每天","周一","周二","周三","周四","周五","周六","周日"};

	public void Init(arenaHandler root)
	{
		_root = root;
	}

	void Start () {
		UIEventListener.Get(btnBack.gameObject).onClick = OnBackClicked;
		UIEventListener.Get(btnStart.gameObject).onClick = OnStartClicked;
		UIEventListener.Get(btnRank.gameObject).onClick = OnDamageRankClicked;

		Game.network.RegisterRequestReply(typeof(BossInfoRequest), typeof(BossInfoReply));
	}

	void Update()
	{
		// The flag is cleared before sending, so each enable produces a single request.
		if (need_request)
		{
			need_request = false;
			BossInfoRequest request = new BossInfoRequest();
			request.boss_id = _root.boss_id;
			Game.network.Send(request, 20, null);
		}
	}

    void OnEnable()
    {
        Game.network.Register<BossInfoReply>(OnBossInfoReply);
		need_request = true;
		Umeng.Analytics.PageBegin("ArenaBossStatis");
    }

    void OnDisable()
    {
        Game.network.UnRegister<BossInfoReply>(OnBossInfoReply);
		if (Game.guide != null)
		{
			Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_BOSS_ENTER);
		}

		Umeng.Analytics.PageEnd("ArenaBossStatis");
    }

	/// <summary>
	/// Formats minutes since midnight as hh:mm, for example 605 gives 10:05; nothing wraps at 1440,
	/// so 1500 gives 25:00.
	/// </summary>
	string minute_to_time(uint m)
	{
		return string.Format("{0:d2}:{1:d2}", m / 60, m % 60);
	}

	void OnBossInfoReply(Connection conn, BossInfoReply reply)
	{
		// When the schedule is unknown, the background, name, time text and cached id and status
		// all keep their previous values.
		boss_schedule boss = Game.arena.GetBossSchedule((int)reply.id);
		if (boss != null)
		{
			texBackground.texPath = "Arena/" + boss.background;
			textName.text = boss.glad.name;
			textTime.text = "BOSS开启时间：" + day_str[boss.start_day] + minute_to_time(boss.start_time) + "~" + minute_to_time(boss.start_time + boss.duration);
			_boss_schedule_id = reply.id;
			_boss_status = reply.boss_status;
			Game.arena.battle_filed = boss.battle_filed;
		}
		progressHp.value = (float)reply.hp / reply.total_hp;
		progressHp.ForceUpdate();
		textHp.text = reply.hp + "/" + reply.total_hp;

		Game.player.boss_schedule_id = reply.id;
		Game.player.boss_rank = reply.boss_rank;
		Game.player.boss_damage = reply.boss_damage;

		texHead.texPath = "HeadIcon/" + Game.player.head;
		textRank.text = "本轮排名：" + ((Game.player.boss_rank > 0) ? Game.player.boss_rank.ToString() : "无排名");
		textDamage.text = "累计伤害：" + Game.player.boss_damage;

		// The layout of last_rank is as follows: entries 0, 1 and 2 are the leg, arm and head
		// killers, entry 3 is the final body killer, and entries from 4 on are the previous top
		// ranks; with fewer than five entries the panel shows dashes instead.
		if (reply.last_rank != null && reply.last_rank.Count > 4)
		{
			textStatis.text = "[f5d659]上一轮前三名：";
			for (int i = 4; i < reply.last_rank.Count; ++i)
				textStatis.text += ' ' + reply.last_rank[i];
			textStatis.text += '\n';
			textStatis.text += "[cb593f]上一轮终极击杀：【身体】" + reply.last_rank[3] + "[-]\n";
			textStatis.text += "上一轮部位击杀：【腿部】" + reply.last_rank[0] + "  【手臂】" + reply.last_rank[1] + "  【头部】" + reply.last_rank[2] + "[-]";
		}
		else
		{
			textStatis.text = "[f5d659]上一轮前三名：-  -  -\n[cb593f]上一轮终极击杀：【身体】 -[-]\n上一轮部位击杀：【腿部】 -  【手臂】 -  【头部】 -[-]";
		}
		
		damageRank.SetData(reply);

		if (Game.guide != null)
		{
			Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_ARENA_BOSS_ENTER, btnStart.transform);
			Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "arena_boss");
		}
	}

	void OnBackClicked(GameObject btn)
	{
		_root.Back();
	}

	void OnStartClicked(GameObject btn)
	{
		boss_schedule boss = Game.arena.GetBossSchedule((int)_boss_schedule_id);
		if (boss != null)
		{
			uint time = Game.player.GetServerDayMinute();
			// The challenge is allowed only when the status is 0 or 1 and the server minute lies
			// in [start_time, start_time + duration); for example, a start of 720 and a duration
			// of 60 admit minutes 720 to 779.
			if ((_boss_status == 0 || _boss_status == 1) && boss.start_time <= time && time < boss.start_time + boss.duration)
			{
				_root.ShowBossPrepare(_boss_schedule_id);
			}
			else
			{
				// Status 0 reports the boss as not yet open, and any other status reports it as
				// finished.
				if (_boss_status == 0)
					Game.MsgBox("挑战错误", "当前BOSS还未开启挑战，请稍后", Game.MessageType.INFO, null, "确定");
				else
					Game.MsgBox("挑战错误", "当前BOSS已经挑战结束，请等待下一场战斗", Game.MessageType.INFO, null, "确定");
				if (Game.guide != null)
				{
					Game.guide.OnGuideEvent(GuideEvent.GE_BOSS_CLOSED, null);
				}
			}
		}
	}

	void OnDamageRankClicked(GameObject btn)
	{
		damageRank.gameObject.SetActive(true);
	}
}

}
