using UnityEngine;

/// <summary>
/// Draws this particle system on the ForeGround sorting layer.
/// </summary>
public class particleLayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		particleSystem.renderer.sortingLayerName = "ForeGround";
	}
}
