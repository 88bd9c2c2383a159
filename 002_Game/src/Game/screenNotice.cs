using UnityEngine;
using Beltefen;

namespace Game {
/// <summary>
/// Gives global access to the notice prefab through the instance set in Awake; only the last object
/// to wake is kept.
/// </summary>
public class screenNotice : MonoBehaviour {

	public static screenNotice instance;
	public GameObject screenNoticePrefab;

	// Use this for initialization
	void Awake () {
		instance = this;
	}

	void Start () {}

	// Update is called once per frame
	void Update () {}
}
}
