/*
 * Drives one row of the mission list. SetData fills the labels, reward icons, progress bar and
 * receive button from the mission's static data and the player's mission stats, and arms the
 * receive button only for finished, unclaimed missions. UpdateMission stores one pending change
 * and plays a fade tween. The change is handed to the owning missionHandler either when the tween
 * finishes or when a one-second timer in Update runs out, whichever comes first. onTweenFinish
 * clears the stored state, so the handoff happens once per UpdateMission call.
 */
using UnityEngine;
using Beltefen;

namespace Game {
public class missionItemHandler : MonoBehaviour {
	public UITextureDynamic[] spriteIcon = new UITextureDynamic[3];
	public UILabel textTitle;
	public UILabel textDesc;
	public UILabel textReward;
	public UIButton btnReceive;
	public UILabel textReceive;
	public UITweener spriteAlphaTween;
	public UILabel textIndex;
	public UIProgressBar progressState;
	public UILabel textState;

	/// <summary>
	/// Set true only by SetData for a finished, unclaimed mission and cleared on the first click,
	/// so repeated clicks send a single request until SetData arms it again.
	/// </summary>
	private bool enableReceive = false;

	public Beltefen.Mission mission;
	// Use this for initialization
	void Start () {
		UIEventListener.Get( btnReceive.gameObject ).onClick = OnReceiveClicked;
		spriteAlphaTween.SetOnFinished( onTweenFinish );
	}
	
	// Update is called once per frame
	void Update () {
		// Fallback timer for the tween callback; onTweenFinish zeroes cachedElapsed, so whichever
		// path fires first makes the other a no-op.
		if( cachedElapsed > 0.0f ){
			cachedElapsed -= Time.deltaTime;
			if( cachedElapsed <= 0.0f ){
				cachedElapsed = 0.0f;
				onTweenFinish();
			}
		}
	}
	
	public void SetData( Beltefen.Mission m ){
		this.mission = m;		
		// Pads the group id to three digits, e.g. group 7 gives "m_007".
		gameObject.name = string.Format("m_{0:d3}", m.group_id);

		Mission md = Game.mission.GetMission( m.mission_id );
		textTitle.text = md.name;
		textDesc.text = md.desc;
		textReward.text = md.reward;
		// rewardSprite may hold at most spriteIcon.Length entries (three by default); the next
		// loop hides the unused slots.
		for(int i = 0; i < md.rewardSprite.Count; ++i){
			spriteIcon[i].gameObject.SetActive( true );
			spriteIcon [i].texPath = "Item/" + md.rewardSprite[i];
		}
		for(int j = md.rewardSprite.Count; j < spriteIcon.Length; ++j) {
			spriteIcon [j].gameObject.SetActive( false );
		}
		// A stat of 0 means no tracked counter; any other value indexes the player's mission_stat
		// array.
		if(md.stat == 0) {
			progressState.gameObject.SetActive( false );
		}
		else {
			progressState.gameObject.SetActive( true );
			float val = Game.player.mission_stat[(int)md.stat];
			float total = md.check_value; 
			// Clamps the counter so the bar never overfills, e.g. 12 of 10 shows a full bar and
			// "10/10".
			if( val > total ) {
				val = total;
			}
			progressState.value = val / total;
			textState.text = val + "/" + total;
		}
		textIndex.text = Game.mission.GetRomeNumber( md.index );
		if( m.finished ) {
			btnReceive.gameObject.SetActive( true );
			if(m.received) {
				btnReceive.isEnabled = false;
				textReceive.text = "已领取";
			}
			else {
				btnReceive.isEnabled = true;
				textReceive.text = "领取";
				enableReceive = true;
			}
		}
		else {
			// Unfinished missions hide the button but leave it enabled for when it is shown again.
			btnReceive.isEnabled = true;
			btnReceive.gameObject.SetActive( false );
		}
	}

	void OnReceiveClicked( GameObject btn) {
		if( !enableReceive ) return;
		enableReceive = false;
		ReceiveRewardRequest r = new ReceiveRewardRequest();
		r.group_id = (int)mission.group_id;
		Game.network.Send( r, 20, null );

		if(Game.guide != null) {
			Game.guide.OnGuideEvent( GuideEvent.GE_BUTTON_CLICKED, "reward_receive" );
		}
	}

	missionHandler cachedHandler;
	Beltefen.Mission cachedMission;
 	bool cachedMissionDel;
	float cachedElapsed;
	/// <summary>
	/// Only one pending change is held; a second call before the first is handed over logs a
	/// warning and replaces it.
	/// </summary>
	public void UpdateMission( missionHandler mh, Beltefen.Mission m, bool del ) {
		if(cachedMission != null) {
			Debug.LogWarning( "cachedMission already exist " + cachedMission.mission_id + " " + m.mission_id );
		}
		cachedHandler = mh;
		cachedMission = m;
		cachedMissionDel = del;
		cachedElapsed = 1;

		spriteAlphaTween.enabled = true;
		spriteAlphaTween.ResetToBeginning();
		spriteAlphaTween.PlayForward();
	}

	void onTweenFinish() {
		// A null pending mission means the change was already delivered by the other path.
		if( cachedMission == null ) return;		
		cachedHandler.UpdateMission(cachedMission, cachedMissionDel);
		cachedHandler = null;
		cachedElapsed = 0;
		cachedMission = null;
		cachedMissionDel = false;

		spriteAlphaTween.enabled = false;
	}
}
}
