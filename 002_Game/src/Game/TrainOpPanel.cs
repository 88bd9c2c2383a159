/*
 * Places two alternating scale-tween markers at each click point. The first click shows marker 0.
 * Each later click reverses the current marker, switches idx, and plays the other marker forward
 * at the new point. When a tween finishes, the marker that is not at idx is hidden. The click also
 * logs the touch position and any raycast hit.
 */
using UnityEngine;

namespace Game
{
public class trainOpPanel : MonoBehaviour {
	public TweenScale[] tweenScales = new TweenScale[2];
	int idx = -1;
	// Use this for initialization
	void Start () {
		tweenScales[0].onFinished.Add(new EventDelegate(OnTweenFinish));
		tweenScales[1].onFinished.Add(new EventDelegate(OnTweenFinish));
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnTweenFinish()
	{
		// (idx+1) % 2 is the marker not in use: with idx 0, marker 1 is hidden.
		tweenScales[(idx+1) % 2].gameObject.SetActive(false);
	}
	void OnClick()
	{
		Vector3 p = (Vector3)UICamera.currentTouch.pos;
		
		Debug.Log("clicked on "+UICamera.currentTouch.pos + ","+UICamera.currentCamera.ScreenToViewportPoint(p)+
		          ","+UICamera.currentCamera.ScreenToWorldPoint(p)+
		          "," + Camera.main.ScreenToWorldPoint(p));
		
		Ray ray = Camera.main.ScreenPointToRay(p);
		
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit))
		{
			Debug.Log("recast on " + hit.transform.position);
		}
		
		if(idx == -1)
		{
			tweenScales[0].gameObject.SetActive(true);
			tweenScales[0].transform.position = UICamera.currentCamera.ScreenToWorldPoint(p);
			idx = 0;
			
		}
		else
		{
			tweenScales[idx].Play(false);
			idx = (idx + 1) % 2;
			tweenScales[idx].gameObject.SetActive(true);
			tweenScales[idx].transform.position = UICamera.currentCamera.ScreenToWorldPoint(p);
			tweenScales[idx].Play(true);
		}
	}
}

}
