/*
 * Shows a training option's start cost and currency icon, using the training data for its type.
 * Start attaches a trainBtnHelper to the train button that points back to this option.
 */
using UnityEngine;
using Beltefen;

namespace Game
{
public class trainBtnHelper : MonoBehaviour {
	public  trainTimeType root;
}
public class trainTimeType : MonoBehaviour {
	public TrainType type;
	
	public GameObject btnTrain;
	public UILabel textCost;
	public UITextureDynamic spriteCostType;
	// Use this for initialization
	void Start () {
		trainBtnHelper helper = btnTrain.AddComponent<trainBtnHelper>();
		helper.root = this;

		TrainData td = Game.creative.GetTrainData(type);
		
		textCost.text = td.start_cost.ToString();
		// cost_type 0 shows a coin icon; any other value shows diamonds.
		if(td.cost_type == 0)
		{
			spriteCostType.texPath = "Icon/IconCoin";
		}
		else
		{
			spriteCostType.texPath = "Icon/IconDiamonds";
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
}
