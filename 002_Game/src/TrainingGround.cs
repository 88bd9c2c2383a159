using UnityEngine;

public class TrainingGround : HomeCell {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Has no setup for its slot index.
	/// </summary>
	public override void Init(int index) { 
	}
}
