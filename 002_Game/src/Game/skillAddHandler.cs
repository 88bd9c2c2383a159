using UnityEngine;

namespace Game {
/// <summary>
/// Banner for a newly learned skill.
/// </summary>
public class skillAddHandler : MonoBehaviour {

	public UITexture texSkill;
	public UILabel textSkillName;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetData( Skill s) {
		Game.resource.AssignTexture( "Skill/" + s.icon, texSkill );
		textSkillName.text = "[ffff00]获得新技能\"" + s.name + "\"[-][00ff00]NEW[-]";
	}
}
}
