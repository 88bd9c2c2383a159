/*
 * Runs a daily sign-in roulette panel. The start button sends a sign-in request. The reply starts
 * a roll in Update that steps a highlight around the reward slots, with step times taken from a
 * parabola, until it lands on the slot the server chose. On landing, the reward is shown and
 * processed, the slot takes the first queued option item, and the option queue shifts up. An
 * option reply charges coin or diamonds and rewrites one option slot. Network and notify handlers
 * live only between OnEnable and OnDisable. OnDisable also destroys the panel and clears the
 * singleton, so the next instance access loads it again.
 */
using System;
using UnityEngine;
using Beltefen;
using Game;
using Umeng;

namespace Game {
public class signinHandler : MonoBehaviour {
	static signinHandler _instance = null;
	static string uiName = "signinPanel";
	static bool destroyOnDisable = true;
	public static signinHandler instance {
		get {
			if(_instance == null) {
				_instance = Game.resource.AddPanel<signinHandler>(uiName);
			}
			return _instance;
		}
	}

	public GameObject btnClose = null;
	public UIButton btnStart = null;
	public signinRewardItem[] rewards = new signinRewardItem[8];
	public signinOptionItem[] options = new signinOptionItem[3];
	public signinChangePanel panelChange = null;
	public signinRewardPanel panelReward = null;
	public UILabel textSystemTime = null;

	/// <summary>
	/// A non-null value means a roll is in progress. It holds the reply whose reward_pos the roll
	/// must land on.
	/// </summary>
	SigninReply _reply = null;
	/// <summary>
	/// Total highlight steps for the current roll. The slot lit at any moment is current_roll_time
	/// modulo the number of reward slots.
	/// </summary>
	uint roll_times = 0;
	uint current_roll_time = 0;
	/// <summary>
	/// Seconds left before the highlight moves on. It can go negative when a frame is long, and the
	/// loop in UpdateRoll then catches up.
	/// </summary>
	float change_delta = 0f;

	void Start()
	{
		Game.network.RegisterRequestReply(typeof(SigninRequest), typeof(SigninReply));
		Game.network.RegisterRequestReply(typeof(SigninOptionRequest), typeof(SigninOptionReply));

		UIEventListener.Get(btnStart.gameObject).onClick = OnStartClicked;
		UIEventListener.Get(btnClose.gameObject).onClick = OnCloseClicked;
	}

	void Update()
	{
		// Shifts the local clock by the player's system_time_diff and formats it with the sortable
		// "u" pattern.
		var now = System.DateTime.Now + Game.player.system_time_diff;
        textSystemTime.text = "系统时间：" + now.ToString("u");

		UpdateRoll();
	}

	void InitRoll(SigninReply reply)
	{
		_reply = reply;
		change_delta = get_delta(0);
		// For 8 slots and reward_pos 2 this gives 24+2+1 = 27 steps. The highlight runs three full
		// laps, sits on slot 26 % 8 = 2, and the 27th step ends the roll.
		roll_times = (uint)(3 * rewards.Length) + reply.reward_pos + 1;
		current_roll_time = 0;

		// Start stays disabled while the roll runs, and OnCloseClicked also refuses to close the
		// panel until it is enabled again.
		btnStart.isEnabled = false;
	}

	const float parabola_a = 0.003f;
	const float parabola_b = -0.045f;
	const float parabola_c = 0.2f;
	/// <summary>
	/// The step interval is 0.003x²−0.045x+0.2 capped at 0.5. It starts at 0.2 s, falls to about
	/// 0.031 s near step 7 or 8, then rises again and reaches the 0.5 s cap from step 20 on, so the
	/// roll speeds up and then slows down.
	/// </summary>
	float get_delta(float x)
	{
		return Mathf.Min(0.5f,  parabola_a * x * x + parabola_b * x + parabola_c);
	}

	void UpdateRoll()
	{
		if(_reply == null) {
			return;
		}

		change_delta -= Time.deltaTime;
		// The loop can move the highlight several steps in one frame, so the roll's timing does
		// not depend on the frame rate.
		while(change_delta <= 0) {
			rewards[current_roll_time % rewards.Length].SetSelected(false, true);
			current_roll_time++;
			if(current_roll_time >= roll_times) {
				panelChange.gameObject.SetActive(false);
				panelReward.ShowReward(Game.player.signin_reward_item[_reply.reward_pos], Game.player.signin_option_item[0]);
				if(_reply.reward != null) {
					Game.bag.ProcessReward("signin", _reply.reward, true);
				}
				// The slot that was won takes the first queued option. Options 1 and 2 move down
				// one place, and the last place gets the reply's new option, or 0 if there is
				// none.
				Game.player.signin_reward_item[_reply.reward_pos] = Game.player.signin_option_item[0];
				Game.player.signin_option_item[0] = Game.player.signin_option_item[1];
				Game.player.signin_option_item[1] = Game.player.signin_option_item[2];
				Game.player.signin_option_item[2] = 0;
				if(_reply.options != 0) {
					Game.player.signin_option_item[2] = _reply.options;
				}
				RefreshView();

				// Clearing the reply stops UpdateRoll at its first check, and the start button
				// becomes usable again.
				_reply = null;
				roll_times = current_roll_time = 0;
				change_delta = 0;

				btnStart.isEnabled = true;

				break;
			}
			change_delta += get_delta(current_roll_time);
			rewards[current_roll_time % rewards.Length].SetSelected(true, true);
		}
	}

