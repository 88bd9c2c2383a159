/*
 * Shows the shop's current promotion. SetData either blanks the panel when the reply has no
 * promotion, or fills in the goods' name and icon, the discount, the original and promotional
 * prices, and the sale state. SetStateValue stores the promotion in _p, draws progress and the
 * state text for each promotion type, sets the purchasable count and converts the remaining
 * minutes into a seconds countdown. Update ticks that countdown each frame. UpdateStateValue later
 * changes the count and enabled flag on the stored promotion and redraws it, so it relies on
 * SetData having stored a promotion first.
 */
using UnityEngine;
using Beltefen;

namespace Game {
public class shopPromotion : MonoBehaviour {
	public UILabel textName;
	public UILabel textOff;
	public UILabel textOValue;
	public UILabel textDValue;
	public UILabel textState;
	public UILabel textLeftTime;
	public UILabel textOp;
	public GameObject spriteOff;
	public UITextureDynamic spriteIcon;
	public UIProgressBar progress;
	public UIButtonTex btnBuy;
	public UILabel textInfo;
	public GameObject btnInfo;
	public cardHandler card;

	/// <summary>
	/// Index 0 is empty, so a zero digit adds nothing; for example, 80 reads as the numeral for
	/// eight alone.
	/// </summary>
	private static string[] offStrings = new string[] {
		string.Empty, 
		"一", "二", "三", "四", "五",
		"六", "七", "八", "九"
	};
	
	/// <summary>
	/// Remaining time in seconds; it counts down each frame and stops at zero.
	/// </summary>
	private float left_time;
	// Use this for initialization
	void Start () {
		UIEventListener.Get( btnInfo ).onClick = OnInfoClicked;
	}
	
	// Update is called once per frame
	void Update () {
		if( left_time > 0.0f ) {
			left_time -= Time.deltaTime;
			if(left_time < 0) {
				left_time = 0;
			}
			textLeftTime.text = "剩余时间 " + gladiatorShowPanel.GetProgressTimeString((uint)left_time);
		}
	}

	void OnEnable() {
		// Resets the card each time the panel is shown.
		card.reset ();
	}

	void OnDisable() {
		// Re-enables the buy button whenever the panel is hidden; SetData or SetStateValue sets it
		// again when the panel is next filled.
		btnBuy.isEnabled = true;
	}

	public Beltefen.ShopReply.Promotion _p;

	public void SetData( Beltefen.ShopReply r ) {
		Debug.Log ("promotion setup " + (r.promotion == null ? "null" : "exist"));
		if(r.promotion == null) {
			textName.text = null;
			textOff.text = null;
			textOValue.text = null;
			textDValue.text = null;
			textState.text = "未开启";
			textLeftTime.text = "未开启";
			textInfo.text = null;
			spriteIcon.texPath = null;
			spriteOff.gameObject.SetActive(false);
			progress.value = 0;
			btnBuy.isEnabled = false;
			left_time = 0;
		}
		else {
			btnBuy.isEnabled = true;

			spriteOff.gameObject.SetActive( true );
			// promotion.item is a 1-based index into the reply's goods list.
			Beltefen.ShopReply.Goods g = r.goods[ r.promotion.item - 1 ];
			// Ids of 1000 and above are looked up in the item manager, and 666 is coin. Any other
			// id leaves the name and icon from the previous fill.
			if(g.item >= 1000) { 
				ItemData d = Game.itemmgr.GetItemData( (uint)g.item );
				textName.text = d.name + ((g.item_count > 1) ? (" x" + g.item_count) : string.Empty);
				spriteIcon.texPath = "Item/" + d.icon;
			}
			else {
				if(g.item == 666) {
					textName.text = "金币" + ((g.item_count > 1) ? (" x" + g.item_count) : string.Empty);
					spriteIcon.texPath = "Item/" + Game.itemmgr.GetCoinItemIcon((uint)g.item_count);
				}
			}
			textInfo.text = r.promotion.info;

			// Promotional price as a percentage of the original, e.g. 75 against 100 gives 75,
			// which is shown as the numerals for seven and five.
			float off = (float)r.promotion.money / (float)g.money * 100;
			textOff.text = GetOffString( (uint)off ) + "折";
			textOValue.text = "原价 " + g.money;
			SetDiscountValue( r.promotion.type, r.promotion.money );
			SetStateValue( r.promotion );
		}
	}

