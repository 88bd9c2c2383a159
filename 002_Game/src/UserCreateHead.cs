using UnityEngine;

/// <summary>
/// Avatar choice; it is selected when its mask is hidden.
/// </summary>
public class userCreateHead : MonoBehaviour {
	public GameObject mask;
	public int gender;
	public int face;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public bool selected
	{
		get{
			return !mask.activeSelf;
		}
		set{
			mask.SetActive(!value);
		}
	}
}