	void OnEnable()
	{
        Game.PushEscapeClicked(OnClose);
        Game.DoUiHelper(true, this.gameObject);

		Game.network.Register<SigninReply>(OnSigninReply);
		Game.network.Register<SigninOptionReply>(OnSigninOptionReply);

		Game.player.onSigninNotify += OnSigninNotify;

        if(Game.guide != null) {
            Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_PANEL_CLOSE, btnClose.transform);
        }

		RefreshView();

        Umeng.Analytics.PageBegin(uiName);
	}

	void OnDisable()
	{
        Game.PopEscapeClicked(OnClose);
        Game.DoUiHelper(false, this.gameObject);

		Game.network.UnRegister<SigninReply>(OnSigninReply);
		Game.network.UnRegister<SigninOptionReply>(OnSigninOptionReply);

		Game.player.onSigninNotify -= OnSigninNotify;
        
        if(Game.guide != null) {
			Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_PANEL_CLOSE);
            Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "signin");
        }

		if(destroyOnDisable) {
			_instance = null;
			GameObject.DestroyObject(this.gameObject);
			Resources.UnloadUnusedAssets();
		}

        Umeng.Analytics.PageEnd(uiName);
	}

    void OnClose() {
        OnCloseClicked(btnClose);
    }

    void OnCloseClicked(GameObject btn) {
		if(btnStart.isEnabled) {
			this.gameObject.SetActive(false);
		}
	}

	void OnStartClicked(GameObject btn) {
		if(Game.player.can_signin == false) {
			Game.MsgBox("签到", "今日抽奖次数已用完！", Game.MessageType.INFO);
			return;
		}

		SigninRequest req = new SigninRequest();
		Game.network.Send(req);
	}

	void OnSigninReply(dorvaVik.Network.Connection conn, SigninReply reply)
	{
		// E_SIGNIN_COMPLETED still plays the spin, just like a success.
		if(reply.result != (int)Beltefen.Result.S_OK &&
		   reply.result != (int)Beltefen.Result.E_SIGNIN_COMPLETED) {
			Debug.Log("signin failed:" + reply.result);
			return;
		}

		InitRoll(reply);

		// Set locally so a second press is refused at once.
		Game.player.can_signin = false;
        Umeng.Analytics.Event("Signin");
	}

	void OnSigninOptionReply(dorvaVik.Network.Connection conn, SigninOptionReply reply)
	{
		if(reply.result != (int)Beltefen.Result.S_OK) {
			Debug.Log("signin option " + reply.pos + " change failed:" + reply.result);
			return;
		}

		// The reply reports what the change cost, and the cost is subtracted from the player's
		// local balances.
		if(reply.coin != 0) {
			Game.player.coin -= reply.coin;
		}
		if(reply.diamonds != 0) {
			Game.player.diamonds -= reply.diamonds;
            GA.Buy("SigninOpt_" + reply.pos, 1, reply.diamonds);
		}

        Umeng.Analytics.Event("SigninOpt_" + reply.pos);
        
		// The player data and the option view are both updated, so the panel does not need a full
		// refresh.
		Game.player.signin_option_item[reply.pos] = reply.option_reward;
		options[reply.pos].SetData(reply.option_reward);
	}

	void OnSigninNotify()
	{
		RefreshView();
	}

	void RefreshView()
	{
		for(int i = 0; i < rewards.Length; i++) {
			rewards[i].SetData(Game.player.signin_reward_item[i]);
			rewards[i].SetSelected(false, true);
		}
		for(int i = 0; i < options.Length; i++) {
			UInt32 option = Game.player.signin_option_item[i];
			// An option value of 0 means an empty slot, and its item is hidden.
			options[i].gameObject.SetActive(option != 0);
			if(option != 0) {
				options[i].SetData(option);
			}
		}
		options[0].notice = (Game.player.signin_option_item[1] == 0);

		// A non-zero old reward means a change is pending. The reward panel is hidden and the
		// change panel compares the old item with the one now at signin_change_pos.
		if(Game.player.signin_old_reward != 0) {
			panelReward.gameObject.SetActive(false);
			panelChange.ShowChange(Game.player.signin_old_reward, Game.player.signin_reward_item[Game.player.signin_change_pos]);
		}
	}
}
}
