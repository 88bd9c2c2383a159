/*
 * Final step before training starts. Show sets the description for dummy or trainer training and
 * stores the trainee and the optional trainer. Each duration entry's train button calls OnOk. OnOk
 * looks up that type's TrainData and shows its coin cost. When coins are short the message box
 * only informs. Otherwise a YES confirmation closes the panel and asks the player object to start
 * training.
 */
using UnityEngine;

namespace Game {
public class trainTypeSelectPanel : MonoBehaviour
{
	static trainTypeSelectPanel _instance = null;
	static string uiName = "TrainTimePanel";
	static bool destroyOnDisable = true;
	public static trainTypeSelectPanel instance {
		get {
			if(_instance == null) {
				_instance = Game.resource.AddPanel<trainTypeSelectPanel>(uiName);
			}
			return _instance;
		}
	}

	public UILabel textContent = null;
	public trainTimeType[] times = new trainTimeType[4];
	public UIButton btnClose = null;

	GladiatorData trainee;
	GladiatorData trainer;

	void Start()
	{
		for(int i = 0; i < times.Length; i++) {
			UIEventListener.Get(times[i].btnTrain).onClick = OnOk;
		}
		UIEventListener.Get(btnClose.gameObject).onClick = OnCloseClicked;

        if(Game.guide != null) {
            // Start runs once per instance. Because disabling destroys the panel, each new
            // instance registers the guide target and sends the open event again.
            Game.guide.RegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRAIN_TIME_START, times[0].btnTrain.transform);
            Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_OPEN, "train_time");
        }
	}

	void Update()
	{
	}

	void OnEnable()
	{
		Game.PushEscapeClicked(OnClose);

        Umeng.Analytics.PageBegin(uiName);
	}

	void OnDisable()
	{
		Game.PopEscapeClicked(OnClose);

        if(Game.guide != null) {
            Game.guide.UnRegisterNoticeObject(GuideObjectIndex.GOI_HOME_TRAIN_TIME_START);
            Game.guide.OnGuideEvent(GuideEvent.GE_PANEL_CLOSE, "train_time");
        }

		if(destroyOnDisable) {
			_instance = null;
			GameObject.DestroyObject(this.gameObject);
			Resources.UnloadUnusedAssets();
		}

        Umeng.Analytics.PageEnd(uiName);
	}

	void OnClose() {
		OnCloseClicked(btnClose.gameObject);
	}

	void OnCloseClicked(GameObject btn) {
		this.gameObject.SetActive(false);
	}

	void OnOk(GameObject btn) {
		trainBtnHelper tbh = btn.GetComponent<trainBtnHelper>();
        // The train button's helper points back to its duration entry, and the entry's type
        // selects the TrainData row.
        TrainData td = Game.creative.GetTrainData(tbh.root.type);
		uint cost = td.start_cost;
		// With too few coins the box gets no callback, so nothing further happens.
		if(Game.player.coin < cost) {
			// td.time / 3600 gives the hours shown, so 7200 shows 2.
			Game.MsgBoxWithMoney("开始训练", "开始 " + td.time / 3600 + " 小时训练，需要花费", "当前金币不足，无法开始训练。",
				Game.MessageType.INFO, Game.MoneyType.COIN, cost);
		} else {
			Game.MsgBoxWithMoney("开始训练", "开始 " + td.time / 3600 + " 小时训练，需要花费", "是否开始训练？",
				Game.MessageType.ASK, Game.MoneyType.COIN, cost, delegate(MessageBox.ButtonType type) {
					if(type == MessageBox.ButtonType.YES) {
						this.gameObject.SetActive(false);
						// Single training has no trainer, and 0 is sent in place of a trainer
						// guid.
						Game.player.TrainGladiatus(this.trainee.guid, trainer != null ? trainer.guid : 0,
                            tbh.root.type);
						if(Game.guide != null) {
							Game.guide.OnGuideEvent(GuideEvent.GE_BUTTON_CLICKED, "train_time_start");
						}
					}
				});
		}
	}

	public void Show(bool single, GladiatorData trainee, GladiatorData trainer)
	{
		// The panel is activated before the fields are set. OnEnable does not read them, and they
		// are first used when a train button is clicked.
		this.gameObject.SetActive(true);
		this.textContent.text = single ? "使用假人木桩训练，提升技能等级和属性点。" : "训练师传授自身技能，提升技能等级和属性点。";
		this.trainee = trainee;
		this.trainer = trainer;
	}
}
}
