/*
 * Backs a notice tab button. Assigning a notice copies its name into the label, selected swaps the
 * background texture between the normal and selected art, and reward shows or hides a reward
 * marker.
 */
using UnityEngine;

namespace Game {
public class noticeButtonHandler : MonoBehaviour {

	public UITextureDynamic texBg;
	public UILabel textLabel;
	public GameObject goReward;

	private Notice _notice = null;
	private bool selected_ = false;
	private bool reward_ = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public Notice notice {
		// A null notice is stored, but the label keeps its previous text.
		set {
			_notice = value;
			if(_notice != null) {
				text = _notice.name;
			}
		}
		get { return _notice; }
	}

	public string text {
		set {
			textLabel.text = value;
		}
		get {
			return textLabel.text;
		}
	}

	public bool selected {
		set {
			selected_ = value;
			// Reads back through the getter, which returns the value just stored.
			texBg.texPath = selected ? "UI/ButtonCreativeItemSelected" : "UI/ButtonCreativeItem";
		}
		get {
			return selected_;
		}
	}

	public bool reward {
		set {
			reward_ = value;
			goReward.SetActive( reward_ );
		}
		get {
			return reward_;
		}
	}
}
}
