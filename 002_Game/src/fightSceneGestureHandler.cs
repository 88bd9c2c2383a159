/*
 * Logs the world position of each tap gesture and the name of its recognizer.
 */
using UnityEngine;

public class fightSceneGestureHandler : MonoBehaviour
{
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
	
	private void OnTap(TapGesture gesture)
	{
		Vector2 world = Camera.main.ScreenToWorldPoint(gesture.Position);
		
		Debug.Log("Tap gesture detected at " + world + ". It was sent by " +
		          gesture.Recognizer.name);
	}
}
