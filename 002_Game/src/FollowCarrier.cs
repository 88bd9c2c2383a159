using UnityEngine;

/// <summary>
/// Copies the carrier's position every frame and ignores its rotation and scale.
/// </summary>
public class FollowCarrier : MonoBehaviour {

	GameObject Carrier;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// SetCarrier must be called before the first Update.
		transform.position = Carrier.transform.position;
	}

	public void SetCarrier(GameObject carrier) {
		 Carrier = carrier;
	}
}
