using UnityEngine;

namespace Game {
/// <summary>
/// Sign-in reward slot with a selection highlight.
/// </summary>
public class signinRewardItem : signinRewardItemBase {

	public GameObject goSelected;
	public UIPlaySound sound;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public bool selected {
		get {
			return goSelected.activeSelf;
		}
	}
	
	/// <summary>
	/// The sound plays only when the slot becomes selected and play is true.
	/// </summary>
	public void SetSelected( bool s, bool play = true ) {
		goSelected.SetActive(s);
		if( goSelected.activeSelf && play) {
			sound.Play();
		}
	}
}
}
