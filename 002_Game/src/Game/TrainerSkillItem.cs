using UnityEngine;

namespace Game
{
public class trainerSkillItem : MonoBehaviour {
	public UITextureDynamic spriteIcon;
	public UILabel textLevel;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// A null skill clears the slot; levels are shown from one.
	/// </summary>
	public void SetData(SkillData sd)
	{
		if(sd == null)
		{
			spriteIcon.texPath = null;
			textLevel.text = null;
		}
		else
		{
			spriteIcon.texPath = "Skill/"+sd.skill.icon;
			textLevel.text = (sd.level+1).ToString();
		}
	}
}
}
