/*
 * Lets the player pick a trainer gladiator for a training session. Show stores the gladiator to be
 * trained and opens the panel. OnEnable rebuilds the list from the player's trainer-type
 * gladiators and preselects the first one. OK is enabled only when the chosen trainer's
 * train_target is 0. OK closes this panel and opens the duration panel with both gladiators.
 * Disabling the panel destroys it and clears the singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using Beltefen;

namespace Game {
public class trainTrainerSelectPanel : MonoBehaviour
{
	static trainTrainerSelectPanel _instance = null;
	static string uiName = "TrainTrainerSelectPanel";
	static bool destroyOnDisable = true;
	public static trainTrainerSelectPanel instance {
		get {
			if(_instance == null) {
				_instance = Game.resource.AddPanel<trainTrainerSelectPanel>(uiName);
			}
			return _instance;
		}
	}

	public UIGrid listRoot = null;
	public UIScrollView list = null;
	public UIScrollBar listBar = null;
	public GameObject prefabItem = null;
	public GameObject alert = null;
	public UIButton btnClose = null;
	public UIButtonTex btnOk = null;
	public UIButton btnCancel = null;

	/// <summary>
	/// Despite its name, this holds the gladiator passed to Show. OnOk hands it on as the trainee,
	/// and the chosen item's gladiator as the trainer.
	/// </summary>
	private GladiatorData trainer;
	private trainerItem current;

	void Start()
	{
		UIEventListener.Get(btnCancel.gameObject).onClick = OnCloseClicked;
		UIEventListener.Get(btnClose.gameObject).onClick = OnCloseClicked;
		UIEventListener.Get(btnOk.gameObject).onClick = OnOk;
	}

	void Update()
	{
	}

	void OnClose() {
		OnCloseClicked(btnOk.gameObject);
	}

	void OnCloseClicked(GameObject btn) {
		this.gameObject.SetActive(false);
	}

	public void Show(GladiatorData gd) {
		this.trainer = gd;
		this.gameObject.SetActive(true);
	}

	void OnEnable()
	{
		Game.PushEscapeClicked(OnClose);

		// Object.Destroy runs later, so the old children survive this loop and the indexed walk
		// does not skip any.
		for(int i = 0; i < listRoot.transform.childCount; i++) {
			UnityEngine.Object.Destroy(listRoot.transform.GetChild(i).gameObject);
		}

		// The first trainer in the list is preselected, and OK is enabled only if it is not
		// training. If there are no trainers the alert is shown and OK is disabled.
		current = null;
		List<GladiatorData> trainers = Game.player.getGladiators(Gladiatus.Type.TRAINER);
		for(int i = 0; i < trainers.Count; i++) {
			GladiatorData tr = trainers[i];
			GameObject itemNode = NGUITools.AddChild(listRoot.gameObject, prefabItem);
			trainerItem item = itemNode.GetComponent<trainerItem>();
			item.SetData(tr);
			UIEventListener.Get(item.gameObject).onClick = OnTrainerSelected;
			if(current == null) {
				current = item;
			}
		}
		alert.SetActive(current == null);
		if(current != null) {
			current.selected = true;
			btnOk.isEnabled = current.gd.train_target == 0ul;
		}
		else {
			btnOk.isEnabled = false;
		}
		listRoot.repositionNow = true;
		listRoot.onReposition = OnReposition;

		Umeng.Analytics.PageBegin(uiName);
	}

	void OnDisable()
	{
		Game.PopEscapeClicked(OnClose);

		// restore btnOk
		btnOk.isEnabled = true;

		if(destroyOnDisable) {
			_instance = null;
			GameObject.DestroyObject(this.gameObject);
			Resources.UnloadUnusedAssets();
		}
        
        Umeng.Analytics.PageEnd(uiName);
	}

	void OnReposition()
	{
		listBar.value = 0;
		list.UpdatePosition();
	}

	void OnTrainerSelected(GameObject btn)
	{
		trainerItem item = btn.GetComponent<trainerItem>();
		if(current == item) {
			return;
		}
		// A trainer whose train_target is not 0 is already busy, so it can be selected but OK is
		// disabled.
		if(item.gd.train_target != 0ul) {
			btnOk.isEnabled = false;
		} else {
			btnOk.isEnabled = true;
		}
		if(current != null) {
			current.selected = false;
		}
		current = item;
		if(current != null) {
			current.selected = true;
		}
	}

	void OnOk(GameObject btn) {
		this.gameObject.SetActive(false);
		// current.gd is read without a check. This relies on OK being disabled when the list is
		// empty and current is null.
		trainTypeSelectPanel.instance.Show(false, this.trainer, current.gd);
	}
}
}
