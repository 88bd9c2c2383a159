/*
 * Shows a trainer entry with name, training mark and up to five skill icons; selection swaps the
 * background frame.
 */
using UnityEngine;
namespace Game
{
public class trainerItem : MonoBehaviour {
	public UILabel textName;
	public UILabel textState;

	public UITextureDynamic spriteBackground;
	bool _selected;

	public GladiatorData gd;
	public trainerSkillItem[] skills = new trainerSkillItem[5];
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void SetData(GladiatorData gd)
	{
		this.gd = gd;
		
		textName.text = gd.name;
		// A train_target of 0 means not training, so the state text is left empty.
		textState.text = gd.train_target==0?null:"！训练中";
		
		for(int i = 0;i < gd.skills.Count;i++)
		{
			skills[i].SetData(gd.skills[i]);
		}

		// Slots past the skill count, up to five, are cleared.
		for(int i = gd.skills.Count;i < 5;i++)
		{
			skills[i].SetData(null);
		}
	}
	public bool selected
	{
		get{
			return _selected;
		}
		set{
			_selected = value;
			spriteBackground.texPath = _selected? "UI/ArenaNameFrameSelected":"UI/ArenaNameFrame";
		}
	}
}
}
