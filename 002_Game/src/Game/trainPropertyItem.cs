/*
 * Shows one property's value before and after training, with two bars scaled against the
 * property's initial maximum.
 */
using UnityEngine;
using Beltefen;
namespace Game
{
public class trainPropertyItem : MonoBehaviour {
	public UILabel textProp;
	public UILabel textPropOldValue;
	public UILabel textPropNewValue;
	
	public UIProgressBar progressOld;
	public UIProgressBar progressCurrent;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void SetData(GladiatusPropertyType type,int update_level,GladiatorData gd)
	{
		// The old value is read at the current level minus update_level: at level 5 with
		// update_level 2, it comes from level 3.
		int vold = gd.GetLevelProp(type,gd.GetCurrentPropLevel(type)-update_level);
		int vnew = gd.GetCurrentLevelProp(type);

		textProp.text = Game.creative.GetPropertyName(type);
		textPropOldValue.text = vold+"-->";
		textPropNewValue.text = vnew.ToString();

		progressOld.value = (float)vold / (float)gd.GetInitMaxProp(type);
		progressCurrent.value = (float)vnew / (float)gd.GetInitMaxProp(type);

	}

}
}
