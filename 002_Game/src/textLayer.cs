using UnityEngine;

/// <summary>
/// Draws this object's renderer on the ForeGround sorting layer.
/// </summary>
public class textLayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		gameObject.renderer.sortingLayerName = "ForeGround";
	}
}
