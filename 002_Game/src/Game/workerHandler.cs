/*
 * Shows the player's slave count as miners and refreshes it on each count change while enabled.
 * The mineral button swaps the gladiators panel for the mineral-point panel.
 */
using UnityEngine;

namespace Game
{
public class workerHandler : MonoBehaviour {
	public UILabel textWorkerDetail;
	public UILabel textWorker;
	public UIButton btnMineral;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnEnable()
	{
		Game.player.onSlaveCountChanged += OnSlaveCountChanged;
		UpdateSlaveCount();
		UIEventListener.Get(btnMineral.gameObject).onClick = OnMineralClicked;
	}
	void OnDisable()
	{
		Game.player.onSlaveCountChanged -= OnSlaveCountChanged;
	}

	void OnSlaveCountChanged(uint newValue,uint oldValue)
	{
		UpdateSlaveCount();
	}
	void UpdateSlaveCount()
	{
		// The detail label always reads 0 over the slave count: 4 slaves show 0/4.
		textWorkerDetail.text = "0/"+Game.player.slave_count;
		textWorker.text = "当前矿工 "+Game.player.slave_count;
	}
	void OnMineralClicked(GameObject btn)
	{
		gladiatorsHandler.instance.gameObject.SetActive(false);
		mineralPointHandler.instance.gameObject.SetActive(true);
	}
}
}
