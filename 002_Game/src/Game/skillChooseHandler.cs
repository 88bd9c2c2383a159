/*
 * Runs the lazily created panel in which a gladiator holding six skills must keep five. SetData
 * subscribes to the gladiator's skill-change event, fills the six slots, disables OK and
 * preselects the last slot. Clicking a slot selects it and shows its details, and the choose
 * button toggles its keep mark. OK becomes enabled only when exactly five slots are marked, and it
 * sends a DropSkillRequest for the first unmarked skill. When the change event reports five or
 * fewer skills, the panel closes through onClose if set, or else deactivates. OnDisable
 * unsubscribes and destroys the panel when SetData asked for that.
 */
using UnityEngine;

namespace Game {
public class skillChooseHandler : MonoBehaviour {
	private static skillChooseHandler _instance = null;

	public UILabel textDesc;
	public UILabel textSkillTitle;
	public UILabel textSkillType;
	public UILabel textSkillInfo;
	public UILabel textChoose;
	public skillChooseItemHandler[] items = new skillChooseItemHandler[6];
	public UIButton btnChoose;
	public UIButtonTex btnOk;
	
	// Use this for initialization
	void Start () {
		for(int i = 0; i < items.Length; ++i) {
			UIEventListener.Get( items[i].gameObject ).onClick = OnItemClicked;
		}
		UIEventListener.Get( btnChoose.gameObject ).onClick = OnChooseClicked;
		UIEventListener.Get( btnOk.gameObject ).onClick = OnOkClicked;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private GladiatorData _gd = null;
	/// <summary>
	/// Undoes SetData's subscription and restores OK, and destroys the shared instance when
	/// requested.
	/// </summary>
	void OnDisable() {
		if( _gd != null ) {
			_gd.onSkillChanged -= OnSkillChanged;
		}
		btnOk.isEnabled = true;
		if(destroyOnDisable) {
			DestroySelf();
		}
	}

	private bool destroyOnDisable = false;

	public void SetData( GladiatorData gd, bool dod = false ) {
		destroyOnDisable = dod;
		_gd = gd;
		// The subscription is removed in OnDisable, so the panel receives change events only while
		// enabled after SetData.
		_gd.onSkillChanged += OnSkillChanged;
		textDesc.text = "角斗士 " + Game.creative.GetQualityColor(gd.quality) + gd.name + "[-] 最多可以拥有5个技能，请选择要保留的技能";

		// gd.skills must hold at least six entries; slots start unmarked and unselected.
		for(int i = 0; i < 6; ++i) {
			items[i].icon = gd.skills[i].skill.icon;
			items[i].sd = gd.skills[i];
			items[i].choose = false;
			items[i].selected = false;
		}

		gameObject.SetActive( true );
		btnOk.isEnabled = false;

		// Selects the sixth slot so the detail labels are filled on open.
		OnItemClicked( items[5].gameObject );
	}

	private skillChooseItemHandler _currentSelectItem = null;
	private void OnItemClicked( GameObject btn ) {
		skillChooseItemHandler sc = btn.GetComponent<skillChooseItemHandler>();
		if(_currentSelectItem != null ) {
			_currentSelectItem.selected = false;
		}
		_currentSelectItem = sc;
		_currentSelectItem.selected = true;
		ShowSkill( _currentSelectItem.sd );
		textChoose.text = _currentSelectItem.choose ? "不保留" : "保留";
	}

	private void ShowSkill( SkillData sd ) {
		textSkillTitle.text = "[f87830]" + sd.skill.name + "[-]  [00ff00]LV" + (sd.level+1) + "[-]";
		textSkillType.text = sd.skill.type == Skill.SkillType.kPassive ? "被动技能" : "主动技能";
		textSkillInfo.text = sd.skill.desc + "\n";
		// Levels are 0-based with 4 as the highest. For example, level 2 shows Lv3 with auras[2]
		// and Lv4 with auras[3].
		if( sd.level == 4 ) {
			textSkillInfo.text += "最高等级  " + sd.skill.auras[4].desc;
		}
		else {
			textSkillInfo.text += "当前等级Lv" + (sd.level+1)  + "  " + sd.skill.auras[sd.level].desc + "\n";
			textSkillInfo.text += "下一等级Lv" + (sd.level+2) + "  " + sd.skill.auras[(sd.level+1)].desc;
		}
	}

	private void OnSkillChanged() {
		// Five or fewer skills means the drop took effect, so the panel is no longer needed.
		if( _gd.skills.Count <= 5 ) {
			if( onClose != null ) {
				onClose();
			}
			else {
				gameObject.SetActive(false);
			}
		}
	}

	private void OnChooseClicked( GameObject btn ) {
		_currentSelectItem.choose = !_currentSelectItem.choose;
		textChoose.text = _currentSelectItem.choose ? "不保留" : "保留";

		int choose = 0;
		for(int i = 0; i < items.Length; ++i) {
			if(items[i].choose) {
				++choose;
			}
		}
		// OK is allowed only when exactly five of the six slots are marked to keep.
		btnOk.isEnabled = choose == 5;
	}

	private void OnOkClicked( GameObject btn ) {
		// A skillid of 0 means no unmarked slot was found, and then nothing is sent; the pos field
		// carries the skill id.
		uint skillid = 0;
		for(int i = 0; i < items.Length; ++i) {
			if(!items[i].choose) {
				skillid = items[i].sd.skill.id;
				break;
			}
		}
		if(skillid != 0) {
			Beltefen.DropSkillRequest r = new Beltefen.DropSkillRequest();
			r.guid = _gd.guid;
			r.pos = (int)skillid;
			Game.network.Send( r, 20, null );
		}
	}

	public VoidHandler onClose;
	public delegate void VoidHandler();

	private static string uiName = "skillChoosePanel";
	/// <summary>
	/// The panel is created on first access and reused until DestroySelf clears it.
	/// </summary>
	public static skillChooseHandler instance {
		get { 
			if(_instance == null) { 
				_instance = Game.resource.AddPanel<skillChooseHandler>( uiName );
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Clears the static reference before destroying the object, so the next access builds a fresh
	/// panel.
	/// </summary>
	public static void DestroySelf() {
		if(_instance != null) {
			GameObject go = _instance.gameObject;
			_instance = null;
			GameObject.DestroyObject( go );
		}
	}
}
}
