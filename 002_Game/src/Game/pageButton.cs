/*
 * Colors a paging button gold when selected and dark gray otherwise. The same color is written to
 * default, hover and pressed, and the tween's from and to are pinned to it, so hover and press
 * produce no visible color change. Start applies the stored state once the component exists. The
 * setter fetches the button itself, so it can run before Start.
 */
using UnityEngine;

namespace Game {
public class pageButton : MonoBehaviour {
	public int page;

	private UIButton btn;
	// Use this for initialization
	void Start () {
		btn = GetComponent<UIButton>();
		if(_selected) {
			btn.defaultColor = btn.hover = btn.pressed = new Color32(180, 130, 60, 255);
		}
		else {
			btn.defaultColor = btn.hover = btn.pressed = new Color32(57, 57, 57, 255);
		}
		btn.tweenTarget.GetComponent<UITexture>().color = btn.defaultColor;
		TweenColor tc = btn.tweenTarget.GetComponent<TweenColor>();
		if(tc != null) {
			tc.from = tc.to = btn.defaultColor;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	private bool _selected = false;
	public bool selected {
		set { 
			// The setter may run before Start has cached the button.
			if( btn == null ) {
				btn = GetComponent<UIButton>();
			}
			_selected = value;
			if(_selected) {
				btn.defaultColor = btn.hover = btn.pressed = new Color32(180, 130, 60, 255);
			}
			else { 
				btn.defaultColor = btn.hover = btn.pressed = new Color32(57, 57, 57, 255);
			}
			// The tween target must carry a UITexture; the TweenColor is optional.
			btn.tweenTarget.GetComponent<UITexture>().color = btn.defaultColor;
			TweenColor tc = btn.tweenTarget.GetComponent<TweenColor>();
			if(tc != null) {
				tc.from = tc.to = btn.defaultColor;
			}
		}
		get {
			return _selected;
		}
	}
}
}
