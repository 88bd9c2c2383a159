/*
 * Backs one slot of the skill choice panel. selected and choose are stored only as the active
 * state of two marker objects, and icon sets the skill texture path.
 */
using UnityEngine;

namespace Game {
public class skillChooseItemHandler : MonoBehaviour {
	public UITextureDynamic spriteIcon;
	public GameObject spriteSelection;
	public GameObject spriteChoose;

	public SkillData sd;

	// Use this for initialization
	void Start () {
	
	}

	public bool selected {
		// Reading from activeSelf means the value always matches what is on screen.
		get { return spriteSelection.activeSelf; }
		set { spriteSelection.SetActive( value ); }
	}

	public bool choose {
		get { return spriteChoose.activeSelf; }
		set { spriteChoose.SetActive( value ); }
	}
	
	public string icon {
		set { spriteIcon.texPath = "Skill/" + value;}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
}
