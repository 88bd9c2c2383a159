/*
 * Shows a skill's type, name, description and aura text for the current level and, if one exists,
 * the next level, inside a lazily created panel. A null skill hides the panel. Each disable
 * invokes onClose. DestroySelf drops the shared instance so the next access recreates it.
 */
using UnityEngine;

namespace Game {
public class skillInfoPanel : MonoBehaviour {

	public GameObject btnClose;
	public UILabel textType;
	public UILabel textSkill;
	public UILabel textSkillLevel;

	void OnDisable() {
		// Runs on every deactivation, whether from the close button or from ShowSkill(null).
		if( onClose != null ) {
			onClose();
		}
	}

	private static bool destroyOnDisable = false;
	private static skillInfoPanel _instance = null;


	// Use this for initialization
	void Start () {
		UIEventListener.Get( btnClose ).onClick = OnClosed;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void OnClosed( GameObject btn ) {
		gameObject.SetActive( false );
	}

	public void ShowSkill( SkillData sd ) {
		if(sd == null) {
			gameObject.SetActive( false );
			return;
		}

		gameObject.SetActive( true );
		textType.text = sd.skill.type == Skill.SkillType.kPassive ? "被动技能" : "主动技能";
		textSkill.text = sd.skill.name + "\n" + sd.skill.desc;
		// A next level exists only when level + 1 is inside auras. For example, with five auras,
		// level 4 has none and shows the highest-level text.
		Aura a = ((sd.level + 1) < sd.skill.auras.Length) ? sd.skill.auras[(sd.level + 1)] : null;
		if(a == null) {
			textSkillLevel.text = "[74a7eb]最高等级[-]\n[dfde70]" + sd.skill.auras[(sd.level)].desc + "[-]\n";
		}
		else {
			textSkillLevel.text = "[74a7eb]当前等级 lv" + (sd.level + 1) + "[-]\n[dfde70]" + sd.skill.auras[(sd.level)].desc + "[-]\n\n[74a7eb]下一等级 lv" + (sd.level + 2) + "[-]\n[dfde70]" + a.desc + "[-]\n";
		}
	}

	public VoidHandler onClose;
	public delegate void VoidHandler();

	private static string uiName = "SkillInfo";
	/// <summary>
	/// The panel is built on first access and reused until DestroySelf clears it.
	/// </summary>
	public static skillInfoPanel instance {
		get { 
			if(_instance == null) { 
				_instance = Game.resource.AddPanel<skillInfoPanel>( uiName );
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Clears the static reference before destroying the object, so later access creates a new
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
