/*
 * Fills one property row with a name, a text value and a progress bar. It also shows or hides a
 * companion perchGo object in step with its own enabled state.
 */
using UnityEngine;

namespace Game {
public class propertyItem : MonoBehaviour {
	public UILabel textName;
	public UILabel textValue;
	public UIProgressBar progressValue;

	public GameObject perchGo;
	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Keeps perchGo's active state matched to this component; both handlers skip the step when
	/// none is assigned.
	/// </summary>
	void OnDisable( ) {
		if(perchGo != null) {
			perchGo.SetActive(false);
		}
	}

	void OnEnable( ) {
		if(perchGo != null) {
			perchGo.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public string prop {
		set {
			textName.text = value;
		}
	}

	public string value {
		set {
			textValue.text = value;
		}
	}

	public float progress {
		set {
			progressValue.value = value;
		}
	}
}
}
