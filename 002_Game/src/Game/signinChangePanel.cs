/*
 * Shows the sign-in change popup, in which one reward leaves the prize pool and another takes its
 * place. ShowChange fills the old item, the new item and a notice item plus two colored messages,
 * then activates the panel. Each activation sends a SigninChangeNotice, clears the player's
 * pending change fields and registers an escape handler that OnDisable removes. Closing by button
 * or escape deactivates the panel.
 */
using UnityEngine;
using Beltefen;

namespace Game {
public class signinChangePanel : MonoBehaviour {
	public signinRewardItemBase change_old_item;
	public signinRewardItemBase change_new_item;
	public signinRewardItemBase change_notice_new_item;
	public UILabel change_old_text;
	public UILabel change_new_text;
	public GameObject change_close;
	// Use this for initialization
	void Start () {
		UIEventListener.Get( change_close ).onClick = OnCloseClicked;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {
		// Each push is paired with the pop in OnDisable, so the escape handler is active only
		// while the panel is shown.
		Game.PushEscapeClicked( OnClose );

		SigninChangeNotice r = new SigninChangeNotice();
		Game.network.Send( r, 20, null );

		// The pending change is cleared on display, so it is shown only once.
		Game.player.signin_change_pos = 0;
		Game.player.signin_old_reward = 0;
	}

	void OnDisable() {
		Game.PopEscapeClicked( OnClose );
	}

	private void OnClose() {
		OnCloseClicked(change_close);
	}
	void OnCloseClicked( GameObject btn ) {
		gameObject.SetActive( false );
	}

	/// <summary>
	/// The panel is filled before activation, so the request in OnEnable runs with the new data
	/// already displayed.
	/// </summary>
	public void ShowChange( uint old_id, uint new_id ) {
		change_old_item.SetData( old_id );
		change_new_item.SetData( new_id );
		change_notice_new_item.SetData( new_id );
		change_old_text.text = Game.signinmgr.GetString( old_id ) + Game.creative.GetQualityColor( Quality.QUALITY_RARE ) + " 离开了奖品区[-]";
		change_new_text.text = Game.signinmgr.GetString( new_id ) + Game.creative.GetQualityColor( Quality.QUALITY_ARTIFACT ) + " 代替了它的位置[-]";
		gameObject.SetActive( true );
	}
}
}