	public void UpdateStateValue( int count, bool enabled ) {
		_p.curr_count = (uint)count;
		_p.enabled = enabled;
		SetStateValue(_p);
	}

	void SetDiscountValue( Beltefen.ShopReply.Promotion.Type type, int money ) {
		switch(type) {
		case Beltefen.ShopReply.Promotion.Type.PROMOTION_LIMIT_TIME:
			textDValue.text = "抢购价: " + (money);
			break;

		case Beltefen.ShopReply.Promotion.Type.PROMOTION_LIMIT_COUNT:
			textDValue.text = "限购价: " + (money);
			break;
			
		case Beltefen.ShopReply.Promotion.Type.PROMOTION_GROUP:
			textDValue.text = "团购价: " + (money);
			break;
		}
	}

	private string GetOffString( uint value ) {
		// Caps the value at 99 so the tens digit stays within offStrings; 100 or more shows as 99.
		if( value >= 100 ) { value = 99; }
		string rstr = offStrings[ value / 10 ];
		rstr += offStrings[ value % 10 ];
		
		return rstr;
	}

	void SetStateValue( Beltefen.ShopReply.Promotion p ) {
		_p = p;
		// max_count is the divisor, so the bar shows bought against the limit, e.g. 30 of 120
		// gives 0.25.
		progress.value = (float)p.curr_count/(float)p.max_count;
		progress.ForceUpdate();
		textState.text = string.Empty;
		switch(p.type) {
		case Beltefen.ShopReply.Promotion.Type.PROMOTION_LIMIT_TIME:
			textState.text = string.Format("限量{0}  {1}%已购", p.max_count, (int)(progress.value * 100));
			textOp.text = "马上抢";
			// Limited-time and limited-count promotions allow max_count minus curr_count more
			// purchases.
			_avilable_count = p.max_count - p.curr_count;

			break;
			
		case Beltefen.ShopReply.Promotion.Type.PROMOTION_LIMIT_COUNT:
			textState.text = string.Format("限购{0}件 已购{1}件", p.max_count, p.curr_count);
			textOp.text = "马上抢";
			_avilable_count = p.max_count - p.curr_count;
			break;
			
		case Beltefen.ShopReply.Promotion.Type.PROMOTION_GROUP:
			if(progress.value < 1.0f) { 
				textState.text = string.Format("满{0}人开团  {1}%已购", p.max_count, (int)(progress.value * 100));
			}
			else {
				textState.text = string.Format("满{0}人开团  已成团", p.max_count);
			}
			textOp.text = "马上团";
			// A group deal counts as one available purchase while enabled and none otherwise.
			_avilable_count = (uint)(p.enabled ? 1 : 0);
			break;
		}

		btnBuy.isEnabled = p.enabled;
		// A negative left_time means the promotion has not started. Its magnitude is the minutes
		// until start, so -5 becomes a 300-second countdown with buying disabled.
		if(p.left_time < 0) {
			btnBuy.isEnabled = false;
			textOp.text = "待开启";
			left_time = (-p.left_time) * 60;
		}
		else {
			left_time = (p.left_time) * 60;
		}
		textLeftTime.text = "剩余时间 " + gladiatorShowPanel.GetProgressTimeString((uint)left_time);
	}

	private uint _avilable_count = 0;
	public uint avilable_count {
		get {
			return _avilable_count;
		}
	}

	private void OnInfoClicked( GameObject btn ) {
		// The card only turns once a promotion has been stored.
		if(_p != null) {
			card.rotate ();
		}
	}
}
}
