using UnityEngine;
using Beltefen;

namespace Game
{
public class slavePropertyHandler : MonoBehaviour {
	public UILabel textPropName;
	public UIProgressBar progressProp;
	public UILabel textProp;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// Property values are shown on a bar scaled to 100, so a value of 45 fills the bar to 0.45.
	/// </summary>
	public void SetData(GladiatusPropertyType prop,GladiatorData gd)
	{
		textPropName.text = Game.creative.GetPropertyName(prop);
		textProp.text = gd.GetProp(prop).ToString();
		progressProp.value = gd.GetProp(prop)/100.0f;

	}
}
}
