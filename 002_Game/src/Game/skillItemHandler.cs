/*
 * Displays one skill slot with icon, level and name, plus a drop button. A null skill empties the
 * slot and hides the button. selected swaps the background texture.
 */
using UnityEngine;

namespace Game {
public class skillItemHandler : MonoBehaviour {

	public SkillData data;
	public UITextureDynamic spriteIcon;
	public UITextureDynamic spriteBackground;
	public UILabel textLevel;
	public UILabel textName;
	public UIButton btnDrop;
	
	private bool _selected = false;

	// Use this for initialization
	void Start () {
	}

	public void SetData( SkillData sd ) {
		data = sd;
		// A null skill clears every label and hides the drop button, so an empty slot offers
		// nothing to drop.
		if( data == null ) {
			spriteIcon.texPath = null;
			textLevel.text = null;
			textName.text = null;
			btnDrop.gameObject.SetActive( false );
		}
		else {
			spriteIcon.texPath = "Skill/" + sd.skill.icon;
			// The stored level is 0-based, so level 0 is shown as "lv1".
			textLevel.text = "lv" + (sd.level + 1);
			textName.text = sd.skill.name;
			btnDrop.gameObject.SetActive(true);
		}
	}

	public bool selected {
		set {
			_selected = value;
			spriteBackground.texPath = _selected ? "UI/skillItemSelected" : "UI/skillItem";
		}
		get {
			return _selected;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
}
