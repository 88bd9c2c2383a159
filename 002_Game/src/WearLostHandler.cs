/*
 * Fills one of two icon slots with a texture from Icon/ and a label. Index 0 picks the first slot,
 * and any other index picks the second.
 */
using UnityEngine;
using Game;

public class wearLostHandler : MonoBehaviour {
	public UILabel textIcon0;
	public UILabel textIcon1;
	public UITexture spriteIcon0;
	public UITexture spriteIcon1;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void SetIcon(int idx,string spriteName,string text)
	{
		if(idx == 0)
		{
			Game.Game.resource.AssignTexture("Icon/"+spriteName,spriteIcon0);
			textIcon0.text = text;
		}
		else
		{
			Game.Game.resource.AssignTexture("Icon/"+spriteName,spriteIcon1);
			textIcon1.text = text;
		}
	}
}
