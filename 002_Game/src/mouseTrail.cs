using UnityEngine;

/// <summary>
/// Moves a spline trail to the mouse while the left button is held and clears it on press and on
/// release. A third state shortens the trail at a fixed speed.
/// </summary>
public class mouseTrail : MonoBehaviour {
	int state= 0;
	public SplineTrailRenderer trailReference;
	float distance =  0;
	public float speed = 20;
	// Update is called once per frame
	void Update ()
	{
		switch(state)
		{
		case 0:
			if(Input.GetMouseButtonDown(0))
			{
				state = 1;
				startDraw();
			}
			break;
		case 1:
			//drawing
			if(Input.GetMouseButtonUp(0))
			{
				trailReference.Clear();
				state = 0;
			}
			else
			{
				Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// Setting z to 0 keeps the trail on the z = 0 plane whatever the camera's depth.
				mousePos.z = 0;
				trailReference.transform.position = mousePos;
			}
			break;
		case 2:
			//clear
			if(Input.GetMouseButtonDown(0))
			{
				state = 1;
				startDraw();
			}
			else
			{
				float length = trailReference.spline.Length();
				if(length != 0)
				{
					// distance grows by speed per second and is capped at length minus 0.1, so
					// maxLength shrinks toward 0.1. At speed 20 and 0.05 s per frame, it drops by
					// 1 each frame.
					distance = Mathf.Clamp (distance + speed * Time.deltaTime, 0, length - 0.1f);
					
					trailReference.maxLength = Mathf.Max(length - distance, 0);

				}
				else
				{
					Debug.Log ("length is zero");
					trailReference.Clear ();
					state = 0;
				}
			}
			break;

		}

	}
	void startDraw()
	{
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		mousePos.z = 0;
		trailReference.transform.position = mousePos;
		// Clearing after the move keeps the trail from drawing a segment from its previous
		// position.
		trailReference.Clear ();
	}

}
