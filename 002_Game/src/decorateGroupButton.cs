/*
 * Group tab for a decoration type; its selected state switches the button tint between full white
 * and half grey, keeps any colour tween on the background at that tint and shows a selection
 * marker.
 */
using UnityEngine;
using Beltefen;

public class decorateGroupButton : MonoBehaviour 
{
	public DecorateType type;
	public GameObject spriteSelected;
	public UIButton btnSelf;
	public UITexture spriteBackground;

	void Start () 
	{
	}
	
	void Update () 
	{
	
	}
	bool _selected;
	public bool selected
	{
		get { return _selected; }
		set
		{
			// An unchanged value returns early, so the colours are rewritten only on an actual
			// change.
			if (selected == value)
			{
				return;
			}
			_selected = value;
			if (_selected)
			{
				// 256/256 gives 1.0 for each channel, while the unselected branch's 128/256 gives
				// 0.5.
				btnSelf.defaultColor = btnSelf.hover = new Color (256.0f / 256.0f, 256.0f / 256.0f, 256.0f / 256.0f);
			}
			else
			{
				btnSelf.defaultColor = btnSelf.hover = new Color (128.0f / 256.0f, 128.0f / 256.0f, 128.0f / 256.0f);
			}
			spriteBackground.color = btnSelf.defaultColor;

			TweenColor tc = spriteBackground.GetComponent<TweenColor>();
			if (tc != null)
			{
				// Both ends of the tween are set to the new tint, so running the tween keeps the
				// background at that colour.
				tc.from = tc.to = btnSelf.defaultColor;
			}

			spriteSelected.SetActive(_selected);
		}
	}
}
