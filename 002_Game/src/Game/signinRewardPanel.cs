/*
 * Shows the sign-in reward popup with the won reward and the option that joins the draw, plus a
 * colored message. Each activation plays the reward sound and registers an escape handler that
 * OnDisable removes. Closing by button or escape deactivates the panel.
 */
using UnityEngine;
using Beltefen;

namespace Game {
public class signinRewardPanel : MonoBehaviour {
	public signinRewardItemBase reward_item;
	public signinRewardItemBase reward_enter_item;
	public UILabel reward_enter_text;
	public GameObject reward_close;
	public UIPlaySound rewardSound;
	
	// Use this for initialization
	void Start () {
		UIEventListener.Get( reward_close ).onClick = OnCloseClicked;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {
		Game.PushEscapeClicked( OnClose );
		// The sound plays on every activation, including when ShowReward activates the panel.
		rewardSound.Play();
	}

	void OnDisable() {
		Game.PopEscapeClicked( OnClose );
	}

	private void OnClose() {
		OnCloseClicked(reward_close);
	}
	void OnCloseClicked( GameObject btn ) {
		gameObject.SetActive( false );
	}

	/// <summary>
	/// reward and option are both indexes into the sign-in reward data, the same ids SetData
	/// accepts.
	/// </summary>
	public void ShowReward( uint reward, uint option ) {
		reward_item.SetData( reward );
		reward_enter_item.SetData( option );

		reward_enter_text.text = Game.signinmgr.GetString( option ) + Game.creative.GetQualityColor( Quality.QUALITY_ARTIFACT ) + " 加入了抽奖机[-]";
		gameObject.SetActive( true );
	}

}
}
