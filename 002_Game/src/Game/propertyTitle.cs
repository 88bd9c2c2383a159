using UnityEngine;

namespace Game {
/// <summary>
/// Label holder for a property section heading.
/// </summary>
public class propertyTitle : MonoBehaviour {
	public UILabel textTitle;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public string title {
		set {
			textTitle.text = value;
		}
	}
}
}
