/*
 * Handles a sign-in option slot with a reroll button. A click first checks that the player's
 * balance in the configured currency covers the cost, then lets an active guide veto the spend,
 * then asks for confirmation. Only a YES answer sends a SigninOptionRequest for this slot's idx.
 */
using UnityEngine;
using Beltefen;

namespace Game {
public class signinOptionItem : signinRewardItemBase {
	public GameObject btnRandom;
	public GameObject goNotice;

	public int idx = 0;

	// Use this for initialization
	void Start () {
		UIEventListener.Get( btnRandom ).onClick = OnRandomClicked;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public bool notice {
		set {
			goNotice.SetActive( value );
		}
	}

	public void OnRandomClicked( GameObject btn ) {
		// GetMoney returns the balance in the currency selected by sg_signin_opt_cost_type, which
		// is compared with the configured cost.
		ulong cost = Game.player.GetMoney( Game.player.sg_signin_opt_cost_type );
		if(cost < Game.player.sg_signin_opt_cost) {
			Game.MsgBox( "签到", Game.creative.GetCostTypeString( Game.player.sg_signin_opt_cost_type ) + "不足，无法更换备选物品。", Game.MessageType.INFO, null, "确定");
			return;
		}
		if(Game.guide != null) {
			// Cost type 1 raises the diamond-cost guide event and any other type raises the
			// coin-cost event; a false result from the guide cancels the reroll.
			if( Game.player.sg_signin_opt_cost_type == 1 ) {
				if(!Game.guide.OnGuideEvent( GuideEvent.GE_DIAMONDS_COST, Game.player.sg_signin_opt_cost.ToString() )) {
					return;
				}
			}
			else {
				if(!Game.guide.OnGuideEvent( GuideEvent.GE_COIN_COST, Game.player.sg_signin_opt_cost.ToString() )) {
					return;
				}
			}
		}

		Game.MsgBoxWithMoney( "签到", "更换备选物品需要花费", "是否更换？", 
		                     Game.MessageType.ASK, (Game.MoneyType)Game.player.sg_signin_opt_cost_type, Game.player.sg_signin_opt_cost, 
		                     delegate(MessageBox.ButtonType type) {
			if( type == MessageBox.ButtonType.YES ) {
				SigninOptionRequest r = new SigninOptionRequest();
				// idx identifies which option slot the server should replace.
				r.pos = idx;
				Game.network.Send( r, 20, null );
			}
		}, "确定" );
	}
}
}
